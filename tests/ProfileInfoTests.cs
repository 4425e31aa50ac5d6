/*
 * Exercises the ProfileInfo model behind the window's profile group, using files written by Save.
 * Files to import or export live in a second temporary folder, outside, while Folder is where the
 * environment variable points. The tests check three things. An imported file is listed by its
 * file name and can be applied by that name. Broken or absent files are refused and never listed.
 * A profile saved in Folder can be exported and then applied by name once the variable points at
 * outside.
 */
using System;
using System.IO;
using System.Linq;
using Intel.Overclocking.SDK.Profile;
using Xunit;
using XtuCLI.Model;

namespace XtuTests
{
    /// <summary>
    /// The window's Profile group: import, apply and export.
    /// </summary>
    public class ProfileInfoTests : ProfileFolder
    {
        /// <summary>
        /// A second unique folder, separate from Folder, holds files that are imported from or
        /// exported to elsewhere.
        /// </summary>
        private readonly string outside = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly ProfileInfo profileInfo = new ProfileInfo();

        public ProfileInfoTests()
        {
            Directory.CreateDirectory(outside);
        }

        [Fact]
        public void ImportListsTheProfileByItsFileNameAndApplyMakesItActive()
        {
            string file = Save(outside, "fast.xtu", Guid.NewGuid(), "Fast", true, 35, 120);
            Assert.Equal(ImportState.Valid, profileInfo.AddProfile(file));
            Assert.Equal(new[] { "fast.xtu" }, profileInfo.GetAvailableProfiles().Select(p => p.ProfileName));

            // Applying by file name works because the imported entry is keyed by "fast.xtu", not
            // by the profile's Name "Fast".
            Assert.True(profileInfo.ApplyProfile(Path.GetFileName(file)));
            Assert.Equal(35, ActiveValue(29));
            Assert.Equal(120, ActiveValue(48));
            // An unknown name yields false rather than an exception.
            Assert.False(profileInfo.ApplyProfile("missing.xtu"));
        }

        [Fact]
        public void ImportOfAMissingOrUnreadableFileIsNotValid()
        {
            string unreadable = Path.Combine(outside, "broken.xtu");
            // Text that is not profile XML covers the unreadable case, alongside a path that does
            // not exist.
            File.WriteAllText(unreadable, "not a profile");
            Assert.NotEqual(ImportState.Valid, profileInfo.AddProfile(unreadable));
            Assert.NotEqual(ImportState.Valid, profileInfo.AddProfile(Path.Combine(outside, "missing.xtu")));
            // Neither failed import may leave an entry behind.
            Assert.Empty(profileInfo.GetAvailableProfiles());
        }

        [Fact]
        public void ExportWritesTheSelectedProfile()
        {
            // Saved straight into Folder, so ProfileInfo sees it without an import; export then
            // selects it by its Name, "Slow".
            Save(Folder, "slow.xml", Guid.NewGuid(), "Slow", true, 20, 40);
            string exported = Path.Combine(outside, "exported.xtu");
            Assert.True(profileInfo.ExportProfile("Slow", exported));
            Assert.False(profileInfo.ExportProfile("Missing", Path.Combine(outside, "none.xtu")));

            // Redirecting the profile folder to outside, where the export was written, checks that
            // the exported file carries the name "Slow" and ratio 20.
            Environment.SetEnvironmentVariable("STANDIN_PROFILES", outside);
            Assert.True(profileInfo.ApplyProfile("Slow"));
            Assert.Equal(20, ActiveValue(29));
        }
    }
}
