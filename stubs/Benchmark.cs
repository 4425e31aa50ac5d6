// Stand-in for the benchmark client library (Intel.Benchmark.SDK.Profile). A run does a short
// CPU-bound workload on a background thread and scores it with the stand-in's monitors; there is
// no online service to compare with.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Intel.Overclocking.SDK.Monitoring;

namespace Intel.Benchmark.SDK.Profile
{
    public enum BenchMarkStatus
    {
        StoppedAbruptly,
        Error
    }

    public struct XtuBenchmarkData
    {
        public int BenchmarkScore { get; set; }
        public decimal MaxCpuFrequency { get; set; }
        public decimal HighestCpuTemperature { get; set; }
    }

    public interface IBenchmarkLibrary
    {
        event Action BenchmarkRunStarted;
        event Action<BenchMarkStatus> BenchmarkRunFailed;
        event Action<XtuBenchmarkData> BenchmarkfullRunCompleted;

        void Initialize();
        void StartBenchmarkRun();
        void StopBenchmarkRun(bool stoppedByUser);
        void CompareOnline(string benchmarkId);
    }

    public class BenchmarkLibrary : IBenchmarkLibrary
    {
        private static readonly TimeSpan RunTime = TimeSpan.FromSeconds(2);
        private MonitoringLibrary monitoring;
        private CancellationTokenSource currentRun;

        private BenchmarkLibrary()
        {
        }

        public static IBenchmarkLibrary Instance { get; } = new BenchmarkLibrary();

        public event Action BenchmarkRunStarted;
        public event Action<BenchMarkStatus> BenchmarkRunFailed;
        public event Action<XtuBenchmarkData> BenchmarkfullRunCompleted;

        public void Initialize()
        {
            monitoring = MonitoringLibrary.Instance;
        }

        public void StartBenchmarkRun()
        {
            var run = new CancellationTokenSource();
            Interlocked.Exchange(ref currentRun, run)?.Cancel();
            BenchmarkRunStarted?.Invoke();
            new Thread(() => Run(run)) { IsBackground = true }.Start();
        }

        /// <summary>Ends a run that is going on, which then fails as StoppedAbruptly.</summary>
        public void StopBenchmarkRun(bool stoppedByUser)
        {
            var run = Interlocked.Exchange(ref currentRun, null);
            if (run == null)
                return;
            run.Cancel();
            BenchmarkRunFailed?.Invoke(BenchMarkStatus.StoppedAbruptly);
        }

        public void CompareOnline(string benchmarkId)
        {
            Console.WriteLine("Compare Online is not available: the stand-in has no online service.");
        }

        private void Run(CancellationTokenSource run)
        {
            var watch = Stopwatch.StartNew();
            double work = 0, sink = 0;
            while (watch.Elapsed < RunTime && !run.IsCancellationRequested)
            {
                for (int i = 1; i <= 10000; i++)
                    sink += Math.Sqrt(i);
                work++;
            }
            if (Interlocked.CompareExchange(ref currentRun, null, run) != run)
                return;
            if (!monitoring.IsMonitoring)
            {
                BenchmarkRunFailed?.Invoke(BenchMarkStatus.Error);
                return;
            }
            var monitors = monitoring.GetAvailableMonitors();
            decimal frequency = monitors.First(m => m.Id == 10).Value;
            decimal temperature = monitors.First(m => m.Id == 14).Value;
            BenchmarkfullRunCompleted?.Invoke(new XtuBenchmarkData
            {
                BenchmarkScore = (int)(work / watch.Elapsed.TotalSeconds * (double)(frequency / temperature)),
                MaxCpuFrequency = frequency,
                HighestCpuTemperature = temperature
            });
        }
    }
}
