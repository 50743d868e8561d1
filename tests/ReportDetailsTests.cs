/*
 * Follows the console's path from the Top risk report to the details page. A browser session opens
 * TopRiskReport through a console link and reads the hidden inputs it carries. It builds the
 * ReportDetails address from them, then reads and posts back the details page in that same
 * session. The constructor writes 25 clients, each with one Trojan.X detection on 12/2, plus a
 * second Trojan.X for HOST-01 and an exploit for HOST-02.
 */
using System;
using System.Linq;
using Xunit;

[Collection("Site")]
public class ReportDetailsTests
{
    private readonly Site site;

    public ReportDetailsTests(Site site)
    {
        this.site = site;
        site.Write(Enumerable.Range(1, 25).Select(i => Site.Client("HOST-" + i.ToString("00"))),
            Enumerable.Range(1, 25).Select(i => Site.Detection("2026-12-02T10:00:00", "HOST-" + i.ToString("00"), "Trojan.X")),
            Site.Detection("2026-12-03T10:00:00", "HOST-01", "Trojan.X"), Site.Detection("2026-12-04T10:00:00", "HOST-02", "Exploit.Z", true));
    }

    /// <summary>
    /// Opens the Top risk report and gives the address that its row of the threat opens.
    /// </summary>
    private string DetailsFromTopRisk(Browser console, string threatName, string source)
    {
        // The caller's Browser is used here and again for the details page, so both requests share
        // the session the link opens.
        string report = console.Get(site.Link("TopRiskReport.aspx", "starttime=12/1/2026&endtime=12/10/2026&showMbam=true&showMbae=true"));
        // The openDetails call confirms the report has a row for this threat and source before the
        // address is built from them.
        Assert.Contains("openDetails(\"" + threatName + "\", \"" + source + "\")", report);
        // Site.Value HTML-decodes the input values, and each one is then URL-escaped; the source
        // is appended as it stands.
        return Site.Value(report, "reportAddress") + "ReportDetails.aspx?cid=" + Uri.EscapeDataString(Site.Value(report, "cid"))
            + "&threatname=" + Uri.EscapeDataString(threatName) + "&starttime=" + Uri.EscapeDataString(Site.Value(report, "sttime"))
            + "&endtime=" + Uri.EscapeDataString(Site.Value(report, "entime")) + "&Source=" + source;
    }

    [Fact]
    public void PagesAndFiltersTheMachinesThatMetTheThreat()
    {
        Browser console = new Browser();
        string link = DetailsFromTopRisk(console, "Trojan.X", "");
        string html = console.Get(link);
        Assert.Equal("Threat Statistics Report", Site.Text(html, "ReportTitle"));
        // 25 machines at 20 per page give 2 pages.
        Assert.Equal("Total Pages: 2", Site.Text(html, "lb_totalPage"));
        Assert.Equal("Total Records: 25, 1-20 listed", Site.Text(html, "lb_ListInfo"));
        string[] machines = Site.Rows(html, "DataList4");
        Assert.Equal(20, machines.Length);
        // HOST-01 met the threat twice and is listed first, with its latest time, 12/3 10 AM.
        Assert.Equal("HOST-01|2|12/3/2026 10:00:00 AM", machines[0]);

        // PostBack resends the page's hidden and text inputs with NextBtn set, so the server moves
        // to page two, records 21 to 25.
        string next = console.PostBack(link, html, "NextBtn", "Next");
        Assert.Equal("Total Records: 25, 21-25 listed", Site.Text(next, "lb_ListInfo"));
        Assert.Equal("HOST-21|1|12/2/2026 10:00:00 AM", Site.Rows(next, "DataList4")[0]);
        // An image button posts its click as searchButton.x and .y. The text "HOST-1" matches
        // HOST-10 to HOST-19, ten machines, but not HOST-01.
        Assert.Equal(10, Site.Rows(console.PostBack(link, next, "hdBox", "HOST-1", "searchButton.x", "1", "searchButton.y", "1"), "DataList4").Length);

        // Posting with __EVENTTARGET set to FilterBox filters from the first page and gives the
        // same ten machines.
        string filtered = console.PostBack(link, html, "FilterBox", "HOST-1", "hdBox", "HOST-1", "__EVENTTARGET", "FilterBox");
        Assert.Equal("Total Records: 10, 1-10 listed", Site.Text(filtered, "lb_ListInfo"));
        Assert.Equal(10, Site.Rows(filtered, "DataList4").Length);
    }

    [Fact]
    public void TitlesExploitsAndCountsNoMachine()
    {
        Browser console = new Browser();
        // Source MBAE gives the exploit title; only HOST-02 met Exploit.Z, so there is one record.
        string exploit = console.Get(DetailsFromTopRisk(console, "Exploit.Z", "MBAE"));
        Assert.Equal("Exploit Statistics Report", Site.Text(exploit, "ReportTitle"));
        Assert.Equal("Total Records: 1, 1-1 listed", Site.Text(exploit, "lb_ListInfo"));

        // Replacing the threat name in the built address asks for a threat no machine met: there
        // are zero records and no list is rendered.
        string none = console.Get(DetailsFromTopRisk(console, "Trojan.X", "").Replace("Trojan.X", "Unknown.Threat"));
        Assert.Equal("Total Records: 0, 0 listed", Site.Text(none, "lb_ListInfo"));
        Assert.Null(Site.Rows(none, "DataList4"));
    }
}
