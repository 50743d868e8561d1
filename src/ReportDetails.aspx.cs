/*
 * Shows one page at a time of per-machine statistics for one threat, taken from the management web
 * service for the time range and threat name in the query string. Page_Load rebuilds the filter on
 * every request, postbacks included. For that reason each postback handler copies the host-name
 * text from the hidden field into the filter before it calls BindThreatsDetail. The current page
 * and the page totals live in view state. BindThreatsDetail works out the totals again from a
 * fresh count on each call, then fetches that page's rows.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ApiClients.SCWebServiceApi.SCWebServiceProxy;
using System.Web.Services.Protocols;
using SC.Common;

public partial class reports_ReportDetails : System.Web.UI.Page
{
	#region var
	public string _stime = string.Empty;
	public string _etime = string.Empty;
	public string _threatName = string.Empty;
	/// <summary>
	/// Rows per page: used to derive TotalPage and also sent to the service as the page size.
	/// </summary>
	public int _pageRows = 20;
	public int _totalRecords = 0;
	
    private DateTime _startTime = DateTime.Now;
	private DateTime _endTime = DateTime.Now;
    private string _source = string.Empty;

    public MachineStatisticsByThreatFilter Fiter = new MachineStatisticsByThreatFilter();
	#endregion


	protected void Page_Load(object sender, EventArgs e)
	{

		// These lines run on every request because Fiter is a new object each time and must be
		// filled again before any handler binds.
		_stime = Request.QueryString["starttime"];
		_etime = Request.QueryString["endtime"];
		_threatName = Request.QueryString["threatname"];
        _source = Request.QueryString["Source"];
        Title =ReportTitle.Text = _source == "MBAE" ? "Exploit Statistics Report" : "Threat Statistics Report";
		// Dates are parsed with fixed en-US rules, so the accepted query format does not depend on
		// the server culture.
		var cur = System.Globalization.CultureInfo.GetCultureInfo("en-US");
		DateTime dt = Convert.ToDateTime(_etime, cur);
		this._startTime = Convert.ToDateTime(_stime, cur);
		// Makes the end of the range inclusive: an end date parsed at midnight becomes 23:59:59 of
		// that same day.
		this._endTime = dt.AddDays(1).AddSeconds(-1);


		Fiter.StartTime = this._startTime;
		Fiter.EndTime = this._endTime;
		Fiter.ThreatName = _threatName.Trim();

		Response.Write(Fiter.HostName);

		if (!IsPostBack)
		{
			// The first visit starts at page 1, and later requests keep NowPage from view state.
			NowPage = 1;
			BindThreatsDetail();
		}
	}

	private void BindThreatsDetail()
	{
		try
		{
			string threatName = Fiter.ThreatName;

			// URL decoding turns '+' into spaces, so the plus signs are put back before the id is
			// sent. This count sets the page total before any row is fetched.
			_totalRecords = WebServiceHelper.GetThreatOnMachineCount(Request.QueryString["cid"].Replace(" ", "+"), Fiter, true);

			// Example: 45 records at 20 per page give ceiling(2.25) = 3 pages, and zero records
			// give 0 pages.
			TotalPage = LastPage = (int)Math.Ceiling((double)_totalRecords / (double)_pageRows);
			lb_totalPage.Text = "Total Pages: " + TotalPage;

			ThreatName.Text = string.Format("( {0} )", HttpUtility.HtmlEncode(threatName));
			FilterBox.Text = Fiter.HostName;

			indexBox.Text = NowPage.ToString();
			// The buttons are disabled only when there is exactly one page, so with zero pages
			// they stay enabled and the handlers clamp NowPage.
			bool pEnable = (TotalPage == 1) ? false : true;
			this.HomeBtn.Enabled = this.PreviousBtn.Enabled = this.NextBtn.Enabled = this.LastBtn.Enabled = pEnable;

			int begin, end;
			// Example: 45 records on page 3 give begin 41 and end 60, which is clamped to 45. With
			// 20 or fewer records the range is always 1 to the total.
			if (_totalRecords > _pageRows)
			{
				begin = (NowPage - 1) * _pageRows + 1;
				if (begin < 1) begin = 1;

				end = begin + _pageRows - 1;
				if (end > _totalRecords) end = _totalRecords;
			}
			else
			{
				begin = 1;
				end = _totalRecords;
			}
			lb_ListInfo.Text = string.Format("Total Records: {0}, {1}-{2} listed", _totalRecords, begin, end);
			// With no records the range text would read "1-0", so it is replaced by "0 listed".
			if (_totalRecords == 0)
				lb_ListInfo.Text = string.Format("Total Records: {0}, {1} listed", _totalRecords, _totalRecords);

			List<ThreatOnMachineStatisticsInfo> list = WebServiceHelper.GetThreatOnMachineStatistics(Request.QueryString["cid"].Replace(" ", "+"), Fiter, NowPage, _pageRows, true);
			DataList4.DataSource = list;
			DataList4.DataBind();

		}
		catch (System.Web.Services.Protocols.SoapException se)
		{
			// Error number 1005 gets a fixed connection message. Other faults that carry detail
			// show the detail's message, and faults without detail show the exception text.
			// Response.End stops the page after the report is written.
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


	protected void FilterBox_TextChanged(object sender, EventArgs e)
	{
		// Changing the filter always restarts at page 1.
		Fiter.HostName = this.hdBox.Value.Trim();
		NowPage = 1;
		BindThreatsDetail();
	}
	protected void indexBox_TextChanged(object sender, EventArgs e)
	{
		if (e == null) return;
		int num = 1;
		try
		{
			// A value that does not parse leaves num at 0, which the clamps below raise to 1.
			int.TryParse(hfBox.Value.Trim(), out num);
			NowPage = num;
		}
		catch (Exception exp)
		{
			Response.Clear();
			Response.Write(AppHelper.OutputReport(exp.Message));
			Response.End();
		}
		// The upper clamp runs first, so with TotalPage 0 the lower clamp still leaves page 1.
		if (NowPage > TotalPage) NowPage = TotalPage;
		if (NowPage < 1) NowPage = 1;
		Fiter.HostName = this.hdBox.Value.Trim();
		BindThreatsDetail();
	}
	protected void searchButton_Click(object sender, ImageClickEventArgs e)
	{
		NowPage = 1;
		Fiter.HostName = this.hdBox.Value.Trim();
		BindThreatsDetail();
	}
	protected void HomeBtn_Click(object sender, EventArgs e)
	{
		NowPage = 1;
		indexBox.Text = NowPage.ToString();
		Fiter.HostName = this.hdBox.Value.Trim();
		BindThreatsDetail();
	}
	protected void PreviousBtn_Click(object sender, EventArgs e)
	{
		NowPage--;
		if (NowPage < 1) NowPage = 1;
		Fiter.HostName = this.hdBox.Value.Trim();
		indexBox.Text = NowPage.ToString();
		BindThreatsDetail();
	}
	protected void NextBtn_Click(object sender, EventArgs e)
	{
		NowPage++;
		if (NowPage > TotalPage) NowPage = TotalPage;
		if (NowPage < 1) NowPage = 1;
		Fiter.HostName = this.hdBox.Value.Trim();
		indexBox.Text = NowPage.ToString();
		BindThreatsDetail();
	}
	protected void LastBtn_Click(object sender, EventArgs e)
	{
		NowPage = TotalPage;
		if (NowPage < 1) NowPage = 1;
		Fiter.HostName = this.hdBox.Value.Trim();
		indexBox.Text = NowPage.ToString();
		BindThreatsDetail();
	}


	/// <summary>
	/// Kept in view state so paging survives postbacks; Convert.ToInt32 of a missing entry gives 0.
	/// </summary>
	public int NowPage
	{
		get
		{
			return Convert.ToInt32(ViewState["NowPage"]);
		}
		set { ViewState["NowPage"] = value; }
	}
	public int LastPage
	{
		get
		{
			return Convert.ToInt32(ViewState["LastPage"]);
		}
		set { ViewState["LastPage"] = value; }
	}
	public int TotalPage
	{
		get
		{
			return Convert.ToInt32(ViewState["TotalPage"]);
		}
		set { ViewState["TotalPage"] = value; }
	}
	protected void Search_Click(object sender, EventArgs e)
	{
		NowPage = 1;
		Fiter.HostName = this.hdBox.Value.Trim();
		BindThreatsDetail();
	}

	/// <summary>
	/// Shortens a name longer than fixedlength to its first and last fixedlength/2 characters
	/// joined by "...". Example: a 20-character name with fixedlength 15 keeps 7 + 7 characters
	/// plus the dots, 17 in all.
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
}
