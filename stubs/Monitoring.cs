// Stand-in for the tuning service's monitoring client (Intel.Overclocking.SDK.Monitoring). The
// device is not rebuilt: each monitor's value is computed from the stand-in's current control
// values, and its minimum and maximum from the ends of those controls' supported values.
using System;
using System.Collections.Generic;
using System.Linq;
using Intel.Overclocking.SDK.Tuning;

namespace Intel.Overclocking.SDK.Monitoring
{
    public class ClientMonitor
    {
        private readonly Func<Func<uint, decimal>, decimal> formula;

        internal ClientMonitor(uint id, string name, string units, Func<Func<uint, decimal>, decimal> formula)
        {
            Id = id;
            Name = name;
            Units = units;
            this.formula = formula;
        }

        public uint Id { get; }
        public string Name { get; }
        public string Units { get; }
        public decimal Value => formula(id => Control(id).ActiveValue);
        public decimal Minimum => formula(id => Control(id).SupportedValues.First());
        public decimal Maximum => formula(id => Control(id).SupportedValues.Last());

        private static ClientTuningControl Control(uint id)
        {
            return TuningLibrary.Instance.GetAvailableControls().First(c => c.Id == id);
        }
    }

    public class MonitoringLibrary
    {
        // Each formula rises with every control it reads, so the controls' lowest and highest
        // supported values give the monitor's minimum and maximum.
        private readonly List<ClientMonitor> monitors = new List<ClientMonitor>
        {
            new ClientMonitor(6, "Processor Graphics Frequency", "MHz", control => 50 * control(41)),
            new ClientMonitor(10, "Processor Core Frequency", "MHz", control => 100 * control(29)),
            new ClientMonitor(14, "Package Temperature", "°C", control => 25 + control(29) + control(48) / 10)
        };

        private MonitoringLibrary()
        {
        }

        public static MonitoringLibrary Instance { get; } = new MonitoringLibrary();

        /// <summary>Values can be read whether monitoring is on or off; a benchmark needs it on.</summary>
        internal bool IsMonitoring { get; private set; }

        public List<ClientMonitor> GetAvailableMonitors()
        {
            return monitors.ToList();
        }

        public void Start()
        {
            IsMonitoring = true;
        }

        public void Stop()
        {
            IsMonitoring = false;
        }
    }
}
