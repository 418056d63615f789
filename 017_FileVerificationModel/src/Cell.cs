/*
 * Holds one table cell for serialization as a data contract: its text, image list, style, position
 * and spans, plus several extra properties. All constructors funnel into the six-argument one,
 * which fills in the position, spans and style. The parameterless constructor only sets the
 * position to row 1, column 1. Style is created on demand, so readers get a default XlStyle
 * instead of null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FileVerification.Model
{
    /// <summary>
    /// 表格中单元格的对象
    /// </summary>
    [DataContract]
    public class Cell
    {
        /// <summary>
        /// Null until Style is set or first read; a null assignment is replaced by a fresh default
        /// on the next read.
        /// </summary>
        private XlStyle style;

        /// <summary>
        /// 功能描述：单元格内值|
        /// 编写日期： 2013-03-18 09:28:56
        /// </summary>
        [DataMember]
        public string OriginalValue { get; set; }

        /// <summary>
        /// 功能描述：图片集合
        /// 编写日期： 2013-03-18 09:28:56
        /// </summary>
        [DataMember]
        public List<string> Images { get; set; }

        [DataMember]
        /// <summary>
        /// 样式
        /// </summary>
        public XlStyle Style
        {
            // Creates and keeps a default XlStyle on first read, so a cell built with a null
            // style, or restored from data lacking one, still returns an object whose changes
            // persist.
            get { if (style == null) { style = new XlStyle(); } return style; }
            set { style = value; }
        }

        /// <summary>
        /// 行合并
        /// </summary>
        [DataMember]
        public int RowSpan { get; set; }

        /// <summary>
        /// 列合并
        /// </summary>
        [DataMember]
        public int ColSpan { get; set; }

        /// <summary>
        /// 行索引
        /// </summary>
        [DataMember]
        public int RowIndex { get; set; }

        /// <summary>
        /// 列索引
        /// </summary>
        [DataMember]
        public int ColIndex { get; set; }

        /// <summary>
        /// 是动态内容
        /// </summary>
        public bool IsDynamicContent { get; set; }

        /// <summary>
        /// 在原始值上突然加点什么
        /// </summary>
        public string AddContentString { get; set; }

        public Cell()
        {
            RowIndex = 1;
            ColIndex = 1;
        }

        /// <param name="originalValue">原始值</param>
        /// <param name="rowIndex">行索引</param>
        /// <param name="colIndex">列索引</param>
        public Cell(string originalValue, int rowIndex, int colIndex)
            : this(originalValue, rowIndex, colIndex, 0, 0)
        { }

        /// <summary>
        /// Passes a null style; the Style getter later supplies the default.
        /// </summary>
        public Cell(string originalValue, int rowIndex, int colIndex, int rowSpan, int colSpan)
            : this(originalValue, rowIndex, colIndex, rowSpan, colSpan, null)
        { }

        public Cell(string originalValue, int rowIndex, int colIndex, int rowSpan, int colSpan, XlStyle style)
        {
            RowIndex = 1;
            ColIndex = 1;
            OriginalValue = originalValue;
            RowIndex = rowIndex;
            ColIndex = colIndex;
            RowSpan = rowSpan;
            ColSpan = colSpan;
            Style = style;
        }

        // Members the region parts use that this class did not hold.
        public string ImagePositions { get; set; }
        public string ValidateIdentity { get; set; }
        public string Value { get; set; }
    }
}
