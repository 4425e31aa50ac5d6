// Stand-in for the tuning service's system information client (Intel.Overclocking.SDK.ServiceInfo).
// Its items are read from this machine.
using System;
using System.Collections.Generic;

namespace Intel.Overclocking.SDK.ServiceInfo
{
    public class ClientSystemInfoItem
    {
        public int Id { get; internal set; }
        public string Name { get; internal set; }
        public string Value { get; internal set; }
    }

    public class SystemInfoReader
    {
        public List<ClientSystemInfoItem> GetAvailableSystemInfo()
        {
            var items = new List<ClientSystemInfoItem>();
            Action<string, object> add = (name, value) =>
                items.Add(new ClientSystemInfoItem { Id = items.Count + 1, Name = name, Value = Convert.ToString(value) });
            add("OS Version", Environment.OSVersion.VersionString);
            add("64-bit OS", Environment.Is64BitOperatingSystem);
            add("Processor Count", Environment.ProcessorCount);
            add("Machine Name", Environment.MachineName);
            add("Runtime Version", Environment.Version);
            return items;
        }
    }

    public interface IServiceInfoLibrary
    {
        SystemInfoReader ServiceInfo { get; }

        void Initialize();
    }

    public class ServiceInfoLibrary : IServiceInfoLibrary
    {
        private ServiceInfoLibrary()
        {
        }

        public static IServiceInfoLibrary Instance { get; } = new ServiceInfoLibrary();

        /// <summary>Null until Initialize.</summary>
        public SystemInfoReader ServiceInfo { get; private set; }

        public void Initialize()
        {
            ServiceInfo = new SystemInfoReader();
        }
    }
}
