/*
 * Builds the state behind a WPF main window for system info, monitoring, tuning and profiles, and
 * exposes the actions on it as RelayCommands. The constructor initializes the shared service-info
 * library and fills the lists the view binds to, using one MonitorInfo, one TuningInfo and one
 * ProfileInfo that the command methods then reuse. Selecting a tuning control or a monitor copies
 * its fields into separate notifying properties that the view displays. Import and Apply work as a
 * pair: a valid import shows Apply and hides Import, and a successful Apply or Export switches
 * them back. Each command method catches and discards any exception, so a failure leaves no
 * message and keeps whatever state was set before it.
 */
#region references

using Intel.Overclocking.SDK.Monitoring;
using Intel.Overclocking.SDK.Profile;
using Intel.Overclocking.SDK.ServiceInfo;
using Intel.Overclocking.SDK.Tuning;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using XtuCLI.Helpers;
using XtuCLI.Model;

#endregion

namespace XtuCLI.ViewModel
{
    public class ViewModelMain : ViewModelBase
    {
        #region private variales

        /// <summary>
        /// Created once in the constructor and shared by the command methods below; monitor serves
        /// Update, Start and Stop, tuningInfo serves Tune, and profileInfo serves Import, Apply and
        /// Export.
        /// </summary>
        private readonly MonitorInfo monitor;
        private readonly TuningInfo tuningInfo;
        private readonly ProfileInfo profileInfo;
        private string selectedTuneControlUnits = null;
        private ClientMonitor selectedMonitor;
        private string selectedMonitorValue = null;
        private string selectedUnit = null;
        private ClientTuningControl selectedTuneControl;
        private decimal selectedTuneControlValue = 0;
        private uint selectedTuneControlId = 0;
        private string selectedTuneControlMin;
        private string selectedTuneControlMax;
        private uint selectedMonitorControlId = 0;
        private decimal selectedMonitorControlMin = 0;
        private decimal selectedMonitorControlMax = 0;
        private XtuTuningProfile selectedprofile;
        private Visibility enableApplyButton;
        private string importProfileFilePath = null;
        private Visibility enableImportButton;
        private List<XtuTuningProfile> profileList = null;
        /// <summary>
        /// Holds the library's shared Instance, which the constructor initializes before it reads
        /// any system info.
        /// </summary>
        private IServiceInfoLibrary serviceInfoLibrary = ServiceInfoLibrary.Instance;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>

        #region public constructor

        public ViewModelMain()
        {
            // Initialization runs before the system-info query on the next statement.
            this.serviceInfoLibrary.Initialize();


            this.NewServiceInfo = this.serviceInfoLibrary.ServiceInfo.GetAvailableSystemInfo();



            this.ServiceInfo = new List<ServiceInfoData>();

            // Each raw item becomes a ServiceInfoData: Name goes to Id, Value goes to Data, and
            // the item's numeric Id gets the prefix "SystemInfo:", so Id 5 gives "SystemInfo:5".
            this.NewServiceInfo.ForEach(item =>
                this.ServiceInfo.Add(new ServiceInfoData
                {
                    Id = item.Name,
                    Data = item.Value,
                    AutomationId = "SystemInfo:" + Convert.ToString(item.Id)
                })
            );
            this.monitor = new MonitorInfo();
            this.MonitorControls = this.monitor.GetAvailableMonitors();

            this.tuningInfo = new TuningInfo();
            this.TuningControls = this.tuningInfo.GetAvailableControls();

            this.profileInfo = new ProfileInfo();
            this.ProfileList = this.profileInfo.GetAvailableProfiles();
            // Apply stays hidden and Import visible until an import returns ImportState.Valid.
            this.EnableApplyButton = Visibility.Hidden;
            this.EnableImportButton = Visibility.Visible;

            // Each command forwards its command parameter to the matching method; Tune uses that
            // parameter as the target value, and the other methods ignore it.
            this.UpdateCommand = new RelayCommand(Update);
            this.TuneCommand = new RelayCommand(Tune);
            this.ImportCommand = new RelayCommand(Import);
            this.ApplyCommand = new RelayCommand(Apply);
            this.ExportCommand = new RelayCommand(Export);
            this.StopCommand = new RelayCommand(Stop);
            this.StartCommand = new RelayCommand(Start);

        }

        #endregion

        #region properties

        /// <summary>
        /// System info Properties
        /// </summary>
        /// <value>Settable property</value>

        public List<ServiceInfoData> ServiceInfo { get; set; }
        /// <summary>
        /// Keeps the raw items as returned by the library; ServiceInfo holds the converted copies
        /// built from them in the constructor.
        /// </summary>
        public List<ClientSystemInfoItem> NewServiceInfo { get; set; }

        /// <summary>
        /// Monitor variale Properties
        /// </summary>
        /// <value>Settable property</value>
        public List<ClientMonitor> MonitorControls { get; set; }
        public List<ClientTuningControl> TuningControls { get; set; }
        public RelayCommand UpdateCommand { get; set; }
        public RelayCommand TuneCommand { get; set; }
        public RelayCommand ImportCommand { get; set; }
        public RelayCommand ApplyCommand { get; set; }
        public RelayCommand ExportCommand { get; set; }
        public RelayCommand StopCommand { get; set; }
        public RelayCommand StartCommand { get; set; }

        /// <summary>
        /// Setters and Getter for TuneControl 
        /// </summary>

        public ClientTuningControl SelectedTuneControl
        {
            get => this.selectedTuneControl;
            set
            {

                // The value must be non-null because its members are read straight away. Its
                // active value, id, limits and units are copied into the properties below, and the
                // notification for SelectedTuneControl itself is raised last.
                this.selectedTuneControl = value;
                this.SelectedTuneControlValue = value.ActiveValue;
                this.SelectedTuneControlId = value.Id;
                // The limits go through the string setters below, which round and reformat them.
                this.SelectedTuneControlMin = value.GetMinPossibleValue();
                this.SelectedTuneControlMax = value.GetMaxPossibleValue();
                this.SelectedTuneControlUnits = value.Units;
                RaisePropertyChanged("SelectedTuneControl");
            }
        }

        /// <summary>
        /// Besides the selection setter, Tune also writes this value, restoring the control's
        /// active value when a tune request returns false.
        /// </summary>
        public decimal SelectedTuneControlValue
        {
            get => this.selectedTuneControlValue;
            set
            {
                this.selectedTuneControlValue = value;
                RaisePropertyChanged("SelectedTuneControlValue");
            }
        }
        public uint SelectedTuneControlId
        {
            get => this.selectedTuneControlId;
            set
            {
                this.selectedTuneControlId = value;
                RaisePropertyChanged("SelectedTuneControlId");
            }
        }
        public string SelectedTuneControlMin
        {
            get => this.selectedTuneControlMin;
            set
            {
                try
                {
                    // Convert.ToDecimal parses with the current culture and turns a null string
                    // into 0. An unparseable string throws, which the empty catch swallows, so the
                    // old minimum stays and no notification is raised.
                    decimal val = Convert.ToDecimal(value);
                    // The value is rounded to three decimals, and the "#0.####" format then drops
                    // trailing zeros, so "1.23456" becomes "1.235" and "2.5000" becomes "2.5".
                    this.selectedTuneControlMin = Math.Round(val, 3).ToString("#0.####");
                    RaisePropertyChanged("SelectedTuneControlMin");

                }
                catch (Exception)
                {

                }
            }
        }
        public string SelectedTuneControlMax
        {
            get => this.selectedTuneControlMax;
            set
            {
                // Unlike the minimum, nothing catches a parse failure here, so it propagates to
                // the caller, such as the SelectedTuneControl setter.
                decimal val = Convert.ToDecimal(value);
                this.selectedTuneControlMax = Math.Round(val, 3).ToString("#0.####"); 
                RaisePropertyChanged("SelectedTuneControlMax");
            }
        }

        public string SelectedTuneControlUnits
        {
            get => this.selectedTuneControlUnits;
            set
            {
                this.selectedTuneControlUnits = value;
                RaisePropertyChanged("SelectedTuneControlUnits");
            }
        }
        public ClientMonitor SelectedMonitor
        {
            get => this.selectedMonitor;
            set
            {
                try
                {
                    // The field is stored before the null check, so clearing the selection leaves
                    // the unit, value, id and limits showing the last monitor.
                    this.selectedMonitor = value;
                    if (value != null)
                    {
                        this.SelectedUnit = value.Units;
                        // The display text joins the raw value and the unit with a space; a value
                        // of 45 with unit "C" gives "45 C".
                        this.SelectedMonitorValue = value.Value + " " + this.SelectedUnit;
                        this.SelectedMonitorControlId = value.Id;
                        this.SelectedMonitorControlMin = value.Minimum;
                        this.SelectedMonitorControlMax = value.Maximum;
                    }
                    RaisePropertyChanged("SelectedMonitor");
                }
                catch (Exception)
                { }
            }
        }
        public string SelectedMonitorValue
        {
            get => this.selectedMonitorValue;
            set
            {
                this.selectedMonitorValue = value;
                RaisePropertyChanged("SelectedMonitorValue");
            }
        }

        public UInt32 SelectedMonitorControlId
        {
            get => this.selectedMonitorControlId;
            set
            {
                this.selectedMonitorControlId = value;
                RaisePropertyChanged("SelectedMonitorControlId");
            }
        }

        public decimal SelectedMonitorControlMin
        {
            get => this.selectedMonitorControlMin;
            set
            {
                // Math.Round on a decimal sends midpoints to the even digit, so 1.23456 becomes
                // 1.235 and 1.2345 becomes 1.234.
                this.selectedMonitorControlMin = Math.Round(value, 3);
                RaisePropertyChanged("SelectedMonitorControlMin");
            }
        }

        public decimal SelectedMonitorControlMax
        {
            get => this.selectedMonitorControlMax;
            set
            {
                this.selectedMonitorControlMax = Math.Round(value, 3);
                RaisePropertyChanged("SelectedMonitorControlMax");
            }
        }

        /// <summary>
        /// Slected Unit
        /// </summary>
        /// <value>Settable property</value>
        public string SelectedUnit
        {
            get => this.selectedUnit;
            set
            {
                this.selectedUnit = value;
                RaisePropertyChanged("SelectedUnit");
            }
        }
        /// <summary>
        /// Setters and Getter for Profile 
        /// </summary>

        public List<XtuTuningProfile> ProfileList
        {
            // Replacing the whole list raises the notification; adding items to the existing list
            // would not.
            get => this.profileList;

            set
            {
                this.profileList = value;
                RaisePropertyChanged("ProfileList");
            }
        }

        /// <summary>
        /// Setters and Getter for Import profile 
        /// </summary>
        public string ImportProfileFilePath
        {
            get => this.importProfileFilePath;
            set
            {
                this.importProfileFilePath = value;
                RaisePropertyChanged("ImportProfileFilePath");
            }
        }

        /// <summary>
        /// Setters and Getter for Export profile 
        /// </summary>
        public string ExportProfileFilePath { get; set; }

        /// <summary>
        /// Visibility of Appply button button 
        /// </summary>
        public Visibility EnableApplyButton
        {
            get => this.enableApplyButton;
            set
            {

                this.enableApplyButton = value;
                RaisePropertyChanged("EnableApplyButton");
            }
        }

        /// <summary>
        /// Visibility of Import button 
        /// </summary>
        public Visibility EnableImportButton
        {
            get => this.enableImportButton;
            set
            {
                this.enableImportButton = value;
                RaisePropertyChanged("EnableImportButton");
            }
        }

        /// <summary>
        /// Setters and Getter for slected profile 
        /// </summary>
        public XtuTuningProfile SelectedProfile
        {
            get => this.selectedprofile;
            set
            {
                this.selectedprofile = value;
                RaisePropertyChanged("SelectedProfile");
            }
        }

        #endregion

        #region public methods / commands
        /// <summary>
        /// Method executes the Monitor info value
        /// </summary>
        /// <param name="id">ID of the monitor variable </param>
        public void Update(object id)
        {
            try
            {
                // The live reading for the selected monitor is converted to decimal and shown with
                // at most two decimals, so 42.567 with unit "C" becomes "42.57 C". With no monitor
                // selected the call throws and the shown value is left unchanged.
                this.SelectedMonitorValue = Convert.ToDecimal(this.monitor.GetMonitorValue(this.SelectedMonitor.Id)).ToString("#0.##") + " " + this.SelectedUnit;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        ///  Method executes to stop the monitoring
        /// </summary>
        /// <param name="id"></param>
        public void Stop(object id)
        {
            try
            {
                this.monitor.Stop();
                // The shared flag changes only after Stop returns without throwing; the same holds
                // for Start below.
                SampleAppCommon.IsMonitorStarted = false;
            }
            catch (Exception)
            {
            }


        }
        /// <summary>
        /// Method executes to start the monitoring
        /// </summary>
        /// <param name="id"></param>
        public void Start(object id)
        {
            try
            {
                this.monitor.Start();
                SampleAppCommon.IsMonitorStarted = true;
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Method Executes to Import Tuning profile 
        /// </summary>
        /// <param name="id">Command parameter</param>
        public void Import(object id)
        {
            try
            {
                // With no path set, nothing happens and no message is shown.
                if (this.ImportProfileFilePath != null)
                {
                    var importState = this.profileInfo.AddProfile(this.ImportProfileFilePath);

                    // Any result other than Valid leaves the buttons and the profile list as they
                    // were.
                    if (importState == ImportState.Valid)
                    {
                        this.EnableApplyButton = Visibility.Visible;
                        this.EnableImportButton = Visibility.Hidden;
                        // The list is fetched again so that the newly added profile appears in it.
                        this.ProfileList = this.profileInfo.GetAvailableProfiles();
                    }

                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Applies the imported tuning profile 
        /// </summary>
        /// <param name="id">Command parameter</param>
        public void Apply(object id)
        {
            try
            {
                // Only the file name is passed, so a path ending in "profiles\a.xtu" applies the
                // profile named "a.xtu". A null import path throws here and is swallowed, leaving
                // the buttons unchanged.
                if (this.profileInfo.ApplyProfile(Path.GetFileName(this.ImportProfileFilePath.ToString())) == true)
                {
                    this.EnableApplyButton = Visibility.Hidden;
                    this.EnableImportButton = Visibility.Visible;
                }
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Method Executes to Export Tuning profile 
        /// </summary>
        /// <param name="id">Command parameter</param>
        public void Export(object id)
        {
            try
            {
                // The save dialog supplies the target path, and ".xtu" is appended when the user
                // types a name without an extension.
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.DefaultExt = ".xtu"; // Default file extension
                String fileName = null;
                var result = saveFileDialog.ShowDialog();
                // If the dialog is cancelled, fileName stays null and is still passed to
                // ExportProfile below.
                if (result == true && saveFileDialog.FileName != null)
                {
                    fileName = Path.GetFullPath(saveFileDialog.FileName);
                }
                // With no profile selected, reading ProfileName throws, the export is skipped, and
                // the buttons stay as they are.
                var selectedProfile = this.SelectedProfile;
                //Exports XTU Profile
                if (this.profileInfo.ExportProfile(selectedProfile.ProfileName, fileName))
                {
                    // A successful export resets the buttons to the same state as a successful
                    // Apply.
                    this.EnableApplyButton = Visibility.Hidden;
                    this.EnableImportButton = Visibility.Visible;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Method executes the perform tune option
        /// </summary>
        /// <param name="value">Value at which the tuning control is to be tuned</param>
        public void Tune(object value)
        {
            try
            {
                bool systemReboot;
                var tuneControl = this.SelectedTuneControl;
                // The command parameter is converted to decimal as the target value. When Tune
                // returns false, the control is fetched again by the stored id and its current
                // ActiveValue is written back, so the view shows the setting actually in effect
                // instead of the rejected value.
                if (!this.tuningInfo.Tune(tuneControl.Id, Convert.ToDecimal(value), out systemReboot))
                {
                    this.SelectedTuneControlValue = this.tuningInfo.GetClientTuningControl(this.selectedTuneControlId).ActiveValue;
                }
            }
            catch (Exception)
            {
            }
        }



        #endregion
    }
}
