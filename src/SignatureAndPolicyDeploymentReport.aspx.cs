/*
 * Builds a deployment dashboard of charts and matching data lists for one client group as of an
 * end date, all from management web-service statistics. Page_Load reads the query string only on
 * the first request. It sizes the charts and lists to the reported screen width and computes the
 * cut-off time. It then calls four bind methods, which read the group, the cut-off and the flags
 * from fields set there. Each bind method turns its list into chart points with percentage labels
 * and shortened legend names, and on a SOAP fault it shows an error report in place of the page.
 * The ItemDataBound handlers size each list's tables to half of showWidth.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using ApiClients.SCWebServiceApi.SCWebServiceProxy;
using System.Web.Services.Protocols;
using SC.Common;
using System.Web.UI.DataVisualization.Charting;

public partial class reports_SignatureAndPolicyDeploymentReport : System.Web.UI.Page
{

	public bool isContainsChild;
	public string name = DateTime.Now.ToShortDateString();
	public string dtime = string.Empty;
	public string screenWidth = string.Empty;
	/// <summary>
	/// The width given to the data lists in Page_Load; the ItemDataBound handlers give each table
	/// half of it.
	/// </summary>
	public int showWidth;
	/// <summary>
	/// The cut-off time sent with every statistics request; Page_Load sets it before any bind
	/// method runs.
	/// </summary>
	DateTime HourdateTime;
	public DateTime OTime = DateTime.Now;
	/// <summary>
	/// An empty group id makes every bind method use an empty list instead of calling the service.
	/// </summary>
	private ClientGroupInfo cilentGroupInfo;
	private bool isAutoRefreshReport = false;
    private bool showMbae = false;
    private bool showMbam = false;

	protected void Page_Load(object sender, EventArgs e)
	{
		if (!IsPostBack)
		{
			// None of this runs on postbacks, so on those requests these fields keep their
			// defaults and nothing is bound again.
			isContainsChild = Request.QueryString["ischild"] == "true" ? true : false;
			// The match ignores case, and the flag is passed inverted as the last argument of each
			// service call.
			isAutoRefreshReport = String.Compare(Request.QueryString["isAutoRefresh"], "true", true) == 0 ? true : false;
			dtime = Request.QueryString["endtime"];
			screenWidth = Request.QueryString["screenWidth"];
			cilentGroupInfo = new ClientGroupInfo { ID = new Guid(Request.QueryString["gid"]), GroupName = Request.QueryString["gname"] };
			// Example: a screenWidth of 1280 gives charts 1115 pixels wide. The lists get 1115
			// when dpi is 96 and 1113 otherwise, and that value is kept in showWidth.
			Chart2.Width = Chart3.Width = Chart_PMStatus.Width = Chart_groupclients.Width = Chart1.Width = Unit.Pixel(int.Parse(this.screenWidth) - 165);
			DataList3.Width = DataList_PMStatus.Width = DataList_groupclients.Width = DataList2.Width = DataList1.Width = Unit.Pixel(showWidth = Request.QueryString["dpi"] == "96" ? int.Parse(this.screenWidth) - 165 : int.Parse(this.screenWidth) - 167);

			var cur = System.Globalization.CultureInfo.GetCultureInfo("en-US");

			DateTime dt = Convert.ToDateTime(dtime, cur);

			// Makes the cut-off the last second of the end date.
			HourdateTime = dt.AddDays(1).AddSeconds(-1);
			// Must come after the HourdateTime assignment, since each bind reads it.
			bindsignature();
			this.bindPMStatus();
		    this.BindMBAEPMStatus();
			this.bindGroupClients();
		    // These are parsed after binding, so they only hide sections and do not change what is
		    // fetched. A missing or unparsable value leaves the section hidden.
		    bool.TryParse(Request.QueryString["showMbae"], out showMbae);
		    bool.TryParse(Request.QueryString["showMbam"], out showMbam);
		    if (!showMbam)
		    {
		        MBAMDiv.Style.Add("display", "none");
		    }
            if (!showMbae)
            {
                MBAEDiv.Style.Add("display", "none");
            }
		}
	}

	/// <summary>
	/// Sets HourdateTime to the end date itself, without the end-of-day step in Page_Load, then
	/// binds only the signature section.
	/// </summary>
	private void GetTime()
	{
		dtime = Request.QueryString["endtime"];
		var cur = System.Globalization.CultureInfo.GetCultureInfo("en-US");
		DateTime dt = Convert.ToDateTime(dtime, cur);
		HourdateTime = Convert.ToDateTime(dt, cur);

		bindsignature();
	}
	/// <summary>
	/// Example: a 30-character name with fixedlength 10 becomes its first 5 characters, "...", and
	/// its last 5.
	/// </summary>
	public string SubString(string name, int fixedlength)
	{
		string subname = string.Empty;
		int len = name.Length;
		if (len > fixedlength)
		{
			subname = name.Substring(0, fixedlength / 2) + "..." + name.Substring(len - fixedlength / 2, fixedlength / 2);
		}
		else
		{
			subname = name;
		}
		return subname;
	}

	private void bindPMStatus()
	{
		try
		{
			List<SimpleStatisticInfo> list = cilentGroupInfo.ID == Guid.Empty ? new List<SimpleStatisticInfo>() : WebServiceHelper.GetClientStatisticsByPM(Request.QueryString["cid"].Replace(" ", "+"), HourdateTime, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
			DataList_PMStatus.DataSource = list;
			DataList_PMStatus.DataBind();
			Chart_PMStatus.Series["Series1"].Points.Clear();
			// The total drives both the list's visibility and each point's percentage.
			int count = 0;
			for (int i = 0; i < list.Count; i++)
			{
				count += list[i].Number;
			}
			DataList_PMStatus.Visible = (count != 0);
			for (int i = 0; i < list.Count; i++)
			{
				var point = new DataPoint(i + 1, list[i].Number);
				if (count > 0)
				{
					// Each share is a percentage rounded to two decimals with default midpoint
					// rounding. Only shares of at least 10 get a label, so 3 of 40 (7.5) shows a
					// single space.
					double number = Math.Round((list[i].Number * 1.0) / count * 1.0 * 100, 2);
					point.Label = number >= 10 ? number.ToString() + "%" : " ";
				}
				else
					point.Label = " ";
				int strlen = 15;
				// Names over 15 characters are shortened to 7 + "..." + 7, and the full name goes
				// in the tooltip.
				if (list[i].Name.Length > strlen)
				{
					point.LegendText = this.SubString(list[i].Name, strlen);
					point.LegendToolTip = list[i].Name;
				}
				else
				{
					point.LegendText = list[i].Name;
				}


				// Points are added only when something was counted, so an all-zero list leaves the
				// chart empty.
				if (count > 0)
					Chart_PMStatus.Series["Series1"].Points.Add(point);
			}
			Chart_PMStatus.DataBind();
		}
		catch (System.Web.Services.Protocols.SoapException se)
		{
			if (se.Detail != null)
			{
				SoapExceptionExInfo sei = new SoapExceptionExInfo(se);
				if (1005 == sei.ErrNumber)
				{
					Response.Clear();
					Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
					Response.End();
				}
				else
				{
					Response.Clear();
					Response.Write(AppHelper.OutputReport(sei.ErrMessage));
					Response.End();
				}
			}
			else
			{
				Response.Clear();
				Response.Write(AppHelper.OutputReport(se.Message));
				Response.End();
			}
		}
	}

    private void BindMBAEPMStatus()
    {
        try
        {
            // Follows the same steps as bindPMStatus, but fills Chart1 and DataList1 from the
            // other statistics call.
            List<SimpleStatisticInfo> list = cilentGroupInfo.ID == Guid.Empty ? new List<SimpleStatisticInfo>() : WebServiceHelper.GetMBAEClientStatistics(Request.QueryString["cid"].Replace(" ", "+"), HourdateTime, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
            DataList1.DataSource = list;
            DataList1.DataBind();
            Chart1.Series["Series1"].Points.Clear();
            int count = 0;
            for (int i = 0; i < list.Count; i++)
            {
                count += list[i].Number;
            }
            DataList1.Visible = (count != 0);
            for (int i = 0; i < list.Count; i++)
            {
                var point = new DataPoint(i + 1, list[i].Number);
                if (count > 0)
                {
                    double number = Math.Round((list[i].Number * 1.0) / count * 1.0 * 100, 2);
                    point.Label = number >= 10 ? number.ToString() + "%" : " ";
                }
                else
                    point.Label = " ";
                int strlen = 15;
                if (list[i].Name.Length > strlen)
                {
                    point.LegendText = this.SubString(list[i].Name, strlen);
                    point.LegendToolTip = list[i].Name;
                }
                else
                {
                    point.LegendText = list[i].Name;
                }


                if (count > 0)
                    Chart1.Series["Series1"].Points.Add(point);
            }
            Chart1.DataBind();
        }
        catch (System.Web.Services.Protocols.SoapException se)
        {
            if (se.Detail != null)
            {
                SoapExceptionExInfo sei = new SoapExceptionExInfo(se);
                if (1005 == sei.ErrNumber)
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
                    Response.End();
                }
                else
                {
                    Response.Clear();
                    Response.Write(AppHelper.OutputReport(sei.ErrMessage));
                    Response.End();
                }
            }
            else
            {
                Response.Clear();
                Response.Write(AppHelper.OutputReport(se.Message));
                Response.End();
            }
        }
    }


	private void bindGroupClients()
	{
		try
		{
			List<SimpleStatisticInfo> list = cilentGroupInfo.ID == Guid.Empty ? new List<SimpleStatisticInfo>() : WebServiceHelper.GetClientStatisticsByClientGroup(Request.QueryString["cid"].Replace(" ", "+"), HourdateTime, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);
			DataList_groupclients.DataSource = list;
			DataList_groupclients.DataBind();
			// This list is hidden only when it is empty. It shows every entry, while the chart
			// takes only the first ten.
			DataList_groupclients.Visible = (list.Count != 0);
			Chart_groupclients.Series["Series1"].Points.Clear();

			// Percentages are computed over the first ten entries only. With more entries, the
			// charted labels still share 100 among those ten.
			int size = list.Count > 10 ? 10 : list.Count;
			int count = 0;
			for (int i = 0; i < size; i++)
			{
				count += list[i].Number;
			}
			for (int i = 0; i < size; i++)
			{
				var point = new DataPoint(i + 1, list[i].Number);
				if (count > 0)
				{
					double number = Math.Round((list[i].Number * 1.0) / count * 1.0 * 100, 2);
					point.Label = number >= 10 ? number.ToString() + "%" : " ";
				}
				else
					point.Label = " ";
				int strlen = 15;
				if (list[i].Name.Length > strlen)
				{
					// Wherever a name contains a backslash followed by n, the legend text has a
					// tab inserted after the backslash.
					point.LegendText = this.SubString(list[i].Name, strlen).Replace("\\n", "\\\tn");
                    // Tooltips for names over 512 characters are cut with SubString(509): 254 +
                    // "..." + 254 = 511 characters.
                    if (list[i].Name.Length > 512)
                    {
                        point.LegendToolTip = this.SubString(list[i].Name, 509).Replace("\\n", "\\\0n");
                    }
                    else
                    {
                        point.LegendToolTip = list[i].Name.Replace(@"\n", @"\n");
                    }
				}
				else
				{
					point.LegendText = list[i].Name.Replace("\\n", "\\\tn");
				}

				Chart_groupclients.Series["Series1"].Points.Add(point);
			}
			Chart_groupclients.Height = System.Web.UI.WebControls.Unit.Pixel(310);
			Chart_groupclients.DataBind();
		}
		catch (System.Web.Services.Protocols.SoapException se)
		{
			if (se.Detail != null)
			{
				SoapExceptionExInfo sei = new SoapExceptionExInfo(se);
				if (1005 == sei.ErrNumber)
				{
					Response.Clear();
					Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
					Response.End();
				}
				else
				{
					Response.Clear();
					Response.Write(AppHelper.OutputReport(sei.ErrMessage));
					Response.End();
				}
			}
			else
			{
				Response.Clear();
				Response.Write(AppHelper.OutputReport(se.Message));
				Response.End();
			}
		}
	}
	private void bindsignature()
	{
		try
		{
			DataList2.Visible = true;
			DataList3.Visible = true;
			List<SimpleStatisticInfo> list = cilentGroupInfo.ID == Guid.Empty ? new List<SimpleStatisticInfo>() : WebServiceHelper.GetDeployedClient(Request.QueryString["cid"].Replace(" ", "+"), HourdateTime, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);

			// DataList2 is hidden when there are no entries, or when the first two counts are both
			// zero.
			if (list.Count == 0 || (list[0].Number == 0 && list[1].Number == 0))
			{
				DataList2.Visible = false;
			}

			var clientlist = new List<ClientPolicyStatisticInfo>();
			List<ClientPolicyStatisticInfo> clietnlist = cilentGroupInfo.ID == Guid.Empty ? clientlist : WebServiceHelper.GetClientPolicyVersionStatistics(Request.QueryString["cid"].Replace(" ", "+"), HourdateTime, cilentGroupInfo, isContainsChild, !isAutoRefreshReport);

			// The list is reversed before binding, so DataList2 and Chart3 both show the entries
			// in the opposite order from the service.
			list.Reverse();
			DataList2.DataSource = list;
			DataList2.DataBind();

			DataList3.DataSource = clietnlist;
			DataList3.DataBind();

			int count = 0;

			count = clietnlist.Count;

			Chart2.Series["Series1"].Points.Clear();
			Chart3.Series["Series1"].Points.Clear();
			DataList3.Visible = (count != 0);

			int sum = 0;
			for (int i = 0; i < list.Count; i++)
			{
				sum += list[i].Number;
			}

			// Chart3 gets points only when the counts add up to more than zero. This rounding
			// sends midpoints away from zero, unlike the other bind methods.
			if (sum > 0)
			{
				for (int i = 0; i < list.Count; i++)
				{
					var point = new DataPoint(i + 1, list[i].Number);

					if (sum > 0)
					{
						double number = Math.Round((list[i].Number * 1.0) / sum * 1.0 * 100, 2, MidpointRounding.AwayFromZero);
						point.Label = number >= 10 ? number.ToString() + "%" : " ";
					}
					else
					{
						point.Label = " ";
					}
					point.LegendText = list[i].Name;
					Chart3.Series["Series1"].Points.Add(point);
				}
			}

			sum = 0;
			for (int i = 0; i < clietnlist.Count; i++)
			{
				sum += clietnlist[i].ClientNumber;
			}

			var len = 10;
			for (int i = 0; i < clietnlist.Count; i++)
			{
				var point = new DataPoint(i + 1, clietnlist[i].ClientNumber);
				if (sum > 0)
				{
					double number = Math.Round((clietnlist[i].ClientNumber * 1.0) / sum * 1.0 * 100, 2, MidpointRounding.AwayFromZero);
					point.Label = number >= 10 ? number.ToString() + "%" : " ";
				}
				else
				{
					point.Label = " ";
				}
				// An empty policy name gets a single-space legend. Names over 10 characters are
				// shortened to 5 + "..." + 5, followed by " V:" and the version, and the tooltip
				// holds the full name and version.
				if (clietnlist[i].PolicyName == string.Empty)
				{
					point.LegendText = " ";
				}
				else if (clietnlist[i].PolicyName.Length > len)
				{
					point.LegendText = this.SubString(clietnlist[i].PolicyName, len) + " V:" + clietnlist[i].PolicyVersion;
					point.LegendToolTip = clietnlist[i].PolicyName + " V:" + clietnlist[i].PolicyVersion;
				}
				else if (!(clietnlist[i].PolicyName.Length > len))
				{
					point.LegendText = clietnlist[i].PolicyName + " V:" + clietnlist[i].PolicyVersion;
				}
				Chart2.Series["Series1"].Points.Add(point);
			}

			var genericheight = Chart2.Height.Value;
			// With ten or more policies, Chart2 grows by 1/160 of its designed height for each
			// policy. Example: a 300-pixel height with 16 policies gives 300 + 300·16/160 = 330.
			// Fewer than ten policies get a fixed 287 pixels.
			int height = (int)(genericheight + genericheight * clietnlist.Count / 160.0);
			if (clietnlist.Count >= 10)
			{
				Chart2.Height = System.Web.UI.WebControls.Unit.Pixel(height);
			}
			else
				Chart2.Height = System.Web.UI.WebControls.Unit.Pixel(287);
		}
		catch (System.Web.Services.Protocols.SoapException se)
		{
			// Same mapping as the other bind methods: 1005 gets the connection message, then the
			// detail message, then the exception text.
			if (se.Detail != null)
			{
				SoapExceptionExInfo sei = new SoapExceptionExInfo(se);
				if (1005 == sei.ErrNumber)
				{
					Response.Clear();
					Response.Write(AppHelper.OutputReport("Report is unable to connect to Management Server. It might be caused by network problem or inaccessible server, or server address change, or server port change."));
					Response.End();
				}
				else
				{
					Response.Clear();
					Response.Write(AppHelper.OutputReport(sei.ErrMessage));
					Response.End();
				}
			}
			else
			{
				Response.Clear();
				Response.Write(AppHelper.OutputReport(se.Message));
				Response.End();
			}
		}
	}
	/// <summary>
	/// Header items hold two tables and data items hold one, and each table is set to half of
	/// showWidth. With showWidth 1115, integer division gives 557 pixels. The FindControl results
	/// are cast directly, so the templates must contain these ids.
	/// </summary>
	protected void DataList_groupclients_ItemDataBound(object sender, DataListItemEventArgs e)
	{
		if (e.Item.ItemType == ListItemType.Header)
		{
			HtmlTable table = (HtmlTable)e.Item.FindControl("GoupClientsTable1");
			table.Width = (showWidth / 2).ToString();
			HtmlTable table1 = (HtmlTable)e.Item.FindControl("GoupClientsTable2");
			table1.Width = (showWidth / 2).ToString();


		}
		if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
		{
			HtmlTable table = (HtmlTable)e.Item.FindControl("tabgroupclient");
			table.Width = (showWidth / 2).ToString();
		}
	}


	/// <summary>
	/// Applies the same half-width sizing to the policy-version list.
	/// </summary>
	protected void DataList3_ItemDataBound(object sender, DataListItemEventArgs e)
	{
		if (e.Item.ItemType == ListItemType.Header)
		{
			HtmlTable table = (HtmlTable)e.Item.FindControl("PolicyDistribution1");
			table.Width = (showWidth / 2).ToString();
			HtmlTable table1 = (HtmlTable)e.Item.FindControl("PolicyDistribution2");
			table1.Width = (showWidth / 2).ToString();
		}
		if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
		{
			HtmlTable table = (HtmlTable)e.Item.FindControl("tab2");
			table.Width = (showWidth / 2).ToString();
		}
	}
	/// <summary>
	/// Applies the same half-width sizing to the deployed-client list.
	/// </summary>
	protected void DataList2_ItemDataBound(object sender, DataListItemEventArgs e)
	{
		if (e.Item.ItemType == ListItemType.Header)
		{
			HtmlTable table = (HtmlTable)e.Item.FindControl("VersusTable1");
			table.Width = (showWidth / 2).ToString();
			HtmlTable table1 = (HtmlTable)e.Item.FindControl("VersusTable2");
			table1.Width = (showWidth / 2).ToString();
		}
		if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
		{
			HtmlTable table = (HtmlTable)e.Item.FindControl("tab3");
			table.Width = (showWidth / 2).ToString();
		}
	}
	/// <summary>
	/// Applies the same half-width sizing to the status list.
	/// </summary>
	protected void DataList_PMStatus_ItemDataBound(object sender, DataListItemEventArgs e)
	{
		if (e.Item.ItemType == ListItemType.Header)
		{
			HtmlTable table = (HtmlTable)e.Item.FindControl("PMStatusTable1");
			table.Width = (showWidth / 2).ToString();
			HtmlTable table1 = (HtmlTable)e.Item.FindControl("PMStatusTable2");
			table1.Width = (showWidth / 2).ToString();


		}
		if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
		{
			HtmlTable table = (HtmlTable)e.Item.FindControl("tabPMS");
			table.Width = (showWidth / 2).ToString();
		}
	}
}
