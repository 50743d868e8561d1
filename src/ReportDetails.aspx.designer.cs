public partial class reports_ReportDetails
{
	protected global::System.Web.UI.HtmlControls.HtmlForm form1;

	protected global::System.Web.UI.ScriptManager ScriptManager1;

	protected global::System.Web.UI.WebControls.Label ReportTitle;

	protected global::System.Web.UI.WebControls.Label ThreatName;

	protected global::System.Web.UI.UpdatePanel UpdatePanel1;

	protected global::System.Web.UI.WebControls.Label FilterLabel;

	protected global::System.Web.UI.WebControls.TextBox FilterBox;

	protected global::System.Web.UI.WebControls.HiddenField hdBox;

	protected global::System.Web.UI.WebControls.ImageButton searchButton;

	protected global::System.Web.UI.WebControls.LinkButton Search;

	protected global::System.Web.UI.WebControls.DataList DataList4;

	protected global::System.Web.UI.WebControls.Button HomeBtn;

	protected global::System.Web.UI.WebControls.Button PreviousBtn;

	protected global::System.Web.UI.WebControls.Label Label2;

	protected global::System.Web.UI.WebControls.TextBox indexBox;

	protected global::System.Web.UI.WebControls.Label lb_totalPage;

	protected global::System.Web.UI.WebControls.Button NextBtn;

	protected global::System.Web.UI.WebControls.Button LastBtn;

	protected global::System.Web.UI.WebControls.Label lb_ListInfo;

	protected global::System.Web.UI.WebControls.HiddenField hfBox;
}
