public partial class reports_ServerSystemReport
{
    protected global::System.Web.UI.WebControls.Label Label1;

    protected global::System.Web.UI.HtmlControls.HtmlTable mytable;

    protected global::System.Web.UI.WebControls.Label Label2;

    protected global::System.Web.UI.WebControls.Label labelCpuUsage;

    protected global::System.Web.UI.WebControls.Label Label3;

    protected global::System.Web.UI.WebControls.Label labelPhysicalMemory;

    protected global::System.Web.UI.WebControls.Label Label4;

    protected global::System.Web.UI.WebControls.Label labelMemoryUsage;

    protected global::System.Web.UI.WebControls.ObjectDataSource ObjectDataSource1;

    protected global::System.Web.UI.WebControls.Label Label5;

    protected global::System.Web.UI.WebControls.Label labelSystemDiskSpace;

    protected global::System.Web.UI.WebControls.Label Label6;

    protected global::System.Web.UI.WebControls.Label labelSystemDiskFreeSpace;

    protected global::System.Web.UI.WebControls.Label Label7;

    protected global::System.Web.UI.WebControls.Label labelDatabaseDiskSpace;

    protected global::System.Web.UI.WebControls.Label Label8;

    protected global::System.Web.UI.WebControls.Label labelDatabaseDiskFreeSpace;

    protected global::System.Web.UI.WebControls.Label Label9;

    protected global::System.Web.UI.WebControls.Label labelOS;

    protected global::System.Web.UI.WebControls.Label Label10;

    protected global::System.Web.UI.WebControls.Label labelServicePack;
}
