using System;
using System.Collections.Generic;

namespace Contract.Project
{
    /// <summary>
    /// Plain settable model with no initializers: every string and TableStructure start as null and
    /// Type starts at 0. Content and TableStructure are separate, so a section may carry text, a
    /// table, both or neither.
    /// </summary>
    public class BookSign
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string BookTitle { get; set; }
        /// <summary>
        /// 签字文件名称
        /// </summary>
        public string Signature { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 纯文本内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 表格 结构
        /// </summary>
        public List<TableField> TableStructure { get; set; }
    }

    /// <summary>
    /// One column of BookSign.TableStructure; none of the three strings is checked for being set or
    /// unique.
    /// </summary>
    public class TableField
    {
        /// <summary>
        /// 字段名称
        /// </summary>
        public string coltite { get; set; }
        /// <summary>
        /// 字段标识
        /// </summary>
        public string colcode { get; set; }
        public string colmbtitle { get; set; }
    }

    /// <summary>
    /// 表格内容模型
    /// </summary>
    public class TableInfo
    {
        /// <summary>
        /// 表格标识
        /// </summary>
        public string TableTitle { get; set; }
        /// <summary>
        /// 行
        /// </summary>
        public List<RowsModel> RowList { get; set; }
    }
    /// <summary>
    /// 行
    /// </summary>
    public class RowsModel
    {
        /// <summary>
        /// 行中的格子
        /// </summary>
        public List<CellModel> CellList { get; set; }
    }
    /// <summary>
    /// 格子 数据模型
    /// </summary>
    public class CellModel
    {
        /// <summary>
        /// 格子 标识
        /// </summary>
        public string ColTitle { get; set; }
        /// <summary>
        /// 格子内数据
        /// </summary>
        public string ColValue { get; set; }
    }
}
