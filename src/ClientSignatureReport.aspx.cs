/*
 * Builds a report page that shows, for one client group, how client database versions are spread
 * as of the end of a given date, as two pie charts each paired with a data list. Page_Load reads
 * the query string, sizes the controls from the screen width, and computes HourdateTime, the last
 * second of the end date. bindsignature fills Chart2 and DataList1 from statistic type 0, and
 * bindsignaturebyClientNumber fills Chart1 and DataList2 from type 1, both through
 * WebServiceHelper. The two ItemDataBound handlers size each list's inner tables from showWidth,
 * so it must be set before the lists bind. A SOAP fault replaces the response with an error
 * report.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.DataVisualization.Charting;
using DALRITRO.Common;
using SC.Common;
using System.Collections.Generic;
using ApiClients.SCWebServiceApi.SCWebServiceProxy;
using System.Globalization;

public class reports_ClientSignatureReport : System.Web.UI.Page
{
    public bool isContainsChild;
    public int showWidth;
    public string time=string.Empty;
    public string dtime = string.Empty;
    public string screenWidth = string.Empty;
    /// <summary>
    /// Last second of the requested end date, passed to both statistic calls.
    /// </summary>
    DateTime HourdateTime;
    private bool isAutoRefreshReport = false;
    /// <summary>
    /// An empty Guid here makes both binders use an empty list without calling the web service,
    /// giving an empty report.
    /// </summary>
    private ClientGroupInfo cilentGroupInfo;

    protected System.Web.UI.WebControls.Label Label3;
    protected HtmlTable tab1;
    protected Chart Chart2;
    protected Chart Chart1;
    protected DataList DataList1;
    protected DataList DataList2;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            isContainsChild = Request.QueryString["ischild"] == "true";
            // The comparison ignores case; the negated flag is passed to the web service as its
            // last argument.
            isAutoRefreshReport = (string.Compare(Request.QueryString["isAutoRefresh"], "true", true)== 0  )? true:false;
            dtime = Request.QueryString["endtime"];
            screenWidth = Request.QueryString["screenWidth"];
            cilentGroupInfo = new ClientGroupInfo();
            cilentGroupInfo.ID = new Guid(Request.QueryString["gid"]);
            cilentGroupInfo.GroupName = Request.QueryString["gname"];
            // Example: a screenWidth of 1365 gives showWidth 1200, Chart1 597 pixels, and Chart2
            // and both lists 596, integer division dropping the remainder. int.Parse throws if
            // screenWidth is missing or not numeric.
            showWidth = int.Parse(screenWidth) - 165;
            Chart1.Width = (showWidth-6) / 2;
            Chart2.Width = DataList1.Width = DataList2.Width = (showWidth-8) / 2;
            // The date is moved to 23:59:59 of the same day, formatted as an en-US string, and
            // parsed back with the same culture to get HourdateTime.
            DateTime HourTime = Convert.ToDateTime(dtime, CultureInfo.GetCultureInfo("en-US"));
            string datey = HourTime.AddDays(1).AddSeconds(-1).ToString(CultureInfo.GetCultureInfo("en-US"));
            HourdateTime = Convert.ToDateTime(datey,CultureInfo.GetCultureInfo("en-US"));
            // Both binders read HourdateTime and showWidth, so they run only after those are set.
            bindsignature();
            bindsignaturebyClientNumber();
        }
    }
    /// <summary>
    /// Same as the date part of Page_Load, but it reads the "time" query value instead of
    /// "endtime".
    /// </summary>
    private void GetTime()
    {
        dtime = Request.QueryString["time"];
        DateTime HourTime = Convert.ToDateTime(dtime, CultureInfo.GetCultureInfo("en-US"));
        string datey = HourTime.AddDays(1).AddSeconds(-1).ToString(CultureInfo.GetCultureInfo("en-US"));
        HourdateTime = Convert.ToDateTime(datey, CultureInfo.GetCultureInfo("en-US"));
        bindsignature();
        bindsignaturebyClientNumber();
    }

    /// <summary>
    /// Fills Chart1 and DataList2 from statistic type 1; the list is hidden when no entries come
    /// back.
    /// </summary>
    private void bindsignaturebyClientNumber()
    {
        try
        {
            // The outer table takes the full display width.
            tab1.Width = showWidth.ToString();
            // Spaces in "cid" are restored to '+', since query-string decoding turns a literal '+'
            // into a space.
            List<SimpleStatisticInfo> siginfo = cilentGroupInfo.ID == Guid.Empty ? new List<SimpleStatisticInfo>() : WebServiceHelper.GetClientDatabaseVersionStatistics(Request.QueryString["cid"].Replace(" ", "+"), HourdateTime, 1, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            DataList2.DataSource = siginfo;
            DataList2.DataBind();
            int datalistcount = 0;
            datalistcount = siginfo.Count;
            Chart1.Series["Series1"].Points.Clear();

            DataList2.Visible = (datalistcount != 0);
            // The total of all entries is needed before any slice is built so each slice's share
            // can be computed.
            int Allnumber = 0;
            for (int i = 0; i < siginfo.Count; i++)
            {
                Allnumber += siginfo[i].Number;
            }
            int othednumber = 0;
            // The first seven entries become slices at x positions 1 to 7. At the eighth entry, a
            // single Others slice at x 8 takes the total minus those seven, and the loop stops.
            // Example: ten entries totalling 200, whose first seven add to 170, give an Others
            // slice of 30 labelled 15%.
            for (int i = 0; i < siginfo.Count; i++)
            {
                if(i<7)
                {
                    othednumber += siginfo[i].Number;
                    DataPoint point = new DataPoint(i + 1, siginfo[i].Number);
                    // With a zero total no label is set, which avoids dividing by zero; shares
                    // under 10% get a single space as their label.
                    if(Allnumber>0)
                    {
                        double baifenbi= Math.Round(siginfo[i].Number * 1.0 / (Allnumber * 1.0) * 100, 2);
                        if (baifenbi >= 10)
                            point.Label = baifenbi.ToString() + "%";
                        else
                            point.Label = " ";
                    }
                    // An empty name or "0" is shown as No database.
                    point.LegendText = (string.IsNullOrEmpty(siginfo[i].Name) || siginfo[i].Name == "0") ? "No database" : siginfo[i].Name;
                  Chart1.Series["Series1"].Points.Add(point);
                }
                else
                {
                    int otherstatistic = Allnumber - othednumber;
                    DataPoint point = new DataPoint(8, otherstatistic);
                    if (Allnumber > 0)
                    {
                        double baifenbi = Math.Round(otherstatistic * 1.0 / (Allnumber * 1.0) * 100, 2);
                        if (baifenbi >= 10)
                            point.Label = baifenbi.ToString() + "%";
                        else
                            point.Label = " ";
                    }
                    point.LegendText = "Others";
                    Chart1.Series["Series1"].Points.Add(point);
                    break;
                }
            }
            Chart1.DataBind();
        }
        catch (global::System.Web.Services.Protocols.SoapException sex)
        {
            // A fault with detail number 1005 writes a fixed connection message; other faults
            // write the server's or the exception's message, and Response.End stops the page.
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
    /// Fills Chart2 and DataList1 from statistic type 0, building slices the same way as
    /// bindsignaturebyClientNumber: up to seven named slices plus one Others slice, with percent
    /// labels only at 10% or more.
    /// </summary>
    private void bindsignature()
    {
        try
        {
            // The list is shown before binding, then hidden again below if no entries come back.
            DataList1.Visible = true;
            List<SimpleStatisticInfo> siginfo = cilentGroupInfo.ID == Guid.Empty ? new List<SimpleStatisticInfo>() : WebServiceHelper.GetClientDatabaseVersionStatistics(Request.QueryString["cid"].Replace(" ", "+"), HourdateTime, 0, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            DataList1.DataSource = siginfo;
            DataList1.DataBind();
            int datalistcount = 0;
            datalistcount = siginfo.Count;
            Chart2.Series["Series1"].Points.Clear();
            DataList1.Visible = (datalistcount != 0);
            int Allnumber = 0;
            for (int i = 0; i < siginfo.Count; i++)
            {
                Allnumber +=siginfo[i].Number;
            }
            int othednumber = 0;
            for (int i = 0; i < siginfo.Count; i++)
            {
                if (i < 7)
                {
                    othednumber += siginfo[i].Number;
                    DataPoint point = new DataPoint(i + 1, siginfo[i].Number);
                    if (Allnumber > 0)
                    {
                        double baifenbi = Math.Round(siginfo[i].Number * 1.0 / (Allnumber * 1.0) * 100, 2);
                        if (baifenbi >= 10)
                            point.Label = baifenbi.ToString() + "%";
                        else
                            point.Label = " ";
                    }
                    point.LegendText = (string.IsNullOrEmpty(siginfo[i].Name) || siginfo[i].Name == "0") ? "No database" : siginfo[i].Name;
                    Chart2.Series["Series1"].Points.Add(point);
                }
                else
                {
                    // Everything past the first seven entries is folded into this one slice,
                    // computed from the total rather than summed.
                    int otherstatistic = Allnumber - othednumber;
                    DataPoint point = new DataPoint(8, otherstatistic);
                    if (Allnumber > 0)
                    {
                        double baifenbi = Math.Round(otherstatistic * 1.0 / (Allnumber * 1.0) * 100, 2);
                        if (baifenbi >= 10)
                            point.Label = baifenbi.ToString() + "%";
                        else
                            point.Label = " ";
                    }
                    point.LegendText = "Others";
                    Chart2.Series["Series1"].Points.Add(point);
                    break;
                }
               
            }

            Chart2.DataBind();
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
    /// Bolds the first data row of DataList1 and gives its inner tables the same half width as
    /// Chart2.
    /// </summary>
    protected void DataList1_ItemDataBound(object sender, DataListItemEventArgs e)
    {
        // Index 0 is never an alternating item, so this check marks only the top entry; labels
        // that are not found are skipped.
        if ((e.Item.ItemType == ListItemType.Item) && (e.Item.ItemIndex == 0))
        {
            System.Web.UI.WebControls.Label l = (System.Web.UI.WebControls.Label)e.Item.FindControl("Label1");
            System.Web.UI.WebControls.Label l2 = (System.Web.UI.WebControls.Label)e.Item.FindControl("Label2");
            if (l != null)
            {
                l.Font.Bold = true;
            }
            if (l2 != null)
                l2.Font.Bold = true;
                     
        }
        // The header table is found by the ID tab2 and each data row's table by tab3, and each is
        // set to (showWidth - 8) / 2 pixels.
        if (e.Item.ItemType == ListItemType.Header)
        {
            HtmlTable tab2 = (HtmlTable)e.Item.FindControl("tab2");
            tab2.Width = ((showWidth - 8) / 2).ToString();
        }
        if(e.Item.ItemType==ListItemType.AlternatingItem||e.Item.ItemType==ListItemType.Item)
        {
            HtmlTable tab3 = (HtmlTable)e.Item.FindControl("tab3");
            tab3.Width = ((showWidth - 8) / 2).ToString();
        }
    }
    /// <summary>
    /// Does the same for DataList2 as DataList1_ItemDataBound does for DataList1, except that its
    /// tables are found as tab4 and tab5.
    /// </summary>
    protected void DataList2_ItemDataBound(object sender, DataListItemEventArgs e)
    {
        if ((e.Item.ItemType == ListItemType.Item) && (e.Item.ItemIndex == 0))
        {
            System.Web.UI.WebControls.Label l = (System.Web.UI.WebControls.Label)e.Item.FindControl("Label1");
            System.Web.UI.WebControls.Label l2 = (System.Web.UI.WebControls.Label)e.Item.FindControl("Label2");
            if (l != null)
            {
                l.Font.Bold = true;
            }
            if (l2 != null)
                l2.Font.Bold = true;

        }
        if (e.Item.ItemType == ListItemType.Header)
        {
            HtmlTable tab2 = (HtmlTable)e.Item.FindControl("tab4");
            tab2.Width = ((showWidth - 8) / 2).ToString();
        }
        if (e.Item.ItemType == ListItemType.AlternatingItem || e.Item.ItemType == ListItemType.Item)
        {
            HtmlTable tab3 = (HtmlTable)e.Item.FindControl("tab5");
            tab3.Width = ((showWidth - 8) / 2).ToString();
        }
    }
}
