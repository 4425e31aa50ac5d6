// Stand-in for the tuning service's client library (Intel.Overclocking.SDK.Tuning). The service
// commands a device, so it is not rebuilt: the device's tuning controls are seeded here, once a
// process, and every client type of the stand-in shares them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Intel.Overclocking.SDK.Tuning
{
    public class ClientTuningControl
    {
        public uint Id { get; internal set; }
        public string Name { get; internal set; }
        public string Units { get; internal set; }
        public decimal DefaultValue { get; internal set; }
        public decimal ActiveValue { get; internal set; }
        internal decimal ProposedValue { get; set; }
        /// <summary>In ascending order.</summary>
        public List<decimal> SupportedValues { get; internal set; }
        public bool ReadOnly { get; internal set; }
        public bool Enabled { get; internal set; }
        public string Enumeration { get; internal set; }
        public decimal Ratio { get; internal set; }
        public uint TrailLength { get; internal set; }
        internal bool RequiresReboot { get; set; }

        public string GetMinPossibleValue()
        {
            return SupportedValues.First().ToString();
        }

        public string GetMaxPossibleValue()
        {
            return SupportedValues.Last().ToString();
        }
    }

    public class ClientTuningProposal
    {
        public uint Id { get; set; }
        public decimal Value { get; set; }
    }

    public class ClientTuningProposalResult
    {
        /// <summary>The value was accepted, and takes effect only after a reboot.</summary>
        public bool RebootRequired { get; internal set; }
    }

    /// <summary>
    /// A saved or built profile; its settings hold values as text.
    /// </summary>
    public class ClientTuningProfile
    {
        public ClientTuningProfile()
        {
            ControlSettings = new List<ControlSetting>();
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsUserVisible { get; set; }
        public int Order { get; set; }
        public string Score { get; set; }
        public string MaxProcFrequency { get; set; }
        public string HighestCPUTemperature { get; set; }
        public bool PreventExport { get; set; }
        public bool OverclockingRestricted { get; set; }
        public bool EngineeringSample { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public List<ControlSetting> ControlSettings { get; set; }

        public class ControlSetting
        {
            public uint Id { get; set; }
            public string Name { get; set; }
            public string Value { get; set; }
            public string DisplayValue { get; set; }
            public string Units { get; set; }
            public bool ReadOnly { get; set; }
            public bool Enabled { get; set; }
            public Guid ProfileId { get; set; }
        }
    }

    public class TuningLibrary
    {
        private readonly List<ClientTuningControl> controls = new List<ClientTuningControl>
        {
            Control(29, "1 Active Core", "x", 30, 8, 50),
            Control(41, "Processor Graphics Ratio Limit", "x", 22, 0, 60),
            Control(48, "Turbo Power Limit", "W", 65, 15, 200),
            Control(34, "Processor Core IccMax", "A", decimal.MaxValue, 64, 1024, ratio: 0.25m),
            Control(74, "Per Core Tuning", "", 0, 0, 1, enumeration: "Disabled|Enabled"),
            Control(95, "Max Non-Turbo Ratio", "x", 24, 24, 24, readOnly: true),
            Control(120, "Memory Multiplier", "x", 24, 16, 40, requiresReboot: true)
        };

        private TuningLibrary()
        {
        }

        public static TuningLibrary Instance { get; } = new TuningLibrary();

        public List<ClientTuningControl> GetAvailableControls()
        {
            return controls.ToList();
        }

        /// <summary>
        /// Records each value that the control supports as its proposed value; a read-only or
        /// unknown control, or an unsupported value, is rejected and sets hasFailedValue.
        /// </summary>
        public void ProposeChange(List<ClientTuningProposal> proposals, out List<ClientTuningProposalResult> results, out bool hasFailedValue)
        {
            results = new List<ClientTuningProposalResult>();
            hasFailedValue = false;
            foreach (var proposal in proposals)
            {
                var control = controls.FirstOrDefault(c => c.Id == proposal.Id);
                if (control == null || control.ReadOnly || !control.SupportedValues.Contains(proposal.Value))
                {
                    hasFailedValue = true;
                    continue;
                }
                control.ProposedValue = proposal.Value;
                results.Add(new ClientTuningProposalResult { RebootRequired = control.RequiresReboot });
            }
        }

        /// <summary>
        /// Makes the proposed values active, but for those that wait for a reboot. The stand-in
        /// keeps nothing past its process, so persisting changes or not is all one.
        /// </summary>
        public void ApplyChanges(bool persist)
        {
            foreach (var control in controls.Where(c => !c.RequiresReboot))
                control.ActiveValue = control.ProposedValue;
        }

        private static ClientTuningControl Control(uint id, string name, string units, decimal defaultValue, decimal min, decimal max,
            string enumeration = null, bool readOnly = false, bool requiresReboot = false, decimal ratio = 0)
        {
            var supported = new List<decimal>();
            for (decimal value = min; value <= max; value++)
                supported.Add(value);
            // decimal.MaxValue marks a control left on automatic, offered beside its range.
            if (defaultValue == decimal.MaxValue)
                supported.Add(defaultValue);
            return new ClientTuningControl
            {
                Id = id,
                Name = name,
                Units = units,
                DefaultValue = defaultValue,
                ActiveValue = defaultValue,
                ProposedValue = defaultValue,
                SupportedValues = supported,
                ReadOnly = readOnly,
                Enabled = true,
                Enumeration = enumeration,
                Ratio = ratio,
                RequiresReboot = requiresReboot
            };
        }
    }
}
