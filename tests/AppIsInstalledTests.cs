/*
 * Checks installed-tool detection by writing the registry values it reads and the program files
 * they point to, then deleting each file to see detection fail. Writing under HKEY_LOCAL_MACHINE
 * needs an elevated test run.
 */
using System.IO;
using AppInstallHelper;
using Microsoft.Win32;
using Xunit;

namespace ValteLio.Tests
{
    public class AppIsInstalledTests
    {
        [Fact]
        public void GPUTweakIsInstalledWhenItsInstalledDirHoldsTheProgram()
        {
            // A random folder name keeps separate runs from sharing files.
            string strDir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            File.WriteAllText(Path.Combine(strDir, "GPUTweak.exe"), "");
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\BRIVERIA\GPU Tweak"))
            {
                key.SetValue("InstalledDir", strDir);
            }
            try
            {
                string strPath = null;
                Assert.True(AppIsInstalled.GPUTweakIsInstalled(ref strPath));
                // The path is InstalledDir with \GPUTweak.exe appended.
                Assert.Equal(strDir + @"\GPUTweak.exe", strPath);

                File.Delete(Path.Combine(strDir, "GPUTweak.exe"));
                // The registry value is still there, so false here comes from the missing file
                // alone.
                Assert.False(AppIsInstalled.GPUTweakIsInstalled(ref strPath));
            }
            finally
            {
                // finally removes the key and the folder even when an assertion fails.
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\BRIVERIA\GPU Tweak");
                Directory.Delete(strDir, true);
            }
        }

        [Fact]
        public void SplendidIsInstalledWhenItsPathNamesAProgramThatExists()
        {
            string strExe = Path.GetTempFileName();
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Wow6432Node\BRIVERIA\BRIVERIA Splendid"))
            {
                // The Path value names the program file itself, not its folder, and comes back
                // unchanged.
                key.SetValue("Path", strExe);
            }
            try
            {
                string strPath = null;
                Assert.True(AppIsInstalled.SplendidIsInstalled(ref strPath));
                Assert.Equal(strExe, strPath);

                File.Delete(strExe);
                Assert.False(AppIsInstalled.SplendidIsInstalled(ref strPath));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Wow6432Node\BRIVERIA\BRIVERIA Splendid");
            }
        }
    }
}
