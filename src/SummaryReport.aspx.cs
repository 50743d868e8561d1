/*
 * Renders a summary report page from query-string input. On the first request it reads a group ID
 * and name, a date range, a screen width and two feature flags, then sizes the charts. It fetches
 * statistics through WebServiceHelper and fills the status labels and the Chart controls.
 * BindOverallSystemStatus runs first and stores overallSystemInfo; the later binders check it to
 * decide whether label_Criticalt shows a count or a blank. The showMbam and showMbae flags choose
 * which binders fill Chart1 to Chart4. Each binder catches SoapException and replaces the whole
 * response with an error report.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using SC.Common;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.UI.DataVisualization.Charting;
using System.Drawing.Printing;

public partial class reports_SummaryReport : System.Web.UI.Page
{
    /// <summary>
    /// Raw starttime and endtime query-string values exactly as received; Page_Load and GetTime
    /// parse them into startTime and endTime.
    /// </summary>
    public string stime = string.Empty;
    public string etime = string.Empty;
    /// <summary>
    /// Holds the screenWidth query value, or "1024" when that parameter is absent; it is the source
    /// of showWidth.
    /// </summary>
    public string screenWidth = string.Empty;

    /// <summary>
    /// Defaults of DateTime.Now are overwritten in Page_Load before any binder reads them, so they
    /// only matter if parsing is skipped.
    /// </summary>
    private DateTime startTime = DateTime.Now;
    private DateTime endTime = DateTime.Now;

    /// <summary>
    /// Passed to every web-service call; true only when ischild is exactly "true", which is a
    /// case-sensitive match.
    /// </summary>
    public bool isContainsChild = false;
    /// <summary>
    /// Set by a case-insensitive comparison with "true", and passed negated as the last argument of
    /// every WebServiceHelper call.
    /// </summary>
    private bool isAutoRefreshReport = false;

    /// <summary>
    /// Usable width: the screen width minus 165. Half-width tables and charts take (showWidth - 6)
    /// / 2; for example, 1024 gives 859 and then 426. It stays 0 if screenWidth is an empty string.
    /// </summary>
    public int showWidth = 0;

    /// <summary>
    /// Filled by bool.TryParse in Page_Load, so a missing or unparseable flag leaves it false.
    /// </summary>
    private bool showMbae=false;
    private bool showMbam=false;

    /// <summary>
    /// Set by BindOverallSystemStatus and null when the service returned nothing; the
    /// daily-detection binders then blank label_Criticalt instead of showing their sum.
    /// </summary>
    private ApiClients.SCWebServiceApi.SCWebServiceProxy.OverallSystemInfo overallSystemInfo;
    /// <summary>
    /// Built from the gid and gname query values. When its ID equals Guid.Empty, every binder skips
    /// the service and plots an empty list.
    /// </summary>
    private ApiClients.SCWebServiceApi.SCWebServiceProxy.ClientGroupInfo cilentGroupInfo;

    public string endtime { get; set; }
    public string starttime { get; set; }

    /// <summary>
    /// Builds the whole report on the first request; postbacks run none of this code.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Clears cached culture data so the short date and time patterns used for chart labels
        // reflect the current settings.
        System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
        if (!IsPostBack)
        {
            // A case-sensitive match, unlike isAutoRefresh on the next line, which ignores case.
            isContainsChild = Request.QueryString["ischild"] == "true" ? true : false;
            isAutoRefreshReport = string.Compare(Request.QueryString["isAutoRefresh"], "true", true) == 0 ? true : false;

            stime = Request.QueryString["starttime"];
            etime = Request.QueryString["endtime"];
            // Only a missing parameter falls back to "1024"; an empty value skips the width
            // calculation below and leaves showWidth at 0.
            screenWidth = Request.QueryString["screenWidth"] == null ? "1024" : Request.QueryString["screenWidth"];
            cilentGroupInfo = new ApiClients.SCWebServiceApi.SCWebServiceProxy.ClientGroupInfo();
            // new Guid throws if gid is missing or not a valid GUID, and nothing here catches
            // that.
            cilentGroupInfo.ID = new Guid(Request.QueryString["gid"]);
            cilentGroupInfo.GroupName = Request.QueryString["gname"];
            // int.Parse throws on a non-numeric screenWidth.
            if (!string.IsNullOrEmpty(screenWidth))
                showWidth = int.Parse(screenWidth) - 165;

            // Every chart gets the same half width; for example, a screenWidth of 1280 gives
            // showWidth 1115 and a chart width of 554.
            OnlineIn24HoursChart.Width = (showWidth - 6) / 2;
            Chart3.Width = (showWidth - 6) / 2;
            Chart4.Width = (showWidth - 6) / 2;
            computersLastSignaturesChart.Width = (showWidth - 6) / 2;
            Chart1.Width = Chart2.Width = (showWidth - 6) / 2;

            // Both dates are always parsed as en-US (month first), whatever the server culture is,
            // so callers must send them in that form.
            startTime = System.Convert.ToDateTime(stime, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
            endTime = System.Convert.ToDateTime(etime, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
            // Moves endTime from midnight of the end date to 23:59:59 of that day, so the whole
            // final day falls inside the range; this assumes endtime carries no time part.
            endTime = endTime.AddDays(1);
            endTime = endTime.AddSeconds(-1);
            
            // Must run first: it sets overallSystemInfo and the table widths, which the binders
            // below rely on.
            BindOverallSystemStatus(endTime);

            // The online-clients chart uses only the end of the range, not startTime.
            bind24Online(endTime);

            // By default the test1 block is shown and test2 is hidden; only the both-flags branch
            // swaps them.
            test1.Style.Add("display", "block");
            test2.Style.Add("display", "none");

            bool.TryParse(Request.QueryString["showMbae"], out showMbae);
            bool.TryParse(Request.QueryString["showMbam"], out showMbam);
            // With both flags, Chart3 shows daily threats, Chart4 shows daily exploits, Chart1
            // shows the clients with the most threats and Chart2 shows the clients with the most
            // exploits. BindPast24HoursThreat must run before the exploit binder, because that
            // binder adds its sum to the value already in label_Criticalt.
            if (showMbam && showMbae)
            {
                test1.Style.Add("display", "none");
                test2.Style.Add("display", "block");
                BindPast24HoursThreat(startTime, endTime);
                BindPast24HoursExploitThreatMBAE(startTime, endTime);
                BindTopTenmostThreatsMBAE(startTime, endTime);
                BindTopTenmostExploitMBAE(startTime, endTime);
            }
            else if (showMbam)
            {
                // Threat-only case: Chart3 shows daily threats, Chart1 the top ten threats and
                // Chart2 the clients with the most alerts.
                BindPast24HoursThreat(startTime, endTime);
                BindTopTenThreats(startTime, endTime);
                BindTopTenmostThreats(startTime, endTime);
            }
            else if (showMbae)
            {
                // Exploit-only case: the same three charts are reused, and each binder replaces
                // its title with the exploit wording.
                BindPast24HoursExploitThreat(startTime, endTime);
                BindTopTenExploit(startTime, endTime);
                BindTopTenmostExploitMBAE(startTime, endTime);
            }        
            else
            {
                // With neither flag set, all four detection charts are hidden; the status labels
                // and the online chart are still shown.
                Chart1.Style.Add("display", "none");
                Chart2.Style.Add("display", "none");
                Chart3.Style.Add("display", "none");
                Chart4.Style.Add("display", "none");
            }
        }
    }

    /// <summary>
    /// Re-reads and re-parses the date range the same way Page_Load does, then binds the status,
    /// daily threats, online clients and both threat top-ten charts. It does not look at showMbam
    /// or showMbae and does not resize any chart.
    /// </summary>
    private void GetTime()
    {
        stime = Request.QueryString["starttime"];
        etime = Request.QueryString["endtime"];

        startTime = System.Convert.ToDateTime(stime, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
        endTime = System.Convert.ToDateTime(etime, System.Globalization.CultureInfo.GetCultureInfo("en-US"));

        endTime = endTime.AddDays(1);
        endTime = endTime.AddSeconds(-1);

        BindOverallSystemStatus(endTime);

        BindPast24HoursThreat(startTime, endTime);

        bind24Online(endTime);
        BindTopTenThreats(startTime, endTime);
        BindTopTenmostThreats(startTime, endTime);
    }

    /// <summary>
    /// Shortens name to its first and last fixedlength / 2 characters joined by "...". For example,
    /// "ABCDEFGHIJKL" with 10 becomes "ABCDE...HIJKL"; an odd length of 11 also keeps 5 characters
    /// on each side. Names no longer than fixedlength are returned as they are, and a null name
    /// throws.
    /// </summary>
    private string SubString(string name, int fixedlength)
    {
        string retString = string.Empty;
        int length = name.Length;
        if (length > fixedlength)
        {
            retString = name.Substring(0, fixedlength / 2) + "..." + name.Substring(length - fixedlength / 2, fixedlength / 2);
        }
        else
        {
            retString = name;
        }
        return retString;
    }

    /// <summary>
    /// BindOverallSystemStatus
    /// </summary>
    private void BindOverallSystemStatus(DateTime dt)
    {
        // Fills the server status, the client counts, client protection and command progress from
        // one service call, and draws the up-to-date split chart. The dt argument is the end of
        // the report range.
        try
        {
            // Spaces in cid are turned back into '+', because URL decoding of the query string
            // turns '+' into a space.
            overallSystemInfo = WebServiceHelper.GetOverallSystemStatus(Request.QueryString["cid"].Replace(" ", "+"), dt, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            // Sizes the full-width table and the half-width table here, so they are set even when
            // no data comes back.
            tab1.Width = showWidth.ToString();
            tab2.Width = ((showWidth - 6) / 2).ToString();
            // A null result leaves every status label blank; the chart keeps its markup defaults.
            if (overallSystemInfo == null)
            {
                labelServer.Text = " ";
                labelServer.ForeColor = System.Drawing.Color.Green;
                if (labelServer.Text == "Bad" || labelServer.Text == "Under stress")
                {
                    labelServer.Text = "Under Stress";
                    labelServer.ForeColor = System.Drawing.Color.Red;
                }
                labelClientNumber.Text = " ";
                label_Total.Text = " ";
                labelClientLastUpdate.Text = " ";
                labelCommandCompleted.Text = " ";
            }
            else
            {
                // Any status other than "Bad" or "Under stress" is shown green as it is; those two
                // are shown in red as "Under Stress".
                labelServer.Text = overallSystemInfo.ServerStatus;
                labelServer.ForeColor = System.Drawing.Color.Green;
                if (labelServer.Text == "Bad" || labelServer.Text == "Under stress")
                {
                    labelServer.Text = "Under Stress";
                    labelServer.ForeColor = System.Drawing.Color.Red;
                }
                labelClientNumber.Text = overallSystemInfo.OnlineClient + "";
                label_Total.Text = overallSystemInfo.TotalClient.ToString();
                // m_totalClient is static, so this value is shared by every request in the
                // application and the last write wins.
                m_totalClient = overallSystemInfo.TotalClient;

                string clientUpdate = string.Empty;
                double clientUpdatePersent = 0;
                int clientWithLatestUpdateNum = 0;
                // Percent of clients with the latest update: for example, 30 of 40 gives 75, shown
                // as "75% (10 left)". The guard avoids dividing by zero.
                if (overallSystemInfo.MBAMClient > 0)
                {
                    clientWithLatestUpdateNum = overallSystemInfo.ClientWithLatestUpdate;
                    clientUpdatePersent = clientWithLatestUpdateNum * 1.0 / (overallSystemInfo.MBAMClient * 1.0) * 100;
                    int clientNum = overallSystemInfo.MBAMClient - clientWithLatestUpdateNum;
                    clientUpdate = string.Format("{0}% ({1} left)", Math.Round(clientUpdatePersent, 2), clientNum);

                    // Rebuilds the two-point up-to-date and out-of-date series; a share below 10%
                    // gets a blank slice label, while its count still appears in the legend text.
                    computersLastSignaturesChart.Series["Series1"].Points.Clear();
                    DataPoint pointTemp = new DataPoint(1, Convert.ToDouble(Math.Round(clientUpdatePersent, 2)));
                    if (clientUpdatePersent >= 10)
                        pointTemp.Label = Math.Round(clientUpdatePersent, 2) + "%";
                    else
                        pointTemp.Label = " ";
                    pointTemp.LegendText = "Up-to-date: " + clientWithLatestUpdateNum;
                    computersLastSignaturesChart.Series["Series1"].Points.Add(pointTemp);

                    // The second point is the remainder up to 100, so 75% up to date gives a 25%
                    // out-of-date point, with the legend showing the client count left.
                    pointTemp = new DataPoint(0, Convert.ToDouble(Math.Round((100 - clientUpdatePersent), 2)));
                    if (100 - clientUpdatePersent >= 10)
                        pointTemp.Label = Math.Round(100 - clientUpdatePersent, 2) + "%";
                    else
                        pointTemp.Label = " ";
                    pointTemp.LegendText = "Out-of-date: " + (overallSystemInfo.MBAMClient - clientWithLatestUpdateNum);
                    computersLastSignaturesChart.Series["Series1"].Points.Add(pointTemp);

                    computersLastSignaturesChart.DataBind();
                }
                else
                {
                    // With no clients of this kind the text is fixed, and the signatures chart is
                    // neither cleared nor filled.
                    clientUpdate = "0% (0 left)";
                }

                string CommandCompleted = string.Empty;
                // Completed commands as a percentage: for example, 8 of 10 gives "80% (2 left)"; a
                // total of zero skips the division.
                if (overallSystemInfo.TotalCommand > 0)
                {
                    double commandPersent = overallSystemInfo.CommandCompleted * 1.0 / overallSystemInfo.TotalCommand * 100;
                    int commandNum = overallSystemInfo.TotalCommand - overallSystemInfo.CommandCompleted;
                    CommandCompleted = string.Format("{0}% ({1} left)", Math.Round(commandPersent, 2), commandNum);
                }
                else
                {
                    CommandCompleted = "0% (0 left)";
                }

                labelClientLastUpdate.Text = clientUpdate;              //Client Protection
                labelCommandCompleted.Text = CommandCompleted;          //System Commands
            }
        }
        catch (System.Web.Services.Protocols.SoapException exp)
        {
            // A fault with detail is decoded through SoapExceptionExInfo. Error number 1005 gets a
            // fixed connection message, and any other number gets the server's message. Each path
            // clears the response, writes the report and ends it, so no later binder output
            // reaches the client.
            if (exp.Detail != null)
            {
                SoapExceptionExInfo info = new SoapExceptionExInfo(exp);
                if (info.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                    return;
                }
                Response.Clear();
                Response.Write(AppHelper.OutputReport(info.ErrMessage));
                Response.End();
                return;
            }
            // A fault without detail falls back to the exception's own message.
            Response.Clear();
            Response.Write(AppHelper.OutputReport(exp.Message));
            Response.End();
        }
    }

    /// <summary>
    /// BindPast24HoursThreat
    /// </summary>
    private void BindPast24HoursThreat(DateTime st, DateTime et)
    {
        // Plots one Chart3 point per entry from GetThreatDetectionStatisticsByDay for st to et,
        // and writes the sum of all entries to label_Criticalt.
        try
        {
            int sumNum = 0;
            int count = 0;
            int j = 1;
            List<ApiClients.SCWebServiceApi.SCWebServiceProxy.SimpleStatisticInfo> threatInfos = new List<ApiClients.SCWebServiceApi.SCWebServiceProxy.SimpleStatisticInfo>();
            
            threatInfos = cilentGroupInfo.ID == Guid.Empty ? new List<ApiClients.SCWebServiceApi.SCWebServiceProxy.SimpleStatisticInfo>() : WebServiceHelper.GetThreatDetectionStatisticsByDay(Request.QueryString["cid"].Replace(" ", "+"), st, et, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            count = threatInfos.Count;
            // Step j thins the series to at most 50 points. For example, 120 entries give j = 3,
            // so indexes 119, 116 and so on down to 2 are plotted at x 39 down to 0, which is 40
            // points. With 50 or fewer entries j is 1, and with none j is 0 but the loop never
            // runs.
            j = (int)Math.Ceiling((double)(count / 50.0));
            Chart3.Series[0].Points.Clear();
            // The second title always shows the requested range in the current short date format.
            Chart3.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";

            count = threatInfos.Count;
            for (int i = count - 1; i > -1; i -= j)
            {
                DataPoint point = new DataPoint((i / j), (double)threatInfos[i].Number);
                // Each entry's Name is parsed as an en-US date, and the axis shows it in the
                // current short date format; an unparseable Name throws.
                point.AxisLabel = System.Convert.ToDateTime(threatInfos[i].Name, System.Globalization.CultureInfo.GetCultureInfo("en-US")).ToShortDateString();
                point.Label = " ";
                point.ToolTip = threatInfos[i].Number.ToString();
                Chart3.Series[0].Points.Add(point);
            }
            // The total counts every entry, including those the thinning step skipped on the
            // chart.
            for (int i = 0; i < count; i++)
            {
                sumNum += threatInfos[i].Number;
            }

            // The sum is shown only when the overall status call returned data.
            if (overallSystemInfo == null)
            {
                label_Criticalt.Text = " ";
            }
            else
            {
                label_Criticalt.Text = sumNum.ToString();
            }

            Chart3.DataBind();
        }
        catch (System.Web.Services.Protocols.SoapException exp)
        {
            if (exp.Detail != null)
            {
                SoapExceptionExInfo info = new SoapExceptionExInfo(exp);
                if (info.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                    return;
                }
                Response.Clear();
                Response.Write(AppHelper.OutputReport(info.ErrMessage));
                Response.End();
                return;
            }
            Response.Clear();
            Response.Write(AppHelper.OutputReport(exp.Message));
            Response.End();
        }
    }
    
    /// <summary>
    /// Same steps as BindPast24HoursThreat but fed by GetExploitsDetectionStatisticsByDay; it
    /// overwrites label_Criticalt instead of adding to it, and retitles Chart3.
    /// </summary>
    private void BindPast24HoursExploitThreat(DateTime st, DateTime et)
    {
        try
        {
            int sumNum = 0;
            int count = 0;
            int j = 1;
            List<ApiClients.SCWebServiceApi.SCWebServiceProxy.SimpleStatisticInfo> threatInfos = new List<ApiClients.SCWebServiceApi.SCWebServiceProxy.SimpleStatisticInfo>();
            
            threatInfos = cilentGroupInfo.ID == Guid.Empty ? new List<ApiClients.SCWebServiceApi.SCWebServiceProxy.SimpleStatisticInfo>() : WebServiceHelper.GetExploitsDetectionStatisticsByDay(Request.QueryString["cid"].Replace(" ", "+"), st, et, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            count = threatInfos.Count;
            j = (int)Math.Ceiling((double)(count / 50.0));
            Chart3.Series[0].Points.Clear();
            Chart3.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";

            count = threatInfos.Count;
            for (int i = count - 1; i > -1; i -= j)
            {
                DataPoint point = new DataPoint((i / j), (double)threatInfos[i].Number);
                point.AxisLabel = System.Convert.ToDateTime(threatInfos[i].Name, System.Globalization.CultureInfo.GetCultureInfo("en-US")).ToShortDateString();
                point.Label = " ";
                point.ToolTip = threatInfos[i].Number.ToString();
                Chart3.Series[0].Points.Add(point);
            }
            for (int i = 0; i < count; i++)
            {
                sumNum += threatInfos[i].Number;
            }

            if (overallSystemInfo == null)
            {
                label_Criticalt.Text = " ";
            }
            else
            {
                label_Criticalt.Text = sumNum.ToString();
            }
            Chart3.Titles[0].Text = "Daily Exploit Detections";
            Chart3.DataBind();
        }
        catch (System.Web.Services.Protocols.SoapException exp)
        {
            if (exp.Detail != null)
            {
                SoapExceptionExInfo info = new SoapExceptionExInfo(exp);
                if (info.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                    return;
                }
                Response.Clear();
                Response.Write(AppHelper.OutputReport(info.ErrMessage));
                Response.End();
                return;
            }
            Response.Clear();
            Response.Write(AppHelper.OutputReport(exp.Message));
            Response.End();
        }
    }

    /// <summary>
    /// binds 24 online clients chart
    /// </summary>
    private void bind24Online(DateTime dt1)
    {
        // Draws two series against the same x positions: online clients and total clients, one
        // point per returned entry, at x = 1, 2, and so on.
        try
        {
            OnlineIn24HoursChart.Series["SeriesOnline"].Points.Clear();
            OnlineIn24HoursChart.Series["SeriesTotal"].Points.Clear();
            // If the end time is later today, it is clamped to the current moment, so today's
            // report ends now rather than at 23:59:59. Past dates and dates beyond tonight are
            // left as they are.
            if (dt1 > DateTime.Now && dt1 <= DateTime.Today.AddDays(1))
                dt1 = DateTime.Now;
            List<ApiClients.SCWebServiceApi.SCWebServiceProxy.OnlineClientStatisticInfo> onlineClientInfos = cilentGroupInfo.ID == Guid.Empty ? new List<ApiClients.SCWebServiceApi.SCWebServiceProxy.OnlineClientStatisticInfo>() : WebServiceHelper.GetOnlineClientNumberIn24Hours(Request.QueryString["cid"].Replace(" ", "+"), dt1, 24, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            for (int i = 0; i < onlineClientInfos.Count; i++)
            {
                // Each entry's Name is an en-US date and time; the axis label uses the current
                // culture's short time pattern.
                DateTime tm = System.Convert.ToDateTime(onlineClientInfos[i].Name, System.Globalization.CultureInfo.GetCultureInfo("en-US"));
                DataPoint pointremote = new DataPoint(i + 1, (double)onlineClientInfos[i].OnlineClientCount);
                pointremote.AxisLabel = tm.ToString(System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern);
                pointremote.LabelToolTip = onlineClientInfos[i].Name;
                pointremote.LegendText = tm.ToString(" " + System.Globalization.DateTimeFormatInfo.CurrentInfo.ShortTimePattern);
                DataPoint pointlocal = new DataPoint(i + 1, (double)onlineClientInfos[i].ClientCount);
                pointlocal.LegendText = tm.ToShortTimeString();
                OnlineIn24HoursChart.Series["SeriesOnline"].Points.Add(pointremote);
                OnlineIn24HoursChart.Series["SeriesTotal"].Points.Add(pointlocal);
            }
            OnlineIn24HoursChart.DataBind();
        }
        catch (System.Web.Services.Protocols.SoapException exp)
        {
            if (exp.Detail != null)
            {
                SoapExceptionExInfo info = new SoapExceptionExInfo(exp);
                if (info.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                    return;
                }
                Response.Clear();
                Response.Write(AppHelper.OutputReport(info.ErrMessage));
                Response.End();
                return;
            }
            Response.Clear();
            Response.Write(AppHelper.OutputReport(exp.Message));
            Response.End();
        }
    }

    /// <summary>
    /// BindTopTenThreats
    /// </summary>
    private void BindTopTenThreats(DateTime st, DateTime et)
    {
        // Fills Chart1 with the top-ten threats for the range, labelling each slice with its share
        // of the combined count.
        try
        {
            List<ApiClients.SCWebServiceApi.SCWebServiceProxy.ThreatStatisticInfo> tmpArray = cilentGroupInfo.ID == Guid.Empty ? new List<ApiClients.SCWebServiceApi.SCWebServiceProxy.ThreatStatisticInfo>() : WebServiceHelper.GetTop10Threat(Request.QueryString["cid"].Replace(" ", "+"), st, et, 10, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            Chart1.Series["Series1"].Points.Clear();
            Chart1.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";

            // Shares are taken of the total of the returned items only; for example, counts 50,
            // 30, 15 and 5 give labels 50%, 30% and 15%, and a blank for 5% because it is under
            // 10.
            int sum = 0;
            for (int i = 0; i < tmpArray.Count; i++)
            {
                sum += tmpArray[i].Number;
            }
            for (int i = 0; i < tmpArray.Count; i++)
            {
                ApiClients.SCWebServiceApi.SCWebServiceProxy.ThreatStatisticInfo threatInfo = tmpArray[i];
                DataPoint point = new DataPoint((i + 1), (double)threatInfo.Number);
                if (sum > 0)
                {
                    double percent = Math.Round(((double)threatInfo.Number * 1.0 / sum * 1.0 * 100), 2);
                    point.Label = percent >= 10 ? percent.ToString() + "%" : " ";
                }
                else
                    point.Label = " ";
                // Names longer than 10 characters are shortened with SubString for the legend, and
                // the full name goes into the legend tooltip.
                int fixedLength = 10;
                if (threatInfo.ThreatName.Length <= fixedLength)
                    point.LegendText = threatInfo.ThreatName;
                else
                {
                    point.LegendText = SubString(threatInfo.ThreatName, fixedLength);
                    point.LegendToolTip = threatInfo.ThreatName;
                }
                Chart1.Series["Series1"].Points.Add(point);
            }
            Chart1.DataBind();
        }
        catch (System.Web.Services.Protocols.SoapException exp)
        {
            if (exp.Detail != null)
            {
                SoapExceptionExInfo info = new SoapExceptionExInfo(exp);
                if (info.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                    return;
                }
                Response.Clear();
                Response.Write(AppHelper.OutputReport(info.ErrMessage));
                Response.End();
                return;
            }
            Response.Clear();
            Response.Write(AppHelper.OutputReport(exp.Message));
            Response.End();
        }
    }
    
    /// <summary>
    /// Same as BindTopTenThreats but fed by GetTop10Exploits, and it sets Chart1's title to the
    /// exploit wording after filling the chart.
    /// </summary>
    private void BindTopTenExploit(DateTime st, DateTime et)
    {
        try
        {
            List<ApiClients.SCWebServiceApi.SCWebServiceProxy.ThreatStatisticInfo> tmpArray = cilentGroupInfo.ID == Guid.Empty ? new List<ApiClients.SCWebServiceApi.SCWebServiceProxy.ThreatStatisticInfo>() : WebServiceHelper.GetTop10Exploits(Request.QueryString["cid"].Replace(" ", "+"), st, et, 10, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            Chart1.Series["Series1"].Points.Clear();
            Chart1.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";

            int sum = 0;
            for (int i = 0; i < tmpArray.Count; i++)
            {
                sum += tmpArray[i].Number;
            }
            for (int i = 0; i < tmpArray.Count; i++)
            {
                ApiClients.SCWebServiceApi.SCWebServiceProxy.ThreatStatisticInfo threatInfo = tmpArray[i];
                DataPoint point = new DataPoint((i + 1), (double)threatInfo.Number);
                if (sum > 0)
                {
                    double percent = Math.Round(((double)threatInfo.Number * 1.0 / sum * 1.0 * 100), 2);
                    point.Label = percent >= 10 ? percent.ToString() + "%" : " ";
                }
                else
                    point.Label = " ";
                int fixedLength = 10;
                if (threatInfo.ThreatName.Length <= fixedLength)
                    point.LegendText = threatInfo.ThreatName;
                else
                {
                    point.LegendText = SubString(threatInfo.ThreatName, fixedLength);
                    point.LegendToolTip = threatInfo.ThreatName;
                }
                Chart1.Series["Series1"].Points.Add(point);
            }
            Chart1.Titles[0].Text = "Top 10 Exploits";
            Chart1.DataBind();
        }
        catch (System.Web.Services.Protocols.SoapException exp)
        {
            if (exp.Detail != null)
            {
                SoapExceptionExInfo info = new SoapExceptionExInfo(exp);
                if (info.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                    return;
                }
                Response.Clear();
                Response.Write(AppHelper.OutputReport(info.ErrMessage));
                Response.End();
                return;
            }
            Response.Clear();
            Response.Write(AppHelper.OutputReport(exp.Message));
            Response.End();
        }
    }

    /// <summary>
    /// Fills Chart2 with the clients that have the most alerts; legends use HostName, shortened
    /// past 10 characters, and show percent labels of 10% and above.
    /// </summary>
    private void BindTopTenmostThreats(DateTime st, DateTime et)
    {
        try
        {
            List<ApiClients.SCWebServiceApi.SCWebServiceProxy.ThreatStatisticInfo> tmpArray = cilentGroupInfo.ID == Guid.Empty ? new List<ApiClients.SCWebServiceApi.SCWebServiceProxy.ThreatStatisticInfo>() : WebServiceHelper.GetTop10ClientWithMostAlerts(Request.QueryString["cid"].Replace(" ", "+"), st, et, 10, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            Chart2.Series["Series1"].Points.Clear();
            Chart2.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";

            int sum = 0;
            for (int i = 0; i < tmpArray.Count; i++)
            {
                sum += tmpArray[i].Number;
            }
            for (int i = 0; i < tmpArray.Count; i++)
            {
                ApiClients.SCWebServiceApi.SCWebServiceProxy.ThreatStatisticInfo hostClientInfo = tmpArray[i];
                DataPoint point = new DataPoint((i + 1), (double)hostClientInfo.Number);
                if (sum > 0)
                {
                    double percent = Math.Round(((double)hostClientInfo.Number * 1.0 / sum * 1.0 * 100), 2);
                    point.Label = percent >= 10 ? percent.ToString() + "%" : " ";
                }
                else
                    point.Label = " ";
                int fixedLength = 10;
                if (hostClientInfo.HostName.Length > fixedLength)
                {
                    point.LegendText = SubString(hostClientInfo.HostName, fixedLength);
                    point.LegendToolTip = hostClientInfo.HostName;
                }
                else
                {
                    point.LegendText = hostClientInfo.HostName;
                }
                Chart2.Series["Series1"].Points.Add(point);
            }
            Chart2.DataBind();
        }
        catch (System.Web.Services.Protocols.SoapException exp)
        {
            if (exp.Detail != null)
            {
                SoapExceptionExInfo info = new SoapExceptionExInfo(exp);
                if (info.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                    return;
                }
                Response.Clear();
                Response.Write(AppHelper.OutputReport(info.ErrMessage));
                Response.End();
                return;
            }
            Response.Clear();
            Response.Write(AppHelper.OutputReport(exp.Message));
            Response.End();
        }
    }

    /// <summary>
    /// Same data as BindTopTenmostThreats but drawn on Chart1. The title is set before the service
    /// call, so it changes even if the call throws.
    /// </summary>
    private void BindTopTenmostThreatsMBAE(DateTime st, DateTime et)
    {
        try
        {
            Chart1.Titles[0].Text = "Top 10 Clients with most Threats";
            List<ApiClients.SCWebServiceApi.SCWebServiceProxy.ThreatStatisticInfo> tmpArray = cilentGroupInfo.ID == Guid.Empty ? new List<ApiClients.SCWebServiceApi.SCWebServiceProxy.ThreatStatisticInfo>() : WebServiceHelper.GetTop10ClientWithMostAlerts(Request.QueryString["cid"].Replace(" ", "+"), st, et, 10, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            Chart1.Series["Series1"].Points.Clear();
            Chart1.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";

            int sum = 0;
            for (int i = 0; i < tmpArray.Count; i++)
            {
                sum += tmpArray[i].Number;
            }
            for (int i = 0; i < tmpArray.Count; i++)
            {
                ApiClients.SCWebServiceApi.SCWebServiceProxy.ThreatStatisticInfo hostClientInfo = tmpArray[i];
                DataPoint point = new DataPoint((i + 1), (double)hostClientInfo.Number);
                if (sum > 0)
                {
                    double percent = Math.Round(((double)hostClientInfo.Number * 1.0 / sum * 1.0 * 100), 2);
                    point.Label = percent >= 10 ? percent.ToString() + "%" : " ";
                }
                else
                    point.Label = " ";
                int fixedLength = 10;
                if (hostClientInfo.HostName.Length > fixedLength)
                {
                    point.LegendText = SubString(hostClientInfo.HostName, fixedLength);
                    point.LegendToolTip = hostClientInfo.HostName;
                }
                else
                {
                    point.LegendText = hostClientInfo.HostName;
                }
                Chart1.Series["Series1"].Points.Add(point);
            }
            Chart1.DataBind();
        }
        catch (System.Web.Services.Protocols.SoapException exp)
        {
            if (exp.Detail != null)
            {
                SoapExceptionExInfo info = new SoapExceptionExInfo(exp);
                if (info.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                    return;
                }
                Response.Clear();
                Response.Write(AppHelper.OutputReport(info.ErrMessage));
                Response.End();
                return;
            }
            Response.Clear();
            Response.Write(AppHelper.OutputReport(exp.Message));
            Response.End();
        }
    }

    private void BindPast24HoursExploitThreatMBAE(DateTime st, DateTime et)
    {
        // Shows Chart4 in place of the signatures chart for the both-flags layout.
        computersLastSignaturesChart.Visible = false;
        Chart4.Visible = true;
        try
        {
            int sumNum = 0;
            // Starts from the count BindPast24HoursThreat left in label_Criticalt, so the label
            // ends up showing threats plus exploits. A blank label adds nothing, and non-numeric
            // text would throw.
            if(!String.IsNullOrEmpty(label_Criticalt.Text.Trim()))
            sumNum += Convert.ToInt32(label_Criticalt.Text.Trim());

            int count = 0;
            int j = 1;
            List<ApiClients.SCWebServiceApi.SCWebServiceProxy.SimpleStatisticInfo> threatInfos = new List<ApiClients.SCWebServiceApi.SCWebServiceProxy.SimpleStatisticInfo>();

            threatInfos = cilentGroupInfo.ID == Guid.Empty ? new List<ApiClients.SCWebServiceApi.SCWebServiceProxy.SimpleStatisticInfo>() : WebServiceHelper.GetExploitsDetectionStatisticsByDay(Request.QueryString["cid"].Replace(" ", "+"), st, et, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            count = threatInfos.Count;
            // The same thinning as the threat chart: at most about 50 points, plotted from the
            // newest index downward.
            j = (int)Math.Ceiling((double)(count / 50.0));
            Chart4.Series[0].Points.Clear();
            Chart4.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";

            count = threatInfos.Count;
            for (int i = count - 1; i > -1; i -= j)
            {
                DataPoint point = new DataPoint((i / j), (double)threatInfos[i].Number);
                point.AxisLabel = System.Convert.ToDateTime(threatInfos[i].Name, System.Globalization.CultureInfo.GetCultureInfo("en-US")).ToShortDateString();
                point.Label = " ";
                point.ToolTip = threatInfos[i].Number.ToString();
                Chart4.Series[0].Points.Add(point);
            }
            for (int i = 0; i < count; i++)
            {
                sumNum += threatInfos[i].Number;
            }

            // When overallSystemInfo is null the combined total is discarded and the label is
            // blanked.
            if (overallSystemInfo == null)
            {
                label_Criticalt.Text = " ";
            }
            else
            {
                label_Criticalt.Text = sumNum.ToString();
            }
            Chart4.Titles[0].Text = "Daily Exploit Detections";
            Chart4.DataBind();
        }
        catch (System.Web.Services.Protocols.SoapException exp)
        {
            if (exp.Detail != null)
            {
                SoapExceptionExInfo info = new SoapExceptionExInfo(exp);
                if (info.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                    return;
                }
                Response.Clear();
                Response.Write(AppHelper.OutputReport(info.ErrMessage));
                Response.End();
                return;
            }
            Response.Clear();
            Response.Write(AppHelper.OutputReport(exp.Message));
            Response.End();
        }
    }

    /// <summary>
    /// Fills Chart2 with the clients that have the most exploits, computing percent labels and
    /// shortening legends as the alert version does, and then sets its title.
    /// </summary>
    private void BindTopTenmostExploitMBAE(DateTime st, DateTime et)
    {
        try
        {
            List<ApiClients.SCWebServiceApi.SCWebServiceProxy.ThreatStatisticInfo> tmpArray = cilentGroupInfo.ID == Guid.Empty ? new List<ApiClients.SCWebServiceApi.SCWebServiceProxy.ThreatStatisticInfo>() : WebServiceHelper.GetTop10ClientWithMostExploits(Request.QueryString["cid"].Replace(" ", "+"), st, et, 10, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            Chart2.Series["Series1"].Points.Clear();
            Chart2.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";

            int sum = 0;
            for (int i = 0; i < tmpArray.Count; i++)
            {
                sum += tmpArray[i].Number;
            }
            for (int i = 0; i < tmpArray.Count; i++)
            {
                ApiClients.SCWebServiceApi.SCWebServiceProxy.ThreatStatisticInfo hostClientInfo = tmpArray[i];
                DataPoint point = new DataPoint((i + 1), (double)hostClientInfo.Number);
                if (sum > 0)
                {
                    double percent = Math.Round(((double)hostClientInfo.Number * 1.0 / sum * 1.0 * 100), 2);
                    point.Label = percent >= 10 ? percent.ToString() + "%" : " ";
                }
                else
                    point.Label = " ";
                int fixedLength = 10;
                if (hostClientInfo.HostName.Length > fixedLength)
                {
                    point.LegendText = SubString(hostClientInfo.HostName, fixedLength);
                    point.LegendToolTip = hostClientInfo.HostName;
                }
                else
                {
                    point.LegendText = hostClientInfo.HostName;
                }
                Chart2.Series["Series1"].Points.Add(point);
            }
            Chart2.Titles[0].Text = "Top 10 Clients with most Exploits";
            Chart2.DataBind();
        }
        catch (System.Web.Services.Protocols.SoapException exp)
        {
            if (exp.Detail != null)
            {
                SoapExceptionExInfo info = new SoapExceptionExInfo(exp);
                if (info.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                    return;
                }
                Response.Clear();
                Response.Write(AppHelper.OutputReport(info.ErrMessage));
                Response.End();
                return;
            }
            Response.Clear();
            Response.Write(AppHelper.OutputReport(exp.Message));
            Response.End();
        }
    }

    /// <summary>
    /// Static field shared by all page instances and requests in the application; it is written
    /// only by BindOverallSystemStatus.
    /// </summary>
    private static int m_totalClient = 0;
}
