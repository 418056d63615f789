using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Threading;


namespace HardwareIds
{
    sealed class HardwareIdProvider
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct NetBiosControlBlock
        {
            //NCB 参数
            public byte Command; //命令
            public byte ReturnCode; //返回值
            public byte LocalSessionNumber;
            public byte NameNumber;

            public IntPtr BufferPointer;

            public UInt16 Length; //缓冲区大小
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] CallName; // 呼叫名
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] Name; // 本地名

            public byte ReceiveTimeout; // 超时/覆盖值
            public byte SendTimeout;
            public IntPtr PostPointer; // 异步例程地址
            public byte LanaNumber; // LANA编号
            public byte CommandComplete; // 完成状态

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] Reserved;
            public IntPtr EventHandle;
        };

        //LANA枚举结构
        public struct LanaEnumeration
        {
            public byte LanaCount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 254)]
            public byte[] LanaNumbers;
        }

        // ASTAT 返回结构
        public struct AdapterStatusHeader
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] PermanentAddress;
            public byte RevisionMajor;
            public byte Reserved0;
            public byte AdapterType;
            public byte RevisionMinor;
            public UInt16 Duration;
            public UInt16 FrmrReceived;
            public UInt16 FrmrTransmitted;
            public UInt16 IframeReceiveErrors;
            public UInt16 TransmitAborts;
            public UInt32 TransmitSuccess;
            public UInt32 ReceiveSuccess;
            public UInt16 IframeTransmitErrors;
            public UInt16 ReceiveBuffersUnavailable;
            public UInt16 T1Timeouts;
            public UInt16 TiTimeouts;
            public UInt32 Reserved1;
            public UInt16 FreeNcbs;
            public UInt16 MaxConfiguredNcbs;
            public UInt16 MaxNcbs;
            public UInt16 TransmitBuffersUnavailable;
            public UInt16 MaxDatagramSize;
            public UInt16 PendingSessions;
            public UInt16 MaxConfiguredSessions;
            public UInt16 MaxSessions;
            public UInt16 MaxSessionPacketSize;
            public UInt16 NameCount;
        }

        public struct NameBuffer
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] Name;
            public byte NameType;
            public byte NameFlags;
        }

        [StructLayout(LayoutKind.Auto)]
        public struct AdapterStatusBuffer
        {
            public AdapterStatusHeader Header;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
            public NameBuffer[] Names;
        }

        //调用函数库
        public class NetbiosNative
        {
            [DllImport("NETAPI32.DLL", EntryPoint = "Netbios")]
            public static extern Char Netbios(ref NetBiosControlBlock p0);
        }

        private static readonly object SyncRoot = new object();

        private static string BoardSerial
        {
            get; set;
        }
        private static string ProcessorId
        {
            get; set;
        }
        private static string MacAddress
        {
            get; set;
        }


        public static string GetProcessorId()
        {
            if (!string.IsNullOrEmpty(ProcessorId))
            {
                return ProcessorId;
            }

            lock (SyncRoot)
            {
                Task t = Task.Factory.StartNew(() =>
                {
                    using (ManagementObject disk = new ManagementObject(Strings.StringTable.BUFrVKMXkW(6578)))
                    {
                        disk.Get();
                        ProcessorId = disk.GetPropertyValue(Strings.StringTable.BUFrVKMXkW(6644)).ToString();
                    }
                });
                Task.WaitAll(t);
                return ProcessorId;
            }
        }

        public static string RunCommand(string command)
        {
            Process process = new Process();
            process.StartInfo.FileName = Strings.StringTable.BUFrVKMXkW(6238);
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardInput = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            process.StartInfo.CreateNoWindow = true;
            process.Start();
            Thread.Sleep(1000);
            process.StandardInput.WriteLine(command + Strings.StringTable.BUFrVKMXkW(6256));
            process.StandardInput.AutoFlush = true;
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            process.Close();

            List<string> commandList = new List<string>();
            string[] lines = output.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < lines.Length; i++)
            {
                commandList.Add(lines[i].Trim());
            }

            if (commandList.Count > 4)
            {
                return commandList[4];
            }
            return "";
        }


        public static string GetBoardSerial()
        {
            lock (SyncRoot)
            {
                if (!string.IsNullOrEmpty(BoardSerial))
                {
                    return BoardSerial;
                }

                Task t = Task.Factory.StartNew(() =>
                {
                    using (ManagementClass mc = new ManagementClass(Strings.StringTable.BUFrVKMXkW(6684)))
                    {
                        ManagementObjectCollection mocM = mc.GetInstances();
                        foreach (ManagementObject mo in mocM)
                        {
                            if (mo.Properties[Strings.StringTable.BUFrVKMXkW(6718)].Value != null)
                            {
                                BoardSerial = mo.Properties[Strings.StringTable.BUFrVKMXkW(6718)].Value.ToString();
                                break;
                            }
                        }
                    }
                });
                Task.WaitAll(t);
                return BoardSerial;
            }
        }

        public static string GetSmbiosUuid()
        {
            if (!string.IsNullOrEmpty(MacAddress))
            {
                return MacAddress;
            }

            string address = "";

            try
            {
                NetBiosControlBlock ncb = new NetBiosControlBlock();
                ncb.Command = 0x37;

                int size = Marshal.SizeOf(typeof(LanaEnumeration));
                ncb.BufferPointer = Marshal.AllocHGlobal(size);
                ncb.Length = (ushort)size;

                Char result = NetbiosNative.Netbios(ref ncb);

                LanaEnumeration lanaEnum = (LanaEnumeration)Marshal.PtrToStructure(ncb.BufferPointer, typeof(LanaEnumeration));
                Marshal.FreeHGlobal(ncb.BufferPointer);

                if (result != 0)
                {
                    return "";
                }

                for (int i = 0; i < lanaEnum.LanaCount; i++)
                {
                    ncb.Command = 0x32;
                    ncb.LanaNumber = lanaEnum.LanaNumbers[i];
                    result = NetbiosNative.Netbios(ref ncb);
                    if (result != 0)
                    {
                        return "";
                    }

                    ncb.Command = 0x33;
                    ncb.LanaNumber = lanaEnum.LanaNumbers[i];
                    ncb.CallName[0] = 0x2A;

                    size = Marshal.SizeOf(typeof(AdapterStatusHeader)) + Marshal.SizeOf(typeof(NameBuffer)) * 30;
                    ncb.BufferPointer = Marshal.AllocHGlobal(size);
                    ncb.Length = (ushort)size;
                    result = NetbiosNative.Netbios(ref ncb);

                    AdapterStatusBuffer adapterStatus = new AdapterStatusBuffer();
                    adapterStatus.Header = (AdapterStatusHeader)Marshal.PtrToStructure(ncb.BufferPointer, typeof(AdapterStatusHeader));

                    Marshal.FreeHGlobal(ncb.BufferPointer);

                    if (result == 0)
                    {
                        if (i > 0)
                        {
                            address += Strings.StringTable.BUFrVKMXkW(6270);
                        }
                        address = string.Format(Strings.StringTable.BUFrVKMXkW(6276),
                       adapterStatus.Header.PermanentAddress[0],
                       adapterStatus.Header.PermanentAddress[1],
                       adapterStatus.Header.PermanentAddress[2],
                       adapterStatus.Header.PermanentAddress[3],
                       adapterStatus.Header.PermanentAddress[4],
                       adapterStatus.Header.PermanentAddress[5]);
                    }
                }
            }
            catch { }
            MacAddress = address.Replace(' ', '0');
            return MacAddress;
        }
        public static string GetOperatingSystemVersion()
        {
            return Environment.OSVersion.ToString();
        }
        public static string GetMachineName()
        {
            return Environment.MachineName;
        }
        public static void PrefetchHardwareIds()
        {
            GetBoardSerial();
            GetProcessorId();
            GetSmbiosUuid();
        }
        public static string GetMachineCode()
        {
            if (string.IsNullOrEmpty(BoardSerial))
            {
                try
                {
                    GetBoardSerial();
                }
                catch (Exception exe)
                {
                    Diagnostics.LogHelper.LogException(Strings.StringTable.BUFrVKMXkW(6364), exe);
                    BoardSerial = RunCommand(Strings.StringTable.BUFrVKMXkW(6390));
                }
                if (string.IsNullOrEmpty(BoardSerial)) { throw new Exception(Strings.StringTable.BUFrVKMXkW(6364)); }
            }
            if (string.IsNullOrEmpty(ProcessorId))
            {
                try
                {
                    GetProcessorId();
                }
                catch (Exception exe)
                {
                    Diagnostics.LogHelper.LogException(Strings.StringTable.BUFrVKMXkW(6442), exe);
                    ProcessorId = RunCommand(Strings.StringTable.BUFrVKMXkW(6464));
                }
                if (string.IsNullOrEmpty(ProcessorId)) { throw new Exception(Strings.StringTable.BUFrVKMXkW(6442)); }
            }
            string machineCode = BoardSerial + ProcessorId;
            return machineCode;
        }
    }
}
