/*
 * Declares four byte-packed record layouts for copying fixed-size data between managed code and
 * native memory. Pack = 1 removes all padding, so each struct's size is the plain sum of its
 * fields. Each byte array must hold exactly its SizeConst bytes when marshaled, or the marshaler
 * throws.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;

namespace App.Interop
{
    internal class InteropStructs
    {
        /// <summary>
        /// Under the default ANSI char set, Flag marshals as one byte, so this record is 2+3+1+8+2
        /// = 16 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct HeaderRecord
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] Prefix;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] Tag;

            public char Flag;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Key;

            /// <summary>
            /// ByValTStr counts the terminating null within SizeConst, so Code keeps at most one
            /// character.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2)]
            public string Code;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct AccountRecord
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string Name;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
            public string Description;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 0xA)]
            public string Number;
        }

        /// <summary>
        /// Fields total 1+8+4+1+26 = 40 bytes; the 4-byte Length sits right after Serial with no
        /// alignment gap.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct LicenseRecord
        {
            public char Kind;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] Serial;

            public int Length;

            public char Category;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 26)]
            public string Text;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ShortRecord
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] Version;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 22)]
            public string Title;
        }
    }
}
