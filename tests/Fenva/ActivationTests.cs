using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using FenvaNix.activation;
using Xunit;

// The activation service's SOAP proxy (issue 12), its Url set to the sign-in service's stand-in
// beside the content server (stubs/server), which answers each call from its argument.
public class ActivationTests
{
    [Fact]
    public void Each_activation_call_round_trips_through_the_proxy()
    {
        using (ContentServer server = new ContentServer())
        {
            // dynamic: the proxy's base class lives in System.Web.Services, which this project does not reference
            dynamic service = new ActivationService();
            service.Url = "http://127.0.0.1:" + server.Port + "/soap/activationSoap.class.php";

            string code = service.getActivationCode("frame-1");
            Assert.Equal(Sha1("frame-1").Substring(0, 8), code);
            Assert.Equal("http://activation.example/account/" + code, service.getAccountUrl(code));
            Assert.Equal(Sha1(code), service.EndgetServerKey(service.BegingetServerKey(code, null, null)));
            Assert.Equal(3, server.Requests.Count(r => r == "POST 127.0.0.1/soap/activationSoap.class.php"));
        }
    }

    static string Sha1(string s)
    {
        using (SHA1 sha = SHA1.Create())
            return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("X2")));
    }
}
