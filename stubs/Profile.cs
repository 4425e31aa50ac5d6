// Stand-in for the tuning service's profile client (Intel.Overclocking.SDK.Profile). Saved
// profiles are XML files, one a profile, in the folder that STANDIN_PROFILES names, else in
// StandIn/Profiles under the user's local application data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Intel.Overclocking.SDK.Tuning;

namespace Intel.Overclocking.SDK.Profile
{
    public enum ImportState
    {
        Valid,
        Invalid
    }

    public class XtuTuningProfile
    {
        public string ProfileName { get; set; }
    }

    public class ProfileLibrary
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(ClientTuningProfile));

        private ProfileLibrary()
        {
        }

        public static ProfileLibrary Instance { get; } = new ProfileLibrary();

        private static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("STANDIN_PROFILES");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StandIn", "Profiles");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public List<ClientTuningProfile> GetProfiles()
        {
            return Directory.GetFiles(Folder).OrderBy(file => file).Select(Read).ToList();
        }

        public ClientTuningProfile LoadProfile(Guid id)
        {
            return GetProfiles().FirstOrDefault(p => p.Id == id) ?? throw new ArgumentOutOfRangeException(nameof(id), id, "No saved profile has this id.");
        }

        /// <summary>
        /// Copies a readable profile file into the folder under its file name, which becomes the
        /// profile's name.
        /// </summary>
        public ImportState ImportProfile(string fileName)
        {
            try
            {
                var profile = Read(fileName);
                profile.Name = Path.GetFileName(fileName);
                Write(profile, Path.Combine(Folder, profile.Name));
                return ImportState.Valid;
            }
            catch (Exception)
            {
                return ImportState.Invalid;
            }
        }

        public void ExportProfile(Guid id, string fileName)
        {
            Write(LoadProfile(id), fileName);
        }

        private static ClientTuningProfile Read(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
                return (ClientTuningProfile)Serializer.Deserialize(stream);
        }

        private static void Write(ClientTuningProfile profile, string fileName)
        {
            using (var stream = File.Create(fileName))
                Serializer.Serialize(stream, profile);
        }
    }
}
