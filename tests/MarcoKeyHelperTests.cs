/*
 * Tests the macro-key helper against a profile file named by VALTELIO_MACROKEY_PROFILES, which
 * holds a current-ID line and then one ID and name per line. The helper is checked both loaded and
 * not loaded.
 */
using System;
using System.IO;
using ValteLio;
using Xunit;

namespace ValteLio.Tests
{
    public class MarcoKeyHelperTests : IDisposable
    {
        private readonly string _profileFile = Path.GetTempFileName();

        public MarcoKeyHelperTests()
        {
            Environment.SetEnvironmentVariable("VALTELIO_MACROKEY_PROFILES", _profileFile);
        }

        public void Dispose()
        {
            // Only the file is removed; the environment variable stays set for the process.
            File.Delete(_profileFile);
        }

        [Fact]
        public void ReadsTheProfilesAndTheCurrentOne()
        {
            File.WriteAllText(_profileFile, "current 7\n3 Office\n7 Racing\n9 Strategy\n");
            MarcoKeyHelper helper = new MarcoKeyHelper();

            Assert.True(helper.LoadMacroKeyDllLibrary());
            Assert.Equal(3, helper.GetProfileItemCount());
            MarcoKeyHelper.ProfileInfo[] profiles;
            Assert.Equal(3, helper.GetProfileItemsList(out profiles));
            // Profiles come back in file order, and the current name is looked up by the ID on the
            // current line.
            Assert.Equal(new uint[] { 3, 7, 9 }, Array.ConvertAll(profiles, p => p.ID));
            Assert.Equal(new[] { "Office", "Racing", "Strategy" }, Array.ConvertAll(profiles, p => p.ProfileName));
            Assert.Equal("Racing", helper.GetCurrentProfileName());
            Assert.Equal(7u, helper.GetCurrentProfileID());
            helper.ReleaseMacroKeyDllLibrary();
        }

        [Fact]
        public void NotLoadedGivesNoneAndNoID()
        {
            File.WriteAllText(_profileFile, "current 7\n7 Racing\n");
            MarcoKeyHelper helper = new MarcoKeyHelper();

            Assert.Equal("None", helper.GetCurrentProfileName());
            // Without loading, the helper reports UInt32.MaxValue and no profiles, even though the
            // file names a profile.
            Assert.Equal(UInt32.MaxValue, helper.GetCurrentProfileID());
            Assert.Equal(0, helper.GetProfileItemCount());
        }
    }
}
