/*
 * Checks the client scan report over 12/1 to 12/10/2026. One chart counts command targets in
 * progress against completed ones, and one grid lists every unfinished target. Each test writes
 * its own data, relying on Site.Write replacing the whole data file.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[Collection("Site")]
public class ClientScanReportTests
{
    private const string Range = "starttime=12/1/2026&endtime=12/10/2026";
    private readonly Site site;

    public ClientScanReportTests(Site site)
    {
        this.site = site;
    }

    [Fact]
    public void ChartsCommandsInProgressAndListsTheUnfinishedClients()
    {
        // Command 4 is issued before the range, so it appears in neither the chart nor the grid.
        // HOST-A's target in command 2 finishes on 12/11, after the end date, so it counts as
        // still in progress.
        site.Write(Site.Client("HOST-A"), Site.Client("HOST-B"), Site.Client("HOST-C", group: Site.Sales),
            Site.Command(1, "QuickScan", "2026-12-02T00:00:00", Site.Target("HOST-A", "2026-12-02T01:00:00"), Site.Target("HOST-B")),
            Site.Command(2, "FullScan", "2026-12-03T00:00:00", Site.Target("HOST-A", "2026-12-11T00:00:00"), Site.Target("HOST-C")),
            Site.Command(3, "UpdateDatabase", "2026-12-04T00:00:00", Site.Target("HOST-B")),
            Site.Command(4, "FlashScan", "2026-11-20T00:00:00", Site.Target("HOST-B")));
        // Range supplies both starttime and endtime; Link adds the session, user and group
        // defaults.
        string html = site.Open("ClientScanReport.aspx", Range);
        // Skip(2) drops the chart's two title lines. In range there are five targets: B1, A2, C2
        // and B3 are unfinished and A1 is done, giving 4 of 5 = 80% and 1 of 5 = 20%.
        Assert.Equal(new[] { "Scan command in progress: 4|4|80%", "Completed: 1|1|20%" }, Site.Chart(html, "computersLastSignaturesChart").Skip(2));
        // One row per unfinished target, in command order. HOST-C shows its Sales group name, and
        // the command types are spelled with spaces.
        Assert.Equal(new[]
        {
            "1|HOST-B|192.0.2.1|All Clients|12/2/2026 12:00:00 AM|Quick Scan",
            "2|HOST-A|192.0.2.1|All Clients|12/3/2026 12:00:00 AM|Full Scan",
            "2|HOST-C|192.0.2.1|Sales|12/3/2026 12:00:00 AM|Full Scan",
            "3|HOST-B|192.0.2.1|All Clients|12/4/2026 12:00:00 AM|Update Database"
        }, Site.Rows(html, "TopTenThreatsGridView0"));
        // Pairs each grid row's first cell, the command id, with its optional background colour.
        // Both rows of command 2 are MintCream, while the rows of commands 1 and 3 have no colour.
        Assert.Equal(new[] { "1:", "2:MintCream", "2:MintCream", "3:" },
            Regex.Matches(html, "<tr(?: style=\"background-color:(\\w+);\")?>\\s*<td>(\\d+)</td>").Cast<Match>().Select(row => row.Groups[2].Value + ":" + row.Groups[1].Value));
    }

    [Fact]
    public void NoCommandLeavesTheChartEmpty()
    {
        site.Write(Site.Client("HOST-A"));
        string html = site.Open("ClientScanReport.aspx", Range);
        // With no command the chart still renders, but only its two title lines.
        Assert.Equal(2, Site.Chart(html, "computersLastSignaturesChart").Length);
    }
}
