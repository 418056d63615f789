// Stand-in for LockLib's SenseLock dongle API as 005_ClientDLL's BlockCipher calls it.
// The dongle is a device and none is attached here: every call returns NoDevice, a nonzero status.
namespace LockLib
{
    public static class SenseLockLRAPI
    {
        /// <summary>Status every call returns: no dongle is attached.</summary>
        public const int NoDevice = 1;

        public static int LIV_encrypt(int keyIndex, byte[] input, byte[] output)
        {
            return NoDevice;
        }

        public static int LIV_decrypt(int keyIndex, byte[] input, byte[] output)
        {
            return NoDevice;
        }
    }
}
