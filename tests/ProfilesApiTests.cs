/*
 * Tests the XtuProfiles API against two profiles saved by the constructor: Fast, visible, with
 * values 33 and 90, and Hidden, not user-visible, with 40 and 100. Each call reports its outcome
 * through an XtuProfileReturnCode out parameter, and calls only succeed between Initialize and
 * Uninitilize. The list must begin with a built-in Default profile under a fixed id, followed only
 * by visible saved profiles. Malformed or unavailable ids must be refused without changing active
 * values. Applying Default must return every control to its default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Intel.Overclocking.SDK.Tuning;
using ProfilesApi;
using Xunit;

namespace XtuTests
{
    public class ProfilesApiTests : ProfileFolder
    {
        /// <summary>
        /// The fixed id of the built-in Default profile; it heads the list, and applying it
        /// restores defaults.
        /// </summary>
        private const string DefaultId = "b482f422-8810-4d32-acfe-fd4a2d93ab24";
        private readonly Guid fast = Guid.NewGuid();
        private readonly Guid hidden = Guid.NewGuid();
        private readonly XtuProfiles profiles = new XtuProfiles();
        /// <summary>
        /// Shared out target for return codes; xUnit builds a new instance for each test, so no
        /// value carries over between tests.
        /// </summary>
        private XtuProfileReturnCode result;

        public ProfilesApiTests()
        {
            // These saves run after the ProfileFolder constructor has pointed the environment
            // variable at Folder, because base constructors run first.
            Save(Folder, "fast.xml", fast, "Fast", true, 33, 90);
            Save(Folder, "hidden.xml", hidden, "Hidden", false, 40, 100);
        }

        [Fact]
        public void EveryCallNeedsInitialize()
        {
            // Before Initialize, a call returns null and sets the InitilizeMethodNotCalled code
            // instead of giving data.
            Assert.Null(profiles.GetProfiles(out result));
            Assert.Equal(XtuProfileReturnCode.InitilizeMethodNotCalled, result);
            Assert.True(profiles.Initialize());
            Assert.NotNull(profiles.GetProfiles(out result));
            // After Uninitilize the same guard applies again, to settings and apply as well as
            // listing.
            profiles.Uninitilize();
            Assert.Null(profiles.GetProfileSettings(DefaultId, out result));
            Assert.Equal(XtuProfileReturnCode.InitilizeMethodNotCalled, result);
            Assert.False(profiles.ApplyProfile(DefaultId, out result));
            Assert.Equal(XtuProfileReturnCode.InitilizeMethodNotCalled, result);
        }

        [Fact]
        public void GetProfilesListsDefaultThenTheVisibleSavedOnes()
        {
            Assert.True(profiles.Initialize());
            var list = profiles.GetProfiles(out result);
            Assert.Equal(XtuProfileReturnCode.Success, result);
            // Hidden is absent because its IsUserVisible is false, and Default comes before the
            // saved profiles.
            Assert.Equal(new[] { "Default", "Fast" }, list.Select(p => p.ProfileName));
            Assert.Equal(new[] { DefaultId, fast.ToString() }, list.Select(p => p.ProfileID));
        }

        [Fact]
        public void GetProfileSettingsOfDefaultAndOfASavedProfile()
        {
            Assert.True(profiles.Initialize());
            // Moving control 29 to 40 first shows that Default reports default values rather than
            // active ones, because the expected "30" differs from 40.
            TuneActive(29, 40);
            var defaults = profiles.GetProfileSettings(DefaultId, out result);
            Assert.Equal(XtuProfileReturnCode.Success, result);
            var writable = TuningLibrary.Instance.GetAvailableControls().Where(c => !c.ReadOnly).Select(c => c.Id);
            // Default holds exactly the writable controls, in the library's order, and leaves
            // read-only ones out.
            Assert.Equal(writable, defaults.ControlSettings.Select(s => s.Id));
            var ratio = defaults.ControlSettings.Single(s => s.Id == 29);
            Assert.Equal("30", ratio.Value);
            // DisplayValue is formatted text beside the raw Value: "30 x" here, "Disabled" for 74
            // and "Auto" for 34.
            Assert.Equal("30 x", ratio.DisplayValue);
            Assert.Equal("Disabled", defaults.ControlSettings.Single(s => s.Id == 74).DisplayValue);
            Assert.Equal("Auto", defaults.ControlSettings.Single(s => s.Id == 34).DisplayValue);

            // The upper-cased id still finds Fast, so id matching ignores letter case, and its
            // settings come back in saved order, 33 then 90.
            var saved = profiles.GetProfileSettings(fast.ToString().ToUpper(), out result);
            Assert.Equal(XtuProfileReturnCode.Success, result);
            Assert.Equal("Fast", saved.Name);
            Assert.Equal(new[] { "33", "90" }, saved.ControlSettings.Select(s => s.Value));
        }

        [Theory]
        [InlineData("not a guid", XtuProfileReturnCode.InvalidProfileID)]
        [InlineData("hidden", XtuProfileReturnCode.ProfileNotAvailable)]
        [InlineData("unknown", XtuProfileReturnCode.ProfileNotAvailable)]
        public void GetProfileSettingsAndApplyProfileRefuseBadIds(string which, XtuProfileReturnCode expected)
        {
            // Maps the theory's labels to ids: "hidden" becomes the hidden profile's id, "unknown"
            // becomes a fresh GUID, and any other label is passed as is, so "not a guid" stays
            // malformed.
            string id = which == "hidden" ? hidden.ToString() : which == "unknown" ? Guid.NewGuid().ToString() : which;
            Assert.True(profiles.Initialize());
            Assert.Null(profiles.GetProfileSettings(id, out result));
            // A malformed id gives InvalidProfileID, while a well-formed id that is hidden or
            // unknown gives ProfileNotAvailable.
            Assert.Equal(expected, result);
            decimal before = ActiveValue(29);
            Assert.False(profiles.ApplyProfile(id, out result));
            Assert.Equal(expected, result);
            // A refused apply must leave the active value of control 29 unchanged.
            Assert.Equal(before, ActiveValue(29));
        }

        [Fact]
        public void ApplyProfileMakesItsValuesActiveAndDefaultRestores()
        {
            Assert.True(profiles.Initialize());
            Assert.True(profiles.ApplyProfile(fast.ToString(), out result));
            Assert.Equal(XtuProfileReturnCode.Success, result);
            Assert.Equal(33, ActiveValue(29));
            Assert.Equal(90, ActiveValue(48));

            Assert.True(profiles.ApplyProfile(DefaultId, out result));
            // After applying Default, every control, read-only ones included, must show its
            // DefaultValue as active.
            Assert.All(TuningLibrary.Instance.GetAvailableControls(), c => Assert.Equal(c.DefaultValue, c.ActiveValue));
        }

        /// <summary>
        /// Proposes a change to one control and then applies it, so that the active value differs
        /// from the default before the test reads settings.
        /// </summary>
        private static void TuneActive(uint id, decimal value)
        {
            List<ClientTuningProposalResult> results;
            bool failed;
            TuningLibrary.Instance.ProposeChange(new List<ClientTuningProposal> { new ClientTuningProposal { Id = id, Value = value } }, out results, out failed);
            // The proposal is followed by ApplyChanges, so the new value is active when the test
            // goes on.
            TuningLibrary.Instance.ApplyChanges(false);
        }
    }
}
