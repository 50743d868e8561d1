/*
 * Checks the client signature report. It counts clients flagged Mbam by database version twice: in
 * version order, with the first row bold, and by client count. Each list has a pie chart, where an
 * empty version is labelled "No database" and versions past the seventh are folded into one slice.
 */
using System.Linq;
using Xunit;

[Collection("Site")]
public class ClientSignatureReportTests
{
    private const string Page = "ClientSignatureReport.aspx";
    private readonly Site site;

    public ClientSignatureReportTests(Site site)
    {
        this.site = site;
    }

    [Fact]
    public void ListsClientsByVersionAndByNumber()
    {
        // HOST-G has no Mbam and is left out, leaving six clients: v2 is 3/6 = 50%, empty is 2/6 =
        // 33.33% and v3 is 1/6 = 16.67%.
        site.Write(Site.Client("HOST-A", version: "v3"), Site.Client("HOST-B", version: "v2"), Site.Client("HOST-C", version: "v2"),
            Site.Client("HOST-D", version: "v2"), Site.Client("HOST-E", version: ""), Site.Client("HOST-F", version: ""),
            Site.Client("HOST-G", version: "v4", mbam: false));
        string html = site.Open(Page, "endtime=12/10/2026");
        Assert.Equal(new[] { "v3|1", "v2|3", "|2" }, Site.Rows(html, "DataList1"));
        Assert.Equal(new[] { "v3|1|16.67%", "v2|3|50%", "No database|2|33.33%" }, Site.Chart(html, "Chart2").Skip(1));
        Assert.Equal(new[] { "v2|3", "|2", "v3|1" }, Site.Rows(html, "DataList2"));
        Assert.Equal(new[] { "v2|3|50%", "No database|2|33.33%", "v3|1|16.67%" }, Site.Chart(html, "Chart1").Skip(1));
        // ctl01 is the first item of DataList1 and ctl02 the second; only the first is bold.
        Assert.Matches("DataList1_ctl01_Label1\\w*\" style=\"font-weight:bold;\"", html);
        Assert.DoesNotMatch("DataList1_ctl02_Label1\\w*\" style=\"font-weight:bold;\"", html);
    }

    [Fact]
    public void FoldsVersionsPastTheSeventhIntoOthers()
    {
        // Ten clients hold nine versions, with v1 on two of them. Chart2 shows title plus v9 down
        // to v3 (seven slices) plus Others, nine lines in all. Others takes v2 and v1, 1 + 2 = 3
        // clients, and 3 of 10 is 30%.
        site.Write(Enumerable.Range(1, 9).Select(i => Site.Client("HOST-" + i, version: "v" + i)), Site.Client("HOST-X", version: "v1"));
        string[] slices = Site.Chart(site.Open(Page, "endtime=12/10/2026"), "Chart2");
        Assert.Equal(9, slices.Length);
        Assert.Equal("Others|3|30%", slices[8]);
    }

    [Fact]
    public void NoMbamClientHidesBothLists()
    {
        site.Write(Site.Client("HOST-A", mbam: false));
        string html = site.Open(Page, "endtime=12/10/2026");
        // When no client has Mbam, neither list is rendered, so Rows finds no table.
        Assert.Null(Site.Rows(html, "DataList1"));
        Assert.Null(Site.Rows(html, "DataList2"));
    }
}
