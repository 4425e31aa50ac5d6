using System;
using System.Collections.Generic;
using System.Linq;
using Intel.Overclocking.SDK.Profile;
using Intel.Overclocking.SDK.Tuning;

namespace XtuCLI.Model
{
    /// <summary>
    /// The service's user-visible saved profiles, known by name: import, apply and export.
    /// </summary>
    public class ProfileInfo
    {
        private readonly ProfileLibrary profiles = ProfileLibrary.Instance;
        private readonly TuningLibrary tuning = TuningLibrary.Instance;

        public List<XtuTuningProfile> GetAvailableProfiles()
        {
            return this.profiles.GetProfiles()
                .Where(profile => profile.IsUserVisible)
                .Select(profile => new XtuTuningProfile() { ProfileName = profile.Name })
                .ToList();
        }

        /// <summary>
        /// The imported profile is then known by the file's name.
        /// </summary>
        public ImportState AddProfile(string filePath)
        {
            return this.profiles.ImportProfile(filePath);
        }

        /// <summary>
        /// Makes the profile's values active on the writable controls; false when no profile has
        /// this name or the service rejects a value.
        /// </summary>
        public bool ApplyProfile(string profileName)
        {
            var profile = FindProfile(profileName);
            if (profile == null)
                return false;

            var writable = this.tuning.GetAvailableControls().Where(control => !control.ReadOnly).Select(control => control.Id).ToList();
            var proposals = profile.ControlSettings
                .Where(setting => writable.Contains(setting.Id))
                .Select(setting => new ClientTuningProposal() { Id = setting.Id, Value = Convert.ToDecimal(setting.Value) })
                .ToList();

            List<ClientTuningProposalResult> results;
            bool hasFailedValue;
            this.tuning.ProposeChange(proposals, out results, out hasFailedValue);
            this.tuning.ApplyChanges(false);
            return !hasFailedValue;
        }

        /// <summary>
        /// Writes the profile to the file; false when no profile has this name.
        /// </summary>
        public bool ExportProfile(string profileName, string fileName)
        {
            var profile = FindProfile(profileName);
            if (profile == null)
                return false;

            this.profiles.ExportProfile(profile.Id, fileName);
            return true;
        }

        private ClientTuningProfile FindProfile(string profileName)
        {
            return this.profiles.GetProfiles().FirstOrDefault(profile => profile.IsUserVisible && profile.Name == profileName);
        }
    }
}
