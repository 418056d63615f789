// Stand-in for LockLib's byte and name helpers as 005_ClientDLL calls them (DongleSession,
// frmAuthList). Plain conversions between text, bytes and packed structs; the module and
// software names the real library holds are not known here, so those lookups hand the code back.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace LockLib
{
    public static class Common
    {
        public static byte[] GetByteArray(string text)
        {
            return Encoding.Default.GetBytes(text);
        }

        public static string GetByteStr(byte[] bytes)
        {
            return bytes == null ? "" : Encoding.Default.GetString(bytes).TrimEnd('\0');
        }

        public static bool CheckBlank(byte[] bytes)
        {
            foreach (byte b in bytes)
            {
                if (b != 0)
                {
                    return false;
                }
            }
            return true;
        }

        public static object BytesToStuct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);
            if (size > bytes.Length)
            {
                return null;
            }
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(bytes, 0, buffer, size);
                return Marshal.PtrToStructure(buffer, type);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        public static byte[] StructToBytes(object structure)
        {
            int size = Marshal.SizeOf(structure);
            byte[] bytes = new byte[size];
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(structure, buffer, false);
                Marshal.Copy(buffer, bytes, 0, size);
                return bytes;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        public static string GetModuleName(string code)
        {
            return code;
        }

        public static string GetSoftNameByCode(string code)
        {
            return code;
        }
    }
}
