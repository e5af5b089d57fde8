/*
 * Reads and switches hardware state through an ACPI/WMI wrapper, stores the chosen power mode in a
 * per-user registry value, and posts a command to another window. Each hardware method creates its
 * own ATKAPI.ATKLib, initializes the device, makes one method call and then uninitializes it.
 * GetDockingStatus also updates the shared StaticTools.PAD_ONLY flag. PowerModeSwitchControl saves
 * the new mode through SetPowerModelSwitchControl only after the device confirms it, and
 * GetPowerModelSwitchControl reads that saved value back.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using ValteLio;

namespace ATKMethods
{
    public static class ATKHelper
    {
        public  static DOCKING_STATUS GetDockingStatus()
        {
            // Stays unknown if initialization fails, the call throws, or the reported value is
            // neither 0 nor 1.
            DOCKING_STATUS Docking_Status = DOCKING_STATUS.DS_UNKNONN;
            ATKAPI.ATKLib ValteLio = new ATKAPI.ATKLib();
            try
            {
                if (ValteLio.InitializeATKACPIdevice())
                {
                    uint iStatus = 0;
                    ValteLio.One_WMIMethod_INT(ATKAPI.ATKLib.STSD,
                        0x120063,
                        ref iStatus);
                    // Only the low four bits decide the result: 0x21 & 0xF = 1 gives connected,
                    // while 0x12 gives 2, which is treated as unknown.
                    uint iRes = (iStatus & 0xF);

                    if (iRes == 1)
                    {
                        Docking_Status = DOCKING_STATUS.DS_CONNECTED;
                        // PAD_ONLY is left unchanged in the unknown case, so it keeps whatever an
                        // earlier call set.
                        StaticTools.PAD_ONLY = false;
                    }
                    else if (iRes == 0)
                    {
                        Docking_Status = DOCKING_STATUS.DS_DISCONNECTED;
                        StaticTools.PAD_ONLY = true;
                    }
                    else
                    {
                        Docking_Status = DOCKING_STATUS.DS_UNKNONN;
                    }
                }

            }
            catch (Exception)
            {

            }
            finally
            {
                //Uninitial ACPI Device
                ValteLio.UninitializeATKACPIDevice();
            }
            // The finally block runs uninitialize even when initialization returned false or an
            // exception was swallowed.
            return Docking_Status;
        }


        /// <summary>
        /// The subkey under HKEY_CURRENT_USER that both the getter and the setter use.
        /// </summary>
        const string DEFINE_POWER_MODE_REGISTRY = "Software\\BRIVERIA\\BRIVERIA TransformerBook";

        public static PowerModeSwitch_Status GetPowerModelSwitchControl()
        {
            var temp = PowerModeSwitch_Status.PMS_STATUS_NB_MODE;
            RegistryKey currentUserkey = Registry.CurrentUser;
            if (currentUserkey != null)
            {
                RegistryKey tempKey = currentUserkey.OpenSubKey(DEFINE_POWER_MODE_REGISTRY);
                if(tempKey != null)
                {
                    // Falls back to notebook mode when the key or value is missing; the cast
                    // expects the stored DWORD to match an enum member.
                    temp = (PowerModeSwitch_Status)tempKey.GetValue("PowerModeStatus", PowerModeSwitch_Status.PMS_STATUS_NB_MODE);
                    tempKey.Close();
                }
                currentUserkey.Close();
            }
            return temp;
        }
        public static void SetPowerModelSwitchControl(PowerModeSwitch_Status Setting_Status)
        {
            RegistryKey currentUserkey = Registry.CurrentUser;
            if (currentUserkey != null)
            {
                // CreateSubKey opens the key if it exists and creates it otherwise, so the first
                // save works on a fresh profile.
                RegistryKey tempKey = currentUserkey.CreateSubKey(DEFINE_POWER_MODE_REGISTRY,
                    RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryOptions.None);
                if (tempKey != null)
                {
                    tempKey.SetValue("PowerModeStatus", Setting_Status, RegistryValueKind.DWord);
                    tempKey.Close();
                }
                currentUserkey.Close();
            }
        }

        public static PowerModeSwitch_Status PowerModeSwitchControl(PowerModeSwitch_CMD cmd)
        {
            // Unknown is returned when initialization fails, the command is unrecognized, or the
            // device does not report 1.
            var Setting_Status = PowerModeSwitch_Status.PMS_CMD_UNKNON;
            ATKAPI.ATKLib ValteLio = new ATKAPI.ATKLib();
            uint iStatus = 0;
            if (ValteLio.InitializeATKACPIdevice())
            {
                switch(cmd)
                {
                    case PowerModeSwitch_CMD.PMS_CMD_PAD_MODE:
                        // The third argument selects the mode: 0 here for pad mode and 1 in the
                        // notebook case.
                        ValteLio.Two_WMIMethod_INT(ATKAPI.ATKLib.SVED,
                        0x120062, 0,
                        ref iStatus);
                        // The registry is written only on success, so the stored value follows the
                        // last confirmed switch.
                        if (iStatus == 1)
                        {
                            Setting_Status = PowerModeSwitch_Status.PMS_STATUS_PAD_MODE;
                            SetPowerModelSwitchControl(PowerModeSwitch_Status.PMS_STATUS_PAD_MODE);
                        }
                        break;
                    case PowerModeSwitch_CMD.PMS_CMD_NB_MODE:
                        ValteLio.Two_WMIMethod_INT(ATKAPI.ATKLib.SVED,
                        0x120062, 1,
                        ref iStatus);
                        if (iStatus == 1)
                        {
                            Setting_Status = PowerModeSwitch_Status.PMS_STATUS_NB_MODE;
                            SetPowerModelSwitchControl(PowerModeSwitch_Status.PMS_STATUS_NB_MODE);
                        }
                        break;
                    default:
                        break;
                }
                // Uninitialize runs only when initialization succeeded.
                ValteLio.UninitializeATKACPIDevice();
            }
            return Setting_Status;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetDlgItem(IntPtr hDlg, int nIDDlgItem);

        [DllImport("User32.Dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint Msg, int wParam, IntPtr lParam);

        public static bool ShowDesktop()
        {
            bool bRtn = false;
            try
            {
                uint WM_COMMAND = 0x0111;
                // Returns false if the window is not found, if PostMessage fails, or if an
                // exception is swallowed.
                IntPtr hWnd = Win32Api.FindWindow("ATKMEDIA", "ATKMEDIA");
                if (hWnd != IntPtr.Zero)
                {
                    int wID = 2327;
                    int hKey = 31;
                    IntPtr tolPtr = GetDlgItem(hWnd, wID);
                    int wParam = MAKEWPARAM(wID, hKey);
                    bRtn = PostMessage(hWnd, WM_COMMAND, wParam, tolPtr);
                }
            }
            catch (Exception)
            {

            }
            return bRtn;
        }
        
        private static int MAKEWPARAM(int l, int h)
        {
            // Packs l into the low 16 bits and h into the high bits: (2327, 31) gives 2327 | (31
            // << 16) = 2327 + 2031616 = 2033943.
            return (l & 0xffff) | (h << 16);
        }
    }
}
