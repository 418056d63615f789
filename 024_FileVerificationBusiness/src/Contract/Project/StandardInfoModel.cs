/*
 * Nested data model: StandardInfoModel carries identifying and version strings and a list of
 * ZBFile entries. Each entry may hold a Table_Info whose rowdata lists Table_Row objects, each
 * with its own Cells list. These are only auto-properties, so every list and tableInfo is null
 * until assigned.
 */
using System.Collections.Generic;

namespace Contract.Project
{
    public class StandardInfoModel
    {
        public string Number { get; set; }
        public string SerialNumber { get; set; }
        public string htversion { get; set; }
        public string StandardFileVersion { get; set; }

        public List<ZBFile> StandardFiles { get; set; }
    }

    /// <summary>
    /// 需要填充的文件
    /// </summary>
    public class ZBFile
    {
        public string title { get; set; }
        public string FileKey { get; set; }
        public string value { get; set; }
        public string FileCode { get; set; }
        public string FileType { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Left null unless set, so readers should check it before walking rowdata.
        /// </summary>
        public Table_Info tableInfo { get; set; }
    }

    /// <summary>
    /// 文件中表格
    /// </summary>
    public class Table_Info
    {
        public List<Table_Row> rowdata { get; set; }
    }
    /// <summary>
    /// 行
    /// </summary>
    public class Table_Row
    {
        public List<Table_Cell> Cells { get; set; }
    }
}
