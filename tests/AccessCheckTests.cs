/*
 * Checks who may see a report. The stored user and password in a console link work for the browser
 * session that first opens it. A second session, a wrong password or an empty user name gets one
 * of the two refusal messages. The server query answers a bare number that depends on the host
 * name it is given.
 */
using System.Net;
using Xunit;

[Collection("Site")]
public class AccessCheckTests
{
    private const string Expired = "Your session has expired or logon password or permission has been changed. Please login again.";
    private const string ThroughConsole = "Please access the report site through the Management Console.";
    private readonly Site site;

    public AccessCheckTests(Site site)
    {
        this.site = site;
        // Every test starts from this one status at 12/1/2026, which an end time of 12/1/2026
        // reaches, so the page shows ServerStatus's default cpu of 10.
        site.Write(Site.ServerStatus("2026-12-01T00:00:00"));
    }

    [Fact]
    public void TheConsoleLinkServesTheReportToOneSessionOnly()
    {
        string link = site.Link("ServerSystemReport.aspx", "endtime=12/1/2026");
        Browser console = new Browser();
        Assert.Equal("10%", Site.Text(console.Get(link), "labelCpuUsage"));
        // Each Browser has its own cookie container, so the second Get runs in the session the
        // first one opened and still sees the report.
        Assert.Equal("10%", Site.Text(console.Get(link), "labelCpuUsage"));
        // A fresh Browser carries no cookie, so the same link is refused with the console message.
        Assert.Contains(ThroughConsole, new Browser().Get(link));
    }

    [Fact]
    public void AWrongPasswordIsRefused()
    {
        Assert.Contains(Expired, site.Open("ServerSystemReport.aspx", "endtime=12/1/2026&up=wrong"));
    }

    [Fact]
    public void ALinkWithoutUserNameIsRefusedWithOrWithoutTheTestParameter()
    {
        Assert.Contains(ThroughConsole, site.Open("ServerSystemReport.aspx", "endtime=12/1/2026&un=&onlyfortest=1"));
        Assert.Contains(ThroughConsole, site.Open("ServerSystemReport.aspx", "endtime=12/1/2026&un="));
    }

    [Fact]
    public void TheServerQueryAnswersZeroForThisHost()
    {
        // The page answers "0" when server names this machine as Dns reports it and something else
        // for another name; Site.Answers only checks that the answer parses as an integer.
        Assert.Equal("0", new Browser().Get(site.Url("ServerSystemReport.aspx?server=" + Dns.GetHostName())));
        Assert.NotEqual("0", new Browser().Get(site.Url("ServerSystemReport.aspx?server=another-host")));
    }
}
