using System.Collections.Generic;
using System.Linq;
using Intel.Overclocking.SDK.Monitoring;

namespace XtuCLI.Model
{
    /// <summary>
    /// The service's monitors, their values, and monitoring on and off.
    /// </summary>
    public class MonitorInfo
    {
        private readonly MonitoringLibrary monitoring = MonitoringLibrary.Instance;

        public List<ClientMonitor> GetAvailableMonitors()
        {
            return this.monitoring.GetAvailableMonitors();
        }

        /// <summary>
        /// A fresh reading; throws when no monitor has this id.
        /// </summary>
        public decimal GetMonitorValue(uint id)
        {
            return GetAvailableMonitors().First(monitor => monitor.Id == id).Value;
        }

        public void Start()
        {
            this.monitoring.Start();
        }

        public void Stop()
        {
            this.monitoring.Stop();
        }
    }
}
