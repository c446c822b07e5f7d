/*
 * Calls three remote operations of a SOAP activation service, and each one is offered as a
 * blocking method and as a Begin/End pair for asynchronous use. Every method passes one string as
 * its only argument and reads back one string. The base protocol class serializes the request and
 * parses the reply, so these methods only name the operation and unpack the result. The
 * constructor sets the endpoint all calls share.
 */
namespace FenvaNix.activation {
    using System.Diagnostics;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ActivationBinding", Namespace="urn:ActivationClass")]
    public class ActivationService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <summary>
        /// Sets the endpoint address that every call below goes to. A caller can replace Url before
        /// making a call.
        /// </summary>
        public ActivationService()
        {
            this.Url = "http://activation.example/soap/activationSoap.class.php";
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:xmethods-activate-#getActivationCode", RequestNamespace="urn:xmethods-activate", ResponseNamespace="urn:xmethods-activate")]
        [return: System.Xml.Serialization.SoapElementAttribute("Result")]
        public string getActivationCode(string dummy) {
            // Invoke looks up this client method's SOAP metadata by the name given, so the string
            // must match the method name exactly.
            object[] results = this.Invoke("getActivationCode", new object[] {
                        dummy});
            // Invoke returns the reply's output values in order. Slot 0 holds the Result element,
            // and the cast throws if that value is not a string.
            return ((string)(results[0]));
        }

        public System.IAsyncResult BegingetActivationCode(string dummy, System.AsyncCallback callback, object asyncState) {
            // Starts the same request without blocking. The returned IAsyncResult must be passed
            // to EndgetActivationCode to get the string or any error.
            return this.BeginInvoke("getActivationCode", new object[] {
                        dummy}, callback, asyncState);
        }

        public string EndgetActivationCode(System.IAsyncResult asyncResult) {
            // EndInvoke waits for the reply if it has not yet arrived, and rethrows any failure
            // from the call.
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:xmethods-activate-#getAccountUrl", RequestNamespace="urn:xmethods-activate", ResponseNamespace="urn:xmethods-activate")]
        [return: System.Xml.Serialization.SoapElementAttribute("Result")]
        public string getAccountUrl(string activationCode) {
            object[] results = this.Invoke("getAccountUrl", new object[] {
                        activationCode});
            return ((string)(results[0]));
        }

        public System.IAsyncResult BegingetAccountUrl(string activationCode, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getAccountUrl", new object[] {
                        activationCode}, callback, asyncState);
        }

        public string EndgetAccountUrl(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        [System.Web.Services.Protocols.SoapRpcMethodAttribute("urn:xmethods-activate-#getServerKey", RequestNamespace="urn:xmethods-activate", ResponseNamespace="urn:xmethods-activate")]
        [return: System.Xml.Serialization.SoapElementAttribute("Result")]
        public string getServerKey(string code) {
            // Uses the same request pattern as the other operations, with the code string as its
            // one argument.
            object[] results = this.Invoke("getServerKey", new object[] {
                        code});
            return ((string)(results[0]));
        }

        public System.IAsyncResult BegingetServerKey(string code, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getServerKey", new object[] {
                        code}, callback, asyncState);
        }

        public string EndgetServerKey(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
}
