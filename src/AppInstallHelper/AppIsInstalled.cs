/*
 * Checks whether helper applications are installed, returning true only when the executable file
 * exists and writing the path it checked into the ref argument. Two methods read the install
 * location from HKEY_LOCAL_MACHINE values and catch any exception as false. The others test one or
 * two fixed paths under Program Files. After a false result the ref string may hold a path that
 * does not exist, the "NotFound" sentinel, or its old value if the registry key was missing.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace AppInstallHelper
{
    public static class AppIsInstalled
    {
        public static bool GPUTweakIsInstalled(ref string _strInstallPath)
        {
            bool bRes = false;
            try
            {
                RegistryKey key;
                if (Environment.Is64BitOperatingSystem)
                {
                    // On a 64-bit OS the 64-bit registry view is opened explicitly, so a 32-bit
                    // process reads the native key rather than a redirected one.
                    RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                    key = baseKey.OpenSubKey(@"SOFTWARE\BRIVERIA\GPU Tweak", false);
                }
                else
                {
                    RegistryKey localKey = Registry.LocalMachine;
                    key = localKey.OpenSubKey(@"SOFTWARE\BRIVERIA\GPU Tweak", false);
                }

                if (key != null)
                {
                    // "NotFound" is the default returned when the value is missing, and it is
                    // compared against on the next line.
                    _strInstallPath = key.GetValue("InstalledDir", "NotFound").ToString();
                    if (_strInstallPath != "NotFound")
                    {                        
                        // The stored value is a directory, so the executable name is appended
                        // before the existence check.
                        _strInstallPath = _strInstallPath + @"\GPUTweak.exe";
                        if (File.Exists(_strInstallPath))
                        {
                            bRes = true;
                        }                            
                    }

                    key.Close();
                }
            }
            catch (Exception)
            {
            }

            return bRes;
        }

        public static bool NVIDIAGetForceIsInstalled(ref string strExePath)
        {
            // The checked folder depends only on whether the OS is 64-bit, not on whether this
            // process is.
            if (Environment.Is64BitOperatingSystem)
            {
                strExePath = "C:\\Program Files (x86)\\NVIDIA Corporation\\NVIDIA GeForce Experience\\GFExperience.exe";
            }
            else
            {
                strExePath = "C:\\Program Files\\NVIDIA Corporation\\NVIDIA GeForce Experience\\GFExperience.exe";
            }

            return File.Exists(strExePath);
        }

        public static bool MarcoKeyIsInstalled(ref string strExePath)
        {
            strExePath = "C:\\Program Files (x86)\\BRIVERIA\\BRIVERIA ROG MacroKey\\MacroKey.exe";
            return File.Exists(strExePath);
        }

        public static bool GamingFirstIIIInstalled(ref string strExePath)
        {
            strExePath = "C:\\Program Files (x86)\\BRIVERIA\\ROG Game First III\\gameFirst3.exe";
            return File.Exists(strExePath);
        }

        public static bool SplendidIsInstalled(ref string _SplendidPath)
        {
            bool bRes = false;

            try
            {
                RegistryKey localKey = Registry.LocalMachine;
                RegistryKey key;

                // This method reaches the 32-bit node by writing the Wow6432Node path directly,
                // instead of choosing a RegistryView.
                if (Environment.Is64BitOperatingSystem)
                    key = localKey.OpenSubKey(@"SOFTWARE\Wow6432Node\BRIVERIA\BRIVERIA Splendid", false);
                else
                    key = localKey.OpenSubKey(@"SOFTWARE\BRIVERIA\BRIVERIA Splendid", false);

                if (key != null)
                {
                    // Unlike the directory value above, this value is treated as the full
                    // executable path and checked as it is.
                    _SplendidPath = key.GetValue("Path", "NotFound").ToString();
                    if (_SplendidPath != "NotFound" && File.Exists(_SplendidPath))
                    {
                        bRes = true;
                    }

                    key.Close();
                }
            }
            catch(Exception)
            {

            }

            return bRes;
        }

        public static bool MaxxAudioIsInstalled(ref string _maxxAudioPath)
        {
            // The second path is tried only when the first is missing; if neither exists, the ref
            // argument holds the second path.
            _maxxAudioPath = @"C:\Program Files\Realtek\Audio\HDA\MaxxAudioControl64.exe";
            bool bResult = File.Exists(_maxxAudioPath);
            if (!bResult)
            {
                _maxxAudioPath = @"C:\Program Files\Waves\MaxxAudio\MaxxAudioControl64.exe";
                bResult = File.Exists(_maxxAudioPath);
            }

            return bResult;
        }
    }

}
