// Stand-in for the Management Server and its SOAP proxy (ApiClients.SCWebServiceApi.SCWebServiceProxy):
// the real server commands client machines and is not rebuilt. On every call this proxy reads the
// XML data file that its Url names and computes the answer from it.
// A missing file is fault 1005, an unreadable one fault 1001 with the reader's message.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Web.Services3;

namespace ApiClients.SCWebServiceApi.SCWebServiceProxy
{
    [WebServiceBinding(Name = "SCWebServiceSoap")]
    public class SCWebService : WebServicesClientProtocol
    {
        private static readonly CultureInfo EnUs = CultureInfo.GetCultureInfo("en-US");

        public bool TestService(string sessionID)
        {
            XElement data = Load();
            return data.Elements("User").Any(user => ClientCredential.Username == (string)user.Attribute("Name") + "_&id&_" + sessionID
                && ClientCredential.Password == (string)user.Attribute("Password"));
        }

        /// <summary>
        /// Neither sessionID nor isManualAccess is read by any operation here other than
        /// TestService, which reads only sessionID, whereas a SOAP proxy sends every argument to
        /// the server.
        /// </summary>
        public OverallSystemInfo GetOverallSystemStatus(string sessionID, DateTime queryDate, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            XElement data = Load();
            XElement status = LatestStatus(data, queryDate);
            if (status == null) return null;
            List<XElement> clients = RegisteredClients(data, queryDate, group, isContainsChild).ToList();
            List<XElement> mbamClients = clients.Where(c => (bool)c.Attribute("Mbam")).ToList();
            List<XElement> targets = Targets(data, group, isContainsChild).Where(t => Time(t.Parent, "IssueTime") <= queryDate).ToList();
            string newest = NewestVersion(data);
            return new OverallSystemInfo
            {
                ServerStatus = (string)status.Attribute("Status"),
                TotalClient = clients.Count,
                OnlineClient = clients.Count(c => IsOnline(c, queryDate)),
                MBAMClient = mbamClients.Count,
                ClientWithLatestUpdate = mbamClients.Count(c => (string)c.Attribute("DatabaseVersion") == newest),
                TotalCommand = targets.Count,
                CommandCompleted = targets.Count(t => t.Attribute("FinishTime") != null && Time(t, "FinishTime") <= queryDate)
            };
        }

        /// <summary>
        /// group is ignored as well: the answer is the data file's latest ServerStatus at or before
        /// queryDate, whatever group is given.
        /// </summary>
        public ServerSystemStatusInfo GetServerSystemStatus(string sessionID, DateTime queryDate, ClientGroupInfo group, bool isManualAccess)
        {
            XElement status = LatestStatus(Load(), queryDate);
            if (status == null) return null;
            return new ServerSystemStatusInfo
            {
                CPUUsage = (int)status.Attribute("CPUUsage"),
                PhysicalMemory = (int)status.Attribute("PhysicalMemory"),
                MemoryUsage = (int)status.Attribute("MemoryUsage"),
                SystemDiskSpace = (int)status.Attribute("SystemDiskSpace"),
                SystemDiskFreeSpace = (int)status.Attribute("SystemDiskFreeSpace"),
                DatabaseDiskSpace = (int)status.Attribute("DatabaseDiskSpace"),
                DatabaseDiskFreeSpace = (int)status.Attribute("DatabaseDiskFreeSpace"),
                OS = (string)status.Attribute("OS"),
                ServicePack = (string)status.Attribute("ServicePack")
            };
        }

        public OnlineClientStatisticInfo[] GetOnlineClientNumberIn24Hours(string sessionID, DateTime Otime, int timeInterval, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            List<XElement> clients = Clients(Load(), group, isContainsChild).ToList();
            return Enumerable.Range(1 - timeInterval, timeInterval).Select(hour => Otime.AddHours(hour)).Select(time => new OnlineClientStatisticInfo
            {
                Name = time.ToString(EnUs),
                OnlineClientCount = clients.Count(c => IsOnline(c, time)),
                ClientCount = clients.Count(c => Time(c, "RegisterTime") <= time)
            }).ToArray();
        }

        public SimpleStatisticInfo[] GetThreatDetectionStatisticsByDay(string sessionID, DateTime startTime, DateTime endTime, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            return ByDay(Detections(Load(), startTime, endTime, group, isContainsChild, false), startTime, endTime);
        }

        public SimpleStatisticInfo[] GetExploitsDetectionStatisticsByDay(string sessionID, DateTime startTime, DateTime endTime, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            return ByDay(Detections(Load(), startTime, endTime, group, isContainsChild, true), startTime, endTime);
        }

        public SimpleStatisticInfo[] GetThreatDetectionStatisticsByWeek(string sessionID, DateTime startTime, DateTime endTime, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            return ByWeek(Detections(Load(), startTime, endTime, group, isContainsChild, false));
        }

        public SimpleStatisticInfo[] GetExploitsDetectionStatisticsByWeek(string sessionID, DateTime startTime, DateTime endTime, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            return ByWeek(Detections(Load(), startTime, endTime, group, isContainsChild, true));
        }

        public ThreatStatisticInfo[] GetTop10Threat(string sessionID, DateTime startTime, DateTime endTime, int count, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            return Top(Detections(Load(), startTime, endTime, group, isContainsChild, false), "ThreatName", count);
        }

        public ThreatStatisticInfo[] GetTop10Exploits(string sessionID, DateTime startTime, DateTime endTime, int count, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            return Top(Detections(Load(), startTime, endTime, group, isContainsChild, true), "ThreatName", count);
        }

        public ThreatStatisticInfo[] GetTop10ClientWithMostAlerts(string sessionID, DateTime startTime, DateTime endTime, int count, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            return Top(Detections(Load(), startTime, endTime, group, isContainsChild, false), "HostName", count);
        }

        public ThreatStatisticInfo[] GetTop10ClientWithMostExploits(string sessionID, DateTime startTime, DateTime endTime, int count, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            return Top(Detections(Load(), startTime, endTime, group, isContainsChild, true), "HostName", count);
        }

        public ThreatStatisticInfo[] GetTop10UserWithMostAlerts(string sessionID, DateTime startTime, DateTime endTime, int count, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            return Top(Detections(Load(), startTime, endTime, group, isContainsChild, false), "UserName", count);
        }

        public ThreatStatisticInfo[] GetTop10UserWithMostExploits(string sessionID, DateTime startTime, DateTime endTime, int count, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            return Top(Detections(Load(), startTime, endTime, group, isContainsChild, true), "UserName", count);
        }

        public SimpleStatisticInfo[] GetTop10Application(string sessionID, DateTime startTime, DateTime endTime, int count, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            return Top(Detections(Load(), startTime, endTime, group, isContainsChild, true), "Application", count)
                .Select(info => new SimpleStatisticInfo { Name = info.ThreatName, Number = info.Number }).ToArray();
        }

        public ThreatOnMachineStatisticsInfo[] GetThreatOnMachineStatistics(string sessionID, MachineStatisticsByThreatFilter filter, int indexPage, int pageRows, bool isManualAccess)
        {
            XElement data = Load();
            return MachinesWithThreat(data, filter).Skip((indexPage - 1) * pageRows).Take(pageRows).Select(machine =>
            {
                XElement client = ClientNamed(data, machine.Key);
                return new ThreatOnMachineStatisticsInfo
                {
                    HostName = machine.Key,
                    IPAddress = (string)client.Attribute("IPAddress"),
                    GroupName = GroupName(data, (Guid)client.Attribute("GroupID")),
                    Number = machine.Count(),
                    LastDetectionTime = machine.Max(d => Time(d, "Time"))
                };
            }).ToArray();
        }

        public int GetThreatOnMachineCount(string sessionID, MachineStatisticsByThreatFilter filter, bool isManualAccess)
        {
            return MachinesWithThreat(Load(), filter).Count();
        }

        public SimpleStatisticInfo[] GetDeployedClient(string sessionID, DateTime queryDate, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            XElement data = Load();
            string newest = NewestVersion(data);
            List<XElement> clients = MbamClients(data, queryDate, group, isContainsChild).ToList();
            int upToDate = clients.Count(c => (string)c.Attribute("DatabaseVersion") == newest);
            return new[]
            {
                new SimpleStatisticInfo { Name = "Up-to-date", Number = upToDate },
                new SimpleStatisticInfo { Name = "Out-of-date", Number = clients.Count - upToDate }
            };
        }

        public ClientPolicyStatisticInfo[] GetClientPolicyVersionStatistics(string sessionID, DateTime queryDate, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            return RegisteredClients(Load(), queryDate, group, isContainsChild)
                .GroupBy(c => new { Name = (string)c.Attribute("PolicyName"), Version = (string)c.Attribute("PolicyVersion") })
                .Select(g => new ClientPolicyStatisticInfo { PolicyName = g.Key.Name, PolicyVersion = g.Key.Version, ClientNumber = g.Count() }).ToArray();
        }

        public SimpleStatisticInfo[] GetClientStatisticsByPM(string sessionID, DateTime queryDate, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            return CountBy(MbamClients(Load(), queryDate, group, isContainsChild), "ProtectionStatus").ToArray();
        }

        public SimpleStatisticInfo[] GetMBAEClientStatistics(string sessionID, DateTime queryDate, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            return CountBy(RegisteredClients(Load(), queryDate, group, isContainsChild).Where(c => (bool)c.Attribute("Mbae")), "MbaeStatus").ToArray();
        }

        public SimpleStatisticInfo[] GetClientStatisticsByClientGroup(string sessionID, DateTime queryDate, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            XElement data = Load();
            return GroupIDs(data, group, isContainsChild).Select(id => new SimpleStatisticInfo
            {
                Name = GroupName(data, id),
                Number = RegisteredClients(data, queryDate, new ClientGroupInfo { ID = id }, false).Count()
            }).ToArray();
        }

        public SimpleStatisticInfo[] GetClientDatabaseVersionStatistics(string sessionID, DateTime queryDate, int index, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            IEnumerable<SimpleStatisticInfo> versions = CountBy(MbamClients(Load(), queryDate, group, isContainsChild), "DatabaseVersion")
                .OrderByDescending(info => info.Name, StringComparer.Ordinal);
            return (index == 1 ? versions.OrderByDescending(info => info.Number) : versions).ToArray();
        }

        public CommandStatisticInfo[] GetCommandStatistics(string sessionID, DateTime startTime, DateTime endTime, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            return CommandTargets(Load(), startTime, endTime, group, isContainsChild)
                .GroupBy(t => new { Type = (string)t.Parent.Attribute("Type"), FinishTime = (DateTime?)t.Attribute("FinishTime") })
                .Select(g => new CommandStatisticInfo { CommandType = g.Key.Type, IsFinished = g.Key.FinishTime.HasValue, FinishTime = g.Key.FinishTime, Number = g.Count() }).ToArray();
        }

        public ClientCommandStatisticInfo[] GetNoCompletedCommandClient(string sessionID, DateTime startTime, DateTime endTime, ClientGroupInfo group, bool isContainsChild, bool isManualAccess)
        {
            XElement data = Load();
            return CommandTargets(data, startTime, endTime, group, isContainsChild)
                .Where(t => t.Attribute("FinishTime") == null || Time(t, "FinishTime") > endTime)
                .OrderBy(t => (int)t.Parent.Attribute("ID")).Select(t =>
                {
                    XElement client = ClientNamed(data, (string)t.Attribute("HostName"));
                    return new ClientCommandStatisticInfo
                    {
                        CommandID = (int)t.Parent.Attribute("ID"),
                        HostName = (string)t.Attribute("HostName"),
                        IPAddress = (string)client.Attribute("IPAddress"),
                        GroupName = GroupName(data, (Guid)client.Attribute("GroupID")),
                        IssueTime = Time(t.Parent, "IssueTime"),
                        CommandType = (string)t.Parent.Attribute("Type")
                    };
                }).ToArray();
        }

        // The operations below are reached by no page; the stand-in holds no licence.
        public SerializableDictionary<LicenseTypeEnum, ProductLicenseInfo> GetAllProductLicenseInfo(string sessionID, bool isManualAccess)
        {
            // These return fixed empty results for any arguments; the real proxy returns whatever
            // the server answers.
            return new SerializableDictionary<LicenseTypeEnum, ProductLicenseInfo>();
        }

        public SimpleThreatStatisticInfo GetThreatDetectedIn24Hours(string sessionID)
        {
            return new SimpleThreatStatisticInfo();
        }

        public SimpleStatisticInfo[] GetThreatDetectionTrend(string sessionID)
        {
            return new SimpleStatisticInfo[0];
        }

        public SimpleStatisticInfo[] GetThreatCorrectionTrend(string sessionID)
        {
            return new SimpleStatisticInfo[0];
        }

        public ClientPolicyDeploymentStatisticsInfo[] GetDeployedClientByDate(string sessionID, DateTime queryDate, ClientGroupInfo group, bool isContainsChild)
        {
            return new ClientPolicyDeploymentStatisticsInfo[0];
        }

        public SimpleStatisticInfo[] GetTop10ClientStatisticsByClientGroup(string sessionID, DateTime queryDate)
        {
            return new SimpleStatisticInfo[0];
        }

        private XElement Load()
        {
            try
            {
                return XElement.Load(Url);
            }
            catch (Exception ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException)
            {
                throw Fault(1005, ex.Message);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is XmlException)
            {
                throw Fault(1001, ex.Message);
            }
        }

        private static SoapException Fault(int number, string message)
        {
            XmlDocument document = new XmlDocument();
            XmlNode detail = document.CreateNode(XmlNodeType.Element, SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);
            detail.AppendChild(document.CreateElement("ErrNumber")).InnerText = number.ToString();
            detail.AppendChild(document.CreateElement("ErrMessage")).InnerText = message;
            return new SoapException(message, SoapException.ServerFaultCode, "", detail);
        }

        private static DateTime Time(XElement element, string name)
        {
            return (DateTime)element.Attribute(name);
        }

        private static XElement LatestStatus(XElement data, DateTime queryDate)
        {
            return data.Elements("ServerStatus").Where(s => Time(s, "Time") <= queryDate).OrderBy(s => Time(s, "Time")).LastOrDefault();
        }

        /// <summary>
        /// The group and, with isContainsChild, every group below it.
        /// </summary>
        private static List<Guid> GroupIDs(XElement data, ClientGroupInfo group, bool isContainsChild)
        {
            List<Guid> ids = new List<Guid> { group.ID };
            for (int i = 0; isContainsChild && i < ids.Count; i++)
            {
                Guid parent = ids[i];
                ids.AddRange(data.Elements("Group").Where(g => (Guid?)g.Attribute("ParentID") == parent).Select(g => (Guid)g.Attribute("ID")));
            }
            return ids;
        }

        private static IEnumerable<XElement> Clients(XElement data, ClientGroupInfo group, bool isContainsChild)
        {
            List<Guid> ids = GroupIDs(data, group, isContainsChild);
            return data.Elements("Client").Where(c => ids.Contains((Guid)c.Attribute("GroupID")));
        }

        private static IEnumerable<XElement> RegisteredClients(XElement data, DateTime queryDate, ClientGroupInfo group, bool isContainsChild)
        {
            return Clients(data, group, isContainsChild).Where(c => Time(c, "RegisterTime") <= queryDate);
        }

        private static IEnumerable<XElement> MbamClients(XElement data, DateTime queryDate, ClientGroupInfo group, bool isContainsChild)
        {
            return RegisteredClients(data, queryDate, group, isContainsChild).Where(c => (bool)c.Attribute("Mbam"));
        }

        private static string GroupName(XElement data, Guid id)
        {
            return (string)data.Elements("Group").First(g => (Guid)g.Attribute("ID") == id).Attribute("Name");
        }

        private static XElement ClientNamed(XElement data, string hostName)
        {
            return data.Elements("Client").First(c => (string)c.Attribute("HostName") == hostName);
        }

        private static HashSet<string> HostNames(XElement data, ClientGroupInfo group, bool isContainsChild)
        {
            return new HashSet<string>(Clients(data, group, isContainsChild).Select(c => (string)c.Attribute("HostName")));
        }

        private static bool IsOnline(XElement client, DateTime time)
        {
            return client.Elements("Online").Any(o => (DateTime)o > time.AddHours(-1) && (DateTime)o <= time);
        }

        private static string NewestVersion(XElement data)
        {
            return data.Elements("Client").Select(c => (string)c.Attribute("DatabaseVersion")).OrderByDescending(v => v, StringComparer.Ordinal).FirstOrDefault();
        }

        private static IEnumerable<XElement> Targets(XElement data, ClientGroupInfo group, bool isContainsChild)
        {
            HashSet<string> hosts = HostNames(data, group, isContainsChild);
            return data.Elements("Command").Elements("Target").Where(t => hosts.Contains((string)t.Attribute("HostName")));
        }

        private static IEnumerable<XElement> CommandTargets(XElement data, DateTime startTime, DateTime endTime, ClientGroupInfo group, bool isContainsChild)
        {
            return Targets(data, group, isContainsChild).Where(t => Time(t.Parent, "IssueTime") >= startTime && Time(t.Parent, "IssueTime") <= endTime);
        }

        private static List<XElement> Detections(XElement data, DateTime startTime, DateTime endTime, ClientGroupInfo group, bool isContainsChild, bool exploit)
        {
            HashSet<string> hosts = HostNames(data, group, isContainsChild);
            return data.Elements("Detection").Where(d => (bool)d.Attribute("Exploit") == exploit && hosts.Contains((string)d.Attribute("HostName"))
                && Time(d, "Time") >= startTime && Time(d, "Time") <= endTime).ToList();
        }

        private static IEnumerable<IGrouping<string, XElement>> MachinesWithThreat(XElement data, MachineStatisticsByThreatFilter filter)
        {
            return data.Elements("Detection").Where(d => (string)d.Attribute("ThreatName") == filter.ThreatName
                    && Time(d, "Time") >= filter.StartTime && Time(d, "Time") <= filter.EndTime
                    && (string.IsNullOrEmpty(filter.HostName) || ((string)d.Attribute("HostName")).Contains(filter.HostName)))
                .GroupBy(d => (string)d.Attribute("HostName")).OrderBy(g => g.Key, StringComparer.Ordinal);
        }

        private static SimpleStatisticInfo[] ByDay(List<XElement> detections, DateTime startTime, DateTime endTime)
        {
            List<SimpleStatisticInfo> days = new List<SimpleStatisticInfo>();
            for (DateTime day = startTime.Date; day <= endTime; day = day.AddDays(1))
            {
                days.Add(new SimpleStatisticInfo { Name = day.ToString("d", EnUs), Number = detections.Count(d => Time(d, "Time").Date == day) });
            }
            return days.ToArray();
        }

        /// <summary>
        /// Weeks with detections, oldest first, named yyyy.ww, week 1 ending on the year's first
        /// Saturday.
        /// </summary>
        private static SimpleStatisticInfo[] ByWeek(List<XElement> detections)
        {
            return detections.GroupBy(d =>
            {
                DateTime time = Time(d, "Time");
                int week = (time.DayOfYear - 1 + (int)new DateTime(time.Year, 1, 1).DayOfWeek) / 7 + 1;
                return time.Year + "." + week.ToString("00");
            }).OrderBy(g => g.Key, StringComparer.Ordinal).Select(g => new SimpleStatisticInfo { Name = g.Key, Number = g.Count() }).ToArray();
        }

        /// <summary>
        /// Detections grouped by the attribute (by user name and host name for "UserName"), the
        /// count largest first.
        /// </summary>
        private static ThreatStatisticInfo[] Top(List<XElement> detections, string attribute, int count)
        {
            return detections.GroupBy(d => (string)d.Attribute(attribute) + (attribute == "UserName" ? "@" + (string)d.Attribute("HostName") : ""))
                .OrderByDescending(g => g.Count()).ThenBy(g => g.Key, StringComparer.Ordinal).Take(count).Select(g => new ThreatStatisticInfo
                {
                    ThreatName = (string)g.First().Attribute(attribute),
                    HostName = (string)g.First().Attribute("HostName"),
                    UserName = (string)g.First().Attribute("UserName"),
                    Number = g.Count()
                }).ToArray();
        }

        private static IEnumerable<SimpleStatisticInfo> CountBy(IEnumerable<XElement> clients, string attribute)
        {
            return clients.GroupBy(c => (string)c.Attribute(attribute)).Select(g => new SimpleStatisticInfo { Name = g.Key, Number = g.Count() });
        }
    }
}
