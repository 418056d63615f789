/*
 * Opens a session with a USB hardware lock through a native library that is loaded once per
 * process, and reads or writes records stored at fixed offsets in the lock's memory. Each public
 * static Try method follows the same sequence: it builds a session, enumerates attached locks,
 * logs into each with the password until one has a matching account name, and then runs its read
 * or write. Every failure inside is caught and returned as false with a message. The library
 * handle and path are static and shared by all sessions, so LoadLibrary has to run before any Try
 * method.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using App.Interop;

namespace DongleAccess
{
    class DongleSession
    {
        /// <summary>
        /// Key passed with every 3DES call. The constructor replaces the initial 8-byte array with
        /// bytes derived from a string-table entry.
        /// </summary>
        private byte[] desKey;
        /// <summary>
        /// Filled by FindKey. Zero entries are treated as empty slots and skipped by the
        /// key-selection loops.
        /// </summary>
        private int[] keyHandles;
        private int[] keyCount;
        /// <summary>
        /// Handle that every read, write, crypto and hardware-id call targets. It is set by the
        /// login loops and stays on the last key visited.
        /// </summary>
        private int currentKeyHandle;
        /// <summary>
        /// Result code of the most recent checked native call. SelectKey reports it when no key
        /// matches.
        /// </summary>
        private int lastResult;
        private static IntPtr libraryHandle;
        private static string libraryPath;

        public DongleSession()
        {
            desKey = new byte[8];
            keyHandles = new int[8];
            keyCount = new int[2];
            // The same string-table entry is also used as the search argument in FindKeys.
            desKey = LockLib.Common.GetByteArray(Strings.StringTable.BUFrVKMXkW(1944).Substring(8));
        }

        private void FindKeys()
        {
            if (!IsLibraryGenuine())
            {
                // A failed library hash check formats the message with a fixed constant rather
                // than a native return code. Every guarded method does this.
                throw new Exception(string.Format(Strings.StringTable.BUFrVKMXkW(1980),-999999999));
            }
            int i;
            // On success this fills keyHandles and keyCount in place. A nonzero return is turned
            // into an exception.
            i = LockLib.NT88LockAPI.FindKey(libraryHandle, Strings.StringTable.BUFrVKMXkW(1944), keyHandles, keyCount);
            if (i != 0)
            {
                throw new Exception(string.Format(Strings.StringTable.BUFrVKMXkW(1980),i ));
            }            
        }
        private void Release()
        {
        }
        private void Login(string PWD)
        {
            if (!IsLibraryGenuine())
            {
                throw new Exception(string.Format(Strings.StringTable.BUFrVKMXkW(2018),-999999999));
            }
            // The result is kept in lastResult, so a later SelectKey failure can report the last
            // login code.
            lastResult = LockLib.NT88LockAPI.Login(libraryHandle, currentKeyHandle, PWD);
            if (lastResult != 0)
            {
                throw new Exception(string.Format(Strings.StringTable.BUFrVKMXkW(2018), lastResult));
            }
        }
        /// <summary>
        /// Returns the native status code without throwing, so each caller checks it. Non-zero
        /// means failure.
        /// </summary>
        private int Read(int Addr, int InBufLength, byte[] InByteBuffer)
        {
            if (!IsLibraryGenuine())
            {
                throw new Exception (string.Format(Strings.StringTable.BUFrVKMXkW(2050),-999999999));
            }
            return LockLib.NT88LockAPI.Read(libraryHandle, currentKeyHandle, Addr, InBufLength, InByteBuffer);
        }
        private int Write(int Addr, int OutBufLength, byte[] OutByteBuffer)
        {
            if (!IsLibraryGenuine())
            {
                throw new Exception(string.Format(Strings.StringTable.BUFrVKMXkW(2082),-999999999));
            }
            return LockLib.NT88LockAPI.Write(libraryHandle, currentKeyHandle, Addr, OutBufLength, OutByteBuffer);
        }
        /// <summary>
        /// Encrypts in place. Callers write the same array afterwards.
        /// </summary>
        private int Encrypt(byte[] dByteBuffer)
        {
            if (!IsLibraryGenuine())
            {
                throw new Exception(string.Format(Strings.StringTable.BUFrVKMXkW(2114),-999999999));
            }
            return LockLib.NT88LockAPI.Key3DESCBCEncrypt(libraryHandle, currentKeyHandle, desKey, dByteBuffer, dByteBuffer.Length);
        }
        /// <summary>
        /// Decrypts in place. Callers parse the same array after this call.
        /// </summary>
        private int Decrypt(byte[] dByteBuffer)
        {
            if (!IsLibraryGenuine())
            {
                throw new Exception(string.Format(Strings.StringTable.BUFrVKMXkW(2146), -999999999));
            }
            return LockLib.NT88LockAPI.Key3DESCBCDecrypt(libraryHandle, currentKeyHandle, desKey, dByteBuffer, dByteBuffer.Length);
        }
        private string GetHardwareId()
        {
            if (!IsLibraryGenuine())
            {
                throw new Exception(string.Format(Strings.StringTable.BUFrVKMXkW(2178), -999999999));
            }
            // The native call writes the id into this builder. Its capacity is set to 32
            // characters.
            StringBuilder hardwareId = new StringBuilder(32);
            int iRet = LockLib.NT88LockAPI.GetHardwareID(libraryHandle, currentKeyHandle, hardwareId);
            if (iRet != 0)
            {
                throw new Exception(string.Format(Strings.StringTable.BUFrVKMXkW(2178), iRet));
            }
            return hardwareId.ToString();
        }
        /// <summary>
        /// Hashes the library file with MD5 and accepts it if the uppercase hex matches either of
        /// two stored values. Every native wrapper calls this first, so the file is re-hashed for
        /// each operation.
        /// </summary>
        private bool IsLibraryGenuine()
        {
            string fileHash = FileHashing.FileHasher.HashFileMd5(libraryPath);
            if (fileHash.ToUpper() != Strings.StringTable.BUFrVKMXkW(2218) &&
                fileHash.ToUpper() != Strings.StringTable.BUFrVKMXkW(2286))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Logs into each non-empty handle with one password and collects three fields per key:
        /// account name, description, and the tags of all header records. A key whose login fails
        /// is logged and skipped. A read failure after a successful login is not caught here and
        /// aborts the whole listing.
        /// </summary>
        private List<Dictionary<string, string>> ListDevices(string PWD)
        {
            List<Dictionary<string, string>> linKey = 
                new List<Dictionary<string, string>>();
            foreach (int hID in keyHandles)
            {
                if (hID == 0)
                {
                    continue;
                }
                Dictionary<string, string> dic = new Dictionary<string, string>();
                try
                {
                    currentKeyHandle = hID;
                    Login(PWD);
                }
                catch (Exception ex)
                {
                    Diagnostics.LogHelper.LogException(Strings.StringTable.BUFrVKMXkW(2354), ex);
                    continue;
                }
                InteropStructs.AccountRecord pDomain = ReadAccountRecord();
                List<InteropStructs.HeaderRecord> lipAndMacList = ReadHeaderRecords();
                dic.Add(Strings.StringTable.BUFrVKMXkW(216), pDomain.Name);
                dic.Add(Strings.StringTable.BUFrVKMXkW(236), pDomain.Description);
                // Joins tags with a separator, so tags A, B and C become A+sep+B+sep+C. While the
                // accumulated text is still empty, the next tag replaces it without a separator.
                string lipAndMac = "";
                foreach(InteropStructs.HeaderRecord lm in lipAndMacList)
	            {
                    if (string.IsNullOrEmpty(lipAndMac))
                    {
		                lipAndMac = LockLib.Common.GetByteStr(lm.Tag);
                    }
                    else
                    {
                        lipAndMac += Strings.StringTable.BUFrVKMXkW(44) +
                            LockLib.Common.GetByteStr(lm.Tag);
                    }
	            }
                dic.Add(Strings.StringTable.BUFrVKMXkW(268), lipAndMac);
                linKey.Add(dic);
            }
            return linKey;
        }
        /// <summary>
        /// Tries each non-empty handle in turn. On the first key whose decrypted account name
        /// equals key, it stops with currentKeyHandle left on that key, so later reads and writes
        /// in the same session address it.
        /// </summary>
        private void SelectKey(string key, string PWD)
        {
            bool findKey = false;
            foreach (int hID in keyHandles)
            {
                if (hID == 0)
                {
                    continue;
                }
                try
                {
                    currentKeyHandle = hID;
                    Login(PWD);
                }
                catch (Exception ex)
                {
                    Diagnostics.LogHelper.LogException(Strings.StringTable.BUFrVKMXkW(2354), ex);
                    continue;
                }
                InteropStructs.AccountRecord pDomain = ReadAccountRecord();
                if (pDomain.Name == key)
                {
                    findKey = true;
                    break;
                }
            }
            if (!findKey)
            {
                // Reached when no key matched or no login succeeded. lastResult then holds the
                // last login or read code, which is 0 if logins succeeded but names differed.
                throw new Exception (string.Format(Strings.StringTable.BUFrVKMXkW(2370), lastResult ));
            }
        }

        /// <summary>
        /// Lock memory layout used by this class: short record at 0 (24 bytes), account record at
        /// 24 (80 bytes), license record at 104 (40 bytes), and header records at 224 (800 bytes).
        /// Each is read and then decrypted before it is marshalled into its struct.
        /// </summary>
        private InteropStructs.AccountRecord ReadAccountRecord()
        {
            byte[] pdbuffer = new byte[80];
            lastResult = Read(24, pdbuffer.Length, pdbuffer);
            if (lastResult != 0)
            {
                throw new Exception (string.Format(Strings.StringTable.BUFrVKMXkW(2394), lastResult ));
            }
            lastResult = Decrypt(pdbuffer);
            if (lastResult != 0)
            {
                throw new Exception (string.Format(Strings.StringTable.BUFrVKMXkW(2430), lastResult ));
            }
            InteropStructs.AccountRecord pdNew = (InteropStructs.AccountRecord)LockLib.Common.BytesToStuct(pdbuffer, typeof(InteropStructs.AccountRecord));
            return pdNew;
        }
        /// <summary>
        /// Reads bytes 104 to 143 and decrypts them into the license record. Callers also use it as
        /// a check, because it throws on any nonzero code.
        /// </summary>
        private InteropStructs.LicenseRecord ReadLicenseRecord()
        {
            byte[] mdbuffer = new byte[40];
            lastResult = Read(104, mdbuffer.Length, mdbuffer);
            if (lastResult != 0)
            {
                throw new Exception (string.Format(Strings.StringTable.BUFrVKMXkW(2466), lastResult ));
            }
            lastResult = Decrypt(mdbuffer);
            if (lastResult != 0)
            {
                throw new Exception (string.Format(Strings.StringTable.BUFrVKMXkW(2502), lastResult ));
            }
            InteropStructs.LicenseRecord mdNew = (InteropStructs.LicenseRecord)LockLib.Common.BytesToStuct(mdbuffer, typeof(InteropStructs.LicenseRecord));
            return mdNew;
        }
        /// <summary>
        /// Serializes, encrypts and then writes to offset 104. The buffer length comes from the
        /// struct's marshalled size.
        /// </summary>
        private void WriteLicenseRecord(InteropStructs.LicenseRecord mdNew)
        {
            byte[] buffer = LockLib.Common.StructToBytes(mdNew);
            lastResult = Encrypt(buffer);
            if (lastResult != 0)
            {
                throw new Exception(string.Format(Strings.StringTable.BUFrVKMXkW(2502), lastResult));
            }
            lastResult = Write(104, buffer.Length, buffer);
            if (lastResult != 0)
            {
                throw new Exception (string.Format(Strings.StringTable.BUFrVKMXkW(2538), lastResult ));
            }
        }
        /// <summary>
        /// Packs the records back to back from offset 0 of an 800-byte buffer. Unused space stays
        /// zero-filled, and the whole buffer is always encrypted and written, so old records past
        /// the new list are overwritten. The reader splits the area into 16-byte slots, giving 50
        /// slots. A list whose serialized size exceeds 800 bytes makes Array.Copy throw before
        /// anything is written.
        /// </summary>
        private void WriteHeaderRecords(List<InteropStructs.HeaderRecord> ipAndMacAddList)
        {
            byte[] ipAndMacBuffer = new byte[800];
            int i = 0;
            foreach (InteropStructs.HeaderRecord ipAndMacAdd in ipAndMacAddList)
            {
                byte[] ipbuffer = LockLib.Common.StructToBytes(ipAndMacAdd);
                Array.Copy(ipbuffer, 0, ipAndMacBuffer, i, ipbuffer.Length);
                i += ipbuffer.Length;
            }
            lastResult = Encrypt(ipAndMacBuffer);
            if (lastResult != 0)
            {
                throw new Exception(string.Format(Strings.StringTable.BUFrVKMXkW(2574), lastResult));
            }
            lastResult = Write(224, ipAndMacBuffer.Length, ipAndMacBuffer);
            if (lastResult != 0)
            {
                throw new Exception (string.Format(Strings.StringTable.BUFrVKMXkW(2614), lastResult ));
            }
        }
        /// <summary>
        /// Reads and decrypts the full 800-byte area, then parses it in 16-byte slots. Slots that
        /// CheckBlank reports as blank are skipped, so the result holds only occupied slots, in
        /// memory order.
        /// </summary>
        private List<InteropStructs.HeaderRecord> ReadHeaderRecords()
        {
            List<InteropStructs.HeaderRecord> ipAndMacAdd = new List<InteropStructs.HeaderRecord>();
            byte[] ipAndMacBuffer = new byte[800];
            lastResult = Read(224, ipAndMacBuffer.Length, ipAndMacBuffer);
            if (lastResult != 0)
            {
                throw new Exception (string.Format(Strings.StringTable.BUFrVKMXkW(2654), lastResult ));
            }
            lastResult = Decrypt(ipAndMacBuffer);
            if (lastResult != 0)
            {
                throw new Exception (string.Format(Strings.StringTable.BUFrVKMXkW(2694), lastResult ));
            }
            for (int i = 0; i < ipAndMacBuffer.Length; i += 16)
            {
                byte[] tbuffer = new byte[16];
                Array.Copy(ipAndMacBuffer, i, tbuffer, 0, tbuffer.Length);
                if (!LockLib.Common.CheckBlank(tbuffer))
                {
                    InteropStructs.HeaderRecord ipAdd =
                        (InteropStructs.HeaderRecord)LockLib.Common.BytesToStuct(tbuffer, 
                        typeof(InteropStructs.HeaderRecord));//从ipAndMacBuffer获取结构并填充
                    ipAndMacAdd.Add(ipAdd);
                }
            }
            return ipAndMacAdd;
        }
        /// <summary>
        /// Reads the 24-byte record at offset 0 that TryVerifyDongle compares against a stored
        /// title.
        /// </summary>
        private InteropStructs.ShortRecord ReadShortRecord()
        {
            byte[] fdbuffer = new byte[24];
            lastResult = Read(0, fdbuffer.Length, fdbuffer);
            lastResult = Decrypt(fdbuffer);
            if (lastResult != 0)
            {
                throw new Exception (string.Format(Strings.StringTable.BUFrVKMXkW(2730), lastResult ));
            }
            InteropStructs.ShortRecord fdNew = (InteropStructs.ShortRecord)LockLib.Common.BytesToStuct(fdbuffer, typeof(InteropStructs.ShortRecord));
            return fdNew;
        }

        /// <summary>
        /// Stores the path and handle in static fields shared by every session. IsLibraryGenuine
        /// hashes this same path.
        /// </summary>
        public static void LoadLibrary(string path)
        {
            libraryPath = path;
            libraryHandle = NativeInterop.NativeLibraryLoader.LoadLibrary(path);
        }

        /// <summary>
        /// Does nothing when no library is loaded. If FreeLibrary reports failure, the handle is
        /// kept and the file is not deleted.
        /// </summary>
        public static void UnloadLibrary()
        {
            if (libraryHandle != IntPtr.Zero)
            {
                bool isOk = NativeInterop.NativeLibraryLoader.FreeLibrary(libraryHandle);
                if (isOk)
                {
                    libraryHandle = IntPtr.Zero;
                    try
                    {
                        // The library file is deleted after unloading. A delete error is only
                        // logged.
                        System.IO.File.Delete(libraryPath);
                    }
                    catch (Exception ex)
                    {
                        Diagnostics.LogHelper.LogError(Strings.StringTable.BUFrVKMXkW(2766)
                            + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Succeeds only when the selected key's short-record title equals a stored value. Any
        /// thrown step, including hash, find, login or decrypt, becomes errorMsg and false.
        /// </summary>
        public static bool TryVerifyDongle(string key, string PWD, out string errorMsg)
        {
            errorMsg = "";
            DongleSession lock_api = new DongleSession();
            try
            {
                lock_api.FindKeys();
                lock_api.SelectKey(key, PWD);
                if (lock_api.ReadShortRecord().Title == Strings.StringTable.BUFrVKMXkW(2790))
                {
                    return true;
                }
                errorMsg = Strings.StringTable.BUFrVKMXkW(2802);
                return false;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
            finally
            {
                lock_api.Release();
            }
        }

        /// <summary>
        /// Writes the header records first and then marks the license record: kind '1', serial set
        /// to the current time formatted as text, and length 0. If the license write fails, the
        /// header area has already been replaced.
        /// </summary>
        public static bool TryStampRecord(string key, 
                                      string PWD, 
                                      List<InteropStructs.HeaderRecord> ipAndMacList, 
                                      out string errorMsg)
        {
            errorMsg = "";
            DongleSession lock_api = new DongleSession();
            try
            {
                lock_api.FindKeys();
                lock_api.SelectKey(key, PWD);
                lock_api.WriteHeaderRecords(ipAndMacList);
                InteropStructs.LicenseRecord mDomain = lock_api.ReadLicenseRecord();
                // TryReadCheckedDetails accepts a key only when this kind value is present.
                mDomain.Kind = '1';
                mDomain.Serial = LockLib.Common.GetByteArray(DateTime.Now.ToString(Strings.StringTable.BUFrVKMXkW(1334)));
                mDomain.Length = 0;
                lock_api.WriteLicenseRecord(mDomain);
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
            finally
            {
                lock_api.Release();
            }
        }

        /// <summary>
        /// Replaces the caller's list only on success. On failure, the ref argument keeps its
        /// previous value.
        /// </summary>
        public static bool TryReadKeyEntries(string key, 
                                      string PWD, 
                                      ref List<InteropStructs.HeaderRecord> ipAndMacList, 
                                      out string errorMsg)
        {
            errorMsg = "";
            DongleSession lock_api = new DongleSession();
            try
            {
                lock_api.FindKeys();
                lock_api.SelectKey(key, PWD);
                ipAndMacList = lock_api.ReadHeaderRecords();
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
            finally
            {
                lock_api.Release();
            }
        }

        /// <summary>
        /// Returns the selected key's license record through the ref argument. The argument is left
        /// unchanged on failure.
        /// </summary>
        public static bool TryReadStatusRecord(string key, 
                                      string PWD,
                                      ref InteropStructs.LicenseRecord masterDomain,
                                      out string errorMsg)
        {
            errorMsg = "";
            DongleSession lock_api = new DongleSession();
            try
            {
                lock_api.FindKeys();
                lock_api.SelectKey(key, PWD);
                masterDomain = lock_api.ReadLicenseRecord();
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
            finally
            {
                lock_api.Release();
            }
        }

        /// <summary>
        /// Writes the caller's license record to offset 104 of the selected key as given. No fields
        /// are adjusted first.
        /// </summary>
        public static bool TryWriteStatusRecord(string key, 
                                      string PWD,
                                      InteropStructs.LicenseRecord masterDomain,
                                      out string errorMsg)
        {
            errorMsg = "";
            DongleSession lock_api = new DongleSession();
            try
            {
                lock_api.FindKeys();
                lock_api.SelectKey(key, PWD);
                lock_api.WriteLicenseRecord(masterDomain);
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
            finally
            {
                lock_api.Release();
            }
        }

        /// <summary>
        /// Refuses keys whose license kind is not '1', the value TryStampRecord sets. It then
        /// returns the account record and the lock's hardware id.
        /// </summary>
        public static bool TryReadCheckedDetails(string key, 
                                      string PWD, 
                                      ref InteropStructs.AccountRecord pDomain, 
                                      ref string hDisk, 
                                      out string errorMsg)
        {
            errorMsg = "";
            DongleSession lock_api = new DongleSession();
            try
            {
                lock_api.FindKeys();
                lock_api.SelectKey(key, PWD);
                if (lock_api.ReadLicenseRecord().Kind != '1')
                {
                    errorMsg = Strings.StringTable.BUFrVKMXkW(2816);
                    return false;
                }
                pDomain = lock_api.ReadAccountRecord();
                hDisk = lock_api.GetHardwareId();
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
            finally
            {
                lock_api.Release();
            }
        }

        /// <summary>
        /// Same as TryReadCheckedDetails without the kind test. The license read remains, so an
        /// unreadable license record still fails the call.
        /// </summary>
        public static bool TryReadDetails(string key, 
                                      string PWD,
                                      ref InteropStructs.AccountRecord pDomain,
                                      ref string hDisk,
                                      out string errorMsg)
        {
            errorMsg = "";
            DongleSession lock_api = new DongleSession();
            try
            {
                lock_api.FindKeys();
                lock_api.SelectKey(key, PWD);
                lock_api.ReadLicenseRecord();
                pDomain = lock_api.ReadAccountRecord();
                hDisk = lock_api.GetHardwareId();
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
            finally
            {
                lock_api.Release();
            }
        }

        /// <summary>
        /// Lists every key the password unlocks without selecting one. On failure, keyList is set
        /// to null.
        /// </summary>
        public static bool TryListDevices(string PWD, 
                                      out List<Dictionary<string, string>> keyList, 
                                      out string errorMsg)
        {
            errorMsg = "";
            DongleSession lock_api = new DongleSession();
            try
            {
                lock_api.FindKeys();
                keyList = lock_api.ListDevices(PWD);
                return true;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                keyList = null;
                return false;
            }
            finally
            {
                lock_api.Release();
            }
        }

    }
}
