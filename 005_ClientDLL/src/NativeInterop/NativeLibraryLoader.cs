using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;

namespace NativeInterop
{
    class NativeLibraryLoader
    {
        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        public static extern IntPtr LoadLibrary(string libraryPath);

        // Gets the procedure address
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress")]
        public static extern IntPtr GetProcAddress(IntPtr libraryHandle, string functionName);

        // Free the Library
        [DllImport("kernel32", EntryPoint = "FreeLibrary", SetLastError = true)]
        public static extern bool FreeLibrary(IntPtr libraryHandle);

        public static Delegate GetNativeDelegate(IntPtr libraryHandle, string functionName, Type delegateType)
        {
            if (libraryHandle == IntPtr.Zero)
            {
                throw new Exception(Strings.StringTable.BUFrVKMXkW(6854));
            }

            IntPtr re = GetProcAddress(libraryHandle, functionName);

            if (re == IntPtr.Zero)
            {
                throw new Exception(string.Format(Strings.StringTable.BUFrVKMXkW(6876), functionName));
            }
            return Marshal.GetDelegateForFunctionPointer(re, delegateType);
        }


    }

}
