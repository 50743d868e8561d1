/*
 * Builds a report page for one client group and a date range taken from the query string. The page
 * shows a two-slice pie chart of scan commands still in progress versus completed, and a grid of
 * clients whose commands are not completed. Page_Load parses the parameters into fields, sizes
 * both controls from the screen width, then calls BindClientCommandPer and Bindgridview, each of
 * which fetches its data through WebServiceHelper. The grid's DataBound handler reads the
 * clientnocommand field that Bindgridview fills, so that list must be assigned before the grid
 * binds. A SOAP fault in either binder replaces the whole response with an error report and ends
 * it.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.DataVisualization.Charting;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using DALRITRO.Common;
using SC.Common;
using System.Collections.Generic;
using ApiClients.SCWebServiceApi.SCWebServiceProxy;
using System.Globalization;

public class reports_ClientScanReport : System.Web.UI.Page
{
    /// <summary>
    /// Set from the "ischild" query value only when it equals "true" exactly, and passed to both
    /// web service calls.
    /// </summary>
    public bool isContainsChild;
    /// <summary>
    /// Display width in pixels, the screen width minus 165, shared by the chart and the grid.
    /// </summary>
    public int showWidth;

    public string stime = string.Empty;
    public string etime = string.Empty;
    public string screenWidth = string.Empty;
    /// <summary>
    /// Start and end of the reporting range; the end is moved to the last second of its day before
    /// use.
    /// </summary>
    DateTime startTime = DateTime.Now;
    DateTime endTime = DateTime.Now;
    private bool isAutoRefreshReport = false;
    /// <summary>
    /// Group to report on, built on the first request from "gid" and "gname"; an empty Guid skips
    /// the web service and yields empty data.
    /// </summary>
    private ClientGroupInfo cilentGroupInfo;

    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.Label Label2;
    protected Chart computersLastSignaturesChart;
    protected GridView TopTenThreatsGridView0;

    protected void Page_Load(object sender, EventArgs e)
    {
        // None of this runs on a postback, so data is fetched only on the first request.
        if (!IsPostBack)
        {
            isContainsChild = Request.QueryString["ischild"] == "true";
            // The comparison ignores case, so "TRUE" also turns auto refresh on; the negated flag
            // is passed to the web service.
            isAutoRefreshReport = (string.Compare(Request.QueryString["isAutoRefresh"], "true", true) == 0) ? true : false;

            stime = Request.QueryString["starttime"];
            etime = Request.QueryString["endtime"];
            screenWidth = Request.QueryString["screenWidth"];

            cilentGroupInfo = new ClientGroupInfo();
            cilentGroupInfo.ID = new Guid(Request.QueryString["gid"]);
            cilentGroupInfo.GroupName = Request.QueryString["gname"];

            // Chained assignment: for a screenWidth of 1365, showWidth becomes 1200 and both
            // controls get that width. int.Parse throws if the value is missing or not a number.
            computersLastSignaturesChart.Width = TopTenThreatsGridView0.Width = (showWidth = int.Parse(screenWidth) - 165);

            // Dates are parsed with en-US rules whatever the server culture, so the query values
            // must use that format.
            startTime = Convert.ToDateTime(stime, CultureInfo.GetCultureInfo("en-US"));
            endTime = Convert.ToDateTime(etime, CultureInfo.GetCultureInfo("en-US"));
            // Adding a day and removing a second turns an end date at midnight into 23:59:59 of
            // the same day, so the whole last day falls inside the range.
            endTime = endTime.AddDays(1);
            endTime = endTime.AddSeconds(-1);
            // The chart is bound before the grid, and both receive the same range.
            BindClientCommandPer(startTime, endTime);
            Bindgridview(startTime, endTime);
        }
    }

    /// <summary>
    /// Repeats the date handling of Page_Load from "starttime" and "endtime" and rebinds chart and
    /// grid, relying on cilentGroupInfo and the other fields already being set.
    /// </summary>
    private void GetTime()
    {
        
        stime = Request.QueryString["starttime"];
        etime = Request.QueryString["endtime"];

        startTime = Convert.ToDateTime(stime, CultureInfo.GetCultureInfo("en-US"));
        endTime = Convert.ToDateTime(etime, CultureInfo.GetCultureInfo("en-US"));
        endTime = endTime.AddDays(1);
        endTime = endTime.AddSeconds(-1);
        BindClientCommandPer(startTime, endTime);
        Bindgridview(startTime, endTime);
    }

    /// <summary>
    /// Rows bound to the grid, kept as a field so TopTenThreatsGridView0_DataBound can compare
    /// command IDs by row index.
    /// </summary>
    List<ClientCommandStatisticInfo> clientnocommand;
    private void Bindgridview(DateTime st, DateTime et)
    {
        try
        {
            // Spaces in "cid" are turned back into '+' because query-string decoding reads a
            // literal '+' as a space.
            clientnocommand = cilentGroupInfo.ID == Guid.Empty ? new List<ClientCommandStatisticInfo>() : WebServiceHelper.GetNoCompletedCommandClient(Request.QueryString["cid"].Replace(" ", "+"), st, et, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            TopTenThreatsGridView0.DataSource = clientnocommand;
            TopTenThreatsGridView0.DataBind();
            // After binding, the command type in the sixth column is rewritten from its joined
            // name to spaced text; any other value is left as it is.
            for (int i = 0; i < TopTenThreatsGridView0.Rows.Count; i++)
            {
                switch (TopTenThreatsGridView0.Rows[i].Cells[5].Text.Trim())
                {
                    case "QuickScan": TopTenThreatsGridView0.Rows[i].Cells[5].Text = "Quick Scan"; break;
                    case "FullScan": TopTenThreatsGridView0.Rows[i].Cells[5].Text = "Full Scan"; break;
                    case "UpdateDatabase": TopTenThreatsGridView0.Rows[i].Cells[5].Text = "Update Database"; break;
                    case "FlashScan": TopTenThreatsGridView0.Rows[i].Cells[5].Text = "Flash Scan"; break;
                    case "RestoreQuarantine": TopTenThreatsGridView0.Rows[i].Cells[5].Text = "Restore Quarantine"; break;
                }
            }
        }
        catch (global::System.Web.Services.Protocols.SoapException sex)
        {
            // A fault with a Detail element carries a number and message: 1005 gets a fixed
            // connection message, other numbers show the server's message, and a fault without
            // detail shows the exception message. Response.End stops the page once the report is
            // written.
            if (sex.Detail != null)
            {
                SoapExceptionExInfo soapexception = new SoapExceptionExInfo(sex);
                if (soapexception.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport(soapexception.ErrMessage));
                    Response.End();
                }
            }
            else
            {
                Response.Clear();
                Response.Write(AppHelper.OutputReport(sex.Message));
                Response.End();
            }
        }
    }

    /// <summary>
    /// Fills the pie chart with the number of commands in progress and completed within the range,
    /// each slice labelled with its share.
    /// </summary>
    private void BindClientCommandPer(DateTime st, DateTime et)//获取工作状态
    {
        try
        {
            int notfinish = 0;//未完成
            int finish = 0;//已完成
            List<CommandStatisticInfo> statistcs = cilentGroupInfo.ID == Guid.Empty ? new List<CommandStatisticInfo>() : WebServiceHelper.GetCommandStatistics(Request.QueryString["cid"].Replace(" ", "+"), st, et, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            for (int i = 0; i < statistcs.Count; i++)
            {
                string CommandType = statistcs[i].CommandType.ToString();
                // A command counts as in progress if it is not finished or finished after the
                // range end. It counts as completed only if it is finished with a FinishTime at or
                // before the end, so a finished entry without a FinishTime falls in neither count.
                if (!statistcs[i].IsFinished || (statistcs[i].FinishTime.HasValue && statistcs[i].FinishTime.Value > et))
                    notfinish += statistcs[i].Number;
                else if (statistcs[i].IsFinished && statistcs[i].FinishTime.HasValue && statistcs[i].FinishTime.Value <= et)
                    finish += statistcs[i].Number;
            }
            // Old points are removed so a rebind does not add to earlier slices.
            computersLastSignaturesChart.Series["Series1"].Points.Clear();

            // The second chart title shows the range; only the date part is printed, so the end
            // shows as its own day.
            computersLastSignaturesChart.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";

            DataPoint point1 = new DataPoint(0, Convert.ToDouble(notfinish));
            // With no commands at all no points are added, leaving the chart empty.
            if ((finish + notfinish) != 0)
            {
                // Percent labels appear only on slices of at least 10%, and smaller ones get a
                // single space. Example: 3 in progress and 27 completed give 10% and 90%, so both
                // slices are labelled.
                if (Math.Round((double)notfinish * 1.0 / ((double)(finish + notfinish) * 1.0) * 100, 2) >= 10)
                    point1.Label = Math.Round((double)notfinish * 1.0 / ((double)(finish + notfinish) * 1.0) * 100, 2).ToString() + "%";
                else
                    point1.Label = " ";
                point1.LegendText = "Scan command in progress: " + notfinish;
                computersLastSignaturesChart.Series["Series1"].Points.Add(point1);

                DataPoint point2 = new DataPoint(1, Convert.ToDouble(finish));
                if (Math.Round((double)finish * 1.0 / ((double)(finish + notfinish) * 1.0) * 100, 2) >= 10)
                    point2.Label = Math.Round((double)finish * 1.0 / ((double)(finish + notfinish) * 1.0) * 100, 2).ToString() + "%";
                else
                    point2.Label = " ";
                point2.LegendText = "Completed: " + finish;
                computersLastSignaturesChart.Series["Series1"].Points.Add(point2);
            }
            computersLastSignaturesChart.DataBind();
        }
        catch (global::System.Web.Services.Protocols.SoapException sex)
        {
            if (sex.Detail != null)
            {
                SoapExceptionExInfo soapexception = new SoapExceptionExInfo(sex);
                if (soapexception.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport(soapexception.ErrMessage));
                    Response.End();
                }
            }
            else
            {
                Response.Clear();
                Response.Write(AppHelper.OutputReport(sex.Message));
                Response.End();
            }
        }
    }
    /// <summary>
    /// Colors rows in bands by command ID, assuming rows with the same ID are adjacent and the list
    /// order matches the grid rows.
    /// </summary>
    protected void TopTenThreatsGridView0_DataBound(object sender, EventArgs e)
    {
        bool sameCommandId = false;
        bool sameContent = false;
        // Inside a run of equal IDs, j and i step together, so each row copies the color of the
        // row before it. At a change of ID the toggle flips, and the new run's first row turns
        // MintCream when the toggle is on; then the outer loop resumes from that row. Example: IDs
        // A, A, B, C leave the A rows as they were, color B, and leave C unset.
        for (int i = 0; i < TopTenThreatsGridView0.Rows.Count-1; i++)
        {
            for(int j=i+1;j<TopTenThreatsGridView0.Rows.Count;j++)
            {
                sameCommandId = false;
                if (clientnocommand[j].CommandID != clientnocommand[i].CommandID)
                {
                    sameCommandId = true;
                    sameContent = !sameContent;
                    if (sameCommandId && sameContent)
                        TopTenThreatsGridView0.Rows[j].BackColor = System.Drawing.Color.MintCream;
                    break;
                }
                else
                {
                    TopTenThreatsGridView0.Rows[j].BackColor = TopTenThreatsGridView0.Rows[i].BackColor;
                    i++;
                }
            }
        }
    }
}
