using System;
using System.IO;
using System.IO.Compression;
using ProtoBuf;

namespace FileVerification.Business.TorreTec
{
    /// <summary>
    /// Packs the cost-platform messages (GtPostData) as protobuf, optionally gzip-compressed, in
    /// base64 text.
    /// </summary>
    public static class ProtoBufHelper
    {
        public static string SerializeToString<T>(T data, bool compress = false)
        {
            using (var ms = new MemoryStream())
            {
                if (compress)
                {
                    using (var gz = new GZipStream(ms, CompressionMode.Compress, true))
                    {
                        Serializer.Serialize(gz, data);
                    }
                }
                else
                {
                    Serializer.Serialize(ms, data);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }

    /// <summary>
    /// Marks a GtZbInfo property whose value is compared with the bid file's project field of the
    /// same name (TorreTecManager.IsGtZbInfoDiff).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GtValueAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a GtZbInfo property that is left out of that comparison even if it carries GtValue.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class GtNotValueAttribute : Attribute
    {
    }
}
