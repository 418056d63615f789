/*
 * Describes one table to be written into a Word document: display and bookmark names, title, rows,
 * column count and layout flags, plus a static helper that works out row merging. Rows is created
 * empty on first read. Like the flags and the later string properties, Rows carries no DataMember,
 * so only the marked members travel with the data contract. Name and Bookmark are aliases that
 * read and write TableName and MarkName. GetMergeRowSpan expects the list to be ordered already,
 * so that equal items sit next to each other.
 */
using FileVerification.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace FileVerification.Model
{
    //描述Word表格对象
    //在生成word文档的时候，table生成使用一个List_WordDataTable 集合，每个对象使用一个模板产生，其中key是在模板生成的时候构成是一个书签
    [DataContract]
    public class WordDataTable
    {
        private IList<Row> rows;

        /// <summary>
        /// Table的名称，在页面上显示的数据，不是关键字索引
        /// </summary>
        [DataMember]
        public string MarkName { get; set; }

        /// <summary>
        /// Table的名称，对应文档中的标记名称，用于标记文档所用
        /// </summary>
        [DataMember]
        public string TableName { get; set; }

        /// <summary>
        /// 表格的标题
        /// </summary>
        [DataMember]
        public string TableChildTitle { get; set; }
        /// <summary>
        /// 数据行集合
        /// </summary>
        public IList<Row> Rows
        {
            // Lazily creates the list so callers can add rows without a null check; assigning null
            // resets it to a new empty list on the next read.
            get
            {
                if (this.rows == null)
                    this.rows = new List<Row>();
                return this.rows;
            }
            set { this.rows = value; }
        }
        /// <summary>
        /// 单元格的列数量
        /// </summary>
        [DataMember]
        public int CellCount { get; set; }
        /// <summary>
        /// 是否动态表格，是的话将由自己控制行数
        /// </summary>
        public bool IsDynamicTable { get; set; }
        /// <summary>
        /// 是否隐藏表格
        /// </summary>
        public bool IsHideTable { get; set; }
        /// <summary>
        /// 不必填充空白行
        /// </summary>
        public bool IsNotFillEmptyRows { get; set; }
        /// <summary>
        /// 是否隐藏表头
        /// </summary>
        public bool IsHideHeader { get; set; }
        /// <summary>
        /// 非用其它的表格进行覆盖(also,是否使用当前默认的源表格)
        /// </summary>
        public bool NotRelpaceWithExist { get; set; }
        /// <summary>
        /// 功能描述：是否横屏显示
        /// 创建日期：2014-12-5 15:57:09
        /// </summary>
        public bool IsLandscape { get; set; }
        /// <summary>
        ///  计算合并行数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="listOrderby"></param>
        /// <param name="item"></param>
        /// <param name="properties"></param>
        /// <returns></returns>
        public static int GetMergeRowSpan<T>(IList<T> listOrderby, T item, params string[] properties)
        {
            // A null list or item, or a one-item list, yields 0.
            if (listOrderby == null || item == null || listOrderby.Count == 1) return 0;
            var count = 0;
            var idx = listOrderby.IndexOf(item);
            var dic = new Dictionary<string, string>();
            // Snapshots the item's values for each named property; Dictionary.Add throws if the
            // same property name is passed twice.
            foreach (string p in properties)
            {
                dic.Add(p, item.GetPropertyIncludePrivate<string>(p));
            }
            // The first item always starts a group, so the method counts how many directly
            // following items match it on every property; e.g. with Dept values X,X,Y the first
            // item yields 1.
            if (idx == 0)
            {
                if (idx == listOrderby.Count - 1) return 0;
                foreach (var p in listOrderby.Select((value, index) => new { value, index }).Where(x => x.index > idx).Select(x => x.value))
                {
                    foreach (string n in properties)
                    {
                        if (p.GetPropertyIncludePrivate<string>(n) != dic[n])
                        {
                            return count;
                        }
                    }
                    count++;
                }
            }
            else
            {
                // For a later item, only the immediate predecessor decides: if it matches on every
                // property, the item continues a group started above and the method returns -1.
                var p = listOrderby[idx - 1];
                var flag = false;
                foreach (string n in properties)
                {
                    if (p.GetPropertyIncludePrivate<string>(n) != dic[n])
                    {
                        flag = true;
                        break;
                    }
                }
                if (flag == true)
                {
                    // Otherwise the item starts a new group; e.g. Dept values X,Y,Y,Y with the
                    // item at index 1 yield 2, while index 2 or 3 would yield -1. The count
                    // excludes the item itself.
                    foreach (var value in listOrderby.Select((value, index) => new { value, index }).Where(x => x.index > idx).Select(x => x.value))
                    {
                        foreach (string n in properties)
                        {
                            if (value.GetPropertyIncludePrivate<string>(n) != dic[n])
                            {
                                return count;
                            }
                        }
                        count++;
                    }
                }
                else
                {
                    return -1;
                }
            }
            // Reached when every following item matched, so the count runs to the end of the list.
            return count;
        }

        // Members the region parts use that this class did not hold.
        public string Name { get => TableName; set => TableName = value; }
        public string HeadText { get; set; }
        public string TableUiName { get; set; }
        public string DocType { get; set; }
        public string DocTypeName { get; set; }
        public int TableType { get; set; }
        public string WordTableDataList { get; set; }
        public string Pid { get; set; }
        public string Bookmark { get => MarkName; set => MarkName = value; }
        public string TableKey { get; set; }
    }
}
