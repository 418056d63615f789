/*
 * Keeps this client's licensing state: an activation record stored twice, as an encrypted JSON
 * file under the application folder and as an encrypted value under an HKEY_LOCAL_MACHINE subkey,
 * plus a status file and an append-only activation log in the data directory. Both copies of the
 * record are found by names hashed from the project code, listen code and machine code. Each
 * multi-step operation on them runs inside MutexRunner.RunExclusive, keyed on the Base64 of that
 * name. ScheduleActivation creates both copies first; ScheduleActionStart and ScheduleActionLog
 * then replace only the nested record, and VerifyActivation and CollectHistory read both copies
 * back. In-process file access goes through the shared FileLock, beside helpers for hashing,
 * timestamps, dictionary min/max and deep cloning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using AppPaths;
using Context;
using Crypto;
using Diagnostics;
using HardwareIds;
using JsonHelpers;
using Network2;
using RegistryHelpers;
using SEup5bJpGyZtMugwMT;
using Session;
using Strings;

namespace Licensing
{
    /// <summary>
    /// Static and non-generic, which C# requires for the ComputeMd5 extension methods below; being
    /// internal, those extensions are visible only inside this assembly.
    /// </summary>
    internal static class ActivationStore
    {
        /// <summary>
        /// Public and writable, so other code can replace it at run time; AddSystemInfo compares it
        /// with the session's product code to choose which identity fields to send.
        /// </summary>
        public static string ProductCode = StringTable.Get(1828);

        /// <summary>
        /// One in-process monitor taken by ReadStatusFile, ReadActivationFile,
        /// AppendActivationRecord, WriteEncryptedFile, UpdateFileRecord, WriteJsonFile,
        /// WriteTextFile and ReadFileText, so their reads and writes in this process run one at a
        /// time; a C# lock has no effect on other processes.
        /// </summary>
        private static readonly object FileLock = new object();

        /// <summary>
        /// 初始化一些硬编码信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddSystemInfo(Dictionary<string, object> info)
        {
            // The matching product gets the account fields and any other product gets the client
            // id; every entry uses Dictionary.Add, so a caller passing a dictionary that already
            // holds one of these keys gets an ArgumentException.
            if (ProductCode.Equals(SessionStore.GetInstance().GetProductCode()))
            {
                info.Add(StringTable.Get(996), SessionStore.GetInstance().GetUserName());
                info.Add(StringTable.Get(1030), SessionStore.GetInstance().GetPhoneNum());
                info.Add(StringTable.Get(1054), SessionStore.GetInstance().GetToken());
                info.Add(StringTable.Get(1064), SessionStore.GetInstance().GetSoftCode());
                info.Add(StringTable.Get(1084), SessionStore.GetInstance().GetUserId());
            }
            else
            {
                info.Add(StringTable.Get(1098), SessionStore.GetInstance().GetClientId());
                // Exactly one of the register code or the trial code is sent, chosen by the
                // session's registered flag.
                if (SessionStore.GetInstance().IsRegistered())
                {
                    info.Add(StringTable.Get(1118), SessionStore.GetInstance().GetRegisterCode());
                }
                else
                {
                    info.Add(StringTable.Get(1134), SessionStore.GetInstance().GetTrialCode());
                }
            }
            // The fields from here on are added in both branches.
            info.Add(StringTable.Get(1154), SessionStore.GetInstance().GetChannel());
            info.Add(StringTable.Get(1164), GetTimestamp());
            info.Add(StringTable.Get(1176), HardwareIdProvider.GetMachineCode());
            // GetExecutingAssembly is the assembly containing this class, so this is its version,
            // while GetAssemblyDescription reads the description from the executable file.
            info.Add(StringTable.Get(1188), System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
            info.Add(StringTable.Get(1212), GetAssemblyDescription());
            info.Add(StringTable.Get(1238), SessionStore.GetInstance().GetProductCode());
        }

        /// <summary>
        /// 获取当前时间
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetTimestamp()
        {
            // All three time helpers format DateTime.Now, the local clock, each with its own table
            // format; GetTimestamp feeds AddSystemInfo and the status entry, while GetDateTimeText
            // feeds the activation records.
            return System.DateTime.Now.ToString(StringTable.Get(1260));
        }
        /// <summary>
        /// 获取当前时间
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDateTimeText()
        {
            return System.DateTime.Now.ToString(StringTable.Get(1302));
        }

        /// <summary>
        /// 获取当前时间
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDateText()
        {
            return System.DateTime.Now.ToString(StringTable.Get(1334));
        }
             
        /// <summary>
        /// 写入状态信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AppendLogEntry(string p_Path_Name, string p_Class_Name, Boolean p_A, Boolean p_C = false)
        {

            // The folder is created first because FileMode.OpenOrCreate creates a missing file but
            // not a missing directory.
            if (!Directory.Exists(FilePaths.DataDirectory))
            {
                Directory.CreateDirectory(FilePaths.DataDirectory);
            }

            //创建一个文件流
            var fsW = new FileStream(FilePaths.StatusFilePath, System.IO.FileMode.OpenOrCreate);
            try
            {
                //清空该文本的内容
                fsW.SetLength(0);
                // Concatenating the bool true with a string inserts its text "True" as the first
                // field; the six fields are joined by table entry 1354, and each flag chooses
                // entry 1360 when true or 526 when false, so p_A true with p_C left at false
                // yields 1360 then 526.
                string p_Msg = true + StringTable.Get(1354) + p_Path_Name + StringTable.Get(1354) + p_Class_Name + StringTable.Get(1354) + GetTimestamp() + StringTable.Get(1354) + (p_A ? StringTable.Get(1360) : StringTable.Get(526)) + StringTable.Get(1354) + (p_C ? StringTable.Get(1360) : StringTable.Get(526));
                // The whole line is encrypted as one string and written with no newline, and since
                // the stream was truncated first, the file holds only the most recent entry.
                var data = System.Text.Encoding.UTF8.GetBytes(DesHelper.EncryptForUrl(p_Msg));
                //开始写入
                fsW.Write(data, 0, data.Length);
            }
            finally
            {
                //清空缓冲区、关闭流
                fsW.Flush();
                // The finally block closes the stream even when building or encrypting the message
                // throws; no catch is present, so the exception still reaches the caller.
                fsW.Close();
            }
        }

        /// <summary>
        /// 获取配置文件信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, object> ReadStatusFile(string p_path)
        {
            // The result always carries two entries: key 466 holds a success flag and key 484
            // holds the decrypted text, an empty string or an error message.
            Dictionary<string, object> resultDict = new Dictionary<string, object>();
            try
            {
                if (!System.IO.File.Exists(p_path))
                {
                    // A missing file counts as success with empty content, the same answer as an
                    // empty file.
                    resultDict.Add(StringTable.Get(466), true);
                    resultDict.Add(StringTable.Get(484), "");
                    return resultDict;
                }
                lock (FileLock)
                {
                    using (var sr = new StreamReader(p_path, Encoding.UTF8))
                    {
                        var sb = new StringBuilder();
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            // Lines are joined without a separator, so line breaks are dropped
                            // before the text is decrypted.
                            sb.Append(line);
                        }
                        if (!String.IsNullOrEmpty(sb.ToString()))
                        {
                            resultDict.Add(StringTable.Get(466), true);
                            resultDict.Add(StringTable.Get(484), DesHelper.DecryptHex(sb.ToString()));
                            return resultDict;
                        }
                        resultDict.Add(StringTable.Get(466), true);
                        resultDict.Add(StringTable.Get(484), "");
                        return resultDict;
                    }
                }
            }
            catch (Exception e)
            {
                // I/O and decryption exceptions are turned into a false flag plus the exception
                // message instead of propagating.
                resultDict.Add(StringTable.Get(466), false);
                resultDict.Add(StringTable.Get(484), e.Message);
                return resultDict;
            }

        }

        /// <summary>
        /// 获取配置文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReadActivationFile()
        {
            try
            {
                // The empty string stands both for a missing file and for a read error, so callers
                // cannot tell the two apart.
                if (!System.IO.File.Exists(FilePaths.ActivationFilePath))
                {
                    return "";
                }
                lock (FileLock)
                {
                    using (var sr = new StreamReader(FilePaths.ActivationFilePath, Encoding.UTF8))
                    {
                        var sb = new StringBuilder();
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            // AppendLine keeps each stored record on its own line, and the text
                            // comes back still encrypted, one record per line as
                            // AppendActivationRecord wrote it, so a caller must split and decrypt
                            // each line itself.
                            sb.AppendLine(line.ToString());
                        }
                        return sb.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogException(StringTable.Get(1366), ex);
                return "";
            }
        }


        /// <summary>
        /// 删除限制文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DeleteActivationFile()
        {
            // A file that is already absent counts as a successful delete.
            if (!System.IO.File.Exists(FilePaths.ActivationFilePath))
            {
                return true;
            }

            try
            {
                System.IO.File.Delete(FilePaths.ActivationFilePath);
                return true;
            }
            catch
            {
                // Any failure is reported only as false; the exception is discarded.
                return false;
            }
        }


        /// <summary>
        /// 写入配置文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AppendActivationRecord(Dictionary<string, object> act)
        {
            try
            {
                if (!Directory.Exists(FilePaths.DataDirectory))
                {
                    Directory.CreateDirectory(FilePaths.DataDirectory);
                }
                lock (FileLock)
                {
                    using (var fs = new FileStream(FilePaths.ActivationFilePath, FileMode.OpenOrCreate))
                    {
                        using (var sw = new StreamWriter(fs))
                        {
                            // Seeking to the end makes each call add a line after the existing
                            // ones; OpenOrCreate alone would leave the position at 0 and overwrite
                            // the start of the log.
                            sw.BaseStream.Seek(0, SeekOrigin.End);
                            // Each record becomes one line: the dictionary is serialized to JSON,
                            // then encrypted.
                            sw.WriteLine(DesHelper.EncryptForUrl(JsonHelper.SerializeDictionary<string, object>(act)));
                            sw.Flush();
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogException(StringTable.Get(1382), ex);
                return false;
            }
        }


        /// <summary>
        /// 写入配置文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteEncryptedFile(string path, string content)
        {
            // Only DataDirectory is created, so a path elsewhere needs its folder to exist
            // already.
            if (!Directory.Exists(FilePaths.DataDirectory))
            {
                Directory.CreateDirectory(FilePaths.DataDirectory);
            }
            lock (FileLock)
            {
                //如果当前文件存在，那么先删除它
                if (System.IO.File.Exists(path))
                {
                    // The file is deleted first because OpenOrCreate does not truncate, and
                    // shorter new content would otherwise leave the tail of the old bytes behind.
                    System.IO.File.Delete(path);
                }
                using (var fs = new FileStream(path, FileMode.OpenOrCreate))
                {
                    var data = System.Text.Encoding.UTF8.GetBytes(DesHelper.EncryptForUrl(content));
                    fs.Write(data, 0, data.Length);
                }
            }
        }

        /// <summary>
        /// 创建一个新的激活请求文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ScheduleActivation(string projectCode, string listenCode, Dictionary<string, object> activateInfo)
        {

            // The hashed name picks the file, the registry value and, through its Base64 form, the
            // MutexRunner key, so all three agree for one project, listen code and machine.
            var activateName = BuildActivateName(projectCode, listenCode);
            var regFileDataPath = MutexRunner.EncodeBase64Message(activateName);
            // The file and registry writes run inside MutexRunner, keyed by the Base64 of the
            // name, so both copies are written as one unit.
            MutexRunner.RunExclusive(
                regFileDataPath,
                () =>
                {
                    // The initial nested record holds a timestamp in format 1302, entry 1360 under
                    // 1676, a count of 0 under 1698 and entry 526 under 1726, the same values
                    // ScheduleActionStart writes, but without the machine code field.
                    var actInfo = new Dictionary<string, object>();
                    actInfo.Add(StringTable.Get(1646), System.DateTime.Now.ToString(StringTable.Get(1302)));
                    actInfo.Add(StringTable.Get(1676), StringTable.Get(1360));
                    actInfo.Add(StringTable.Get(1698), 0);
                    actInfo.Add(StringTable.Get(1726), StringTable.Get(526));
                    // The caller's dictionary is modified in place; because Add throws when key
                    // 1606 already exists, the same activateInfo cannot be passed twice.
                    activateInfo.Add(StringTable.Get(1606), actInfo);
                    // The file is written before the registry, so if the registry write throws,
                    // the file has already been replaced.
                    WriteJsonFile(GetActivationFilePath(activateName), activateInfo);
                    WriteRegistryJson(activateInfo, GetRegistryValueName(activateName));
                }
            );
        }

        /// <summary>
        /// 读取激活文件数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool VerifyActivation(string projectCode, string listenCode, out UserSession lstDict)
        {
            var activateName = BuildActivateName(projectCode, listenCode);
            var regFileDataPath = MutexRunner.EncodeBase64Message(activateName);
            Dictionary<string, object> regData = null;
            Dictionary<string, object> fileData = null;
            MutexRunner.RunExclusive(
                regFileDataPath,
                () =>
                {
                    regData = ReadRegistryJson(GetRegistryValueName(activateName));
                    fileData = ReadJsonFile(GetActivationFilePath(activateName));
                }
            );

            // The out value is created before any check, so callers get a non-null session even
            // when the method returns false.
            lstDict = new UserSession();
            // Either copy missing or empty fails verification at once, so deleting the file or the
            // registry value alone is enough to make this return false.
            if (regData == null || fileData == null || regData.Count <= 0 || fileData.Count <= 0)
            {
                return false;
            }
            // The fields under 1398 and 1410 must be identical in both copies; a copy lacking
            // either key throws KeyNotFoundException from the indexer.
            var regKey = regData[StringTable.Get(1398)].ToString();
            var regVal = regData[StringTable.Get(1410)].ToString();
            var key = fileData[StringTable.Get(1398)].ToString();
            var val = fileData[StringTable.Get(1410)].ToString();
            if (!regKey.Equals(key))
            {
                return false;
            }
            if (!regVal.Equals(val))
            {
                return false;
            }
            // The session is filled from the registry copy before the signature is checked, so
            // lstDict holds these values even when the final result is false.
            lstDict.SetToken(regData[StringTable.Get(1398)].ToString());
            lstDict.SetUserName(regData[StringTable.Get(1410)].ToString());
            lstDict.SetSoftCode(regData[StringTable.Get(1436)].ToString());
            lstDict.SetPhoneNum(regData[StringTable.Get(1452)].ToString());
            // A null extra-data entry gives an empty map; otherwise the value must be a
            // Dictionary<string, object>, and each of its values is stored as its string form.
            Dictionary<string, object> strDict = regData[StringTable.Get(1472)] == null ? new Dictionary<string, object>() : (Dictionary<string, object>)regData[StringTable.Get(1472)];
            lstDict.SetExtraData(new Dictionary<string, string>());
            foreach (var skey in strDict.Keys)
            {
                lstDict.GetExtraData().Add(skey, strDict[skey].ToString());
            }
            var nowTime = HardwareIdProvider.GetMachineCode();
            // The signed text binds the record to this machine: with separator S from entry 1490,
            // codes "P" and "L", machine code "M" and field 1452 "N", it is P S L S M S N, checked
            // against the two fields matched above.
            var key_ = projectCode + StringTable.Get(1490) + listenCode + StringTable.Get(1490) + nowTime + StringTable.Get(1490) + regData[StringTable.Get(1452)];
            var result = ActivationClient.VerifySignature(key_, regVal, regKey);
            return result;
        }

        /// <summary>
        /// 获取数据文件和注册文件名称
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string BuildActivateName(string projectCode, string listenCode)
        {
            // The parts are concatenated with no separator, so ("AB", "C") and ("A", "BC") on the
            // same machine give the same name; the result is 32 lowercase hex digits, and any
            // change in a code or in the machine code gives a new name.
            string fullFileName = projectCode + listenCode + HardwareIdProvider.GetMachineCode();
            var resName = fullFileName.ComputeMd5HexLower();
            return resName;
        }

        /// <summary>
        /// 获取激活文件信息存储路径
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetRegistryValueName(string fileName)
        {
            // The value name hashes the full file path, which starts with Application.StartupPath,
            // so running from another folder looks up a different registry value than the one
            // written before.
            return GetActivationFilePath(fileName).ComputeMd5HexLower();
        }
        /// <summary>
        /// 获取激活文件路径
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetActivationFilePath(string fileName)
        {
            string filePath = Application.StartupPath;
            // The file sits in subfolder entry 1496 of the startup folder, named by formatting
            // entry 1508 with the hashed name.
            return Path.Combine(filePath, StringTable.Get(1496), string.Format(StringTable.Get(1508), fileName));
        }

        /// <summary>
        /// 深度克隆
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T DeepClone<T>(T source)
        {
            // The check is on the static type T, not the runtime type of source, and a
            // non-serializable T throws ArgumentException before anything is copied.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException(StringTable.Get(1526), StringTable.Get(1590));
            }
            // Don't serialize a null object, simply return the default for that object
            if (ReferenceEquals(source, null))
            {
                return default(T);
            }

            // Serializing into a memory stream and reading it back builds a new object graph;
            // every object reachable from source must be serializable or Serialize throws.
            IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            Stream stream = new MemoryStream();
            using (stream)
            {
                formatter.Serialize(stream, source);
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }
        }

        /// <summary>
        /// 读取激活记录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, object>[] CollectHistory(string projectCode, string listenCode, Dictionary<string, object> actInfo)
        {
            // The array always has three entries in this order: the caller's actInfo, the file's
            // nested 1606 record and the registry's nested 1606 record; a missing copy or key
            // throws instead of shortening the array.
            var activateName = BuildActivateName(projectCode, listenCode);
            var regFileDataPath = MutexRunner.EncodeBase64Message(activateName);
            var lstDict = new List<Dictionary<string, object>>();
            lstDict.Add(actInfo);
            MutexRunner.RunExclusive(
                regFileDataPath,
                () =>
                {
                    var fileData = ReadJsonFile(GetActivationFilePath(activateName));
                    lstDict.Add((Dictionary<string, object>)fileData[StringTable.Get(1606)]);
                    var regData = ReadRegistryJson(GetRegistryValueName(activateName));
                    lstDict.Add((Dictionary<string, object>)regData[StringTable.Get(1606)]);
                }
            );

            return lstDict.ToArray();
        }

        /// <summary>
        /// 注册激活文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ScheduleActionLog(string projectCode, string listenCode, string key, string val, int readLength)
        {
            // Unlike the record ScheduleActivation creates, this one carries the machine code
            // under 1622.
            var regData = new Dictionary<string, object>();
            regData.Add(StringTable.Get(1622), HardwareIdProvider.GetMachineCode());
            regData.Add(StringTable.Get(1646), GetDateTimeText());
            regData.Add(StringTable.Get(1676), key);
            // The stored count is one more than the count passed in: readLength 2 is saved as 3.
            regData.Add(StringTable.Get(1698), readLength + 1);
            regData.Add(StringTable.Get(1726), val);


            var activateName = BuildActivateName(projectCode, listenCode);
            var regFileDataPath = MutexRunner.EncodeBase64Message(activateName);
            MutexRunner.RunExclusive(
                regFileDataPath,
                () =>
                {
                    //更新激活信息文件
                    UpdateFileRecord(GetActivationFilePath(activateName), regData);
                    // The file is updated before the registry, and UpdateFileRecord throws when
                    // the file is absent, so ScheduleActivation must have created it.
                    UpdateRegistryRecord(regData, GetRegistryValueName(activateName));
                }
            );
        }

        /// <summary>
        /// 激活失败日志记录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ScheduleActionStart(string projectCode, string listenCode)
        {
            // Writes the same values as the initial record from ScheduleActivation (1360, count 0,
            // 526), plus the machine code, replacing whatever nested record was stored.
            var regData = new Dictionary<string, object>();
            regData.Add(StringTable.Get(1622), HardwareIdProvider.GetMachineCode());
            regData.Add(StringTable.Get(1646), GetDateTimeText());
            regData.Add(StringTable.Get(1676), StringTable.Get(1360));
            regData.Add(StringTable.Get(1698), 0);
            regData.Add(StringTable.Get(1726), StringTable.Get(526));

            var activateName = BuildActivateName(projectCode, listenCode);
            var regFileDataPath = MutexRunner.EncodeBase64Message(activateName);
            MutexRunner.RunExclusive(
                regFileDataPath,
                () =>
                {
                    UpdateFileRecord(GetActivationFilePath(activateName), regData);
                    UpdateRegistryRecord(regData, GetRegistryValueName(activateName));
                }
            );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateRegistryRecord(Dictionary<string, object> regData, string fileName)
        {

            // The existing value is read first so that only the nested 1606 record changes; a null
            // result throws ArgumentNullException instead of creating a new value.
            var data = ReadRegistryJson(fileName);
            if (data == null)
            {
                throw new ArgumentNullException(StringTable.Get(1756));
            }
            RegistryAccess reg = new RegistryAccess();
            // The subkey is table entry 1770 followed by the session's registry key name, the same
            // path WriteRegistryJson and ReadRegistryText build, under HKEY_LOCAL_MACHINE.
            string aa = StringTable.Get(1770) + SessionStore.GetInstance().GetRegistryKeyName();
            //激活日志文件
            if (data.ContainsKey(StringTable.Get(1606)))
            {
                data[StringTable.Get(1606)] = regData;
            }
            else
            {
                data.Add(StringTable.Get(1606), regData);
            }
            // The whole dictionary is serialized and encrypted again, so the other top-level
            // fields are written back unchanged.
            reg.SetValue(Microsoft.Win32.Registry.LocalMachine, aa, fileName, DesHelper.EncryptForUrl(JsonHelper.SerializeDictionary<string, object>(data)));
        }

        /// <summary>
        /// 活动激活文件注册日志记录
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateFileRecord(string path, Dictionary<string, object> regInfo)
        {

            // The file must already exist; this method only rewrites a record that WriteJsonFile
            // created.
            if (!System.IO.File.Exists(path))
            {
                throw new Exception(StringTable.Get(1808));
            }
            // ReadFileText takes FileLock on its own, and the write below takes it again; what
            // encloses both steps is the MutexRunner section in the calling methods.
            var data = ReadJsonFile(path);
            if (data.ContainsKey(StringTable.Get(1606)))
            {
                data[StringTable.Get(1606)] = regInfo;
            }
            else
            {
                data.Add(StringTable.Get(1606), regInfo);
            }

            lock (FileLock)
            {
                // FileMode.Open requires the file to exist, and truncating before writing keeps no
                // bytes of the longer old content.
                using (var fs = new FileStream(path, FileMode.Open))
                {
                    fs.Seek(0, SeekOrigin.Begin); //把文件光标设置到头部
                    fs.SetLength(0); //设置长度0 相当于清空
                    var databyte = System.Text.Encoding.UTF8.GetBytes(DesHelper.EncryptForUrl(JsonHelper.SerializeDictionary<string, object>(data)));
                    fs.Write(databyte, 0, databyte.Length);
                }
            }
        }

        /// <summary>
        /// 把内容写入到指定文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteJsonFile(string pathName, Dictionary<string, object> content)
        {
            // Unlike WriteEncryptedFile, this creates the target file's own folder, such as the
            // subfolder used for activation files.
            string dir = Path.GetDirectoryName(pathName);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            lock (FileLock)
            {
                //如果当前文件存在，那么先删除它
                if (System.IO.File.Exists(pathName))
                {
                    System.IO.File.Delete(pathName);
                }
                using (var fs = new FileStream(pathName, FileMode.OpenOrCreate))
                {

                    // The dictionary is serialized to JSON and encrypted before being written as
                    // UTF-8 bytes.
                    var data = System.Text.Encoding.UTF8.GetBytes(DesHelper.EncryptForUrl(JsonHelper.SerializeDictionary<string, object>(content)));
                    fs.Write(data, 0, data.Length);
                }
            }
        }

        /// <summary>
        /// 把内容写入到指定文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteTextFile(string pathName, string content)
        {
            string dir = Path.GetDirectoryName(pathName);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            lock (FileLock)
            {
                //如果当前文件存在，那么先删除它
                if (System.IO.File.Exists(pathName))
                {
                    System.IO.File.Delete(pathName);
                }
                using (var fs = new FileStream(pathName, FileMode.OpenOrCreate))
                {

                    // The same delete-then-write steps as WriteJsonFile, with the string encrypted
                    // as given instead of serialized.
                    var data = System.Text.Encoding.UTF8.GetBytes(DesHelper.EncryptForUrl(content));
                    fs.Write(data, 0, data.Length);
                }
            }
        }


        /// <summary>
        /// 把内容写入到指定注册表子项
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteRegistryJson(Dictionary<string, object> content, string aa = "Act")
        {
            // Value names default to "Act", but the methods here pass the hashed name from
            // GetRegistryValueName.
            RegistryAccess reg = new RegistryAccess();
            string bb = StringTable.Get(1770) + SessionStore.GetInstance().GetRegistryKeyName();
            reg.SetValue(Microsoft.Win32.Registry.LocalMachine, bb, aa, DesHelper.EncryptForUrl(JsonHelper.SerializeDictionary<string, object>(content)));
        }

        /// <summary>
        /// 根据文件路径获取文件内容
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns>内容</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, object> ReadJsonFile(string path)
        {
            // The text handed to the deserializer is an empty string for a missing file, null for
            // an empty one, or the decrypted JSON.
            return JsonHelper.DeserializeDictionary<string, object>(ReadFileText(path));
        }


        /// <summary>
        /// 根据文件路径读取文件内容
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ReadFileText(string path)
        {
            if (!System.IO.File.Exists(path))
            {
                return "";
            }
            lock (FileLock)
            {
                using (var sr = new StreamReader(path, Encoding.UTF8))
                {
                    var sb = new StringBuilder();
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        sb.Append(line.ToString());
                    }
                    // Lines are joined without separators before decryption; an empty file yields
                    // null, unlike the empty string returned for a missing one.
                    return sb.Length == 0 ? null : DesHelper.DecryptHex(sb.ToString());
                }
            }
        }

        /// <summary>
        /// 读取注册表子项内容
        /// </summary>
        /// <returns>内容</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, object> ReadRegistryJson(string aa = "Act")
        {
            return JsonHelper.DeserializeDictionary<string, object>(ReadRegistryText(aa));
        }

        /// <summary>
        /// 读取注册表子项的内容
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ReadRegistryText(string aa)
        {
            RegistryAccess reg = new RegistryAccess();
            string bb = StringTable.Get(1770) + SessionStore.GetInstance().GetRegistryKeyName();
            var rr = reg.GetValue(Microsoft.Win32.Registry.LocalMachine, bb, aa);
            // A missing or empty value yields null; otherwise the stored text is decrypted.
            return string.IsNullOrEmpty(rr) ? null : DesHelper.DecryptHex(rr);
        }

        /// <summary>
        /// 将字符串MD5--32位
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ComputeMd5Hex(this string o)
        {
            byte[] InputData = Encoding.UTF8.GetBytes(o);
            MD5 MD5Algorithm = new MD5CryptoServiceProvider();
            byte[] EncodedData = MD5Algorithm.ComputeHash(InputData);
            // BitConverter.ToString gives uppercase hex pairs separated by hyphens, 47 characters
            // for the 16-byte hash, and each occurrence of entry 1822 is removed from that text;
            // the case stays upper.
            return BitConverter.ToString(EncodedData).Replace(StringTable.Get(1822), "");
        }

        /// <summary>
        /// 将字符串MD5--32位
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ComputeMd5HexLower(this string o)
        {
            string result = o.ComputeMd5Hex();
            return result.ToLower();
        }

        /// <summary>
        /// 将字符串MD5--16位
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ComputeShortMd5(this string o)
        {
            byte[] InputData = Encoding.UTF8.GetBytes(o);
            MD5 MD5Algorithm = new MD5CryptoServiceProvider();
            byte[] EncodedData = MD5Algorithm.ComputeHash(InputData);
            // Only the 8 bytes at offsets 4 to 11, the middle half of the 16-byte hash, are
            // converted.
            return BitConverter.ToString(EncodedData, 4, 8).Replace(StringTable.Get(1822), "");
        }

        /// <summary>
        /// 将字符串MD5--16位
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ComputeShortMd5Lower(this string o)
        {
            string result = o.ComputeShortMd5();
            return result.ToLower();
        }



        #region 从字典中获取出最小值

        /// <summary>
        /// 从字典中获取出最小值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetMinValue<T>(string key, params Dictionary<string, object>[] dicts) where T : IComparable
        {
            // An empty array returns default(T), for example 0 when T is int.
            if (dicts.Count() == 0)
            {
                return default(T);
            }
            // The first dictionary seeds the result; later dictionaries that are null are skipped,
            // and a dictionary lacking the key throws KeyNotFoundException.
            var min = (T)Convert.ChangeType(dicts[0][key], typeof(T));
            if (dicts.Count() >= 2)
            {
                for (int i = 1; i < dicts.Count(); i++)
                {
                    if (dicts[i] != null)
                    {
                        var temp = (T)Convert.ChangeType(dicts[i][key], typeof(T));
                        // The strict comparison keeps the earliest of equal values; stored values
                        // 5, "3" and 7 converted to int give 3.
                        if (CompareValues(min, temp) > 0)
                        {
                            min = temp;
                        }
                    }
                }
            }
            return min;
        }
        #endregion

        #region  从字典中获取出最大值
        /// <summary>
        /// 从字典中获取出最大值
        /// </summary>
        /// <typeparam name="T">需要比较的类型</typeparam>
        /// <param name="key">需要比较的key</param>
        /// <param name="dicts">字典集合</param>
        /// <returns>最大值</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetMaxValue<T>(string key, params Dictionary<string, object>[] dicts) where T : IComparable
        {
            if (dicts.Count() == 0)
            {
                return default(T);
            }
            var min = (T)Convert.ChangeType(dicts[0][key], typeof(T));
            if (dicts.Count() >= 2)
            {
                for (int i = 1; i < dicts.Count(); i++)
                {
                    if (dicts[i] != null)
                    {
                        var temp = (T)Convert.ChangeType(dicts[i][key], typeof(T));
                        // Here the kept value is replaced only by a strictly larger one, so 5, "3"
                        // and 7 give 7.
                        if (CompareValues(min, temp) < 0)
                        {
                            min = temp;
                        }
                    }
                }
            }
            return min;
        }
        #endregion

        #region 判断两个对象的大小

        /// <summary>
        /// 两个对象做比较
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int CompareValues<T>(T one, T another) where T : IComparable
        {
            // Negative when one is smaller than another, zero when equal and positive when larger,
            // which the two comparisons above rely on.
            return one.CompareTo(another);
        }
        #endregion

        /// <summary>
        /// Cache for GetAssemblyDescription; only a non-empty description is stored.
        /// </summary>
        private static string assemblyDescription;

        /// <summary>
        /// 获取程序描述信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetAssemblyDescription()
        {
            // Because an empty description is never cached, an executable without one is loaded
            // and searched again on every call, and the result is null.
            if (string.IsNullOrEmpty(assemblyDescription))
            {
                // The attribute comes from the running executable's file, loaded with
                // Assembly.LoadFile, not from the assembly containing this class.
                var attribute = Assembly.LoadFile(Application.ExecutablePath)
                    .GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)
                    .Cast<AssemblyDescriptionAttribute>()
                    .FirstOrDefault();
                if (attribute != null)
                {
                    assemblyDescription = attribute.Description;
                }
            }
            return assemblyDescription;
        }
    }
}
