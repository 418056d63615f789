// Stand-in for LockLib's NT88 dongle API as 005_ClientDLL's DongleSession calls it.
// The dongle is a device and none is attached here: FindKey fills no handle and every call
// returns NoDevice, a nonzero status.
using System;
using System.Text;

namespace LockLib
{
    public static class NT88LockAPI
    {
        /// <summary>Status every call returns: no dongle is attached.</summary>
        public const int NoDevice = 1;

        public static int FindKey(IntPtr libraryHandle, string password, int[] keyHandles, int[] keyCount)
        {
            return NoDevice;
        }

        public static int Login(IntPtr libraryHandle, int keyHandle, string password)
        {
            return NoDevice;
        }

        public static int Read(IntPtr libraryHandle, int keyHandle, int address, int length, byte[] buffer)
        {
            return NoDevice;
        }

        public static int Write(IntPtr libraryHandle, int keyHandle, int address, int length, byte[] buffer)
        {
            return NoDevice;
        }

        public static int Key3DESCBCEncrypt(IntPtr libraryHandle, int keyHandle, byte[] key, byte[] buffer, int length)
        {
            return NoDevice;
        }

        public static int Key3DESCBCDecrypt(IntPtr libraryHandle, int keyHandle, byte[] key, byte[] buffer, int length)
        {
            return NoDevice;
        }

        public static int GetHardwareID(IntPtr libraryHandle, int keyHandle, StringBuilder hardwareId)
        {
            return NoDevice;
        }
    }
}
