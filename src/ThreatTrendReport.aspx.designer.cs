public partial class reports_ThreatTrendReport
{
    protected global::System.Web.UI.WebControls.Label Label1;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl weeklythreat;

    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart1;

    protected global::System.Web.UI.WebControls.DataList DataList1;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl weeklyexploit;

    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart3;

    protected global::System.Web.UI.WebControls.DataList DataList2;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dailythreat;

    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart2;

    protected global::System.Web.UI.WebControls.DataList DataList3;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl dialyexploit;

    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart4;

    protected global::System.Web.UI.WebControls.DataList DataList4;
}
