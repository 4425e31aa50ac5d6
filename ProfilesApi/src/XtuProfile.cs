/*
 * Exposes the profiles of a locally installed tuning service through a small API that lists them,
 * reads one profile's control settings and applies one. Initialize must succeed first: it makes
 * sure the Windows service is running, gets or creates the shared IClientLibrary, and registers
 * helper singletons in IoC. Until then the three profile methods return InitilizeMethodNotCalled.
 * The Default profile is not read from the service. GetDefaultProfile builds it in memory, under a
 * fixed Guid, from the controls available now and their default values. Results are copied into
 * the API's own ProfileSettings and ControlSetting types, and failures come back as
 * XtuProfileReturnCode values through out parameters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;

using Intel.Overclocking.SDK.Tuning;
using IronCity.Core.Client;

using IronCity.Common;
using XtuCoreClient;

namespace ProfilesApi
{
    /// <summary>
    /// Result codes returned through out parameters: Success is 0 and InvalidProfileID is 1, and
    /// the rest count on from there, so FailedToGetProfile is 2 and AccessRestricted is 6.
    /// </summary>
    public enum XtuProfileReturnCode
    {
        Success = 0,
        InvalidProfileID = 1,
        FailedToGetProfile,
        ProfileNotAvailable,
        FailedToStartService,
        InitilizeMethodNotCalled,
        AccessRestricted
    }

    public interface IXtuProfiles
    {
        bool Initialize();
        List<ProfileInfo> GetProfiles(out XtuProfileReturnCode result);
        ProfileSettings GetProfileSettings(string profileID, out XtuProfileReturnCode result);
        bool ApplyProfile(string profileID, out XtuProfileReturnCode result);
    }

    public class XtuProfiles : IXtuProfiles
    {
        /// <summary>
        /// Each installed service's name is upper-cased with the invariant culture before it is
        /// compared with this, so the service's own casing does not matter.
        /// </summary>
        private const string ServiceName = "XTU3SERVICE";
        private const string DefaultProfileName = "Default";
        /// <summary>
        /// Fixed id of the in-memory Default profile; GetProfiles, GetProfileSettings and
        /// ApplyProfile all check for it and build that profile locally instead of asking the
        /// client library.
        /// </summary>
        private static Guid defaultProfileGuid = new Guid("{B482F422-8810-4D32-ACFE-FD4A2D93AB24}");
        
        /// <summary>
        /// Set only by a successful Initialize and cleared by Uninitilize; the profile methods
        /// refuse to work while it is false.
        /// </summary>
        private bool initilizeCalled;
        /// <summary>
        /// Client library taken from or put into IoC during Initialize and used by every profile
        /// call after it.
        /// </summary>
        private IClientLibrary clientLibrary;

        public XtuProfiles()
        {
            initilizeCalled = false;
            // Subscribing here, before Initialize runs, lets the runtime fall back to this handler
            // when an assembly needed by later calls cannot be found by the normal probing.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        /// <summary>
        /// Assembly resolve handler that will intecept attempts to load assemblies that we are dependent on
        /// Its subscribed at xtu api constructor call
        /// </summary>
        public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // {0} is the program-files root and {1} is the simple assembly name, so a request
            // whose full name starts with "Foo," becomes Foo.dll in the Client folder.
            string strLocation = @"{0}\Intel\Extreme Tuning Utility\Client\{1}.dll";
            var assemblyName = new AssemblyName(args.Name).Name;
            string strTargetDLLPath = string.Empty;

            // A 64-bit system uses the ProgramFiles(x86) root; any other system uses ProgramFiles.
            if (GetProcessorArchitecture() == 64)
                strTargetDLLPath = string.Format(strLocation, Environment.GetEnvironmentVariable("ProgramFiles(x86)"), assemblyName);
            else
                strTargetDLLPath = string.Format(strLocation, Environment.GetEnvironmentVariable("ProgramFiles"), assemblyName);

            try
            {
                // Returning null on any load failure tells the runtime that this handler could not
                // supply the assembly, so the original load error is what gets reported.
                return Assembly.LoadFrom(strTargetDLLPath);
            }
            catch (Exception)
            {
                return null;
            }
        }
        /// <summary>
        /// Gets processor architecture.
        /// </summary>        
        public static int GetProcessorArchitecture()
        {
            // PROCESSOR_ARCHITEW6432 is set for a 32-bit process on 64-bit Windows, so this
            // reports 64 whether the process runs natively or under WOW64; for example, x86 plus a
            // W6432 value containing 64 gives 64, while x86 alone gives 32.
            var processorArchitecture = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            var wow64Architecture = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432");
            if ((processorArchitecture != null && processorArchitecture.Contains("64")) || (wow64Architecture != null && wow64Architecture.Contains("64")))
                return 64;
            else
                return 32;
        }

        public bool Initialize()
        {
            // The service has to be running before the client library is resolved or created; if
            // it can't be started, nothing is set and the flag stays false.
            if (StartXtuService() == false)
                return false;

            try
            {
                // Reuses a client library already in IoC; a failed resolve is treated as meaning
                // none exists yet.
                clientLibrary = IoC.Resolve<IClientLibrary>();
            }
            catch (Exception)
            {
                // The new instance is initialized and then registered, so later resolves,
                // including those from other XtuProfiles objects, share it.
                clientLibrary = new ClientLibrary();
                clientLibrary.Initialize(false, string.Empty);
                IoC.RegisterInstance(typeof(IClientLibrary), clientLibrary);
            }

            // GetDefaultProfile resolves IUiPlatformDetect, so these registrations must exist
            // before any profile method runs; they are repeated on every Initialize call.
            IoC.RegisterSingleton(typeof(IRegistryAbstraction), typeof(RegistryAbstraction));
            IoC.RegisterSingleton(typeof(IUiPlatformDetect), typeof(UiPlatformDetect));
            initilizeCalled = true;
            return true;
        }

        /// <summary>
        /// Clears only the flag; the client library and the IoC registrations stay in place, so
        /// calling Initialize again resumes work.
        /// </summary>
        public bool Uninitilize()
        {
            this.initilizeCalled = false;
            return true;
        }

        public List<ProfileInfo> GetProfiles(out XtuProfileReturnCode result)
        {
            if (this.initilizeCalled == false)
            {
                result = XtuProfileReturnCode.InitilizeMethodNotCalled;
                return null;
            }

            result = XtuProfileReturnCode.Success;

            var profilesInfo = new List<ProfileInfo>();
            try
            {
                // Default is added first, so on success it is always at index 0 and the list is
                // never empty; its id is the Guid in the standard hyphenated text form.
                profilesInfo.Add(new ProfileInfo(DefaultProfileName, defaultProfileGuid.ToString()));

                var clientXtuProfiles = clientLibrary.Profiles.GetProfiles();
                foreach (var profile in clientXtuProfiles)
                {
                    // Only user-visible profiles are listed, in the order the client library
                    // returns them.
                    if (profile.IsUserVisible == true)
                    {
                        profilesInfo.Add(new ProfileInfo(profile.Name, profile.Id.ToString()));
                    }
                }
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException is reported as AccessRestricted and any other
                // exception as FailedToGetProfile; in both cases the partial list is dropped and
                // null is returned.
                profilesInfo = null;
                result = XtuProfileReturnCode.AccessRestricted;
            }
            catch (Exception)
            {
                profilesInfo = null;
                result = XtuProfileReturnCode.FailedToGetProfile;
            }

            return profilesInfo;
        }

        public ProfileSettings GetProfileSettings(string profileID, out XtuProfileReturnCode result)
        {
            if (this.initilizeCalled == false)
            {
                result = XtuProfileReturnCode.InitilizeMethodNotCalled;
                return null;
            }

            bool isValidProfile = false;
            // Starting from InvalidProfileID means a null id also reports InvalidProfileID: the
            // Guid constructor throws ArgumentNullException rather than FormatException, so the
            // general catch handles it with this code still set.
            result = XtuProfileReturnCode.InvalidProfileID;

            ProfileSettings profileSettings = new ProfileSettings();
            try
            {
                Guid guid = new Guid(profileID);
                // A well-formed id that then fails ends in the general catch as FailedToGetProfile.
                result = XtuProfileReturnCode.FailedToGetProfile;

                // The default id is compared as a Guid, so any of its text forms matches.
                if (guid == defaultProfileGuid)
                {
                    // The in-memory Default profile needs no lookup; a null result counts as a
                    // failure.
                    var clientProfile = GetDefaultProfile();
                    if (clientProfile == null)
                    {
                        result = XtuProfileReturnCode.FailedToGetProfile;
                        return null;
                    }

                    // GetDefaultProfile always marks its profile visible, so this branch copies
                    // its settings and reports Success.
                    if (clientProfile.IsUserVisible == true)
                    {
                        profileSettings = CopyProfileData(clientProfile);
                    }
                    result = XtuProfileReturnCode.Success;
                    isValidProfile = true;
                }
                else
                {
                    // Other ids are searched only among user-visible profiles, so a hidden profile
                    // ends as ProfileNotAvailable; the first matching id wins.
                    var clientXtuProfiles = clientLibrary.Profiles.GetProfiles();

                    foreach (var profile in clientXtuProfiles)
                    {
                        if (profile.IsUserVisible == true)
                        {
                            if (profile.Id == guid)
                            {
                                profileSettings = CopyProfileData(profile);
                                isValidProfile = true;
                                result = XtuProfileReturnCode.Success;
                                break;
                            }
                        }
                    }
                }

                // Reached for an unmatched id or an empty profile list.
                if (isValidProfile == false)
                {
                    result = XtuProfileReturnCode.ProfileNotAvailable;
                    profileSettings = null;
                }
            }
            catch (FormatException)
            {
                // A malformed id such as "abc" makes the Guid constructor throw FormatException.
                result = XtuProfileReturnCode.InvalidProfileID;
                profileSettings = null;
            }
            catch (Exception)
            {
                // Any other failure keeps the code set last: InvalidProfileID before the id has
                // parsed, FailedToGetProfile after.
                profileSettings = null;
            }

            return profileSettings;
        }

        public bool ApplyProfile(string profileID, out XtuProfileReturnCode result)
        {
            if (this.initilizeCalled == false)
            {
                result = XtuProfileReturnCode.InitilizeMethodNotCalled;
                return false;
            }

            result = XtuProfileReturnCode.Success;
            bool hasFailedValue;
            var proposalSet = new List<ClientTuningProposal>();
            List<ClientTuningProposalResult> proposalResults;
            
            try
            {
                // The id is parsed before the service is touched, so a malformed id fails as
                // InvalidProfileID without starting anything.
                Guid guid = new Guid(profileID);

                // The service is checked on every apply, because it may have stopped since
                // Initialize.
                if (StartXtuService() == false)
                {
                    result = XtuProfileReturnCode.FailedToStartService;
                    return false;
                }

                ClientTuningProfile profile;
                // Default is rebuilt from the current control defaults, so applying it proposes
                // every writable control's default value.
                if (guid == defaultProfileGuid)
                {
                    profile = GetDefaultProfile();
                }
                else
                {
                    // Other ids are loaded directly by Guid rather than found through the visible
                    // list, which is why visibility is checked separately below.
                    profile = clientLibrary.Profiles.LoadProfile(guid);
                }

                if (profile == null)
                {
                    result = XtuProfileReturnCode.FailedToGetProfile;
                    return false;
                }

                if (profile.IsUserVisible == false)
                {
                    result = XtuProfileReturnCode.ProfileNotAvailable;
                    return false;
                }

                var profileSettings = profile.ControlSettings;
                
                // Only settings whose control is available now and writable are proposed; settings
                // for unknown or read-only controls are skipped, so the proposal set can be empty.
                var controls = clientLibrary.Tuning.GetAvailableControls();
                foreach (var curItem in profileSettings)
                {
                    var clientControl = controls.FirstOrDefault(p => p.Id == curItem.Id);
                    
                    if (clientControl != null && clientControl.ReadOnly == false)
                    {

                        // The stored text values are parsed with the current culture, the same
                        // culture GetDefaultProfile used to write the defaults; a non-numeric
                        // value throws FormatException, which is reported as InvalidProfileID.
                        proposalSet.Add(new ClientTuningProposal()
                        {
                            Id = curItem.Id,
                            Value = Convert.ToDecimal(curItem.Value)
                        });
                    }
                }

                // All proposals go to the service in one ProposeChange call before ApplyChanges
                // commits them.
                clientLibrary.Tuning.ProposeChange(proposalSet, out proposalResults, out hasFailedValue);
                clientLibrary.Tuning.ApplyChanges(false);
            }
            catch (ArgumentOutOfRangeException)
            {
                // An ArgumentOutOfRangeException from any step above is reported as
                // ProfileNotAvailable.
                result = XtuProfileReturnCode.ProfileNotAvailable;
                return false;
            }
            catch (FormatException)
            {
                result = XtuProfileReturnCode.InvalidProfileID;
                return false;
            }
            catch (Exception)
            {
                result = XtuProfileReturnCode.FailedToGetProfile;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns a control's default value into display text, where the first case that matches
        /// wins: Auto, then Default for a zero on a listed id, then an enumeration label, and
        /// otherwise the number followed by its units.
        /// </summary>
        private string FormatDisplayValue(ClientTuningControl clientTuningCtrl)
        {
            uint id = clientTuningCtrl.Id;
            decimal value = clientTuningCtrl.DefaultValue;
            string units = clientTuningCtrl.Units;
            string enumeration = clientTuningCtrl.Enumeration;
            decimal ratio = clientTuningCtrl.Ratio;
            uint trailLength = clientTuningCtrl.TrailLength;

            // Ids for which a zero value is shown as Default instead of a number.
            List<uint> automationControls = new List<uint>() {89, 2, 81, 77, 99};
            List<uint> encodedControls = new List<uint>()
            {
                29, 30, 31, 32, 42, 43, 96, 97, 107, 108, 218, 219, 220, 221, 222, 223, 224, 225, 59, 76, 101
            };

            // decimal.MaxValue is left unscaled so it can still be recognised below; for example,
            // a default of 40 with ratio 0.5 becomes 20 and formats as 20.000.
            if (ratio != 0 && value != decimal.MaxValue)
            {
                value *= ratio;
            }
            string display;

            // Scaled values always get three decimals, while unscaled ones use TrailLength; for
            // example, 1.5 with TrailLength 2 gives 1.50.
            if (ratio != 0)
            {
                display = value.ToString("F3");
            }
            else
            {
                display = value.ToString("F" + trailLength.ToString());
            }

            if (value == decimal.MaxValue)
            {
                display = "Auto";
            }
            else if (value == 0.0m && (automationControls.Contains(id) || encodedControls.Contains(id) || ((id & 0xD0000000u) == 0xD0000000u)))
            {
                // A zero on an id in either list, or on any id that contains all the bits of
                // 0xD0000000 (such as 0xD0000005), is shown as Default.
                display = DefaultProfileName;
            }
            else if (enumeration != null && enumeration.Contains("|"))
            {
                // The value picks a label from the pipe-separated list, truncated to an int, so
                // Off|On with value 1 shows On; a value out of range keeps the numeric text, and
                // no units are added in this branch.
                string[] enumerationArray = enumeration.Split('|');
                if (value >= 0.0M && value < enumerationArray.Length)
                    display = enumerationArray[(int)value];
            }
            else if (units != null && units.Length > 0)
            {
                // For example, 20.000 with units MHz becomes "20.000 MHz".
                display += " " + units;
            }

            return display;
        }

        private ClientTuningProfile GetDefaultProfile()
        {
            ClientTuningProfile profile;
            // Works only after Initialize has registered IUiPlatformDetect.
            var uiPlatformDetect = IoC.Resolve<IUiPlatformDetect>();

            // When IsHWBOTSupported is true the profile also gets N/A statistics, export
            // prevention and cleared restriction flags; otherwise only id, visibility, name and
            // order are set.
            if (uiPlatformDetect.IsHWBOTSupported)
            {
                profile = new ClientTuningProfile()
                {
                    Id = defaultProfileGuid,
                    IsUserVisible = true,
                    Name = DefaultProfileName,
                    Order = 0,
                    Score = "N/A",
                    MaxProcFrequency = "N/A",
                    HighestCPUTemperature = "N/A",
                    PreventExport = true,
                    OverclockingRestricted = false,
                    EngineeringSample = false
                };

            }
            else
            {
                profile = new ClientTuningProfile()
                {
                    Id = defaultProfileGuid,
                    IsUserVisible = true,
                    Name = DefaultProfileName,
                    Order = 0
                };

            }

            // Each writable control that is available now becomes one setting, so the contents of
            // Default follow whatever controls the service reports at the time of the call.
            foreach (var clientTuningCtrl in this.clientLibrary.Tuning.GetAvailableControls())
            {
                if (clientTuningCtrl.ReadOnly == false)
                {
                    var setting = new ClientTuningProfile.ControlSetting();
                    setting.Id = clientTuningCtrl.Id;
                    setting.Name = clientTuningCtrl.Name;
                    // Value holds the control's default, and DisplayValue is formatted from it.
                    setting.Value = clientTuningCtrl.DefaultValue.ToString();
                    setting.DisplayValue = FormatDisplayValue(clientTuningCtrl);
                    setting.Units = clientTuningCtrl.Units;
                    setting.ReadOnly = clientTuningCtrl.ReadOnly;
                    setting.Enabled = clientTuningCtrl.Enabled;
                    // Each setting is tied to the fixed Default Guid.
                    setting.ProfileId = defaultProfileGuid;

                    profile.ControlSettings.Add(setting);
                }
            }

            return profile;
        }

        /// <summary>
        /// Copies a client profile field by field into the API types, and each list entry is its
        /// own struct value; any exception during the copy drops the partial result and returns
        /// null.
        /// </summary>
        private ProfileSettings CopyProfileData(ClientTuningProfile profileData)
        {
            var xtuProfileSettings = new ProfileSettings();
            try
            {
                xtuProfileSettings.Name = profileData.Name;
                xtuProfileSettings.Score = profileData.Score;
                xtuProfileSettings.Id = profileData.Id;
                xtuProfileSettings.ModifiedDate = profileData.ModifiedDate;
                xtuProfileSettings.CreationDate = profileData.CreationDate;

                foreach (var clientCtrlSetting in profileData.ControlSettings)
                {
                    ControlSetting ctrlSetting = new ControlSetting();

                    ctrlSetting.Id = clientCtrlSetting.Id;
                    ctrlSetting.Name = clientCtrlSetting.Name;
                    ctrlSetting.Value = clientCtrlSetting.Value;
                    ctrlSetting.DisplayValue = clientCtrlSetting.DisplayValue;
                    ctrlSetting.Units = clientCtrlSetting.Units;
                    ctrlSetting.ReadOnly = clientCtrlSetting.ReadOnly;
                    ctrlSetting.Enabled = clientCtrlSetting.Enabled;
                    ctrlSetting.ProfileId = clientCtrlSetting.ProfileId;

                    xtuProfileSettings.ControlSettings.Add(ctrlSetting);
                }
            }
            catch (Exception)
            {
                return null;
            }
            return xtuProfileSettings;
        }

        /// <summary>
        /// Checks to see if the XTU Service is running.  Attempts to start it if its not running.
        /// </summary>
        private bool StartXtuService()
        {
            try
            {
                // A missing service means false.
                var service = ServiceController.GetServices().FirstOrDefault(p => p.ServiceName.ToUpper(CultureInfo.InvariantCulture) == ServiceName);

                if (service != null)
                {
                    bool needToStart = false;
                    bool needToWait = false;
                    // Running returns at once and Stopped needs a start; StopPending must finish
                    // stopping before the start. Other states, such as StartPending, go straight
                    // to the polling loop.
                    switch (service.Status)
                    {
                        case ServiceControllerStatus.Running:
                            return true;

                        case ServiceControllerStatus.Stopped:
                            needToStart = true;
                            break;

                        case ServiceControllerStatus.StopPending:
                            needToWait = true;
                            needToStart = true;
                            break;
                    }

                    if (needToWait)
                    {
                        try
                        {
                            // Waits up to one minute; a timeout throws and the method returns
                            // false.
                            service.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 1, 0));
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    }

                    if (needToStart)
                    {
                        try
                        {
                            service.Start();
                        }
                        catch (Exception)
                        {
                            // If Start throws, the status is read again, and a service that is
                            // Running or StartPending anyway is accepted and polled.
                            service = ServiceController.GetServices().FirstOrDefault(p => p.ServiceName.ToUpper(CultureInfo.InvariantCulture) == ServiceName);

                            if (service.Status != ServiceControllerStatus.Running && service.Status != ServiceControllerStatus.StartPending)
                            {
                                return false;
                            }
                        }
                    }

                    try
                    {
                        // Polls once a second for up to 60 passes, about a minute, and looks the
                        // service up again each time to get a current status. It returns true on
                        // Running and false as soon as it reads Stopped.
                        for (int i = 0; i < 60; i++)
                        {
                            var serviceToCheck = ServiceController.GetServices().FirstOrDefault(p => p.ServiceName.ToUpper(CultureInfo.InvariantCulture) == ServiceName);
                            if (serviceToCheck.Status == ServiceControllerStatus.Running)
                            {
                                return true;
                            }
                            else if (serviceToCheck.Status == ServiceControllerStatus.Stopped)
                            {
                                return false;
                            }
                            System.Threading.Thread.Sleep(1000);
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }

                    // A service that is still not running after every pass counts as a failure.
                    return false;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
