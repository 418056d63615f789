/*
 * Builds the list of check-result rows shown for a bidder's electronic bid file. Each public
 * method first looks for a saved file under the project folder; if it is absent, it returns two
 * failure rows asking the user to save first. When the file exists, GetCheckAndVerifyFileInfoList
 * runs the shared CheckAndGenerateUtil field and table checks plus attachment rules.
 * GetCheckAndVerifyFileInfoListBid instead delegates to AddCheckAndVerifyInfo, which adds
 * bidder-table row-count and duplicate-name checks, a required-bidder flag check and a credit-code
 * consistency check. Findings go into an intermediate list and are copied, renumbered, into the
 * result, after a "通过" summary row that is added only when none of them failed.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.EnvironmentUtil;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;

namespace FileVerification.DataService.Areas.RalvaDexNormalZgys
{
    /// <summary>
    /// 核对检查服务类-投标人版-电子标—--标准投标文件
    /// </summary>
    public class CheckAndVerifyFileService_RalvaDexNormalZgys : ICheckAndVerifyFileService
    {
        /// <summary>
        /// 核对检查数据接口-生成文件-投标人版-电子标
        /// </summary>
        /// <param name="projectInfo">项目信息</param>
        /// <param name="validInfoList">已验证信息列表</param>
        /// <param name="pdfPath">pdf路径</param>
        /// <returns>返回检查结果列表</returns>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            //返回结果列表
            List<CheckAndVerifyFileInfo> returnList = new List<CheckAndVerifyFileInfo>();
            // The folder is the application base directory plus "Temp/", the project ID and a
            // trailing slash, so the file name below can be appended directly.
            string projectBasePath = AppDomain.CurrentDomain.BaseDirectory + @"Temp/" + projectInfo.ProjectID + @"/";
            string settingFilePath = "施工招标文件.docx";
            int index = 1;
            // The presence of the document the check generated stands for "data has been saved"; without it no field
            // checks run.
            if (File.Exists(projectBasePath + settingFilePath))
            {
                //核对结果检查结果
                List<CheckAndVerifyFileInfo> checkAndVerifyItemFileList = new List<CheckAndVerifyFileInfo>();
                // Both utility calls append their findings to the same intermediate list, so the
                // summary test further down covers field and table checks alike.
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref checkAndVerifyItemFileList);
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref checkAndVerifyItemFileList);
                // 附件的文件名做判断
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    // Null, empty or whitespace-only file names all count as blank; one such
                    // attachment is enough to add a single failure row, however many blanks there
                    // are.
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        checkAndVerifyItemFileList.Add(CheckAndGenerateUtil.GetErrorData("附件的文件名", "", "", "不能为空", "不通过"));
                    }
                    // Length is measured by Helper.GetTextLength, and any attachment over 160 adds
                    // one failure row for the whole list.
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        checkAndVerifyItemFileList.Add(CheckAndGenerateUtil.GetErrorData("附件的文件名", "", "超出最大长度限制", "不能为空", "不通过"));
                    }
                }

                // 增加补遗文件判断
                var flag = false;
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    // The flag is set when at least one attachment is typed as 补遗文件; with no
                    // attachments it stays false.
                    if (projectInfo.AttachmentFileInfoList.ToList().Exists((x) =>
                    {
                        return x.FileType == AttachmentType.补遗文件;
                    }))
                    {
                        flag = true;
                    }
                }
                // A supplement tender with no 补遗文件 attachment adds its failure directly to the
                // result list, not the intermediate one, so it does not stop the "通过" summary row
                // below and is not renumbered.
                if (projectInfo.IsSupplementTender && !flag)
                {
                    returnList.Add(CheckAndGenerateUtil.GetErrorData("补遗作废文件", "", "", "附件中投标文件类型未选择【补遗文件】", "不通过"));
                }
                if (!checkAndVerifyItemFileList.Any(x => x.CheckResult == "不通过"))
                {
                    // The summary row's Idx is the numeric value of the enum member, not the
                    // running index used for the item rows.
                    returnList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.信息中标记信息识别码完整性检查.ToString(), "", ((int)CheckAndVerifyFileType.信息中标记信息识别码完整性检查).ToString(), "", "通过"));
                }
                foreach (var item in checkAndVerifyItemFileList)
                {
                    // Item rows are renumbered 1, 2, 3… in the order the checks produced them,
                    // replacing whatever Idx they carried.
                    returnList.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (index++).ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                // Without a saved file both check categories are reported as failed, each with its
                // enum value as Idx.
                returnList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.基本信息填写检查.ToString(), "", ((int)CheckAndVerifyFileType.基本信息填写检查).ToString(), "请先保存数据", "不通过"));
                returnList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.信息中标记信息识别码完整性检查.ToString(), "", ((int)CheckAndVerifyFileType.信息中标记信息识别码完整性检查).ToString(), "请先保存数据", "不通过"));
            }
            return returnList;
        }

        /// <summary>
        /// 核对检查数据接口-生成文件-投标人版-电子标
        /// </summary>
        /// <param name="projectInfo">项目信息</param>
        /// <param name="validInfoList">已验证信息列表</param>
        /// <param name="pdfPath">pdf路径</param>
        /// <returns>返回检查结果列表</returns>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            //返回结果列表
            List<CheckAndVerifyFileInfo> returnList = new List<CheckAndVerifyFileInfo>();
            //项目基础路径
            string projectBasePath = projectInfo.BaseDir;
            //设置文件路径
            string settingFilePath = "BidderFile.xml";
            // Unlike the first method, this path numbers the summary row and the item rows from
            // the same counter, so a passing summary row takes 1 and the items follow from 2.
            int index = 1;
            // BaseDir is concatenated without a separator, so it must already end with one for
            // BidderFile.xml to be found.
            if (File.Exists(projectBasePath + settingFilePath))
            {
                //核对结果检查结果
                List<CheckAndVerifyFileInfo> checkAndVerifyItemFileList = new List<CheckAndVerifyFileInfo>();
                // AddCheckAndVerifyInfo fills the list and returns true only when none of its rows
                // failed, which is the sole condition for the summary row.
                if(AddCheckAndVerifyInfo(projectBasePath, projectInfo, validInfoList, ref checkAndVerifyItemFileList))
                {
                    returnList.Add(GetErrorData(CheckAndVerifyFileType.信息中标记信息识别码完整性检查.ToString(), "", (index++).ToString(), "", "通过"));
                }
                foreach (var item in checkAndVerifyItemFileList)
                {
                    returnList.Add(GetErrorData(item.CheckContent, item.WordFieldName, (index++).ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                // Both rows take consecutive indices 1 and 2, so the sort-file row below, if
                // added, gets 3.
                returnList.Add(GetErrorData("基本信息填写检查", "", (index++).ToString(), "请先保存数据", "不通过"));
                returnList.Add(GetErrorData(CheckAndVerifyFileType.信息中标记信息识别码完整性检查.ToString(), "", (index++).ToString(), "请先保存数据", "不通过"));
            }
            // Only the 河南标书 template requires the generated sort PDF, and the check runs whether
            // or not the saved file existed.
            if (projectInfo.TemplateFileType == FileVerification.Common.TemplateFileType.河南标书)
            {
                // pdfPath is expected without a trailing separator; with the default empty string
                // the path checked is just "\\2_排序文件.pdf".
                if (!File.Exists(pdfPath + "\\2_排序文件.pdf"))
                {
                    returnList.Add(GetErrorData("排序文件", "", (index++).ToString(), "请生成排序文件", "不通过"));
                }
            }
            return returnList;
        }

        /// <summary>
        /// 获取返回错误数据
        /// </summary>
        /// <param name="checkContent">核对内容</param>
        /// <param name="wordFieldName">字段名称</param>
        /// <param name="Idx">序号</param>
        /// <param name="errorInfo">错误信息</param>
        /// <param name="checkResult">核对结果</param>
        /// <returns>返回检查结果</returns>
        private CheckAndVerifyFileInfo GetErrorData(string checkContent, string wordFieldName, string Idx = "", string errorInfo = "不能为空", string checkResult = "不通过") {
            // Idx defaults to empty, errorInfo to "不能为空" and checkResult to "不通过", so callers pass
            // only what differs.
            CheckAndVerifyFileInfo returnRs = new CheckAndVerifyFileInfo
            {
                Idx = Idx,
                CheckContent = checkContent,
                CheckResult = checkResult,
                ErrorInfo = errorInfo,
                WordFieldName = wordFieldName
            };
            // The location link stays visible only for a failed row that names a field: a "通过"
            // row, or a "不通过" row with an empty field name, is hidden.
            if (!checkResult.Equals("不通过") || string.IsNullOrEmpty(wordFieldName))
            {
                returnRs.IsVisibilityLocation = Visibility.Hidden;
            }
            return returnRs;
        }
        /// <summary>
        /// 新增typeCode=2的验证数据
        /// </summary>
        /// <param name="projectBasePath">文件路径</param>
        /// <param name="projectInfo">文件信息</param>
        /// <param name="validInfoList">验证的数据</param>
        /// <param name="returnList">检查结果列表</param>
        private bool AddCheckAndVerifyInfo(string projectBasePath, BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ref List<CheckAndVerifyFileInfo> returnList)
        {
            // The list passed in is replaced, so anything the caller had put in it is discarded
            // and the caller sees only this method's findings.
            returnList = new List<CheckAndVerifyFileInfo>();
            CheckAndGenerateUtil.CheckProjectInfoList(
                projectInfo.ProjectInfoList, validInfoList, ref returnList);
            
            // Only tables whose Code is "2" are subject to the row-count and duplicate rules
            // below.
            List<ProjectTable> itemCheckZpControl =
                projectInfo.ProjectTableList.Where(x => x.Code == "2").ToList();

            #region 唯一性查重 唯一性查重  投标人名称,个数1,重复 

            // Step1 判断是否是总包标
            bool isContractor = projectInfo.ProjectInfoList.Any(o => o.Name == "项目名称" && !o.IsHide && o.Value == "总包");
            // For a contractor project a table needs at least two rows and distinct bidder names;
            // otherwise it may hold exactly one row, and an empty table fails in either case.
            foreach (var item in itemCheckZpControl)
            {
                if (item.TabRows == null||item.TabRows.Count==0)
                {
                    returnList.Add(GetErrorData(item.Bookmark + "." + item.Name, "", "", "【" + item.Name + "】列表不能为空", "不通过"));
                }
                else if (isContractor)
                {
                    //如果是总包标，检测投标人名称 重复
                    var checkDwmcId = "1";

                    // Each row is compared with every row in the table, itself included, so a
                    // count above 1 means its name appears again.
                    foreach (var itemRowRepeat in item.TabRows)
                    {
                        // Values in column "1" are trimmed before comparison: rows holding "A" and
                        // " A " each count 2, so each of them adds its own failure row.
                        var tipersons = itemRowRepeat.TabRows.ContainsKey(checkDwmcId)
                            ? item.TabRows.Where(a =>
                                a.TabRows[checkDwmcId].Value != null && (a.TabRows[checkDwmcId].Value ?? "").Trim() == (itemRowRepeat.TabRows[checkDwmcId].Value ?? "").Trim())
                                .Count()
                            : 0;
                        if (itemRowRepeat.TabRows.ContainsKey(checkDwmcId) && tipersons > 1)
                        {
                            returnList.Add(GetErrorData(item.Bookmark + "." + item.Name, "", "",
                                itemRowRepeat.TabRows[checkDwmcId].Name + "不能重复", "不通过"));
                        }
                    }

                    // Empty tables were caught above, so this fires only when the contractor table
                    // has exactly one row.
                    if (item.TabRows.Count <= 1)
                    {
                        returnList.Add(GetErrorData(item.Bookmark + "." + item.Name, "", "",
                            "投标人名称必填且数目不少于" + 1.ToString() + "个", "不通过"));
                    }
                }
                else if (item.TabRows.Count > 1)
                {
                    returnList.Add(GetErrorData(item.Bookmark + "." + item.Name, "", "",
                        "不能重复且数目不少于" + 1.ToString() + "个", "不通过"));
                }
            }
            #endregion 多个投标人唯一性查重

            #region 判断是否包含投标人名称
            // 获取值列表

            string[] bidderNames = new string[] { "投标人名称","投标单位名称" ,"投标人","投标单位名称" };
            // The first table whose Name is one of the listed bidder names is used; later matching
            // tables are not checked.
            var itemBidCode = projectInfo.ProjectTableList.FirstOrDefault(x => bidderNames.Contains(x.Name));
            if (null != itemBidCode)
            {
                // The bidder is considered present when some row has a cell named "IsShow" whose
                // value, ignoring case, is "true"; the table Code is passed as the field name, so
                // a non-empty Code keeps the location link visible.
                if (!itemBidCode.TabRows.Any(x => x.TabRows.Any(y => y.Value.Name == "IsShow" && (y.Value.Value ?? "").ToLower() == "true")))
                {
                    returnList.Add(GetErrorData(itemBidCode.Name, itemBidCode.Code, "", "投标人必填", "不通过"));
                }
            }
            #endregion

            //判断必填
            CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref returnList);

            //增加检查：
            //1、检查校核码与统一社会信用代码，若不一致导出报错；
            List<string> checkOrgNames = new List<string>() { "1", "投标人名称", "投标人名称简称", "校核码", "统一社会信用代码"};
            // Collects, from every row of the "BidInforSet" tables, each cell whose key is in
            // checkOrgNames, for the consistency checks below.
            List<ProjectNumberInfo> jgdmList = new List<ProjectNumberInfo>();
            if (projectInfo.ProjectTableList != null)
            {
                foreach (var table in projectInfo.ProjectTableList)
                {
                    if (table.Bookmark == "BidInforSet" && table.TabRows != null)  //投标人信息 
                    {
                        foreach (var row in table.TabRows)
                        {
                            if (row.TabRows != null)
                            {
                                foreach (KeyValuePair<string, ProjectSpecializedInfo> kvp in row.TabRows)
                                {
                                    if (checkOrgNames.Contains(kvp.Key) && kvp.Value != null)
                                    {
                                        ProjectNumberInfo pni = new ProjectNumberInfo();
                                        // The name joins table name, field name and value, for
                                        // example table T, field 校核码 and value v give "T.校核码//v.",
                                        // so the later Contains filters match on any of the three
                                        // parts.
                                        pni.Name = table.Name + "." + kvp.Value.Name + "//" + kvp.Value.Value + ".";
                                        pni.Value = kvp.Value.Value;
                                        jgdmList.Add(pni);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // CheckJgdmzAndXydmForSjx returns an empty string for any input, so the combined tips
            // come from CheckCodeConsistency alone.
            string jgdmTips = CheckJgdmzAndXydmForSjx(jgdmList);
            string jgdmRpt = CheckCodeConsistency(jgdmList);
            jgdmTips = jgdmTips + jgdmRpt;

            // All mismatches go into a single failure row under "投标人信息", whose error text is the
            // semicolon-joined list of entry names.
            if (!string.IsNullOrEmpty(jgdmTips))
            {
                returnList.Add(GetErrorData("投标人信息", "", "", jgdmTips, "不通过"));
            }
            // These attachment rules repeat the ones in GetCheckAndVerifyFileInfoList, so the Bid
            // path applies them too.
            if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
            {
                if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                {
                    returnList.Add(GetErrorData("附件的文件名", "", "", "不能为空", "不通过"));
                }
                if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                {
                    returnList.Add(CheckAndGenerateUtil.GetErrorData("附件的文件名", "", "超出最大长度限制", "不能为空", "不通过"));
                }
            }
            // The result counts every failure added above, including those from the two
            // CheckAndGenerateUtil calls.
            return !returnList.Any(x => x.CheckResult == "不通过");
        }

        /// <summary>
        /// 检查组织机构代码及统一社会信用代码，若不一致导出报错
        /// </summary>
        public string CheckJgdmzAndXydmForSjx(List<ProjectNumberInfo> jgdmList) {
            // Returns an empty string whatever list it receives.
            return "";
        }

        /// <summary>
        /// 检查校核码及基本信息是否与统一社会信用代码一致，返回不一致的项
        /// </summary>
        /// <param name="numberInfoList">投标人信息列表</param>
        /// <returns>不一致项的提示</returns>
        private string CheckCodeConsistency(List<ProjectNumberInfo> numberInfoList)
        {
            // Each of the three passes below checks one category of entries against the
            // credit-code entries and appends the names of those that do not match, each followed
            // by "；".
            string tips = "";
            bool checkCodeMatched = false;
            bool bidderInfoMatched = false;
            bool principalInfoMatched = false;
            // Any entry whose name contains "统一社会信用代码" is taken as a credit code source.
            List<ProjectNumberInfo> creditCodeList = numberInfoList.Where(a => a.Name.Contains("统一社会信用代码") || a.Name.Contains("投标人统一社会信用代码")).ToList();
            // Categories are picked by substring of the composed name, so one entry can fall into
            // several lists, including the credit-code list itself.
            List<ProjectNumberInfo> checkCodeList = numberInfoList.Where(a => a.Name.Contains("校核码")).ToList();
            List<ProjectNumberInfo> bidderInfoList = numberInfoList.Where(a => a.Name.Contains("投标人基本信息")).ToList();
            List<ProjectNumberInfo> principalInfoList = numberInfoList.Where(a => a.Name.Contains("主体负责人基本信息")).ToList();
            if (checkCodeList != null && checkCodeList.Count > 0)
            {
                // A check code passes if any credit-code entry has exactly the same Value; with no
                // credit-code entries, every check code is reported.
                foreach (var checkCode in checkCodeList)
                {
                    checkCodeMatched = false;
                    foreach (var creditCode in creditCodeList)
                    {
                        if (creditCode.Value == checkCode.Value)
                        {
                            checkCodeMatched = true;
                            break;
                        }
                    }
                    if (!checkCodeMatched)
                    {
                        tips = tips + checkCode.Name + "；";
                    }
                }
            }
            if (bidderInfoList != null && bidderInfoList.Count > 0)
            {
                // Same exact-value match as for check codes, applied to entries whose name
                // contains 投标人基本信息.
                foreach (var bidderInfo in bidderInfoList)
                {
                    bidderInfoMatched = false;
                    foreach (var creditCode in creditCodeList)
                    {
                        if (creditCode.Value == bidderInfo.Value)
                        {
                            bidderInfoMatched = true;
                            break;
                        }
                    }

                    if (!bidderInfoMatched)
                    {
                        tips = tips + bidderInfo.Name + "；";
                    }
                }
            }
            if (principalInfoList != null && principalInfoList.Count > 0)
            {
                // Same rule for entries whose name contains 主体负责人基本信息; an empty result string
                // means every checked entry matched.
                foreach (var principalInfo in principalInfoList)
                {
                    principalInfoMatched = false;
                    foreach (var creditCode in creditCodeList)
                    {
                        if (creditCode.Value == principalInfo.Value)
                        {
                            principalInfoMatched = true;
                            break;
                        }
                    }

                    if (!principalInfoMatched)
                    {
                        tips = tips + principalInfo.Name + "；";
                    }
                }
            }
            // The tips are returned in category order: check codes first, then bidder info, then
            // principal info.
            return tips;
        }
    }
}
