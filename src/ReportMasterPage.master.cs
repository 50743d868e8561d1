/*
 * Guards every report page that uses this master: on the first, non-postback request it requires
 * the query-string values cid, rid, un and up, and ends the response with a short styled message
 * whenever a check fails. Validation results are kept in session state and in application state
 * keyed by cid. WebServiceHelper.TestService is only called when the console id changed or the
 * last check is over an hour old.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DALRITRO.Common;
using ApiClients.SCWebServiceApi.SCWebServiceProxy;
using System.Web.Services;
using Microsoft.Web.Services3;
using Microsoft.Web.Services3.Security;
using Microsoft.Web.Services3.Security.Tokens;
using System.Web.Management;

public partial class ReportMasterPage : System.Web.UI.MasterPage
{
    /// <summary>
    /// Every rejection path ends with Response.End, which stops the page, so later steps never run
    /// for a rejected request.
    /// </summary>
    protected void Page_Init(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            // A request with ?server=NAME gets only the integer from a case-insensitive comparison
            // with this machine's host name, e.g. "web01" against host "WEB01" writes 0.
            string server = Request.QueryString["server"];
            if (!string.IsNullOrEmpty(server))
            {
                string serverName = System.Net.Dns.GetHostName();
                Response.Clear();
                Response.Write(string.Compare(server, serverName, true));
                Response.End();
            }

            // Only the first non-empty onlyfortest value is kept, in application state shared by
            // all sessions.
            string onlyfortest = Request.QueryString["onlyfortest"];
            if (!string.IsNullOrEmpty(onlyfortest))
            {
                if (Application["OnlyForTest"] == null)
                {
                    Application["OnlyForTest"] = onlyfortest;
                }
            }
            string cid = Request.QueryString["cid"];
            string reportId = Request.QueryString["rid"];
            string un = Request.QueryString["un"];
            string up = Request.QueryString["up"];
            // Names of missing parameters go to the event log, e.g. missing cid and up gives "
            // cid, up," and the trailing comma is then removed; the visitor sees only a generic
            // message.
            StringBuilder strBuilder = new StringBuilder();
            if (string.IsNullOrEmpty(cid)) strBuilder.Append(" cid,");
            if (string.IsNullOrEmpty(reportId)) strBuilder.Append(" rid,");
            if (string.IsNullOrEmpty(un)) strBuilder.Append(" un,");
            if (string.IsNullOrEmpty(up)) strBuilder.Append(" up,");
            if (strBuilder.Length > 0)
            {
                strBuilder.Length--;
                Utility.WriteEventLogWithNoException("Report", string.Format("Parameter is required:{0}.", strBuilder.ToString()), System.Diagnostics.EventLogEntryType.Information);
                Response.Clear();
                Response.Write(AppHelper.OutputReport("Please access the report site through the Management Console."));
                Response.End();
            }
            // Query-string decoding turns '+' into spaces, so spaces are turned back into '+' for
            // cid, rid and up; un is used as decoded.
            cid = cid.Replace(" ", "+");
            reportId = reportId.Replace(" ", "+");
            up = up.Replace(" ", "+");
            bool validateReportSuccessed = false;
            string rid = "";
            // A session already holding Session["Random"] passes here; a new session is turned
            // away when application state already marks this cid, which the successful check below
            // sets.
            if (Session["Random"] != null)
            {
                rid = Session["Random"].ToString();
                validateReportSuccessed = true;
            }
            else
            {
                if (Application[cid] != null)
                {
                    Utility.WriteEventLogWithNoException("Report", "Console has existed.", System.Diagnostics.EventLogEntryType.Information);
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Please access the report site through the Management Console."));
                    Response.End();
                }
                validateReportSuccessed = true;
            }
            // Each initial request that gets this far gets a new random value, stored in the
            // session and in the "rid" cookie.
            rid = DALRITRO.Common.RandomUtility.GetRandom128BitsString();
            Session["Random"] = rid;
            Response.Cookies["rid"].Value = rid;

            if (!validateReportSuccessed)
            {
                Response.Clear();
                Response.Write(AppHelper.OutputReport("Report validation fails, please refresh and try again."));
                Response.End();
            }

            validateReportSuccessed = false;
            bool bInitWebService = true;
            // The service check is skipped only when this session validated the same cid under an
            // hour ago; a different cid, an unparsable time, or e.g. a check at 10:00 and a
            // request at 11:30 (1.5 hours) triggers it again.
            if (Session["Console"] != null)
            {
                bInitWebService = (Session["Console"].ToString() != cid);
                if (!bInitWebService)//是同一控制台访问的报表
                {
                    DateTime lastTime;
                    // Stored as a DateTime but read back through its string form, so parsing
                    // follows the current culture.
                    if (DateTime.TryParse(Session["ValidateTime"].ToString(), out lastTime))
                    {
                        bInitWebService = (DateTime.Now - lastTime).TotalHours > 1;
                    }
                    else
                    {
                        bInitWebService = true;
                    }
                }
            }
            if (bInitWebService)
            {
                // An exception from the service is logged as a warning and leaves the check
                // failed, so the user gets the expired-session message.
                try
                {
                    validateReportSuccessed = WebServiceHelper.TestService(cid, un, up);
                }
                catch (Exception ex)
                {
                    Utility.WriteEventLogWithNoException("Report", ex.ToString(), System.Diagnostics.EventLogEntryType.Warning);
                }
                if (validateReportSuccessed)
                {
                    // Caches the console id, time and credentials for the hourly re-check, and
                    // marks the cid in application state for the new-session check above.
                    Session["Console"] = cid;
                    Session["ValidateTime"] = DateTime.Now;
                    Session["UserName"] = un;
                    Session["UserPass"] = up;
                    Application[cid] = "1";
                }
            }
            else
            {
                validateReportSuccessed = true;
            }
            if (!validateReportSuccessed)
            {
                Response.Clear();
                Response.Write(AppHelper.OutputReport("Your session has expired or logon password or permission has been changed. Please login again."));
                Response.End();
            }
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {

    }

    private string GetClientIP()
    {
        string result;
        string forwardedFor = Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
        if (string.IsNullOrEmpty(forwardedFor) || forwardedFor.IndexOf("unknown") > -1)
        {
            result = Request.ServerVariables["REMOTE_ADDR"];
            if (string.IsNullOrEmpty(result)) result = Request.UserHostAddress;
        }
        else
        {
            int index = forwardedFor.IndexOf(",");
            // A separator at position 0 is not treated as a cut, so the whole header is kept.
            if (index > 0)
            {
                result = forwardedFor.Substring(0, index);
            }
            else
            {
                index = forwardedFor.IndexOf(";");
                if (index > 0)
                {
                    result = forwardedFor.Substring(0, index);
                }
                else
                {
                    result = forwardedFor;
                }
            }
        }
        // Capped at 30 characters before trimming, so spaces are removed only after the cut.
        return result.Substring(0, result.Length > 30 ? 30 : result.Length).Trim();
    }
}
