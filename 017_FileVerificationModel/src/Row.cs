using System.Collections.Generic;
using System.Runtime.Serialization;

namespace FileVerification.Model
{
    /// <summary>
    /// 功能描述：Excel表格的行
    /// 创建日期：2014-12-05
    /// </summary>
    [DataContract]
    public class Row
    {
        private IList<Cell> cells;

        /// <summary>
        /// 行下标，每个表格中必须有一个其实行
        /// </summary>
        [DataMember]
        public int RowIndex { get; set; }

        /// <summary>
        /// The attribute sits above the doc comment but still applies to Style.
        /// </summary>
        [DataMember]
        /// <summary>
        /// 行样式
        /// </summary>
        public XlStyle Style { get; set; }

        /// <summary>
        /// 每行中单元格集合
        /// </summary>
        [DataMember]
        public IList<Cell> Cells
        {
            // Cells is created on first read, so it never returns null. Assigning null only resets
            // it until the next read.
            get { if (cells == null) { cells = new List<Cell>(); } return cells; }
            set { cells = value; }
        }

        /// <summary>
        /// 是头部
        /// </summary>
        [DataMember]
        public bool IsHeader { get; set; }

        /// <summary>
        /// Row indexes start at 1 by default.
        /// </summary>
        public Row()
        {
            RowIndex = 1;
        }

        // Members the region parts use that this class did not hold.
        public bool IsTitleRow { get; set; }
    }
}
