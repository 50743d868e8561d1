// Stand-in for the maker's common libraries (DALRITRO.Common, DALRITRO.WseBase, SC.Common), which
// are not to be had: the event log, TLS, random text, proxy address and SOAP fault helpers that the
// site calls.
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Web;
using System.Web.Services.Protocols;

namespace DALRITRO.Common
{
    public static class Utility
    {
        public static void WriteEventLogWithNoException(string source, string message, EventLogEntryType type)
        {
            try
            {
                EventLog.WriteEntry(source, message, type);
            }
            catch (Exception)
            {
            }
        }

        public static void EnableAllSecurityProtocols()
        {
            foreach (SecurityProtocolType protocol in Enum.GetValues(typeof(SecurityProtocolType)))
            {
                if (protocol.ToString().StartsWith("Tls"))
                    ServicePointManager.SecurityProtocol |= protocol;
            }
        }
    }

    public static class RandomUtility
    {
        public static string GetRandom128BitsString()
        {
            byte[] bytes = new byte[16];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(bytes);
            }
            return BitConverter.ToString(bytes).Replace("-", "");
        }
    }
}

namespace DALRITRO.WseBase
{
    public class AppBase
    {
        /// <summary>
        /// Points the proxy at the address, or when that is null at appSettings ManagementServerUrl,
        /// a relative path being taken from the site root.
        /// </summary>
        public void ConfigureProxy(WebClientProtocol proxy, string address)
        {
            if (address == null)
                address = Path.GetFullPath(Path.Combine(HttpRuntime.AppDomainAppPath, ConfigurationManager.AppSettings["ManagementServerUrl"]));
            proxy.Url = address;
        }
    }
}

namespace SC.Common
{
    /// <summary>
    /// Reads the error number and message from the ErrNumber and ErrMessage elements of a fault's
    /// detail.
    /// </summary>
    public class SoapExceptionExInfo
    {
        public SoapExceptionExInfo(SoapException exception)
        {
            ErrNumber = int.Parse(exception.Detail["ErrNumber"].InnerText);
            ErrMessage = exception.Detail["ErrMessage"].InnerText;
        }

        public int ErrNumber { get; private set; }

        public string ErrMessage { get; private set; }
    }
}
