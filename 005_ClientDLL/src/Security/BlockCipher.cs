/*
 * Encrypts or decrypts a byte array in 16-byte blocks with a key that LockLib.SenseLockLRAPI
 * selects by keyIndex. Each full block is copied into its own buffer, passed to LIV_encrypt or
 * LIV_decrypt, and the result is written at the same offset in output. A final block shorter than
 * 16 bytes is copied across unchanged. A nonzero status throws an exception whose message includes
 * that status.
 */
using System;

namespace Security
{
    class BlockCipher
    {
        /// <summary>
        /// Output must be at least as long as input. Example: a 40-byte input has its blocks at
        /// offsets 0 and 16 encrypted, and bytes 32 to 39 are copied as plain bytes. An empty input
        /// runs no iterations and leaves output unchanged.
        /// </summary>
        public static void Encrypt(int keyIndex, byte[] input, byte[] output)
        {
            int errorState;

            int length = 16;

            for (int offset = 0; offset < input.Length; offset += 16)
            {
                if ((input.Length - offset) < 16)
                {
                    length = input.Length - offset;
                }
                else
                {
                    length = 16;
                }

                if (length == 16)
                {
                    byte[] inputBlock = new byte[16];
                    Array.Copy(input, offset, inputBlock, 0, length);

                    byte[] outputBlock = new byte[16];
                    errorState = LockLib.SenseLockLRAPI.LIV_encrypt(keyIndex, inputBlock, outputBlock);
                    if (errorState != 0)
                    {
                        // Blocks written before the failing one stay transformed in output, so
                        // after an exception the output is only partly filled.
                        throw new Exception(String.Format(Strings.StringTable.Get(6206), errorState));
                    }
                    Array.Copy(outputBlock, 0, output, offset, length);
                }
                else
                {
                    // This tail is never passed to the device library.
                    Array.Copy(input, offset, output, offset, length);
                }
            }
        }

        /// <summary>
        /// Decrypt has the same structure as Encrypt. A tail that Encrypt copied as plain bytes is
        /// copied back unchanged.
        /// </summary>
        public static void Decrypt(int keyIndex, byte[] input, byte[] output)
        {
            int errorState;

            int length = 16;

            for (int offset = 0; offset < input.Length; offset += 16)
            {
                if ((input.Length - offset) < 16)
                {
                    length = input.Length - offset;
                }
                else
                {
                    length = 16;
                }

                if (length == 16)
                {
                    byte[] inputBlock = new byte[16];
                    Array.Copy(input, offset, inputBlock, 0, length);

                    byte[] outputBlock = new byte[16];
                    errorState = LockLib.SenseLockLRAPI.LIV_decrypt(keyIndex, inputBlock, outputBlock);
                    if (errorState != 0)
                    {
                        throw new Exception(string.Format(Strings.StringTable.Get(6206), errorState));
                    }
                    Array.Copy(outputBlock, 0, output, offset, length);
                }
                else
                {
                    Array.Copy(input, offset, output, offset, length);
                }
            }
        }
    }
}
