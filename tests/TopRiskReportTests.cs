/*
 * Checks the top-risk report page against a small data set written through the shared Site
 * fixture. The constructor seeds three clients, four threat detections and four exploit
 * detections. Each test then opens TopRiskReport.aspx for one date range and reads rows, chart
 * points, field values or section tags from the returned HTML.
 */
using Xunit;

[Collection("Site")]
public class TopRiskReportTests
{
    /// <summary>
    /// Covers 12/1 to 12/10, so the exploit detection dated 11/30 is outside the range and must not
    /// be counted.
    /// </summary>
    private const string Range = "starttime=12/1/2026&endtime=12/10/2026";
    private readonly Site site;

    public TopRiskReportTests(Site site)
    {
        this.site = site;
        // xUnit builds this class for each test, so this seed write runs before every test.
        site.Write(Site.Client("HOST-A"), Site.Client("HOST-B"), Site.Client("HOST-C"),
            Site.Detection("2026-12-02T10:00:00", "HOST-A", "Trojan.X", user: "alice"), Site.Detection("2026-12-03T10:00:00", "HOST-A", "Trojan.X", user: "alice"),
            Site.Detection("2026-12-04T10:00:00", "HOST-B", "Trojan.X", user: ""), Site.Detection("2026-12-05T10:00:00", "HOST-C", "Worm.Y", user: "(null)"),
            Site.Detection("2026-12-02T11:00:00", "HOST-A", "Exploit.Z", true, application: "Acrobat"),
            Site.Detection("2026-12-03T11:00:00", "HOST-A", "Exploit.Z", true, application: "Acrobat"),
            Site.Detection("2026-12-04T11:00:00", "HOST-C", "Exploit.W", true, application: ""),
            Site.Detection("2026-11-30T11:00:00", "HOST-C", "Exploit.W", true, application: "Outside"));
    }

    [Fact]
    public void RanksThreatsClientsUsersAndApplications()
    {
        string html = site.Open("TopRiskReport.aspx", Range + "&showMbam=true&showMbae=true");
        Assert.Equal(new[] { "Trojan.X|3", "Worm.Y|1" }, Site.Rows(html, "DataList2"));
        // Percentages are shares of the four in-range threat detections: Trojan.X has 3 of 4
        // (75%), and HOST-A below has 2 of 4 (50%).
        Assert.Contains("Trojan.X|3|75%", Site.Chart(html, "Chart1"));
        Assert.Equal(new[] { "HOST-A|2", "HOST-B|1", "HOST-C|1" }, Site.Rows(html, "DataList1"));
        Assert.Contains("HOST-A|2|50%", Site.Chart(html, "Chart2"));
        // The empty user and the "(null)" user both show as "< None >", each still paired with its
        // own client.
        Assert.Equal(new[] { "alice|HOST-A|2", "< None >|HOST-C|1", "< None >|HOST-B|1" }, Site.Rows(html, "DataList3"));
        Assert.Equal(new[] { "Exploit.Z|2", "Exploit.W|1" }, Site.Rows(html, "DataList4"));
        Assert.Equal(new[] { "HOST-A|2", "HOST-C|1" }, Site.Rows(html, "DataList5"));
        // Three exploit detections are in range, so the empty application's single detection is 1
        // of 3, shown as 33.33%.
        Assert.Equal(new[] { "Acrobat|2", "< None >|1" }, Site.Rows(html, "DataList7"));
        Assert.Contains("< None >|1|33.33%", Site.Chart(html, "Chart7"));
    }

    [Fact]
    public void ThreatAndExploitRowsLeadToTheirDetails()
    {
        string html = site.Open("TopRiskReport.aspx", Range + "&showMbam=true&showMbae=true");
        Assert.Contains("openDetails(\"Trojan.X\", \"\")", html);
        // Exploit rows pass "MBAE" as the second argument, while threat rows pass an empty string.
        Assert.Contains("openDetails(\"Exploit.Z\", \"MBAE\")", html);
        Assert.Equal("12/1/2026", Site.Value(html, "sttime"));
        Assert.Equal("12/10/2026", Site.Value(html, "entime"));
        Assert.Equal(site.Url(""), Site.Value(html, "reportAddress"));
        Assert.DoesNotContain("value=\"secret\"", html);
    }

    [Fact]
    public void HidesTheSectionsOfAProductNotShown()
    {
        string threats = site.Open("TopRiskReport.aspx", Range + "&showMbam=true&showMbae=false");
        // Sections of the product not shown must carry display:none, and the shown product's
        // sections must not.
        foreach (string section in new[] { "top10exploit", "top10clinetsexploits", "top10usersexploits", "top10applications" })
            Assert.Contains("display:none", Site.Tag(threats, section));
        foreach (string section in new[] { "top10threats", "top10clinetsthreats", "top10usersthreats" })
            Assert.DoesNotContain("display:none", Site.Tag(threats, section));

        string exploits = site.Open("TopRiskReport.aspx", Range + "&showMbam=false&showMbae=true");
        foreach (string section in new[] { "top10threats", "top10clinetsthreats", "top10usersthreats" })
            Assert.Contains("display:none", Site.Tag(exploits, section));
        Assert.DoesNotContain("display:none", Site.Tag(exploits, "top10exploit"));
    }
}
