/*
 * Starts the report site for the tests and gives them helpers to drive it. The fixture copies the
 * built site into a fresh temporary folder and runs start.sh on a free loopback port, then polls
 * until a page answers. xUnit shares one instance with every class in the "Site" collection, and
 * those classes do not run in parallel with each other. Tests call Write with the element builders
 * to set the data, open pages through Link, Open and Browser, and read results with the Text,
 * Value, Tag, Chart and Rows regexes. Dispose stops the whole process group and deletes the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Xunit;

/// <summary>
/// The site as start.sh serves it, from a copy of src/ whose ../stubs/console.xml is the data that
/// each test writes.
/// </summary>
public class Site : IDisposable
{
    /// <summary>
    /// Write puts both groups into every data file, with Sales under AllClients; AllClients is also
    /// Link's default gid.
    /// </summary>
    public const string AllClients = "00B9C1A1-41D3-4BD9-90CF-4F06498EF0C1";
    public const string Sales = "6F1D2C3B-8E4A-4C5D-9B7E-1A2B3C4D5E6F";

    /// <summary>
    /// A new GUID per fixture keeps separate runs from sharing a folder.
    /// </summary>
    private readonly string root = Path.Combine(Path.GetTempPath(), "report-tests-" + Guid.NewGuid().ToString("N"));
    private readonly Process server;

    public Site()
    {
        // Goes four directories up from the test assembly's folder to reach the folder that holds
        // src and start.sh.
        string repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        string site = Path.Combine(root, "site");
        // site and stubs are siblings, so the site's ../stubs/console.xml resolves to DataFile.
        Directory.CreateDirectory(Path.Combine(site, "bin"));
        Directory.CreateDirectory(Path.Combine(root, "stubs"));
        // Only top-level files are copied, except sources and project files; the src/bin files are
        // copied below, and no other subfolder is.
        foreach (string file in Directory.GetFiles(Path.Combine(repo, "src")).Where(f => !f.EndsWith(".cs") && !f.EndsWith(".csproj")))
            File.Copy(file, Path.Combine(site, Path.GetFileName(file)));
        foreach (string file in Directory.GetFiles(Path.Combine(repo, "src", "bin")))
            File.Copy(file, Path.Combine(site, "bin", Path.GetFileName(file)));

        // Binding to port 0 lets the system choose a free port, which is read and released for the
        // server to use.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // setsid starts start.sh in a new session, so its process group id equals server.Id, which
        // Dispose signals.
        ProcessStartInfo start = new ProcessStartInfo("setsid", string.Format("{0}/start.sh {1} {2}", repo, Port, site))
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        // Dates are shown as the console's en-US users see them.
        start.EnvironmentVariables["LANG"] = "en_US.UTF-8";
        server = Process.Start(start);
        // Both streams are redirected and drained with empty handlers so the server never blocks
        // on a full pipe.
        server.OutputDataReceived += (s, e) => { };
        server.ErrorDataReceived += (s, e) => { };
        server.BeginOutputReadLine();
        server.BeginErrorReadLine();
        // Polls every 500 ms. It fails once 240 tries (about two minutes) pass or the process
        // exits first.
        for (int i = 0; !Answers(); i++)
        {
            Assert.True(i < 240 && !server.HasExited, "the site did not start");
            Thread.Sleep(500);
        }
    }

    public int Port { get; private set; }

    private bool Answers()
    {
        try
        {
            int answer;
            // Any answer that does not parse as an integer, such as an error page, means the site
            // is not ready yet.
            return int.TryParse(new Browser().Get(Url("ServerSystemReport.aspx?server=-")), out answer);
        }
        catch (AggregateException)
        {
            // Browser.Get waits on Result, so a refused connection surfaces as an
            // AggregateException.
            return false;
        }
    }

    public string DataFile
    {
        get { return Path.Combine(root, "stubs", "console.xml"); }
    }

    public string Url(string pathAndQuery)
    {
        return "http://127.0.0.1:" + Port + "/" + pathAndQuery;
    }

    /// <summary>
    /// The console's link to a report: a new console session id, the sample user, All Clients with
    /// its child groups and a 1280 pixel screen, unless the query names them.
    /// </summary>
    public string Link(string page, string query)
    {
        // Defaults for every link, including a new cid so each link starts its own console
        // session.
        Dictionary<string, string> values = new Dictionary<string, string>
        {
            { "cid", "console-" + Guid.NewGuid().ToString("N") },
            { "rid", "1" }, { "un", "admin" }, { "up", "secret" }, { "gid", AllClients }, { "gname", "All Clients" },
            { "screenWidth", "1280" }, { "ischild", "true" }, { "dpi", "96" }
        };
        // Each pair splits at its first '='; a key without '=' gets the whole pair as its value.
        // For example, "un=&onlyfortest=1" sets un to "" and adds onlyfortest as 1.
        foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            values[pair.Split('=')[0]] = pair.Substring(pair.IndexOf('=') + 1);
        // EscapeDataString also escapes '/', so endtime=12/1/2026 is sent as 12%2F1%2F2026.
        return Url(page + "?" + string.Join("&", values.Where(v => v.Value != null).Select(v => v.Key + "=" + Uri.EscapeDataString(v.Value))));
    }

    /// <summary>
    /// Opens the report in a new browser session.
    /// </summary>
    public string Open(string page, string query)
    {
        return new Browser().Get(Link(page, query));
    }

    /// <summary>
    /// Writes the data file: the user admin/secret, All Clients, the Sales group below it, and the
    /// given elements.
    /// </summary>
    public void Write(params object[] content)
    {
        // Save replaces the file, so each Write drops earlier data. XElement flattens arrays and
        // sequences in content and skips nulls, which is why tests can pass Enumerable.Range
        // selections.
        new XElement("Console",
            new XElement("User", new XAttribute("Name", "admin"), new XAttribute("Password", "secret")),
            Group(AllClients, "All Clients", null), Group(Sales, "Sales", AllClients), content).Save(DataFile);
    }

    public static XElement Group(string id, string name, string parent)
    {
        // A null attribute is not added, so All Clients has no ParentID.
        return new XElement("Group", new XAttribute("ID", id), new XAttribute("Name", name), parent == null ? null : new XAttribute("ParentID", parent));
    }

    public static XElement Client(string host, string group = AllClients, string registered = "2026-11-01T00:00:00", bool mbam = true, bool mbae = true,
        string version = "v1", string policy = "Default", string policyVersion = "1", string protection = "Protected", string mbaeStatus = "Protected",
        params string[] online)
    {
        // Every client gets the same IP. bool attributes are written as "true" or "false", and
        // each online time becomes a child Online element.
        return new XElement("Client", new XAttribute("HostName", host), new XAttribute("IPAddress", "192.0.2.1"), new XAttribute("GroupID", group),
            new XAttribute("RegisterTime", registered), new XAttribute("Mbam", mbam), new XAttribute("Mbae", mbae), new XAttribute("DatabaseVersion", version),
            new XAttribute("PolicyName", policy), new XAttribute("PolicyVersion", policyVersion), new XAttribute("ProtectionStatus", protection),
            new XAttribute("MbaeStatus", mbaeStatus), online.Select(time => new XElement("Online", time)));
    }

    public static XElement Detection(string time, string host, string threat, bool exploit = false, string user = "user", string application = "")
    {
        return new XElement("Detection", new XAttribute("Time", time), new XAttribute("HostName", host), new XAttribute("UserName", user),
            new XAttribute("ThreatName", threat), new XAttribute("Exploit", exploit), new XAttribute("Application", application));
    }

    public static XElement Command(int id, string type, string issued, params XElement[] targets)
    {
        return new XElement("Command", new XAttribute("ID", id), new XAttribute("Type", type), new XAttribute("IssueTime", issued), targets);
    }

    public static XElement Target(string host, string finished = null)
    {
        // Without a finish time the target has no FinishTime attribute.
        return new XElement("Target", new XAttribute("HostName", host), finished == null ? null : new XAttribute("FinishTime", finished));
    }

    public static XElement ServerStatus(string time, string status = "Good", int cpu = 10, int databaseDisk = 2000)
    {
        // Everything but status, cpu and database disk is fixed, and database free space is half
        // the disk: 2000 gives 1000 and 0 gives 0.
        return new XElement("ServerStatus", new XAttribute("Time", time), new XAttribute("Status", status), new XAttribute("CPUUsage", cpu),
            new XAttribute("PhysicalMemory", 8192), new XAttribute("MemoryUsage", 4096), new XAttribute("SystemDiskSpace", 1000),
            new XAttribute("SystemDiskFreeSpace", 400), new XAttribute("DatabaseDiskSpace", databaseDisk), new XAttribute("DatabaseDiskFreeSpace", databaseDisk / 2),
            new XAttribute("OS", "Windows Server 2019"), new XAttribute("ServicePack", "SP1"));
    }

    /// <summary>
    /// The text of the element whose id ends with the given one.
    /// </summary>
    public static string Text(string html, string id)
    {
        // The optional "..._" prefix lets a naming-container id such as X_labelOS match labelOS.
        // The id goes in as raw regex text, and only the text before the element's first child tag
        // is captured.
        Match match = Regex.Match(html, "id=\"(?:[^\"]*_)?" + id + "\"[^>]*>([^<]*)<");
        Assert.True(match.Success, id + " is not on the page");
        return WebUtility.HtmlDecode(match.Groups[1].Value);
    }

    /// <summary>
    /// The value of the input whose id ends with the given one.
    /// </summary>
    public static string Value(string html, string id)
    {
        // The pattern requires id to come before value inside the tag.
        Match match = Regex.Match(html, "<input[^>]* id=\"(?:[^\"]*_)?" + id + "\"[^>]* value=\"([^\"]*)\"");
        Assert.True(match.Success, id + " is not on the page");
        return WebUtility.HtmlDecode(match.Groups[1].Value);
    }

    /// <summary>
    /// The opening tag of the element whose id ends with the given one.
    /// </summary>
    public static string Tag(string html, string id)
    {
        // Returns everything from the tag's '<' to its '>', so callers can look for an inline
        // style.
        Match match = Regex.Match(html, "<[^<]*id=\"(?:[^\"]*_)?" + id + "\"[^>]*>");
        Assert.True(match.Success, id + " is not on the page");
        return match.Value;
    }

    /// <summary>
    /// A chart's titles and its rows as "legend|value|label", or null when it is not rendered.
    /// </summary>
    public static string[] Chart(string html, string id)
    {
        // Unlike the other lookups, this needs a prefix ending in '_' before the id. Group 1 takes
        // the run of title divs and group 2 the run of tables that follow, up to the closing div.
        Match chart = Regex.Match(html, "id=\"[^\"]*_" + id + "\"[^>]*>\\s*((?:<div>.*?</div>)*)((?:<table>.*?</table>)*)\\s*</div>", RegexOptions.Singleline);
        if (!chart.Success) return null;
        // Titles come first, then one "legend|value|label" per table row, all HTML-decoded.
        return Regex.Matches(chart.Groups[1].Value, "<div>(.*?)</div>").Cast<Match>().Select(m => m.Groups[1].Value)
            .Concat(Regex.Matches(chart.Groups[2].Value, "<tr[^>]*><td[^>]*>(.*?)</td><td>(.*?)</td><td[^>]*>(.*?)</td></tr>").Cast<Match>()
                .Select(m => m.Groups[1].Value + "|" + m.Groups[2].Value + "|" + m.Groups[3].Value))
            .Select(WebUtility.HtmlDecode).ToArray();
    }

    /// <summary>
    /// The rows of a list or grid, each its cells' text joined by "|" (header cells left out), or
    /// null when it is not rendered.
    /// </summary>
    public static string[] Rows(string html, string id)
    {
        // A list with no rendered table gives null, which tests use to show the list was hidden.
        Match list = Regex.Match(html, "<table[^>]* id=\"(?:[^\"]*_)?" + id + "\"");
        if (!list.Success) return null;
        // Matches table tags from the list's own opening tag, which the initial depth of 1 stands
        // for.
        Match tag = Regex.Match(html.Substring(list.Index), "</?table");
        // Each following tag moves depth up or down. In <table id=x>…<table>…</table>…</table>,
        // depth goes 1, 2, 1, 0 and stops on the outer close, so tag.Index is the list's length.
        for (int depth = 1; depth > 0; depth += tag.Value == "<table" ? 1 : -1)
            tag = tag.NextMatch();
        // Only rows with no nested tr or table inside are taken, so the rows of inner tables are
        // read on their own. Header rows hold no td and are dropped by the Any check. Each cell
        // has its tags removed (quoted attributes may contain '>'), is HTML-decoded, and has its
        // whitespace collapsed and trimmed.
        return Regex.Matches(html.Substring(list.Index, tag.Index), "<tr[^>]*>((?:(?!<tr|<table).)*?)</tr>", RegexOptions.Singleline).Cast<Match>()
            .Select(row => Regex.Matches(row.Groups[1].Value, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline).Cast<Match>()
                .Select(cell => Regex.Replace(WebUtility.HtmlDecode(Regex.Replace(cell.Groups[1].Value, "<[/a-zA-Z](?:[^>\"]|\"[^\"]*\")*>", "")), "\\s+", " ").Trim()))
            .Where(cells => cells.Any()).Select(cells => string.Join("|", cells)).ToArray();
    }

    public void Dispose()
    {
        // The negative pid sends TERM to the whole group created by setsid, which reaches the
        // processes start.sh started as well.
        Process.Start(new ProcessStartInfo("kill", "-TERM -- -" + server.Id) { UseShellExecute = false }).WaitForExit();
        // Waits up to ten seconds for the server to end before its folder is deleted.
        server.WaitForExit(10000);
        Directory.Delete(root, true);
    }
}

/// <summary>
/// Binds the collection name to the fixture, so the classes marked [Collection("Site")] share one
/// Site.
/// </summary>
[CollectionDefinition("Site")]
public class SiteCollection : ICollectionFixture<Site>
{
}

/// <summary>
/// A browser session: keeps the site's cookies and posts forms back.
/// </summary>
public class Browser
{
    /// <summary>
    /// Its own cookie container makes each Browser one session.
    /// </summary>
    private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

    public string Get(string url)
    {
        // Waits synchronously; transport failures come out as AggregateException.
        return client.GetAsync(url).Result.Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// Posts the page's form back to its url with its hidden and text fields and the given ones.
    /// </summary>
    public string PostBack(string url, string html, params string[] fields)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        // Posts back every hidden and text input, such as ASP.NET's __VIEWSTATE; buttons,
        // checkboxes and other types are sent only when named in fields.
        foreach (Match input in Regex.Matches(html, "<input[^>]*>"))
        {
            string type = Attribute(input.Value, "type");
            if (type == "hidden" || type == "text")
                values[Attribute(input.Value, "name")] = WebUtility.HtmlDecode(Attribute(input.Value, "value") ?? "");
        }
        // fields come as name, value pairs that override the inputs read from the page; an odd
        // count makes fields[i + 1] throw.
        for (int i = 0; i < fields.Length; i += 2)
            values[fields[i]] = fields[i + 1];
        return client.PostAsync(url, new FormUrlEncodedContent(values)).Result.Content.ReadAsStringAsync().Result;
    }

    private static string Attribute(string tag, string name)
    {
        // Needs a space before the name and a double-quoted value; an absent attribute gives null.
        Match match = Regex.Match(tag, " " + name + "=\"([^\"]*)\"");
        return match.Success ? match.Groups[1].Value : null;
    }
}
