/*
 * Tests the static MaxxAudio manager against a preset file whose path the manager reads from
 * VALTELIO_MAXXAUDIO_PRESETS. xUnit builds a new instance for each test, so each test gets a fresh
 * file, and Dispose tears the manager down afterwards. The tests cover init, reading and setting
 * the on state and sound mode, the change callback, repeated init and deinit, how presets are
 * rewritten, and init failing without the library.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using ValteLio;
using Xunit;

namespace ValteLio.Tests
{
    public class BriveriaMaxxAudioManagerTests : IDisposable
    {
        private readonly string _presetFile = Path.GetTempFileName();

        public BriveriaMaxxAudioManagerTests()
        {
            // The variable is set for the whole process before the test body runs, so init finds
            // this test's file.
            Environment.SetEnvironmentVariable("VALTELIO_MAXXAUDIO_PRESETS", _presetFile);
        }

        public void Dispose()
        {
            // Deinit runs even after a failed test, so the static manager does not carry over into
            // the next one.
            BriveriaMaxxAudioManager.DeInitMaxxAudioManager();
            File.Delete(_presetFile);
        }

        [Fact]
        public void InitGetSetRegisterAndDeinit()
        {
            // The active preset has type 5: the OFF bit with the leveler off, which reads as off.
            File.WriteAllText(_presetFile, "active 0 0\npreset 0 0 5 20=1 153=0\npreset 0 1 1 20=1 153=0\n");
            int nChanges = 0;
            WAVES_CALLBACK_PRESET_CHANGED callback = userData => nChanges++;

            Assert.True(BriveriaMaxxAudioManager.InitMaxxAudioManager());
            bool bIsOn = true;
            int nSoundMode = -1;
            Assert.True(BriveriaMaxxAudioManager.GetMaxxAudioValue(ref bIsOn, ref nSoundMode));
            Assert.False(bIsOn);
            Assert.Equal(0, nSoundMode);

            Assert.True(BriveriaMaxxAudioManager.RegisterChangeEvent(callback));
            Assert.True(BriveriaMaxxAudioManager.SetMaxxAudioValue(true, 1));
            // At least one callback is required, not exactly one.
            Assert.True(nChanges > 0);
            Assert.True(BriveriaMaxxAudioManager.GetMaxxAudioValue(ref bIsOn, ref nSoundMode));
            Assert.True(bIsOn);
            Assert.Equal(1, nSoundMode);
            // KeepAlive keeps the registered delegate from being collected before this point.
            GC.KeepAlive(callback);

            // A second init keeps the working manager.
            Assert.True(BriveriaMaxxAudioManager.InitMaxxAudioManager());
            Assert.True(BriveriaMaxxAudioManager.GetMaxxAudioValue(ref bIsOn, ref nSoundMode));
            // Releasing the library ends the session with it.
            BriveriaMaxxAudioManager._maxxAudioMgr.ReleaseMaxxAudioLibrary();
            // _maxxAudioMgr is read directly, so it must stay visible to this assembly.
            Assert.False(BriveriaMaxxAudioManager._maxxAudioMgr.UninitWavesFX());

            Assert.True(BriveriaMaxxAudioManager.DeInitMaxxAudioManager());
            Assert.False(BriveriaMaxxAudioManager.GetMaxxAudioValue(ref bIsOn, ref nSoundMode));
            Assert.False(BriveriaMaxxAudioManager.RegisterChangeEvent(callback));
        }

        [Fact]
        public void SetOnWritesEachPresetTypeFromItsParameters()
        {
            File.WriteAllText(_presetFile, "active 0 0\n" +
                "preset 0 0 1 20=1 153=1 26=0\n" +
                "preset 0 1 1 20=0 153=0 26=1\n" +
                "preset 1 0 1 20=1 153=1 26=1\n" +
                "preset 1 1 1 20=0 153=1 26=0\n");

            Assert.True(BriveriaMaxxAudioManager.InitMaxxAudioManager());
            Assert.True(BriveriaMaxxAudioManager.SetMaxxAudioValue(true, 0));

            string strPresets = File.ReadAllText(_presetFile);
            // The trailing space stops a shorter type from matching: without it, "preset 1 0 1"
            // would also match "preset 1 0 16 ".
            Assert.Contains("preset 0 0 8 ", strPresets);
            Assert.Contains("preset 0 1 6 ", strPresets);
            Assert.Contains("preset 1 0 16 ", strPresets);
            Assert.Contains("preset 1 1 10 ", strPresets);

            // Off gives every preset the OFF type alone.
            Assert.True(BriveriaMaxxAudioManager.SetMaxxAudioValue(false, 0));
            // 4 is the number of preset lines in the file, so all of them must now have type 1.
            Assert.Equal(4, Regex.Matches(File.ReadAllText(_presetFile), @"preset \d \d 1 ").Count);
        }

        [Fact]
        public void InitFailsWhenTheLibraryIsAbsent()
        {
            // The preset file is valid here, so the failure comes from the missing library alone.
            File.WriteAllText(_presetFile, "active 0 0\npreset 0 0 6\n");
            string strLibrary = Path.Combine(Path.GetDirectoryName(typeof(MaxxAudioManager).Assembly.Location), "MaxxAudioAPOShell64.dll");
            // The library beside the manager's assembly is moved aside and moved back in finally,
            // so later tests still find it.
            File.Move(strLibrary, strLibrary + ".absent");
            try
            {
                Assert.False(BriveriaMaxxAudioManager.InitMaxxAudioManager());
                Assert.Null(BriveriaMaxxAudioManager._maxxAudioMgr);
            }
            finally
            {
                File.Move(strLibrary + ".absent", strLibrary);
            }
        }
    }
}
