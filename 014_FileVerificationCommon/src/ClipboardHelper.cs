/*
 * Puts a string on the clipboard under a format name chosen by the caller and reads it back.
 * SetData compresses the text with Lz4Lib.CompressStr and stores it in a CusCopyInfo; GetData
 * decompresses it for the same key. HasData only tests whether that format is present.
 * WordHtmlStrCopyKey is one such format name.
 */
using FileVerification.Common;
using System;
using System.Runtime.CompilerServices;
using System.Windows;

namespace FileVerification.Common
{
    public class ClipboardHelper
    {
        /// <summary>
        /// word复制的html格式字符串
        /// </summary>
        public const string WordHtmlStrCopyKey = "WordHtmlStrCopyKey";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetData(string key, string data)
        {
            CusCopyInfo cusCopyInfo = new CusCopyInfo();
            cusCopyInfo.CopyStr = Lz4Lib.CompressStr(data);
            DataObject dataObject = new DataObject();
            dataObject.SetData(key, cusCopyInfo);
            Clipboard.SetDataObject(dataObject);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetData(string key)
        {
            var ido = Clipboard.GetDataObject();
            if (ido != null)
            {
                // The cast throws InvalidCastException if the key holds an object of another type.
                CusCopyInfo cusCopyInfo = (CusCopyInfo)ido.GetData(key);
                if (cusCopyInfo != null)
                {
                    return Lz4Lib.DecompressStr(cusCopyInfo.CopyStr);
                }
            }
            return string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HasData(string key)
        {
            var ido = Clipboard.GetDataObject();
            if (ido != null)
            {
                return ido.GetData(key) != null;
            }
            return false;
        }
    }

    /// <summary>
    /// Marked serializable so the clipboard can store the object.
    /// </summary>
    [Serializable]
    public class CusCopyInfo
    {
        public string CopyStr { get; set; }
    }
}
