/*
 * Runs the tender-file and bid-file checks for one project. Each public method first confirms that
 * an expected XML file exists. It then gathers findings from the shared CheckAndGenerateUtil field
 * and table checks, plus its own rules, into a child list. Those findings are copied into the
 * returned list with sequential numbers. When no child entry has CheckResult "不通过", one extra
 * authorization-letter entry is put first and takes number 1. The index counter and the child list
 * are the only state shared between steps, so the gate must run after every child check and before
 * the copy loop.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.DataService.Areas.IxreRa
{
    /// <summary>
    /// Tender-file checks for the IxreRa area. Each public method returns a fresh list and never
    /// returns null.
    /// </summary>
    public class CheckAndVerifyFileService_IxreRa : ICheckAndVerifyFileService
    {
        /// <summary>
        /// Checks the 开标唱标表.xml the check generated for this project. If the file is missing, only two fixed
        /// failure entries are returned and no field, table or attachment checks run.
        /// </summary>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> result = new List<CheckAndVerifyFileInfo>();
            // The path is built by plain concatenation under the application base directory, with
            // ProjectID used as the folder name. The trailing separator lets the file name be
            // appended directly below.
            string baseDir = AppDomain.CurrentDomain.BaseDirectory + $"ProjectFileCache\\{projectInfo.ProjectID}\\";
            string file = $"开标唱标表.xml";
            var index = 1;

            if (System.IO.File.Exists(baseDir + file))
            {
                List<CheckAndVerifyFileInfo> childResult = new List<CheckAndVerifyFileInfo>();
                // Both util calls get childResult by ref and fill it. Field checks run before
                // table checks, so field findings get the lower numbers when copied below.
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref childResult);
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref childResult);

                // The gate runs after both util checks, so it sees all their failures. The
                // attachment findings further down go straight into result and are not counted
                // here.
                if (!childResult.Any(x => x.CheckResult == "不通过"))
                {
                    result.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.单位负责人授权委托书.ToString(), "", (index++).ToString(), "",
                        $"被授权代理人委托书的单位负责人不是广东省水利电子政务平台系统登记注册为企业法定代表人的。"
                       ));
                }

                // Each child entry is rebuilt with the next number. For example, if the gate added
                // entry 1 and there are three child entries, they become 2, 3 and 4; without the
                // gate entry they would be 1, 2 and 3.
                foreach (var itemcr in childResult)
                {
                    result.Add(CheckAndGenerateUtil.GetErrorData(itemcr.CheckContent, itemcr.WordFieldName, (index++).ToString(), itemcr.ErrorInfo, itemcr.CheckResult));
                }
                // A null list skips both name checks. The two checks are independent, so one list
                // can produce both entries, each at most once no matter how many files break the
                // rule.
                if (projectInfo.AttachmentFileInfoList != null)
                {
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        result.Add(CheckAndGenerateUtil.GetErrorData("附件列表", "", "", "文件名不能为空。", "不通过"));
                    }
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        // This entry puts the literal "序号" in the number position instead of an
                        // index value, and it carries no running number.
                        result.Add(CheckAndGenerateUtil.GetErrorData("附件列表", "", "序号", "文件名字数控制在80个汉字（含标点符号）或80个阿拉伯数字或者160个英文字符以内。", "不通过"));
                    }
                }
                // hasAttachment becomes true only when the list is non-null, non-empty and holds
                // at least one file of type AttachmentType.湖北省水利厅.
                var hasAttachment = false;
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.ToList().Exists(x => x.FileType == AttachmentType.湖北省水利厅))
                    {
                        hasAttachment = true;
                    }
                }
                // Only supplementary tenders require this attachment; other tenders skip the check
                // whatever the list holds.
                if (projectInfo.IsSupplementTender && !hasAttachment)
                {
                    result.Add(CheckAndGenerateUtil.GetErrorData("湖北省水利厅令第68号_水利工程建设项目施工招标投标管理办法_湖北省水利厅关于水利工程施工招标投标管理有关问题的通知", "", "", "附件无对应文件。", "不通过"));
                }
            }
            else
            {
                // The numbers 2 and 3 are fixed literals here and are not taken from index.
                result.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.文件编制和制作要求.ToString(), "", 2.ToString(), "Word文件不存在，请执行生成文件。", "不通过"));
                result.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.单位负责人授权委托书.ToString(), "", 3.ToString(), "Word文件不存在，请执行生成文件。", "不通过"));
            }
            return result;
        }

        /// <summary>
        /// Checks 投标文件信息LOG.xml under projectInfo.BaseDir. Unlike the tender check, the attachment results
        /// go into childResult, so they are numbered and do affect the gate at the end.
        /// </summary>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> result = new List<CheckAndVerifyFileInfo>();
            // BaseDir is joined directly to the file name, so it must already end with a path
            // separator for the existence check to find the file.
            string baseDir = projectInfo.BaseDir;
            string file = $"投标文件信息LOG.xml";
            var index = 1;
            if (System.IO.File.Exists(baseDir + file))
            {
                List<CheckAndVerifyFileInfo> childResult = new List<CheckAndVerifyFileInfo>();
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref childResult);
                // Only tables whose Code is WEB000007 get the row rules below.
                var tableInfo = projectInfo.ProjectTableList.Where(t => t.Code == "WEB000007").ToList();
                // HasRows is true only when field 7041 is not hidden and its value is exactly "是".
                var HasRows = projectInfo.ProjectInfoList.Any(t => t.Name == "7041" && !t.IsHide && t.Value == "是");

                foreach (var dbItem in tableInfo)
                {
                    // A missing or empty row list is itself a failure, and continue skips the
                    // joint-bid row rules for that table.
                    if (dbItem.TabRows == null || dbItem.TabRows.Count == 0)
                    {
                        childResult.Add(CheckAndGenerateUtil.GetErrorData($"{dbItem.Bookmark}-{dbItem.Name}", "", "", $"未找到{dbItem.Name}节点。", "不通过"));//不通过
                        continue;
                    }
                    else
                    {
                        foreach (var itemRow in dbItem.TabRows)
                        {
                            foreach (var item in dbItem.TabColumns)
                            {
                                if (itemRow.TabRows.ContainsKey(item.Id))
                                {
                                    var itemTabRow = itemRow.TabRows[item.Id];
                                }
                            }
                        }
                        if (HasRows)//如果是联合体
                        {
                            foreach (var itemRowRepeat in dbItem.TabRows)
                            {
                                // A row is flagged when at least two rows with a non-null value
                                // under this column key match its trimmed value. For example, rows
                                // "A", " A" and "B" each count 2 for the first two, so two
                                // duplicate entries are added, one per matching row. A row whose
                                // own value is null is compared as an empty string.
                                if (itemRowRepeat.TabRows.ContainsKey("8f19c95c4e2f715094d8cd1575439cb69f770639cafe49e294f75e8c")
                                     && dbItem.TabRows.Where(a => a.TabRows.ContainsKey("8f19c95c4e2f715094d8cd1575439cb69f770639cafe49e294f75e8c") && a.TabRows["8f19c95c4e2f715094d8cd1575439cb69f770639cafe49e294f75e8c"].Value != null
                                && (a.TabRows["8f19c95c4e2f715094d8cd1575439cb69f770639cafe49e294f75e8c"].Value ?? "").Trim() == (itemRowRepeat.TabRows["8f19c95c4e2f715094d8cd1575439cb69f770639cafe49e294f75e8c"].Value ?? "").Trim()).Count() > 1
                                    )
                                {
                                    childResult.Add(CheckAndGenerateUtil.
                                GetErrorData($"{dbItem.Bookmark}-{dbItem.Name}", "", "", $"{itemRowRepeat.TabRows["8f19c95c4e2f715094d8cd1575439cb69f770639cafe49e294f75e8c"].Name}重复。", "不通过"));
                                }
                            }
                            // Joint-bid tables with zero rows already left through continue, so
                            // this fires only for a table with exactly one row.
                            if (dbItem.TabRows.Count <= 1)
                            {
                                childResult.Add(CheckAndGenerateUtil.
                                GetErrorData($"{dbItem.Bookmark}-{dbItem.Name}", "", "", "此为联合体项目，请重新设置这两个界面,保证该界面至少填写1行数据。", "不通过"));//不通过
                            }
                        }
                        else
                        {
                            // Non-joint tables may hold at most one row; two or more rows add a
                            // single failure for the table.
                            if (dbItem.TabRows.Count > 1)
                            {
                                childResult.Add(CheckAndGenerateUtil.
                                   GetErrorData($"{dbItem.Bookmark}-{dbItem.Name}", "", "", "此非联合体项目，请重新设置这两个界面,保证该界面至多填写1行数据。", "不通过"));//不通过
                            }

                        }
                    }
                }
                var dbItemMain = projectInfo.ProjectTableList.FirstOrDefault(t => t.Code == "WEB000007");
                // Only the first WEB000007 table is checked here. A failure is added when it has
                // null rows, or when no cell named 是否联合体 has a value that lowercases to "true". A
                // null row list gets this entry as well as the one added in the loop above.
                if (dbItemMain != null && (dbItemMain.TabRows == null || !dbItemMain.TabRows.Any(a => a.TabRows.Any(y => y.Value.Name == "是否联合体" && (y.Value.Value ?? "").ToLower() == "true"))))
                {
                    childResult.Add(CheckAndGenerateUtil.GetErrorData($"{dbItemMain.Name}", dbItemMain.Code, "", "请选择有效的联合体选项。", "不通过"));//不通过
                }
                // The shared table check runs after the local table rules, so its findings are
                // numbered after theirs.
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref childResult);
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        childResult.Add(CheckAndGenerateUtil.GetErrorData("附件列表", "", "", "文件名不能为空。", "不通过"));
                    }
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        childResult.Add(CheckAndGenerateUtil.GetErrorData("附件列表", "", "序号", "文件名字数控制在80个汉字（含标点符号）或80个阿拉伯数字或者160个英文字符以内。", "不通过"));
                    }
                }
                // The gate sees the field, local table, shared table and attachment findings,
                // because all of them were written to childResult above.
                if (!childResult.Any(x => x.CheckResult == "不通过"))
                {
                    result.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.单位负责人授权委托书.ToString(), "", (index++).ToString(), "",
                        $"被授权代理人委托书的单位负责人不是广东省水利电子政务平台系统登记注册为企业法定代表人的。"
                       ));
                }
                foreach (var itemcr in childResult)
                {
                    result.Add(CheckAndGenerateUtil.GetErrorData(itemcr.CheckContent, itemcr.WordFieldName, (index++).ToString(), itemcr.ErrorInfo, itemcr.CheckResult));
                }

            }
            else
            {
                // In this method the missing-file entries take numbers 1 and 2 from index, unlike
                // the fixed 2 and 3 in the tender check.
                result.Add(CheckAndGenerateUtil.GetErrorData("投标文件的“披露和澄清”书", "", (index++).ToString(), "Word文件不存在，请执行生成文件。", "不通过"));
                result.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.单位负责人授权委托书.ToString(), "", (index++).ToString(), "Word文件不存在，请执行生成文件。", "不通过"));

            }
            return result;
        }
    }
}
