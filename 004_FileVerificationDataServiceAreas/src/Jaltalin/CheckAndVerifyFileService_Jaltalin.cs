/*
 * Checks a bidder's file data and returns result rows for display, each a CheckAndVerifyFileInfo
 * whose CheckResult is "未通过" on failure. GetCheckAndVerifyFileInfoList needs tenderbiz.xml in the
 * project's tender folder; GetCheckAndVerifyFileInfoListBid needs Main.ebid in BaseDir and, for
 * Destination templates, a generated PDF. Both collect failures from CheckAndGenerateUtil and
 * local rules into a working list through a ref parameter. A "全部通过" row is added only when no row
 * failed, and the collected rows are then appended with fresh sequence numbers. The class keeps no
 * fields, so every call starts from an empty list.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace FileVerification.DataService.Areas.Jaltalin
{
    /// <summary>
    /// Stateless implementation of ICheckAndVerifyFileService; each call builds and returns a new
    /// result list.
    /// </summary>
    public class CheckAndVerifyFileService_Jaltalin : ICheckAndVerifyFileService
    {
        /// <summary>
        /// 2.6施工
        /// </summary>
        /// <param name="projectInfo">项目投标信息</param>
        /// <param name="validInfoList">检查参数列表</param>
        /// <param name="pdfPath">检验pdf路径</param>
        /// <returns>文件检查结果</returns>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {

            // Rows added straight to this list (missing-file, supplement and summary rows) come
            // before the renumbered rows from projectStrList.
            List<CheckAndVerifyFileInfo> returnCheckAndVerifyFileInfoList = new List<CheckAndVerifyFileInfo>();

            // The target path is the application base directory plus "Tenders/", the ProjectID and
            // "/", so a ProjectID of "P1" looks for Tenders/P1/tenderbiz.xml.
            var DBPath = AppDomain.CurrentDomain.BaseDirectory + "Tenders/" + projectInfo.ProjectID + "/";
            var TargetPath = "tenderbiz.xml";

            // Sequence counter for the rows copied from projectStrList at the end, so they are
            // numbered 1, 2, 3 and so on.
            int i = 1;
            //检验目标文件是否存在
            if (File.Exists(DBPath + TargetPath))
            {
                // Working list that the util checks and the attachment checks fill; its rows are
                // copied and renumbered into the returned list.
                var projectStrList = new List<CheckAndVerifyFileInfo>();
                // Passed by ref so the util appends its findings to the same list the later checks
                // use.
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref projectStrList);

                //施工项目表格核验
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref projectStrList);
               
                //证明材料文件判断
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    //文件名与类型不匹配：文件名为空(dqdd)
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        // Added once however many attachments have a blank name, because Any stops
                        // at the first match.
                        projectStrList.Add(CheckAndGenerateUtil.GetErrorData("证明材料文件名与类型不匹配", "", "", "证明材料文件名不能为空", "未通过"));
                    }
                    //文件名字过长
                    if (projectInfo.AttachmentFileInfoList.Any(x => FileVerification.Common.Helper.GetTextLength(x.FileName) > 160))
                    {
                        // Checked on every attachment, including ones with blank names, so one
                        // attachment can trigger both rows.
                        projectStrList.Add(CheckAndGenerateUtil.GetErrorData("证明材料文件名与类型不匹配", "", "证明材料文件名过长，应不大于150个字符", "证明材料文件名不能为空", "未通过"));
                    }
                }

                // Becomes true only if at least one attachment has the type 其他附件; with no
                // attachments it stays false.
                bool testResult = false;
                //证明材料是否包含了其他文件
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.ToList().Exists(x => x.FileType == AttachmentType.其他附件))
                        testResult = true;
                }
                // A supplementary tender with no 其他附件 attachment fails; non-supplementary tenders
                // skip this rule entirely.
                if (projectInfo.IsSupplementTender && !testResult)
                {
                    // This row goes straight into the returned list without a sequence number, so
                    // it comes before the summary row and the numbered rows.
                    returnCheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("当前项目为增补性质的项目，必须有一个证明材料是整个交易过程的相关资料（如招标文件、招标补充说明文件、其他投标人的有效证明文件等）证明此项目是招标人因施工内容变更而新增的项目。", "", "", "当前项目为增补性质的项目，必须有一个证明材料是整个交易过程的相关资料（如招标文件、招标补充说明文件、其他投标人的有效证明文件等）证明此项目是招标人因施工内容变更而新增的项目。", "未通过"));
                }

                //返回检查结果：判断返回结果，为空，则为通过的结果
                if (!projectStrList.Any(x => x.CheckResult == "未通过") && !returnCheckAndVerifyFileInfoList.Any(x => x.CheckResult == "未通过"))
                {
                    // Failures in projectStrList and the supplement row already in the returned
                    // list are both counted here, so the overall pass row is added only when
                    // neither failed.
                    returnCheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.EndVerifyByFile.ToString(), "", CheckAndVerifyFileType.EndVerifyByFile.ToString(), "", "全部通过"));
                }

                //出错时的排序
                foreach (var item in projectStrList)
                {
                    // The stored row is rebuilt with Idx set to the running counter, so whatever
                    // Idx the util assigned is replaced; content, field name, message and result
                    // are kept.
                    returnCheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, i++.ToString(), item.ErrorInfo, item.CheckResult));
                }
           
            }
            else
            {
                // With no target file no checks run; the result is exactly two failure rows, the
                // missing-file row and a failing end row.
                returnCheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.ErrorByTargetFile.ToString(), "", CheckAndVerifyFileType.ErrorByTargetFile.ToString(), "目标文件未生成", "未通过"));
                returnCheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.EndVerifyByFile.ToString(), "", CheckAndVerifyFileType.EndVerifyByFile.ToString(), "目标文件未生成", "未通过"));


            }

            return returnCheckAndVerifyFileInfoList;
        }

        /// <summary>
        /// 2.3报价
        /// </summary>
        /// <param name="projectInfo">施工项目投标信息</param>
        /// <param name="validInfoList">检查参数项</param>
        /// <param name="pdfPath">检验pdf路径</param>
        /// <returns>返回共检结果</returns>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            // Unlike the method above, rows here are built with the local GetErrorData, which also
            // sets marker visibility.
            List<CheckAndVerifyFileInfo> returnCheckAndVerifyFileInfoList = new List<CheckAndVerifyFileInfo>();

            // BaseDir is joined to the file name without a separator, so it must already end with
            // one for "Main.ebid" to be found inside it.
            var DBPath = projectInfo.BaseDir;
            var TargetPath = "Main.ebid";

            // The counter is shared by every row here, so when the pass row takes "1" the detail
            // rows start at "2".
            int i = 1;
            if (File.Exists(DBPath + TargetPath))
            {
                var projectStrList = new List<CheckAndVerifyFileInfo>();

                //施工项目信息公共检查和施工项目表格信息检查
                if (ProjectInfoAndTable(projectInfo, validInfoList, ref projectStrList))
                {
                    // ProjectInfoAndTable returns true only when its list has no failed row, and
                    // only then is the pass row numbered first.
                    returnCheckAndVerifyFileInfoList.Add(GetErrorData(CheckAndVerifyFileType.EndVerifyByFile.ToString(), "", i++.ToString(), "", "全部通过"));
                }
                // When the check passed, rows left in the list have results other than "未通过"; they
                // are still listed after the pass row.
                foreach (var item in projectStrList)
                {
                    returnCheckAndVerifyFileInfoList.Add(GetErrorData(item.CheckContent, item.WordFieldName, i++.ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                // Both rows use the counter, so a missing Main.ebid gives rows "1" and "2".
                returnCheckAndVerifyFileInfoList.Add(GetErrorData(CheckAndVerifyFileType.ErrorByTargetFile.ToString(), "", i++.ToString(), "目标文件未生成", "未通过"));
                returnCheckAndVerifyFileInfoList.Add(GetErrorData(CheckAndVerifyFileType.EndVerifyByFile.ToString(), "", i++.ToString(), "目标文件未生成", "未通过"));
            }

            // Runs whether or not Main.ebid exists, so a missing target file and a missing PDF can
            // both show, with the PDF row numbered next.
            if (projectInfo.TemplateFileType == TemplateFileType.Destination && !File.Exists(pdfPath + "/generate.pdf"))
            {
                returnCheckAndVerifyFileInfoList.Add(GetErrorData(CheckAndVerifyFileType.ProjectInfoQuotedPriceGenerateByPDFToOfficeFile.ToString(), "", i++.ToString(), "PDF未生成", "未通过"));
            }

            return returnCheckAndVerifyFileInfoList;
        }

        /// <summary>
        /// 生成检查结果
        /// </summary>
        /// <param name="checkContent">检查内容</param>
        /// <param name="wordFieldName">文档字段名</param>
        /// <param name="idx">序号</param>
        /// <param name="errorInfo">错误信息</param>
        /// <param name="checkResult">检查结果</param>
        /// <returns>检查结果</returns>
        private CheckAndVerifyFileInfo GetErrorData(string checkContent, string wordFieldName, string idx = "", string errorInfo = "不能为空", string checkResult = "不通过")
        {
            // Builds one result row from the arguments; all fields are copied as given.
            CheckAndVerifyFileInfo info = new CheckAndVerifyFileInfo() { Idx = idx, CheckContent = checkContent, CheckResult = checkResult, ErrorInfo = errorInfo, WordFieldName = wordFieldName };
            // The location marker stays visible only for a "未通过" row that names a document field;
            // the default checkResult "不通过" is not equal to "未通过", so a call relying on the
            // defaults always gets a hidden marker.
            if (!checkResult.Equals("未通过") || string.IsNullOrEmpty(wordFieldName))
            {
                info.IsVisibilityLocation = Visibility.Hidden;
            }
            return info;
        }

        /// <summary>
        /// 施工项目信息公共检查，施工特征表、统一社会信用代码证明材料及证明材料文件名检查
        ///  检查项中至少有一项为没通过则 判断施工项目信息表的检查 没通过
        /// </summary>
        /// <param name="projectInfo">项目信息</param>
        /// <param name="validInfoList">检查项列表</param>
        /// <param name="returnCheckAndVerifyFileInfoList">返回前端的检查结果列表</param>
        /// <returns>返回检查结果是否全部通过</returns>
        private bool ProjectInfoAndTable(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList,
            ref List<CheckAndVerifyFileInfo> returnCheckAndVerifyFileInfoList)
        {
            //施工项目信息公共检查
            CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref returnCheckAndVerifyFileInfoList);

            // Only tables coded "sgtzb" get the row-count and duplicate-name rules below.
            var list = projectInfo.ProjectTableList.Where(a => a.Code == "sgtzb").ToList();
            // True when a visible project-info item 评标法 has the value 新综合评估法; this chooses the
            // rules applied to each table.
            bool result = projectInfo.ProjectInfoList.Any(x => x.Name == "评标法" && !x.IsHide && x.Value == "新综合评估法");
            foreach (var item in list)
            {
                // An empty or missing table gets one failure row and skips the other rules for
                // that table.
                if (item.TabRows == null || item.TabRows.Count == 0)
                {
                    returnCheckAndVerifyFileInfoList.Add(GetErrorData(item.Bookmark + "：" + item.Name, "", "", "施工特征表" + item.Name + "不能为空", "未通过"));
                    continue;
                }
                if (result)
                {
                    var checkDwmcId = "entrantName";
                    foreach (var itemRowRepeat in item.TabRows)
                    {
                        //增加过滤表格中名称单元格中的空格
                        if (itemRowRepeat.TabRows.ContainsKey(checkDwmcId) && item.TabRows.Where(a => a.TabRows[checkDwmcId].Value != null && a.TabRows[checkDwmcId].Value.Trim() == (itemRowRepeat.TabRows[checkDwmcId].Value??"").Trim()).Count() > 1)
                        {
                            returnCheckAndVerifyFileInfoList.Add(GetErrorData(item.Bookmark + "：" + item.Name, "", "", itemRowRepeat.TabRows[checkDwmcId].Name + "，施工特征表单位重复", "未通过"));
                        }
                    }
                    // Under the 新综合评估法 branch a table with only one row fails.
                    if (item.TabRows.Count <= 1)
                    {
                        returnCheckAndVerifyFileInfoList.Add(GetErrorData(item.Bookmark + "：" + item.Name, "", "", "竞争项目中，业务类型必须为“新建”的信用风险扣分扣为3分，投标单位数量至少有" + 1.ToString() + "家", "未通过"));
                    }
                }
                else
                {
                    // Outside that branch a table with more than one row fails.
                    if (item.TabRows.Count > 1)
                    {
                        returnCheckAndVerifyFileInfoList.Add(GetErrorData(item.Bookmark + "：" + item.Name, "", "", "非竞争项目中，投标单位数量至少有" + 1.ToString() + "家", "未通过"));
                    }
                }
            }
            // Names that pick the table for the 公司名称 check below; only the first table whose Name
            // is in this array is examined.
            string[] bidderNames = { "公司名称", "资格分值", "业务类型", "类型" };
            var item2 = projectInfo.ProjectTableList.FirstOrDefault(x => bidderNames.Contains(x.Name));
            if (item2 != null)
            {
                //施工特征表应至少有一家投标单位
                if (item2.TabRows.Any(x => x.TabRows.Any(y => y.Value.Name == "公司名称" && (y.Value.Value ?? "").ToLower() == "/")))
                {
                    returnCheckAndVerifyFileInfoList.Add(GetErrorData(item2.Name, item2.Code, "", "施工特征表至少要有一家投标单位信息", "未通过"));
                }
            }
            // Runs after the local table checks, so util rows follow them in the list.
            CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref returnCheckAndVerifyFileInfoList);

            // Cell keys whose values are collected from the entrant-info table for the code
            // comparison in CheckTgcn.
            List<string> bidderNames2 = new List<string> { "entrantName", "unifiedCreditCode", "organizationCode", "shareholderCompanyName", "sharesHoldingRatio" }; 
            List<ProjectNumberInfo> codeNumberTable = new List<ProjectNumberInfo>();
            if (projectInfo.ProjectTableList != null)
            {
                foreach (var item in projectInfo.ProjectTableList)
                {
                    if (item.Bookmark == "tjshwszqClBjbgsjx.entrantInfo" && item.TabRows != null)
                    {
                        foreach (var itemRow in item.TabRows)
                        {
                            if (itemRow.TabRows != null)
                            {
                                foreach (var itemRowSell in itemRow.TabRows)
                                {
                                    //统一社会信用代码
                                    if (bidderNames2.Contains(itemRowSell.Key) && itemRowSell.Value != null)
                                    {
                                        ProjectNumberInfo codenumberInfo = new ProjectNumberInfo();
                                        // The label joins the table name, the cell's display name
                                        // and its value. CheckTgcn later sorts entries by words
                                        // within this label, so the cell display name decides
                                        // which group an entry falls into.
                                        codenumberInfo.Name = item.Name + "中" + itemRowSell.Value.Name + "的" + itemRowSell.Value.Value + "的证明材料";
                                        codenumberInfo.Value = itemRowSell.Value.Value;
                                        codeNumberTable.Add(codenumberInfo);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Both checks return either "" or a list of labels each followed by "，"; the two
            // strings are joined so a single row reports them all.
            var error = CheckJgdmzAndXydmForSjx(codeNumberTable);
            error += CheckTgcn(codeNumberTable);
            if (!string.IsNullOrEmpty(error))
            {
                returnCheckAndVerifyFileInfoList.Add(GetErrorData("统一社会信用代码", "", "", error, "未通过"));
            }
            
            //文件名和文件类型
            if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
            {
                //文件名与类型不匹配：文件名为空(dqdd)
                if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                {
                    // Same attachment-name rules as the main check; here they feed the pass flag
                    // returned below.
                    returnCheckAndVerifyFileInfoList.Add(GetErrorData("证明材料文件名与类型不匹配", "", "", "证明材料文件名不能为空", "未通过"));
                }
                /*文件名字过长*/
                if (projectInfo.AttachmentFileInfoList.Any(x => FileVerification.Common.Helper.GetTextLength(x.FileName) > 160))
                {
                    returnCheckAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("证明材料文件名与类型不匹配", "", "证明材料文件名过长，应不大于150个字符", "证明材料文件名不能为空", "未通过"));
                }
            }
            // Any failure in the list, from the util calls or the local rules above, makes the
            // method return false.
            var check = returnCheckAndVerifyFileInfoList.Any(x => x.CheckResult == "未通过");
            return check ? false : true;
        }

        /// <summary>
        /// 施工项目表：统一社会信用代码 和 【统一社会信用代码】+【-】+【组织机构代码】
        /// </summary> 
        /// <param name="jgdmList">成员单位组织机构代码</param>
        /// <returns>判断结果</returns>
        public string CheckJgdmzAndXydmForSjx(List<ProjectNumberInfo> jgdmList)
        {
            var resultStr = "";
            return resultStr;
        }

        /// <summary>
        /// Builds one message from extracted code entries. An entry that is a credit code, a
        /// consortium-member organization code or a shareholder entry must share its Value with
        /// some entry whose label mentions 营业执照, 资质证书 or 业务类型. Each unmatched entry adds its label
        /// plus "，"; the result is "" when all match or none apply.
        /// </summary>
        private string CheckTgcn(List<ProjectNumberInfo> numberInfoList)
        {
            var result = "";
            var creditCodeFound = false;
            var organizationCodeFound = false;
            var shareholderFound = false;
            // Groups are chosen by substrings of the label built in ProjectInfoAndTable, so one
            // entry can fall into more than one group.
            List<ProjectNumberInfo> referenceList = numberInfoList.Where(a => a.Name.Contains("营业执照") || a.Name.Contains("资质证书") || a.Name.Contains("业务类型")).ToList();
            List<ProjectNumberInfo> creditCodeList = numberInfoList.Where(a => a.Name.Contains("统一社会信用代码")).ToList();
            List<ProjectNumberInfo> organizationCodeList = numberInfoList.Where(a => a.Name.Contains("联合体成员组织机构代码")).ToList();
            List<ProjectNumberInfo> shareholderList = numberInfoList.Where(a => a.Name.Contains("股东情况")).ToList();

            //统一社会代码
            if (null != creditCodeList && creditCodeList.Count > 0)
            {
                foreach (var item in creditCodeList)
                {
                    // The flag is reset for each entry so that an earlier match does not carry
                    // over to the next one.
                    creditCodeFound = false;
                    foreach (var rItem in referenceList)
                    {
                        // Exact string equality: a value of "91ABC" matches only a reference value
                        // of "91ABC", with no trimming or case folding.
                        if (rItem.Value == item.Value)
                        {
                            creditCodeFound = true;
                            break;
                        }
                    }

                    if (!creditCodeFound)
                    {
                        result += item.Name + "，";
                    }
                }
            }
            // Organization codes follow the same rule as credit codes, and failures are added to
            // the same message.
            if (null != organizationCodeList && organizationCodeList.Count > 0)
            {
                foreach (var item in organizationCodeList)
                {
                    organizationCodeFound = false;
                    foreach (var rItem in referenceList)
                    {
                        if (rItem.Value == item.Value)
                        {
                            organizationCodeFound = true;
                            break;
                        }
                    }

                    if (!organizationCodeFound)
                    {
                        result += item.Name + "，";
                    }
                }
            }
            // Shareholder entries are checked last, so their labels come at the end of the
            // message.
            if (null != shareholderList && shareholderList.Count > 0)
            {
                foreach (var item in shareholderList)
                {
                    shareholderFound = false;
                    foreach (var rItem in referenceList)
                    {
                        if (rItem.Value == item.Value)
                        {
                            shareholderFound = true;
                            break;
                        }
                    }

                    if (!shareholderFound)
                    {
                        result += item.Name + "，";
                    }
                }
            }

            // Returns the labels of all unmatched entries in the order credit code, organization
            // code, then shareholder, each followed by "，".
            return result;
        }
    }
}
