/*
 * SOAP header type whose two public fields carry a user name and password along with web service
 * calls.
 */
using System.Web;
using System.Web.Security;
using System.Web.Services.Protocols;

namespace BrataRex.Communication.Server.WebService
{
    public class AuthenticationHeader : SoapHeader
    {
        public string UserName;
        public string Password;
    }
}
