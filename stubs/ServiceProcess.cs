// Stand-in for the Windows service manager (System.ServiceProcess), which Mono does not serve on
// Linux. It knows the one service that the tuning client needs, stopped until something in this
// process starts it.
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped,
        StartPending,
        StopPending,
        Running
    }

    public class ServiceController
    {
        private static ServiceControllerStatus status = ServiceControllerStatus.Stopped;

        private ServiceController(string serviceName)
        {
            ServiceName = serviceName;
        }

        public string ServiceName { get; }

        public ServiceControllerStatus Status => status;

        public static ServiceController[] GetServices()
        {
            return new[] { new ServiceController("XTU3SERVICE") };
        }

        public void Start()
        {
            if (status != ServiceControllerStatus.Stopped)
                throw new InvalidOperationException(ServiceName + " is not stopped.");
            status = ServiceControllerStatus.Running;
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime deadline = DateTime.UtcNow + timeout;
            while (status != desiredStatus)
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException(ServiceName + " did not reach " + desiredStatus + ".");
                Thread.Sleep(100);
            }
        }
    }
}
