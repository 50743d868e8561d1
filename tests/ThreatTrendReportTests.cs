/*
 * Checks the threat trend report. It lists threat and exploit detections per seven-day week (rows
 * run Sunday to Saturday in the output) and per day over the range. Each product's sections are
 * shown or hidden by its flag, and each list without detections is hidden.
 */
using Xunit;

[Collection("Site")]
public class ThreatTrendReportTests
{
    private const string Range = "starttime=11/16/2026&endtime=12/9/2026";
    private readonly Site site;

    public ThreatTrendReportTests(Site site)
    {
        this.site = site;
    }

    [Fact]
    public void ListsEveryWeekAndDayOfTheRange()
    {
        // Threats fall on 11/17, 11/18, 11/25 and 12/8, and exploits on 11/24 and 12/9.
        site.Write(Site.Client("HOST-A"),
            Site.Detection("2026-11-17T10:00:00", "HOST-A", "Trojan.X"), Site.Detection("2026-11-18T10:00:00", "HOST-A", "Trojan.X"),
            Site.Detection("2026-11-25T10:00:00", "HOST-A", "Trojan.X"), Site.Detection("2026-12-08T10:00:00", "HOST-A", "Trojan.X"),
            Site.Detection("2026-11-24T10:00:00", "HOST-A", "Exploit.Z", true), Site.Detection("2026-12-09T10:00:00", "HOST-A", "Exploit.Z", true));
        string html = site.Open("ThreatTrendReport.aspx", Range + "&showMbam=true&showMbae=true");
        // The first threat week runs back to 11/15, before the 11/16 start, and the last is cut at
        // 12/9. Counts are 2, 1, 0 and 1, and the empty third week is still listed.
        Assert.Equal(new[] { "1 (11/15/2026 - 11/21/2026)|2", "2 (11/22/2026 - 11/28/2026)|1", "3 (11/29/2026 - 12/5/2026)|0", "4 (12/6/2026 - 12/9/2026)|1" },
            Site.Rows(html, "DataList1"));
        // The exploit list begins with the week of the 11/24 exploit, not the week of the range
        // start, so it has three weeks.
        Assert.Equal(new[] { "1 (11/22/2026 - 11/28/2026)|1", "2 (11/29/2026 - 12/5/2026)|0", "3 (12/6/2026 - 12/9/2026)|1" },
            Site.Rows(html, "DataList2"));
        string[] days = Site.Rows(html, "DataList3");
        // The range 11/16 to 12/9 has 15 November days and 9 December days, 24 rows, with days
        // without detections shown as 0.
        Assert.Equal(24, days.Length);
        Assert.Equal(new[] { "11/16/2026|0", "11/17/2026|1" }, new[] { days[0], days[1] });
        // The daily exploit list has the same 24 days; the 12/9 exploit is in the last one.
        Assert.Equal("12/9/2026|1", Site.Rows(html, "DataList4")[23]);
    }

    [Fact]
    public void KeepsTheOldestWeekAcrossAYearWithFiftyThreeSaturdays()
    {
        // The range crosses from 2022 into 2023, and 2022 has 53 Saturdays. The week of 12/4 must
        // still come first and the week of 1/8 must be sixth.
        site.Write(Site.Client("HOST-A", registered: "2022-01-01T00:00:00"),
            Site.Detection("2022-12-05T10:00:00", "HOST-A", "Trojan.X"), Site.Detection("2023-01-10T10:00:00", "HOST-A", "Trojan.X"),
            Site.Detection("2022-12-06T10:00:00", "HOST-A", "Exploit.Z", true), Site.Detection("2023-01-11T10:00:00", "HOST-A", "Exploit.Z", true));
        string html = site.Open("ThreatTrendReport.aspx", "starttime=12/4/2022&endtime=1/14/2023&showMbam=true&showMbae=true");
        foreach (string list in new[] { "DataList1", "DataList2" })
        {
            string[] weeks = Site.Rows(html, list);
            Assert.Equal(new[] { "1 (12/4/2022 - 12/10/2022)|1", "6 (1/8/2023 - 1/14/2023)|1" }, new[] { weeks[0], weeks[weeks.Length - 1] });
        }
    }

    [Fact]
    public void HidesTheSectionsOfAProductNotShownAndTheListsWithoutDetections()
    {
        site.Write(Site.Client("HOST-A"));
        string threats = site.Open("ThreatTrendReport.aspx", Range + "&showMbam=true&showMbae=false");
        // Only the threat sections stay visible when showMbae is false. The ids are matched as the
        // page spells them, dialyexploit included.
        Assert.DoesNotContain("display:none", Site.Tag(threats, "weeklythreat") + Site.Tag(threats, "dailythreat"));
        Assert.Contains("display:none", Site.Tag(threats, "weeklyexploit"));
        Assert.Contains("display:none", Site.Tag(threats, "dialyexploit"));
        // HOST-A has no detections, so none of these lists is rendered.
        Assert.Null(Site.Rows(threats, "DataList1"));
        Assert.Null(Site.Rows(threats, "DataList3"));
        Assert.Null(Site.Rows(threats, "DataList2"));

        string exploits = site.Open("ThreatTrendReport.aspx", Range + "&showMbam=false&showMbae=true");
        Assert.Contains("display:none", Site.Tag(exploits, "weeklythreat"));
        Assert.Contains("display:none", Site.Tag(exploits, "dailythreat"));
        Assert.DoesNotContain("display:none", Site.Tag(exploits, "weeklyexploit") + Site.Tag(exploits, "dialyexploit"));
    }
}
