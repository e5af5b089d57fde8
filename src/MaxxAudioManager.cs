/*
 * Loads the MaxxAudio APO shell library at run time and drives its preset API: initialization for
 * an endpoint, the active sound mode, effects on/off, and change notifications. Calls must come in
 * order. LoadMaxxAudioLibrary resolves every export into the delegate fields. InitWavesFX then
 * creates the _wfx instance that every preset call takes. UninitWavesFX hands that instance back,
 * and ReleaseMaxxAudioLibrary frees the module. Most preset methods return false or -1 instead of
 * calling native code while _wfx or the delegate they need is unset. On/off state is a bit-flag
 * preset type, read through the current mode and written for every output/sound-mode pair.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Reflection;
using System.Runtime;

namespace ValteLio {
    public class MaxxAudioBackgroundResult {
        public bool bIsSupportMaxxAudio = false;
        public bool bIsAudioOn = false;
        public int nSoundMode = 0;
        public string strAudioType = "";
    }

    //  Called by the Waves library when a preset changes, with the user data given at registration
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void WAVES_CALLBACK_PRESET_CHANGED(IntPtr pUserData);

    public class MaxxAudioManager {
        // enum
        public enum BRIVERIA_SUBTYPE : int {
            /// <summary>
            /// Values are single bits OR-ed into a preset type. Bit 1 alone means effects off. With
            /// it clear, SetMaxxAudioOnOff adds 2 when the volume parameter is 0 and 4 when the
            /// leveler parameter is 0; otherwise it adds 8 or 16 depending on the leveler-select
            /// parameter.
            /// </summary>
            BRIVERIA_SUBTYPE_MAXXAUDIO_OFF = 1,
            BRIVERIA_SUBTYPE_MAXXVOLUME_OFF = 2,
            BRIVERIA_SUBTYPE_LEVELER_OFF = 4,
            BRIVERIA_SUBTYPE_LEVELER_NORMAL = 8,
            BRIVERIA_SUBTYPE_LEVELER_MIDNIGHT = 16
        }

        public enum MODE : int {
            /// <summary>
            /// MODE_CURRENT is passed in place of an output or sound mode index by
            /// SetActiveSoundMode (output mode) and GetMaxxAudioOnOff (both).
            /// </summary>
            MODE_CURRENT = -1,
            MODE_NULL = -2
        }

        // Delegate declarations
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate IntPtr WavesFX_Initialize(IntPtr strInit);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool WavesFX_Preset_GetActive(IntPtr wfx, ref int pnOutputMode, ref int pnSoundMode);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool WavesFX_Preset_GetCount(IntPtr wfx, ref int pnOutputModeCount, ref int pnSoundModeCount);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool WavesFX_Preset_GetParameter(IntPtr wfx, uint nParameter, ref double pdValue, int nOutputMode, int nSoundMode);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool WavesFX_Preset_GetType(IntPtr wfx, int nOutputMode, int nSoundMode, ref uint pnType);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool WavesFX_Preset_SetActive(IntPtr wfx, int nOutputMode, int nSoundMode);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool WavesFX_Preset_SetType(IntPtr wfx, int nOutputMode, int nSoundMode, uint nType);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool WavesFX_Uninitialize(IntPtr wfx);

        /// <summary>
        /// The delegate is marshaled to a native function pointer, and pUserData is handed back to
        /// it on each preset change.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate bool WavesFX_Preset_RegisterChangeNotification(IntPtr wfx, WAVES_CALLBACK_PRESET_CHANGED pCallbackFunc, IntPtr pUserData);


        // native function pointers
        WavesFX_Initialize pWavesFX_Initialize = null;
        /// <summary>
        /// Each delegate is null until LoadMaxxAudioLibrary resolves it, and null again after
        /// ReleaseMaxxAudioLibrary. Most preset methods check the one they call before using it.
        /// </summary>
        WavesFX_Preset_GetType pWavesFX_Preset_GetType = null;
        WavesFX_Preset_GetActive pWavesFX_Preset_GetActive = null;
        WavesFX_Preset_GetCount pWavesFX_Preset_GetCount = null;
        WavesFX_Preset_GetParameter pWavesFX_Preset_GetParameter = null;
        WavesFX_Preset_SetType pWavesFX_Preset_SetType = null;
        WavesFX_Preset_SetActive pWavesFX_Preset_SetActive = null;
        WavesFX_Uninitialize pWavesFX_Uninitialize = null;
        WavesFX_Preset_RegisterChangeNotification pWavesFX_Preset_RegisterChangeNotification = null;

        /// <summary>
        /// Returns true at once if already loaded. Every export is required: the first missing one
        /// frees the library, resets hMaxxAudioLib to zero and returns false, so loading can be retried.
        /// </summary>
        public bool LoadMaxxAudioLibrary() {
            if (hMaxxAudioLib != IntPtr.Zero) {
                return true;
            }

            // The module must sit next to the entry assembly and match the process bitness, so a
            // 64-bit process loads the 64-suffixed file.
            String strDllPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            if (Environment.Is64BitProcess)
                strDllPath += @"\MaxxAudioAPOShell64.dll";
            else
                strDllPath += @"\MaxxAudioAPOShell.dll";

            hMaxxAudioLib = DLLWrapper.LoadLibrary(strDllPath);
            if (hMaxxAudioLib != IntPtr.Zero)
            {
                pWavesFX_Initialize = (WavesFX_Initialize)DLLWrapper.GetFunctionAddress(hMaxxAudioLib, "WavesFX_Initialize", typeof(WavesFX_Initialize));
                if (pWavesFX_Initialize == null)
                {
                    Console.WriteLine("pWavesFX_Initialize fail.");
                    DLLWrapper.FreeLibrary(hMaxxAudioLib);
                    hMaxxAudioLib = IntPtr.Zero;
                    return false;
                }
                pWavesFX_Preset_GetType = (WavesFX_Preset_GetType)DLLWrapper.GetFunctionAddress(hMaxxAudioLib, "WavesFX_Preset_GetType", typeof(WavesFX_Preset_GetType));
                if (pWavesFX_Preset_GetType == null) {
                    DLLWrapper.FreeLibrary(hMaxxAudioLib);
                    hMaxxAudioLib = IntPtr.Zero;
                    return false;
                }
                pWavesFX_Preset_GetActive = (WavesFX_Preset_GetActive)DLLWrapper.GetFunctionAddress(hMaxxAudioLib, "WavesFX_Preset_GetActive", typeof(WavesFX_Preset_GetActive));
                if (pWavesFX_Preset_GetActive == null) {
                    DLLWrapper.FreeLibrary(hMaxxAudioLib);
                    hMaxxAudioLib = IntPtr.Zero;
                    return false;
                }
                pWavesFX_Preset_GetCount = (WavesFX_Preset_GetCount)DLLWrapper.GetFunctionAddress(hMaxxAudioLib, "WavesFX_Preset_GetCount", typeof(WavesFX_Preset_GetCount));
                if (pWavesFX_Preset_GetCount == null) {
                    DLLWrapper.FreeLibrary(hMaxxAudioLib);
                    hMaxxAudioLib = IntPtr.Zero;
                    return false;
                }
                pWavesFX_Preset_GetParameter = (WavesFX_Preset_GetParameter)DLLWrapper.GetFunctionAddress(hMaxxAudioLib, "WavesFX_Preset_GetParameter", typeof(WavesFX_Preset_GetParameter));
                if (pWavesFX_Preset_GetParameter == null) {
                    DLLWrapper.FreeLibrary(hMaxxAudioLib);
                    hMaxxAudioLib = IntPtr.Zero;
                    return false;
                }
                pWavesFX_Preset_SetType = (WavesFX_Preset_SetType)DLLWrapper.GetFunctionAddress(hMaxxAudioLib, "WavesFX_Preset_SetType", typeof(WavesFX_Preset_SetType));
                if (pWavesFX_Preset_SetType == null) {
                    DLLWrapper.FreeLibrary(hMaxxAudioLib);
                    hMaxxAudioLib = IntPtr.Zero;
                    return false;
                }
                pWavesFX_Preset_SetActive = (WavesFX_Preset_SetActive)DLLWrapper.GetFunctionAddress(hMaxxAudioLib, "WavesFX_Preset_SetActive", typeof(WavesFX_Preset_SetActive));
                if (pWavesFX_Preset_SetActive == null) {
                    DLLWrapper.FreeLibrary(hMaxxAudioLib);
                    hMaxxAudioLib = IntPtr.Zero;
                    return false;
                }
                pWavesFX_Uninitialize = (WavesFX_Uninitialize)DLLWrapper.GetFunctionAddress(hMaxxAudioLib, "WavesFX_Uninitialize", typeof(WavesFX_Uninitialize));
                if (pWavesFX_Uninitialize == null) {
                    DLLWrapper.FreeLibrary(hMaxxAudioLib);
                    hMaxxAudioLib = IntPtr.Zero;
                    return false;
                }
                pWavesFX_Preset_RegisterChangeNotification = (WavesFX_Preset_RegisterChangeNotification)DLLWrapper.GetFunctionAddress(hMaxxAudioLib, "WavesFX_Preset_RegisterChangeNotification", typeof(WavesFX_Preset_RegisterChangeNotification));
                if (pWavesFX_Preset_RegisterChangeNotification == null) {
                    DLLWrapper.FreeLibrary(hMaxxAudioLib);
                    hMaxxAudioLib = IntPtr.Zero;
                    return false;
                }
            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Clears the module, every delegate and _wfx, but never calls WavesFX_Uninitialize.
        /// UninitWavesFX must therefore run first if the native instance is to be released. Always
        /// returns true, even when nothing was loaded.
        /// </summary>
        public bool ReleaseMaxxAudioLibrary() {
            if (hMaxxAudioLib != IntPtr.Zero) {
                DLLWrapper.FreeLibrary(hMaxxAudioLib);
                hMaxxAudioLib = IntPtr.Zero;
                pWavesFX_Initialize = null;
                pWavesFX_Preset_GetType = null;
                pWavesFX_Preset_GetActive = null;
                pWavesFX_Preset_GetCount = null;
                pWavesFX_Preset_GetParameter = null;
                pWavesFX_Preset_SetType = null;
                pWavesFX_Preset_SetActive = null;
                pWavesFX_Uninitialize = null;
                pWavesFX_Preset_RegisterChangeNotification = null;
                _wfx = IntPtr.Zero;
            }
            return true;
        }

        /// <summary>
        /// Builds the init string from "APORenderGFX", appending ";" and the endpoint ID when that
        /// ID is non-empty. For example, "E1" gives "APORenderGFX;E1", and "" gives just
        /// "APORenderGFX".
        /// </summary>
        public bool InitWavesFX(string strEndpointID) {
            string strInit = "APORenderGFX";
            IntPtr varInit = IntPtr.Zero;
            try {
                if (strEndpointID.Length > 0) {
                    strInit = strInit + ";" + strEndpointID;
                }

                // Marshalled as an ANSI string in CoTaskMem and released on every path.
                varInit = Marshal.StringToCoTaskMemAnsi(strInit);
                // If the library is not loaded, the null delegate throws. A null strEndpointID
                // throws earlier, at the Length check. Either way the catch sets _wfx to zero and
                // returns false.
                _wfx = pWavesFX_Initialize(varInit);
                return (IntPtr.Zero != _wfx);
            }
            catch (Exception) {
                _wfx = IntPtr.Zero;
                return false;
            }
            finally {
                Marshal.FreeCoTaskMem(varInit);
            }
        }

        /// <summary>
        /// Returns false when there is no instance or the library is released. The native result is
        /// ignored, and _wfx is zeroed either way.
        /// </summary>
        public bool UninitWavesFX() {
            if (IntPtr.Zero == _wfx || null == pWavesFX_Uninitialize) {
                return false;
            }

            pWavesFX_Uninitialize(_wfx);
            _wfx = IntPtr.Zero;
            return true;
        }

        /// <summary>
        /// Returns -1 when not initialized. Otherwise it returns whatever the library wrote into
        /// nSoundMode, which stays 0 if nothing was written, because the Boolean result is not
        /// checked.
        /// </summary>
        public int GetActiveSoundMode() {
            if (IntPtr.Zero == _wfx || null == pWavesFX_Preset_GetActive) {
                return -1;
            }

            int nOutputMode = 0;
            int nSoundMode = 0;
            pWavesFX_Preset_GetActive(_wfx, ref nOutputMode, ref nSoundMode);
            return nSoundMode;
        }

        public bool SetActiveSoundMode(int nSoundMode) {
            if (IntPtr.Zero == _wfx || null == pWavesFX_Preset_SetActive) {
                return false;
            }

            return pWavesFX_Preset_SetActive(_wfx, (int)MODE.MODE_CURRENT, nSoundMode);
        }

        public bool GetMaxxAudioOnOff() {
            if (IntPtr.Zero == _wfx || null == pWavesFX_Preset_GetType) {
                return false;
            }

            uint nType = 0;
            pWavesFX_Preset_GetType(_wfx, (int)MODE.MODE_CURRENT, (int)MODE.MODE_CURRENT, ref nType);
            // Effects count as on when bit 1 is clear. For example, type 10 (2|8) reads as on, and
            // type 1 or 5 reads as off.
            return (0 == (nType & (uint)BRIVERIA_SUBTYPE.BRIVERIA_SUBTYPE_MAXXAUDIO_OFF));
        }

        /// <summary>
        /// Parameter numbers passed to WavesFX_Preset_GetParameter when rebuilding the preset type
        /// in SetMaxxAudioOnOff.
        /// </summary>
        uint MAAP_IVOLUME_ACTIVE = 20;
        uint MAAP_LEVELER_ACTIVE = 153;
        uint MAAP_IVOLUME_LEVELER_SELECT = 26;
        /// <summary>
        /// Writes a preset type to every output-mode × sound-mode pair reported by GetCount.
        /// Turning off writes type 1 everywhere. Turning on derives each pair's type from its own
        /// parameters, so each preset keeps its own volume and leveler choices.
        /// </summary>
        public bool SetMaxxAudioOnOff(bool bIsOn) {
            int outModeCount = 0;
            int soundModeCount = 0;

            if (IntPtr.Zero == _wfx || null == pWavesFX_Preset_GetCount ||
                null == pWavesFX_Preset_GetParameter || null == pWavesFX_Preset_SetType) {
                return false;
            }

            // If GetCount writes nothing, both counts stay 0, the loops do not run, and the method
            // still returns true. Per-pair native results are not checked either.
            pWavesFX_Preset_GetCount(_wfx, ref outModeCount, ref soundModeCount);
            for (int i = 0; i < outModeCount; ++i) {
                for (int j = 0; j < soundModeCount; ++j) {
                    uint nType = 0;
                    if (false == bIsOn) {
                        nType = (uint)BRIVERIA_SUBTYPE.BRIVERIA_SUBTYPE_MAXXAUDIO_OFF;
                    } else {
                        // Worked case: volume 1.0, leveler 1.0 and select 0.0 give type 8. Volume
                        // 0.0 with leveler 0.0 gives 2|4 = 6. Any parameter the library does not
                        // write stays 0.0 and counts as inactive.
                        double dVolumeActive = 0.0;
                        double dLevelerActive = 0.0;
                        pWavesFX_Preset_GetParameter(_wfx, MAAP_IVOLUME_ACTIVE, ref dVolumeActive, i, j);
                        pWavesFX_Preset_GetParameter(_wfx, MAAP_LEVELER_ACTIVE, ref dLevelerActive, i, j);
                        if (0.0 == dVolumeActive)
                            nType |= (uint)BRIVERIA_SUBTYPE.BRIVERIA_SUBTYPE_MAXXVOLUME_OFF;
                        if (0.0 == dLevelerActive) {
                            nType |= (uint)BRIVERIA_SUBTYPE.BRIVERIA_SUBTYPE_LEVELER_OFF;
                        } else {
                            double dLevelerSelect = 0.0;
                            pWavesFX_Preset_GetParameter(_wfx, MAAP_IVOLUME_LEVELER_SELECT, ref dLevelerSelect, i, j);
                            nType |= ((0.0 == dLevelerSelect) ? (uint)BRIVERIA_SUBTYPE.BRIVERIA_SUBTYPE_LEVELER_NORMAL : (uint)BRIVERIA_SUBTYPE.BRIVERIA_SUBTYPE_LEVELER_MIDNIGHT);
                        }
                    }

                    pWavesFX_Preset_SetType(_wfx, i, j, nType);
                }
            }
            return true;
        }

        /// <summary>
        /// The callback's user data is always IntPtr.Zero. The caller must keep cbInstance
        /// referenced for as long as it is registered, because the marshaled function pointer does
        /// not keep the delegate alive.
        /// </summary>
        public bool RegisterChangeEvent(WAVES_CALLBACK_PRESET_CHANGED cbInstance) {
            return pWavesFX_Preset_RegisterChangeNotification(_wfx, cbInstance, IntPtr.Zero);
        }

        /// <summary>
        /// Zero means the module is not loaded. LoadMaxxAudioLibrary uses it as its "already
        /// loaded" check.
        /// </summary>
        private IntPtr hMaxxAudioLib = IntPtr.Zero;
        /// <summary>
        /// Native instance returned by WavesFX_Initialize. Zero means not initialized, and it is
        /// passed as the first argument to every preset call.
        /// </summary>
        private IntPtr _wfx = IntPtr.Zero;
    }
}
