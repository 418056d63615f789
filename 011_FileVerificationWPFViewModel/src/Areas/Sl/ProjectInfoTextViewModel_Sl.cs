/*
 * Keeps linked project-information fields consistent when one of them is edited. It narrows a
 * type's option list, scales a rate by 0.9 in one direction and divides it back in the other,
 * keeps paired evaluation scores at fixed totals, reloads evaluation and technical-article lists
 * from the XML config, and sets dependent flag fields. Every linkage method takes a liveUpdate
 * flag. When it is true the method works on CurrentProjectInfo's ProjectInfoList (and its
 * SelectList and evaluation lists); otherwise it works on ProjectEditInfo's AllProjectNumberList
 * and lists. Fields are found by Id or WordFieldName with FirstOrDefault, so only the first match
 * is touched. SetYcbjfx ends by calling SetDbfs, so the second rule runs straight after the first.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Sl
{
    /// <summary>
    /// Adds field-linkage rules to the inherited page. Each rule is written twice, once over the
    /// live project lists and once over the edit copy, so a change to one rule must be made in both
    /// branches.
    /// </summary>
    public class ProjectInfoTextViewModel_Sl : ProjectInfoTextViewModel
    {
        #region ---------------构造方法-----------------
        public ProjectInfoTextViewModel_Sl(IMessageBoxService messageBoxService, IWindowManager windowManager)
            : base(messageBoxService, windowManager)
        {
        }
        #endregion

        #region 加载页面
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="projectEditInfo"></param>
        /// <param name="param"></param>
        /// <param name="isShowSelect"></param>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            // With no tab parameter the data still loads, but DisplayName, TabId and Pid keep
            // whatever values they already had.
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
                return;
            }
            DisplayName = param.TabName;
            TabId = param.TabId;
            // Pid is given the same TabId value as TabId.
            Pid = param.TabId;
            // When IsShowPage is false the tab identity is set but nothing is loaded here.
            if (param.IsShowPage) LoadData(projectEditInfo, isShowSelect);
        }
        #endregion

        #region 配比表复杂程度度设置
        /// <summary>
        /// Sets the option list of the PrjType select from the value of the ZjKzfs field, and may
        /// force the ratio-table choice field to agree with it.
        /// </summary>
        public void SetPbbfType(bool liveUpdate = false)
        {
            // The whole rule is skipped whenever FormatHelper.SortIdxCompare returns true for the
            // config update version against "2.0".
            if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, "2.0", true)) return;
            if (liveUpdate)
            {
                // The rule needs both the ZjKzfs field and the PrjType select. If either is
                // missing, nothing changes.
                var zjKzfs = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == ZJConstant.ZjKzfs);
                if (zjKzfs != null)
                {
                    //项目类型
                    var prjType = CurrentProjectInfo.SelectList.FirstOrDefault(v => v.Type == ZJConstant.PrjType);
                    if (prjType != null)
                    {
                        // A Yes value leaves a single option. Any other value, including an empty
                        // one, restores the three options with Idx 1 to 3.
                        if (zjKzfs.Value == ZJConstant.Yes)
                        {
                            // A new collection is assigned rather than editing the old one, so
                            // anything bound to OptionList sees a whole-list replacement.
                            prjType.OptionList = new ThreadSafeObservableCollection<OptionInfo>()
                            {
                                new OptionInfo(){ Value = ZJConstant.Pbbf_Pbbffs_1,Idx = 1},
                            };
                            // Only the first item whose name is PbbfFaZu or ZtPbbfFaZu1, in list
                            // order, is forced to the single remaining option. A second matching
                            // item is left unchanged.
                            var allItem = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == ZJConstant.PbbfFaZu || x.WordFieldName == ZJConstant.ZtPbbfFaZu1);
                            if (allItem != null && allItem.Value != ZJConstant.Pbbf_Pbbffs_1)
                            {
                                allItem.Value = ZJConstant.Pbbf_Pbbffs_1;
                            }
                        }
                        else
                        {
                            prjType.OptionList = new ThreadSafeObservableCollection<OptionInfo>()
                            {
                                new OptionInfo(){ Value = ZJConstant.Pbbf_Pbbffs_1,Idx = 1},
                                new OptionInfo(){ Value = ZJConstant.Pbbf_Pbbffs_1_yellow,Idx = 2},
                                new OptionInfo(){ Value = ZJConstant.Pbbf_Pbbffs_2,Idx = 3}
                            };
                        }
                    }
                }
            }
            else
            {
                // Same rule as the live branch, applied to the edit copy's AllProjectNumberList
                // and SelectList.
                var zjKzfs = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == ZJConstant.ZjKzfs);
                if (zjKzfs != null)
                {
                    //项目类型
                    var prjType = ProjectEditInfo.SelectList.FirstOrDefault(v => v.Type == ZJConstant.PrjType);
                    if (prjType != null)
                    {
                        if (zjKzfs.Value == ZJConstant.Yes)
                        {
                            prjType.OptionList = new ThreadSafeObservableCollection<OptionInfo>()
                            {
                                new OptionInfo(){ Value = ZJConstant.Pbbf_Pbbffs_1,Idx = 1},
                            };
                            var allItem = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == ZJConstant.PbbfFaZu || x.WordFieldName == ZJConstant.ZtPbbfFaZu1);
                            if (allItem != null && allItem.Value != ZJConstant.Pbbf_Pbbffs_1)
                            {
                                allItem.Value = ZJConstant.Pbbf_Pbbffs_1;
                            }
                        }
                        else
                        {
                            prjType.OptionList = new ThreadSafeObservableCollection<OptionInfo>()
                            {
                                new OptionInfo(){ Value = ZJConstant.Pbbf_Pbbffs_1,Idx = 1},
                                new OptionInfo(){ Value = ZJConstant.Pbbf_Pbbffs_1_yellow,Idx = 2},
                                new OptionInfo(){ Value = ZJConstant.Pbbf_Pbbffs_2,Idx = 3}
                            };
                        }
                    }
                }
            }
        }
        #endregion

        #region 配比表复杂程度为高时安全文明施工费率*0.9
        /// <summary>
        /// 配比表复杂程度为高时安全文明施工费率*0.9
        /// </summary>
        /// <param name="projectInfoId">配比表复杂程度项id</param>
        public void SetAqwmRate(object projectInfoId, bool liveUpdate = false)
        {
            // Fields come in pairs: a base name and the same name with "1" appended. Editing
            // either side recomputes the other.
            if (liveUpdate)
            {
                // Only the live branch guards against a null list.
                if (CurrentProjectInfo.ProjectInfoList != null)
                {
                    //配比表复杂程度项
                    var prjInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                    if (prjInfo != null)
                    {
                        // An edited "1" field is the reduced rate. Its base partner is rebuilt by
                        // dividing, so 5.40 gives 5.40 / 0.9 = 6.00.
                        if (prjInfo.WordFieldName.EndsWith("1"))
                        {
                            // TrimEnd removes every trailing '1', so a name ending in "11" would
                            // look for a base name with both removed.
                            var item = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.TrimEnd("1".ToCharArray()));
                            if (item != null)
                            {
                                // Rounding to two places means a round trip can drift. For
                                // example, 5.00 / 0.9 gives "5.56", and 5.56 * 0.9 = 5.004 gives
                                // "5.00" only by rounding.
                                item.Value = (prjInfo.Value.ToDecimal() / 0.9m).ToString("0.00");
                            }
                        }
                        else
                        {
                            // An edited base field sets its "1" partner to 90% of it. For example,
                            // 6 gives "5.40".
                            var item = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "1");
                            if (item != null)
                            {
                                // The scaled value is computed from the edited item's own value
                                // here, as in the divide branch above.
                                item.Value = (prjInfo.Value.ToDecimal() * 0.9m).ToString("0.00");
                            }
                        }
                    }
                }
            }
            else
            {
                //配比表复杂程度项
                var prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                // Edit-copy version of the same pairing, looked up in AllProjectNumberList.
                if (prjInfo != null)
                {
                    if (prjInfo.WordFieldName.EndsWith("1"))
                    {
                        var item = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.TrimEnd("1".ToCharArray()));
                        if (item != null)
                        {
                            item.Value = (prjInfo.Value.ToDecimal() / 0.9m).ToString("0.00");
                        }
                    }
                    else
                    {
                        var item = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "1");
                        if (item != null)
                        {
                            item.Value = (prjInfo.Value.ToDecimal() * 0.9m).ToString("0.00");
                        }
                    }
                }
            }
        }
        #endregion

        #region 评价分值联动计算
        /// <summary>
        /// 评价分值联动计算：每组三项，前两项合计100，首项与第三项合计95
        /// </summary>
        /// <param name="projectInfoId">评价分值项id</param>
        public void CalcEvaluateScore(object projectInfoId, bool liveUpdate = false)
        {
            // The score list is picked once, so the switch below is shared by both modes.
            IEnumerable<ProjectNumberInfo> list;
            if (liveUpdate)
            {
                // A null live list ends the call. The edit-copy list is not null-checked.
                if (CurrentProjectInfo.ProjectInfoList == null) return;
                list = CurrentProjectInfo.ProjectInfoList;
            }
            else
            {
                list = ProjectEditInfo.AllProjectNumberList;
            }
            // The edited field is found by Id. Its WordFieldName then selects which group and
            // which position in that group it holds.
            var prjInfo = list.FirstOrDefault(x => x.Id == projectInfoId.ToString());
            if (prjInfo == null) return;
            // Each group holds three fields where first + second = 100 and first + third = 95, so
            // third = second - 5. Field names outside both groups fall through with no change.
            switch (prjInfo.WordFieldName)
            {
                case ZJConstant.ZtJjfxScoreField:
                    // Example: Zt field set to 60 gives the Ep field 40 and the Ep "1" field 35.
                    SetScore(list, ZJConstant.EpJjfxScoreField, 100 - prjInfo.Value.ToDecimal());
                    SetScore(list, ZJConstant.EpJjfxScoreField1, 95 - prjInfo.Value.ToDecimal());
                    break;
                case ZJConstant.EpJjfxScoreField:
                    SetScore(list, ZJConstant.ZtJjfxScoreField, 100 - prjInfo.Value.ToDecimal());
                    // Example: Ep field set to 30 gives Zt 70 and Ep "1" 25, which still satisfies
                    // 70 + 25 = 95.
                    SetScore(list, ZJConstant.EpJjfxScoreField1, prjInfo.Value.ToDecimal() - 5);
                    break;
                case ZJConstant.EpJjfxScoreField1:
                    SetScore(list, ZJConstant.ZtJjfxScoreField, 95 - prjInfo.Value.ToDecimal());
                    // Example: Ep "1" field set to 20 gives Zt 75 and Ep 25. No clamping is
                    // applied, so values over 100 produce negative partners.
                    SetScore(list, ZJConstant.EpJjfxScoreField, prjInfo.Value.ToDecimal() + 5);
                    break;
                // Second group, the same arithmetic as the first over the construction-score
                // fields.
                case ZJConstant.ZtSgjsScoreField:
                    SetScore(list, ZJConstant.SgPrcScoreField, 100 - prjInfo.Value.ToDecimal());
                    SetScore(list, ZJConstant.SgPrcScoreField1, 95 - prjInfo.Value.ToDecimal());
                    break;
                case ZJConstant.SgPrcScoreField:
                    SetScore(list, ZJConstant.ZtSgjsScoreField, 100 - prjInfo.Value.ToDecimal());
                    SetScore(list, ZJConstant.SgPrcScoreField1, prjInfo.Value.ToDecimal() - 5);
                    break;
                case ZJConstant.SgPrcScoreField1:
                    SetScore(list, ZJConstant.ZtSgjsScoreField, 95 - prjInfo.Value.ToDecimal());
                    SetScore(list, ZJConstant.SgPrcScoreField, prjInfo.Value.ToDecimal() + 5);
                    break;
            }
        }

        /// <summary>
        /// Writes a derived score to the first field with the given WordFieldName, formatted to two
        /// decimals. A missing field is skipped without error.
        /// </summary>
        private static void SetScore(IEnumerable<ProjectNumberInfo> list, string wordFieldName, decimal value)
        {
            var item = list.FirstOrDefault(x => x.WordFieldName == wordFieldName);
            if (item != null)
            {
                item.Value = value.ToString("0.00");
            }
        }
        #endregion

        #region 配比表复杂程度变更时重新加载评价项

        /// <summary>
        /// 配比表复杂程度变更时重新加载评价项
        /// </summary>
        /// <param name="pbbfId">配比表复杂程度项id</param>
        public void PbbfChange(string pbbfId, bool liveUpdate = false)
        {
            // Reloads evaluation items from the config's evaluate element. Each choice child is
            // matched by its Name attribute, and its EvaluateFlag attribute chooses what to load.
            var evaluate = CurrentProjectInfo.XElementConfig.Element(ZJConstant.EvaluateField);
            var choice = evaluate?.Elements(ZJConstant.Choice);
            // The selected value is always read from ProjectEditInfo.AllProjectNumberList, even in
            // live mode.
            var prjNumberId = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == pbbfId).Value;
            // Without an evaluate element or choice children, no list changes in either mode.
            if (choice != null)
            {
                if (liveUpdate)
                {
                    // Branches form an else-if chain on the Name attribute. If several choice
                    // elements target the same list, the one processed last wins.
                    foreach (var item in choice)
                    {
                        // A Sgjstjpj choice is used only for the Pbbffs_1 and Pbbffs_4 values. For
                        // any other value that element is skipped.
                        if (item.Attribute(ZJConstant.Name) != null && item.Attribute(ZJConstant.Name).Value == ZJConstant.Sgjstjpj)
                        {
                            if (prjNumberId == ZJConstant.Pbbf_Pbbffs_1 || prjNumberId == ZJConstant.Pbbf_Pbbffs_4)
                            {
                                // The list is replaced with an empty collection before
                                // EvaluateInfoManager loads into CurrentProjectInfo.
                                CurrentProjectInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(CurrentProjectInfo, item.GetXmlAttributeValue(ZJConstant.EvaluateFlag));
                            }
                        }
                        else if (item.Attribute(ZJConstant.Name) != null && item.Attribute(ZJConstant.Name).Value == ZJConstant.Jgdbfsc && prjNumberId == ZJConstant.Pbbf_Pbbffs_3)
                        {
                            CurrentProjectInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(CurrentProjectInfo, item.GetXmlAttributeValue(ZJConstant.EvaluateFlag));
                        }
                        else if (item.Attribute(ZJConstant.Name) != null && item.Attribute(ZJConstant.Name).Value == ZJConstant.XMWBPXGF && prjNumberId == ZJConstant.Pbbf_Pbbffs_1yg)
                        {
                            CurrentProjectInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(CurrentProjectInfo, item.GetXmlAttributeValue(ZJConstant.EvaluateFlag));
                        }
                        else if (item.Attribute(ZJConstant.Name) != null && item.Attribute(ZJConstant.Name).Value == ZJConstant.Zxgf)
                        {
                            // The Zxgf choice reloads the Swb list whatever ratio-table value is
                            // selected.
                            CurrentProjectInfo.SwbPrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(CurrentProjectInfo, item.GetXmlAttributeValue(ZJConstant.EvaluateFlag));
                        }
                        else if (item.Attribute(ZJConstant.Name) != null && item.Attribute(ZJConstant.Name).Value == ZJConstant.StjisgLx &&
                            (prjNumberId == ZJConstant.Pbbf_Pbbffs_1 || prjNumberId == ZJConstant.Pbbf_Pbbffs_1yg))
                        {
                            // Technical articles load from the StjisgLx choice for Pbbffs_1 and
                            // Pbbffs_1yg, and from the ZynrShuru choice for Pbbffs_4.
                            CurrentProjectInfo.TechArticlesList = new ThreadSafeObservableCollection<TechReviewArticles>();
                            EvaluateInfoManager.LoadTechEvaluateInfo(CurrentProjectInfo, item.GetXmlAttributeValue(ZJConstant.EvaluateFlag));
                        }
                        else if (item.Attribute(ZJConstant.Name) != null && item.Attribute(ZJConstant.Name).Value == ZJConstant.ZynrShuru &&
                            prjNumberId == ZJConstant.Pbbf_Pbbffs_4)
                        {
                            CurrentProjectInfo.TechArticlesList = new ThreadSafeObservableCollection<TechReviewArticles>();
                            EvaluateInfoManager.LoadTechEvaluateInfo(CurrentProjectInfo, item.GetXmlAttributeValue(ZJConstant.EvaluateFlag));
                        }
                    }
                    // After the live lists are rebuilt, the three edit-copy lists are reset from a
                    // serialize-then-deserialize round trip of them, not from the live collection
                    // objects.
                    if (ProjectEditInfo != null)
                    {
                        ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(CurrentProjectInfo.PrimaryEvaluateInfoList.Serialize().Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>());
                        ProjectEditInfo.TechArticlesList.ResetList(CurrentProjectInfo.TechArticlesList.Serialize().Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>());
                        ProjectEditInfo.SwbPrimaryEvaluateInfoList.ResetList(CurrentProjectInfo.SwbPrimaryEvaluateInfoList.Serialize().Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>());
                    }
                    // The retrieved ProjectInfoViewModel is handed this page's ProjectEditInfo
                    // after the reload, in live mode only.
                    GetVM<ProjectInfoViewModel>(false).ProjectEditInfo = ProjectEditInfo;
                }
                else
                {
                    // Edit mode applies the same Name and value conditions, but fills
                    // ProjectEditInfo's lists directly from EvaluateInfoManager getters over
                    // AllProjectNumberList.
                    foreach (var item in choice)
                    {
                        if (item.Attribute(ZJConstant.Name) != null && item.Attribute(ZJConstant.Name).Value == ZJConstant.Sgjstjpj)
                        {
                            if (prjNumberId == ZJConstant.Pbbf_Pbbffs_1 || prjNumberId == ZJConstant.Pbbf_Pbbffs_4)
                            {
                                // A missing EvaluateFlag attribute passes null to the getter.
                                ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig, item.Attribute(ZJConstant.EvaluateFlag)?.Value, ProjectEditInfo.AllProjectNumberList));
                            }
                        }
                        else if (item.Attribute(ZJConstant.Name) != null && item.Attribute(ZJConstant.Name).Value == ZJConstant.Jgdbfsc && prjNumberId == ZJConstant.Pbbf_Pbbffs_3)
                        {
                            ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig, item.Attribute(ZJConstant.EvaluateFlag)?.Value, ProjectEditInfo.AllProjectNumberList));
                        }
                        else if (item.Attribute(ZJConstant.Name) != null && item.Attribute(ZJConstant.Name).Value == ZJConstant.XMWBPXGF && prjNumberId == ZJConstant.Pbbf_Pbbffs_1yg)
                        {
                            ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig, item.Attribute(ZJConstant.EvaluateFlag)?.Value, ProjectEditInfo.AllProjectNumberList));
                        }
                        else if (item.Attribute(ZJConstant.Name) != null && item.Attribute(ZJConstant.Name).Value == ZJConstant.Zxgf)
                        {
                            // The Swb list is built with GetPrimaryEvaluateInfo, the same getter
                            // used for the primary list, with the Zxgf choice's flag.
                            ProjectEditInfo.SwbPrimaryEvaluateInfoList.ResetList(EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig, item.Attribute(ZJConstant.EvaluateFlag)?.Value, ProjectEditInfo.AllProjectNumberList));
                        }
                        else if (item.Attribute(ZJConstant.Name) != null && item.Attribute(ZJConstant.Name).Value == ZJConstant.StjisgLx &&
                            (prjNumberId == ZJConstant.Pbbf_Pbbffs_1 || prjNumberId == ZJConstant.Pbbf_Pbbffs_1yg))
                        {
                            ProjectEditInfo.TechArticlesList.ResetList(EvaluateInfoManager.GetTechEvaluateInfo(CurrentProjectInfo.XElementConfig, item.Attribute(ZJConstant.EvaluateFlag)?.Value, ProjectEditInfo.AllProjectNumberList));
                        }
                        else if (item.Attribute(ZJConstant.Name) != null && item.Attribute(ZJConstant.Name).Value == ZJConstant.ZynrShuru && prjNumberId == ZJConstant.Pbbf_Pbbffs_4)
                        {
                            ProjectEditInfo.TechArticlesList.ResetList(EvaluateInfoManager.GetTechEvaluateInfo(CurrentProjectInfo.XElementConfig, item.Attribute(ZJConstant.EvaluateFlag)?.Value, ProjectEditInfo.AllProjectNumberList));
                        }
                    }
                }
            }
        }
        #endregion

        #region 远程变更分析
        /// <summary>
        /// Marks the ZtYcbjfx field as YCBJFX_Yes when the ZtPbbfFaZu field is Pbbffs_3 or the
        /// ZtPbbfLeix field is Yes. The id argument is not read, and all three fields are looked up
        /// by name.
        /// </summary>
        public void SetYcbjfx(string id, bool liveUpdate = false)
        {
            if (liveUpdate)
            {
                var zjKzfs = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == ZJConstant.ZtPbbfFaZu);
                var pbbfxz = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == ZJConstant.ZtPbbfLeix);
                var ycbjfx = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == ZJConstant.ZtYcbjfx);
                // All three fields must exist, or neither this rule nor SetDbfs runs.
                if (zjKzfs != null && pbbfxz != null && ycbjfx != null)
                {
                    // The field is only ever set, never cleared. If neither condition holds, it
                    // keeps its previous value.
                    if (zjKzfs.Value == ZJConstant.Pbbf_Pbbffs_3 || pbbfxz.Value == ZJConstant.Yes)
                    {
                        ycbjfx.Value = ZJConstant.YCBJFX_Yes;
                    }
                    // SetDbfs runs whether or not the value just changed, and receives the
                    // ZtYcbjfx field's own Id.
                    SetDbfs(ycbjfx.Id?.ToString(), liveUpdate);
                }
            }
            else
            {
                var zjKzfs = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == ZJConstant.ZtPbbfFaZu);
                var pbbfxz = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == ZJConstant.ZtPbbfLeix);
                var ycbjfx = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == ZJConstant.ZtYcbjfx);
                if (zjKzfs != null && pbbfxz != null && ycbjfx != null)
                {
                    if (zjKzfs.Value == ZJConstant.Pbbf_Pbbffs_3 || pbbfxz.Value == ZJConstant.Yes)
                    {
                        ycbjfx.Value = ZJConstant.YCBJFX_Yes;
                    }
                    SetDbfs(ycbjfx.Id?.ToString(), liveUpdate);
                }
            }
        }
        #endregion

        #region 对比附加
        /// <summary>
        /// Sets the ZtCbdb field to YCBJFX_A when the field with the given Id holds ZJConstant.Yes.
        /// Any other value leaves ZtCbdb unchanged.
        /// </summary>
        public void SetDbfs(string id, bool liveUpdate = false)
        {
            if (liveUpdate)
            {
                var ycbjfx = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == id);
                // The comparison is against ZJConstant.Yes exactly, so a field holding another
                // constant does not trigger the change.
                if (ycbjfx != null && ycbjfx.Value == ZJConstant.Yes)
                {
                    var cbdbfs = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == ZJConstant.ZtCbdb);
                    if (cbdbfs != null)
                    {
                        cbdbfs.Value = ZJConstant.YCBJFX_A;
                    }
                }
            }
            else
            {
                // Edit-copy version, looking up both fields in AllProjectNumberList.
                var ycbjfx = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == id);
                if (ycbjfx != null && ycbjfx.Value == ZJConstant.Yes)
                {
                    var cbdbfs = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == ZJConstant.ZtCbdb);
                    if (cbdbfs != null)
                    {
                        cbdbfs.Value = ZJConstant.YCBJFX_A;
                    }
                }
            }
        }
        #endregion
    }
}
