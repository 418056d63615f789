/*
 * Prepares a loaded bidder file for editing. It marks the file as a supplementary tender, then
 * rebuilds the file's evaluation lists from the technical-scoring nodes of its XML config,
 * choosing nodes by section type. For newer config versions it also fills in deduction-standard
 * texts. Next it rebuilds the shared static sets of disabled and pre-filled word fields from the
 * project info and validation entries. It then adjusts the project name for the 1.1.18 config
 * version, updates visibility, saves the config and clears every item's change flag. The order
 * matters: the lists and static collections are cleared before they are refilled, and the section
 * type is read before any node is handled.
 */
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Common.Logger;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class MainVmBuss_RalvaDex : MainVmBussBase
    {
        /// <summary>
        /// Reads and changes the file's config, project info and validation entries in place, and
        /// replaces the contents of the static word-field collections in StaticObj; it returns
        /// nothing.
        /// </summary>
        private void CheckOtherMustDo(BidderFileInfo file)
        {
            #region 是否补充标

            // Finds the first project info item of any key whose value equals WORD_YES; if there
            // is none, IsSupplementTender keeps its earlier value.
            var item = file.ProjectInfoList.FirstOrDefault(m => m.Value == Constants.WORD_YES);

            if (item != null)
            {
                file.IsSupplementTender = item.Value == Constants.WORD_YES;
            }

            #endregion 是否补充标

            #region 技术评分内容

            // Null when the config has no TechEvaluateRelyOn element; in that case the whole
            // evaluation rebuild is skipped and the four lists keep their old contents.
            var techNode = file.XElementConfig.Element(InitConfig.ConfigNode_TechEvaluateRelyOn)?.Elements(InitConfig.ConfigNode_TechEvaluateItem);
            if (techNode != null)
            {
                // Cleared before the loop so that the lists hold only what this pass loads from
                // the nodes below.
                file.TechArticlesList.Clear();
                file.TechArticlesListSwb.Clear();
                file.PrimaryEvaluateInfoList.Clear();
                file.SwbPrimaryEvaluateInfoList.Clear();

                #region 获取当前标段类型
                // Null when the project info has no section-type key, so no switch case matches
                // and the later string comparisons against section names all fail.
                var bidding_section = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@标段类型").Select(m => m.Value).FirstOrDefault();

                var swb_section = "";
                // Every listed group reads the same scoring-content key, and every other section
                // type leaves swb_section as an empty string.
                switch (bidding_section)
                {
                    case "道路工程":
                    case "市政道路工程":
                    case "桥梁工程":
                        swb_section = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评分内容W").Select(m => m.Value).FirstOrDefault();
                        break;
                    case "水源工程":
                    case "供水工程":
                    case "排水工程":
                        swb_section = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评分内容W").Select(m => m.Value).FirstOrDefault();
                        break;
                    case "园林工程":
                    case "景观工程":
                    case "绿化工程":
                    case "地下管廊工程":
                        swb_section = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评分内容W").Select(m => m.Value).FirstOrDefault();
                        break;
                    case "综合管廊工程":
                    case "管廊工程":
                    case "管网工程":
                        swb_section = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评分内容W").Select(m => m.Value).FirstOrDefault();
                        // Only this group has a fallback: for a "管网工程" section whose
                        // scoring-content value is empty, swb_section becomes "综合管廊工程", so the
                        // subjective SWB branch matches nodes typed Evaluate_Tech + "综合管廊工程".
                        if (string.IsNullOrEmpty(swb_section))
                        {
                            swb_section = "综合管廊工程";
                        }
                        break;
                    default:
                        break;
                }
                #endregion

                // Each node is handled by the first branch whose ConfigType test matches, so the
                // order of the else-if chain decides which loader runs.
                foreach (var node in techNode)
                {

                    // General primary items load for every section type except the two
                    // installation types, which get theirs from the Evaluate_Special branch
                    // instead.
                    if (node.Attribute(FileStructureConfigAttName.ConfigType) != null && node.Attribute(FileStructureConfigAttName.ConfigType).Value == FileStructureConfigAttValue.Evaluate_General && bidding_section != "室内设备管线安装工程" && bidding_section != "机电设备安装工程")//常规
                    {
                        EvaluateInfoManager.LoadPrimaryEvaluateInfo(file, XmlHelper.GetXmlAttributeValue(node, FileStructureConfigAttName.Name));

                        #region 暂列金额部分的评分内容项
                        // The fill-in below runs only when SortIdxCompare returns true for
                        // "1.1.19" against the file's config version; the same check also gates
                        // the "PriwdB" branch.
                        if (FormatHelper.SortIdxCompare("1.1.19", file.UpdateVersionInfo.ConfigUpdateVersion)) //检查是否大于新增评分内容版本
                        {
                            if (file.PrimaryEvaluateInfoList != null && file.PrimaryEvaluateInfoList.Count > 0)
                            {
                                var sg_psbz = "";
                                var je_psbz = "";
                                var sg_psbz2 = "";
                                var je_psbz2 = "";

                                // Reads the same key as bidding_section, so it holds the same
                                // value.
                                var bidding_type = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@标段类型").Select(m => m.Value).FirstOrDefault();
                                // Each group reads two standards over a threshold and two under it
                                // from project info; for other section types all four stay empty
                                // strings, and a missing key gives null.
                                switch (bidding_type)
                                {
                                    case "道路工程":
                                    case "市政道路工程":
                                    case "桥梁工程":
                                        sg_psbz = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-道路-合同估算价大于2000万-施工简易程序包和项目团队配置的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        je_psbz = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-道路-合同估算价大于2000万-招标人、招标人代表、评标委员会成员与投标人存在关联关系的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        sg_psbz2 = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-道路-合同估算价小于2000万-施工简易程序包和项目团队配置的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        je_psbz2 = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-道路-合同估算价小于200万-招标人、招标人代表、评标委员会成员与投标人存在关联关系的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        break;
                                    case "水源工程":
                                    case "供水工程":
                                    case "排水工程":
                                        sg_psbz = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-水源-合同估算价大于8000万-施工简易程序包和项目团队配置的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        je_psbz = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-水源-合同估算价大于8000万-招标人、招标人代表、评标委员会成员与投标人存在关联关系的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        sg_psbz2 = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-水源-合同估算价小于8000万-施工简易程序包和项目团队配置的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        je_psbz2 = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-水源-合同估算价小于200万-招标人、招标人代表、评标委员会成员与投标人存在关联关系的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        break;
                                    case "园林工程":
                                    case "景观工程":
                                    case "绿化工程":
                                        sg_psbz = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-绿化-合同估算价大于500万-施工简易程序包和项目团队配置的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        je_psbz = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-绿化-合同估算价大于500万-招标人、招标人代表、评标委员会成员与投标人存在关联关系的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        sg_psbz2 = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-绿化-合同估算价小于500万-施工简易程序包和项目团队配置的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        je_psbz2 = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-绿化-合同估算价小于200万-招标人、招标人代表、评标委员会成员与投标人存在关联关系的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        break;
                                    case "综合管廊工程":
                                    case "管廊工程":
                                    case "管网工程":
                                        sg_psbz = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-地下管廊-合同估算价大于1500万-施工简易程序包和项目团队配置的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        je_psbz = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-地下管廊-合同估算价大于1500万-招标人、招标人代表、评标委员会成员与投标人存在关联关系的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        sg_psbz2 = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-地下管廊-合同估算价小于1500万-施工简易程序包和项目团队配置的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        je_psbz2 = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-地下管廊-合同估算价小于200万-招标人、招标人代表、评标委员会成员与投标人存在关联关系的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        break;
                                    default:
                                        break;
                                }

                                // The first loaded item with this field code receives the
                                // over-threshold pair: the construction standard in PSBZ and the
                                // related-party standard in FileNodeNew.
                                var sg_info = file.PrimaryEvaluateInfoList.FirstOrDefault(m => m.FieldCode == "施工简易程序包和项目团队配置的扣分标准");
                                if (sg_info != null)
                                {
                                    sg_info.PSBZ = sg_psbz;
                                    sg_info.FileNodeNew = je_psbz;
                                }
                                var je_info = file.PrimaryEvaluateInfoList.FirstOrDefault(m => m.FieldCode == "招标人、招标人代表、评标委员会成员与投标人存在关联关系的扣分标准");
                                if (je_info != null)
                                {
                                    // Takes the tip content of the first row item under this node
                                    // whose ConfigType is Evaluate_Tip; it is null when no such
                                    // row or content exists.
                                    var old_content = node.Elements(FileStructureConfigAttValue.Evaluate_RowItem).Where(m => m.Attribute(FileStructureConfigAttName.ConfigType) != null && m.Attribute(FileStructureConfigAttName.ConfigType).Value == FileStructureConfigAttValue.Evaluate_Tip).Select(m => m.Element(FileStructureConfigAttValue.Evaluate_TipContent)?.Value).FirstOrDefault();
                                    // The tip text acts as the format string: the first four
                                    // arguments become check or uncheck marks according to which
                                    // of four fixed texts sg_psbz2 equals, and the fifth is
                                    // je_psbz2. The tip must have content, because string.Format
                                    // throws on a null format.
                                    je_info.PSBZ = string.Format(old_content,
                                    sg_psbz2 == "评标办法-安装-合同估算价大于500万-施工简易程序包和项目团队配置的扣分标准" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                    sg_psbz2 == "评标办法-安装-合同估算价小于500万-施工简易程序包和项目团队配置的扣分标准" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                    sg_psbz2 == "评标办法-安装-合同估算价小于200万-施工简易程序包和项目团队配置的扣分标准" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                    sg_psbz2 == "评标办法-安装-非以上三种-施工简易程序包和项目团队配置的扣分标准" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK,
                                    je_psbz2);
                                }
                            }
                        }
                        #endregion 暂列金额部分的评分内容项
                    }
                    else if (node.Attribute(FileStructureConfigAttName.ConfigType) != null && node.Attribute(FileStructureConfigAttName.ConfigType).Value == "PriwdB")//常规
                    {
                        // Nodes typed "PriwdB" load into the SWB primary list rather than the
                        // general one.
                        EvaluateInfoManager.LoadPrimarySwbEvaluateInfo(file, XmlHelper.GetXmlAttributeValue(node, FileStructureConfigAttName.Name));
                        #region 格式化评审标准内容
                        if (FormatHelper.SortIdxCompare("1.1.19", file.UpdateVersionInfo.ConfigUpdateVersion))
                        {
                            foreach (var evaluateInfo in file.SwbPrimaryEvaluateInfoList)
                            {
                                // For the two review-standard items only, the content is used as a
                                // format string, with "《" put in for {0} and {1}.
                                if(evaluateInfo.FieldCode == "定性评审-合格与不合格评审标准" || evaluateInfo.FieldCode == "定量评审-静态分值组成与打分标准")
                                {
                                    // Throws a FormatException if the content holds a placeholder
                                    // index above 1 or unbalanced braces.
                                    evaluateInfo.Content = String.Format(evaluateInfo.Content,"《","《");
                                }
                            }
                        }
                        #endregion 格式化评审标准内容
                        #region 暂列金额部分的评分内容项
                        if (FormatHelper.SortIdxCompare("1.1.19", file.UpdateVersionInfo.ConfigUpdateVersion))
                        {
                            if (file.SwbPrimaryEvaluateInfoList != null && file.SwbPrimaryEvaluateInfoList.Count > 0)
                            {
                                var sg_psbz = "";
                                var je_psbz = "";

                                var bidding_type = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@标段类型").Select(m => m.Value).FirstOrDefault();
                                // Same section grouping as the general branch, but only the two
                                // over-threshold standards are read.
                                switch (bidding_type)
                                {
                                    case "道路工程":
                                    case "市政道路工程":
                                    case "桥梁工程":
                                        sg_psbz = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-道路-合同估算价大于2000万-施工简易程序包和项目团队配置的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        je_psbz = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-道路-合同估算价大于2000万-招标人、招标人代表、评标委员会成员与投标人存在关联关系的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        break;
                                    case "水源工程":
                                    case "供水工程":
                                    case "排水工程":
                                        sg_psbz = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-水源-合同估算价大于8000万-施工简易程序包和项目团队配置的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        je_psbz = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-水源-合同估算价大于8000万-招标人、招标人代表、评标委员会成员与投标人存在关联关系的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        break;
                                    case "园林工程":
                                    case "景观工程":
                                    case "绿化工程":
                                        sg_psbz = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-绿化-合同估算价大于500万-施工简易程序包和项目团队配置的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        je_psbz = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-绿化-合同估算价大于500万-招标人、招标人代表、评标委员会成员与投标人存在关联关系的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        break;
                                    case "综合管廊工程":
                                    case "管廊工程":
                                    case "管网工程":
                                        sg_psbz = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-地下管廊-合同估算价大于1500万-施工简易程序包和项目团队配置的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        je_psbz = file.ProjectInfoList.Where(m => m.Key == ProjectNumberInfo.PREFIX_JCXX + "@评标办法-地下管廊-合同估算价大于1500万-招标人、招标人代表、评标委员会成员与投标人存在关联关系的扣分标准").Select(m => m.Value).FirstOrDefault();
                                        break;
                                    default:
                                        break;
                                }

                                // Used only to test that a "PriwdB" tech item exists in the
                                // config; because this branch already runs for such a node, the
                                // test passes here.
                                var configNode = file.XElementConfig.Element(InitConfig.ConfigNode_TechEvaluateRelyOn).Elements(InitConfig.ConfigNode_TechEvaluateItem).FirstOrDefault(m => m.Attribute(FileStructureConfigAttName.ConfigType) != null && m.Attribute(FileStructureConfigAttName.ConfigType).Value == "PriwdB");
                                if (configNode != null)
                                {
                                    // As with the general list, the first SWB item with this field
                                    // code receives the construction standard in PSBZ and the
                                    // related-party standard in FileNodeNew.
                                    var swb_info = file.SwbPrimaryEvaluateInfoList.FirstOrDefault(m => m.FieldCode == "施工简易程序包和项目团队配置的扣分标准");
                                    if (swb_info != null)
                                    {
                                        swb_info.PSBZ = sg_psbz;
                                        swb_info.FileNodeNew = je_psbz;
                                    }
                                }
                            }
                        }

                        #endregion 暂列金额部分的评分内容项
                    }
                    else if (node.Attribute(FileStructureConfigAttName.ConfigType) != null && node.Attribute(FileStructureConfigAttName.ConfigType).Value == FileStructureConfigAttValue.Evaluate_Tech)//主观
                    {
                        EvaluateInfoManager.LoadTechEvaluateInfo(file, XmlHelper.GetXmlAttributeValue(node, FileStructureConfigAttName.Name));
                    }
                    else if (node.Attribute(FileStructureConfigAttName.ConfigType) != null && node.Attribute(FileStructureConfigAttName.ConfigType).Value == FileStructureConfigAttValue.Evaluate_Tech + swb_section)//主观
                    {
                        EvaluateInfoManager.LoadTechSwbEvaluateInfo(file, XmlHelper.GetXmlAttributeValue(node, FileStructureConfigAttName.Name));
                    }
                    else if (node.Attribute(FileStructureConfigAttName.ConfigType) != null && node.Attribute(FileStructureConfigAttName.ConfigType).Value == FileStructureConfigAttValue.Evaluate_Special)
                    {
                        // Special nodes load only for the two installation section types; for any
                        // other section type they are ignored.
                        if (bidding_section == "室内设备管线安装工程" || bidding_section == "机电设备安装工程")
                        {
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(file, XmlHelper.GetXmlAttributeValue(node, FileStructureConfigAttName.Name));
                            continue;
                        }
                    }
                    else if (node.Attribute(FileStructureConfigAttName.ConfigType) != null)
                    {
                        // Type-specific nodes load into the primary list only as these two pairs:
                        // "PriZnB" with "绿化工程" and "PriBllkmB" with "地下管廊工程"; any other ConfigType
                        // is ignored.
                        if ((node.Attribute(FileStructureConfigAttName.ConfigType).Value == "PriZnB" && bidding_section == "绿化工程") ||
                            (node.Attribute(FileStructureConfigAttName.ConfigType).Value == "PriBllkmB" && bidding_section == "地下管廊工程"))
                        {
                            EvaluateInfoManager.LoadPrimaryEvaluateInfo(file, XmlHelper.GetXmlAttributeValue(node, FileStructureConfigAttName.Name));
                        }
                    }
                }
            }
            #endregion 技术评分内容

            #region 清空集合
            // The disabled-field set is static and shared, so it is emptied before the loop below
            // rebuilds it from this file.
            StaticObj.DiabledWordFields.Clear();
            #endregion

            // Emptied for the same reason; it maps a word field name to the default value to be
            // written into it.
            StaticObj.SyncCanEditWordFieldDict.Clear();

            // Each project info item is paired with the first validation entry whose ItemKey
            // equals its Key. Items with no such entry, or whose entry has no word field name, are
            // skipped.
            foreach (var projectInfo in file.ProjectInfoList)
            {
                var validInfo = file.ValidateList.FirstOrDefault(m => m.ItemKey == projectInfo.Key);
                if (validInfo == null)
                {
                    continue;
                }

                if(string.IsNullOrEmpty(validInfo.WordFieldName))
                {
                    continue;
                }

                // A linked item that already has a value and may not be edited after syncing is
                // disabled. Otherwise it is enabled and its default value is recorded for syncing,
                // even when that default is empty.
                if (projectInfo.IsSync)//是否为联动维护项
                {
                    if (!string.IsNullOrEmpty(projectInfo.Value) && !projectInfo.IsCanEditAfterSync)
                    {
                        // IsEnabled is a string flag, so the literals "false" and "true" are
                        // stored rather than booleans.
                        validInfo.IsEnabled = "false";
                        StaticObj.DiabledWordFields.Add(validInfo.WordFieldName);
                    }
                    else
                    {
                        validInfo.IsEnabled = "true";
                        StaticObj.SyncCanEditWordFieldDict.Add(validInfo.WordFieldName, projectInfo.DefaultValue);
                    }
                }
                else
                {
                    // A non-linked item on an HtField entry that is already disabled is only added
                    // to the disabled set; its default value is not recorded.
                    if (validInfo.IsHtField && validInfo.IsEnabled == "false")
                    {
                        StaticObj.DiabledWordFields.Add(validInfo.WordFieldName);
                    }
                    //非复选框，默认值不为空，不是技术部分，不是提示项目，不是特有符号项目,将标段类型这样的非联动项目的value默认值存入
                    else if (!string.IsNullOrWhiteSpace(projectInfo.DefaultValue) && validInfo.IsCheckBox != "true"
                        && validInfo.Type != "Tech" && validInfo.Type != Constants.TipType &&
                        validInfo.Type != Constants.SpecCharType && validInfo.WordFieldName != null)
                    {
                        // Records the default value for filling the word field, as with editable
                        // linked items.
                        StaticObj.SyncCanEditWordFieldDict.Add(validInfo.WordFieldName, projectInfo.DefaultValue);
                    }
                }
            }

            // Argument order is reversed from the 1.1.19 checks, and the third argument is true;
            // when the call returns true, a project name whose value is NOT_SLIP is replaced with
            // PROJECT_BUSINESS.
            if (FormatHelper.SortIdxCompare(file.UpdateVersionInfo.ConfigUpdateVersion, "1.1.18", true))
            {
                var projectNameInfo =
                    file.ProjectInfoList.FirstOrDefault(m => m.FieldCode == ProjectNumberInfo.PROJECT_NAME);
                if (projectNameInfo != null && projectNameInfo.Value == Constants.NOT_SLIP)
                {
                    projectNameInfo.Value = Constants.PROJECT_BUSINESS;
                }
            }
            // Runs after the value changes above so that visibility is worked out from the final
            // values.
            ProjectInfoManager.SetProjectInfoVisible(file, file.ProjectInfoList);
            // Writes the config, which may have changed during loading, to the path formed by
            // joining BaseDir and OpenConfigFile as plain strings.
            file.XElementConfig.Save(file.BaseDir + FilePathHelper.OpenConfigFile);

            // Every item's change flag is cleared last, so the values set during this preparation
            // are not reported as changed.
            foreach (var projectItem in file.ProjectInfoList)
            {
                projectItem.IsValueChange = false;
            }
        }
    }
}
