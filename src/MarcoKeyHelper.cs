/*
 * Loads a native macro-key library at run time and exposes its profiles: the count, a full list,
 * the current profile's name and ID, and switching to another profile. LoadMacroKeyDllLibrary must
 * succeed first. It stores the module handle in an instance field and the four resolved exports in
 * static fields. Each query checks the handle and returns a default (0, "None", UInt32.MaxValue or
 * false) when it is zero. Profile records come back through an AllocHGlobal buffer sized to
 * ProfileInfo, which is copied out with PtrToStructure and then freed. A successful profile switch
 * also posts a window message.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using System.Reflection;
using System.Runtime;



namespace ValteLio {
    public class MarcoKeyHelper {
        // Delegate declarations
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate Int32 GetProfileCount();

        /// <summary>
        /// Callers read the Boolean result as whether the native call filled the buffer at
        /// profileInfo, and read that buffer only when it is true.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate Boolean GetProfileInfo(Int32 index,  IntPtr profileInfo);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate Boolean GetCurrentProfile(IntPtr profileInfo);


        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate Boolean SetCurrentProfile(UInt32 ProfileID);


        // External APIs

        private static GetProfileCount pGetProfileCount;
        private static GetCurrentProfile pGetCurrentProfile;
        private static GetProfileInfo pGetProfileInfo;
        private static SetCurrentProfile pSetCurrentProfile;

        /// <summary>
        /// Returns true at once if the library is already loaded. Each export is looked up only if
        /// the previous one was found. One missing export frees the library and zeros hMacroKeyLib,
        /// so a later call can retry from scratch.
        /// </summary>
        public bool LoadMacroKeyDllLibrary() {
            bool bResult = false;
            if (hMacroKeyLib != IntPtr.Zero)
                return true;

            // The library is expected in the same folder as the entry assembly's executable.
            String strDllPath = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            
            // The file name follows the process's bitness, which the library must match.
            if (Environment.Is64BitProcess)
                strDllPath += @"\MacroKeyDll64.dll";
            else
                strDllPath += @"\MacroKeyDll.dll";

            hMacroKeyLib = DLLWrapper.LoadLibrary(strDllPath);
            if (hMacroKeyLib != IntPtr.Zero) {
                pGetProfileCount = (GetProfileCount)DLLWrapper.GetFunctionAddress(hMacroKeyLib, "GetProfileCount", typeof(GetProfileCount));
                bResult = (pGetProfileCount != null);
                if (bResult) {
                    pGetProfileInfo = (GetProfileInfo)DLLWrapper.GetFunctionAddress(hMacroKeyLib, "GetProfileInfo", typeof(GetProfileInfo));
                    bResult = (pGetProfileInfo != null);
                }
                if (bResult) {
                    pGetCurrentProfile = (GetCurrentProfile)DLLWrapper.GetFunctionAddress(hMacroKeyLib, "GetCurrentProfile", typeof(GetCurrentProfile));
                    bResult = (pGetCurrentProfile != null);
                }
                if (bResult) {
                    pSetCurrentProfile = (SetCurrentProfile)DLLWrapper.GetFunctionAddress(hMacroKeyLib, "SetCurrentProfile", typeof(SetCurrentProfile));
                    bResult = (pSetCurrentProfile != null);
                }

                // Any export that was found before the failure stays in its static field, but it
                // is reached only after a handle check.
                if (!bResult) {
                    DLLWrapper.FreeLibrary(hMacroKeyLib);
                    hMacroKeyLib = IntPtr.Zero;
                }
            }
            return bResult;
        }

        /// <summary>
        /// Only the handle is cleared. The static delegates keep their values but are called only
        /// when hMacroKeyLib is non-zero.
        /// </summary>
        public void ReleaseMacroKeyDllLibrary() {
            if (hMacroKeyLib != IntPtr.Zero) {
                DLLWrapper.FreeLibrary(hMacroKeyLib);
                hMacroKeyLib = IntPtr.Zero;
            }
        }

        public Int32 GetProfileItemCount() {
            if (hMacroKeyLib == IntPtr.Zero)
                return 0;
            return pGetProfileCount(); 
        }
        public string GetCurrentProfileName() {
            // "None" is returned when the library is not loaded, when the native call fails, or
            // when it reports ID UInt32.MaxValue.
            string strResult = "None";
            if (hMacroKeyLib != IntPtr.Zero) {
                ProfileInfo ProfileItem = new ProfileInfo();
                // Size is 4 bytes for ID plus 20 UTF-16 characters (40 bytes), so 44 bytes.
                IntPtr memptr = Marshal.AllocHGlobal(Marshal.SizeOf(ProfileItem));
                if ( pGetCurrentProfile(memptr) ) {
                    ProfileItem = (ProfileInfo)Marshal.PtrToStructure(memptr, typeof(ProfileInfo));
                    if (ProfileItem.ID != UInt32.MaxValue) {
                        strResult = ProfileItem.ProfileName;
                    }
                }
                Marshal.FreeHGlobal(memptr);
            }
            return strResult;
        }
        public UInt32 GetCurrentProfileID() {
            // UInt32.MaxValue doubles as the "no profile" value, the same one
            // GetCurrentProfileName checks.
            UInt32 ProfileID = UInt32.MaxValue;
            if (hMacroKeyLib != IntPtr.Zero) {
                ProfileInfo ProfileItem = new ProfileInfo();
                IntPtr memptr = Marshal.AllocHGlobal(Marshal.SizeOf(ProfileItem));
                if (pGetCurrentProfile(memptr)) {
                    ProfileItem = (ProfileInfo)Marshal.PtrToStructure(memptr, typeof(ProfileInfo));
                    ProfileID = ProfileItem.ID;
                }
                Marshal.FreeHGlobal(memptr);
            }
            return ProfileID;
        }

        public bool SetCurrentUsedProfile(UInt32 ProfileItemID) {
            bool bResult = false;
            if (hMacroKeyLib != IntPtr.Zero) {
                if (pSetCurrentProfile(ProfileItemID)) {
                    bResult = true;
                    // Reads the profile back and sets it once more if it did not take. The retry's
                    // result is ignored, and the return value reflects only the first call.
                    if (GetCurrentProfileID() != ProfileItemID)
                        pSetCurrentProfile(ProfileItemID);
                    // 0xFFFF is HWND_BROADCAST, so the profile-change message is posted to every
                    // top-level window. It is sent only after a successful set.
                    Win32Api.PostMessage((System.IntPtr)0xFFFF, StaticTools.RootWindow.MSG__MARCOKEY_PROFILE_CHANGE_EVENT, 170, 4);
                }
            }
            return bResult;
        }

        public Int32 GetProfileItemsList(out ProfileInfo[] ProfileList) {
            ProfileList = null;
            Int32 nItemCount = GetProfileItemCount();
            // One buffer is reused for every index. An entry whose GetProfileInfo call fails keeps
            // its default (ID 0, ProfileName null). When the library is not loaded, the count is 0
            // and an empty array, not null, is returned.
            IntPtr memptr = Marshal.AllocHGlobal(Marshal.SizeOf(new ProfileInfo()));
            ProfileList = new ProfileInfo[nItemCount];
            for (Int32 i = 0; i < nItemCount; i++)
            {
                if (pGetProfileInfo(i, memptr))
                {
                    ProfileList[i] = (ProfileInfo)Marshal.PtrToStructure(memptr, typeof(ProfileInfo));
                }
            }
            Marshal.FreeHGlobal(memptr);

            return nItemCount;
        }

        /// <summary>
        /// Sequential Unicode layout: a UInt32 ID followed by a fixed 20-character inline name. It
        /// must match the native record byte for byte, because it is copied straight from the
        /// native buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ProfileInfo {
            // Members
            public UInt32 ID;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public String ProfileName;
        }



        /// <summary>
        /// Zero means not loaded. The delegate fields above are static and so shared by all
        /// instances, while this handle belongs to one instance.
        /// </summary>
        IntPtr hMacroKeyLib = IntPtr.Zero;
    }
}
