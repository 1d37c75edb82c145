using System;

namespace Renrelor.LicenseManager
{
    /// <summary>
    /// The terms of a licence, as LicenseEntity copies them. A plain holder: it reads, checks and
    /// validates nothing.
    /// </summary>
    public class LicenseData
    {
        public string Version { get; set; }
        public DateTime StartTime { get; set; }
        public int Days { get; set; }
        public int NumberOfAllowEdgeDevices { get; set; }
        public int NumberOfAllowNGS { get; set; }
        public int NumberOfNetworkPorts { get; set; }
        public int NumberOfCollectors { get; set; }
        public int NumberOfConcurrentClients { get; set; }
        public int NumberOfUSBProtectors { get; set; }
        public bool ActiveMode { get; set; }
        public bool Monitoring { get; set; }
        public bool SDK { get; set; }
    }
}
