public partial class ReportMasterPage
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;

    protected global::System.Web.UI.WebControls.ContentPlaceHolder ReportTitle;

    protected global::System.Web.UI.WebControls.Image description;

    protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentDescription;

    protected global::System.Web.UI.WebControls.ContentPlaceHolder ContentReportView;
}
