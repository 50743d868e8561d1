/*
 * Shows one server's system status as a report page, on the first request only. Page_Load reads
 * the endtime, screenWidth and isAutoRefresh query values and sets a fixed all-clients group. It
 * then moves the end time to the last second of its day and passes it to BindReportInfo.
 * BindReportInfo fetches the status through WebServiceHelper and fills the labels, or replaces the
 * whole response with an error report when a SOAP fault occurs. GetTime follows the same path but
 * reads the time query value instead.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using ApiClients.SCWebServiceApi.SCWebServiceProxy;
using SC.Common;
/// <summary>
/// report of server system status.
/// </summary>
public partial class reports_ServerSystemReport : System.Web.UI.Page
{
    /// <summary>
    /// Set only on the first request in Page_Load, before BindReportInfo sends it to the service.
    /// </summary>
    private ClientGroupInfo cilentGroupInfo;

    public string dtime = string.Empty;

    public string screenWidth = string.Empty;

    /// <summary>
    /// Pixel width for mytable, e.g. screenWidth 1280 gives 1115; it stays 0 when screenWidth is
    /// missing or empty.
    /// </summary>
    public int showWidth;
    
    public reports_ServerSystemReport()
    {
    }

    private DateTime HourdateTime = System.DateTime.Now;

    private bool isAutoRefreshReport = false;
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.IsPostBack)
        {
            dtime = Request.QueryString["endtime"];
            screenWidth = Request.QueryString["screenWidth"];
            // Case-insensitive match, so a missing value gives false; BindReportInfo passes the
            // negation to the service call.
            this.isAutoRefreshReport = string.Compare(Request.QueryString["isAutoRefresh"], "true", true) == 0 ? true : false;
            cilentGroupInfo = new ClientGroupInfo() { ID = new Guid("00B9C1A1-41D3-4BD9-90CF-4F06498EF0C1"), GroupName = "All Clients" };

            if (screenWidth != null && screenWidth != "")
                this.showWidth = int.Parse(screenWidth) - 165;

            System.DateTime endtime = System.Convert.ToDateTime(dtime, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
            // Adding one day and taking away one second moves midnight at a day's start to
            // 23:59:59 on that same day; the en-US string round trip keeps whole seconds only.
            string HourdateTimeStr = endtime.AddDays(1).AddSeconds(-1).ToString(System.Globalization.CultureInfo.GetCultureInfo("en-US"));

            HourdateTime = System.Convert.ToDateTime(HourdateTimeStr, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
            BindReportInfo(HourdateTime);
        }
    }

    private void GetTime()
    {

        dtime = Request.QueryString["time"];

        System.DateTime Startime = System.Convert.ToDateTime(dtime, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
        string HourdateTimeStr = Startime.AddDays(1).AddSeconds(-1).ToString(System.Globalization.CultureInfo.GetCultureInfo("en-US"));

        HourdateTime = System.Convert.ToDateTime(HourdateTimeStr, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
        BindReportInfo(HourdateTime);
    }

    private void BindReportInfo(DateTime dt)
    {
        try
        {
			mytable.Width = this.showWidth.ToString();
            // Spaces in cid are turned back into '+', because a '+' in a query string decodes to a
            // space.
            ServerSystemStatusInfo info1 = WebServiceHelper.GetServerSystemStatus(Request.QueryString["cid"].Replace(" ", "+"), dt, cilentGroupInfo, !isAutoRefreshReport);
            // A null result blanks all nine value labels instead of showing stale or default
            // numbers.
            if (info1 == null)
            {
                this.labelCpuUsage.Text = " ";
                this.labelDatabaseDiskFreeSpace.Text = " ";
                this.labelDatabaseDiskSpace.Text = " ";
                this.labelMemoryUsage.Text = " ";
                this.labelOS.Text = " ";
                this.labelPhysicalMemory.Text = " ";
                this.labelServicePack.Text = " ";
                this.labelSystemDiskFreeSpace.Text = " ";
                this.labelSystemDiskSpace.Text = " ";
            }
            else
            {
                this.labelCpuUsage.Text = info1.CPUUsage.ToString() + "%";
                // A zero database disk size shows as N/A; the system disk values below show zero
                // as "0 MB".
                this.labelDatabaseDiskFreeSpace.Text = info1.DatabaseDiskFreeSpace == 0 ? "N/A" : (info1.DatabaseDiskFreeSpace.ToString() + " MB");
                this.labelDatabaseDiskSpace.Text = info1.DatabaseDiskSpace == 0 ? "N/A" : (info1.DatabaseDiskSpace.ToString() + " MB");
                this.labelMemoryUsage.Text = info1.MemoryUsage.ToString() + " MB";
                this.labelOS.Text = info1.OS;
                this.labelPhysicalMemory.Text = info1.PhysicalMemory.ToString() + " MB";
                this.labelServicePack.Text = info1.ServicePack;
                this.labelSystemDiskFreeSpace.Text = info1.SystemDiskFreeSpace.ToString() + " MB";
                this.labelSystemDiskSpace.Text = info1.SystemDiskSpace.ToString() + " MB";
            }
        }
        catch (System.Web.Services.Protocols.SoapException ex)
        {
            // A fault with Detail is unpacked for its error number; 1005 gets a fixed connection
            // message, any other number shows the fault's own message, and a fault without Detail
            // shows ex.Message. Each branch clears the response and ends it, so the half-built
            // page is not sent.
            if (ex.Detail != null)
            {
                SC.Common.SoapExceptionExInfo info = new SC.Common.SoapExceptionExInfo(ex);
                if (info.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                    return;
                }
                else
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport(info.ErrMessage));
                    Response.End();
                    return;
                }
            }
            Response.Clear();
            Response.Write(AppHelper.OutputReport(ex.Message));
            Response.End();
        }
    }
}
