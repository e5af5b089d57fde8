using System;
using System.Runtime.InteropServices;

namespace ValteLio {
	/// <summary>
	/// External DLL small toolkit
	/// Allow to load C++ DLL in runtime rather than compiled
	/// with ValteLio. 
	/// ValteLio can load and call DLL exported function and windows API need
	/// </summary>
    public class DLLWrapper {
        /// <summary>
        /// Open DLL use
        /// </summary>
        /// <param name="lpLibName">DLL full file path</param>
        [DllImport("kernel32", SetLastError = true)]
        public static extern IntPtr LoadLibrary(string lpLibName);

        /// <summary>
        /// Get exported function address
        /// </summary>
        /// <param name="hModule">DLLHandle come from <see cref="DLLWrapper.LoadLibrary(string)"/></param>
        /// <param name="lpProcName">Function name</param>
        [DllImport("kernel32", SetLastError = true)]
        public static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        /// <summary>
        /// Release DLL resource
        /// </summary>
        /// <param name="hModule">DLLHandle come from <see cref="DLLWrapper.LoadLibrary(string)"/></param>
        [DllImport("kernel32", SetLastError = true)]
        public static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// Get DLL functions's function pointer
        /// </summary>
        /// <param name="dllModule">DLLhandle</param>
        /// <param name="functionName">Function name</param>
        /// <param name="t">Delegate prototype</param>
        public static Delegate GetFunctionAddress(IntPtr dllModule, string functionName, Type t) {
            // GetProcAddress returns zero for a missing export. This is mapped to null so callers
            // test the delegate rather than the address.
            IntPtr address = GetProcAddress(dllModule, functionName);
            if (address == IntPtr.Zero) {
                return null;
            }
            // t must be a non-generic delegate type whose signature and UnmanagedFunctionPointer
            // calling convention match the export.
            return Marshal.GetDelegateForFunctionPointer(address, t);
        }

        /// <summary>
        /// Get delegate from a function pointer
        /// </summary>
        /// <param name="address">function pointer</param>
        /// <param name="t">Delegate prototype</param>
        public static Delegate GetDelegateFromIntPtr(IntPtr address, Type t) {
            // A zero address gives null instead of an exception.
            if (address == IntPtr.Zero) {
                return null;
            }
            return Marshal.GetDelegateForFunctionPointer(address, t);
        }

        /// <summary>
        /// Get delegate from a function pointer
        /// </summary>
        /// <param name="address">function pointer</param>
        /// <param name="t">Delegate prototype</param>
        public static Delegate GetDelegateFromIntPtr(Int32 address, Type t) {
            // Same rule as the IntPtr overload: zero gives null. Otherwise the value is widened to
            // IntPtr.
            if (address == 0) {
                return null;
            }
            return Marshal.GetDelegateForFunctionPointer(new IntPtr(address), t);
        }
    }
}
