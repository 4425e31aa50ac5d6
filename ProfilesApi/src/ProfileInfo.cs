/*
 * Pairs a profile's display name with its id as text; the constructor sets both once and they are
 * exposed read-only.
 */
namespace ProfilesApi
{
    public struct ProfileInfo
    {
        private string name;
        private string id;

        public ProfileInfo(string profileName, string profileID)
        {
            this.name = profileName;
            this.id = profileID;
        }

        public string ProfileName
        {
            get { return name; }
        }

        public string ProfileID
        {
            get { return id; }
        }
    }
}
