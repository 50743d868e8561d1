/*
 * Checks that ServerSystemReport shows the latest status at or before the end date. The three
 * statuses fall on 12/1, 12/10 at 23:00 and 12/11, so an end date of 12/10 reaches the 23:00
 * status but not the next day's.
 */
using Xunit;

[Collection("Site")]
public class ServerSystemReportTests
{
    private readonly Site site;

    public ServerSystemReportTests(Site site)
    {
        this.site = site;
        // The middle status sets databaseDisk to 0, and ServerStatus derives its free space as
        // half, which is also 0.
        site.Write(Site.ServerStatus("2026-12-01T00:00:00"), Site.ServerStatus("2026-12-10T23:00:00", cpu: 50, databaseDisk: 0),
            Site.ServerStatus("2026-12-11T00:00:00", cpu: 99));
    }

    [Fact]
    public void ShowsTheLatestStatusAtOrBeforeTheEndDate()
    {
        string html = site.Open("ServerSystemReport.aspx", "endtime=12/10/2026");
        Assert.Equal("50%", Site.Text(html, "labelCpuUsage"));
        Assert.Equal("8192 MB", Site.Text(html, "labelPhysicalMemory"));
        Assert.Equal("400 MB", Site.Text(html, "labelSystemDiskFreeSpace"));
        // A database disk size of 0 is shown as N/A.
        Assert.Equal("N/A", Site.Text(html, "labelDatabaseDiskSpace"));
        Assert.Equal("Windows Server 2019", Site.Text(html, "labelOS"));
    }

    [Fact]
    public void ShowsBlankValuesWhenNoStatusIsThatOld()
    {
        string html = site.Open("ServerSystemReport.aspx", "endtime=11/30/2026");
        // No status lies before 11/30, so each label holds a single space.
        Assert.Equal(" ", Site.Text(html, "labelCpuUsage"));
        Assert.Equal(" ", Site.Text(html, "labelOS"));
    }
}
