public partial class reports_SummaryReport
{
    protected global::System.Web.UI.WebControls.Label Label8;
    protected global::System.Web.UI.HtmlControls.HtmlTable tab1;
    protected global::System.Web.UI.HtmlControls.HtmlTable tab2;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.Label labelServer;
    protected global::System.Web.UI.WebControls.Label Label3;
    protected global::System.Web.UI.WebControls.Label labelClientNumber;
    protected global::System.Web.UI.WebControls.Label Label4;
    protected global::System.Web.UI.WebControls.Label label_Total;
    protected global::System.Web.UI.WebControls.Label Label5;
    protected global::System.Web.UI.WebControls.Label labelClientLastUpdate;
    protected global::System.Web.UI.WebControls.Label Label6;
    protected global::System.Web.UI.WebControls.Label label_Criticalt;
    protected global::System.Web.UI.WebControls.Label Label7;
    protected global::System.Web.UI.WebControls.Label labelCommandCompleted;
    protected global::System.Web.UI.DataVisualization.Charting.Chart OnlineIn24HoursChart;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart3;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl test1;
    protected global::System.Web.UI.DataVisualization.Charting.Chart computersLastSignaturesChart;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl test2;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart4;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart1;
    protected global::System.Web.UI.DataVisualization.Charting.Chart Chart2;
}
