/*
 * Plain data model: StandardDocument holds header values, all as strings, plus a list of SubItem
 * entries that carry title, number, code, name and content text. There is no logic or validation,
 * and SubItemList stays null until a caller assigns it.
 */
using System.Collections.Generic;

namespace Contract.Project
{
    public class StandardDocument
    {
        public string Title { get; set; }
        public string XsdVersion { get; set; }
        public string StandardVersion { get; set; }
        public string ToolVersion { get; set; }
        public string RuleVersion { get; set; }
        public string SoftwareName { get; set; }
        public string CpuSerial { get; set; }
        public string Wkmach { get; set; }
        public string DiskSerial { get; set; }
        /// <summary>
        /// Kept as a string, so its format is set by whoever fills it.
        /// </summary>
        public string FileCreationTime { get; set; }
        public string FileType { get; set; }
        public string StandardType { get; set; }
        public List<SubItem> SubItemList { get; set; }
    }

    public class SubItem
    {
        public string SjxTitle { get; set; }
        public string ItemNumber { get; set; }
        public string SubItemCode { get; set; }
        public string SubItemName { get; set; }
        public string SubItemContent { get; set; }
    }
}
