/*
 * Keeps linked fields in a project's information form consistent after one of them changes, for
 * the RalvaDex area, and reloads the primary evaluation lists when the selected evaluation choice
 * changes. Every public method takes a liveUpdate flag that picks one of two stores: when true it
 * reads and writes the inherited CurrentProjectInfo (its ProjectInfoList and XElementConfig), and
 * when false it works on the inherited ProjectEditInfo lists. Fields are found by their
 * WordFieldName or by Id with FirstOrDefault, and a missing field makes the matching step do
 * nothing rather than fail. SetYcbjfx ends by calling SetDbfs, so the two run as a chain, and
 * ReRloadWordCatalog runs SetPbbfType before handing over to the base reload.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Linq;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex
{
    /// <summary>
    /// Area-specific project info tab; it adds field-linking rules on top of the base text view
    /// model and overrides its catalog reload.
    /// </summary>
    public class ProjectInfoTextViewModel_RalvaDex : ProjectInfoTextViewModel
    {
        /// <summary>
        /// Passes both services straight to the base constructor; there is no extra state of its
        /// own to set up.
        /// </summary>
        public ProjectInfoTextViewModel_RalvaDex(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// Sets up the tab before it is shown; a null param means there is no tab metadata, so the
        /// data is loaded at once.
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, ProjectInfoTabParam param, bool isShowSelect)
        {
            if (param == null)
            {
                // With no tab parameters, DisplayName, TabId and Pid keep whatever values they
                // already had.
                this.LoadData(projectEditInfo, isShowSelect);
            }
            else
            {
                // Pid is set from the same TabId as TabId, so after this call both hold the tab's
                // id.
                this.DisplayName = param.TabName;
                this.TabId = param.TabId;
                this.Pid = param.TabId;
                // A tab whose IsShowPage is false still gets its name and ids, but LoadData is not
                // called, so its fields stay unloaded until something else loads them.
                if (param.IsShowPage)
                    this.LoadData(projectEditInfo, isShowSelect);
            }
        }

        /// <summary>
        /// Clears the "sfsddw_xxdz1" and "sfsddw_xxdz_dtmj1" fields when "sfsddw_xxdz_sssd" holds
        /// either of two literal values; projectInfoId is not read, so the outcome depends only on
        /// the current field values.
        /// </summary>
        public void SetXflSpec(object projectInfoId, bool liveUpdate = false)
        {
            // Live path: works on the fields that CurrentProjectInfo.ProjectInfoList holds.
            if (liveUpdate)
            {
                //设置施设地安全
                var projectInfo = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "sfsddw_xxdz_sssd");
                // If "sfsddw_xxdz_sssd" is missing, nothing changes; the same is true when its
                // value matches neither literal below.
                if (projectInfo != null)
                {
                    // The "轻型施设及配套" arm and the "重型施设及配套" arm run the same steps, so either value
                    // blanks both dependent fields.
                    if (projectInfo.Value == "轻型施设及配套")
                    {
                        var item = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "sfsddw_xxdz1");
                        if (item != null)
                            item.Value = "";
                        //设置单体面积
                        var item1 = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "sfsddw_xxdz_dtmj1");
                        if (item1 != null)
                            item1.Value = "";
                    }
                    else if (projectInfo.Value == "重型施设及配套")
                    {
                        var item = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "sfsddw_xxdz1");
                        if (item != null)
                            item.Value = "";
                        //设置单体面积
                        var item1 = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "sfsddw_xxdz_dtmj1");
                        if (item1 != null)
                            item1.Value = "";
                    }
                }
            }
            else
            {
                //设置施设地安全
                var projectInfo =
                    ProjectEditInfo.ProjectNumberList.FirstOrDefault(x => x.WordFieldName == "sfsddw_xxdz_sssd");
                // Non-live path looks in ProjectEditInfo.ProjectNumberList, while the other
                // methods here use AllProjectNumberList, so a field held only in the latter is not
                // seen by this method.
                if (projectInfo != null)
                {
                    if (projectInfo.Value == "轻型施设及配套")
                    {
                        var item = ProjectEditInfo.ProjectNumberList.FirstOrDefault(x => x.WordFieldName == "sfsddw_xxdz1");
                        if (item != null)
                            item.Value = "";
                        //设置单体面积
                        var item1 = ProjectEditInfo.ProjectNumberList.FirstOrDefault(x => x.WordFieldName == "sfsddw_xxdz_dtmj1");
                        if (item1 != null)
                            item1.Value = "";
                    }
                    else if (projectInfo.Value == "重型施设及配套")
                    {
                        var item = ProjectEditInfo.ProjectNumberList.FirstOrDefault(x => x.WordFieldName == "sfsddw_xxdz1");
                        if (item != null)
                            item.Value = "";
                        //设置单体面积
                        var item1 = ProjectEditInfo.ProjectNumberList.FirstOrDefault(x => x.WordFieldName == "sfsddw_xxdz_dtmj1");
                        if (item1 != null)
                            item1.Value = "";
                    }
                }
            }
        }

        /// <summary>
        /// Keeps a base field and its "_yxnx" partner in a fixed 0.9 ratio: whichever one was
        /// edited, identified by projectInfoId, drives the other, and the result is written with
        /// two decimals ("f2").
        /// </summary>
        public void SetAqwmRate(object projectInfoId, bool liveUpdate = false)
        {
            if (liveUpdate)
            {
                //设置安全文明施工措施率
                if (this.CurrentProjectInfo.ProjectInfoList != null)
                {
                    // projectInfoId must not be null, since ToString is called on it; an id that
                    // matches no field leaves everything as it is.
                    var prjInfo = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                    if (prjInfo != null)
                    {
                        // The edited field is the "_yxnx" partner, so the base field is found by
                        // removing that suffix from the name; for example, "abc_yxnx" leads to
                        // "abc".
                        if (prjInfo.WordFieldName.EndsWith("_yxnx"))//有效年限
                        {
                            // Works back from the partner: a "_yxnx" value of 90 gives the base
                            // field 90 / 0.9 = "100.00".
                            var extCostInfo = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName.Substring(0, prjInfo.WordFieldName.Length - "_yxnx".Length));

                            if (extCostInfo != null)
                                extCostInfo.Value =
                                    ((prjInfo.Value.ToDecimal()/0.9M).ToString("f2"));
                        }
                        else
                        {
                            // The edited field is the base one, so its partner is named base name
                            // + "_yxnx"; a base value of 100 gives the partner 100 × 0.9 =
                            // "90.00".
                            var yxnxInfo = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjInfo.WordFieldName + "_yxnx");

                            if (yxnxInfo != null)
                                yxnxInfo.Value =
                                    ((prjInfo.Value.ToDecimal()*0.9M).ToString("f2"));
                        }
                    }
                }
            }
            else
            {
                //设置安全文明施工措施率
                var prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                // Non-live path: the same two-way 0.9 rule, applied to
                // ProjectEditInfo.AllProjectNumberList.
                if (prjInfo != null)
                {
                    if (prjInfo.WordFieldName.EndsWith("_yxnx"))//有效年限
                    {
                        var extCostInfo =
                            ProjectEditInfo.AllProjectNumberList.FirstOrDefault(
                                x => x.WordFieldName == prjInfo.WordFieldName.Substring(0, prjInfo.WordFieldName.Length - "_yxnx".Length));
                        if (extCostInfo != null)
                            extCostInfo.Value =
                                ((prjInfo.Value.ToDecimal()/0.9M).ToString("f2"));
                    }
                    else
                    {
                        var yxnxInfo =
                            ProjectEditInfo.AllProjectNumberList.FirstOrDefault(
                                x => x.WordFieldName == prjInfo.WordFieldName + "_yxnx");
                        if (yxnxInfo != null)
                            yxnxInfo.Value =
                                ((prjInfo.Value.ToDecimal()*0.9M).ToString("f2"));
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the primary evaluation list from the template of each TabProInfo config element
        /// whose Code matches the value of the field pbbfId; the live path loads it into
        /// CurrentProjectInfo and then pushes the lists into ProjectEditInfo, and the non-live path
        /// writes only ProjectEditInfo.PrimaryEvaluateInfoList.
        /// </summary>
        public void PbbfChange(string pbbfId, bool liveUpdate = false)
        {
            // If the config has no "TabProInfos" element, tabProInfos is null and the method does
            // nothing at all.
            var tabProInfos = CurrentProjectInfo.XElementConfig.Element("TabProInfos")?.Elements("TabProInfo");
            // The selected value is always read from ProjectEditInfo.AllProjectNumberList, even
            // when liveUpdate is true; it is null when ProjectEditInfo is null or no field has the
            // id pbbfId.
            var edt_sfbfx = ProjectEditInfo?.AllProjectNumberList.FirstOrDefault(x => x.Id == pbbfId)?.Value;
            if (tabProInfos != null)
            {
                if (liveUpdate)
                {
                    // Each matching element is handled in document order; a new empty collection
                    // is assigned before every load, so a later match replaces the list that an
                    // earlier match built.
                    foreach (var item in tabProInfos)
                    {
                        // "Gcff" loads when the value is neither "不涉及" nor "无"; a null value
                        // passes both tests, so "Gcff" also loads when the selected field was not
                        // found.
                        if (item.Attribute("Code") != null && item.Attribute("Code").Value == "Gcff" &&
                            (edt_sfbfx != "不涉及" && edt_sfbfx != "无"))
                        {
                            // The collection object is replaced, not cleared, before
                            // LoadPrimaryEvaluateInfo fills CurrentProjectInfo from the element's
                            // TemplateId, or from null when the attribute is absent.
                            CurrentProjectInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(CurrentProjectInfo,
                                item.Attribute("TemplateId") != null ? item.Attribute("TemplateId").Value : null);
                        }
                        else if (item.Attribute("Code") != null && item.Attribute("Code").Value == "Xgff")
                        {
                            // "Xgff" is the opposite case: it loads only when the value is "不涉及"
                            // or "无", so Gcff and Xgff never both load for the same value.
                            if (edt_sfbfx == "不涉及" || edt_sfbfx == "无")
                            {
                                CurrentProjectInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(CurrentProjectInfo,
                                    item.Attribute("TemplateId") != null ? item.Attribute("TemplateId").Value : null);
                            }
                        }
                        // Because && binds tighter than ||, this is true for Code "Gcfflpgs" with
                        // value "不涉及", or for Code "Xgffsdgs" with value "所有投标人都无需进行异常低价风险分析".
                        if (item.Attribute("Code") != null && item.Attribute("Code").Value == "Gcfflpgs" &&
                            edt_sfbfx == "不涉及" || item.Attribute("Code") != null &&
                            item.Attribute("Code").Value == "Xgffsdgs" && edt_sfbfx == "所有投标人都无需进行异常低价风险分析")
                        {
                            CurrentProjectInfo.PrimaryEvaluateInfoList = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(CurrentProjectInfo,
                                item.Attribute("TemplateId") != null ? item.Attribute("TemplateId").Value : null);
                        }
                    }
                    // After the loop the three CurrentProjectInfo lists are handed to
                    // ProjectEditInfo; this runs even when no element matched, which resyncs the
                    // lists with no reload.
                    if (ProjectEditInfo != null)
                    {
                        // Each list goes through Serialize and then Deserialize before ResetList,
                        // so ProjectEditInfo is given the deserialized collections rather than the
                        // CurrentProjectInfo collection objects themselves.
                        ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(
                            CurrentProjectInfo.PrimaryEvaluateInfoList.Serialize().Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>());

                        ProjectEditInfo.TechArticlesList.ResetList(
                       CurrentProjectInfo.TechArticlesList.Serialize().Deserialize<ThreadSafeObservableCollection<TechReviewArticles>>());

                        ProjectEditInfo.SwbPrimaryEvaluateInfoList.ResetList(
                       CurrentProjectInfo.SwbPrimaryEvaluateInfoList.Serialize().Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>());
                    }
                    // The ProjectInfoViewModel found through GetVM is given this ProjectEditInfo,
                    // which may be null when the null check above was skipped.
                    GetVM<ProjectInfoViewModel>().ProjectEditInfo = ProjectEditInfo;
                }
                else
                {
                    // Non-live path: the same Code and value rules, but ProjectEditInfo must not
                    // be null here, since it is used with no null check.
                    foreach (var item in tabProInfos)
                    {
                        // GetPrimaryEvaluateInfo builds the list from the config, the TemplateId
                        // and AllProjectNumberList, and ResetList puts it into ProjectEditInfo;
                        // CurrentProjectInfo's own list is left as it is.
                        if (item.Attribute("Code") != null && item.Attribute("Code").Value == "Gcff" &&
                            (edt_sfbfx != "不涉及" && edt_sfbfx != "无"))
                        {
                            ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(
                                EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig,
                                    item.Attribute("TemplateId") != null
                                        ? item.Attribute("TemplateId").Value
                                        : null, ProjectEditInfo.AllProjectNumberList));
                        }
                        else if (item.Attribute("Code") != null && item.Attribute("Code").Value == "Xgff")
                        {
                            if (edt_sfbfx == "不涉及" || edt_sfbfx == "无")
                            {
                                ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(
                              EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig,
                                  item.Attribute("TemplateId") != null
                                      ? item.Attribute("TemplateId").Value
                                      : null, ProjectEditInfo.AllProjectNumberList));
                            }
                        }
                        if (item.Attribute("Code") != null && item.Attribute("Code").Value == "Gcfflpgs" &&
                            edt_sfbfx == "不涉及" || item.Attribute("Code") != null &&
                            item.Attribute("Code").Value == "Xgffsdgs" && edt_sfbfx == "所有投标人都无需进行异常低价风险分析")
                        {
                            // Same combined "Gcfflpgs"/"Xgffsdgs" condition as the live branch;
                            // when more than one element matches, the last ResetList decides the
                            // contents.
                            ProjectEditInfo.PrimaryEvaluateInfoList.ResetList(
                           EvaluateInfoManager.GetPrimaryEvaluateInfo(CurrentProjectInfo.XElementConfig,
                               item.Attribute("TemplateId") != null
                                   ? item.Attribute("TemplateId").Value
                                   : null, ProjectEditInfo.AllProjectNumberList));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps three linked percentages per group in step, for the "sfsddw_ddfyszltc_" and
        /// "xmxx_" prefixes: sfnrxh + xhyy = 100, sfnrxh + xhdd = 95, and therefore xhyy − xhdd =
        /// 5. The field named by projectInfoId is the source, and the other two are recomputed from
        /// it with two decimals.
        /// </summary>
        public void CalcEvaluateScore(object projectInfoId, bool liveUpdate = false)
        {
            if (liveUpdate)
            {
                if (this.CurrentProjectInfo.ProjectInfoList != null)
                {
                    var prjInfo = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                    if (prjInfo != null)
                    {
                        // Only these six WordFieldNames trigger a recalculation; any other field
                        // falls through the switch and changes nothing.
                        switch (prjInfo.WordFieldName)
                        {
                            // Source sfnrxh = 60 gives xhyy = 100 − 60 = "40.00" and xhdd = 95 −
                            // 60 = "35.00".
                            case "sfsddw_ddfyszltc_sfnrxh":
                                var item = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "sfsddw_ddfyszltc_xhyy");//不纳入星火预研占比
                                if (item != null)
                                    item.Value = (100 - prjInfo.Value.ToDecimal()).ToString("f2");

                                var item1 =
                                    this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(
                                        x => x.WordFieldName == "sfsddw_ddfyszltc_xhdd");//限额差异小于占比
                                if (item1 != null)
                                    item1.Value = (95 - prjInfo.Value.ToDecimal()).ToString("f2");
                                break;
                            // Source xhyy = 40 gives sfnrxh = 100 − 40 = "60.00" and xhdd = 40 − 5
                            // = "35.00", matching the sfnrxh case above.
                            case "sfsddw_ddfyszltc_xhyy":
                                var item2 = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "sfsddw_ddfyszltc_sfnrxh");
                                if (item2 != null)
                                    item2.Value = (100 - prjInfo.Value.ToDecimal()).ToString("f2");

                                var item3 = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "sfsddw_ddfyszltc_xhdd");
                                if (item3 != null)
                                    item3.Value = (prjInfo.Value.ToDecimal() - 5).ToString("f2");
                                break;
                            // Source xhdd = 35 gives sfnrxh = 95 − 35 = "60.00" and xhyy = 35 + 5
                            // = "40.00"; the updated fields are set directly, and this method is
                            // not run again for them.
                            case "sfsddw_ddfyszltc_xhdd":
                                var item4 = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "sfsddw_ddfyszltc_sfnrxh");
                                if (item4 != null)
                                    item4.Value = (95 - prjInfo.Value.ToDecimal()).ToString("f2");

                                var item5 = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "sfsddw_ddfyszltc_xhyy");
                                if (item5 != null)
                                    item5.Value = (prjInfo.Value.ToDecimal() + 5).ToString("f2");
                                break;
                            // The "xmxx_" group uses the same three rules as the
                            // "sfsddw_ddfyszltc_" group above; the two groups never update each
                            // other.
                            case "xmxx_sfnrxh":
                                var item6 = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "xmxx_xhyy");//不纳入星火预研占比
                                if (item6 != null)
                                    item6.Value = (100 - prjInfo.Value.ToDecimal()).ToString("f2");

                                var item7 =
                                    this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(
                                        x => x.WordFieldName == "xmxx_xhdd");//审查超差小于
                                if (item7 != null)
                                    item7.Value = (95 - prjInfo.Value.ToDecimal()).ToString("f2");
                                break;
                            case "xmxx_xhyy":
                                var item8 = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "xmxx_sfnrxh");
                                if (item8 != null)
                                    item8.Value = (100 - prjInfo.Value.ToDecimal()).ToString("f2");

                                var item9 = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "xmxx_xhdd");
                                if (item9 != null)
                                    item9.Value = (prjInfo.Value.ToDecimal() - 5).ToString("f2");
                                break;
                            case "xmxx_xhdd":
                                var item10 = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "xmxx_sfnrxh");
                                if (item10 != null)
                                    item10.Value = (95 - prjInfo.Value.ToDecimal()).ToString("f2");

                                var item11 = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "xmxx_xhyy");
                                if (item11 != null)
                                    item11.Value = (prjInfo.Value.ToDecimal() + 5).ToString("f2");
                                break;
                        }

                    }
                }
            }
            else
            {
                // Non-live path: the same six cases and formulas, applied to
                // ProjectEditInfo.AllProjectNumberList; projectInfoId must not be null here
                // either.
                var prjInfo = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == projectInfoId.ToString());
                if (prjInfo != null)
                {
                    switch (prjInfo.WordFieldName)
                    {
                        case "sfsddw_ddfyszltc_sfnrxh":
                            var item = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "sfsddw_ddfyszltc_xhyy");//不纳入星火预研占比
                            if (item != null)
                                item.Value = (100 - prjInfo.Value.ToDecimal()).ToString("f2");

                            var item1 =
                                ProjectEditInfo.AllProjectNumberList.FirstOrDefault(
                                    x => x.WordFieldName == "sfsddw_ddfyszltc_xhdd");//限额差异小于占比
                            if (item1 != null)
                                item1.Value = (95 - prjInfo.Value.ToDecimal()).ToString("f2");
                            break;
                        case "sfsddw_ddfyszltc_xhyy":
                            var item2 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "sfsddw_ddfyszltc_sfnrxh");
                            if (item2 != null)
                                item2.Value = (100 - prjInfo.Value.ToDecimal()).ToString("f2");

                            var item3 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "sfsddw_ddfyszltc_xhdd");
                            if (item3 != null)
                                item3.Value = (prjInfo.Value.ToDecimal() - 5).ToString("f2");
                            break;
                        case "sfsddw_ddfyszltc_xhdd":
                            var item4 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "sfsddw_ddfyszltc_sfnrxh");
                            if (item4 != null)
                                item4.Value = (95 - prjInfo.Value.ToDecimal()).ToString("f2");

                            var item5 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "sfsddw_ddfyszltc_xhyy");
                            if (item5 != null)
                                item5.Value = (prjInfo.Value.ToDecimal() + 5).ToString("f2");
                            break;
                        case "xmxx_sfnrxh":
                            var item6 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "xmxx_xhyy");//不纳入星火预研占比
                            if (item6 != null)
                                item6.Value = (100 - prjInfo.Value.ToDecimal()).ToString("f2");

                            var item7 =
                                ProjectEditInfo.AllProjectNumberList.FirstOrDefault(
                                    x => x.WordFieldName == "xmxx_xhdd");//审查超差小于
                            if (item7 != null)
                                item7.Value = (95 - prjInfo.Value.ToDecimal()).ToString("f2");
                            break;
                        case "xmxx_xhyy":
                            var item8 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "xmxx_sfnrxh");
                            if (item8 != null)
                                item8.Value = (100 - prjInfo.Value.ToDecimal()).ToString("f2");

                            var item9 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "xmxx_xhdd");
                            if (item9 != null)
                                item9.Value = (prjInfo.Value.ToDecimal() - 5).ToString("f2");
                            break;
                        case "xmxx_xhdd":
                            var item10 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "xmxx_sfnrxh");
                            if (item10 != null)
                                item10.Value = (95 - prjInfo.Value.ToDecimal()).ToString("f2");

                            var item11 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "xmxx_xhyy");
                            if (item11 != null)
                                item11.Value = (prjInfo.Value.ToDecimal() + 5).ToString("f2");
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// The body is empty, so calling it has no effect on either store.
        /// </summary>
        public void SetPbbfType(bool liveUpdate = false)
        {
        }

        /// <summary>
        /// Runs SetPbbfType first and then the base catalog reload with the same id and flag; with
        /// SetPbbfType empty, the base reload does all the work.
        /// </summary>
        public override void ReRloadWordCatalog(string id, bool liveUpdate = false)
        {
            this.SetPbbfType(liveUpdate);
            base.ReRloadWordCatalog(id, liveUpdate);
        }

        /// <summary>
        /// Checks "xmjbxx_sfyycbjfx" and "xmjbxx_sfsxccgc", may overwrite "sj00100110", and then
        /// passes "sj00100110" on to SetDbfs; the id argument is not read.
        /// </summary>
        public void SetYcbjfx(string id, bool liveUpdate = false)
        {
            if (liveUpdate)
            {
                var item1 = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "xmjbxx_sfyycbjfx");
                var item2 = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "xmjbxx_sfsxccgc");
                var item3 = this.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "sj00100110");
                // All three fields must exist; if any is missing, neither the overwrite nor the
                // SetDbfs call happens.
                if (item1 != null && item2!=null && item3!=null)
                {
                    // Either condition is enough: "xmjbxx_sfyycbjfx" equal to "无" or
                    // "xmjbxx_sfsxccgc" equal to "否" forces "sj00100110" to the fixed literal.
                    if (item1.Value == "无" || item2.Value == "否")
                    {
                        item3.Value = "不进行异常低价风险分析";
                    }
                    // SetDbfs is called whether or not the overwrite happened; after an overwrite
                    // "sj00100110" no longer holds "否", so SetDbfs then changes nothing.
                    SetDbfs(item3.Id, liveUpdate);
                }
            }
            else
            {
                // Non-live path: the same three lookups and rules, applied to
                // ProjectEditInfo.AllProjectNumberList.
                var item1 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "xmjbxx_sfyycbjfx");
                var item2 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "xmjbxx_sfsxccgc");
                var item3 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "sj00100110");
                if (item1 != null && item2 != null && item3 != null)
                {
                    if (item1.Value == "无" || item2.Value == "否")
                    {
                        item3.Value = "不进行异常低价风险分析";
                    }
                    SetDbfs(item3.Id, liveUpdate);
                }
            }
        }

        /// <summary>
        /// When the field with the given id holds "否" and "xmjbxx_sfyycbjfx" exists, it sets
        /// "xmjbxx_ycbjfxdbff" to a fixed literal; if either condition fails, nothing changes.
        /// </summary>
        public void SetDbfs(string id, bool liveUpdate = false)
        {
            if (liveUpdate)
            {
                var test1 = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.Id == id);
                // A null or unmatched id, or any value other than "否", ends the method with no
                // writes.
                if (test1 != null && test1.Value == "否")
                {
                    var test2 = CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "xmjbxx_sfyycbjfx");
                    if (test2 != null)
                    {
                        // All four arms, default included, assign the same literal, so the result
                        // depends only on the lookups above succeeding and not on the value of
                        // "xmjbxx_sfyycbjfx".
                        switch (test2.Value)
                        {
                            case "不进行异常低价风险分析":
                                var item =
                                    CurrentProjectInfo.ProjectInfoList.FirstOrDefault(
                                        x => x.WordFieldName == "xmjbxx_ycbjfxdbff");
                                if (item != null)
                                    item.Value = "安省为中选人无异常";
                                break;
                            case "所有投标人都无需进行异常低价风险分析":
                                var item1 =
                                    CurrentProjectInfo.ProjectInfoList.FirstOrDefault(
                                        x => x.WordFieldName == "xmjbxx_ycbjfxdbff");
                                if (item1 != null)
                                    item1.Value = "安省为中选人无异常";
                                break;
                            case "无":
                                var item2 =
                                    CurrentProjectInfo.ProjectInfoList.FirstOrDefault(
                                        x => x.WordFieldName == "xmjbxx_ycbjfxdbff");
                                if (item2 != null)
                                    item2.Value = "安省为中选人无异常";
                                break;
                            default:
                                var item3 =
                                    CurrentProjectInfo.ProjectInfoList.FirstOrDefault(
                                        x => x.WordFieldName == "xmjbxx_ycbjfxdbff");
                                if (item3 != null)
                                    item3.Value = "安省为中选人无异常";
                                break;
                        }
                    }
                }
            }
            else
            {
                // Non-live path: the same "否" gate and the same assignment, applied to
                // ProjectEditInfo.AllProjectNumberList.
                var test1 = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == id);
                if (test1 != null && test1.Value == "否")
                {
                    var test2 =
                        ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "xmjbxx_sfyycbjfx");
                    if (test2 != null)
                    {
                        switch (test2.Value)
                        {
                            case "不进行异常低价风险分析":
                                var item =
                                    ProjectEditInfo.AllProjectNumberList.FirstOrDefault(
                                        x => x.WordFieldName == "xmjbxx_ycbjfxdbff");
                                if (item != null)
                                    item.Value = "安省为中选人无异常";
                                break;
                            case "所有投标人都无需进行异常低价风险分析":
                                var item1 =
                                    ProjectEditInfo.AllProjectNumberList.FirstOrDefault(
                                        x => x.WordFieldName == "xmjbxx_ycbjfxdbff");
                                if (item1 != null)
                                    item1.Value = "安省为中选人无异常";
                                break;
                            case "无":
                                var item2 =
                                    ProjectEditInfo.AllProjectNumberList.FirstOrDefault(
                                        x => x.WordFieldName == "xmjbxx_ycbjfxdbff");
                                if (item2 != null)
                                    item2.Value = "安省为中选人无异常";
                                break;
                            default:
                                var item3 =
                                    ProjectEditInfo.AllProjectNumberList.FirstOrDefault(
                                        x => x.WordFieldName == "xmjbxx_ycbjfxdbff");
                                if (item3 != null)
                                    item3.Value = "安省为中选人无异常";
                                break;
                        }
                    }
                }
            }
        }
    }
}
