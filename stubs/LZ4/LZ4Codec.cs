// Stand-in for lz4net's LZ4.LZ4Codec (not served): Wrap/Unwrap keep their meaning (LZ4-compressed
// bytes carrying their own header, readable only by Unwrap) on top of K4os.Compression.LZ4's
// pickle format. Output is not byte-compatible with lz4net's.
using K4os.Compression.LZ4;

namespace LZ4
{
    public static class LZ4Codec
    {
        public static byte[] Wrap(byte[] inputBuffer)
        {
            return LZ4Pickler.Pickle(inputBuffer);
        }

        public static byte[] Unwrap(byte[] inputBuffer)
        {
            return LZ4Pickler.Unpickle(inputBuffer);
        }
    }
}
