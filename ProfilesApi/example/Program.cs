/*
 * Initializes the profiles API, then prints each profile's id and name, its control settings in
 * padded columns, and the return code of every call; a first argument goes to ApplyProfile and its
 * outcome is printed. Only a failed Initialize gives exit code 1, and it stops before any other
 * call; failure codes from later calls still end with 0.
 */
using System;
using System.Collections.Generic;
using ProfilesApi;

namespace ProfilesApiExample
{
    /// <summary>
    /// Lists the profiles with their settings, then applies the profile whose id is the argument.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            IXtuProfiles profiles = new XtuProfiles();
            if (!profiles.Initialize())
            {
                Console.WriteLine("Initialize failed");
                return 1;
            }

            XtuProfileReturnCode result;
            var list = profiles.GetProfiles(out result);
            Console.WriteLine("GetProfiles: " + result);
            // A null list or settings object prints no rows instead of throwing.
            foreach (var profile in list ?? new List<ProfileInfo>())
            {
                Console.WriteLine(profile.ProfileID + "  " + profile.ProfileName);
                var settings = profiles.GetProfileSettings(profile.ProfileID, out result);
                Console.WriteLine("  GetProfileSettings: " + result);
                foreach (var setting in settings?.ControlSettings ?? new List<ControlSetting>())
                    Console.WriteLine("  {0,-5} {1,-32} {2,-8} {3}", setting.Id, setting.Name, setting.Value, setting.DisplayValue);
            }

            if (args.Length > 0)
            {
                bool applied = profiles.ApplyProfile(args[0], out result);
                Console.WriteLine("ApplyProfile " + args[0] + ": " + applied + " " + result);
            }
            return 0;
        }
    }
}
