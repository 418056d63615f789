/*
 * Runs a bidder file through validation checks and returns result rows for display. There are two
 * public entry points. The first is gated by endpricecheck.dat under the project's FileIndex
 * folder. The second is gated by BidBd1.xml in the project's BaseDir and hands most of its checks
 * to CheckAndBelongTo, which in turn uses CheckAndBelongToInfoByMoney for fee matching. Both entry
 * points collect failures in a scratch list, add a "全部通过" summary row first when nothing failed,
 * and then copy each scratch row with a new sequence number.
 */
using System;
using System.Linq;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Runtime.CompilerServices;
using FileVerification.EnvironmentUtil;


namespace FileVerification.DataService.Areas.PelterixZgys
{
    public class CheckAndVerifyFileService_PelterixZgys : ICheckAndVerifyFileService
    {
        /// <summary>
        /// 根据项目编号获取招标信息摸板文件的数据
        /// </summary>
        /// <param name="projectInfo"></param>
        /// <param name="validInfoList"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            // Result list returned to the caller: an optional summary row followed by the
            // renumbered check rows, or two failing rows when the gating file is absent.
            List<CheckAndVerifyFileInfo> cavflist = new List<CheckAndVerifyFileInfo>();
            // The file the check generated (FileIndex\<ProjectID>\endpricecheck.dat) gates the checks.
            var priceLibDpath = AppDomain.CurrentDomain.BaseDirectory + @"FileIndex\" + projectInfo.ProjectID + @"\";
            var tbbZbxxmbfile = "endpricecheck.dat";
            // Sequence counter for check rows; here the summary row takes its index from the enum
            // value, so check rows start at 1.
            var yzSeq = 1;
            if (File.Exists(priceLibDpath + tbbZbxxmbfile))
            {
                var checkCavflist = new List<CheckAndVerifyFileInfo>();
                // Project info checks run before table checks, so their rows come first in the
                // output.
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref checkCavflist);
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref checkCavflist);

                // A null or empty attachment list skips both attachment checks.
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        checkCavflist.Add(CheckAndGenerateUtil.GetErrorData("附件名称及数量？", "", "", "不能为空", "不通过"));
                    }
                    // Any attachment name longer than 160 by Helper.GetTextLength adds one row,
                    // however many names exceed it.
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        checkCavflist.Add(CheckAndGenerateUtil.GetErrorData("附件名称及数量？", "", "", "不能为空", "不通过"));
                    }
                }
                // The null-conditional chain yields null when the list or field is missing, and
                // null never equals "1", so the block is skipped.
                if (projectInfo.ProjectInfoList?.FirstOrDefault(x => x.WordFieldName == "URL_PRO_SEQ_RKM")?.Value == "1")
                {
                    // Fails when a TABLE_PRIVATE_BUDGET table has a column named 工程价 and any row
                    // holds a non-empty value under that column's Id.
                    if (projectInfo.ProjectTableList.Where(x => x.Code == "TABLE_PRIVATE_BUDGET").Any(x => x.TabColumns.Any(col => col.Name == "工程价") && x.TabRows.Any(r => !string.IsNullOrEmpty(r.TabRows[x.TabColumns.FirstOrDefault(col => col.Name == "工程价")?.Id].Value))))
                    {
                        checkCavflist.Add(CheckAndGenerateUtil.GetErrorData("采用工程报价方式时，预算价是否等于零？", "", "", "不通过", "不通过"));
                    }
                    // Same rule as above, applied to TABLE_CONTRACT_PRICE tables.
                    if (projectInfo.ProjectTableList.Where(x => x.Code == "TABLE_CONTRACT_PRICE").Any(x => x.TabColumns.Any(col => col.Name == "工程价") && x.TabRows.Any(r => !string.IsNullOrEmpty(r.TabRows[x.TabColumns.FirstOrDefault(col => col.Name == "工程价")?.Id].Value))))
                    {
                        checkCavflist.Add(CheckAndGenerateUtil.GetErrorData("采用工程报价方式时，风险包干价是否等于零？", "", "", "不通过", "不通过"));
                    }
                }
                // The summary row is added only when no scratch row has the exact result "不通过";
                // rows with any other result do not block it.
                if (!checkCavflist.Any(x => x.CheckResult == "不通过"))
                {
                    cavflist.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.tbbzbxxmbForm.ToString(), "", ((int)CheckAndVerifyFileType.tbbzbxxmbForm).ToString(), "", "全部通过"));
                }
                foreach (var cavf in checkCavflist)
                {
                    // Rows are rebuilt rather than reused so each gets the next sequence number,
                    // 1, 2, 3 and so on.
                    cavflist.Add(CheckAndGenerateUtil.GetErrorData(cavf.CheckContent, cavf.WordFieldName, (yzSeq++).ToString(), cavf.ErrorInfo, cavf.CheckResult));
                }
            }
            else
            {
                // With no gating file, no checks run and the caller receives exactly these two
                // failing rows, indexed by their enum values.
                cavflist.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.tbbzlappForm.ToString(), "", ((int)CheckAndVerifyFileType.tbbzlappForm).ToString(), "摸板文件不存在", "不通过"));
                cavflist.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.tbbzbxxmbForm.ToString(), "", ((int)CheckAndVerifyFileType.tbbzbxxmbForm).ToString(), "摸板文件不存在", "不通过"));
            }
            return cavflist;
        }

        /// <summary>
        /// 根据项目编号获取招标信息摸板文件的数据
        /// </summary>
        /// <param name="projectInfo"></param>
        /// <param name="validInfoList"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            List<CheckAndVerifyFileInfo> cavflist = new List<CheckAndVerifyFileInfo>();
            // BaseDir is joined to the file name by plain concatenation, so it must end with a
            // path separator for the file to be found inside it.
            var priceLibDpath = projectInfo.BaseDir;
            var tbbZbxxmbfile = "BidBd1.xml";
            var yzSeq = 1;
            if (File.Exists(priceLibDpath + tbbZbxxmbfile))
            {
                var checkCavflist = new List<CheckAndVerifyFileInfo>();
                // The scratch list is filled whether this returns true or false; true means none
                // of its rows failed.
                if (CheckAndBelongTo(projectInfo, validInfoList, ref checkCavflist))
                {
                    // Here the summary row consumes sequence 1, so the check rows continue from 2.
                    // When the summary is absent, the first check row is 1.
                    cavflist.Add(GetErrorData(CheckAndVerifyFileType.tbbzbxxmbForm.ToString(), "", (yzSeq++).ToString(), "", "全部通过"));
                }
                foreach (var cavf in checkCavflist)
                {
                    cavflist.Add(GetErrorData(cavf.CheckContent, cavf.WordFieldName, (yzSeq++).ToString(), cavf.ErrorInfo, cavf.CheckResult));
                }
            }
            else
            {
                cavflist.Add(GetErrorData(CheckAndVerifyFileType.tbbForm.ToString(), "", (yzSeq++).ToString(), "摸板文件不存在", "不通过"));
                cavflist.Add(GetErrorData(CheckAndVerifyFileType.tbbzbxxmbForm.ToString(), "", (yzSeq++).ToString(), "摸板文件不存在", "不通过"));
            }

            // Runs whether or not BidBd1.xml exists. A ysdz template with no pdfPath + ".sddsge"
            // file appends one more failing row after everything else.
            if (projectInfo.TemplateFileType == TemplateFileType.ysdz && !File.Exists(pdfPath + ".sddsge"))
            {
                cavflist.Add(GetErrorData(CheckAndVerifyFileType.DZYS_UKEY.ToString(), "", (yzSeq++).ToString(), "等待中标通知书加密后检测!", "不通过"));
            }

            return cavflist;
        }

        /// <summary>
        /// 生成验证数据对象
        /// </summary>
        /// <param name="checkContent">验证内容</param>
        /// <param name="validResult">验证结果</param>
        /// <param name="errInfo">错误信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private CheckAndVerifyFileInfo GetErrorData(string checkContent, string wordFieldName, string seq = "", string errInfo = "不能为空", string validResult = "不通过")
        {
            // Idx holds the sequence passed in by the caller, which may be empty for rows that are
            // renumbered later.
            CheckAndVerifyFileInfo cavf = new CheckAndVerifyFileInfo()
            {
                Idx = seq,
                CheckContent = checkContent,
                CheckResult = validResult,
                ErrorInfo = errInfo,
                WordFieldName = wordFieldName
            };
            // The location control is hidden unless the row failed and names a field. For example,
            // ("x", "", "1", "", "全部通过") is hidden, while ("x", "F1", "2", "err", "不通过") keeps its
            // default visibility.
            if (!validResult.Equals("不通过") || string.IsNullOrEmpty(wordFieldName))
            {
                cavf.IsVisibilityLocation = Visibility.Hidden;
            }
            return cavf;
        }


        /// <summary>
        /// 招标属性关联检查 特殊
        /// </summary>
        /// <param name="projectInfo"></param>
        /// <param name="validInfoList"></param>
        /// <param name="dataList"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckAndBelongTo(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ref List<CheckAndVerifyFileInfo> dataList)
        {
            // Appends to the caller's list. The return value at the end counts these rows too, not
            // just the ones added below.
            CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref dataList);

            List<ProjectTable> projectTables = projectInfo.ProjectTableList.Where(x => x.Code == "TABLE_RESPONSISVE_SCH").ToList();
            // True only when a visible info item named 企业类型 has the value "1". It switches the
            // per-table rule from "at most one row" to "no duplicate names and more than one row".
            var dwlxf = projectInfo.ProjectInfoList.Any(x => x.Name == "企业类型" && !x.IsHide && x.Value == "1");

            if (projectTables != null && projectTables.Count > 0)
            {
                foreach (ProjectTable projectTable in projectTables)
                {
                    // An empty table gets a single "please fill" row and skips the remaining
                    // per-table rules.
                    if (projectTable.TabRows == null || projectTable.TabRows.Count == 0)
                    {
                        dataList.Add(GetErrorData(projectTable.Bookmark + "-投标人相关表/" + projectTable.Name, "", "", "请填写" + projectTable.Name + "表", "不通过"));
                        continue;
                    }

                    if (dwlxf)
                    {
                        var checkDwmcId = ConfigInfo.Priceth_dwmc_ID;

                        foreach (var itemRowRepeat in projectTable.TabRows)
                        {
                            // Each row compares its trimmed value under Priceth_dwmc_ID against
                            // every row's non-null trimmed value. For example, with rows A, B, A,
                            // both A rows count 2, so two error rows are added.
                            if (itemRowRepeat.TabRows.ContainsKey(checkDwmcId) && projectTable.TabRows.Where(a => a.TabRows[checkDwmcId].Value != null && (a.TabRows[checkDwmcId].Value ?? "").Trim() == (itemRowRepeat.TabRows[checkDwmcId].Value ?? "").Trim()).Count() > 1)
                            {
                                dataList.Add(GetErrorData(projectTable.Bookmark + "-投标人相关表/" + projectTable.Name, "", "", itemRowRepeat.TabRows[checkDwmcId].Name + "相同不允许重复添加行", "不通过"));
                            }
                        }
                        // Empty tables were handled above, so this fires exactly when the table
                        // has one row.
                        if (projectTable.TabRows.Count <= 1)
                        {
                            dataList.Add(GetErrorData(projectTable.Bookmark + "-投标人相关表/" + projectTable.Name, "", "", "前" + 1.ToString() + "行数据", "不通过"));
                        }
                        continue;
                    }


                    // Reached only when dwlxf is false: a table with two or more rows gets one
                    // error row.
                    if (projectTable.TabRows.Count > 1)
                    {
                        dataList.Add(GetErrorData(projectTable.Bookmark + "-投标人相关表/" + projectTable.Name, "", "", "最多允许填写" + 1.ToString() + "行数据", "不通过"));
                    }


                }

            }

            string[] bidderNames = new string[] { "报价汇总表", "投标承诺书", "拟派项目负责人简历表", "项目经理相关证书 (一)" };
            // Only the first table whose Name is in this list is examined.
            ProjectTable table = projectInfo.ProjectTableList.FirstOrDefault(x => bidderNames.Contains(x.Name));
            if (table != null)
            {
                // The rule fires when any cell named 金额 in this table holds exactly "0" after
                // lowercasing. A missing 金额 column adds no error row.
                if (table.TabRows.Any(x => x.TabRows.Any(y => y.Value.Name == "金额" && (y.Value.Value ?? "").ToLower() == "0")))
                {
                    // Passing table.Code as the field name keeps this row's location control
                    // visible.
                    dataList.Add(GetErrorData(table.Name, table.Code, "", "报价汇总表的金额不能为0", "不通过"));
                }

            }

            // The shared table checks run after the custom table rules, so their rows follow those
            // rules' rows.
            CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref dataList);

            // These strings are matched against row dictionary keys, not column display names.
            List<string> fees = new List<string>() { ConfigInfo.Priceth_dwmc_ID, "投标担保金额", "电子交易服务费", "代招标费/行政监督费", "政府监督费" };
            List<ProjectNumberInfo> listMoney = new List<ProjectNumberInfo>();
            if (projectInfo.ProjectTableList != null)
            {
                foreach (ProjectTable table1 in projectInfo.ProjectTableList)
                {
                    // Only tables bookmarked MANUALTABLE_BILLBIDDINGTOTAL with rows contribute
                    // amounts.
                    if (table1.Bookmark != "MANUALTABLE_BILLBIDDINGTOTAL" || table1.TabRows == null)
                    {
                        continue;
                    }
                    foreach (var itemRows in table1.TabRows)
                    {
                        if (itemRows.TabRows == null)
                        {
                            continue;
                        }
                        foreach (KeyValuePair<string, ProjectSpecializedInfo> itemCols in itemRows.TabRows)
                        {
                            if (!fees.Contains(itemCols.Key) || itemCols.Value == null)
                            {
                                continue;
                            }
                            ProjectNumberInfo numberInfo = new ProjectNumberInfo();
                            // CheckAndBelongToInfoByMoney sorts entries by substrings of this
                            // Name, so the table and column names written here decide each entry's
                            // category. The same Name is also the text shown when an entry fails.
                            numberInfo.Name = table1.Name + ConfigInfo.PriceLineBreakCode1 + itemCols.Value.Name + "的金额为" + itemCols.Value.Value + "元。";
                            numberInfo.Value = itemCols.Value.Value;
                            listMoney.Add(numberInfo);
                        }
                    }
                }
            }
            // An empty string means every fee entry found a matching amount, so no row is added.
            string error = CheckAndBelongToInfoByMoney(listMoney);
            if (!string.IsNullOrEmpty(error))
            {
                dataList.Add(GetErrorData("报价汇总表的金额是否有效", "", "", error, "不通过"));
            }


            if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
            {
                if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                {
                    dataList.Add(GetErrorData("附件名称及数量？", "", "", "不能为空", "不通过"));
                }
                if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                {
                    dataList.Add(CheckAndGenerateUtil.GetErrorData("附件名称及数量？", "", "", "不能为空", "不通过"));
                }
            }
            // True only when no row in the list, from any check above including the utility calls,
            // has the exact result "不通过".
            return !dataList.Any(x => x.CheckResult == "不通过");
        }

        /// <summary>
        /// 检查报价汇总表金额
        /// </summary>
        /// <param name="money"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string CheckAndBelongToInfoByMoney(List<ProjectNumberInfo> money)
        {
            string str = "";
            Boolean zdsf = false;
            Boolean cbbzj = false;
            Boolean fwfwf = false;

            // The reference set: entries whose Name contains any of these three markers. A single
            // entry can fall into this list and into one of the lists below at the same time.
            List<ProjectNumberInfo> proportion = money.Where(a => a.Name.Contains("谁的") || a.Name.Contains("?") || a.Name.Contains("拟派项目负责人简历表")).ToList();
            List<ProjectNumberInfo> deposit = money.Where(a => a.Name.Contains("投标担保金额")).ToList();
            List<ProjectNumberInfo> fee = money.Where(a => a.Name.Contains("电子交易服务费")).ToList();
            List<ProjectNumberInfo> cost = money.Where(a => a.Name.Contains("代招标费/行政监督费")).ToList();


            // For each deposit entry, look for a reference entry with an identical Value string.
            // The comparison is ordinal string equality, so "100" and "100.00" do not match.
            if (deposit != null && deposit.Count > 0)
            {
                foreach (ProjectNumberInfo info in deposit)
                {
                    // The flag is reset for every entry, so one match does not carry over to the
                    // next entry.
                    cbbzj = false;
                    foreach (ProjectNumberInfo d in proportion)
                    {
                        if (d.Value == info.Value)
                        {
                            cbbzj = true;
                            break;
                        }

                    }
                    if (!cbbzj)
                    {
                        // Each unmatched entry appends its full Name and a line-break code. If the
                        // reference set is empty, every deposit, fee and cost entry is appended.
                        str = str + info.Name + ConfigInfo.PriceLineBreakCode1;
                    }
                }

            }
            // Same matching rule for electronic trading service fee entries. For example, a fee
            // "20" against references {"500"} appends that fee's Name.
            if (fee != null && fee.Count > 0)
            {
                foreach (ProjectNumberInfo info in fee)
                {
                    fwfwf = false;
                    foreach (ProjectNumberInfo d in proportion)
                    {
                        if (d.Value == info.Value)
                        {
                            fwfwf = true;
                            break;
                        }
                    }
                    if (!fwfwf)
                    {
                        str = str + info.Name + ConfigInfo.PriceLineBreakCode1;
                    }
                }

            }
            // Same matching rule for agency and supervision fee entries. Their text is appended
            // after any deposit and fee text.
            if (cost != null && cost.Count > 0)
            {
                foreach (ProjectNumberInfo info in cost)
                {
                    zdsf = false;
                    foreach (ProjectNumberInfo d in proportion)
                    {
                        if (d.Value == info.Value)
                        {
                            zdsf = true;
                            break;
                        }
                    }
                    if (!zdsf)
                    {
                        str = str + info.Name + ConfigInfo.PriceLineBreakCode1;
                    }
                }

            }

            // Returns the concatenated Names of unmatched entries in deposit, fee, cost order, or
            // "" when all matched.
            return str;
        }


    }
}
