// Stand-in for the data classes of the Management Server's SOAP proxy
// (ApiClients.SCWebServiceApi.SCWebServiceProxy), with the members that the site uses.
using System;
using System.Collections.Generic;

namespace ApiClients.SCWebServiceApi.SCWebServiceProxy
{
    public class ClientGroupInfo
    {
        public Guid ID { get; set; }

        public string GroupName { get; set; }
    }

    public class OverallSystemInfo
    {
        public string ServerStatus { get; set; }

        public int TotalClient { get; set; }

        public int OnlineClient { get; set; }

        public int MBAMClient { get; set; }

        public int ClientWithLatestUpdate { get; set; }

        public int TotalCommand { get; set; }

        public int CommandCompleted { get; set; }
    }

    public class ServerSystemStatusInfo
    {
        public int CPUUsage { get; set; }

        public int PhysicalMemory { get; set; }

        public int MemoryUsage { get; set; }

        public int SystemDiskSpace { get; set; }

        public int SystemDiskFreeSpace { get; set; }

        public int DatabaseDiskSpace { get; set; }

        public int DatabaseDiskFreeSpace { get; set; }

        public string OS { get; set; }

        public string ServicePack { get; set; }
    }

    public class OnlineClientStatisticInfo
    {
        public string Name { get; set; }

        public int OnlineClientCount { get; set; }

        public int ClientCount { get; set; }
    }

    public class SimpleStatisticInfo
    {
        public string Name { get; set; }

        public int Number { get; set; }
    }

    public class ThreatStatisticInfo
    {
        public string ThreatName { get; set; }

        public string HostName { get; set; }

        public string UserName { get; set; }

        public int Number { get; set; }
    }

    public class MachineStatisticsByThreatFilter
    {
        public string ThreatName { get; set; }

        public string HostName { get; set; }

        public DateTime StartTime { get; set; }

        public DateTime EndTime { get; set; }
    }

    public class ThreatOnMachineStatisticsInfo
    {
        public string HostName { get; set; }

        public string IPAddress { get; set; }

        public string GroupName { get; set; }

        public int Number { get; set; }

        public DateTime LastDetectionTime { get; set; }
    }

    public class CommandStatisticInfo
    {
        public string CommandType { get; set; }

        public bool IsFinished { get; set; }

        public DateTime? FinishTime { get; set; }

        public int Number { get; set; }
    }

    public class ClientCommandStatisticInfo
    {
        public int CommandID { get; set; }

        public string HostName { get; set; }

        public string IPAddress { get; set; }

        public string GroupName { get; set; }

        public DateTime IssueTime { get; set; }

        public string CommandType { get; set; }
    }

    public class ClientPolicyStatisticInfo
    {
        public string PolicyName { get; set; }

        public string PolicyVersion { get; set; }

        public int ClientNumber { get; set; }
    }

    /// <summary>
    /// These types have no members here: the enum has only its default value, 0, and the classes
    /// carry no data, which is all that the fixed empty results of the license and trend operations
    /// use.
    /// </summary>
    public enum LicenseTypeEnum
    {
    }

    public class ProductLicenseInfo
    {
    }

    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }

    public class SimpleThreatStatisticInfo
    {
    }

    public class ClientPolicyDeploymentStatisticsInfo
    {
    }
}
