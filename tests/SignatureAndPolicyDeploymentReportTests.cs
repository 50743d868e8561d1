/*
 * Checks the signature and policy deployment report. Its signature, policy, protection, exploit
 * status and group figures each count a different set of clients. The showMbam and showMbae flags
 * hide the other product's section.
 */
using Xunit;

[Collection("Site")]
public class SignatureAndPolicyDeploymentReportTests
{
    private const string Page = "SignatureAndPolicyDeploymentReport.aspx";
    private readonly Site site;

    public SignatureAndPolicyDeploymentReportTests(Site site)
    {
        this.site = site;
    }

    [Fact]
    public void ShowsSignaturesPoliciesProtectionAndGroups()
    {
        // HOST-E registers on 12/11, after the end date, and is left out. Signature counts cover
        // Mbam clients: v1 on B is out of date and v2 on A and C is up to date, so 1 of 3 = 33.33%
        // and 2 of 3 = 66.67%. Exploit status covers Mbae clients A, C and D: two protected and
        // one not.
        site.Write(Site.Client("HOST-A", version: "v2", mbaeStatus: "Protected"),
            Site.Client("HOST-B", version: "v1", policy: "Workstation Policy", policyVersion: "2", protection: "Real-time protection off", mbae: false),
            Site.Client("HOST-C", version: "v2", mbaeStatus: "Not protected"),
            Site.Client("HOST-D", group: Site.Sales, mbam: false, mbaeStatus: "Protected"),
            Site.Client("HOST-E", registered: "2026-12-11T00:00:00"));
        string html = site.Open(Page, "endtime=12/10/2026&showMbam=true&showMbae=true");
        Assert.Equal(new[] { "Out-of-date|1", "Up-to-date|2" }, Site.Rows(html, "DataList2"));
        Assert.Equal(new[] { "Signature Deployment", "Out-of-date|1|33.33%", "Up-to-date|2|66.67%" }, Site.Chart(html, "Chart3"));
        // Policy rows count all four registered clients, HOST-D included: Default version 1 on 3
        // and Workstation Policy version 2 on 1, making 75% and 25%.
        Assert.Equal(new[] { "Default|1|3", "Workstation Policy|2|1" }, Site.Rows(html, "DataList3"));
        // In the chart legend, "Workstation Policy" keeps its first and last five characters
        // around "...", followed by the version. The full name appears in the title attribute
        // checked next.
        Assert.Equal(new[] { "Policy Distribution", "Default V:1|3|75%", "Works...olicy V:2|1|25%" }, Site.Chart(html, "Chart2"));
        Assert.Contains("title=\"Workstation Policy V:2\"", html);
        // Protection status counts the Mbam clients only: A and C are Protected, and B has
        // real-time protection off.
        Assert.Equal(new[] { "Protected|2", "Real-time protection off|1" }, Site.Rows(html, "DataList_PMStatus"));
        Assert.Contains("Protected|2|66.67%", Site.Chart(html, "Chart_PMStatus"));
        Assert.Equal(new[] { "Exploit Protection Status", "Protected|2|66.67%", "Not protected|1|33.33%" }, Site.Chart(html, "Chart1"));
        // Group rows count A, B and C in All Clients and D in Sales.
        Assert.Equal(new[] { "All Clients|3", "Sales|1" }, Site.Rows(html, "DataList_groupclients"));
    }

    [Fact]
    public void HidesWhatHasNothingToShowAndTheProductsNotShown()
    {
        site.Write(Site.Client("HOST-D", mbam: false));
        string html = site.Open(Page, "endtime=12/10/2026&showMbam=true&showMbae=false");
        // The only client lacks Mbam, so the protection list is not rendered and its chart keeps
        // just its title.
        Assert.Null(Site.Rows(html, "DataList_PMStatus"));
        Assert.Single(Site.Chart(html, "Chart_PMStatus"));
        // Each product's div is hidden with display:none unless its show flag is true.
        Assert.DoesNotContain("display:none", Site.Tag(html, "MBAMDiv"));
        Assert.Contains("display:none", Site.Tag(html, "MBAEDiv"));

        string exploits = site.Open(Page, "endtime=12/10/2026&showMbam=false&showMbae=true");
        Assert.Contains("display:none", Site.Tag(exploits, "MBAMDiv"));
        Assert.DoesNotContain("display:none", Site.Tag(exploits, "MBAEDiv"));
    }
}
