public partial class reports_SignatureAndPolicyDeploymentReport
{
	protected global::System.Web.UI.WebControls.Label Label4;

	protected global::System.Web.UI.DataVisualization.Charting.Chart Chart2;

	protected global::System.Web.UI.WebControls.DataList DataList3;

	protected global::System.Web.UI.DataVisualization.Charting.Chart Chart3;

	protected global::System.Web.UI.WebControls.DataList DataList2;

	protected global::System.Web.UI.HtmlControls.HtmlGenericControl MBAMDiv;

	protected global::System.Web.UI.DataVisualization.Charting.Chart Chart_PMStatus;

	protected global::System.Web.UI.WebControls.DataList DataList_PMStatus;

	protected global::System.Web.UI.HtmlControls.HtmlGenericControl MBAEDiv;

	protected global::System.Web.UI.DataVisualization.Charting.Chart Chart1;

	protected global::System.Web.UI.WebControls.DataList DataList1;

	protected global::System.Web.UI.DataVisualization.Charting.Chart Chart_groupclients;

	protected global::System.Web.UI.WebControls.DataList DataList_groupclients;
}
