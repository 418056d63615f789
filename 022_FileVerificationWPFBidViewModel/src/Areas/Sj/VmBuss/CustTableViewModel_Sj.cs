/*
 * Switches a custom table's quote mode. CommandChange stores the chosen mode in the BJFS project
 * number and finds the tableSpecialized element under uiElement whose id matches ProjectTable.Id
 * and whose glBJFS equals the mode. It rebuilds ProjectTable's rows from that element and then
 * refreshes the table.
 */
namespace FileVerification.WPF.Bid.ViewModel.Areas.Sj.VmBuss
{
    using Caliburn.Micro;
    using FileVerification.Business.Interface;
    using FileVerification.Common;
    using FileVerification.Model;
    using System;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// 定制表格
    /// </summary>
    public class CustTableViewModel_Sj : CustTableViewModel
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="windowManager">窗口模型</param>
        /// <param name="messageBoxService">消息服务</param>
        public CustTableViewModel_Sj(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService) { }

        /// <summary>
        /// 改变报价方式
        /// </summary>
        /// <param name="bjfs">报价方式</param>
        public void CommandChange(string bjfs)
        {
            // If no BJFS number exists, the mode is not stored, but the rows are still rebuilt.
            var numberInfo = PrjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "BJFS");
            if (numberInfo != null)
            {
                numberInfo.Value = bjfs;
            }
            var uiElement = CurrentProjectInfo.XElementConfig.Element("uiElement");
            if (uiElement != null)
            {
                // Only the first matching element is used; with no match, the existing rows stay
                // and only RefreshTable runs.
                var bjfsElement = uiElement.Elements("tableSpecialized").Where(a => a.Attribute("id") != null && a.Attribute("id").Value == ProjectTable.Id && a.GetXmlAttributeValue("glBJFS") == bjfs).FirstOrDefault();
                if (bjfsElement != null)
                {
                    // The rows are cleared first, so the configured rows replace whatever the
                    // table held.
                    ProjectTable.TabRows.Clear();
                    foreach (var itemRow in bjfsElement.Elements("tableSpecializedRow").ToList())
                    {
                        ProjectSpecializedRowInfo row = new ProjectSpecializedRowInfo();
                        // Each row gets a new Guid id, so row ids change on every switch.
                        row.RowId = Guid.NewGuid().ToString();
                        row.IsDiabledDeleted = itemRow.GetXmlAttributeValue("IsDiabledDeleted").ToBool();
                        ObservableDictionary<string, ProjectSpecializedInfo> ColumnValues = new ObservableDictionary<string, ProjectSpecializedInfo>();
                        // Every column gets an entry, left empty when the row has no matching
                        // cell, so each row's dictionary covers all columns.
                        foreach (var itemColumn in ProjectTable.TabColumns)
                        {
                            ProjectSpecializedInfo pinfo = new ProjectSpecializedInfo();
                            ColumnValues.Add(itemColumn.Id, pinfo);

                            // The cell used is the first one whose colId equals the column Id or
                            // whose name equals the column Name.
                            var itemCol = itemRow.Elements("tableSpecializedColum").FirstOrDefault(a => (a.Attribute("colId") != null && a.Attribute("colId").Value == itemColumn.Id) || (a.Attribute("name") != null && a.Attribute("name").Value == itemColumn.Name));
                            if (itemCol != null)
                            {
                                pinfo.Id = itemColumn.Id;
                                if (itemCol.Attribute("name") != null)
                                    pinfo.Name = itemCol.Attribute("name").Value;
                                if (itemCol.Attribute("value") != null)
                                    pinfo.Value = itemCol.Attribute("value").Value;

                                // Alignment and display order come from the column definition, not
                                // from the XML cell.
                                pinfo.WordHorizontalAlignment = itemColumn.WordHorizontalAlignment;
                                pinfo.WordShowIdx = itemColumn.WordShowIdx;
                            }
                        }
                        row.TabRows = ColumnValues;

                        ProjectTable.TabRows.Add(row);
                    }
                }
            }
            // The table is refreshed whether or not any rows were rebuilt.
            RefreshTable(false);
        }
    }
}
