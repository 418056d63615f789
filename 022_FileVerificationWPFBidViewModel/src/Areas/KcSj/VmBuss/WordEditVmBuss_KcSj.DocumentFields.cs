/*
 * Keeps the Word document's text fields and check boxes in step with the project-number values
 * edited in the bid file view model. The constructor maps budget table columns to Word field names
 * and to cell-name prefixes. SerWordEditInfo builds the whole field-to-text dictionary once, fills
 * gaps from the empty-value cache, adds the 计证扣/计证基 check boxes, marks the object ready and pushes
 * the text to the view on the UI thread. GetDocumentFieldsAsDictionary handles one later edit: it
 * runs the linked commands, recomputes that field and its check boxes, and updates the view and
 * the shared StaticObj caches.
 */
using Caliburn.Micro;
using ClientDLL;
using Ciac.EbidFile;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil;
using FileVerification.Model;
using FileVerification.Model.TableGenerator;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPF.Bid.ViewModel.Areas.KcSj;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace FileVerification.WPF.Bid.ViewModel.Areas.KcSj.VmBuss
{
    public partial class WordEditVmBuss_KcSj : WordeEditVmBussBase
    {
        public WordEditVmBuss_KcSj() : base()
        {

            // Only the six budget-amount columns get a dedicated Word field name; name, unit,
            // price and payroll columns appear only in the prefix map below.
            TabCol_What2SpecialWordField = new Dictionary<string, string>()
            {
                 {TableGeneratorConstants.COL_ITEM_BUDGET,JSS.WordFiledBooksMarkNameRoutes.WORDFIELDNAME_ITEM},
                 {TableGeneratorConstants.COL_INFRASTRUCTURE_BUDGET,JSS.WordFiledBooksMarkNameRoutes.WORDFIELDNAME_INFRASTRUCTURE},
                 {TableGeneratorConstants.COL_INSTALLATION_BUDGET,JSS.WordFiledBooksMarkNameRoutes.WORDFIELDNAME_INSTALLATION},
                 {TableGeneratorConstants.COL_MUNICIPAL_BUDGET,JSS.WordFiledBooksMarkNameRoutes.WORDFIELDNAME_MUNICIPAL},
                 {TableGeneratorConstants.COL_LANDSCAPE_BUDGET,JSS.WordFiledBooksMarkNameRoutes.WORDFIELDNAME_LANDSCAPE},
                 {TableGeneratorConstants.COL_OTHER_BUDGET,JSS.WordFiledBooksMarkNameRoutes.WORDFIELDNAME_OTHER}
            };
            // Keys are table column constants and values are CellNamePrefix enum names as strings,
            // so a cell name can be formed from a column name.
            CellNamePreFix = new Dictionary<string, string>()
            {
                 {TableGeneratorConstants.COL_ITEM_BUDGET,CellNamePrefix.ItemNo.ToString()},
                 {TableGeneratorConstants.COL_INFRASTRUCTURE_BUDGET,CellNamePrefix.ConstructionCost.ToString()},
                 {TableGeneratorConstants.COL_INSTALLATION_BUDGET,CellNamePrefix.InstallCost.ToString()},
                 {TableGeneratorConstants.COL_MUNICIPAL_BUDGET,CellNamePrefix.CityWorkCost.ToString()},
                 {TableGeneratorConstants.COL_LANDSCAPE_BUDGET,CellNamePrefix.LandScapeCost.ToString()},
                 {TableGeneratorConstants.COL_OTHER_BUDGET,CellNamePrefix.OtherCost.ToString()},
                 {TableGeneratorConstants.COL_NAME,CellNamePrefix.ItemName.ToString()},
                 {TableGeneratorConstants.COL_UNIT,CellNamePrefix.itemValueUnit.ToString()},
                 {TableGeneratorConstants.COL_AMOUNT,CellNamePrefix.WorkNumber.ToString()},
                 {TableGeneratorConstants.COL_INFRASTRUCTUREPRICE,CellNamePrefix.BuildUnitPrice.ToString()},
                 {TableGeneratorConstants.COL_INSTALLATIONPRICE,CellNamePrefix.InstallUnitPrice.ToString()},
                 {TableGeneratorConstants.COL_MUNICIPALPRICE,CellNamePrefix.CityWorkUnitPrice.ToString()},
                 {TableGeneratorConstants.COL_LANDSCAPECOST,CellNamePrefix.LandScapeUnitPrice.ToString()},
                 {TableGeneratorConstants.COL_OTHERPRICE,CellNamePrefix.OtherUnitPrice.ToString()},
                 {TableGeneratorConstants.COL_PAYROLLPRICE,CellNamePrefix.PayUnitPrice.ToString()},
                 {TableGeneratorConstants.COL_PAYROLL,CellNamePrefix.LabourCost.ToString()},
            };
        }
        #region 编辑文档
        /// <summary>
        /// 更新投标文件的同时更新Word文档域内容
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="prjNumberInfo"></param>
        /// <returns></returns>
        public IEnumerable<KeyValuePair<string, string>> GetDocumentFieldsAsDictionary(BidderFileInfo prjFileInfo, ProjectNumberInfo prjNumberInfo)
        {
            // Stays empty and is returned as is when UpdateInfo reports no change or the bid file
            // has no validation entry with this Id.
            var resultField = new Dictionary<string, string>();

            var ret = UpdateInfo(prjFileInfo, prjNumberInfo);
            if (ret.Any())
            {
                var validate = prjFileInfo.ValidateList.FirstOrDefault(x => x.Id == prjNumberInfo.Id);
                if (validate != null)
                {
                    if (!string.IsNullOrEmpty(validate.CommandName))
                    {
                        // CommandName may list several action names joined by '|'; each is invoked
                        // on prjInfoTextVm with the arguments (Id, true).
                        validate.CommandName.Split('|').ForEach(p => Caliburn.Micro.Action.Invoke(prjInfoTextVm, p, null, null, null, new object[] { prjNumberInfo.Id, true }));
                    }

                    var value = prjNumberInfo.Value;
                    // An empty value is replaced by the cached placeholder for this field, so the
                    // document never shows a blank where a placeholder is defined.
                    var wordValue = string.IsNullOrEmpty(prjNumberInfo.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(prjNumberInfo.WordFieldName) : prjNumberInfo.Value;
                    resultField.AddOrUpdate(fieldRangeText, wordValue);
                    // Check-box fields are named "<WordFieldName>-<option>"; every such field that
                    // starts with this field name is recomputed, so exactly the matching option
                    // ends up checked.
                    foreach (var fieldRangeID in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(prjNumberInfo.WordFieldName)))
                    {
                        var checkboxValue = "";
                        // Only the segment after the first '-' is compared: for "类别-A" and a value
                        // of "A" the box is checked, and for "类别-B" it is unchecked.
                        if (fieldRangeID.Split('-')[1] == prjNumberInfo.Value)
                        {
                            checkboxValue = Constants.WORD_CHECK;
                        }
                        else
                        {
                            checkboxValue = Constants.WORD_UNCHECK;
                        }
                        resultField.AddOrUpdate(fieldRangeID, checkboxValue);
                        // The shared cache is written as well as the result, so later refreshes
                        // read the same check state.
                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeID, checkboxValue, (x, y) => y = checkboxValue);
                    }
                    // Linked fields are added to resultField before the view update, so one
                    // UpdateWordFieldText call writes the edited field and every field derived
                    // from it.
                    this.LinkValueChanged(prjFileInfo, prjNumberInfo.WordFieldName, value, resultField);
                    wordEditView.UpdateWordFieldText(prjFileInfo, resultField);
                    // The cached text value is set only after the view has been updated.
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                    this.afterFieldClick();
                }
            }
            return resultField;
        }

        protected override void AfterSetDicFrameworkDataGrid(BidderFileInfo item, Dictionary<string, string> tableInfo, Dictionary<string, string> tableBookmarkInfo)
        {
            // Reads the rows selected in the framework table cells from the view-model state
            // stored under this route.
            var fullVmStatePath = GetFullVmStatePath("", FrameworkFullVmStateRoute.WordEdit_TableCellSelects);
            var cellInfos = prjInfoTextVm.ReGetSubDetailLvInfo(fullVmStatePath);
            if (cellInfos != null && cellInfos.Count > 0)
            {
                foreach (var cellInfo in cellInfos)
                {
                    var validate = item.ValidateList.FirstOrDefault(x => x.Id == cellInfo.Id);
                    if (validate != null)
                    {
                        if (!string.IsNullOrEmpty(validate.CommandName))
                        {
                            // Same '|'-separated command convention as in
                            // GetDocumentFieldsAsDictionary, but called through
                            // prjInfoTextVm.Action.
                            validate.CommandName.Split('|').ForEach(p => prjInfoTextVm.Action(p, cellInfo.Id, true));
                        }
                    }
                    var value = cellInfo.Value;
                    // Each selected cell's value goes into tableInfo under the key "<Id>-0-选",
                    // which the caller later passes to the Word view.
                    wordEditView.TryAddOrUpdateUpdatedValue(tableInfo, $"{cellInfo.Id}-0-选", value);
                }
            }
        }
        public override void InsertRowAfter(ProjectTable tb, string value, bool isAfter)
        {
            // An empty value means no bookmark is known, so nothing is inserted and the tab is not
            // shown.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }
            var values = value.Split('-');
            // The bookmark name is the part before the first '-'; for "表A-3" it is "表A".
            var bookMarkName = values[0];

            // Asks the view to insert a row after the row named "第一行" in that bookmark and to
            // refresh the UI.
            wordEditView.SetOptFieldsAndRefreshUI(FrameworkWordMethodID.InsertRowAfter, true, isAfter, "第一行", bookMarkName);

            this.ShowTabControl(tb);
        }

        public override void QyWindows()
        {
            // Clears the remembered client tab selection on every cached tab before the budget
            // table is shown again.
            StaticObj.TabValue.Values.ForEach(x => x.selectedClientTabViews = null);

            // The view is updated only if budget table bookmark data for "项目预算表" was cached
            // earlier; otherwise the tab is shown without it.
            var tableValue = StaticObj.TableBookmarkNameInfoCache.GetValueOrDefault("项目预算表");
            if (tableValue != null)
            {
                wordEditView.UpdateTableValue(tableValue);
            }
            var tabValue = StaticObj.TabValue["601"];
            this.ShowTabControl(tabValue);
        }

        public override void SerWordEditInfo(BidderFileInfo item)
        {
            // Collects every Word field name and check-box id with the text it should show, and is
            // sent to the view in one call at the end.
            var tableInfo = new Dictionary<string, string>();
            //开始初始化Word文档域和文本域
            prjInfoTextVm.FrameworkProjectNumbers.ForEach(prjNumberInfo =>
            {
                this.RefreshSubDetialAuto(prjNumberInfo, item);
                if (prjNumberInfo.WordFieldName == "项目预算类别")
                {
                    // The budget category is cleared on purpose, so its text falls back to the
                    // placeholder and none of its option check boxes is checked.
                    prjNumberInfo.Value = null;
                }

                var wordValue = string.IsNullOrEmpty(prjNumberInfo.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(prjNumberInfo.WordFieldName) : prjNumberInfo.Value;
                tableInfo.AddOrUpdate(prjNumberInfo.WordFieldName, wordValue);
                //写入单选框值
                if (!string.IsNullOrWhiteSpace(prjNumberInfo.WordFieldName))
                {
                    // Same check-box rule as in GetDocumentFieldsAsDictionary: the option after
                    // the first '-' is checked only when it equals the current value.
                    foreach (var fieldRangeID in allFieldRangeText.Where(x => x.Contains("-") && x.StartsWith(prjNumberInfo.WordFieldName)))
                    {
                        var checkboxValue = "";
                        if (fieldRangeID.Split('-')[1] == prjNumberInfo.Value)
                        {
                            checkboxValue = Constants.WORD_CHECK;
                        }
                        else
                        {
                            checkboxValue = Constants.WORD_UNCHECK;
                        }

                        tableInfo.AddOrUpdate(fieldRangeID, checkboxValue);
                        StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeID, checkboxValue, (x, y) => y = checkboxValue);
                    }
                }

            });
            // Adds placeholders for fields that no project number supplied, and replaces entries
            // whose value is null or empty.
            StaticObj.WordTextFieldEmptyValueCache.ForEach(x =>
            {
                if (!tableInfo.ContainsKey(x.Key))
                {
                    tableInfo.Add(x.Key, x.Value);
                }
                else
                {
                    if (string.IsNullOrEmpty(tableInfo[x.Key]))
                    {
                        tableInfo[x.Key] = x.Value;
                    }
                }
            });
            // fieldRangeText holds '|'-separated detail keys of the form "<budget
            // type>_<code>_<item name>"; each key gets a 计证扣 check box and a 计证基 check box.
            fieldRangeText.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries).ForEach(x =>
            {
                // fillCodeNumberText is split on '$' or '¥', so "T¥C" gives type "T" and code "C";
                // text with neither separator has no second segment and throws here.
                var codeNumber = fillCodeNumberText.Split('$', '¥')[1];
                var prjType = fillCodeNumberText.Split('$', '¥')[0];
                //取对应预算类别取值也不能为空获取计证基和计证扣
                var value = ConstVariable.PRJ_TYPE_INFO.GetFirstByKey(y => y.PrjBudgetType == prjType && y.CodeNumber == codeNumber)
                                                       .Where(y => y.DiscountRate != 0)
                                                       .Where(y => $@"{y.PrjBudgetType}_{y.CodeNumber}_{y.ItemName}" == x) //细项名称
                                                       .Select(y=>y.ItemCondition)
                                                       .Distinct()
                                                       .FirstOrDefault();
                // Both boxes stay unchecked when no matching entry with a non-zero discount rate
                // exists, because value is then null.
                var value1 = value == "计证扣" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                var value2 = value == "计证基" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
                tableInfo.AddOrUpdate($"{x}-计证扣", value1);
                tableInfo.AddOrUpdate($"{x}-计证基", value2);
                StaticObj.WordCheckBoxValueCache.AddOrUpdate($"{x}-计证扣", "计证扣类型", (x1, y) => y = value1);
                StaticObj.WordCheckBoxValueCache.AddOrUpdate($"{x}-计证基", "计证基类型", (x1, y) => y = value2);

            });
            // GetOrAdd gives the budget table bookmark cache an empty dictionary when nothing is
            // stored, so a dictionary is always passed.
            AfterSetDicFrameworkDataGrid(item, tableInfo, StaticObj.TableBookmarkNameInfoCache.GetOrAdd("项目预算表", y => new Dictionary<string, string>()));

            // The complete dictionary is kept before loading the Word info and setting IsReady, so
            // the load works on the finished field set.
            this.filed_markname = tableInfo;
            this._loadWordInfo();
            IsReady = true;

            // Writing to the Word view is marshalled to the UI thread through Caliburn.Micro's
            // Execute.
            Execute.OnUIThread(() =>
            {
                wordEditView.UpdateWordFieldText(tableInfo);
            });
        }
        #endregion
    }
}
