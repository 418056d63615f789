/*
 * Defines the attribute that tags a property with a column caption and, optionally, a TabId and a
 * field-code string, each held in a plain settable property.
 */
using System;

namespace FileVerification.Fenreno.Model
{
    /// <summary>
    /// No AttributeUsage is declared, so the defaults apply: it can target any element, it is
    /// inherited, and a member may carry only one.
    /// </summary>
    public class GlyhqdInfoAttribute : Attribute
    {
        /// <summary>
        /// 字段名称
        /// </summary>
        private string _ColName;
        /// <summary>
        /// 字段名称
        /// </summary>
        public string ColName
        {
            get { return _ColName; }
            set { _ColName = value; }
        }

        /// <summary>
        /// 报表ID
        /// </summary>
        private string _TabId;

        /// <summary>
        /// 报表ID
        /// </summary>
        public string TabId
        {
            get { return _TabId; }
            set { _TabId = value; }
        }

        /// <summary>
        /// 字段Code
        /// </summary>
        private string _FieldCode;

        /// <summary>
        /// 字段Code
        /// </summary>
        public string FieldCode
        {
            get { return _FieldCode; }
            set { _FieldCode = value; }
        }

        /// <summary>
        /// Leaves TabId and FieldCode null, so readers must handle their absence.
        /// </summary>
        public GlyhqdInfoAttribute(string colName)
            : base()
        {
            ColName = colName;
        }

        /// <summary>
        /// All three arguments are stored as given, with no null or format check. code is kept as
        /// one unsplit string.
        /// </summary>
        public GlyhqdInfoAttribute(string colName, string tabId, string code)
            : base()
        {
            ColName = colName;
            TabId = tabId;
            FieldCode = code;
        }
    }
}
