/*
 * Builds a page of weekly and daily trend charts and tables for threat detections and exploit
 * detections of one client group. On the first request, Page_Load reads the date range, group,
 * sizing and display flags from the query string, sizes the charts and data lists, and then calls
 * threattendbind and ExploitBind. Each binder fetches weekly and daily statistics through
 * WebServiceHelper, fills missing weeks with zero-count rows, relabels weeks as numbered
 * Sunday–Saturday ranges, plots at most 100 sampled points and binds the same sampled rows to a
 * DataList. cilentGroupInfo and showWidth must be set before binding, because the binders and the
 * ItemDataBound handlers read them; a SoapException replaces the whole response with an error
 * report.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Web;
using System.Web.UI.DataVisualization.Charting;
using System.Collections.Generic;
using System.Web.Services.Protocols;
using DALRITRO.Common;
using SC.Common;
using System.Web.UI.HtmlControls;
using System.Globalization;
using System;
using System.Collections.Generic;

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.UI.DataVisualization.Charting;
using ApiClients.SCWebServiceApi.SCWebServiceProxy;

public partial class reports_ThreatTrendReport : System.Web.UI.Page
{
    #region ====变量===
    /// <summary>
    /// Set from the "ischild" query value and passed to every statistics call.
    /// </summary>
    public bool isContainsChild = false;
    /// <summary>
    /// Half of this width is applied to each header and row table in the ItemDataBound handlers, so
    /// it has to be set before any DataList is bound.
    /// </summary>
    public int showWidth;

    public String stime = String.Empty;   //开始时间
    public String etime = String.Empty;   //结束时间
    public string screenWidth = String.Empty;
    /// <summary>
    /// Parsed report bounds. endTime is moved to the last second of the requested end day.
    /// </summary>
    DateTime startTime = DateTime.Now;
    DateTime endTime = DateTime.Now;

    public String dtime = String.Empty;   //时间字符串
    public string time1 = String.Empty;

    

    /// <summary>
    /// Scratch date shared by both binders while they walk back through weeks; it carries no value
    /// from one binder to the other.
    /// </summary>
    private DateTime time;

    private DateTime HourdateTime = DateTime.Now;
    /// <summary>
    /// When ID is Guid.Empty, both binders use empty lists instead of calling the web service.
    /// </summary>
    private ClientGroupInfo cilentGroupInfo;

    #endregion

    private bool isAutoRefreshReport = false;
    #region ===事件处理===
    protected void Page_Load(object sender, System.EventArgs e)
    {
        // All parameters, sizes and bindings are set only on the first request; on a postback,
        // none of these fields are filled again.
        if (!IsPostBack)
        {

            //获取查询参数
            isContainsChild = Request.QueryString["ischild"] == "true" ? true : false;
            // Case-insensitive match, so "TRUE" also counts. The negation of this flag is passed
            // as the last argument of every statistics call.
            this.isAutoRefreshReport = string.Compare(Request.QueryString["isAutoRefresh"], "true", true) == 0 ? true : false ;
            stime = Request.QueryString["starttime"];
            etime = Request.QueryString["endtime"];
            screenWidth = Request.QueryString["screenWidth"];
            // The gid value must parse as a GUID, or the Guid constructor throws before anything
            // is bound.
            cilentGroupInfo = new ClientGroupInfo() { ID = new Guid(Request.QueryString["gid"]), GroupName = Request.QueryString["gname"] };
            //对表格的长度做的设置
            Chart1.Width = Chart2.Width = Chart3.Width = Chart4.Width = int.Parse(screenWidth) - 165;
            // Chained assignment: the four lists and showWidth get the same value, which is 2
            // pixels narrower unless dpi is exactly "96". For example, screenWidth "1280" gives
            // 1115 at dpi 96 and 1113 otherwise.
            DataList1.Width = DataList3.Width = DataList2.Width = DataList4.Width = showWidth = Request.QueryString["dpi"] == "96" ? int.Parse(screenWidth) - 165 : int.Parse(screenWidth) - 167;
           
            
            // en-US parsing means month comes before day, so "03/04/2010" is 4 March 2010 whatever
            // the server culture.
            startTime = System.Convert.ToDateTime(stime, CultureInfo.GetCultureInfo("en-US"));
            // Adding a day and subtracting a second makes the range include the whole end day;
            // "1/31/2010" becomes 1/31/2010 23:59:59.
            endTime = System.Convert.ToDateTime(etime, CultureInfo.GetCultureInfo("en-US")).AddDays(1).AddSeconds(-1);
            threattendbind(startTime, endTime);
            ExploitBind(startTime, endTime);
            // The flags are read after binding, so charts are always bound; the flags only hide
            // their container elements. A missing or unparseable value leaves the flag false and
            // hides those charts.
            bool.TryParse(Request.QueryString["showMbae"], out showMbae);
            bool.TryParse(Request.QueryString["showMbam"], out showMbam);
            //根据参数隐藏不需要显示的图表
            if (!showMbam)
            {
                weeklythreat.Style.Add("display", "none");
                dailythreat.Style.Add("display", "none");
            }

            if (!showMbae)
            {
                weeklyexploit.Style.Add("display", "none");
                dialyexploit.Style.Add("display", "none");
            }

        }


    }
    /// <summary>
    /// Both default to false, so a section is hidden unless its query value parses as true.
    /// </summary>
    bool showMbae=false;
    bool showMbam=false;
    /// <summary>
    /// Repeats Page_Load's date parsing and rebinds only the threat charts; it relies on
    /// cilentGroupInfo having already been set.
    /// </summary>
    private void GetTime()
    {
        
        stime = Request.QueryString["starttime"];
        etime = Request.QueryString["endtime"];
        startTime = System.Convert.ToDateTime(stime, CultureInfo.GetCultureInfo("en-US"));
        endTime = System.Convert.ToDateTime(etime, CultureInfo.GetCultureInfo("en-US")).AddDays(1).AddSeconds(-1);
        threattendbind(startTime, endTime);
    }
    /// <summary>
    /// A year has 53 week-ending Saturdays when it starts on a Saturday, or is a leap year that
    /// starts on a Friday.
    /// </summary>
    private static bool HasFiftyThreeSaturdays(int year)
    {
        // 365 days is 52 weeks plus one day, so the extra Saturday exists when Jan 1 is a Saturday
        // (Dec 31 is one too), or in a leap year when Jan 1 is a Friday (Dec 31 then falls on
        // Saturday).
        DayOfWeek firstDay = new DateTime(year, 1, 1).DayOfWeek;
        return firstDay == DayOfWeek.Saturday || (DateTime.IsLeapYear(year) && firstDay == DayOfWeek.Friday);
    }
    /// <summary>
    /// Numbers weeks as Sunday–Saturday, with week 01 being the possibly partial week that ends on
    /// the year's first Saturday. The result is always two digits or more.
    /// </summary>
    private string GetWeekOrderOfDate(DateTime Date)
    {
        int year = Date.Year;
        DateTime dtn = new DateTime(year, 1, 1);
        // DayOfWeek counts Sunday as 0, so weekcount is the number of days in week 01; if Jan 1 is
        // a Friday (5), week 01 holds Jan 1–2.
        int firstWeekDays = Convert.ToInt32(dtn.DayOfWeek);
        int weekcount = 7 - firstWeekDays;
        // With Jan 1 a Friday, Jan 9 gives days = 7 and weekno = 1, so it returns "02"; Jan 10
        // gives days = 8, weekno = 2, and returns "03".
        int days = Date.DayOfYear - weekcount;
        if (days > 0)
        {
            int weekno = (days % 7 == 0 ? days / 7 : days / 7 + 1);
            int no = weekno + 1;
            // The merge steps compare these names as whole strings with the service names, so the
            // zero padding has to produce the same text.
            if (no < 10)
            {
                string str = "0" + no.ToString();
                return str;
            }
            else
            {
                return (weekno + 1).ToString();
            }
        }
        else
        {
            return "01";
        }
    }
    #endregion
    /// <summary>
    /// 每周及每天威胁检测图表绑定
    /// </summary>
    private void threattendbind(DateTime st, DateTime et)
    {
        try
        {
            DataList1.Visible = DataList3.Visible = true;
            // Query-string decoding turns '+' into a space, so replacing spaces restores any '+'
            // that was in the cid value.
            List<SimpleStatisticInfo> list = cilentGroupInfo.ID == Guid.Empty ? new List<SimpleStatisticInfo>(): WebServiceHelper.GetThreatDetectionStatisticsByWeek(Request.QueryString["cid"].Replace(" ", "+"), st, et, cilentGroupInfo, isContainsChild,!isAutoRefreshReport);
            //每天发病
            List<SimpleStatisticInfo> list1 = cilentGroupInfo.ID == Guid.Empty ? new List<SimpleStatisticInfo>() : WebServiceHelper.GetThreatDetectionStatisticsByDay(Request.QueryString["cid"].Replace(" ", "+"), st, et, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            //清除chart中残留的上次查询结果
            Chart1.Series[0].Points.Clear();
            int dt=System.Convert.ToInt32(st.DayOfWeek);
            // dtst is the Saturday before st, so dtst + 1 day is the Sunday that starts st's week.
            // For example, a Wednesday st (3) moves back 4 days. The weekly title therefore starts
            // at the beginning of the first week shown.
            DateTime dtst=st.AddDays(-(dt+1));
            //（修改）2009-11-18 星期环比图表标题
            Chart1.Titles[1].Text = "(" + dtst.AddDays(1).ToShortDateString() + " - " + et.ToShortDateString() + ")";
             
            Chart2.Series[0].Points.Clear();
            //（修改）2009-11-18 每天环比图表标题
            Chart2.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")";

            // Step that keeps at most 100 points: 250 days gives a step of 3 and 84 points. An
            // empty list gives 0, and the loop below does not run.
            int count = (int)Math.Ceiling(list1.Count / 100.0);
            List<SimpleStatisticInfo> satisticListDay = new List<SimpleStatisticInfo>();
            //循环添加每日发病次数
            for (int s = list1.Count - 1; s > -1; s-=count)
            {
                satisticListDay.Add(list1[s]);
                DataPoint dp = new DataPoint(s / count, list1[s].Number);
                dp.AxisLabel = System.Convert.ToDateTime(list1[s].Name, CultureInfo.GetCultureInfo("en-US")).ToShortDateString();
                dp.Label = " ";
                dp.ToolTip = list1[s].Number.ToString();
                Chart2.Series[0].Points.Add(dp);
            }
            Chart2.DataBind();

            // An empty weekly result hides the daily list too, even when daily data exists.
            if (list.Count == 0)
            {
                DataList1.Visible = DataList3.Visible = false;
            }
            else if (list1.Count == 0)
            {
                DataList3.Visible = false;
            }

            //每周环比数据
            List<SimpleStatisticInfo> WeekList= new List<SimpleStatisticInfo>();
            if (list.Count > 0)
            {
                #region ==对过滤后的数据补全分析==
                //在数据前面补时间
                string[] strarr = list[0].Name.Split(".".ToCharArray());
                // Service week names are "year.week"; the second part is the week number that
                // GetWeekOrderOfDate produces.
                int sn = System.Convert.ToInt32(strarr[1]);
                string[] strarr1 = list[list.Count - 1].Name.Split(".".ToCharArray());
                int sn1 = System.Convert.ToInt32(strarr1[1]);
                int syear = System.Convert.ToInt32(strarr1[0]) - System.Convert.ToInt32(strarr[0]);
                // This is the number of weeks between the first and last returned week, counting
                // each year as 52 weeks, and one more for a year with 53 week-ending Saturdays. For
                // example, first "Y.50" and last "Y+1.03" of a 52-week year Y gives 3 + 52 - 50 = 5,
                // so 6 slots are created below.
                int scount = sn1 + syear * 52 - sn;
                for (int y = System.Convert.ToInt32(strarr[0]); y < System.Convert.ToInt32(strarr1[0]); y++)
                    if (HasFiftyThreeSaturdays(y)) scount++;
               
                // Makes scount + 1 slots. The placeholder name is overwritten for every slot by
                // the naming steps below.
                for (int i = 0; i < scount + 1; i++)
                {
                    SimpleStatisticInfo infs = new SimpleStatisticInfo();
                    infs.Name = "2010.28";
                    infs.Number = 0;
                    WeekList.Insert(i, infs);
                }
                int inyear = System.Convert.ToInt32(strarr1[0]);
                int inday = System.Convert.ToInt32(strarr1[1]);
                // endDate becomes the Saturday that ends week inday of inyear. If Jan 1 is a
                // Friday, the first Saturday is Jan 2, and week 3 ends Jan 16.
                DateTime firstDay = new DateTime(inyear, 1, 1);
                int firstWeekDay = Convert.ToInt32(firstDay.DayOfWeek);
                int endDay = (6 - firstWeekDay);
                DateTime endDate = (firstDay.AddDays(endDay)).Date;
                if (inday != 1)
                {
                    int addday = (inday - 1) * 7;
                    endDate = endDate.AddDays(addday);
                }

                time = endDate;
                WeekList[scount].Name = time.Year.ToString() + "." + GetWeekOrderOfDate(time);
               
                WeekList[scount].Number = 0;
                // Walking back a week at a time gives each earlier slot the year and week of its
                // own Saturday, so names roll over correctly at year boundaries.
                for (int j = scount - 1; j >= 0; j--)
                {
                    WeekList[j].Name = time.AddDays(-7).Year.ToString() + "." + GetWeekOrderOfDate(time.AddDays(-7));
                    WeekList[j].Number = 0;
                    time = time.AddDays(-7);
                }

                // Copies counts onto matching slots. Weeks that are absent stay 0, and if two
                // service entries share a name, the later one wins.
                for (int u = 0; u < WeekList.Count; u++)
                {
                    for (int v = 0; v < list.Count; v++)
                    {
                        if (WeekList[u].Name == list[v].Name)
                        {
                            WeekList[u].Number = list[v].Number;
                        }
                    }
                }
                // With exactly 52 returned weeks, the service list is used unchanged and the
                // filled slots are discarded.
                if (list.Count == 52)
                {
                    WeekList = list;
                }
                #endregion
            }
            #region 表格数据转换
            // Rewrites each "year.week" name as "n (begin - end)". beginDate is the Sunday on or
            // before Jan 1, and endDate is the first Saturday. For a year starting on a Friday,
            // week 1 is Dec 27 – Jan 2.
            for (int h = 0; h < WeekList.Count; h++)
            {
                int num = h + 1;
                string[] str = WeekList[h].Name.Split(".".ToCharArray());
                int year = System.Convert.ToInt32(str[0]);
                int day = System.Convert.ToInt32(str[1]);
                DateTime firstDay = new DateTime(year, 1, 1);
                int firstWeekDay = Convert.ToInt32(firstDay.DayOfWeek);
                int spanDay = (-1) * firstWeekDay;
                int endDay = (6 - firstWeekDay);
                DateTime beginDate = (firstDay.AddDays(spanDay)).Date;
                DateTime endDate = (firstDay.AddDays(endDay)).Date;
                if (day != 1)
                {
                    int addday = (day - 1) * 7;
                    beginDate = beginDate.AddDays(addday);
                    endDate = endDate.AddDays(addday);
                }
                time = endDate;
                // Only the last row is clipped, so the final range ends at the requested end date
                // rather than at a later Saturday.
                if (h == WeekList.Count - 1 && endDate > et) endDate = et;
                WeekList[h].Name = num + " (" + beginDate.ToShortDateString() + " - " + endDate.ToShortDateString() + ")";
            }
            #endregion
            int count1 = (int)Math.Ceiling(WeekList.Count / 100.0);
            List<SimpleStatisticInfo> satisticListWeek = new List<SimpleStatisticInfo>();
            //循环添加周发病次数
            for (int s = WeekList.Count - 1; s > -1; s-=count1)
            {
                satisticListWeek.Add(WeekList[s]);
                DataPoint dp = new DataPoint(s / count1, WeekList[s].Number);
                // The axis shows only the row number and the space before '('; every row has a '('
                // after the conversion loop.
                dp.AxisLabel = WeekList[s].Name.Substring(0, WeekList[s].Name.IndexOf('('));
                dp.Label = " ";
                dp.ToolTip = WeekList[s].Number.ToString();
                Chart1.Series[0].Points.Add(dp);
            }
            Chart1.DataBind();

            // Sampling went newest-first, so reversing makes the table list weeks in ascending
            // order.
            satisticListWeek.Reverse();
            DataList1.DataSource = satisticListWeek;
            DataList1.DataBind();
            // The list items are objects shared with satisticListDay, so these padded names are
            // what DataList3 shows; DataList3_ItemDataBound trims the trailing padding. The chart
            // labels were already set from the unpadded names.
            for (int x = 0; x < list1.Count; x++)
            {
                DateTime dta=System.Convert.ToDateTime(list1[x].Name, CultureInfo.GetCultureInfo("en-US"));
                list1[x].Name = "       " + dta.ToShortDateString() + "        ";
            }
            satisticListDay.Reverse();
            DataList3.DataSource = satisticListDay;
            DataList3.DataBind();
        }
        catch (SoapException soException)
        {
            // Error number 1005 gets a fixed connection message; other detailed faults use their
            // ErrMessage, and faults without detail use the exception message. Response.End stops
            // the page after the error report is written, and exceptions of other types propagate.
            if (soException.Detail != null)
            {
                SoapExceptionExInfo exceptionEx = new SoapExceptionExInfo(soException);
                if (exceptionEx.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport(exceptionEx.ErrMessage));
                    Response.End();
                }
            }
            else
            {
                Response.Clear();
                Response.Write(AppHelper.OutputReport(soException.Message));
                Response.End();
            }
        }
    }
    /// <summary>
    /// 每周及每天漏洞利用检测图表绑定
    /// </summary>
    private void ExploitBind(DateTime st, DateTime et)
    {
        try 
        {
            //周环比获取数据
            List<SimpleStatisticInfo> WeekList = cilentGroupInfo.ID == Guid.Empty ? new List<SimpleStatisticInfo>() : WebServiceHelper.GetExploitsDetectionStatisticsByWeek(Request.QueryString["cid"].Replace(" ", "+"), st, et, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            //每天发病
            List<SimpleStatisticInfo> list1 = cilentGroupInfo.ID == Guid.Empty ? new List<SimpleStatisticInfo>() : WebServiceHelper.GetExploitsDetectionStatisticsByDay(Request.QueryString["cid"].Replace(" ", "+"), st, et, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            //清除chart中残留的上次查询结果
            Chart3.Series[0].Points.Clear();
            Chart4.Series[0].Points.Clear();
            int dt = System.Convert.ToInt32(st.DayOfWeek);
            // Same Sunday-of-first-week calculation as the threat chart title.
            DateTime dtst = st.AddDays(-(dt + 1));
            //（修改）2009-11-18 星期环比图表标题
            Chart3.Titles[1].Text = "(" + dtst.AddDays(1).ToShortDateString() + " - " + et.ToShortDateString() + ")";
            //（修改）2009-11-18 每天环比图表标题
            Chart4.Titles[1].Text = "(" + st.ToShortDateString() + " - " + et.ToShortDateString() + ")"; 
            
            // Unlike the threat charts, each list is hidden only by its own empty result.
            DataList2.Visible = WeekList.Count == 0 ? false : true;
            DataList4.Visible = list1.Count == 0 ? false : true;

            #region 对过滤后的数据补全分析
            //在数据前面补时间
            
            List<SimpleStatisticInfo> satisticList = new List<SimpleStatisticInfo>();
            // The gap filling, merge and 52-week replacement below follow the same steps, with the
            // same examples, as in threattendbind.
            if (WeekList.Count > 0)
            {
                string[] strarr = WeekList[0].Name.Split(".".ToCharArray());
                int sn = System.Convert.ToInt32(strarr[1]);
                string[] strarr1 = WeekList[WeekList.Count - 1].Name.Split(".".ToCharArray());
                int sn1 = System.Convert.ToInt32(strarr1[1]);
                int syear = System.Convert.ToInt32(strarr1[0]) - System.Convert.ToInt32(strarr[0]);
                // Same week span as in the threat chart. The name-filling and merge steps below
                // mirror threattendbind.
                int scount = sn1 + syear * 52 - sn;
                for (int y = System.Convert.ToInt32(strarr[0]); y < System.Convert.ToInt32(strarr1[0]); y++)
                    if (HasFiftyThreeSaturdays(y)) scount++;
                
                for (int i = 0; i < scount + 1; i++)
                {
                    SimpleStatisticInfo infs = new SimpleStatisticInfo();
                    infs.Name = "2010.28";
                    infs.Number = 0;
                    satisticList.Insert(i, infs);
                }
                int inyear = System.Convert.ToInt32(strarr1[0]);
                int inday = System.Convert.ToInt32(strarr1[1]);
                DateTime firstDay = new DateTime(inyear, 1, 1);
                int firstWeekDay = Convert.ToInt32(firstDay.DayOfWeek);
                int endDay = (6 - firstWeekDay);
                DateTime endDate = (firstDay.AddDays(endDay)).Date;
                if (inday != 1)
                {
                    int addday = (inday - 1) * 7;
                    endDate = endDate.AddDays(addday);
                }

                time = endDate;
                satisticList[scount].Name = time.Year.ToString() + "." + GetWeekOrderOfDate(time);
               
                satisticList[scount].Number = 0;
                for (int j = scount - 1; j >= 0; j--)
                {
                    satisticList[j].Name = time.AddDays(-7).Year.ToString() + "." + GetWeekOrderOfDate(time.AddDays(-7));
                    satisticList[j].Number = 0;
                    time = time.AddDays(-7);
                }

                for (int i = 0; i < satisticList.Count; i++)
                {
                    for (int j = 0; j < WeekList.Count; j++)
                    {
                        if (satisticList[i].Name == WeekList[j].Name)
                        {
                            satisticList[i].Number = WeekList[j].Number;
                        }
                    }
                }
                if (WeekList.Count == 52)
                {
                    satisticList = WeekList;
                }
            }


            #endregion
            #region 表格数据转换
            for (int h = 0; h < satisticList.Count; h++)
            {
                int num = h + 1;
                string[] str = satisticList[h].Name.Split(".".ToCharArray());
                int year = System.Convert.ToInt32(str[0]);
                int day = System.Convert.ToInt32(str[1]);
                DateTime firstDay = new DateTime(year, 1, 1);
                int firstWeekDay = Convert.ToInt32(firstDay.DayOfWeek);
                int spanDay = (-1) * firstWeekDay;
                int endDay = (6 - firstWeekDay);
                DateTime beginDate = (firstDay.AddDays(spanDay)).Date;
                DateTime endDate = (firstDay.AddDays(endDay)).Date;
                if (day != 1)
                {
                    int addday = (day - 1) * 7;
                    beginDate = beginDate.AddDays(addday);
                    endDate = endDate.AddDays(addday);
                }
                time = endDate;
                if (h == satisticList.Count - 1 && endDate > et) endDate = et;
                satisticList[h].Name = num + " (" + beginDate.ToShortDateString() + " - " + endDate.ToShortDateString() + ")";
            }
            #endregion
            // Same at-most-100-point sampling as the threat charts, newest week first.
            int count1 = (int)Math.Ceiling(satisticList.Count / 100.0);
            List<SimpleStatisticInfo> satisticListNew1 = new List<SimpleStatisticInfo>();
            //循环添加周发病次数
            for (int s = satisticList.Count - 1; s > -1; s-=count1)
            {
                satisticListNew1.Add(satisticList[s]);
                DataPoint dp = new DataPoint(s / count1, satisticList[s].Number);
                dp.AxisLabel = satisticList[s].Name.Substring(0, satisticList[s].Name.IndexOf('('));
                dp.Label = " ";
                dp.ToolTip = satisticList[s].Number.ToString();
                Chart3.Series[0].Points.Add(dp);
            }
            Chart3.DataBind();

            satisticListNew1.Reverse();
            DataList2.DataSource = satisticListNew1;
            DataList2.DataBind();
            // The daily data is sampled separately with its own step, after the weekly list is
            // bound.
            int count2 = (int)Math.Ceiling(list1.Count / 100.0);
            List<SimpleStatisticInfo> satisticListNew = new List<SimpleStatisticInfo>();
            //循环添加每日发病次数
            for (int s = list1.Count - 1; s > -1; s-=count2)
            {
                satisticListNew.Add(list1[s]);
                DataPoint dp = new DataPoint(s / count2, list1[s].Number);
                dp.AxisLabel = System.Convert.ToDateTime(list1[s].Name, CultureInfo.GetCultureInfo("en-US")).ToShortDateString();
                dp.Label = " ";
                dp.ToolTip = list1[s].Number.ToString();
                Chart4.Series[0].Points.Add(dp);
            }
            Chart4.DataBind();
            // Pads the shared objects after the chart labels are set, so only DataList4 shows the
            // padded names.
            for (int x = 0; x < list1.Count; x++)
            {
                DateTime tst = System.Convert.ToDateTime(list1[x].Name, CultureInfo.GetCultureInfo("en-US"));
                list1[x].Name = "       " + tst.ToShortDateString() + "        ";
            }
            satisticListNew.Reverse();
            DataList4.DataSource = satisticListNew;
            DataList4.DataBind();
        }
        catch (SoapException soException)
        {
            if (soException.Detail != null)
            {
                SoapExceptionExInfo exceptionEx = new SoapExceptionExInfo(soException);
                if (exceptionEx.ErrNumber == 1005)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport(exceptionEx.ErrMessage));
                    Response.End();
                }
            }
            else
            {
                Response.Clear();
                Response.Write(AppHelper.OutputReport(soException.Message));
                Response.End();
            }
        }
    }
    #region 绑定事件

    protected void DataList3_ItemDataBound(object sender, DataListItemEventArgs e)
    {
        // Header rows have no NameLabel, so the null check skips them. For data rows, the last 8
        // characters, which are the trailing spaces added in threattendbind, are cut off.
        Label Nm = e.Item.FindControl("NameLabel") as Label;
        if (Nm != null)
        {
            String str = Nm.Text;
            Nm.Text = str.Substring(0, str.Length - 8);
        }


        if (e.Item.ItemType == ListItemType.Header)
        {
            // Direct casts assume the header template contains both tables; a missing control
            // throws instead of being skipped.
            HtmlTable h1 = (HtmlTable)e.Item.FindControl("DailyThreatTable1");
            h1.Width = (showWidth / 2).ToString();
            HtmlTable h2 = (HtmlTable)e.Item.FindControl("DailyThreatTable2");
            h2.Width = (showWidth / 2).ToString();
        }

        // Both plain and alternating rows get the same half width, so the columns line up with the
        // header tables.
        if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
        {
            HtmlTable h3 = (HtmlTable)e.Item.FindControl("tabdailythreat");
            h3.Width = (showWidth / 2).ToString();
        }
    }

    protected void DataList1_ItemDataBound(object sender, DataListItemEventArgs e)
    {
        if (e.Item.ItemType == ListItemType.Header)
        {
            // Same half-width layout as the daily list, using showWidth set in Page_Load earlier
            // in the same request.
            HtmlTable h1 = (HtmlTable)e.Item.FindControl("WeeklyThreatTable1");
            h1.Width = (showWidth / 2).ToString();
            HtmlTable h2 = (HtmlTable)e.Item.FindControl("WeeklyThreatTable2");
            h2.Width = (showWidth / 2).ToString();
        }

        if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
        {
            // Each weekly row table is also set to half of showWidth, matching the header tables
            // above.
            HtmlTable h3 = (HtmlTable)e.Item.FindControl("tabweeklythreat");
            h3.Width = (showWidth / 2).ToString();
        }
    }
    #endregion
}
