/*
 * Builds a report page that, on the first request only, reads its period, client group, width and
 * section flags from the query string. It then fills seven DataLists and seven Charts with top-ten
 * statistics fetched through WebServiceHelper for threats, exploits, clients, users and
 * applications. The fetching methods read cilentGroupInfo, isContainsChild and isAutoRefreshReport
 * from fields that Page_Load sets first. BindThreat and BindExploits store their results in fields
 * that BindTopTenThreats and BindTopTenExploits then chart, so each pair must run in that order. A
 * SoapException in any bind method replaces the whole response with an error report.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.UI.DataVisualization;
using System.Web.UI.DataVisualization.Charting;
using System.Web.Services.Protocols;
using System.Globalization;
using SC.Common;
using ApiClients.SCWebServiceApi.SCWebServiceProxy;

public partial class reports_TopRiskReport : System.Web.UI.Page
{
    /// <summary>
    /// Raw start and end date strings from the query string. They are parsed with en-US rules and
    /// also echoed into the sttime and entime hidden fields.
    /// </summary>
    public string stime = string.Empty;
    public string etime = string.Empty;
    /// <summary>
    /// Screen width as sent in the query string. Page_Load parses it as an integer and subtracts
    /// 165 to get showWidth, so 1280 gives 1115.
    /// </summary>
    public string screenWidth = string.Empty;
    /// <summary>
    /// True only when the ischild parameter is exactly the lowercase string true. It is passed to
    /// every web service call on this page.
    /// </summary>
    public bool isContainsChild;
    /// <summary>
    /// Pixel width shared by all seven charts and DataLists. The ItemDataBound handlers also apply
    /// it to the tables in each list's header and rows.
    /// </summary>
    public int showWidth; 

    /// <summary>
    /// These defaults are replaced in Page_Load on the first request, and the bind methods read
    /// them directly or receive them as arguments. A new page object serves each request, so on a
    /// postback these fields keep DateTime.Now.
    /// </summary>
    private DateTime startTime = DateTime.Now;
    private DateTime endTime = DateTime.Now;
    /// <summary>
    /// Filled by BindThreat and read back by BindTopTenThreats, which must run after it. BindThreat
    /// also uses its count to show or hide DataList1, DataList2 and DataList3.
    /// </summary>
    private List<ThreatStatisticInfo> simpleStatisticInfoList;
    /// <summary>
    /// Exploit counterpart of simpleStatisticInfoList: filled by BindExploits and charted by
    /// BindTopTenExploits. Its count toggles DataList4, DataList5 and DataList6.
    /// </summary>
    private List<ThreatStatisticInfo> exploitsInfoList;
    private bool isAutoRefreshReport = false; //If true, should disable cache.
    /// <summary>
    /// Set from the showMbae and showMbam query values. A missing or unparsable value leaves them
    /// false, which hides the matching report sections.
    /// </summary>
    private bool showMbae = false;
    private bool showMbam = false;

    /// <summary>
    /// Group whose statistics are requested. An empty Guid ID makes every fetching method use an
    /// empty list without calling the web service, so all lists end up hidden.
    /// </summary>
    private ClientGroupInfo cilentGroupInfo;
    protected void Page_Load(object sender, EventArgs e)
    {
        // All reading and binding happens on the first request only; postbacks re-read and re-bind
        // nothing here.
        if (!IsPostBack)
        {
            isContainsChild = (Request.QueryString["ischild"] == "true" ? true : false);
            // Unlike ischild, isAutoRefresh is compared ignoring case, so True or TRUE also count.
            // A missing value compares unequal and gives false.
            isAutoRefreshReport = string.Compare(Request.QueryString["isAutoRefresh"], "true", true) == 0 ? true : false;
            stime = Request.QueryString["starttime"];
            etime = Request.QueryString["endtime"];
            screenWidth = Request.QueryString["screenWidth"];
            // The gid value must be a Guid string, because the Guid constructor throws on any
            // other text. gname is taken as given.
            cilentGroupInfo = new ClientGroupInfo() { ID = new Guid(Request.QueryString["gid"]), GroupName = Request.QueryString["gname"] };
            // One chained assignment gives every chart and list the same width, screenWidth minus
            // 165. The value is also stored in showWidth for the row tables sized in the
            // ItemDataBound handlers.
            DataList7.Width = DataList6.Width = DataList5.Width = DataList4.Width = DataList3.Width = DataList1.Width = DataList2.Width =
                    Chart7.Width = Chart6.Width = Chart5.Width = Chart4.Width = Chart3.Width = Chart2.Width = Chart1.Width = showWidth = int.Parse(screenWidth) - 165;
            // Dates are parsed with en-US rules whatever the server culture is, so the query
            // string must use that format, month before day.
            DateTime et = Convert.ToDateTime(etime, CultureInfo.GetCultureInfo("en-US"));
            startTime = Convert.ToDateTime(stime, CultureInfo.GetCultureInfo("en-US"));
            // Going to one second before the next midnight makes the range cover the whole end
            // day, so an end date at midnight becomes 23:59:59 of that day. The start is used
            // exactly as parsed.
            endTime = et.AddDays(1).AddSeconds(-1);

            // The client list is bound first. BindThreat then resets DataList1's visibility from
            // the threat count. BindThreat must also precede BindTopTenThreats, which charts the
            // list BindThreat stores.
            BindTopTenmostThreats(startTime, endTime);
            BindThreat();
            BindTopTenThreats(startTime, endTime);
            bindtop10user(startTime, endTime);

            // The exploit block keeps the same order: BindExploits fills exploitsInfoList before
            // BindTopTenExploits charts it.
            BindExploits();
            BindTopTenExploits(startTime, endTime);
            BindTopTenmostExploits(startTime, endTime);
            BindTop10Userexploits(startTime, endTime);
            BindTop10Application(startTime, endTime);

            // Hidden fields carry the period, console value and user name into the rendered page.
            // Session must already hold Console and UserName.
            this.sttime.Value = stime;
            this.entime.Value = etime;
            this.cid.Value = Session["Console"].ToString();
            this.un.Value = Session["UserName"].ToString();

            // Keeps the request URL up to the page file name, matched ignoring case, so
            // reportAddress holds this page's folder address without the file name or query
            // string.
            string s = Request.Url.ToString();
            string strHear = s.Substring(0, s.IndexOf("TopRiskReport.aspx", StringComparison.OrdinalIgnoreCase));
            this.reportAddress.Value = strHear;

            // Boolean.TryParse accepts True or False in any letter case and sets the flag to false
            // when parsing fails.
            Boolean.TryParse(Request.QueryString["showMbae"], out showMbae);
            Boolean.TryParse(Request.QueryString["showMbam"], out showMbam);

            // Sections are hidden with a display:none style only after their data has been fetched
            // and bound above, so the service calls still run for hidden sections.
            if (!showMbam)
            {
                this.top10threats.Style.Add("display", "none");
                this.top10clinetsthreats.Style.Add("display", "none");
                this.top10usersthreats.Style.Add("display", "none");
            }

            if (!showMbae)
            {
                this.top10exploit.Style.Add("display", "none");
                this.top10clinetsexploits.Style.Add("display", "none");
                this.top10usersexploits.Style.Add("display", "none");
                this.top10applications.Style.Add("display", "none");
            }


        }
    }

    private void GetTime()
    {
        stime = Request.QueryString["time"];
        DateTime st = Convert.ToDateTime(stime, CultureInfo.GetCultureInfo("en-US"));
        string startT;
        DateTime et = st.AddDays(1);
        et = et.AddSeconds(-1);
        startT = et.ToString();
        startTime = Convert.ToDateTime(startT, CultureInfo.GetCultureInfo("en-US"));
        BindTopTenmostThreats(startTime, endTime);
        BindThreat();
        BindTopTenThreats(startTime, endTime);
        bindtop10user(startTime, endTime);
    }

    /// <summary>
    /// Shortens a name longer than fixedlength to its first and last fixedlength/2 characters
    /// joined by three dots, and returns shorter or equal names unchanged. With fixedlength 10,
    /// abcdefghijklmno (15 characters) becomes abcde...klmno. With an odd fixedlength such as 7,
    /// integer division keeps 3 characters on each side. name must not be null.
    /// </summary>
    public string SubString(string name, int fixedlength)
    {
        string newname = string.Empty;
        int namelength = name.Length;
        if (namelength > fixedlength)
        {
            newname = name.Substring(0, fixedlength / 2) + "..."
                + name.Substring(namelength - fixedlength / 2, fixedlength / 2);
        }
        else
        {
            newname = name;
        }
        return newname;
    }

    /// <summary>
    /// Fetches the top threat statistics for the group and period (the call is given 10) and binds
    /// them to DataList2. The list is kept in simpleStatisticInfoList for BindTopTenThreats to
    /// chart.
    /// </summary>
    private void BindThreat()
    {
        try
        {
            // Replacing spaces in cid with plus signs restores any + characters that URL decoding
            // of the query string turned into spaces. The last argument is !isAutoRefreshReport,
            // so auto-refresh requests pass false.
            simpleStatisticInfoList = cilentGroupInfo.ID == Guid.Empty ? new List<ThreatStatisticInfo>() : WebServiceHelper.GetTop10Threat(Request.QueryString["cid"].Replace(" ", "+"), startTime, endTime, 10, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            DataList2.DataSource = simpleStatisticInfoList;
            DataList2.DataBind();
            // An empty threat result hides the client and user lists too, whatever their own
            // methods returned.
            DataList1.Visible = DataList3.Visible = DataList2.Visible = (simpleStatisticInfoList.Count == 0) ? false : true;
        }
        catch (SoapException ex)
        {
            // A SOAP fault with detail is unpacked by SoapExceptionExInfo. The one error number
            // singled out here gets a fixed connection message, other numbers show the server's
            // message, and a fault without detail shows its own Message. Response.End ends the
            // request, so the later bind calls in Page_Load never run.
            if (ex.Detail != null)
            {
                SoapExceptionExInfo errResult = new SoapExceptionExInfo(ex);
                if (errResult.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport(errResult.ErrMessage));
                    Response.End();
                }
            }
            else
            {
                Response.Clear();
                Response.Write(AppHelper.OutputReport(ex.Message));
                Response.End();
            }
        }
    }

    /// <summary>
    /// Exploit counterpart of BindThreat: binds DataList4 and keeps the list in exploitsInfoList
    /// for BindTopTenExploits. Its SOAP fault handling works the same way.
    /// </summary>
    private void BindExploits()
    {
        try
        {
            exploitsInfoList = cilentGroupInfo.ID == Guid.Empty ? new List<ThreatStatisticInfo>() : WebServiceHelper.GetTop10Exploits(Request.QueryString["cid"].Replace(" ", "+"), startTime, endTime, 10, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            DataList4.DataSource = exploitsInfoList;
            DataList4.DataBind();
            // An empty exploit list also hides DataList5 and DataList6, which other methods bind.
            DataList5.Visible = DataList6.Visible = DataList4.Visible = (exploitsInfoList.Count == 0) ? false : true;
        }
        catch (SoapException ex)
        {
            if (ex.Detail != null)
            {
                SoapExceptionExInfo errResult = new SoapExceptionExInfo(ex);
                if (errResult.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport(errResult.ErrMessage));
                    Response.End();
                }
            }
            else
            {
                Response.Clear();
                Response.Write(AppHelper.OutputReport(ex.Message));
                Response.End();
            }
        }
    }

    /// <summary>
    /// Charts the list stored by BindThreat on Chart1 without calling the service again. BindThreat
    /// must run first so that simpleStatisticInfoList is set.
    /// </summary>
    private void BindTopTenThreats(DateTime st, DateTime et)
    {
        try
        {
            // Points are cleared before new ones are added so that points don't pile up. Title
            // index 1, the second title, shows the date range in the current culture's short date
            // format.
            Chart1.Series["Series1"].Points.Clear();
            Chart1.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";
            int totalNum = 0;
            // The sum of all counts is the denominator for each point's percentage label.
            for (int i = 0; i < simpleStatisticInfoList.Count; i++)
            {
                totalNum += simpleStatisticInfoList[i].Number;

            }
            for (int i = 0; i < simpleStatisticInfoList.Count; i++)
            {
                ThreatStatisticInfo info = simpleStatisticInfoList[i];
                // X is the 1-based position in the order the service returned; Y is the count.
                System.Web.UI.DataVisualization.Charting.DataPoint point = new System.Web.UI.DataVisualization.Charting.DataPoint(i + 1, info.Number);

                // A zero total, such as an all-zero list, leaves every label blank instead of
                // dividing by zero.
                if (totalNum > 0)
                {
                    // Percentages are rounded to two decimals and shown only when they reach 10,
                    // otherwise the label is a blank space. Counts 30, 50 and 5 (total 85) give
                    // 35.29%, 58.82% and a blank for 5.88.
                    double percent = Math.Round((info.Number * 1.0 / totalNum) * 1.0 * 100, 2);
                    point.Label = percent >= 10 ? percent.ToString() + "%" : " ";
                }
                else
                    point.Label = " ";

                // Legend names over 10 characters are shortened by SubString, and the full name
                // moves to the legend tooltip.
                int nameLength = 10;
                if (info.ThreatName.Length <= nameLength)
                {
                    point.LegendText = info.ThreatName;
                }
                else
                {
                    point.LegendText = SubString(info.ThreatName, nameLength);
                    point.LegendToolTip = info.ThreatName;
                }
                Chart1.Series["Series1"].Points.Add(point);
            }
            Chart1.DataBind();
        }
        catch (SoapException ex)
        {
            if (ex.Detail != null)
            {
                SoapExceptionExInfo errResult = new SoapExceptionExInfo(ex);
                if (errResult.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport(errResult.ErrMessage));
                    Response.End();
                }
            }
            else
            {
                Response.Clear();
                Response.Write(AppHelper.OutputReport(ex.Message));
                Response.End();
            }
        }
    }

    /// <summary>
    /// Mirror of BindTopTenThreats for Chart4, reading exploitsInfoList, which BindExploits must
    /// fill first. Labels and legends follow the same 10 percent and 10 character rules.
    /// </summary>
    private void BindTopTenExploits(DateTime st, DateTime et)
    {
        try
        {
            Chart4.Series["Series1"].Points.Clear();
            Chart4.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";
            int totalNum = 0;
            for (int i = 0; i < exploitsInfoList.Count; i++)
            {
                totalNum += exploitsInfoList[i].Number;

            }
            for (int i = 0; i < exploitsInfoList.Count; i++)
            {
                ThreatStatisticInfo info = exploitsInfoList[i];
                System.Web.UI.DataVisualization.Charting.DataPoint point = new System.Web.UI.DataVisualization.Charting.DataPoint(i + 1, info.Number);
                if (totalNum > 0)
                {
                    double percent = Math.Round((info.Number * 1.0 / totalNum) * 1.0 * 100, 2);
                    point.Label = percent >= 10 ? percent.ToString() + "%" : " ";
                }
                else
                    point.Label = " ";

                int nameLength = 10;
                if (info.ThreatName.Length <= nameLength)
                {
                    point.LegendText = info.ThreatName;
                }
                else
                {
                    point.LegendText = SubString(info.ThreatName, nameLength);
                    point.LegendToolTip = info.ThreatName;
                }
                Chart4.Series["Series1"].Points.Add(point);
            }
            Chart4.DataBind();
        }
        catch (SoapException ex)
        {
            if (ex.Detail != null)
            {
                SoapExceptionExInfo errResult = new SoapExceptionExInfo(ex);
                if (errResult.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport(errResult.ErrMessage));
                    Response.End();
                }
            }
            else
            {
                Response.Clear();
                Response.Write(AppHelper.OutputReport(ex.Message));
                Response.End();
            }
        }
    }

    /// <summary>
    /// Fetches the clients with the most alerts, binds them to DataList1 and charts them on Chart2
    /// with host names as legend text. Fetching and charting happen in one method here, and it uses
    /// the st and et arguments rather than the time fields.
    /// </summary>
    private void BindTopTenmostThreats(DateTime st, DateTime et)
    {
        try
        {
            List<ThreatStatisticInfo> list = cilentGroupInfo.ID == Guid.Empty ? new List<ThreatStatisticInfo>() : WebServiceHelper.GetTop10ClientWithMostAlerts(Request.QueryString["cid"].Replace(" ", "+"), st, et, 10, cilentGroupInfo, isContainsChild,!isAutoRefreshReport);
            DataList1.DataSource = list;
            DataList1.DataBind();
            Chart2.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";
            Chart2.Series["Series1"].Points.Clear();
            int totalNum = 0;
            for (int i = 0; i < list.Count; i++)
            {
                totalNum += list[i].Number;

            }
            for (int i = 0; i < list.Count; i++)
            {
                ThreatStatisticInfo info = list[i];
                System.Web.UI.DataVisualization.Charting.DataPoint point = new System.Web.UI.DataVisualization.Charting.DataPoint(i + 1, info.Number);
                if (totalNum > 0)
                {
                    double percent = Math.Round((info.Number * 1.0 / totalNum) * 1.0 * 100, 2);
                    point.Label = percent >= 10 ? percent.ToString() + "%" : " ";
                }
                else
                    point.Label = " ";

                int nameLength = 10;
                // HostName must not be null. It is shortened by the same 10 character rule as
                // threat names.
                if (info.HostName.Length <= nameLength)
                {
                    point.LegendText = info.HostName;
                }
                else
                {
                    point.LegendText = SubString(info.HostName, nameLength);
                    point.LegendToolTip = info.HostName;
                }
                Chart2.Series["Series1"].Points.Add(point);
            }
            Chart2.DataBind();
        }
        catch (SoapException ex)
        {
            if (ex.Detail != null)
            {
                SoapExceptionExInfo errResult = new SoapExceptionExInfo(ex);
                if (errResult.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport(errResult.ErrMessage));
                    Response.End();
                }
            }
            else
            {
                Response.Clear();
                Response.Write(AppHelper.OutputReport(ex.Message));
                Response.End();
            }
        }
    }


    /// <summary>
    /// Exploit counterpart of BindTopTenmostThreats: binds DataList5 and draws Chart5 from the
    /// clients-with-most-exploits call.
    /// </summary>
    private void BindTopTenmostExploits(DateTime st, DateTime et)
    {
        try
        {
            List<ThreatStatisticInfo> list = cilentGroupInfo.ID == Guid.Empty ? new List<ThreatStatisticInfo>() : WebServiceHelper.GetTop10ClientWithMostExploits(Request.QueryString["cid"].Replace(" ", "+"), st, et, 10, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            DataList5.DataSource = list;
            DataList5.DataBind();
            Chart5.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";
            Chart5.Series["Series1"].Points.Clear();
            int totalNum = 0;
            for (int i = 0; i < list.Count; i++)
            {
                totalNum += list[i].Number;

            }
            for (int i = 0; i < list.Count; i++)
            {
                ThreatStatisticInfo info = list[i];
                System.Web.UI.DataVisualization.Charting.DataPoint point = new System.Web.UI.DataVisualization.Charting.DataPoint(i + 1, info.Number);
                if (totalNum > 0)
                {
                    double percent = Math.Round((info.Number * 1.0 / totalNum) * 1.0 * 100, 2);
                    point.Label = percent >= 10 ? percent.ToString() + "%" : " ";
                }
                else
                    point.Label = " ";

                int nameLength = 10;
                if (info.HostName.Length <= nameLength)
                {
                    point.LegendText = info.HostName;
                }
                else
                {
                    point.LegendText = SubString(info.HostName, nameLength);
                    point.LegendToolTip = info.HostName;
                }
                Chart5.Series["Series1"].Points.Add(point);
            }
            Chart5.DataBind();
        }
        catch (SoapException ex)
        {
            if (ex.Detail != null)
            {
                SoapExceptionExInfo errResult = new SoapExceptionExInfo(ex);
                if (errResult.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport(errResult.ErrMessage));
                    Response.End();
                }
            }
            else
            {
                Response.Clear();
                Response.Write(AppHelper.OutputReport(ex.Message));
                Response.End();
            }
        }
    }

    /// <summary>
    /// Fetches the users with the most alerts for DataList3 and Chart3; this call is made without a
    /// count argument. Legends show user@host.
    /// </summary>
    private void bindtop10user(DateTime st, DateTime et)
    {
        try
        {
            List<ThreatStatisticInfo> list = cilentGroupInfo.ID == Guid.Empty ? new List<ThreatStatisticInfo>() : WebServiceHelper.GetTop10UserWithMostAlerts(Request.QueryString["cid"].Replace(" ", "+"), st, et, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            DataList3.DataSource = list;
            DataList3.DataBind();
            Chart3.Series["Series1"].Points.Clear();
            Chart3.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";
            int totalNum = 0;
            for (int i = 0; i < list.Count; i++)
            {
                totalNum += list[i].Number;

            }
            for (int i = 0; i < list.Count; i++)
            {
                System.Web.UI.DataVisualization.Charting.DataPoint point = new System.Web.UI.DataVisualization.Charting.DataPoint(i + 1, list[i].Number);
                if (totalNum > 0)
                {
                    double percent = Math.Round((list[i].Number * 1.0 / totalNum) * 1.0 * 100, 2);
                    point.Label = percent >= 10 ? percent.ToString() + "%" : " ";
                }
                else
                    point.Label = " ";

                int nameLength = 10;
                // The length test uses the raw user@host text. Short entries are shown whole;
                // longer ones are shortened and the full text goes to the tooltip.
                if ((list[i].UserName + "@" + list[i].HostName).Length <= nameLength)
                {
                    // A blank, whitespace-only or literal (null) user name is shown as < None >.
                    // For example, (null) on host PC1 is 10 characters long and becomes < None
                    // >@PC1. UserName must not be null for Trim.
                    if (string.IsNullOrEmpty(list[i].UserName.Trim()) || list[i].UserName == "(null)")
                    {
                        point.LegendText = "< None >@" + list[i].HostName;
                    }
                    else
                    {
                        point.LegendText = list[i].UserName + "@" + list[i].HostName;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(list[i].UserName.Trim()) || list[i].UserName == "(null)")
                    {
                        point.LegendText = SubString("< None >@" + list[i].HostName, nameLength);
                        point.LegendToolTip = "< None >@" + list[i].HostName;
                    }
                    else
                    {
                        point.LegendText = SubString(list[i].UserName + "@" + list[i].HostName, nameLength);
                        point.LegendToolTip = list[i].UserName + "@" + list[i].HostName;
                    }
                }
                Chart3.Series["Series1"].Points.Add(point);
            }
            Chart3.DataBind();
        }
        catch (SoapException ex)
        {
            if (ex.Detail != null)
            {
                SoapExceptionExInfo errResult = new SoapExceptionExInfo(ex);
                if (errResult.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport(errResult.ErrMessage));
                    Response.End();
                }
            }
            else
            {
                Response.Clear();
                Response.Write(AppHelper.OutputReport(ex.Message));
                Response.End();
            }
        }
    }

    /// <summary>
    /// Exploit counterpart of bindtop10user: binds DataList6 and Chart6 with the same user@host
    /// legend rules and the same blank-name substitution.
    /// </summary>
    private void BindTop10Userexploits(DateTime st, DateTime et)
    {
        try
        {
            List<ThreatStatisticInfo> list = cilentGroupInfo.ID == Guid.Empty ? new List<ThreatStatisticInfo>() : WebServiceHelper.GetTop10UserWithMostExploits(Request.QueryString["cid"].Replace(" ", "+"), st, et, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            DataList6.DataSource = list;
            DataList6.DataBind();
            Chart6.Series["Series1"].Points.Clear();
            Chart6.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";
            int totalNum = 0;
            for (int i = 0; i < list.Count; i++)
            {
                totalNum += list[i].Number;

            }
            for (int i = 0; i < list.Count; i++)
            {
                System.Web.UI.DataVisualization.Charting.DataPoint point = new System.Web.UI.DataVisualization.Charting.DataPoint(i + 1, list[i].Number);
                if (totalNum > 0)
                {
                    double percent = Math.Round((list[i].Number * 1.0 / totalNum) * 1.0 * 100, 2);
                    point.Label = percent >= 10 ? percent.ToString() + "%" : " ";
                }
                else
                    point.Label = " ";

                int nameLength = 10;
                if ((list[i].UserName + "@" + list[i].HostName).Length <= nameLength)
                {
                    if (string.IsNullOrEmpty(list[i].UserName.Trim()) || list[i].UserName == "(null)")
                    {
                        point.LegendText = "< None >@" + list[i].HostName;
                    }
                    else
                    {
                        point.LegendText = list[i].UserName + "@" + list[i].HostName;
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(list[i].UserName.Trim()) || list[i].UserName == "(null)")
                    {
                        point.LegendText = SubString("< None >@" + list[i].HostName, nameLength);
                        point.LegendToolTip = "< None >@" + list[i].HostName;
                    }
                    else
                    {
                        point.LegendText = SubString(list[i].UserName + "@" + list[i].HostName, nameLength);
                        point.LegendToolTip = list[i].UserName + "@" + list[i].HostName;
                    }
                }
                Chart6.Series["Series1"].Points.Add(point);
            }
            Chart6.DataBind();
        }
        catch (SoapException ex)
        {
            if (ex.Detail != null)
            {
                SoapExceptionExInfo errResult = new SoapExceptionExInfo(ex);
                if (errResult.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport(errResult.ErrMessage));
                    Response.End();
                }
            }
            else
            {
                Response.Clear();
                Response.Write(AppHelper.OutputReport(ex.Message));
                Response.End();
            }
        }
    }

    /// <summary>
    /// Fetches application statistics as SimpleStatisticInfo, charts them on Chart7 and binds
    /// DataList7. Visibility depends only on this list, and an empty list hides DataList7.
    /// </summary>
    private void BindTop10Application(DateTime st, DateTime et)
    {
        try
        {
            List<SimpleStatisticInfo> list = cilentGroupInfo.ID == Guid.Empty ? new List<SimpleStatisticInfo>() : WebServiceHelper.GetTop10Application(Request.QueryString["cid"].Replace(" ", "+"), st, et, 10, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            DataList7.Visible = (list.Count == 0) ? false : true;
            Chart7.Series["Series1"].Points.Clear();
            int totalNum = 0;
            Chart7.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";
            for (int i = 0; i < list.Count; i++)
            {
                totalNum += list[i].Number;
                // Null or empty names are replaced in the list items themselves, so both the chart
                // legends and DataList7 show < None >.
                if (string.IsNullOrEmpty(list[i].Name))
                    list[i].Name = "< None >";
            }
            for (int i = 0; i < list.Count; i++)
            {
                System.Web.UI.DataVisualization.Charting.DataPoint point = new System.Web.UI.DataVisualization.Charting.DataPoint(i + 1, list[i].Number);
                if (totalNum > 0)
                {
                    double percent = Math.Round((list[i].Number * 1.0 / totalNum) * 1.0 * 100, 2);
                    point.Label = percent >= 10 ? percent.ToString() + "%" : " ";
                }
                else
                    point.Label = " ";

                int nameLength = 10;
                if (list[i].Name.Length <= nameLength)
                {
                    point.LegendText = list[i].Name;
                }
                else
                {
                    point.LegendText = SubString(list[i].Name, nameLength);
                    point.LegendToolTip = list[i].Name;
                }
                Chart7.Series["Series1"].Points.Add(point);
            }
            // DataList7 is bound only after the loops so that it picks up the replaced names.
            DataList7.DataSource = list;
            DataList7.DataBind();
            Chart7.DataBind();
        }
        catch (SoapException ex)
        {
            if (ex.Detail != null)
            {
                SoapExceptionExInfo errResult = new SoapExceptionExInfo(ex);
                if (errResult.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport(errResult.ErrMessage));
                    Response.End();
                }
            }
            else
            {
                Response.Clear();
                Response.Write(AppHelper.OutputReport(ex.Message));
                Response.End();
            }
        }
    }

    /// <summary>
    /// Runs for each DataList2 item. It replaces a blank or (null) UserNameLabel text with &lt;
    /// None &gt;, and sets the header table TopThreatTable and each row table tab2 to showWidth to
    /// match the chart width.
    /// </summary>
    protected void DataList2_ItemDataBound(object sender, System.Web.UI.WebControls.DataListItemEventArgs e)
    {
        Label l = (Label)e.Item.FindControl("UserNameLabel");
        // Templates without a UserNameLabel skip the label step. The header and row templates must
        // contain the named tables.
        if (l != null)
        {
            if (string.IsNullOrEmpty(l.Text.Trim()) || l.Text == "(null)")
            {
                l.Text = "< None >";
                l.ToolTip  = "< None >";
            }
        }

        if (e.Item.ItemType == ListItemType.Header)
        {
            HtmlTable tableThreat = (HtmlTable)e.Item.FindControl("TopThreatTable");
            tableThreat.Width = showWidth.ToString();
        }

        // Only normal and alternating rows get the row width; footer and separator items match
        // neither check.
        if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
        {
            HtmlTable tableThreat1 = (HtmlTable)e.Item.FindControl("tab2");
            tableThreat1.Width = showWidth.ToString();
        }
    }

    /// <summary>
    /// Same handling for DataList1, the client list, with TopClientTable in the header and tab1 in
    /// each row.
    /// </summary>
    protected void DataList1_ItemDataBound(object sender, System.Web.UI.WebControls.DataListItemEventArgs e)
    {
        Label l = (Label)e.Item.FindControl("UserNameLabel");
        if (l != null)
        {
            if (string.IsNullOrEmpty(l.Text.Trim()) || l.Text == "(null)")
            {
                l.Text = "< None >";
                l.ToolTip = "< None >";
            }
        }
        if (e.Item.ItemType == ListItemType.Header)
        {
            HtmlTable tableThreat = (HtmlTable)e.Item.FindControl("TopClientTable");
            tableThreat.Width = showWidth.ToString();
        }

        if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
        {
            HtmlTable tableThreat1 = (HtmlTable)e.Item.FindControl("tab1");
            tableThreat1.Width = showWidth.ToString();
        }
    }

    /// <summary>
    /// Same handling for DataList3, the user list, with TopUsersTable in the header and tab3 in
    /// each row.
    /// </summary>
    protected void DataList3_ItemDataBound(object sender, System.Web.UI.WebControls.DataListItemEventArgs e)
    {
        Label l = (Label)e.Item.FindControl("UserNameLabel");
        if (l != null)
        {
            if (string.IsNullOrEmpty(l.Text.Trim()) || l.Text == "(null)")
            {
                l.Text = "< None >";
                l.ToolTip = "< None >";
            }
        }

        if (e.Item.ItemType == ListItemType.Header)
        {
            HtmlTable tableThreat = (HtmlTable)e.Item.FindControl("TopUsersTable");
            tableThreat.Width = showWidth.ToString();
        }

        if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
        {
            HtmlTable tableThreat1 = (HtmlTable)e.Item.FindControl("tab3");
            tableThreat1.Width = showWidth.ToString();
        }
    }
}
