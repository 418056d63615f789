/*
 * Rebuilds the current project table's rows from an XML template when the bid method changes.
 * SwitchTaxType stores the chosen value in the project's bid-way field. It then finds the
 * WordTableTemplate whose TableType equals the table id and whose BjfsValue equals that value,
 * replaces every row with rows built from its WordRow elements, and finally refreshes the table.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using System.Xml.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss
{
    public class CustTableViewModel_Kcsj : CustTableViewModel
    {
        #region 构造

        public CustTableViewModel_Kcsj(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }
        #endregion

        #region 监听方法

        public void SwitchTaxType(string bjfs)
        {
            // If no field with this Word name exists, the value is not stored, but the table
            // rebuild below still runs.
            var  bjType = PrjEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == WordExportName.WORD_BID_WAY);
            if (bjType != null)
            {
                bjType.Value = bjfs;
            }
            var wordTableTemplates = CurrentProjectInfo.XElementConfig.Element("WordTableTemplates");
            if (wordTableTemplates != null)
            {
                // Only the first template that matches both the table id and the bid method is
                // used.
                var wordTableTp1 = wordTableTemplates.Elements("WordTableTemplate").Where(a => a.Attribute("TableType") != null && a.Attribute("TableType").Value == ProjectTable.Id 
                 && XmlHelper.GetXmlAttributeValue(a, "BjfsValue") == bjfs).FirstOrDefault();
                if (wordTableTp1 != null)
                {
                    // Rows are cleared only after a matching template is found; with no match, the
                    // existing rows stay and only RefreshTable runs.
                    ProjectTable.TabRows.Clear();
                    foreach (var itemRow in wordTableTp1.Elements("WordRow").ToList())
                    {
                        ProjectSpecializedRowInfo row = new ProjectSpecializedRowInfo();
                        // Each rebuilt row gets a new GUID, so row ids change on every switch.
                        row.RowId = Guid.NewGuid().ToString();
                        row.IsDiabledDeleted = Helper.ToBool(XmlHelper.GetXmlAttributeValue(itemRow, "IsDiabledDeleted"));
                        var tabPropDic = new ObservableDictionary<string, ProjectSpecializedInfo>();
                        // Every table column gets an entry even when the template has no matching
                        // column; such entries keep a default ProjectSpecializedInfo with no Id
                        // set.
                        foreach (var itemColumn in ProjectTable.TabColumns)
                        {
                            var proInfo = new ProjectSpecializedInfo();
                            tabPropDic.Add(itemColumn.Id, proInfo);
                            // Since && binds tighter than ||, a template column matches by
                            // ColumnId or by Name, and the first one satisfying either is taken.
                            var templateColumn = itemRow.Elements("WordColumn").FirstOrDefault(a => a.Attribute("ColumnId") != null &&
                            a.Attribute("ColumnId").Value == itemColumn.Id || a.Attribute("Name") != null && a.Attribute("Name").Value == itemColumn.Name);  // 如果ID或者name相同就是同属性列
                            if (templateColumn != null)
                            {
                                proInfo.Id = itemColumn.Id;
                                if (templateColumn.Attribute("Name") != null)
                                {
                                    proInfo.Name = templateColumn.Attribute("Name").Value;
                                }
                                if (templateColumn.Attribute("Value") != null)
                                {
                                    proInfo.Value = templateColumn.Attribute("Value").Value;
                                }
                                // Alignment and display order come from the table column, not from
                                // the template.
                                proInfo.WordHorizontalAlignment = itemColumn.WordHorizontalAlignment;
                                proInfo.WordShowIdx = itemColumn.WordShowIdx;
                            }
                        }
                        row.TabRows = tabPropDic;
                        ProjectTable.TabRows.Add(row);
                    }
                }
            }
            // Runs with false whether or not any rows were rebuilt.
            RefreshTable(false);
        }

        #endregion
    }
}
