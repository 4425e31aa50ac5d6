/*
 * Gives each test instance a fresh, uniquely named temporary folder and points the profile-folder
 * environment variable at it before any test body runs, so the code under test reads saved
 * profiles from there. Save writes a tuning profile as XML into any folder, and ActiveValue reads
 * a control's current value back from the tuning library singleton.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Intel.Overclocking.SDK.Tuning;

namespace XtuTests
{
    /// <summary>
    /// Points the stand-in at a new, empty profile folder, and writes saved profiles into it.
    /// </summary>
    public abstract class ProfileFolder
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        protected ProfileFolder()
        {
            Directory.CreateDirectory(Folder);
            // The variable is process-wide, so the most recently constructed instance decides
            // which folder is read.
            Environment.SetEnvironmentVariable("STANDIN_PROFILES", Folder);
        }

        /// <summary>Writes a profile that sets control 29 and 48 to the given values.</summary>
        protected string Save(string directory, string fileName, Guid id, string name, bool visible, decimal ratio, decimal power)
        {
            var profile = new ClientTuningProfile { Id = id, Name = name, IsUserVisible = visible };
            profile.ControlSettings.Add(new ClientTuningProfile.ControlSetting { Id = 29, Value = ratio.ToString() });
            // Values pass through decimal.ToString under the current culture, so 35 is stored as
            // "35".
            profile.ControlSettings.Add(new ClientTuningProfile.ControlSetting { Id = 48, Value = power.ToString() });
            string path = Path.Combine(directory, fileName);
            // File.Create replaces any file of the same name, and the using block closes the file
            // before the path is returned, so callers can read it at once.
            using (var stream = File.Create(path))
                new XmlSerializer(typeof(ClientTuningProfile)).Serialize(stream, profile);
            return path;
        }

        protected static decimal ActiveValue(uint id)
        {
            // First throws if no control has this id.
            return TuningLibrary.Instance.GetAvailableControls().First(control => control.Id == id).ActiveValue;
        }
    }
}
