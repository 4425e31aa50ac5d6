using System;
using System.Collections.Generic;
using System.Linq;
using Intel.Overclocking.SDK.ServiceInfo;

namespace XtuCLI.Model
{
    /// <summary>
    /// System information that the service reports.
    /// </summary>
    public class ServiceInfo
    {
        private readonly IServiceInfoLibrary serviceInfoLibrary = ServiceInfoLibrary.Instance;

        public ServiceInfo()
        {
            this.serviceInfoLibrary.Initialize();
        }

        /// <summary>
        /// Each item's Name becomes Id and its Value becomes Data, as on the window.
        /// </summary>
        public List<ServiceInfoData> GetServiceInfoList()
        {
            return this.serviceInfoLibrary.ServiceInfo.GetAvailableSystemInfo()
                .Select(item => new ServiceInfoData
                {
                    Id = item.Name,
                    Data = item.Value,
                    AutomationId = "SystemInfo:" + Convert.ToString(item.Id)
                })
                .ToList();
        }
    }

    public class ServiceInfoData
    {
        public string Id { get; set; }
        public string Data { get; set; }
        public string AutomationId { get; set; }
    }
}
