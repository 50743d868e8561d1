public partial class reports_TopRiskReport
{
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl top10threats;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart1;
    protected global::System.Web.UI.WebControls.DataList DataList2;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl top10exploit;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart4;
    protected global::System.Web.UI.WebControls.DataList DataList4;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl top10clinetsthreats;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart2;
    protected global::System.Web.UI.WebControls.DataList DataList1;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl top10clinetsexploits;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart5;
    protected global::System.Web.UI.WebControls.DataList DataList5;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl top10usersthreats;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart3;
    protected global::System.Web.UI.WebControls.DataList DataList3;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl top10usersexploits;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart6;
    protected global::System.Web.UI.WebControls.DataList DataList6;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl top10applications;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart7;
    protected global::System.Web.UI.WebControls.DataList DataList7;
    protected global::System.Web.UI.WebControls.Panel panel1;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden sttime;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden entime;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden cid;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden un;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden up;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden reportAddress;
}
