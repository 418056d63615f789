/*
 * Implements the bid-document check for this area in two variants, each returning a numbered list
 * of CheckAndVerifyFileInfo results. Each variant first confirms that its exported XML file
 * exists. If it is missing, the method returns only two failure entries. If it is present, shared
 * CheckAndGenerateUtil checks and area-specific rules collect entries in a staging list. The
 * method then copies that list into the result with fresh sequence numbers, placing a passing
 * key-terms entry first when no staged entry is WRONG. The two variants differ in where
 * attachment-name checks land relative to that pass decision.
 */
using FileVerification.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FileVerification.Model;
using FileVerification.IDataService;
using System.Data;
using FileVerification.EnvironmentUtil;

namespace FileVerification.DataService.Areas.QuavoVel
{
    public class CheckAndVerifyFileService_QuavoVel : ICheckAndVerifyFileService
    {
        /// <summary>
        /// 检查标书文件
        /// </summary>
        /// <param name="projectInfo">投标人信息</param>
        /// <returns></returns>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            // Results come back in display order, numbered by listNum; entries added without a
            // number keep an empty sequence string.
            List<CheckAndVerifyFileInfo> fileInfoList = new List<CheckAndVerifyFileInfo>();
            // The path is built by plain concatenation, so the trailing backslash is needed for
            // the XML name appended below to land inside the project folder.
            string sourceFile = AppDomain.CurrentDomain.BaseDirectory + $"ProjectFile\\{projectInfo.ProjectID}\\";
            string xmlPath = "BidderExport.xml";
            int listNum = 1;
            if (File.Exists(sourceFile + xmlPath))
            {
                List<CheckAndVerifyFileInfo> fileInfoList1 = new List<CheckAndVerifyFileInfo>();
                // The staging list goes by ref to the shared field check first. The area rules
                // below only append to it, so everything staged is renumbered together afterwards.
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref fileInfoList1);

                //固定的字段当中，需要检查字段的是否为空
                var fixedFieldSwitch = projectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "");
                // The three fixed-field checks run only when the switch field exists and has a
                // non-empty value. Each field is reported only when it is present but empty; an
                // absent field produces no entry.
                if (fixedFieldSwitch != null && !string.IsNullOrEmpty(fixedFieldSwitch.Value))
                {
                    //投标人
                    var tenderUnitName = projectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "tendererName");
                    if (tenderUnitName != null && string.IsNullOrEmpty(tenderUnitName.Value))
                    {
                        fileInfoList1.Add(CheckAndGenerateUtil.GetErrorData("基本情况-投标人名称", "tendererName", "", "固定字段内容不能为空", SysConstant.WRONG));
                    }
                    //投标人公章全称一致
                    var touBiaoRenGongZhangQuanChen = projectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "sealTenderName");
                    if (touBiaoRenGongZhangQuanChen != null && string.IsNullOrEmpty(touBiaoRenGongZhangQuanChen.Value))
                    {
                        fileInfoList1.Add(CheckAndGenerateUtil.GetErrorData("投标函-投标人公章全称", "sealTenderName", "", "固定字段内容不能为空", SysConstant.WRONG));
                    }

                    //部门花名册
                    var guWenGongSi1 = projectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "headcountList");
                    if (guWenGongSi1 != null && string.IsNullOrEmpty(guWenGongSi1.Value))
                    {
                        fileInfoList1.Add(CheckAndGenerateUtil.GetErrorData("投标文件-部门花名册", "headcountList", "", "固定字段内容不能为空", SysConstant.WRONG));
                    }
                }

                // 开标时间小于4天
                var startField = projectInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "QXKSRQ-" + SysConstant.StartTime);
                var endField = projectInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "QXKSRQ-" + SysConstant.EndTime);
                // A missing field falls back to DateTime.MinValue, but the comparison below also
                // requires both fields to exist, so the fallback never triggers an error on its
                // own.
                var startTime = startField != null ? Helper.ToDateTime(startField.Value) : DateTime.MinValue;
                var endTime = endField != null ? Helper.ToDateTime(endField.Value) : DateTime.MinValue;
                // Only calendar days are compared. With start on day D, an end on D+3 gives D+4 >
                // D+3 and fails; an end on D+4 passes.
                if (startField != null && endField != null && startTime.Date.AddDays(4) > endTime.Date)
                {
                    fileInfoList1.Add(CheckAndGenerateUtil.GetErrorData("时间", "QXKSRQ-" + SysConstant.EndTime, "", "开标时间低于4天", SysConstant.WRONG));
                }

                var jueZeFangShiFu = projectInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "JZXF");
                var jueZeFangShi = projectInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "JZXFJZXZ");
                // Fails only when JZXF equals OptionalTrue and JZXFJZXZ exists with an empty
                // value. A missing JZXFJZXZ field is not reported.
                if (jueZeFangShiFu != null && jueZeFangShiFu.Value == SysConstant.OptionalTrue && jueZeFangShi != null && string.IsNullOrEmpty(jueZeFangShi.Value))
                {
                    fileInfoList1.Add(CheckAndGenerateUtil.GetErrorData("投标人声明及承诺书-决策方式为多人共同决策", "JZXFJZXZ", "", "如选择了多人共同决策，必须选择决策详细规则", SysConstant.WRONG));
                }
                var projectTableList = projectInfo.ProjectTableList.FirstOrDefault(p => p.Code == "SB");
                var projectTableList1 = projectInfo.ProjectTableList.FirstOrDefault(p => p.Code == "HC");
                var projectTableList2 = projectInfo.ProjectTableList.FirstOrDefault(p => p.Code == "TMG");
                var projectInfoTender = projectInfo.ProjectInfoList.FirstOrDefault(p => p.WordFieldName == "TBFYTBSFLX");
                // A missing table or a null row list counts as zero rows. The error needs all
                // three tables to be empty and TBFYTBSFLX to equal OptionalTrue.
                if ((projectTableList?.TabRows?.Count ?? 0) == 0 && (projectTableList1?.TabRows?.Count ?? 0) == 0 && (projectTableList2?.TabRows?.Count ?? 0) == 0 && projectInfoTender?.Value == SysConstant.OptionalTrue)
                {
                    fileInfoList1.Add(CheckAndGenerateUtil.GetErrorData("采购设备表、合成表、替代、改良一览表中", "TBFYTBSFLX", "", "投标人选择投标分标段类型，采购设备表或合成表或替代、改良一览表中至少一个填写了", SysConstant.WRONG));
                }
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref fileInfoList1);

                // The pass entry is decided before renumbering, so it takes number 1. With three
                // staged entries and none WRONG, they become 2, 3 and 4; if any is WRONG, they
                // become 1, 2 and 3 with no pass entry.
                if (!fileInfoList1.Any(x => x.CheckResult == SysConstant.WRONG))
                {
                    fileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.关键条款不符.ToString(), "", (listNum++).ToString(), "", SysConstant.RIHGT));
                }


                foreach (var item in fileInfoList1)
                {
                    // Each staged entry is rebuilt through GetErrorData so it carries its new
                    // sequence number while keeping content, field, message and result.
                    fileInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (listNum++).ToString(), item.ErrorInfo, item.CheckResult));
                }

                //附件审验部分
                if (projectInfo.AttachmentFileInfoList != null)
                {
                    // These name checks append straight to the result after renumbering, without a
                    // sequence number, so they never affect the pass entry above.
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        fileInfoList.Add(CheckAndGenerateUtil.GetErrorData("标书文件命名标准化", "", "", SysConstant.USER_EXAM, SysConstant.WRONG));
                    }
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        fileInfoList.Add(CheckAndGenerateUtil.GetErrorData("标书文件命名标准化", "", "标书文件名称长度超出规定范围，小于160", SysConstant.USER_EXAM, SysConstant.WRONG));
                    }
                }

                // Fails when the attachment list is null or holds no 投标文件PDF-type entry with a
                // non-blank name; this entry does consume the next sequence number.
                if (projectInfo.AttachmentFileInfoList == null || !projectInfo.AttachmentFileInfoList.Any(x => x.FileType == AttachmentType.投标文件PDF && !string.IsNullOrWhiteSpace(x.FileName)))
                {
                    fileInfoList.Add(CheckAndGenerateUtil.GetErrorData("上传的投标文件（PDF）", "上传的投标文件（PDF）", (listNum++).ToString(), "未上传投标文件（PDF）", SysConstant.WRONG));
                }

                bool findTenderPDF = false;
                // findTenderPDF is set from attachments of type 投标文件, not the PDF type tested
                // above, and stays false for a null or empty list.
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.ToList().Exists(p => p.FileType == AttachmentType.投标文件))
                    {
                        findTenderPDF = true;
                    }
                }
                // This rule only applies to supplementary tenders; an ordinary tender without such
                // an attachment is not flagged here.
                if (projectInfo.IsSupplementTender && !findTenderPDF)
                {
                    fileInfoList.Add(CheckAndGenerateUtil.GetErrorData("补充标书需重新上传投标文件", "", "", "标书文件中没有", SysConstant.WRONG));
                }
            }
            else
            {
                // Fixed sequence numbers 2 and 3 are used here instead of listNum.
                fileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.标书文件命名标准化.ToString(), "", 2.ToString(), $"未找到{xmlPath}文件", SysConstant.WRONG));
                fileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.关键条款不符.ToString(), "", 3.ToString(), $"未找到{xmlPath}文件", SysConstant.WRONG));
            }

            return fileInfoList;
        }

        /// <summary>
        /// 检查标书文件
        /// </summary>
        /// <param name="projectInfo">投标人信息</param>
        /// <returns></returns>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            // Same staging-and-renumber flow as GetCheckAndVerifyFileInfoList, but the XML is
            // looked up under projectInfo.BaseDir, which is concatenated directly and so needs a
            // trailing separator.
            List<CheckAndVerifyFileInfo> fileInfoList = new List<CheckAndVerifyFileInfo>();

            string sourceFile = projectInfo.BaseDir;
            string xmlPath = "Bid.xml";
            int listNum = 1;
            // All checks depend on the Bid.xml the check generated existing under the bidder's base
            // directory. Otherwise only the two missing-file failures are returned.
            if (File.Exists(sourceFile + xmlPath))
            {
                List<CheckAndVerifyFileInfo> fileInfoList1 = new List<CheckAndVerifyFileInfo>();
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref fileInfoList1);

                // Only tables matching this Code filter go through the empty-table and row-count
                // rules in the loop.
                var projectTableList = projectInfo.ProjectTableList.Where(p => p.Code == "").ToList();
                // Sub-package mode is on only when a visible TBFYTBSFLX field equals OptionalTrue;
                // a hidden field with that value does not count.
                var tendererIsSubPackage = projectInfo.ProjectInfoList.Any(p => p.WordFieldName == "TBFYTBSFLX" && !p.IsHide && p.Value == SysConstant.OptionalTrue);
                foreach (var item in projectTableList)
                {
                    // An empty table gets a WRONG entry when IsRequired is "是". Otherwise it gets
                    // a NO_RESULT note, unless its Id is listed as hidden or disabled. A NO_RESULT
                    // entry does not block the pass entry. The continue skips the row rules for
                    // empty tables.
                    if (item.TabRows==null || item.TabRows.Count == 0)
                    {
                        if (item.IsRequired == "是")
                        {
                            fileInfoList1.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "-" + item.Name, "", "", $"{item.Name} 为必填表格,不允许为空", SysConstant.WRONG));
                        }
                        else
                        {
                            if (projectInfo.HideOrDiabledTableIds.Contains(item.Id) == false) {
                                fileInfoList1.Add(new CheckAndVerifyFileInfo
                                {
                                    CheckContent = item.Name,
                                    CheckResult =SysConstant.NO_RESULT ,
                                    ErrorInfo = item.Name.TrimEnd('表')+"未填写",
                                    WordFieldName = item.Code,
                                });
                            }
                        }
                        continue;
                    }
                    //排除货物采购设备表和合成表的专用设备列表订货代码重复的情况
                    if (tendererIsSubPackage)
                    {
                        foreach (var itemRow in item.TabRows)
                        {
                            // A row is reported when its trimmed MachineCode value matches that of
                            // more than one row, itself included. Two rows sharing a code
                            // therefore produce two entries.
                            if (itemRow.TabRows.ContainsKey(SysConstant.MachineCode) && item.TabRows.Where(p => p.TabRows[SysConstant.MachineCode].Value != null && (p.TabRows[SysConstant.MachineCode].Value ?? "").Trim() == (itemRow.TabRows[SysConstant.MachineCode].Value ?? "").Trim()).Count() > 1)
                            {
                                fileInfoList1.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "-" + item.Name, "", "", $"{itemRow.TabRows[SysConstant.MachineCode].Name} 设备名称{SysConstant.RepeatCheckWord}", SysConstant.WRONG));
                            }
                        }
                        // In sub-package mode a table needs at least two rows; outside it, a table
                        // with more than one row is reported instead.
                        if (item.TabRows.Count <= 1)
                        {
                            fileInfoList1.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "-" + item.Name, "", "", $"数据行至少需 {1} 行", SysConstant.WRONG));
                        }
                    }
                    else if (item.TabRows.Count > 1)
                    {
                        fileInfoList1.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "-" + item.Name, "", "", $"{1} 行", SysConstant.WRONG));
                    }
                }

                //判断报价清单报价清单是否空
                var projectTable = projectInfo.ProjectTableList.FirstOrDefault(p => p.Code == "baojiaqingdan");
                if (projectTable != null)
                {
                    // The quote list passes only when some row holds a cell matching the Name
                    // filter whose lower-cased value equals "是"; a missing table skips the check.
                    if (!projectTable.TabRows.Any(p => p.TabRows.Any(y => y.Value.Name == "" && (y.Value.Value ?? "").ToLower() == "是")))
                    {
                        fileInfoList1.Add(CheckAndGenerateUtil.GetErrorData(projectTable.Name, projectTable.Code, "", "{为必填表格,不允许为空}", SysConstant.WRONG));

                    }
                }
              
                // The shared table check runs after the specific table rules, so its entries
                // follow theirs in numbering.
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref fileInfoList1);

                #region 按project加特殊的检查和验证条件
                // Unlike the first variant, these attachment-name failures go into the staging
                // list. They therefore suppress the pass entry and receive sequence numbers.
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        fileInfoList1.Add(CheckAndGenerateUtil.GetErrorData("标书文件命名标准化", "", "", SysConstant.USER_EXAM, SysConstant.WRONG));
                    }
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        fileInfoList1.Add(CheckAndGenerateUtil.GetErrorData("标书文件命名标准化", "", "标书文件名称长度超出规定范围，小于160", SysConstant.USER_EXAM, SysConstant.WRONG));
                    }
                }
                #endregion
                if (!fileInfoList1.Any(x => x.CheckResult == SysConstant.WRONG))
                {
                    fileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.关键条款不符.ToString(), "", (listNum++).ToString(), "", SysConstant.RIHGT));
                }

                foreach (var item in fileInfoList1)
                {
                    fileInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (listNum++).ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                // Here the two missing-file entries are numbered 1 and 2 through listNum.
                fileInfoList.Add(CheckAndGenerateUtil.GetErrorData($"未找到{xmlPath}文件", "", (listNum++).ToString(), $"未找到{xmlPath}文件", SysConstant.WRONG));
                fileInfoList.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.关键条款不符.ToString(), "", (listNum++).ToString(), $"未找到{xmlPath}文件", SysConstant.WRONG));
            }

            return fileInfoList;
        }
    }
}
