/*
 * Drives a WPF window that starts sensor monitoring at construction, lets the user pick profile
 * files and runs a benchmark through the shared benchmark library. The constructor subscribes to
 * the library's started, completed and failed events. Those handlers update the score labels and
 * swap the score grid for a spinner through the Dispatcher, so they work whichever thread raises
 * them. Run, Stop and Compare buttons toggle each other's state. A run is only started when
 * SampleAppCommon.IsMonitorStarted is true, which StartMonitors sets after the monitor starts.
 */
namespace XtuCLI
{
    using Intel.Benchmark.SDK.Profile;
    using System;
    using System.IO;
    using System.Threading;
    using System.Windows;
    using XtuCLI.Helpers;
    using XtuCLI.Model;
    using XtuCLI.ViewModel;

    /// <summary>
    /// Main Application Window. This class holds the following three GUI component
    /// 1) Monitoring - Ability to start, stop and view sensor varibles via given IDs
    /// 2) Profile - Ability to import and apply profile stored in an XTU profile
    /// 3) Benchmarking - Included benchmark stated run and stop and display the relavent components
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Member variables

        /// <summary>
        /// Static copy of the last completed run's score, maximum frequency and highest
        /// temperature, written in CaptureBenchResults.
        /// </summary>
        private static XtuBenchmarkData benchmarkRunResult;
        /// <summary>
        /// Library singleton; it must be initialized and have its events wired before any run is
        /// started.
        /// </summary>
        private IBenchmarkLibrary benchLib = BenchmarkLibrary.Instance;
        private MonitorInfo monitor;
        /// <summary>
        /// Focus-tracking flags shared across instances; benchmarkRunValid is recomputed as
        /// controlFocus OR benchmarkRunning by the focus handlers.
        /// </summary>
        private static bool controlFocus = false;
        private static bool benchmarkRunValid = false;
        private static bool benchmarkRunning = false;
        #endregion Member variables
        /// <summary>
        /// Application Main Window Constructor
        /// </summary>
        /// 
        public MainWindow()
        {
            this.InitializeComponent();
            this.DataContext = new ViewModelMain();

            // Initialize runs before the event subscriptions below, so the window does not handle
            // events the library raises during its own setup.
            benchLib.Initialize();

            this.RunBenchmark.IsEnabled = true;
            StopBenchmark.Visibility = Visibility.Collapsed;
            this.CompareButton.IsEnabled = false;

            ScoreGrid.Visibility = Visibility.Visible;
            SpinnerGrid.Visibility = Visibility.Hidden;
            this.benchLib.BenchmarkfullRunCompleted += this.CaptureBenchResults;
            this.benchLib.BenchmarkRunStarted += this.OnBenchControlStart;
            this.benchLib.BenchmarkRunFailed += this.OnBenchmarkingRunningFail;

            monitor = new MonitorInfo();

            // Runs last, after monitor is created, because StartMonitors calls monitor.Start.
            this.StartMonitors();
        }

        private void OnBenchControlStart()
        {
            this.UpdateSpinnerVisibility(true);
        }

        /// <summary>
        /// Both branches queue the change on the Dispatcher rather than setting it directly, so
        /// this can be called from library event threads; the score grid and spinner grid are
        /// always shown opposite to each other.
        /// </summary>
        private void UpdateSpinnerVisibility(bool spinnerVisible)
        {
            if (spinnerVisible)
            {
                this.Dispatcher.BeginInvoke(new ThreadStart(
                delegate ()
                {
                    ScoreGrid.Visibility = Visibility.Hidden;
                    SpinnerGrid.Visibility = Visibility.Visible;
                }));
            }
            else
            {
                this.Dispatcher.BeginInvoke(new ThreadStart(
                delegate ()
                {
                    ScoreGrid.Visibility = Visibility.Visible;
                    SpinnerGrid.Visibility = Visibility.Hidden;
                }));
            }
        }

        /// <summary>
        /// Maps a failure status to label text: Error shows "Error", while StoppedAbruptly and any
        /// other status reset the labels to "--".
        /// </summary>
        private void OnBenchmarkingRunningFail(BenchMarkStatus failure)
        {
            switch (failure)
            {
                case BenchMarkStatus.StoppedAbruptly:
                    this.Dispatcher.BeginInvoke(new ThreadStart(
                    delegate ()
                    {
                        benchmarkingScore.Text = "--";
                        maximumFrequency.Text = "--";
                        highestCpuFrequency.Text = "--";
                    }));
                    break;
                case BenchMarkStatus.Error:
                    this.Dispatcher.BeginInvoke(new ThreadStart(
                    delegate ()
                    {
                        benchmarkingScore.Text = "Error";
                        maximumFrequency.Text = "Error";
                        highestCpuFrequency.Text = "Error";
                    }));
                    break;
                default:
                    this.Dispatcher.BeginInvoke(new ThreadStart(
                    delegate ()
                    {
                        benchmarkingScore.Text = "--";
                        maximumFrequency.Text = "--";
                        highestCpuFrequency.Text = "--";
                    }));
                    break;
            }

            // The spinner is hidden for every failure status, so the score area reappears with the
            // new text.
            this.UpdateSpinnerVisibility(false);
        }

        /// <summary>
        /// Completion handler. It formats the results onto the labels, re-enables Run and Compare
        /// and hides Stop on the UI thread, then copies the values into benchmarkRunResult.
        /// </summary>
        private void CaptureBenchResults(XtuBenchmarkData benchResults)
        {
            this.Dispatcher.BeginInvoke(new ThreadStart(
            delegate ()
            {
                benchmarkingScore.Text = benchResults.BenchmarkScore + " Marks";
                // Rounded to two decimals before the unit is appended, for example 3456.789 is
                // shown as "3456.79 MHz".
                maximumFrequency.Text = Math.Round(benchResults.MaxCpuFrequency, 2) + " MHz";
                highestCpuFrequency.Text = Math.Round(benchResults.HighestCpuTemperature, 2) + " °C";
                this.RunBenchmark.IsEnabled = true;
                StopBenchmark.Visibility = Visibility.Hidden;
                this.CompareButton.IsEnabled = true;
            }));

            benchmarkRunResult.BenchmarkScore = benchResults.BenchmarkScore;
            benchmarkRunResult.MaxCpuFrequency = benchResults.MaxCpuFrequency;
            benchmarkRunResult.HighestCpuTemperature = benchResults.HighestCpuTemperature;

            this.UpdateSpinnerVisibility(false);
        }
        
        #region Button_Events

        private void Exit_onClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ImportTextBlock_OnClick(object sender, RoutedEventArgs e)
        {
            //Create a new Microsoft .NET Openfile dialog
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();

            //Set File open dialog to take multiple profile files
            openFileDialog.Multiselect = true;

            //Start off with only XTU profile to take edit of
            openFileDialog.DefaultExt = ".xtu";

            //Start off with the suggested directory to save XTU xml profiles
            openFileDialog.InitialDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Intel XTU Profiles");

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.None)
                return;

            // Each selected path overwrites the text, so with several files picked the box ends up
            // showing the last one's full path.
            foreach (String fileName in openFileDialog.FileNames)
            {
                this.ImportTextBlock.Text = Path.GetFullPath(fileName);
            }
        }

        /// <summary>
        /// Getting focus sets both inputs true, so benchmarkRunValid becomes true here.
        /// </summary>
        private void BenchMarkControl_OnGotFocus(object sender, RoutedEventArgs e)
        {
            controlFocus = true;
            benchmarkRunning = true;
            benchmarkRunValid = controlFocus || benchmarkRunning;
        }

        private void BenchMarkControl_OnLostFocus(object sender, RoutedEventArgs e)
        {
            controlFocus = false;
            // Only controlFocus is cleared on losing focus, so benchmarkRunValid stays true while
            // benchmarkRunning is true.
            benchmarkRunValid = controlFocus || benchmarkRunning;
        }

        private void RunBenchmark_OnPreviewKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Marking the key event handled consumes key presses aimed at the Run button.
            e.Handled = true;
        }

        /// <summary>
        /// The run is gated on the monitor having started; otherwise no run is requested and a
        /// message box is shown instead.
        /// </summary>
        private void RunBenchmark_Click(object sender, RoutedEventArgs e)
        {
            if (SampleAppCommon.IsMonitorStarted)
            {
                this.Dispatcher.BeginInvoke(new ThreadStart(
                delegate ()
                {
                    this.RunBenchmark.IsEnabled = false;
                    StopBenchmark.Visibility = Visibility.Visible;
                    this.CompareButton.IsEnabled = false;
                }));

                // The button-state change is only queued, so the run request may reach the library
                // before the Run button is disabled.
                this.benchLib.StartBenchmarkRun();
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("The benchmark process has failed and no score was generated as a result or Monitoring process is stopped.", "Error Message");
            }
        }

        private void StopBenchmark_Click(object sender, RoutedEventArgs e)
        {
            this.RunBenchmark.IsEnabled = true;
            StopBenchmark.Visibility = Visibility.Hidden;
            // Buttons are reset immediately on the UI thread, and the spinner is cleared later by
            // the failure or completion handler.
            this.benchLib.StopBenchmarkRun(true);
        }

        private void CompareOnline(object sender, RoutedEventArgs e)
        {
            // Passes an empty string as the only argument to the library's online comparison.
            this.benchLib.CompareOnline(string.Empty);
        }

        private void StartMonitors()
        {
            try
            {
                monitor.Start();
                // Set only after Start returns; if Start throws, the exception is swallowed, the
                // flag is not set here, and Run shows the error message instead.
                SampleAppCommon.IsMonitorStarted = true;

            }
            catch (Exception)
            {
            }
        }

        #endregion Button_Events
    }
}
