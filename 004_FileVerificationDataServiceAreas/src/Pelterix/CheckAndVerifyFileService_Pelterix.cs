/*
 * Checks a bidding project's data and returns the outcome as a list of CheckAndVerifyFileInfo
 * result rows, each with a sequence number. Each of the two methods first tests that a source file
 * exists: document.xml in the project's folder under the application's CheckAndVerify directory,
 * or Bid.dbf under the project's BaseDir. If the file is missing, the method returns two 不通过 rows.
 * Otherwise it collects detail rows in one working list, which it passes by ref to
 * CheckAndGenerateUtil.CheckProjectInfoList and CheckProjectTableList and then extends with its
 * own rules for SE-0008 tables and attachment file names. Every detail row is then copied into the
 * output with a new number, after a 对比详细结果 summary row that is written only when nothing failed.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.DataService.Areas.Pelterix
{
    /// <summary>
    /// 校验和电子签章服务类(工程造价-招标)
    /// </summary>
    public class CheckAndVerifyFileService_Pelterix : IDataService.ICheckAndVerifyFileService
    {
        #region 生成校验和电子签章文件相关
        /// <summary>
        /// 生成校验和电子签章文件 招标
        /// </summary>
        /// <param name="projectInfo">获取的工程量清单信息</param>
        /// <param name="validInfoList">获取的验证信息记录</param>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(
            BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            // Output list, in order: the optional summary row, the numbered detail rows, then any
            // attachment rows.
            List<CheckAndVerifyFileInfo> configFileInfoList = new List<CheckAndVerifyFileInfo>();

            //设置基础目录
            string filepath = AppDomain.CurrentDomain.BaseDirectory + @"CheckAndVerify\" + projectInfo.ProjectID;

            //判断文件是否存在
            string sysXmlPath = @"\document.xml";
            int sum = 1;
            // If document.xml is missing, only two failure rows are returned, numbered "2" and "3"
            // directly; sum is not used on this path.
            if (!System.IO.File.Exists(filepath + sysXmlPath))
            {
                // The first failure row is typed 工程信息 and the second 工程表格, and both say no
                // configuration file was found.
                configFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.工程信息.ToString(), "", 2.ToString(), "未找到配置文件", "不通过"));
                configFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.工程表格.ToString(), "", 3.ToString(), "未找到配置文件", "不通过"));
            }
            else
            {
                //进行工程信息XML校验2
                List<CheckAndVerifyFileInfo> wProjectInfoList = new List<CheckAndVerifyFileInfo>();
                // Both checks append to the same working list by ref, so info rows come before
                // table rows, and both come before the special-case rows added below.
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref wProjectInfoList);
                //进行工程表格XML校验3
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref wProjectInfoList);

                //特殊情况：电子招标文件特殊处理
                if (projectInfo.ProjectInfoList.Any(x => x.WordFieldName == "F-FORM-3-001" && x.Value == "电子招标文件"))
                {
                    // Only the first table whose Code is SE-0008 is examined, and only when
                    // F-FORM-3-001 is 电子招标文件.
                    var prjTab = projectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "SE-0008");
                    if (prjTab != null)
                    {
                        // A table with null or zero rows is reported; a table with at least one
                        // row passes this rule.
                        if (prjTab.TabRows == null || prjTab.TabRows.Count == 0)
                        {
                            // A row already in the list whose WordFieldName is the table Code and
                            // whose CheckContent is the table Name is reused, so the same table is
                            // not reported twice.
                            var err = wProjectInfoList.FirstOrDefault(x => x.WordFieldName == prjTab.Code && x.CheckContent == prjTab.Name);
                            if (err == null)
                            {
                                // TrimEnd removes every trailing 表, so a table named 招标信息表 gives
                                // the message 招标信息不存在！.
                                wProjectInfoList.Add(CheckAndGenerateUtil.GetErrorData(prjTab.Name, "", ""
                                    , prjTab.Name.TrimEnd('表') + "不存在！", "不通过"));
                            }
                            else
                            {
                                // The existing row is forced to fail and its message is
                                // overwritten, whatever result it had before.
                                err.CheckResult = "不通过";
                                err.ErrorInfo = prjTab.Name.TrimEnd('表') + "不存在！";
                            }
                        }
                    }
                }
                //特殊情况：招标人
                if (projectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "reviseID-1-0-2")?.Value == "本期补遗/答疑" == true)
                {
                    // If the 招标人 column is absent, the indexer gets a null key, and a dictionary
                    // indexer throws on a null key. A null TabRows on an SE-0008 table also throws
                    // here. A row is added whenever any row has an empty value.
                    if (projectInfo.ProjectTableList.Where(x => x.Code == "SE-0008").Any(x => x.TabRows.Any(r => string.IsNullOrEmpty(r.TabRows[x.TabColumns.FirstOrDefault(col => col.Name == "招标人")?.Id].Value))))
                    {
                        // At most one 招标人 row is added, however many rows or tables are empty.
                        wProjectInfoList.Add(CheckAndGenerateUtil.GetErrorData("招标人", "", ""
                            , "招标人不存在！", "不通过"));
                    }
                    // Same pattern as the 招标人 check, keyed on the 招标人单位 column; an absent
                    // column counts as an empty value.
                    if (projectInfo.ProjectTableList.Where(x => x.Code == "SE-0008").Any(x => x.TabRows.Any(r =>
                    {
                        var unitId = x.TabColumns.FirstOrDefault(col => col.Name == "招标人单位")?.Id;
                        return unitId == null || !r.TabRows.ContainsKey(unitId) || string.IsNullOrEmpty(r.TabRows[unitId].Value);
                    })))
                    {
                        // As with 招标人, one 招标人单位 row covers all empty cells.
                        wProjectInfoList.Add(CheckAndGenerateUtil.GetErrorData("招标人单位", "", ""
                            , "招标人单位不存在！", "不通过"));
                    }
                }
                // The summary row takes number 1 only when no detail row and no attachment check
                // has failed, so the detail rows start at 1 when there is a failure and at 2 otherwise.
                bool attachmentFailed = projectInfo.AttachmentFileInfoList != null
                    && projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName) || Helper.GetTextLength(x.FileName) > 160);
                if (!attachmentFailed && !wProjectInfoList.Any(x => x.CheckResult == "不通过"))
                {
                    // The summary row uses the 工程表格 type, an empty message and the result text
                    // 对比详细结果 rather than a pass or fail value.
                    configFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.工程表格.ToString(), ""
                        , (sum++).ToString(), "", "对比详细结果"));
                }
                // Each detail row gets the next value of sum in place of any number it carried.
                // For example, three passing rows are numbered 2, 3 and 4 after a summary numbered
                // 1, while rows that include a failure are numbered 1, 2 and 3.
                foreach (var item in wProjectInfoList)
                {
                    configFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName
                    , (sum++).ToString(), item.ErrorInfo, item.CheckResult));
                }

                // Attachment rows are added after numbering, so they take no sequence number. The
                // first has an empty number, the second has 附件文件 in that slot, and both can appear
                // together.
                if (projectInfo.AttachmentFileInfoList != null)
                {
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        configFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("附件文件", "", "", "表格文件名通配符不能为空值！", "不通过"));
                    }
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        configFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("附件文件", "", "附件文件", "表格文件名通配符不能超过80汉字！", "不通过"));
                    }
                }
            }
            // The list is never empty: it holds either the two missing-file rows or the rows built
            // in the else branch.
            return configFileInfoList;
        }
        #endregion

        #region 生成校验和电子签章文件XML相关
        /// <summary>
        /// 生成校验和电子签章文件 招标
        /// </summary>
        /// <param name="projectInfo">获取的工程量清单信息</param>
        /// <param name="validInfoList">获取的验证信息记录</param>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(
            BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            // Same output shape as the first method, but here attachment failures join the
            // numbered detail rows.
            List<CheckAndVerifyFileInfo> configFileInfoList = new List<CheckAndVerifyFileInfo>();
            CheckAndVerifyFileInfo oneConfigFileInfo = new CheckAndVerifyFileInfo();

            //设置基础目录
            string filepath = projectInfo.BaseDir;

            //判断文件是否存在
            string sysXmlPath = @"Bid.dbf";
            // Unlike the first method, sum also numbers the missing-file rows, so they are 1 and 2
            // rather than 2 and 3.
            int sum = 1;
            // BaseDir is joined to Bid.dbf with no separator, so it must already end with one for
            // the path to point inside the directory.
            if (System.IO.File.Exists(filepath + sysXmlPath))
            {
                //进行工程信息XML校验
                oneConfigFileInfo = new CheckAndVerifyFileInfo();
                List<CheckAndVerifyFileInfo> wProjectInfoList = new List<CheckAndVerifyFileInfo>();
                // The info check runs first, so its rows lead the numbering.
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref wProjectInfoList);
                //进行工程表格XML校验3
                oneConfigFileInfo = new CheckAndVerifyFileInfo();
                // Every table whose Code is SE-0008 is checked here, while the 项目编码 rule below
                // looks only at the first.
                var tabList = projectInfo.ProjectTableList.Where(x => x.Code == "SE-0008").ToList();
                // The merged-list mode applies only when a visible info item named
                // ProjectTableIsRepeat holds exactly True.
                var hasRepeat = projectInfo.ProjectInfoList.Any(x => x.Name == "ProjectTableIsRepeat" && !x.IsHide && x.Value == "True");
                foreach (var item in tabList)
                {
                    if (item.TabRows == null || item.TabRows.Count == 0)
                    {
                        // The row label joins Bookmark and Name with an underscore, and the same
                        // label is used by the row-count rules below.
                        wProjectInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "_" + item.Name, "", "", "招标工程量清单中" + item.Name + "信息不存在！", "不通过"));
                    }
                    else
                    {
                        if (hasRepeat)
                        {
                            foreach (var itemRowRepeat in item.TabRows)
                            {
                                // A row fails when more than one row has the same trimmed 序号.
                                // Values 1, "1 " and 2 make the first two fail, which adds two
                                // rows. A row whose own 序号 is null is compared as an empty string,
                                // but rows holding null are not counted.
                                if (itemRowRepeat.TabRows.ContainsKey("序号") && item.TabRows.Where(x => x.TabRows["序号"].Value != null && (x.TabRows["序号"].Value ?? "").Trim() == (itemRowRepeat.TabRows["序号"].Value ?? "").Trim()).Count() > 1)
                                {
                                    wProjectInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "_" + item.Name, "", ""
                                                        , itemRowRepeat.TabRows["序号"].Name + "存在重复" + "", "不通过"));
                                }
                            }
                            // The outer branch has already excluded zero rows, so this fires only
                            // at exactly one row, which is the count the message names.
                            if (item.TabRows.Count <= 1)
                            {
                                wProjectInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "_" + item.Name, "", ""
                                    , "当前清单上传了表格合并数据，但表格内数据只有" + 1.ToString() + "条", "不通过"));
                            }
                        }
                        else
                        {
                            // Without merge mode a table must hold exactly one row; two or more
                            // fail.
                            if (item.TabRows.Count > 1)
                            {
                                wProjectInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "_" + item.Name, "", ""
                                                    , "当前清单非合并清单，但表格内数据超过" + 1.ToString() + "条", "不通过"));
                            }
                        }
                    }
                }
                // Only the first SE-0008 table is checked for 项目编码. The test is that some cell
                // whose column name is 项目编码 has the value "true", case-insensitive. Null TabRows
                // counts as no match.
                var projectTableInZZA = projectInfo.ProjectTableList.FirstOrDefault(x => x.Code == "SE-0008");
                if (projectTableInZZA != null)
                {
                    if (projectTableInZZA.TabRows == null || !projectTableInZZA.TabRows.Any(x =>
                    x.TabRows.Any(y => y.Value.Name == "项目编码" && (y.Value.Value ?? "").ToLower() == "true")
                    ))
                    {
                        // Unlike the rows above, this one carries the table Code as its field
                        // name.
                        wProjectInfoList.Add(CheckAndGenerateUtil.GetErrorData(projectTableInZZA.Name, projectTableInZZA.Code, ""
                        , "招标工程量清单项目编码不存在！", "不通过"));
                    }
                }

                // The table check runs after the SE-0008 rules, so its rows are numbered after
                // theirs.
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref wProjectInfoList);
                List<ProjectNumberInfo> projUniqueList = new List<ProjectNumberInfo>();
                if (projectInfo.ProjectTableList != null)
                {
                    foreach (var table in projectInfo.ProjectTableList.Where(x => x.Bookmark == "SE-0008"))
                    {
                        if (table.TabRows != null)
                        {
                            foreach (var row in table.TabRows)
                            {
                                if (row.TabRows != null)
                                {
                                    foreach (var item in row.TabRows)
                                    {
                                        if (item.Value != null)
                                        {
                                            if ("单位工程码" == item.Key
                                                || "单项工程码" == item.Key
                                                || "工程编码" == item.Key
                                                || "项目编码" == item.Key)
                                            {
                                                ProjectNumberInfo col = new ProjectNumberInfo();
                                                col.Name = table.Name + "行" + item.Value.Name + "列【" + item.Value.Value + "】";
                                                col.Value = item.Value.Value;
                                                projUniqueList.Add(col);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // An empty attachment list skips both rules, just like a null one.
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        wProjectInfoList.Add(CheckAndGenerateUtil.GetErrorData("附件文件", "", "", "表格文件名通配符不能为空值！", "不通过"));
                    }
                    // The same limit of 160 from Helper.GetTextLength is applied as in the first
                    // method, with the same message.
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        wProjectInfoList.Add(CheckAndGenerateUtil.GetErrorData("附件文件", "", "附件文件", "表格文件名通配符不能超过80汉字！", "不通过"));
                    }
                }
                // Attachment rows are already in the working list, so a bad file name also
                // suppresses the summary row here.
                if (!wProjectInfoList.Any(x => x.CheckResult == "不通过"))
                {
                    configFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.工程表格.ToString(), ""
                        , (sum++).ToString(), "", "对比详细结果"));
                }
                foreach (var item in wProjectInfoList)
                {
                    // Numbering works as in the first method: the rows start at 2 when the summary
                    // row was written and at 1 otherwise.
                    configFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName
                    , (sum++).ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                // The first row is labelled with the literal 工程信息, and the second uses the 工程表格
                // type name.
                configFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("工程信息", ""
                   , (sum++).ToString(), "未找到配置文件", "不通过"));
                configFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.工程表格.ToString(), ""
                   , (sum++).ToString(), "未找到配置文件", "不通过"));
            }

            // When Bid.dbf exists and every check passes, the result can be just the single
            // summary row.
            return configFileInfoList;
        }
        #endregion
    }
}
