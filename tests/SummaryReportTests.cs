/*
 * Checks the summary report's overall figures and charts. The shared data has a "Bad" server
 * status, three clients with two online times and one scan command over three targets. It also has
 * four threat detections and one exploit. The figures change with the showMbam and showMbae flags,
 * with the group, with the end date, and with the data file going missing or unreadable.
 */
using System.IO;
using System.Linq;
using Xunit;

[Collection("Site")]
public class SummaryReportTests
{
    private const string Range = "starttime=12/1/2026&endtime=12/10/2026";
    private readonly Site site;

    public SummaryReportTests(Site site)
    {
        this.site = site;
        // HOST-C has no Mbam and an unfinished target. HOST-A has three threats and the only
        // exploit, and HOST-B has one threat.
        site.Write(Site.ServerStatus("2026-12-01T00:00:00", "Bad"),
            Site.Client("HOST-A", version: "v2", online: "2026-12-10T23:30:00"),
            Site.Client("HOST-B", group: Site.Sales, version: "v1", online: "2026-12-10T21:00:00"),
            Site.Client("HOST-C", mbam: false),
            Site.Command(1, "QuickScan", "2026-12-02T00:00:00", Site.Target("HOST-A", "2026-12-02T01:00:00"), Site.Target("HOST-B", "2026-12-03T00:00:00"), Site.Target("HOST-C")),
            Site.Detection("2026-12-02T10:00:00", "HOST-A", "Trojan.X"), Site.Detection("2026-12-03T10:00:00", "HOST-A", "Trojan.X"),
            Site.Detection("2026-12-04T10:00:00", "HOST-A", "Worm.Y"), Site.Detection("2026-12-05T10:00:00", "HOST-B", "Worm.Y"),
            Site.Detection("2026-12-05T11:00:00", "HOST-A", "Exploit.Z", true));
    }

    [Fact]
    public void ShowsTheOverallFiguresAndTopClientsOfBothProducts()
    {
        string html = site.Open("SummaryReport.aspx", Range + "&showMbam=true&showMbae=true");
        // A "Bad" status is shown as "Under Stress".
        Assert.Equal("Under Stress", Site.Text(html, "labelServer"));
        Assert.Equal("1", Site.Text(html, "labelClientNumber"));
        // label_Total counts all three clients, Mbam or not.
        Assert.Equal("3", Site.Text(html, "label_Total"));
        // Of the two Mbam clients, HOST-A's v2 counts as up to date and HOST-B's v1 does not: 50%
        // with 1 left.
        Assert.Equal("50% (1 left)", Site.Text(html, "labelClientLastUpdate"));
        // With both products shown, 4 threats + 1 exploit = 5.
        Assert.Equal("5", Site.Text(html, "label_Criticalt"));
        // Two of the three command targets finished: 66.67% with 1 left.
        Assert.Equal("66.67% (1 left)", Site.Text(html, "labelCommandCompleted"));
        string[] clients = Site.Chart(html, "Chart1");
        Assert.Equal("Top 10 Clients with most Threats", clients[0]);
        // clients[1] is the chart's second title line. HOST-A has 3 of 4 threats (75%) and HOST-B
        // has 1 (25%); the exploit is not counted here.
        Assert.Equal(new[] { "HOST-A|3|75%", "HOST-B|1|25%" }, new[] { clients[2], clients[3] });
        string[] exploitClients = Site.Chart(html, "Chart2");
        Assert.Equal("Top 10 Clients with most Exploits", exploitClients[0]);
        Assert.Equal("HOST-A|1|100%", exploitClients[2]);
        Assert.Contains("display:none", Site.Tag(html, "test1"));
    }

    [Fact]
    public void EachProductChoiceShowsItsOwnCharts()
    {
        string mbam = site.Open("SummaryReport.aspx", Range + "&showMbam=true&showMbae=false");
        Assert.Equal("4", Site.Text(mbam, "label_Criticalt"));
        // Index 1 is the second title line. Trojan.X and Worm.Y each have 2 of 4 detections, 50%
        // each.
        Assert.Equal(new[] { "Top 10 Threats", "Trojan.X|2|50%", "Worm.Y|2|50%" }, Site.Chart(mbam, "Chart1").Where((row, i) => i != 1));
        Assert.Contains("Up-to-date: 1|50|50%", Site.Chart(mbam, "computersLastSignaturesChart"));

        string mbae = site.Open("SummaryReport.aspx", Range + "&showMbam=false&showMbae=true");
        // Only the exploit is counted when showMbam is false.
        Assert.Equal("1", Site.Text(mbae, "label_Criticalt"));
        Assert.Equal(new[] { "Top 10 Exploits", "Exploit.Z|1|100%" }, Site.Chart(mbae, "Chart1").Where((row, i) => i != 1));
        Assert.Equal("Daily Exploit Detections", Site.Chart(mbae, "Chart3")[0]);

        // With neither flag given, the charts of both products are hidden.
        string neither = site.Open("SummaryReport.aspx", Range);
        Assert.Contains("display:none", Site.Tag(neither, "Chart1"));
        Assert.Contains("display:none", Site.Tag(neither, "Chart3"));
    }

    [Fact]
    public void NoServerStatusAtTheEndDateLeavesTheFiguresBlank()
    {
        // No status exists up to 11/30, and the totals and client counts go blank as well as the
        // server label.
        string html = site.Open("SummaryReport.aspx", "starttime=11/1/2026&endtime=11/30/2026&showMbam=true&showMbae=true");
        Assert.Equal(" ", Site.Text(html, "labelServer"));
        Assert.Equal(" ", Site.Text(html, "label_Total"));
        Assert.Equal(" ", Site.Text(html, "label_Criticalt"));
    }

    [Fact]
    public void AnEmptyGroupShowsEmptyCharts()
    {
        // The gid names no group written to the data file, so no client falls in it.
        string html = site.Open("SummaryReport.aspx", Range + "&showMbam=true&showMbae=true&gid=00000000-0000-0000-0000-000000000000");
        // Chart1 and Chart3 keep their two title lines with no rows, while the online chart keeps
        // one title.
        Assert.Equal(2, Site.Chart(html, "Chart1").Length);
        Assert.Equal(2, Site.Chart(html, "Chart3").Length);
        Assert.Single(Site.Chart(html, "OnlineIn24HoursChart"));
    }

    [Fact]
    public void AServerFaultReplacesTheReport()
    {
        // The link and Browser are reused, so every request after the file changes runs in the
        // same session.
        string link = site.Link("SummaryReport.aspx", Range + "&showMbam=true");
        Browser console = new Browser();
        Assert.Equal("3", Site.Text(console.Get(link), "label_Total"));
        // With the data file missing, the page shows its connection message.
        File.Delete(site.DataFile);
        Assert.Contains("Report is unable to connect to Management Server. It might be caused by network problem", console.Get(link));
        // A truncated document makes the XML parse fail, and the page shows that error instead of
        // the report.
        File.WriteAllText(site.DataFile, "<Console>");
        string unreadable = console.Get(link);
        Assert.Contains("unexpected end of file", unreadable.ToLowerInvariant());
        Assert.DoesNotContain("label_Total", unreadable);
    }
}
