#!/usr/bin/env python3
# Stands for the servers the frame talks to: the content servers (SignChannel feed
# rss.feedservice.example, sample RSS rssfeed.example, feed pictures) and the activation SOAP
# service (activation/ActivationService.cs).
# It listens on 127.0.0.1 only and is given to the programs as http_proxy, so a request names
# its host either in an absolute URI (proxy form) or in the Host header.
# GET/HEAD serve the file www/<host>/<path> with Content-Length; the query is ignored. A name
# in www with a * in it stands for every name it matches (frameid=* answers every frame), used
# where no name matches exactly.
# POST is the activation service: each SOAP call is answered from its argument.
# Usage: server.py [port] [www folder]   (port also from SERVER_PORT, default 8099)
# Each request is printed on stdout as "<method> <host><path>[?<query>]".

import fnmatch
import hashlib
import mimetypes
import os
import sys
import urllib.parse
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

WWW = os.path.join(os.path.dirname(os.path.abspath(__file__)), "www")

SOAP_ENV = "http://schemas.xmlsoap.org/soap/envelope/"
SOAP_ENC = "http://schemas.xmlsoap.org/soap/encoding/"
ACTIVATE_NS = "urn:xmethods-activate"


def activation_answer(method, argument):
    """The activation service's answer, worked out from the call's argument."""
    digest = hashlib.sha1(argument.encode("utf-8")).hexdigest().upper()
    if method == "getActivationCode":
        return digest[:8]
    if method == "getAccountUrl":
        return "http://activation.example/account/" + urllib.parse.quote(argument)
    if method == "getServerKey":
        return digest
    return None


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def target(self):
        """Host (without port) and path of the request, absolute URI or Host header."""
        parts = urllib.parse.urlsplit(self.path)
        host = parts.hostname if parts.scheme else (self.headers.get("Host") or "").split(":")[0]
        path = parts.path
        print(self.command, (host or "") + path + ("?" + parts.query if parts.query else ""), flush=True)
        return (host or "").lower(), urllib.parse.unquote(path)

    def send(self, code, body, ctype):
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(body)

    def do_GET(self):
        host, path = self.target()
        name = os.path.join(WWW, host)
        for part in path.split("/"):
            if part in ("", ".", ".."):
                continue
            if not os.path.exists(os.path.join(name, part)) and os.path.isdir(name):
                part = next((n for n in sorted(os.listdir(name)) if "*" in n and fnmatch.fnmatchcase(part, n)), part)
            name = os.path.join(name, part)
        if not os.path.isfile(name):
            self.send(404, b"not found\n", "text/plain")
            return
        with open(name, "rb") as f:
            body = f.read()
        self.send(200, body, mimetypes.guess_type(name)[0] or "text/xml")

    do_HEAD = do_GET

    def do_POST(self):
        self.target()
        request = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        try:
            call = ET.fromstring(request).find("{%s}Body" % SOAP_ENV)[0]
            method = call.tag.split("}")[-1]
            answer = activation_answer(method, call[0].text or "")
        except (ET.ParseError, IndexError, TypeError):
            method, answer = "", None
        if answer is None:
            self.send(500, fault("no such call: " + method), "text/xml; charset=utf-8")
            return
        envelope = (
            '<?xml version="1.0" encoding="utf-8"?>'
            '<soap:Envelope xmlns:soap="%s" xmlns:soapenc="%s"'
            ' xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"'
            ' xmlns:xsd="http://www.w3.org/2001/XMLSchema">'
            '<soap:Body soap:encodingStyle="%s">'
            '<ns:%sResponse xmlns:ns="%s"><Result xsi:type="xsd:string">%s</Result></ns:%sResponse>'
            '</soap:Body></soap:Envelope>'
        ) % (SOAP_ENV, SOAP_ENC, SOAP_ENC, method, ACTIVATE_NS, escape(answer), method)
        self.send(200, envelope.encode("utf-8"), "text/xml; charset=utf-8")

    def log_message(self, format, *args):
        pass


def escape(text):
    return text.replace("&", "&amp;").replace("<", "&lt;").replace(">", "&gt;")


def fault(text):
    return (
        '<?xml version="1.0" encoding="utf-8"?>'
        '<soap:Envelope xmlns:soap="%s"><soap:Body><soap:Fault>'
        '<faultcode>soap:Client</faultcode><faultstring>%s</faultstring>'
        '</soap:Fault></soap:Body></soap:Envelope>' % (SOAP_ENV, escape(text))
    ).encode("utf-8")


def main():
    global WWW
    port = int(sys.argv[1]) if len(sys.argv) > 1 else int(os.environ.get("SERVER_PORT", "8099"))
    if len(sys.argv) > 2:
        WWW = os.path.abspath(sys.argv[2])
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    print("serving", WWW, "on 127.0.0.1:%d" % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
