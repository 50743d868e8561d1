/*
 * Exposes the management server's report queries as static methods over one SCWebService SOAP
 * proxy kept in session state under "ServiceProxy". TestService must run first in a session: it
 * builds and configures the proxy if none is stored, attaches a WSE username token and the
 * "ClientPolicy" policy, and calls the server's test method. The query methods read the stored
 * proxy, pass their arguments through unchanged and turn returned arrays into lists with
 * ArrayToList. Some return null or an empty list when no proxy is stored; the rest use the proxy
 * without a check and fail if TestService has not run in this session.
 */
using System;
using System.Collections.Generic;
using ApiClients.SCWebServiceApi.SCWebServiceProxy;
using System.Web;
using DALRITRO.Common;
using DALRITRO.WseBase;

/// <summary>
/// Derives from AppBase; TestService creates an instance only to call ConfigureProxy on a new
/// proxy.
/// </summary>
public class WebServiceHelper : AppBase
{
    /// <summary>
    /// Fixed user-facing text for a failed connection to the management server, public so pages can
    /// display it.
    /// </summary>
    public const string MessageForServiceNotAccessiable = "Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change.";

    /// <summary>
    /// Callers never receive null from here: a null array gives an empty list, and e.g. a 3-element
    /// array gives a list of those 3 items in order, presized to 3.
    /// </summary>
    private static List<T> ArrayToList<T>(T[] array)
    {
        List<T> list = null;
        if (array != null)
        {
            list = new List<T>(array.Length);
            list.AddRange(array);
        }
        else
        {
            list = new List<T>();
        }
        return list;
    }

    /// <summary>
    /// Returns null, not an empty object, when no proxy is stored, so callers must check the
    /// result.
    /// </summary>
    public static OverallSystemInfo GetOverallSystemStatus(string sessionID, DateTime queryDate, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        SCWebService svr = ServiceProxy;
        if (svr == null) return null;
        return svr.GetOverallSystemStatus(sessionID, queryDate, group, isContainsChild, isManualAccess);
    }

    /// <summary>
    /// Also yields null without a stored proxy; otherwise returns the server's license map keyed by
    /// license type.
    /// </summary>
    public static SerializableDictionary<LicenseTypeEnum, ProductLicenseInfo> GetCurrentLicenses(string sessionID, bool isManualAccess)
    {
        SCWebService svr = ServiceProxy;
        if (svr == null)
        {
            return null;
        }
        return svr.GetAllProductLicenseInfo(sessionID, isManualAccess);
    }

    /// <summary>
    /// Otime and timeInterval go to the server unchanged; without a proxy an empty list is
    /// returned.
    /// </summary>
    public static List<OnlineClientStatisticInfo> GetOnlineClientNumberIn24Hours(string sessionID, DateTime Otime, int timeInterval, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        SCWebService svr = ServiceProxy;
        if (svr == null) return new List<OnlineClientStatisticInfo>();
        return ArrayToList(svr.GetOnlineClientNumberIn24Hours(sessionID, Otime, timeInterval, group, isContainsChild, isManualAccess));
    }

    /// <summary>
    /// No proxy check, so this needs TestService to have stored a proxy in this session.
    /// </summary>
    public static SimpleThreatStatisticInfo GetThreatDetectedIn24Hours(string sessionID)
    {
        return ServiceProxy.GetThreatDetectedIn24Hours(sessionID);
    }

    /// <summary>
    /// The count argument goes to the server unchanged despite the Top10 name; without a proxy the
    /// result is an empty list.
    /// </summary>
    public static List<ThreatStatisticInfo> GetTop10Threat(string sessionID, DateTime startTime, DateTime endTime, int count, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        SCWebService svr = ServiceProxy;
        if (svr == null) return new List<ThreatStatisticInfo>();
        return ArrayToList(svr.GetTop10Threat(sessionID, startTime, endTime, count, group, isContainsChild, isManualAccess));
    }

    /// <summary>
    /// Same guard and pass-through as GetTop10Threat, for exploit statistics.
    /// </summary>
    public static List<ThreatStatisticInfo> GetTop10Exploits(string sessionID, DateTime startTime, DateTime endTime, int count, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        SCWebService svr = ServiceProxy;
        if (svr == null) return new List<ThreatStatisticInfo>();
        return ArrayToList(svr.GetTop10Exploits(sessionID, startTime, endTime, count, group, isContainsChild, isManualAccess));
    }

    /// <summary>
    /// Unlike the neighbouring Top10 methods, there is no proxy check here.
    /// </summary>
    public static List<SimpleStatisticInfo> GetTop10Application(string sessionID, DateTime startTime, DateTime endTime, int count, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        return ArrayToList(ServiceProxy.GetTop10Application(sessionID, startTime, endTime, count, group, isContainsChild, isManualAccess));
    }

    /// <summary>
    /// Guarded like GetTop10Threat; returns an empty list without a proxy.
    /// </summary>
    public static List<ThreatStatisticInfo> GetTop10ClientWithMostAlerts(string sessionID, DateTime startTime, DateTime endTime, int count, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        SCWebService svr = ServiceProxy;
        if (svr == null) return new List<ThreatStatisticInfo>();
        return ArrayToList(svr.GetTop10ClientWithMostAlerts(sessionID, startTime, endTime, count, group, isContainsChild, isManualAccess));
    }

    public static List<ThreatStatisticInfo> GetTop10ClientWithMostExploits(string sessionID, DateTime startTime, DateTime endTime, int count, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        SCWebService svr = ServiceProxy;
        if (svr == null) return new List<ThreatStatisticInfo>();
        return ArrayToList(svr.GetTop10ClientWithMostExploits(sessionID, startTime, endTime, count, group, isContainsChild, isManualAccess));
    }

    /// <summary>
    /// Takes no count: the server is always asked for 10 rows, with no proxy check.
    /// </summary>
    public static List<ThreatStatisticInfo> GetTop10UserWithMostAlerts(string sessionID, DateTime startTime, DateTime endTime, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        return ArrayToList(ServiceProxy.GetTop10UserWithMostAlerts(sessionID, startTime, endTime, 10, group, isContainsChild, isManualAccess));
    }

    /// <summary>
    /// Also fixed at 10 rows, with no proxy check.
    /// </summary>
    public static List<ThreatStatisticInfo> GetTop10UserWithMostExploits(string sessionID, DateTime startTime, DateTime endTime, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        return ArrayToList(ServiceProxy.GetTop10UserWithMostExploits(sessionID, startTime, endTime, 10, group, isContainsChild, isManualAccess));
    }

    /// <summary>
    /// indexPage and pageRows go to the server for paging; GetThreatOnMachineCount takes the same
    /// filter without them and returns a single count.
    /// </summary>
    public static List<ThreatOnMachineStatisticsInfo> GetThreatOnMachineStatistics(string sessionID, MachineStatisticsByThreatFilter filter, int indexPage, int pageRows, bool isManualAccess)
    {
        return ArrayToList(ServiceProxy.GetThreatOnMachineStatistics(sessionID, filter, indexPage, pageRows, isManualAccess));
    }

    public static int GetThreatOnMachineCount(string sessionID, MachineStatisticsByThreatFilter filter, bool isManualAccess)
    {
        return ServiceProxy.GetThreatOnMachineCount(sessionID, filter, isManualAccess);
    }

    /// <summary>
    /// Takes no isContainsChild flag and returns the server object as is.
    /// </summary>
    public static ServerSystemStatusInfo GetServerSystemStatus(string sessionID, DateTime queryDate, ClientGroupInfo group, bool isManualAccess)
    {
        return ServiceProxy.GetServerSystemStatus(sessionID, queryDate, group, isManualAccess);
    }

    public static List<SimpleStatisticInfo> GetDeployedClient(string sessionID, DateTime queryDate, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        return ArrayToList(ServiceProxy.GetDeployedClient(sessionID, queryDate, group, isContainsChild, isManualAccess));
    }

    /// <summary>
    /// Trend queries take only the session id, with no date or group filter.
    /// </summary>
    public static List<SimpleStatisticInfo> GetThreatDetectionTrend(string sessionID)
    {
        return ArrayToList(ServiceProxy.GetThreatDetectionTrend(sessionID));
    }

    public static List<SimpleStatisticInfo> GetThreatCorrectionTrend(string sessionID)
    {
        return ArrayToList(ServiceProxy.GetThreatCorrectionTrend(sessionID));
    }

    public static List<CommandStatisticInfo> GetCommandStatistics(string sessionID, DateTime startTime, DateTime endTime, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        return ArrayToList(ServiceProxy.GetCommandStatistics(sessionID, startTime, endTime, group, isContainsChild, isManualAccess));
    }

    /// <summary>
    /// The by-day queries return an empty list without a proxy; the by-week versions below have no
    /// such check.
    /// </summary>
    public static List<SimpleStatisticInfo> GetThreatDetectionStatisticsByDay(string sessionID, DateTime startTime, DateTime endTime, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        SCWebService svr = ServiceProxy;
        if (svr == null) return new List<SimpleStatisticInfo>();
        return ArrayToList(svr.GetThreatDetectionStatisticsByDay(sessionID, startTime, endTime, group, isContainsChild, isManualAccess));
    }

    public static List<SimpleStatisticInfo> GetExploitsDetectionStatisticsByDay(string sessionID, DateTime startTime, DateTime endTime, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        SCWebService svr = ServiceProxy;
        if (svr == null) return new List<SimpleStatisticInfo>();
        return ArrayToList(svr.GetExploitsDetectionStatisticsByDay(sessionID, startTime, endTime, group, isContainsChild, isManualAccess));
    }

    public static List<SimpleStatisticInfo> GetThreatDetectionStatisticsByWeek(string sessionID, DateTime startTime, DateTime endTime, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        return ArrayToList(ServiceProxy.GetThreatDetectionStatisticsByWeek(sessionID, startTime, endTime, group, isContainsChild, isManualAccess));
    }

    public static List<SimpleStatisticInfo> GetExploitsDetectionStatisticsByWeek(string sessionID, DateTime startTime, DateTime endTime, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        return ArrayToList(ServiceProxy.GetExploitsDetectionStatisticsByWeek(sessionID, startTime, endTime, group, isContainsChild, isManualAccess));
    }

    public static List<ClientCommandStatisticInfo> GetNoCompletedCommandClient(string sessionID, DateTime startTime, DateTime endTime, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        return ArrayToList(ServiceProxy.GetNoCompletedCommandClient(sessionID, startTime, endTime, group, isContainsChild, isManualAccess));
    }

    /// <summary>
    /// index goes to the server unchanged alongside the date and group.
    /// </summary>
    public static List<SimpleStatisticInfo> GetClientDatabaseVersionStatistics(string sessionID, DateTime queryDate, int index, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        return ArrayToList(ServiceProxy.GetClientDatabaseVersionStatistics(sessionID, queryDate, index, group, isContainsChild, isManualAccess));
    }

    public static List<ClientPolicyStatisticInfo> GetClientPolicyVersionStatistics(string sessionID, DateTime queryDate, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        return ArrayToList(ServiceProxy.GetClientPolicyVersionStatistics(sessionID, queryDate, group, isContainsChild, isManualAccess));
    }

    /// <summary>
    /// The only query here without an isManualAccess argument; it calls the server's
    /// GetDeployedClientByDate.
    /// </summary>
    public static List<ClientPolicyDeploymentStatisticsInfo> GetDeployedClientbyDate(string sessionID, DateTime queryDate, ClientGroupInfo group, bool isContainsChild)
    {
        return ArrayToList(ServiceProxy.GetDeployedClientByDate(sessionID, queryDate, group, isContainsChild));
    }

    /// <summary>
    /// Returns the server's answer to the credential check and leaves the session proxy ready for
    /// the query methods; exceptions from the call reach the caller.
    /// </summary>
    public static bool TestService(string sessionID, string userName, string userPass)
    {
        SCWebService svr = ServiceProxy;
        // A new proxy is built only when the session has none; an existing one is reused and just
        // gets fresh credentials below.
        if (svr == null)
        {
            Utility.EnableAllSecurityProtocols();
            svr = new ApiClients.SCWebServiceApi.SCWebServiceProxy.SCWebService();
            // The configured proxy is stored in session so later calls in this session reuse it.
            WebServiceHelper helper = new WebServiceHelper();
            helper.ConfigureProxy(svr, null);
            ServiceProxy = svr;
        }
        // The token user name joins the user name and session id, e.g. "admin" and "abc" give
        // "admin_&id&_abc"; the password goes in the form set by PasswordOption.SendPlainText.
        Microsoft.Web.Services3.Security.Tokens.UsernameToken usernameToken = new Microsoft.Web.Services3.Security.Tokens.UsernameToken(userName + "_&id&_" + sessionID, userPass, Microsoft.Web.Services3.Security.Tokens.PasswordOption.SendPlainText);
        // Credentials and policy are set on every call, so a re-check with a changed user name or
        // password updates the stored proxy before the test call.
        svr.SetClientCredential(usernameToken);
        svr.SetPolicy("ClientPolicy");
        return svr.TestService(sessionID);
    }

    /// <summary>
    /// Backed by the current request's session, so each user session has its own proxy; it needs
    /// HttpContext.Current with session state, and the getter returns null until TestService stores
    /// one.
    /// </summary>
    private static SCWebService ServiceProxy
    {
        set
        {
            System.Web.HttpContext.Current.Session["ServiceProxy"] = value;
        }
        get
        {
            return (SCWebService)System.Web.HttpContext.Current.Session["ServiceProxy"];
        }
    }
    /// <summary>
    /// These client statistics queries use the stored proxy without a null check.
    /// </summary>
    public static List<SimpleStatisticInfo> GetClientStatisticsByPM(string sessionID, DateTime queryDate, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        return ArrayToList(ServiceProxy.GetClientStatisticsByPM(sessionID, queryDate, group, isContainsChild, isManualAccess));
    }
    public static List<SimpleStatisticInfo> GetMBAEClientStatistics(string sessionID, DateTime queryDate, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        return ArrayToList(ServiceProxy.GetMBAEClientStatistics(sessionID, queryDate, group, isContainsChild, isManualAccess));
    }
    public static List<SimpleStatisticInfo> GetClientStatisticsByClientGroup(string sessionID, DateTime queryDate, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
    {
        return ArrayToList(ServiceProxy.GetClientStatisticsByClientGroup(sessionID, queryDate, group, isContainsChild, isManualAccess));
    }
    /// <summary>
    /// Takes only the session id and date, with no group or child filter.
    /// </summary>
    public static List<SimpleStatisticInfo> GetTop10ClientStatisticsByClientGroup(string sessionID, DateTime queryDate)
    {
        return ArrayToList(ServiceProxy.GetTop10ClientStatisticsByClientGroup(sessionID, queryDate));
    }
}
