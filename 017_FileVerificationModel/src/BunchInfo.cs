/*
 * Holds a bunch record's version, vendor, hardware and generation-time fields, each tagged with a
 * column mapping and stored through the base class's SetProperty. GenerationTime is the only
 * setter with extra logic: it parses non-blank text and stores it in a fixed Chinese
 * date-and-minute format. The second constructor fills every property through its setter, so its
 * input is normalized the same way as later edits.
 */
using System;
using FileVerification.Common;

namespace FileVerification.Model
{
    public class BunchInfo : ValidModelBase
    {
        private string _version;
        private string _softVersion;
        private string _company;
        private string _cpu;
        private string _networkCard;
        private string _hardDisc;
        private string _generationTime;

        /// <summary>
        /// 版本号
        /// </summary>
        [ColumnMapping(ColumnName = "版本号", IsRequired = true)]
        public string Version
        { get => _version; set => SetProperty(ref _version, value); }

        /// <summary>
        /// 软件版本号
        /// </summary>
        [ColumnMapping(ColumnName = "软件版本号", IsReadOnly = true, IsRequired = true)]
        public string SoftVersion
        { get => _softVersion; set => SetProperty(ref _softVersion, value); }

        /// <summary>
        /// 软件公司名称
        /// </summary>
        [ColumnMapping(ColumnName = "软件公司名称", IsRequired = true)]
        public string Company
        { get => _company; set => SetProperty(ref _company, value); }

        /// <summary> 
        /// CPU
        /// </summary>
        [ColumnMapping(ColumnName = "CPU", IsReadOnly = true, IsRequired = true)]
        public string Cpu
        { get => _cpu; set => SetProperty(ref _cpu, value); }

        /// <summary>
        /// 网卡
        /// </summary>
        [ColumnMapping(ColumnName = "网卡", IsReadOnly = true, IsRequired = true)]
        public string NetworkCard
        { get => _networkCard; set => SetProperty(ref _networkCard, value); }

        /// <summary>
        /// 硬盘
        /// </summary>
        [ColumnMapping(ColumnName = "硬盘", IsReadOnly = true, IsRequired = true)]
        public string HardDisc
        { get => _hardDisc; set => SetProperty(ref _hardDisc, value); }

        /// <summary>
        /// 数据生成时间
        /// </summary>
        [ColumnMapping(ColumnName = "文件生成时间", IsReadOnly = true, IsDateTime = true, IsRequired = true)]
        public string GenerationTime
        {
            get => _generationTime;
            set
            {
                // Compares the raw incoming text with the stored, already formatted text before
                // any parsing.
                if (string.Equals(_generationTime, value, StringComparison.Ordinal)) return;
                // Null, empty or whitespace text skips parsing and is stored as given.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    // DateTime.Parse throws FormatException on non-blank text it cannot read, so
                    // the old value stays and the exception leaves the setter or the constructor.
                    DateTime t = DateTime.Parse(value);
                    // Seconds are dropped: "2023-06-01 14:05:30" is stored as "2023年6月1日14:05".
                    SetProperty(ref _generationTime, t.ToString("yyyy年M月d日HH:mm"));
                }
                else SetProperty(ref _generationTime, value);
            }
        }

        public BunchInfo()
            : base() { }

        public BunchInfo(
            string version, string softVersion, string company, string cpu, string mac,
            string hardDisc, string generationTime)
            : base()
        {
            Version = version;
            SoftVersion = softVersion;
            Company = company;
            Cpu = cpu;
            // The mac argument is the value stored as NetworkCard.
            NetworkCard = mac;
            HardDisc = hardDisc;
            // Assigned last, so the other properties are already set when an unreadable time makes
            // this line throw.
            GenerationTime = generationTime;
        }
    }
}
