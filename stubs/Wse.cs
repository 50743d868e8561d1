// Stand-in for WSE 3.0 (Microsoft.Web.Services3), which no package serves: a SOAP client protocol
// that keeps the credential and the policy it is given, and the user name token.
using System.Web.Services.Protocols;
using Microsoft.Web.Services3.Security.Tokens;

namespace Microsoft.Web.Services3
{
    public class WebServicesClientProtocol : SoapHttpClientProtocol
    {
        public UsernameToken ClientCredential { get; private set; }

        public string PolicyName { get; private set; }

        public void SetClientCredential(UsernameToken token)
        {
            ClientCredential = token;
        }

        public void SetPolicy(string name)
        {
            PolicyName = name;
        }
    }
}

namespace Microsoft.Web.Services3.Security.Tokens
{
    public enum PasswordOption
    {
        SendPlainText
    }

    public class UsernameToken
    {
        public UsernameToken(string username, string password, PasswordOption passwordOption)
        {
            Username = username;
            Password = password;
        }

        public string Username { get; private set; }

        public string Password { get; private set; }
    }
}
