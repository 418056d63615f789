/*
 * A bidder-qualification entry dialog for survey and design tender tables, built on
 * QualificationsEngineersViewModel. Init picks a configuration root by table id, fills the first
 * option list and chains into ChangedQualificationsEngineers, which loads the enterprise-type
 * options. Each later selection hook (type, industry, specialty) reads the chosen option's
 * LevelId, looks up the SelectInfo with that Id in CurrentProjectInfo.SelectList, and toggles
 * which follow-up inputs are visible. ConfirmSave then builds a name-to-value row from the current
 * selections, rejects it if an identical row already exists, and appends it to the project table
 * whose Id equals the table id given to Init.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.KcSj
{
    /// <summary>
    /// 勘察设计 投标人资质表格(谈判文件)表格
    /// </summary>
    public class QualificationsEngineersViewModel_BidderQualifications_KcSj : QualificationsEngineersViewModel
    {
        /// <summary>
        /// Table ids that take the simpler flow. Any id not listed here follows the case_2 path in
        /// ChangedQualificationsEngineersType, ChangedIndustry, ChangedSpecialitie, ConfirmSave and
        /// Check, because those methods only test case_1 and use else. Init and
        /// ChangedQualificationsEngineers test case_2 explicitly, so an id in neither array loads
        /// nothing there.
        /// </summary>
        private string[] case_1 = { "KcJyqySj", "KcZyqySj", "KcHgqySh", "KcJyqyPw", "KcZyqyPw" };
        /// <summary>
        /// Table ids that use the richer flow: enterprise grade, industry, or specialty, each with
        /// its own follow-up lists.
        /// </summary>
        private string[] case_2 = { "TankanJyqySj", "TankanZyqySj", "TankanHgqySh", "TankanJyqyPw", "TankanZyqyPw" };

        public QualificationsEngineersViewModel_BidderQualifications_KcSj(
            IWindowManager windowManager,
            IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {

        }

        /// <summary>
        /// Stores the project and table id for the later hooks, which all depend on _tableId. It
        /// collapses every dependent input, then loads the top-level options.
        /// </summary>
        public override void Init(ProjectEditInfo projectEditInfo, string tableId)
        {
            this._projectEditInfo = projectEditInfo;
            this._tableId = tableId;
            SelectInfo currentSelectInfo = null;
            //勘察/谈判/通知书
            QyTypeVisibility = Visibility.Collapsed;

            QyLevelVisibility = Visibility.Collapsed;

            SpecialitiesVisibility = Visibility.Collapsed;

            IndustryVisibility = Visibility.Collapsed;

            // Only the case_1 branch assigns _rootId. The case_2 branch matches on whatever value
            // _rootId already holds.
            if (case_1.Contains(tableId))//case_1 包含 tableId  
            {
                this._rootId = "30"; // 按配置文件id为30
                this.QyTitle = "意向合作勘察企业基本情况";
                this.Title = "勘察单位的工程资质";
                currentSelectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == this._rootId); //根据工程id查找  与配置文件内id匹配
            }
            else if (case_2.Contains(tableId))
            {
                this.TypeLabelText = "勘察人企业类型";
                this.QyTitle = "意向合作勘察企业基本情况";
                this.Title = "勘察人的工程资质";
                currentSelectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == this._rootId);
            }

            // If the table id is in neither array, or no SelectInfo matches, the lists keep their
            // previous contents and no cascade runs.
            if (currentSelectInfo != null)
            {
                //从配置文件读取
                QualificationsEngineersList = new List<OptionInfo>(currentSelectInfo.OptionList);
                // Preselects the first option and then runs the change hook by hand, so the
                // enterprise-type list is filled before the user touches anything.
                QualificationsEngineersInfo = QualificationsEngineersList.FirstOrDefault();

                ChangedQualificationsEngineers();//初始化

            }

        }

        /// <summary>
        /// 企业类型改变
        /// </summary>
        public override void ChangedQualificationsEngineers()
        {

            // Does nothing when no qualification is selected, so the enterprise-type input stays
            // collapsed.
            if (QualificationsEngineersInfo != null)
            {
                //根据企业类型查找下标对应得选项
                SelectInfo currentSelectInfo = null;
                if (case_1.Contains(this._tableId))
                {
                    //KcJyqySj
                    currentSelectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == QualificationsEngineersInfo.Value && a.Id == "33");
                }
                else if (case_2.Contains(this._tableId))
                {
                    //TankanJyqySj
                    currentSelectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "63");
                }

                // If no entry matches, QyTypeList keeps its previous options, but the input is
                // still made visible below.
                if (currentSelectInfo != null)
                {
                    QyTypeList = new List<OptionInfo>(currentSelectInfo.OptionList);
                }

                QyTypeVisibility = Visibility.Visible;

            }



        }

        /// <summary>
        /// 企业类型改变
        /// </summary>
        public override void ChangedQualificationsEngineersType()
        {
            // Sends each table to its own layout logic. The case_1 flow ends here, because
            // ChangedIndustry and ChangedSpecialitie return early for case_1 ids.
            if (case_1.Contains(this._tableId))
            {
                Case1();
            }
            else
            {
                Case2();
            }
        }

        /// <summary>
        /// The case_1 follow-up to picking an enterprise type. The type's LevelId selects a
        /// specialty list. When none is configured, the user types the specialty and grade as free
        /// text instead.
        /// </summary>
        private void Case1()
        {
            if (QyTypeInfo != null)
            {
                //如果包含专业
                SpecialitiesVisibility = Visibility.Visible;

                SelectInfo currentSelectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == QyTypeInfo.LevelId);

                // With no configured list, ZyInfo gets a prompt string. Case1ConfirmSave writes
                // ZyInfo as the grade when no specialty is selected, so that prompt is saved
                // unless the user replaces it.
                if (currentSelectInfo == null)
                {
                    this.ZyInfo = "请填写您公司的专业等级";
                    SpecialitiesVisibility = Visibility.Collapsed;
                }

                if (currentSelectInfo != null)
                {
                    SpecialitiesList = new List<OptionInfo>(currentSelectInfo.OptionList);

                    // A list with exactly one option is auto-selected. Any other count, including
                    // zero, clears the selection, so the user must choose.
                    if (SpecialitiesList != null && SpecialitiesList.Count == 1)
                    {
                        SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                    }
                    else
                    {
                        SpecialitiesInfo = null;
                    }

                    SpecialitiesComboxVisibility = Visibility.Visible;

                    // Both branches set the same index values, so in case_1 only the list and
                    // visibility differ between them.
                    QyLevelIdx = 4;

                    SpecialitiesIdx = 2;

                }
                else
                {
                    QyLevelIdx = 4;

                    SpecialitiesIdx = 2;

                    SpecialitiesList = null;
                    SpecialitiesInfo = null;
                    SpecialitiesComboxVisibility = Visibility.Collapsed;

                    ZyInfoVisibility = Visibility.Visible;//填写专业
                }
            }
        }

        /// <summary>
        /// The case_2 follow-up to picking an enterprise type. It first resets every dependent
        /// input (level, industry, specialty) to collapsed and cleared, so nothing from an earlier
        /// choice remains. It then opens one path based on the type's Value.
        /// </summary>
        private void Case2()
        {
            if (QyTypeInfo != null)
            {
                QyLevelIdx = 4;
                SpecialitiesIdx = 2;

                SpecialitiesList = null;
                SpecialitiesInfo = null;
                SpecialitiesVisibility = Visibility.Collapsed;
                SpecialitiesComboxVisibility = Visibility.Collapsed;

                IndustryVisibility = Visibility.Collapsed;
                //行业集合
                IndustryList = null;
                IndustryInfo = null;

                QyLevelVisibility = Visibility.Collapsed;
                QyLevelList = null;
                QyLevelInfo = null;

                ZyInfoVisibility = Visibility.Visible;//填写专业

                // Branches on the option's display text. "企业等级" opens a grade combo, "行业" opens an
                // industry list, and any other value is treated as a specialty.
                if (QyTypeInfo.Value == "企业等级")
                {
                    QyLevelIdx = 2;

                    SpecialitiesVisibility = Visibility.Collapsed;
                    QyLevelVisibility = Visibility.Visible;
                    LevelInfoComboxVisibility = Visibility.Visible;
                    LevelInfoTbVisibility = Visibility.Collapsed;

                    // Takes the OptionList of the first SelectInfo whose Id equals the type's
                    // LevelId. The result is null when none matches, which the count check below
                    // treats as "no auto-selection".
                    QyLevelList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();

                    if (QyLevelList != null && QyLevelList.Count == 1)
                    {
                        QyLevelInfo = QyLevelList.FirstOrDefault();
                    }
                    else
                    {
                        QyLevelInfo = null;
                    }
                }
                else if (QyTypeInfo.Value == "行业")
                {
                    // Only IndustryIdx and IndustryList are set here. The specialty and grade
                    // lists are filled later by ChangedIndustry and ChangedSpecialitie as the user
                    // makes choices.
                    IndustryIdx = 2;

                    IndustryVisibility = Visibility.Visible;
                    IndustryList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();

                }
                else
                {
                    //专业
                    QyLevelIdx = 3;

                    // A specialty chosen from a list replaces the free-text specialty field.
                    ZyInfoVisibility = Visibility.Collapsed;

                    SpecialitiesComboxVisibility = Visibility.Visible;
                    SpecialitiesVisibility = Visibility.Visible;
                    SpecialitiesList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();

                    if (SpecialitiesList != null && SpecialitiesList.Count == 1)
                    {
                        SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                    }
                    else
                    {
                        SpecialitiesInfo = null;
                    }

                    QyLevelVisibility = Visibility.Collapsed;
                    QyLevelList = null;
                    QyLevelInfo = null;
                }
            }
        }

        /// <summary>
        /// 行业改变事件
        /// </summary>
        public override void ChangedIndustry()
        {

            // Industries only exist in the case_2 flow, so case_1 tables ignore this event.
            if (case_1.Contains(this._tableId))
            {
                return;
            }

            if (IndustryInfo != null)
            {

                // Puts the specialty one step after the industry. ChangedSpecialitie then places
                // the grade at SpecialitiesIdx + 1, which is 4 here.
                SpecialitiesIdx = 3;

                ZyInfoVisibility = Visibility.Collapsed;

                SpecialitiesComboxVisibility = Visibility.Visible;
                SpecialitiesVisibility = Visibility.Visible;
                // Loads the specialties that belong to the chosen industry, found through its
                // LevelId. Any grade list from an earlier path is cleared below.
                SpecialitiesList = CurrentProjectInfo.SelectList.Where(a => a.Id == IndustryInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();

                if (SpecialitiesList != null && SpecialitiesList.Count == 1)
                {
                    SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                }
                else
                {
                    SpecialitiesInfo = null;
                }

                QyLevelVisibility = Visibility.Collapsed;
                QyLevelList = null;
                QyLevelInfo = null;
            }
        }

        /// <summary>
        /// 专业改变事件
        /// </summary>
        public override void ChangedSpecialitie()
        {
            if (case_1.Contains(this._tableId))
            {
                return;
            }

            if (SpecialitiesInfo != null)
            {

                // The grade sits one index after the specialty. After ChangedIndustry,
                // SpecialitiesIdx is 3, so QyLevelIdx becomes 4. On the direct specialty path in
                // Case2, SpecialitiesIdx stays 2, so QyLevelIdx becomes 3.
                QyLevelIdx = SpecialitiesIdx + 1;

                QyLevelVisibility = Visibility.Visible;

                LevelInfoComboxVisibility = Visibility.Visible;
                LevelInfoTbVisibility = Visibility.Collapsed;

                // Loads the grade options for the chosen specialty. A single option is
                // auto-selected, just as for the other lists.
                QyLevelList = CurrentProjectInfo.SelectList.Where(a => a.Id == SpecialitiesInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();

                if (QyLevelList != null && QyLevelList.Count == 1)
                {
                    QyLevelInfo = QyLevelList.FirstOrDefault();
                }
                else
                {
                    QyLevelInfo = null;
                }
            }

        }

        /// <summary>
        /// 确定
        /// </summary>
        public override void ConfirmSave()
        {
            // Each table kind builds its row with different keys. Both paths share the same
            // duplicate check and column mapping.
            if (case_1.Contains(this._tableId))
            {
                Case1ConfirmSave();
            }
            else
            {
                Case2ConfirmSave();
            }
        }

        private void Case1ConfirmSave()
        {
            // Returns silently, with no message, when a required choice is missing. Check is what
            // reports these cases for case_2 tables.
            if (QualificationsEngineersInfo == null ||
                QyTypeInfo == null ||
                (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            {
                return;
            }

            //判断是否存在相同 重复添加
            ProjectTable projectTable = this._projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == this._tableId);

            // Nothing is saved if the project has no table with this id.
            if (projectTable == null)
            {
                return;
            }

            if (projectTable.TabRows == null)
            {
                projectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();//行
            }

            ProjectSpecializedRowInfo projectSpecializedRowInfo = new ProjectSpecializedRowInfo();
            projectSpecializedRowInfo.RowId = Guid.NewGuid().ToString();//行标志

            ObservableDictionary<string, ProjectSpecializedInfo> dic = new ObservableDictionary<string, ProjectSpecializedInfo>();

            Dictionary<string, string> row = new Dictionary<string, string>();

            string case_1_Label = "企业类型";
            row.Add(case_1_Label, QualificationsEngineersInfo.Value); //企业类型
            row.Add("专业", QyTypeInfo.Value);//专业类别


            // The grade value comes from the selected level option, or from the LevelInfo text
            // when no option is chosen.
            if (QyLevelInfo != null)
            {
                row.Add("资质等级", QyLevelInfo.Value);

            }
            else
            {
                row.Add("资质等级", LevelInfo);
            }

            // A selected specialty overrides the grade set above. With no specialty, the key "专业"
            // is switched to KczyInfo and "资质等级" to ZyInfo, so the typed fields are saved instead
            // of the QyType value.
            if (SpecialitiesInfo != null)
            {
                if (row.ContainsKey("资质等级"))
                {
                    row["资质等级"] = SpecialitiesInfo.Value;
                }
                else
                {
                    row.Add("资质等级", SpecialitiesInfo.Value);
                }
            }
            else
            {
                row.Remove("资质等级");
                row.Remove("专业");
                row.Add("专业", KczyInfo);
                row.Add("资质等级", ZyInfo);

            }

            if (projectTable.TabRows != null && projectTable.TabRows.Count > 0)
            {
                // An existing row counts as a duplicate when every key/value pair in the new row
                // matches some cell's Name and Value. A key that matches no column name never
                // matches, so such a row is never reported as a duplicate.
                var hasSameRow = projectTable.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value)));
                if (hasSameRow)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("请完善表格后,重新新增：\r\n");
                    foreach (var item in row)
                    {
                        // The warning lists only fields with text, though empty and null values
                        // still take part in the match above.
                        if (!string.IsNullOrEmpty(item.Value))
                        {
                            sb.Append(item.Key + "：" + item.Value + "\r\n");
                        }
                    }
                    sb.Append(" 上述信息已存在,请勿重新添加!");
                    base.MessageBoxService.Warning(sb.ToString());
                    return;
                }
            }

            // Builds one cell per column of the table, keyed by column Id. A cell gets a value
            // only when a row key equals the column Name, so row keys with no matching column are
            // dropped.
            foreach (var item in projectTable.TabColumns)
            {

                ProjectSpecializedInfo projectSpecializedInfo = new ProjectSpecializedInfo();
                projectSpecializedInfo.Name = item.Name;
                projectSpecializedInfo.Id = item.Id;

                projectSpecializedInfo.WordShowIdx = item.WordShowIdx;

                if (row.ContainsKey(item.Name))
                {
                    projectSpecializedInfo.Value = row[item.Name];
                }

                dic.Add(item.Id, projectSpecializedInfo);
            }

            projectSpecializedRowInfo.TabRows = dic;

            // Each saved row gets a fresh Guid as RowId, so two saved rows never share an id, even
            // when their values match.
            projectTable.TabRows.Add(projectSpecializedRowInfo);

        }

        private void Case2ConfirmSave()
        {
            // The same guards as Case1ConfirmSave. This path differs only in how the row
            // dictionary is filled.
            if (QualificationsEngineersInfo == null ||
                QyTypeInfo == null ||
                (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            {
                return;
            }

            //判断是否存在相同 重复添加
            ProjectTable projectTable = this._projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == this._tableId);

            if (projectTable == null)
            {
                return;
            }

            if (projectTable.TabRows == null)
            {
                projectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();//行
            }

            ProjectSpecializedRowInfo projectSpecializedRowInfo = new ProjectSpecializedRowInfo();
            projectSpecializedRowInfo.RowId = Guid.NewGuid().ToString();//行标志

            ObservableDictionary<string, ProjectSpecializedInfo> dic = new ObservableDictionary<string, ProjectSpecializedInfo>();

            Dictionary<string, string> row = new Dictionary<string, string>();

            string case_1_Label = "企业类型";
            row.Add(case_1_Label, QualificationsEngineersInfo.Value); //企业类型

            row.Add("勘察人企业类型", QyTypeInfo.Value);//专业类别

            // Uses the selected type's own text as a key, so the specialty value is stored under a
            // column named after the type. It may be null when no specialty is selected.
            row.Add(QyTypeInfo.Value, SpecialitiesInfo?.Value);

            if (IndustryInfo != null)
            {
                // The indexer is used, so an existing "行业" entry is overwritten, not duplicated.
                row["行业"] = IndustryInfo.Value;
            }

            if (QyLevelInfo != null)
            {
                row.Add("资质等级", QyLevelInfo.Value);
            }
            else
            {
                row.Add("资质等级", LevelInfo);
            }

            if (SpecialitiesInfo != null)
            {
                // Overwrites "专业" if it is already a key, which happens when QyTypeInfo.Value is "专业"
                // (added as a key on the line with QyTypeInfo.Value).
                row["专业"] = SpecialitiesInfo.Value;
            }
            else
            {
                row["专业"] = ZyInfo;
            }

            // The same all-pairs duplicate test as in case_1, with the row's extra keys.
            if (projectTable.TabRows != null && projectTable.TabRows.Count > 0)
            {
                var hasSameRow = projectTable.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value)));
                if (hasSameRow)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("请完善表格后,重新新增：\r\n");
                    foreach (var item in row)
                    {
                        if (!string.IsNullOrEmpty(item.Value))
                        {
                            sb.Append(item.Key + "：" + item.Value + "\r\n");
                        }
                    }
                    sb.Append(" 上述信息已存在,请勿重新添加!");
                    base.MessageBoxService.Warning(sb.ToString());
                    return;
                }
            }

            // The same column mapping as in case_1. Columns with no matching key keep the default
            // Value of a new ProjectSpecializedInfo.
            foreach (var item in projectTable.TabColumns)
            {

                ProjectSpecializedInfo projectSpecializedInfo = new ProjectSpecializedInfo();
                projectSpecializedInfo.Name = item.Name;
                projectSpecializedInfo.Id = item.Id;

                projectSpecializedInfo.WordShowIdx = item.WordShowIdx;

                if (row.ContainsKey(item.Name))
                {
                    projectSpecializedInfo.Value = row[item.Name];
                }

                dic.Add(item.Id, projectSpecializedInfo);
            }

            projectSpecializedRowInfo.TabRows = dic;

            projectTable.TabRows.Add(projectSpecializedRowInfo);

        }

        /// <summary>
        /// Validates the case_2 form in a fixed order and reports only the first missing item.
        /// Case_1 tables always pass without any checks.
        /// </summary>
        public override bool Check()
        {
            if (case_1.Contains(this._tableId))
            {
                return true;
            }

            if (QualificationsEngineersInfo == null)
            {
                base.MessageBoxService.Warning("请选择企业类型");
                return false;
            }

            if (QyTypeInfo == null)
            {
                // Builds the message from the current label by removing the full-width colon and
                // any "(" characters.
                base.MessageBoxService.Warning("请选择" + TypeLabelText.Replace("：", "").Replace("(", "") + "等级");
                return false;
            }

            //如果可见
            if (SpecialitiesComboxVisibility == Visibility.Visible)
            {
                if (SpecialitiesInfo == null)
                {
                    base.MessageBoxService.Warning("请选择专业");
                    return false;
                }
            }

            // Free-text specialty is required only when the specialty area is shown in its text
            // form, not as the combo.
            if (SpecialitiesVisibility == Visibility.Visible)
            {
                if (ZyInfoVisibility == Visibility.Visible)
                {
                    if (string.IsNullOrEmpty(ZyInfo))
                    {
                        base.MessageBoxService.Warning("请填写专业");
                        return false;
                    }
                }
            }

            //企业等级

            if (LevelInfoComboxVisibility == Visibility.Visible)
            {
                if (QyLevelInfo == null)
                {
                    base.MessageBoxService.Warning(" 请选择企业等级");
                    return false;
                }
            }



            return true;
        }
    }
}
