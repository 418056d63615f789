using System;

namespace FileVerification.Fenreno.Model.ZcbGclqd
{
    /// <summary> 暂存表工程项目属性 </summary>
    public class ZcbqdInfoAttribute : Attribute
    {
        /// <summary> 列名 </summary>
        public String ColName { get; set; }

        /// <summary> 选项卡Id </summary>
        public String TabId { get; set; }

        /// <summary> 属性数据字段Code </summary>
        public string FieldCode { get; set; }

        /// <summary>
        /// 暂存表工程项目属性
        /// </summary>
        /// <param name="colName">列名</param>
        public ZcbqdInfoAttribute(string colName)
        {
            // With this constructor, TabId and FieldCode stay null, so code that reads them must
            // handle a missing tab or code.
            ColName = colName;
        }

        /// <summary>
        /// 暂存表工程项目属性
        /// </summary>
        /// <param name="colName">列名</param>
        /// <param name="tabId">选项卡Id</param>
        /// <param name="code">数据字段Code</param>
        public ZcbqdInfoAttribute(string colName, string tabId, string code)
        {
            ColName = colName;
            TabId = tabId;
            // FieldCode holds the code text as given, trailing comma included, such as
            // "QD120038,".
            FieldCode = code ;
        }

    }
}
