/*
 * Tab view model for project overview text in one area, keeping linked fields consistent when the
 * user edits them. Each handler works in one of two modes chosen by liveUpdate: true edits the
 * fields and select lists of CurrentProjectInfo, and false edits the lists held in
 * ProjectEditInfo. Handlers chain together: in non-live mode XmFzrTypeChanage ends in
 * ReRloadWordCatalog, whose override runs SetPbbfType before the base reload, and SetYcbjfx ends
 * in SetDbfs. PbbfChange rebuilds primary evaluation lists from table entries in the XML
 * configuration. In live mode it copies the results into ProjectEditInfo and hands that to
 * ProjectInfoViewModel.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel
{
    /// <summary>
    /// 概况信息_ 检测中心
    /// </summary>
    public class ProjectInfoTextViewModel_QuavoVel : ProjectInfoTextViewModel
    {

        /// <summary>
        /// Adds no state of its own; both services go straight to the base view model.
        /// </summary>
        public ProjectInfoTextViewModel_QuavoVel(IMessageBoxService messageBoxService,IWindowManager windowManager) :base(messageBoxService, windowManager)
        {
        }


        /// <summary>
        /// With no tab parameter, data loads at once and the tab's name and ids stay as they were.
        /// With a parameter, data loads only when IsShowPage is set, so a hidden tab gets its
        /// identity but no data.
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            if (param == null)
            {
                LoadData(projectEditInfo, isShowSelect);
                return;
            }
            DisplayName = param.TabName;
            TabId = param.TabId;
            // Pid is given the same TabId value as TabId, not a separate id.
            Pid = param.TabId;
            if (param.IsShowPage)
            {
                LoadData(projectEditInfo, isShowSelect);
            }
        }
        #region 公共方法
        //刷新目录下拉框
        public override void ReRloadWordCatalog(string id, bool liveUpdate = false)
        {
            //特殊获取判断目录下拉框的检测类型
            this.SetPbbfType(liveUpdate);
            // The option list must be rebuilt before the base reload runs, so the catalog is built
            // from the updated select list.
            base.ReRloadWordCatalog(id, liveUpdate);
        }
        //特殊获取判断目录下拉框的检测类型
        public void SetPbbfType(bool liveUpdate=false)
        {
            // When the comparison of the project's config update version with the Config608 entry
            // returns true, the check-type options are left exactly as they are.
            if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, Common.VersionInfo.ConfigUpdateVersions[VersionInfo.Config608], true) == true)
            {
                return;
            }
            if (liveUpdate)
            {
                //实时
                var pbbfinfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "TXTPBBF");
                // If either the TXTPBBF field or the jctypeinfo select list is missing, nothing
                // changes.
                if (pbbfinfo != null)
                {
                    var checkTypeInfo = CurrentProjectInfo.SelectList.FirstOrDefault(v => v.Type == "jctypeinfo");
                    if (checkTypeInfo != null)
                    {
                        // For "13" the list drops the entries with Idx 2 and 3 and keeps 1, 4 and
                        // 5. Each option keeps the same Idx in both lists.
                        if (pbbfinfo.Value == "13")
                        {
                            // A new collection replaces the old one rather than editing it, so
                            // anything bound to the previous OptionList instance must pick up the
                            // new one.
                            checkTypeInfo.OptionList = new ThreadSafeObservableCollection<OptionInfo>()
                                        {
                                            new OptionInfo(){Value = "测绘复核", Idx = 1},
                                            new OptionInfo(){Value = "军事设施", Idx = 4},
                                            new OptionInfo(){Value = "涉密复核", Idx = 5}
                                        };
                        }
                        else
                        {
                            checkTypeInfo.OptionList = new ThreadSafeObservableCollection<OptionInfo>()
                                        {
                                            new OptionInfo(){Value = "测绘复核", Idx = 1},
                                            new OptionInfo(){Value = "非涉密复核", Idx = 2},
                                            new OptionInfo(){Value = "加密", Idx = 3},
                                            new OptionInfo(){Value = "军事设施", Idx = 4},
                                            new OptionInfo(){Value = "涉密复核", Idx = 5}
                                        };
                        }
                    }
                }
            }
            else
            {
                //不实时
                var pbbfinfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "TXTPBBF");
                // Same rule as the live branch, but it reads TXTPBBF from
                // ProjectEditInfo.AllProjectNumberList and writes the jctypeinfo list in
                // ProjectEditInfo.SelectList.
                if (pbbfinfo != null)
                {
                    var checkTypeInfo = ProjectEditInfo.SelectList.FirstOrDefault(v => v.Type == "jctypeinfo");
                    if (checkTypeInfo != null)
                    {
                        if (pbbfinfo.Value == "13")
                        {
                            checkTypeInfo.OptionList = new ThreadSafeObservableCollection<OptionInfo>()
                                        {
                                            new OptionInfo(){Value = "测绘复核", Idx = 1},
                                            new OptionInfo(){Value = "军事设施", Idx = 4},
                                            new OptionInfo(){Value = "涉密复核", Idx = 5}
                                        };
                        }
                        else
                        {
                            checkTypeInfo.OptionList = new ThreadSafeObservableCollection<OptionInfo>()
                                        {
                                            new OptionInfo(){Value = "测绘复核", Idx = 1},
                                            new OptionInfo(){Value = "非涉密复核", Idx = 2},
                                            new OptionInfo(){Value = "加密", Idx = 3},
                                            new OptionInfo(){Value = "军事设施", Idx = 4},
                                            new OptionInfo(){Value = "涉密复核", Idx = 5}
                                        };
                        }
                    }
                }
            }
        }
        //涉密保密方法
        public void PbbfChange(string pbbfId, bool liveUpdate=false)
        {
            var tables = CurrentProjectInfo.XElementConfig.Element("configAreaBean")?.Elements("tableInfoList");
            // The selected value is always read from ProjectEditInfo, even in live mode. Live mode
            // then writes its results into CurrentProjectInfo.
            var pbbfValue = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == pbbfId).Value;

            // Tables come from tableInfoList elements under configAreaBean. If that element is
            // absent, tables is null and nothing is reloaded.
            if (tables != null)
            {
                if (liveUpdate) //实时模式
                {
                    // Every matching table reloads the list from scratch, so when several tables
                    // match, the last one in document order decides the result. Example: value
                    // "10" with both a PJTXT and a YSCOUNT table matches both, and whichever comes
                    // later wins.
                    foreach (var table in tables)
                    {
                        // PJTXT applies to every value except "2" and "13", and PJTXT_FX applies
                        // only to those two, so at most one of the pair can match a given value.
                        if (table.Attribute("code") != null && table.Attribute("code").Value == "PJTXT" && pbbfValue != "2" && pbbfValue != "13")
                        {
                            // The list is replaced with an empty collection before loading, so the
                            // loader starts from nothing instead of appending to the old entries.
                            CurrentProjectInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(CurrentProjectInfo, table.Attribute("name") != null ? table.Attribute("name").Value : null);
                        }
                        else if (table.Attribute("code") != null && table.Attribute("code").Value == "PJTXT_FX")
                        {
                            if (pbbfValue == "2" || pbbfValue == "13")
                            {
                                CurrentProjectInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(CurrentProjectInfo, table.Attribute("name") != null ? table.Attribute("name").Value : null);
                            }
                        }
                        // This check stands apart from the if/else above, so a YSCOUNT or
                        // JC_XMFZR_PGTJ table is tested even when the earlier branch did not
                        // match.
                        if ((table.Attribute("code") != null && table.Attribute("code").Value == "YSCOUNT" && pbbfValue == "10")
                            || (table.Attribute("code") != null && table.Attribute("code").Value == "JC_XMFZR_PGTJ" && pbbfValue == "11"))
                        {
                            CurrentProjectInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(CurrentProjectInfo, table.Attribute("name") != null ? table.Attribute("name").Value : null);
                        }
                    }

                    //保存列表,之后会通过对比，只保存修改过的
                    if (ProjectEditInfo != null)
                    {
                        // The JSON round trip gives ProjectEditInfo its own copies of the three
                        // lists. Later edits to CurrentProjectInfo's items then do not change
                        // these saved copies.
                        ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(CurrentProjectInfo.PrimaryEvaluateInfoList)));
                        ProjectEditInfo.TechArticlesList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>(JsonHelper.Serialize(CurrentProjectInfo.TechArticlesList)));
                        ProjectEditInfo.SwbPrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(CurrentProjectInfo.SwbPrimaryEvaluateInfoList)));
                    }

                    // Passing the refreshed ProjectEditInfo to the project view model keeps that
                    // view in step. The return skips the non-live loop below.
                    var projectViewModel = GetVM<ProjectInfoViewModel>(false);
                    projectViewModel.ProjectEditInfo = ProjectEditInfo;
                    return;
                }

                // In non-live mode, the evaluation info is built straight from the XML
                // configuration and the edit info's number list, and replaces ProjectEditInfo's
                // list in place through ResetList.
                foreach (var table in tables)
                {
                    if (table.Attribute("code") != null && table.Attribute("code").Value == "PJTXT" &&
                        pbbfValue != "2" && pbbfValue != "13")
                    {
                        ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig, table.Attribute("name") != null ? table.Attribute("name").Value : null, ProjectEditInfo.AllProjectNumberList));
                    }
                    else if (table.Attribute("code") != null && table.Attribute("code").Value == "PJTXT_FX")
                    {
                        if (pbbfValue == "2" || pbbfValue == "13")
                        {
                            ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig, table.Attribute("name") != null ? table.Attribute("name").Value : null, ProjectEditInfo.AllProjectNumberList));
                        }
                    }
                    if ((table.Attribute("code") != null && table.Attribute("code").Value == "YSCOUNT" && pbbfValue == "10")
                        || (table.Attribute("code") != null && table.Attribute("code").Value == "JC_XMFZR_PGTJ" && pbbfValue == "11"))
                    {
                        ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig, table.Attribute("name") != null ? table.Attribute("name").Value : null, ProjectEditInfo.AllProjectNumberList));
                    }
                }
            }
        }

        //续费比
        public void SetAqwmRate(object projectInfoId, bool liveUpdate = false)
        {
            // A field whose name ends in "RATE" is paired with the field named without that
            // suffix, and the value of whichever was edited drives the other. Example: editing the
            // base field to 1234.5 sets its RATE partner to 1111.05, shown as "1,111.05". Editing
            // a RATE field to 90 sets the base field to 100.
            if (liveUpdate)
            {
                if (CurrentProjectInfo.ProjectInfoList != null)
                {
                    var prjInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                    if (prjInfo != null)
                    {
                        if (prjInfo.WordFieldName.EndsWith("RATE"))
                        {
                            // The name is cut back by the four characters of "RATE" to find the
                            // base field. If no field has that name, nothing changes.
                            var numinfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.Substring(0, prjInfo.WordFieldName.Length - "RATE".Length));
                            if (numinfo != null)
                            {
                                // The format "#,##0.####" groups thousands and keeps at most four
                                // decimals, so a division that does not end is rounded in the
                                // text.
                                numinfo.Value = (prjInfo.Value.ToDecimal() / 0.9M).ToString("#,##0.####");
                            }
                        }
                        else
                        {
                            var rate = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == (prjInfo.WordFieldName + "RATE"));
                            if (rate != null)
                            {
                                rate.Value = (prjInfo.Value.ToDecimal() * 0.9M).ToString("#,##0.####");
                            }
                        }
                    }
                }
            }
            else
            {
                // Same pairing and arithmetic as the live branch, applied to
                // ProjectEditInfo.AllProjectNumberList.
                var prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                if (prjInfo != null)
                {
                    if (prjInfo.WordFieldName.EndsWith("RATE"))
                    {
                        var numinfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.Substring(0, prjInfo.WordFieldName.Length - "RATE".Length));
                        if (numinfo != null)
                        {
                            numinfo.Value = (prjInfo.Value.ToDecimal() / 0.9M).ToString("#,##0.####");
                        }
                    }
                    else
                    {
                        var rate = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == (prjInfo.WordFieldName + "RATE"));
                        if (rate != null)
                        {
                            rate.Value = (prjInfo.Value.ToDecimal() * 0.9M).ToString("#,##0.####");
                        }
                    }
                }
            }
        }
        //项目负责人联动与补充核查人填写信息替换对应的文字
        public void XmFzrTypeChanage(string id, bool liveUpdate=false)
        {
            if (liveUpdate)
            {
                // Only the value "1" fills the CHQSMC text and clears the rows of the CZR tables.
                // Any other value just blanks CHQSMC.
                if (CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == id).Value == "1")
                {
                    var prjInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "CHQSMC");
                    if (prjInfo != null)
                    {
                        // The same config version comparison as in SetPbbfType picks which of the
                        // two texts is written.
                        if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, Common.VersionInfo.ConfigUpdateVersions[VersionInfo.Config608], true) == true)
                        {
                            prjInfo.Value = "省测绘地理信息局/市州测绘地理信息局";
                        }
                        else
                        {
                            prjInfo.Value = "省自然资源厅/市州自然资源局";
                        }
                    }
                    // ToList takes a snapshot of the matching CZR tables, all of which have rows,
                    // before those rows are cleared.
                    foreach (var vm in CurrentProjectInfo.ProjectTableList.Where(x => x.Code == "CZR" && x.TabRows != null && x.TabRows.Count > 0).ToList())
                    {
                        vm.TabRows.Clear();
                    }
                }
                else
                {
                    // This live branch clears CHQSMC in the current project info, the same
                    // place the "1" branch wrote to.
                    var prjInfo = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "CHQSMC");
                    if (prjInfo != null)
                    {
                        prjInfo.Value = "";
                    }
                }

                // Live mode re-prepares the field text for just the changed id, then pushes all
                // the cached word values, tables and disabled or editable field sets into the word
                // view. It returns without rebuilding the catalog.
                var evaluateViewModel = GetVM<WordEditViewModel>(false);
                evaluateViewModel.WordEditBuss.PrepareWordFieldText(CurrentProjectInfo, new List<string>() { id });
                evaluateViewModel.WordEditView.UpdateAllWord(CurrentProjectInfo.ValidateList,
                    StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache,
                    StaticObj.WordTextFieldEmptyValueCache, StaticObj.WordTableCache,
                    StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                return;
            }


            // Non-live mode applies the same rule to ProjectEditInfo's numbers and tables.
            if (ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == id).Value == "1")
            {
                var prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "CHQSMC");
                if (prjInfo != null)
                {
                    if (FormatHelper.SortIdxCompare(CurrentProjectInfo.UpdateVersionInfo.ConfigUpdateVersion, Common.VersionInfo.ConfigUpdateVersions[VersionInfo.Config608], true) == true)
                    {
                        prjInfo.Value = "省测绘地理信息局/市州测绘地理信息局";
                    }
                    else
                    {
                        prjInfo.Value = "省自然资源厅/市州自然资源局";
                    }
                } 
                foreach (var tb in ProjectEditInfo.AllProjectTableList.Where(x => x.Code == "CZR" && x.TabRows != null && x.TabRows.Count > 0).ToList())
                {
                    tb.TabRows.Clear();
                }
            }
            else
            {
                var prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "CHQSMC");
                if (prjInfo != null)
                {
                    prjInfo.Value = "";
                }
            }
            // Ending here runs the override above, so the check-type options are refreshed before
            // the catalog reload.
            ReRloadWordCatalog(id, liveUpdate);
        }

        public void SetYcbjfx(string id,bool liveUpdate=false)
        {
            if (liveUpdate)
            {
                var txtYlPjPoint = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "AQWMZRZF"); //安全稳妥
                var txtPjPointYlZb = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "IS_APPLY_ADVANCED");//服务申请表是否申请使用数据安全分级系统
                var txtPjPointYlFx = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "DATA_DETAIL_INFO_ANALYSIS");//数据明细表中是否有高风险数据
                if (txtYlPjPoint != null && txtPjPointYlZb != null && txtPjPointYlFx != null)
                {
                    // DATA_DETAIL_INFO_ANALYSIS is forced to "0.5" when AQWMZRZF is "2" or
                    // IS_APPLY_ADVANCED is "0". If any of the three fields is missing, nothing
                    // happens.
                    if (txtYlPjPoint.Value == "2" || txtPjPointYlZb.Value == "0")
                    {
                        txtPjPointYlFx.Value = "0.5";
                    }
                    // SetDbfs acts only when the field's value is "1". After the forcing above the
                    // value is "0.5", so the DBBZXMDJSX update takes effect only when the field
                    // was already "1" and was not overwritten.
                    SetDbfs(txtPjPointYlFx.Id, liveUpdate);
                }
            }
            else
            {
                var aqwmPj = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "AQWMZRZF"); //安全稳妥
                var txtPjPointYlZb = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "IS_APPLY_ADVANCED");//服务申请表是否申请使用数据安全分级系统
                var txtPjPointYlFx = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "DATA_DETAIL_INFO_ANALYSIS"); //数据明细表中是否有高风险数据
                if (aqwmPj != null && txtPjPointYlZb != null && txtPjPointYlFx != null && aqwmPj != null && txtPjPointYlZb != null && txtPjPointYlFx != null)
                {
                    if (aqwmPj.Value == "2" || txtPjPointYlZb.Value == "0")
                    {
                        txtPjPointYlFx.Value = "0.5";
                    }
                    // Same rule as the live branch, applied to
                    // ProjectEditInfo.AllProjectNumberList.
                    SetDbfs(txtPjPointYlFx.Id, liveUpdate);
                }
            }
        }


        #endregion

        #region 保密方法
        /// <summary>
        /// 如果该字段为是，则将 DBBZXMDJSX 字段设置为是
        /// </summary>
        /// <param name="id"></param>
        /// <param name="liveUpdate"></param>
        public void SetDbfs(string id, bool liveUpdate=false)
        {
            // This sets DBBZXMDJSX to "1" and never clears it, so changing the source field away
            // from "1" leaves DBBZXMDJSX as it was.
            if (liveUpdate)
            {
                var dbfsprj = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == id);
                if (dbfsprj != null && dbfsprj.Value == "1")
                {
                    var dbbzxmdjsx = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "DBBZXMDJSX");
                    if (dbbzxmdjsx != null)
                    {
                        dbbzxmdjsx.Value = "1";
                    }
                }
            }
            else
            {
                // Non-live mode looks up both fields in ProjectEditInfo.AllProjectNumberList. An
                // unknown id or a missing DBBZXMDJSX field leaves everything unchanged.
                var dbfsprj = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == id);
                if (dbfsprj != null && dbfsprj.Value == "1")
                {
                    var dbbzxmdjsx = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "DBBZXMDJSX");
                    if (dbbzxmdjsx != null)
                    {
                        dbbzxmdjsx.Value = "1";
                    }
                }
            }
        }
        #endregion

    }
}
