/*
 * Collects machine identifiers: the first processor's ProcessorId and the model of drive 0 through
 * WMI, and the host name through DNS. Adapter addresses come either from NetBIOS calls into
 * NETAPI32 or, for every interface, from NetworkInterface. The nested structs and NCBCONST mirror
 * the native NetBIOS layouts that GetNetworkCard marshals through unmanaged buffers. CPU, disk and
 * host values are kept in static fields that Init fills and the getters reuse. GetCpu and
 * GetNetworkCard log errors and throw a generic exception, GetDisk throws when no model is found,
 * and the list getters log and return what they gathered.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
namespace FileVerification.Common
{


    ///  <summary>
    ///  HardwareHelper 的摘要说明
    ///  </summary>
    public class HardwareHelper
    {
        
        #region Netbios所用到的命令常量

        /// <summary>
        /// Mixes sizes (NCBNAMSZ, MAX_LANA, NUM_NAMEBUF), which size the marshaled arrays and
        /// buffers, with NetBIOS command and return codes that are cast to byte when stored in NCB.
        /// </summary>
        public enum NCBCONST
        {
            NCBNAMSZ = 16, /* absolute length of a net name           */
            MAX_LANA = 254, /* lana's (0-254) 内部命令代码 */
            NCBENUM = 0X37, /* NCB ENUMERATE LANA NUMBERS              */
            NRC_GOODRET = 0x00, /* good return                             */
            NCBRESET = 0x32, /* NCB RESET                               */
            NCBASTAT = 0x33, /* NCB ADAPTER STATUS                      */
            NUM_NAMEBUF = 30, /* 最多存储的 ASTAT 信息数*/
        };

        #endregion

        #region 微软封装的NetBios命令集

        ///  <summary> 
        ///  Win32API 的摘要说明
        ///  </summary>
        public class Win32API
        {
            #region 声明部分

            ///  <summary> 
            ///  服务器函数具体定义部分
            ///  </summary>
            [DllImport("NETAPI32.DLL")]
            public static extern char Netbios(ref NCB ncb);

            #endregion

            #region 建构
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Win32API()
            {
            }
            #endregion
        }
        #endregion

        #region  定义 Netbios 要用到的结构

        //NCB结构
        public struct NCB
        {
            //命令码  1Byte
            public Byte ncb_command; //字节长度1
            //非0时出现错误   1Byte
            public Byte ncb_retcode; //字节长度1
            //本机名          1Byte
            public Byte ncb_lsn; //字节长度1
            //本机名          1Byte
            public Byte ncb_num; //字节长度1
            //接收缓存        cbuffer
            public IntPtr ncb_buffer; //字节长度2
            //缓存长度        envelope
            public UInt16 ncb_length; //字节长度2
            //要呼叫的名字    10Byte
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public Byte[] 
                ncb_callname; //字节长度NCBCONST.NCBNAMSZ
            //拨叫者名字      10Byte
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public Byte[] 
                ncb_name; //字节长度NCBCONST.NCBNAMSZ
            //接收超时        1Byte
            public Byte ncb_rto; //字节长度1
            //发送超时        1Byte
            public Byte ncb_sto; //字节长度1
            //异步命令        超时后退出例程
            public IntPtr ncb_post; //字节长度2
            //适配器卡号      1Byte
            public Byte ncb_lana_num; //字节长度1
            //命令完成标志    1Byte
            public Byte ncb_cmd_cplt; //字节长度1
            //保留字节        10Byte
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] 
                ncb_reserve; //字节长度10
            //windows 事件处理 2Byte
            public IntPtr ncb_event; //字节长度2 4
            //包结构共计 2+NCB.ncb_length+2*1+2*256+2+10+4=306字节
        }

        //LANA_ENUM结构
        public struct LANA_ENUM
        {
            /// <summary>
            /// length is the number of valid entries in lana. GetNetworkCard loops over only that
            /// many of the 254 slots.
            /// </summary>
            public Byte length;
            [MarshalAs(UnmanagedType.ByValArray, 
                    SizeConst = (int)NCBCONST.MAX_LANA)]
            public Byte[] lana;
        }

        //NAME_BUFFER结构
        public struct NAME_BUFFER
        {
            [MarshalAs(UnmanagedType.ByValArray, 
                SizeConst = (int)NCBCONST.NCBNAMSZ)]
            public Byte[] name;
            public Byte name_num;
            public Byte name_flags;

        }

        /// <summary>
        /// GetNetworkCard reads only adapter_address, the six-byte physical address. Field order
        /// must stay as is because PtrToStructure maps the native buffer by sequence.
        /// </summary>
        public struct ADAPTER_STATUS
        {
            //物理地址
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public Byte[] adapter_address;
            public Byte rev_major;
            public Byte reserved0;
            public Byte adapter_type;
            public Byte rev_minor;
            public UInt16 duration;
            public UInt16 frmr_recv;
            public UInt16 frmr_xmit;
            public UInt16 iframe_recv_err;
            public UInt16 xmit_aborts;
            public UInt32 xmit_success;
            public UInt32 recv_success;
            public UInt16 iframe_xmit_err;
            public UInt16 recv_buff_unavail;
            public UInt16 t1_timeouts;
            public UInt16 ti_timeouts;
            public UInt32 reserved1;
            public UInt16 free_ncbs;
            public UInt16 max_cfg_ncbs;
            public UInt16 max_ncbs;
            public UInt16 xmit_buf_unavail;
            public UInt16 max_dgram_size;
            public UInt16 pending_sess;
            public UInt16 max_cfg_sess;
            public UInt16 max_sess;
            public UInt16 max_sess_pkt_size;
            public UInt16 name_count;
        }

        /// <summary>
        /// Used only as a local in GetNetworkCard, which fills just its adapt field. The buffer
        /// size there is computed from ADAPTER_STATUS and NAME_BUFFER directly, not from this
        /// struct.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        public struct ASTAT
        {
            public ADAPTER_STATUS adapt;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)NCBCONST.NUM_NAMEBUF)]
            public NAME_BUFFER[] NameBuff;
        }

        #endregion

        /// <summary>
        /// Each getter returns its field when it is non-empty. MacAddress is read by GetNetworkCard
        /// but is not filled by Init.
        /// </summary>
        private static string HostName;
        private static string CpuSerial;
        private static string DiskSerial;

        //网卡MAC地址
        private static string MacAddress;

        /// <summary>
        /// 初始化主机的硬件信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init()
        {
            // GetCpu and GetDisk can throw. If one does, the fields after it stay empty and later
            // getters query the hardware again.
            CpuSerial = GetCpu();
            DiskSerial = GetDisk();
            HostName = GetHostName();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetHostName()
        {
            if (!string.IsNullOrEmpty(HostName))
                return HostName;
            // Without a cached value the host name is looked up on every call and not stored.
            return System.Net.Dns.GetHostName();
        }
        #region 获取CPU序列号

        ///  <summary>
        ///  获取CPU序列号    
        ///  返回CPU序列号    
        ///  </summary>
        ///  <returns></returns>
        ///  <remarks></remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetCpu()
        {
            if (!string.IsNullOrEmpty(CpuSerial))
                return CpuSerial;
            try
            {
                string _re = string.Empty;
                System.Management.ManagementClass cimobject
                        = new System.Management.ManagementClass("Win32_Processor");
                System.Management.ManagementObjectCollection moc = 
                        cimobject.GetInstances();
                // Only the first Win32_Processor instance is read, so with several processors the
                // result is the first one's ProcessorId.
                foreach (System.Management.ManagementObject mo in moc)
                {
                    _re = mo.Properties["ProcessorId"].Value.ToString();
                    break;
                }
                cimobject.Dispose();
                moc.Dispose();
                // An empty ProcessorId throws inside the try, so it and any WMI error both reach
                // the catch. The catch logs the cause and throws a fresh exception with the same
                // fixed message.
                if (string.IsNullOrEmpty(_re))
                    throw new Exception("获取硬件信息超时！");
                return _re;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("获取CPU序列号 失败：" + ex);
                throw new Exception("获取硬件信息超时！");
            }
        }
        #endregion

        #region  获得硬盘序列号
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDisk()
        {
            if (!string.IsNullOrEmpty(DiskSerial))
                return DiskSerial;
            string HardDiskSerial = "";
            string HardDiskModel = "";
            System.Management.ManagementObjectSearcher diskSearcher = 
                    new System.Management.ManagementObjectSearcher("select * from Win32_DiskDrive");
            foreach (System.Management.ManagementObject diskItem in diskSearcher.Get())
            {
                string _DeviceID = diskItem["DeviceID"]?.ToString();
                // The first pass takes a drive whose Index is 0 but whose DeviceID differs from
                // \\.\PHYSICALDRIVE0. HardDiskSerial is set to that Index, so it holds "0" on a
                // match.
                if ("0".Equals(diskItem["Index"].ToString()) && _DeviceID != @"\\.\PHYSICALDRIVE0")
                {
                    //获取硬盘序号
                    HardDiskSerial = diskItem["Index"].ToString(); 
                    HardDiskModel = diskItem["Model"].ToString().Trim();
                    break;
                }
            }
            // When drive 0 reports DeviceID \\.\PHYSICALDRIVE0, the first pass finds nothing. This
            // loop still returns that drive's Model, so both paths end on the drive with Index 0.
            if (string.IsNullOrWhiteSpace(HardDiskSerial))
            {
                HardDiskSerial = "0";
                 var searcher =
                    new System.Management.ManagementClass("Win32_DiskDrive");
                var disks = searcher.GetInstances();
                foreach (var item in disks)
                {
                    if (HardDiskSerial.Equals(item.Properties["Index"].Value.ToString()))
                    {
                        HardDiskModel = item.Properties["Model"].Value.ToString().Trim();
                        break;
                    }
                }
            }
            if (string.IsNullOrEmpty(HardDiskModel))
                throw new Exception("获取硬件信息超时！");

            // The value returned, and cached by Init as DiskSerial, is the model text. There is no
            // catch here, so WMI errors propagate with their own type and message.
            return HardDiskModel;
        }
        #endregion


        #region 获得网卡物理地址

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetNetworkCard()
        {
            string addr = "";
            try
            {
                if (!string.IsNullOrEmpty(MacAddress))
                    return MacAddress;
                NCB ncb = new NCB();
                // NCBENUM fills a LANA_ENUM buffer with adapter numbers. The unmanaged buffer is
                // copied out and freed right after the call, before the return code is checked.
                ncb.ncb_command = (byte)NCBCONST.NCBENUM;
                int _Size = System.Runtime.InteropServices.Marshal
                              .SizeOf(typeof(LANA_ENUM));
                ncb.ncb_buffer =
                    System.Runtime.InteropServices.Marshal.AllocHGlobal(_Size);
                ncb.ncb_length = (ushort)_Size;
                char _Ret = Win32API.Netbios(ref ncb);
                LANA_ENUM lanaEnum = (LANA_ENUM)System.Runtime.InteropServices.Marshal.PtrToStructure(ncb.ncb_buffer, typeof(LANA_ENUM));
                System.Runtime.InteropServices.Marshal.FreeHGlobal(ncb.ncb_buffer);
                // A failed enumeration here, or a failed reset below, returns an empty string
                // rather than throwing. Only an empty result after the loop throws.
                if (_Ret != 0)
                    //获取网卡地址失败！
                    return "";
                ASTAT adapter;
                for (int i = 0; i < (byte)lanaEnum.length; i++)
                {
                    //重新设置
                    ncb.ncb_command = (byte)NCBCONST.NCBRESET;
                    // The same NCB is reused, so the command, LANA number, buffer and length are
                    // set again before each call. Each adapter is reset before NCBASTAT is sent on
                    // its LANA number.
                    ncb.ncb_lana_num = (byte)lanaEnum.lana[i];
                    _Ret = Win32API.Netbios(ref ncb);
                    if (_Ret != (int)NCBCONST.NRC_GOODRET)
                        //重置网卡地址错误
                        return "";
                    //发送命令
                    ncb.ncb_command = (byte)NCBCONST.NCBASTAT;
                    ncb.ncb_lana_num = (byte)lanaEnum.lana[i];
                    //使用“*”作为调用名
                    ncb.ncb_callname[0] = 0x2A;
                    // The buffer holds an ADAPTER_STATUS followed by NUM_NAMEBUF (30) NAME_BUFFER
                    // records. Only the leading ADAPTER_STATUS is copied out before the buffer is
                    // freed.
                    _Size = System.Runtime.InteropServices.Marshal.SizeOf(
                          typeof(ADAPTER_STATUS))
                          //建立适配器状态结构对象
                          + System.Runtime.InteropServices.Marshal.SizeOf(
                          typeof(NAME_BUFFER))
                          //建立名称缓冲区结构对象
                          * (int)NCBCONST.NUM_NAMEBUF;
                    ncb.ncb_buffer =
                        System.Runtime.InteropServices.Marshal.AllocHGlobal(_Size);
                    ncb.ncb_length = (ushort)_Size;
                    _Ret = Win32API.Netbios(ref ncb);
                    adapter.adapt = (ADAPTER_STATUS)System.Runtime.InteropServices
                                        .Marshal.PtrToStructure(ncb.ncb_buffer,
                                        typeof(ADAPTER_STATUS));
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(
                        ncb.ncb_buffer);
                    if (_Ret == (int)NCBCONST.NRC_GOODRET)
                    {
                        //成功返回
                        if (i > 0)
                            addr += ":";
                        // Each byte prints as two upper-case hex digits joined by '-'. The
                        // assignment replaces addr, including the ':' appended just before. When
                        // several adapters answer, the result is the last one's address.
                        addr = string.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}-{4:X2}-{5:X2}",
                            adapter.adapt.adapter_address[0],
                            adapter.adapt.adapter_address[1],
                            adapter.adapt.adapter_address[2],
                            adapter.adapt.adapter_address[3],
                            adapter.adapt.adapter_address[4],
                            adapter.adapt.adapter_address[5]); 
                    }
                }
                // An empty result, for example when no LANA answered NCBASTAT, becomes the generic
                // exception.
                string _MacAddress = addr.Replace(' ', '0');
                if (string.IsNullOrEmpty(_MacAddress))
                   throw new Exception("获取硬件信息超时！");
                return _MacAddress;
            }
            catch (Exception ex)
            {
                // Every exception, including the one thrown just above, is logged and replaced by
                // one with the fixed message, so callers cannot tell causes apart.
                LogHelper.WriteLog("获取网卡地址错误：" + ex);
                throw new Exception("获取硬件信息超时！");
            }

        }
        #endregion

        /// <summary>
        /// 获取硬盘信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetAllDiskDriveInfo()
        {
            List<string> _Info = new List<string>();
            try
            {
                System.Management.ManagementObjectSearcher searcher = 
                    new System.Management.ManagementObjectSearcher(
                        "select * from Win32_DiskDrive");
                int i = 0;
                foreach (System.Management.ManagementObject disk in searcher.Get())
                {
                    // Drives without a Model value are skipped. On error the models read so far
                    // are still returned after logging.
                    if (disk["Model"] != null)
                    {
                        _Info.Add(disk["Model"].ToString().Trim());
                    } 
                }
                return _Info;
            }
            catch (Exception _Error)
            {
                LogHelper.WriteLog("获取硬盘信息 失败：" + _Error);
                return _Info;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetAllMacInfo()
        {
            List<string> _Info = new List<string>();
            try
            {
            System.Net.NetworkInformation.NetworkInterface[] adapters = 
                System.Net.NetworkInformation.NetworkInterface
                .GetAllNetworkInterfaces();

            int i = 0;
            foreach (System.Net.NetworkInformation.NetworkInterface adapter 
                    in adapters)
            {
                System.Net.NetworkInformation.PhysicalAddress address = 
                    adapter.GetPhysicalAddress();
                // Interfaces whose physical address prints as empty are skipped.
                if (address != null && !string.IsNullOrEmpty(address.ToString()))
                {
                    // Bytes are joined with ':', as in "00:1A:2B:3C:4D:5E". GetNetworkCard uses
                    // '-', so values from the two methods do not match as strings.
                    string mac = string.Join(":", Array.ConvertAll(
                        address.GetAddressBytes(),
                        delegate (byte b) { return b.ToString("X2"); }));
                    _Info.Add(mac);
                }
                }
                return _Info;
            }
            catch (Exception _Error)
            {
                // Errors are logged, and the addresses gathered before the failure are returned.
                LogHelper.WriteLog("获取网卡地址 失败：" + _Error);
                return _Info;
            }
        }

    }
}
