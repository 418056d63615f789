/*
 * Generic carrier for one grid edit: the edited row object, the full list of rows, and the name
 * and value of the edited cell. T is limited to reference types, and CurrentCellValue is typed
 * object so a cell value of any type fits.
 */
#pragma warning disable 109

namespace FileVerification.Model
{
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using FileVerification.Common;

    public class RowEditData<T> where T : class
    {
        /// <summary>
        /// 当前行的数据
        /// </summary>
        public T CurrentRowData { get; set; }

        /// <summary>
        /// 所有行的数据
        /// </summary>
        public IList<T> AllRowData { get; set; }

        /// <summary>
        /// 当前单元格的列名
        /// </summary>
        public string CurrentCellName { get; set; }

        /// <summary>
        /// 当前单元格值
        /// </summary>
        public object CurrentCellValue { get; set; }
    }
}
