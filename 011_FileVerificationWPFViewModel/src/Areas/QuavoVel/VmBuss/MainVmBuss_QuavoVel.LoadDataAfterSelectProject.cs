/*
 * After a project file is selected, LoadDataAfterSelectProject rebuilds the evaluation-info lists
 * of a BidderFileInfo from the "Rule" elements of its XML config. It then recomputes which Word
 * fields are locked or pre-filled and saves the config back to disk. The project-info "FileName"
 * value picks a category, which decides which project-info keys are read and which rule types are
 * loaded. The result of comparing the config update version picks one of two rule loops.
 * EvaluateInfoManager does the actual loading into the lists cleared here, and the edit-state pass
 * writes into the shared StaticObj collections.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System.IO.Compression;
using FileVerification.EnvironmentUtil;
using FileVerification.IDataService;
using System.ComponentModel;

using FileVerification.WPF.ViewModelBase.Common;
using System.Linq;
using System.Xml.Linq;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    public partial class MainVmBuss_QuavoVel : MainVmBussBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadDataAfterSelectProject(BidderFileInfo FileInfo)
        {
            // IsSupplementTender is only touched when a project-info entry named
            // Constants.BidCompanyInfo exists; without one the flag keeps whatever value it
            // already had.
            ProjectNumberInfo projectNumberInfo = FileInfo.ProjectInfoList.FirstOrDefault(p => p.FieldName == Constants.BidCompanyInfo);
            if (projectNumberInfo != null)
            {
                // This is an exact string match, so any other value, including null, sets the flag
                // to false.
                FileInfo.IsSupplementTender = projectNumberInfo.Value == "补充投标";
            }

            // The null-conditional means a config with no RuleList skips all rule loading and list
            // clearing, but the edit-state pass and save below still run.
            var ruleEles = FileInfo.XElementConfig.Element("RuleList")?.Elements("Rule");
            if (ruleEles != null)
            {

                // The boolean from this comparison against "20231212" only chooses between the two
                // loops below; the older loop also fills PSBZ fields after loading.
                var isUpgradeVersion = FormatHelper.SortIdxCompare(FileInfo.UpdateVersionInfo.ConfigUpdateVersion,"20231212", true);

                // The four lists are cleared only inside this branch, so a config without a
                // RuleList leaves the lists from the previously loaded file in place.
                FileInfo.TechArticlesList.Clear();
                FileInfo.TechArticlesListSwb.Clear();
                FileInfo.PrimaryEvaluateInfoList.Clear();
                FileInfo.SwbPrimaryEvaluateInfoList.Clear();

                // materialGX is null when no "FileName" entry exists; the switch then matches no
                // case and bidComName stays empty.
                string materialGX = FileInfo.ProjectInfoList.Where(p => p.FieldName == "FileName").Select(p => p.Value).FirstOrDefault();

                string bidComName;
                // Starting from empty means categories that hit no case build the rule type
                // "SJSWB_Yl" with no suffix.
                bidComName = string.Empty;

                // Categories come in pairs that share one key, e.g. "框架内非会议用餐服务类2" and
                // "框架内非会议用餐服务类3" both read "Baohanbufen2". A missing key yields null, and null
                // concatenates as empty in the type comparison below.
                switch (materialGX)
                {
                    case "框架内非会议用餐服务类":
                    case "框架内非会议用餐服务类1":
                        bidComName = FileInfo.ProjectInfoList.Where(p => p.FieldName == "Baohanbufen").Select(p => p.Value).FirstOrDefault();
                        break;
                    case "框架内非会议用餐服务类2":
                    case "框架内非会议用餐服务类3":
                        bidComName = FileInfo.ProjectInfoList.Where(p => p.FieldName == "Baohanbufen2").Select(p => p.Value).FirstOrDefault();
                        break;
                    case "框架内非会议用餐服务类4":
                    case "框架内非会议用餐服务类5":
                        bidComName = FileInfo.ProjectInfoList.Where(p => p.FieldName == "Baohanbufen4").Select(p => p.Value).FirstOrDefault();
                        break;
                    case "框架内非会议用餐服务类6":
                    case "框架内非会议用餐服务类7":
                        bidComName = FileInfo.ProjectInfoList.Where(p => p.FieldName == "Baohanbufen6").Select(p => p.Value).FirstOrDefault();
                        // Only the 6/7 pair has a fallback: a null or empty "Baohanbufen6" becomes
                        // the literal "框架内非会议用餐服务类6".
                        if (string.IsNullOrEmpty(bidComName))
                        {
                            bidComName = "框架内非会议用餐服务类6";
                        }
                        break;
                }

                //FileInfo  当前的文件
                if (isUpgradeVersion)
                {
                    // Each rule runs through the else-if chain in order, so at most one loader
                    // runs per rule and the first matching branch wins.
                    foreach (var transformingEle in ruleEles)
                    {
                        // In this loop a PS_Yl_2 rule loads only for category "框架内非会议用餐服务类2"; for
                        // other categories it falls through to the later branches, and none of
                        // them match its type.
                        if (transformingEle.Attribute("Type")?.Value == "PS_Yl_2" && materialGX == "框架内非会议用餐服务类2")
                        {
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(FileInfo, transformingEle.GetXmlAttributeValue("Name"));

                        }
                        else if (transformingEle.Attribute("Type")?.Value == "PSSWB_Yl_2")
                        {
                            EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(FileInfo, transformingEle.GetXmlAttributeValue("Name"));

                        }
                        else if (transformingEle.Attribute("Type")?.Value == "SJ_Yl")
                        {
                            EvaluateInfoManager.LoadTechEvaluateInfo(FileInfo, transformingEle.GetXmlAttributeValue("Name"));


                        }
                        else if (transformingEle.Attribute("Type")?.Value == "SJSWB_Yl" + bidComName)
                        {
                            EvaluateInfoManager.LoadTechSwbEvaluateInfo(FileInfo, transformingEle.GetXmlAttributeValue("Name"));


                        }
                        else if (transformingEle.Attribute("Type")?.Value == "PS_Yl_2_GK")
                        {
                            if (materialGX == "框架内非会议用餐服务类" || materialGX == "框架内非会议用餐服务类1")
                            {
                                EvaluateInfoManager.LoadPrimaryEvaluateInfo(FileInfo, transformingEle.GetXmlAttributeValue("Name"));

                            }
                        }
                        else if ((transformingEle.Attribute("Type")?.Value == "PSSWB_Yl_2_GK" && materialGX == "框架内非会议用餐服务类3")
                                 || (transformingEle.Attribute("Type")?.Value == "PSSWB_Yl_2_GK1" && materialGX == "框架内非会议用餐服务类4"))
                        {
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(FileInfo, transformingEle.GetXmlAttributeValue("Name"));
                        }

                    }

                }
                else
                {
                    // In the older loop, some branches also post-process the loaded items in
                    // place.
                    foreach (var ruleEle in ruleEles)
                    {
                        // The condition is "not the base category", so PS_Yl_2 also loads when
                        // materialGX is null or names an unknown category.
                        if (ruleEle.Attribute("Type")?.Value == "PS_Yl_2" && materialGX != "框架内非会议用餐服务类")
                        {
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(FileInfo, ruleEle.GetXmlAttributeValue("Name"));

                            // The post-processing below searches the whole
                            // PrimaryEvaluateInfoList, which may also hold items loaded by earlier
                            // rules in this loop.
                            if (FileInfo.PrimaryEvaluateInfoList != null && FileInfo.PrimaryEvaluateInfoList.Count > 0)
                            {
                                string psbz = "";
                                string psbzNew = "";
                                string badcompanySW = "";
                                string badcompanyDX = "";

                                // This re-reads "FileName", which is the same value as materialGX.
                                // Each case reads keys suffixed with the first number of its
                                // category pair.
                                var projectNumberInfo1 = FileInfo.ProjectInfoList.FirstOrDefault(p => p.FieldName == "FileName");
                                if (projectNumberInfo1 != null)
                                {
                                    var value1 = projectNumberInfo1.Value;
                                    // An unmatched category leaves all four strings as "", so the
                                    // items below receive empty values.
                                    switch (value1)
                                    {
                                        case "框架内非会议用餐服务类":
                                        case "框架内非会议用餐服务类1":
                                            psbz = FileInfo.ProjectInfoList.Where(p => p.FieldName == "PS_BZ").Select(p => p.Value).FirstOrDefault();
                                            psbzNew = FileInfo.ProjectInfoList.Where(p => p.FieldName == "FileNodeNew").Select(p => p.Value).FirstOrDefault();
                                            badcompanySW = FileInfo.ProjectInfoList.Where(p => p.FieldName == "BidCompanyInfo").Select(p => p.Value).FirstOrDefault();
                                            badcompanyDX = FileInfo.ProjectInfoList.Where(p => p.FieldName == "Baohanbufen").Select(p => p.Value).FirstOrDefault();
                                            break;
                                        case "框架内非会议用餐服务类2":
                                        case "框架内非会议用餐服务类3":
                                            psbz = FileInfo.ProjectInfoList.Where(p => p.FieldName == "PS_BZ2").Select(p => p.Value).FirstOrDefault();
                                            psbzNew = FileInfo.ProjectInfoList.Where(p => p.FieldName == "FileNodeNew2").Select(p => p.Value).FirstOrDefault();
                                            badcompanySW = FileInfo.ProjectInfoList.Where(p => p.FieldName == "BidCompanyInfo2").Select(p => p.Value).FirstOrDefault();
                                            badcompanyDX = FileInfo.ProjectInfoList.Where(p => p.FieldName == "Baohanbufen2").Select(p => p.Value).FirstOrDefault();
                                            break;
                                        case "框架内非会议用餐服务类4":
                                        case "框架内非会议用餐服务类5":
                                            psbz = FileInfo.ProjectInfoList.Where(p => p.FieldName == "PS_BZ4").Select(p => p.Value).FirstOrDefault();
                                            psbzNew = FileInfo.ProjectInfoList.Where(p => p.FieldName == "FileNodeNew4").Select(p => p.Value).FirstOrDefault();
                                            badcompanySW = FileInfo.ProjectInfoList.Where(p => p.FieldName == "BidCompanyInfo4").Select(p => p.Value).FirstOrDefault();
                                            badcompanyDX = FileInfo.ProjectInfoList.Where(p => p.FieldName == "Baohanbufen4").Select(p => p.Value).FirstOrDefault();
                                            break;
                                        case "框架内非会议用餐服务类6":
                                        case "框架内非会议用餐服务类7":
                                            psbz = FileInfo.ProjectInfoList.Where(p => p.FieldName == "PS_BZ6").Select(p => p.Value).FirstOrDefault();
                                            psbzNew = FileInfo.ProjectInfoList.Where(p => p.FieldName == "FileNodeNew6").Select(p => p.Value).FirstOrDefault();
                                            badcompanySW = FileInfo.ProjectInfoList.Where(p => p.FieldName == "BidCompanyInfo6").Select(p => p.Value).FirstOrDefault();
                                            badcompanyDX = FileInfo.ProjectInfoList.Where(p => p.FieldName == "Baohanbufen6").Select(p => p.Value).FirstOrDefault();
                                            break;
                                    }

                                }

                                //PS
                                var psInfo = FileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.FieldCode == "PSBZ");
                                // Only the first item with FieldCode "PSBZ" gets psbz and psbzNew;
                                // other items are left as loaded.
                                if (psInfo != null)
                                {
                                    psInfo.PSBZ = psbz;
                                    psInfo.FileNodeNew = psbzNew;
                                }

                                //PSBZ
                                var psbzInfo = FileInfo.PrimaryEvaluateInfoList.FirstOrDefault(p => p.FieldCode == "BSJLL");
                                if (psbzInfo != null)
                                {
                                    // The first Content child whose EleType equals FvConst.TEXT
                                    // serves as a format template. Placeholders {0}–{3} get one
                                    // check mark per type value and {4} gets badcompanyDX. For
                                    // example, badcompanySW "类型二" puts WORD_CHECK in {1} and
                                    // WORD_UNCHECK in {0}, {2} and {3}.
                                    var eleContent = ruleEle.Elements("Content").Where(p => p.Attribute("EleType")?.Value == FvConst.TEXT).Select(p => p.Value).FirstOrDefault();
                                    psbzInfo.PSBZ = string.Format(eleContent,
                                        badcompanySW == "类型一" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                        badcompanySW == "类型二" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                        badcompanySW == "类型三" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                        badcompanySW == "类型四" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                        badcompanyDX);

                                }


                            }


                        }
                        else if (ruleEle.Attribute("Type")?.Value == "PSSWB_Yl_2")
                        {
                            // After loading, two fixed Swb field codes have their Content
                            // formatted in place, with WORD_CHECK filling both placeholders.
                            EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(FileInfo, ruleEle.GetXmlAttributeValue("Name"));

                            foreach (var item in FileInfo.SwbPrimaryEvaluateInfoList)
                            {
                                if (item.FieldCode == "PSBZ_Swb_GS" || item.FieldCode == "PSBZ_Swb_YLFW")
                                {
                                    item.Content = item.Content = string.Format(item.Content, Constants.WORD_CHECK, Constants.WORD_CHECK);
                                }
                            }
                            //PSBZ
                            if (FileInfo.SwbPrimaryEvaluateInfoList != null && FileInfo.SwbPrimaryEvaluateInfoList.Count > 0)
                            {

                                // Unlike the PS_Yl_2 branch, psbz here comes from the Baohanbufen
                                // keys rather than the PS_BZ keys.
                                string psbz = "";
                                string psbzNew = "";

                                var projectNumberInfo1 = FileInfo.ProjectInfoList.FirstOrDefault(p => p.FieldName == "FileName");
                                if (projectNumberInfo1 != null)
                                {
                                    var value1 = projectNumberInfo1.Value;
                                    switch (value1)
                                    {
                                        case "框架内非会议用餐服务类":
                                        case "框架内非会议用餐服务类1":
                                            psbz = FileInfo.ProjectInfoList.Where(p => p.FieldName == "Baohanbufen").Select(p => p.Value).FirstOrDefault();
                                            psbzNew = FileInfo.ProjectInfoList.Where(p => p.FieldName == "FileNodeNew").Select(p => p.Value).FirstOrDefault();
                                            break;
                                        case "框架内非会议用餐服务类2":
                                        case "框架内非会议用餐服务类3":
                                            psbz = FileInfo.ProjectInfoList.Where(p => p.FieldName == "Baohanbufen2").Select(p => p.Value).FirstOrDefault();
                                            psbzNew = FileInfo.ProjectInfoList.Where(p => p.FieldName == "FileNodeNew2").Select(p => p.Value).FirstOrDefault();
                                            break;
                                        case "框架内非会议用餐服务类4":
                                        case "框架内非会议用餐服务类5":
                                            psbz = FileInfo.ProjectInfoList.Where(p => p.FieldName == "Baohanbufen4").Select(p => p.Value).FirstOrDefault();
                                            psbzNew = FileInfo.ProjectInfoList.Where(p => p.FieldName == "FileNodeNew4").Select(p => p.Value).FirstOrDefault();
                                            break;
                                        case "框架内非会议用餐服务类6":
                                        case "框架内非会议用餐服务类7":
                                            psbz = FileInfo.ProjectInfoList.Where(p => p.FieldName == "Baohanbufen6").Select(p => p.Value).FirstOrDefault();
                                            psbzNew = FileInfo.ProjectInfoList.Where(p => p.FieldName == "FileNodeNew6").Select(p => p.Value).FirstOrDefault();
                                            break;
                                    }

                                }
                                // The computed values are applied only when the config also has a
                                // rule of type "JSZB_QT2_3_New_LH_GK_2024"; otherwise psbz and
                                // psbzNew go unused.
                                if (FileInfo.XElementConfig.Element("RuleList").Elements("Rule").FirstOrDefault(p => p.Attribute("Type")?.Value == "JSZB_QT2_3_New_LH_GK_2024") != null)
                                {
                                    // Only the first PSBZ_Swb_GS item receives the values.
                                    var psbzInfo1 = FileInfo.SwbPrimaryEvaluateInfoList.FirstOrDefault(p => p.FieldCode == "PSBZ_Swb_GS");
                                    if (psbzInfo1 != null)
                                    {
                                        psbzInfo1.PSBZ = psbz;
                                        psbzInfo1.FileNodeNew = psbzNew;
                                    }
                                }
                            }
                        }
                        else if (ruleEle.Attribute("Type")?.Value == "SJ_Yl")
                        {
                            EvaluateInfoManager.LoadTechEvaluateInfo(FileInfo, ruleEle.GetXmlAttributeValue("Name"));

                        }
                        else if (ruleEle.Attribute("Type")?.Value == "SJSWB_Yl" + bidComName)
                        {
                            EvaluateInfoManager.LoadTechSwbEvaluateInfo(FileInfo, ruleEle.GetXmlAttributeValue("Name"));

                        }
                        else if (ruleEle.Attribute("Type")?.Value == "PS_Yl_2_GK" && materialGX == "框架内非会议用餐服务类")
                        {
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(FileInfo, ruleEle.GetXmlAttributeValue("Name"));

                        }
                        else if (ruleEle.Attribute("Type")?.Value == "PSSWB_Yl_2_GK" && materialGX == "框架内非会议用餐服务类3")
                        {
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(FileInfo, ruleEle.GetXmlAttributeValue("Name"));

                        }
                    }
                }

            }

            #region IsCanEdit

            // Both StaticObj collections are shared state. They are emptied first so they reflect
            // only this file's fields.
            StaticObj.DiabledWordFields.Clear();
            StaticObj.SyncCanEditWordFieldDict.Clear();
            // 禁用   填写不用填写
            foreach (var d in FileInfo.ProjectInfoList)
            {
                // Project entries with no matching ValidateInfo, or with no WordFieldName, take no
                // part in the edit state.
                ValidateInfo validateInfo = FileInfo.ValidateList.FirstOrDefault(p => p.FieldName == d.FieldName);
                if (validateInfo == null || string.IsNullOrEmpty(validateInfo.WordFieldName)) continue;
                // A synced field is locked when it already has a value and is not editable after
                // sync. Otherwise it is enabled and its DefaultValue is registered for the Word
                // field.
                if (d.IsSync)
                {
                    if (!string.IsNullOrEmpty(d.Value) && !d.IsCanEditAfterSync)
                    {
                        validateInfo.IsEnabled = "false";
                        StaticObj.DiabledWordFields.Add(validateInfo.WordFieldName);
                    }
                    else
                    {
                        validateInfo.IsEnabled = "true";
                        // Dictionary.Add throws if two project entries map to the same
                        // WordFieldName.
                        StaticObj.SyncCanEditWordFieldDict.Add(validateInfo.WordFieldName, d.DefaultValue);
                    }
                }
                else if (validateInfo.IsHtField && validateInfo.IsEnabled == "false")
                {
                    StaticObj.DiabledWordFields.Add(validateInfo.WordFieldName);
                }
                else if (!string.IsNullOrWhiteSpace(d.DefaultValue) && validateInfo.IsCheckBox != "true"  &&
                          validateInfo.Type != Constants.TipType 
                         && validateInfo.Type != Constants.SpecCharType
                         && validateInfo.Type != Constants.FileNodeType 
                          && validateInfo.WordFieldName != null )
                {
                    StaticObj.SyncCanEditWordFieldDict.Add(validateInfo.WordFieldName, d.DefaultValue);
                }
            }
            // Visibility is set after the edit-state pass, using the same ProjectInfoList.
            ProjectInfoManager.SetProjectInfoVisible(FileInfo, FileInfo.ProjectInfoList);
            // The path is built by plain concatenation, so BaseDir must end with a separator. The
            // save writes the whole config, including any changes made while loading.
            FileInfo.XElementConfig.Save(FileInfo.BaseDir + "FileConfig.xml");
            #endregion
            // Clearing IsValueChange last means values set during this load start out marked as
            // unchanged.
            foreach (var item in FileInfo.ProjectInfoList)
            {
                item.IsValueChange = false;
            }
        }
    }
}
