/*
 * Checks a bidder's file data and turns the outcome into numbered verification result rows, with
 * one entry point for ordinary bid opening and one for the bid-opening machine. Both first look
 * for a template XML file; if it is absent they return fixed "missing checksum" failure rows and
 * run no field checks. Otherwise errors are gathered into a working list through
 * CheckAndGenerateUtil and local checks. A pass row is added only when no gathered entry failed,
 * and the gathered entries are then copied out with new sequential indexes. The machine path
 * routes its checks through ValidateSignerBidEvaluate, which uses ValidateProjectNumberList and
 * builds rows with CreateCheckAndVerifyFileInfo; the class keeps no state between calls.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;

namespace FileVerification.DataService.Areas.TalnoVia
{
    public class CheckAndVerifyFileService_TalnoVia : ICheckAndVerifyFileService
    {

        #region 普通开标的核验
        /// <summary>
        /// Ordinary bid-opening check: returns the rows to show for projectInfo, reading
        /// validInfoList through CheckAndGenerateUtil; pdfPath is not read here.
        /// </summary>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            var list = new List<CheckAndVerifyFileInfo>();
            // The template is looked up under the application base directory in Temp\<ProjectID>\,
            // so a project whose temp folder was not prepared goes straight to the failure branch.
            string pdfWordFolder = AppDomain.CurrentDomain.BaseDirectory + @"Temp\" + projectInfo.ProjectID + @"\";
            string pdfWordPath = "文件校验Xml_技术专家城电子标书.xml";
            // Numbers only the gathered error rows, starting at 1; the pass row and the failure
            // rows use fixed indexes instead.
            int i = 1;
            if (File.Exists(pdfWordFolder + pdfWordPath))
            {
                List<CheckAndVerifyFileInfo> errorDataList = new List<CheckAndVerifyFileInfo>();
                // Both helpers append to errorDataList through ref, and their entries go through
                // the same pass/fail test and renumbering as the local checks below.
                CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref errorDataList);
                CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref errorDataList);
                //附件文件名上限为80个字，判断是否超过80
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    // Any() means one error row is added no matter how many attachments have blank
                    // names.
                    if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                    {
                        errorDataList.Add(
                            CheckAndGenerateUtil.GetErrorData(ConstHelper.attachmentFileName, "", "", ConstHelper.notEmpty,
                                ConstHelper.checkNotPass));
                    }
                    // Length is measured by Helper.GetTextLength against a threshold of 160; a
                    // list with both a blank name and an over-long name yields two rows.
                    if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                    {
                        errorDataList.Add(
                            CheckAndGenerateUtil.GetErrorData(ConstHelper.attachmentFileName, "", ConstHelper.attachmentFileNameMaxLength, ConstHelper.notEmpty,
                                ConstHelper.checkNotPass));
                    }
                }

                //增加资格预审成功的项目重新开标时，且第二次开标时有提交【必须有】；没有的话校验不通过
                bool isCreditCode = false;
                if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
                {
                    // Scans every attachment for one typed 变更公告; the flag only matters when
                    // IsSupplementTender is set.
                    if (projectInfo.AttachmentFileInfoList.ToList().Exists(x => x.FileType == AttachmentType.变更公告))
                    {
                        isCreditCode = true;
                    }
                }
                if (projectInfo.IsSupplementTender)
                {
                    if (!isCreditCode)
                    {
                        // This error is collected in errorDataList, so it stops the "passed" row
                        // below from being added and receives a sequential index.
                        errorDataList.Add(
                            CheckAndGenerateUtil.GetErrorData(ConstHelper.attachmentName, "", "", "【变更公告】不能为空", ConstHelper.checkNotPass));
                    }
                }

                //没有校验不通过项时，文件缺陷校验通过
                if (!errorDataList.Any(x => x.CheckResult == ConstHelper.checkNotPass))
                {
                    // The pass row always carries index "3", independent of i; entries gathered
                    // with a result other than checkNotPass are still copied below it.
                    list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.文件缺陷校验.ToString(), "",
                      3.ToString(),
                      "", ConstHelper.checkPass));
                }
                foreach (var item in errorDataList)
                {
                    // Re-creates each gathered entry with a fresh index, e.g. two gathered errors
                    // come out as "1" and "2" in insertion order.
                    list.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (i++).ToString(), item.ErrorInfo,
                        item.CheckResult));
                }
            }
            else
            {
                // With no template file both result types are reported as failed, with fixed
                // indexes "2" and "3".
                list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.实质性响应校验.ToString(), "",
                    2.ToString(), "该文件缺少文件checksum", ConstHelper.checkNotPass));
                list.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.文件缺陷校验.ToString(), "",
                    3.ToString(), "该文件缺少文件checksum", ConstHelper.checkNotPass));

            }
            return list;
        }
        #endregion

        #region 开标一体机的核验
        /// <summary>
        /// Bid-opening machine check: the template path comes from projectInfo.BaseDir, and pdfPath
        /// is used only for the final result-PDF check.
        /// </summary>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "")
        {
            var list = new List<CheckAndVerifyFileInfo>();
            CheckAndVerifyFileInfo fileInfo = new CheckAndVerifyFileInfo();
            string pdfWordFolder = projectInfo.BaseDir;
            string pdfWordPath = "BidTemplate.xml";
            // One counter is shared by the pass row, the error rows, the failure rows and the
            // trailing PDF row, so indexes are always consecutive from 1.
            int i = 1;
            string generateBidFolder = pdfWordFolder + @"\";
            if (File.Exists(pdfWordFolder + pdfWordPath))
            {
                fileInfo = new CheckAndVerifyFileInfo();
                List<CheckAndVerifyFileInfo> errorDataList = new List<CheckAndVerifyFileInfo>();
                // The pass row is added only when ValidateSignerBidEvaluate reports no failing
                // entry; the entries it gathered are copied after it either way.
                if (ValidateSignerBidEvaluate(projectInfo, validInfoList, ref errorDataList))
                {
                    list.Add(CreateCheckAndVerifyFileInfo(CheckAndVerifyFileType.文件缺陷校验.ToString(), "",
                       i++.ToString(),
                       "", ConstHelper.checkPass));
                }
                foreach (var item in errorDataList)
                {
                    list.Add(CreateCheckAndVerifyFileInfo(item.CheckContent, item.WordFieldName, (i++).ToString(), item.ErrorInfo,
                        item.CheckResult));
                }
            }
            else
            {
                list.Add(CreateCheckAndVerifyFileInfo(CheckAndVerifyFileType.实质性响应校验.ToString(), "",
                    i++.ToString(), "该文件缺少文件checksum", ConstHelper.checkNotPass));
                list.Add(CreateCheckAndVerifyFileInfo(CheckAndVerifyFileType.文件缺陷校验.ToString(), "",
                    i++.ToString(), "该文件缺少文件checksum", ConstHelper.checkNotPass));
            }
            // This check runs whether or not the template exists. Example: template missing and
            // PDF missing gives rows "1", "2" and "3"; all checks passing but PDF missing gives
            // "1" for the pass row and "2" for this row.
            if (projectInfo.TemplateFileType == TemplateFileType.长兴生成格式 && !File.Exists(pdfPath + "\\" + "示例单位生成的结果文件.pdf"))
            {
                list.Add(CreateCheckAndVerifyFileInfo(CheckAndVerifyFileType.文件缺陷校验.ToString(), "",
                            i++.ToString(), "不存在示例单位生成的结果文件.pdf", ConstHelper.checkNotPass));
            }
            return list;
        }
        #endregion
        #region 开标一体机解析过程
        /// <summary>
        /// 创建校验结果信息
        /// </summary>
        /// <param name="checkContent">校验内容</param>
        /// <param name="wordFieldName">定位字段</param>
        /// <param name="idx">序号</param>
        /// <param name="errorInfo">错误信息</param>
        /// <param name="checkResult">校验结果</param>
        /// <returns>结果</returns>
        private CheckAndVerifyFileInfo CreateCheckAndVerifyFileInfo(string checkContent, string wordFieldName, string idx = "", string errorInfo = "不能为空", string checkResult = "不通过")
        {
            // Idx is stored as text, so callers pass counter values through ToString or an empty
            // string.
            CheckAndVerifyFileInfo checkData = new CheckAndVerifyFileInfo()
            {
                Idx = idx,
                CheckContent = checkContent,
                CheckResult = checkResult,
                ErrorInfo = errorInfo,
                WordFieldName = wordFieldName
            };
            // The locate control stays visible only for a failing row that names a field to jump
            // to; passing rows and rows with an empty wordFieldName get Visibility.Hidden.
            if (!checkResult.Equals(ConstHelper.checkNotPass) || string.IsNullOrEmpty(wordFieldName))
            {
                checkData.IsVisibilityLocation = Visibility.Hidden;
            }
            return checkData;
        }

        /// <summary>
        /// 投标文件校验：开标一体机
        /// </summary>
        /// <param name="projectInfo">投标项目信息</param>
        /// <param name="validInfoList">校验项</param>
        /// <param name="errorInfoList">校验结果</param>
        /// <returns>是否全部通过</returns>
        private bool ValidateSignerBidEvaluate(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ref List<CheckAndVerifyFileInfo> errorInfoList)
        {
            // Appends to the caller's list through ref, and the return value covers every entry in
            // it, including ones added by the CheckAndGenerateUtil calls.
            CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref errorInfoList);
            //分册校验 如果线下有标段或者分册，线上必须填写对应数量的标段或分册号
            var projectTables = projectInfo.ProjectTableList.Where(a => a.Code == ProjectGenericTableEnum.开标分册一览表.GetDescription()).ToList();
            // Online mode is on only when a visible project-info item named 供应商报价对象名称 holds the
            // value 供应商报价对象名称B.
            bool onlineVal = projectInfo.ProjectInfoList.Any(x => x.Name == ConstHelper.供应商报价对象名称 && !x.IsHide && x.Value == ConstHelper.供应商报价对象名称B);
            foreach (var item in projectTables)
            {
                // Rows built here use the default errorInfo/checkResult arguments of
                // CreateCheckAndVerifyFileInfo unless a message is passed.
                if (item.TabRows == null || item.TabRows.Count == 0)
                {
                    errorInfoList.Add(CreateCheckAndVerifyFileInfo(item.Bookmark + " - " + item.Name, "", "", "【" + item.Name + "】" + "不能为空"));
                }
                else if (onlineVal)
                {
                    //如果线上开标，填报录入的企业名称重复则提示
                    #region 校验线上企业名称
                    string checkDwmcId = ConstHelper.checkDwmcId;
                    //校验投标单位名称
                    foreach (ProjectSpecializedRowInfo itemRowRepeat in item.TabRows)
                    {
                        // Trimmed values are compared within the same table, and an error is added
                        // for every row that shares its name. Example: names "A", "A " and "B"
                        // produce two rows, one each for the two "A" entries.
                        if (itemRowRepeat.TabRows.ContainsKey(checkDwmcId)
                            && item.TabRows.Where(a => a.TabRows[checkDwmcId].Value != null && (a.TabRows[checkDwmcId].Value ?? "").Trim() == (itemRowRepeat.TabRows[checkDwmcId].Value ?? "").Trim()).Count() > 1)
                        {
                            errorInfoList.Add(CreateCheckAndVerifyFileInfo(item.Bookmark + " - " + item.Name, "", "", $"{itemRowRepeat.TabRows[checkDwmcId].Name}与线上录入的报价信息单位名称不一致"));
                        }
                    }
                    #endregion
                    // In online mode the table must have at least two rows; a table with exactly
                    // one row is rejected here.
                    if (item.TabRows.Count <= 1)
                    {
                        errorInfoList.Add(CreateCheckAndVerifyFileInfo(item.Bookmark + " - " + item.Name, "", "", "分册一览表中第" + 1.ToString() + "行为空!"));
                    }
                }
                else if (item.TabRows.Count > 1)
                {
                    errorInfoList.Add(CreateCheckAndVerifyFileInfo(item.Bookmark + " - " + item.Name, "", "", "该表中第" + 1.ToString() + "行为空!"));
                }
            }
            //主要合同经验判断
            string[] bidderNames = { ConstHelper.selected, ConstHelper.标段, ConstHelper.一标段, ConstHelper.一包 };
            // Only the first table whose Name matches one of the four constants is checked.
            var table = projectInfo.ProjectTableList.FirstOrDefault(x => bidderNames.Contains(x.Name));
            if (table != null)
            {
                // Passes when any cell in any row is named 联系人及电话 and holds "true", compared
                // case-insensitively through ToLower; a null value counts as "".
                if (!table.TabRows.Any(x => x.TabRows.Any(y => y.Value != null && y.Value.Name == ConstHelper.联系人及电话 && (y.Value.Value ?? "").ToLower() == "true")))
                {
                    // table.Code is passed as wordFieldName, so this failure keeps the locate
                    // control visible.
                    errorInfoList.Add(CreateCheckAndVerifyFileInfo(table.Name, table.Code, "", "【主要合同经验】至少填写一个项目"));
                }
            }
            CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref errorInfoList);
            //分册一览表信息要与各分册文件一致
            List<string> onlineCodes = new List<string>()
            {
                 ConstHelper.checkDwmcId,
                 ConstHelper.投标项目编号_Id,
                 ConstHelper.投标项目名称_Id,
                 ConstHelper.制作单位,
                 ConstHelper.制作标书时间_Id
             };
            // Gathers cells from tables bookmarked ConstHelper.selected whose key is in
            // onlineCodes. Each entry's Name joins table name, "_", cell name, the 需与分册文件中信息保持一致
            // text and the value, and its Value holds the raw value.
            List<ProjectNumberInfo> list = new List<ProjectNumberInfo>();
            if (projectInfo.ProjectTableList != null)
            {
                foreach (var itemProjectTable in projectInfo.ProjectTableList)
                {
                    if (itemProjectTable.Bookmark == ConstHelper.selected)
                    {
                        if (itemProjectTable.TabRows != null)
                        {
                            foreach (var item in itemProjectTable.TabRows)
                            {
                                if (item.TabRows != null)
                                {
                                    foreach (var r in item.TabRows)
                                    {
                                        if (onlineCodes.Contains(r.Key))
                                        {
                                            if (r.Value != null)
                                            {
                                                ProjectNumberInfo projectNumberInfo = new ProjectNumberInfo();
                                                projectNumberInfo.Name = itemProjectTable.Name + "_" + r.Value.Name + ConstHelper.需与分册文件中信息保持一致 + r.Value.Value;
                                                projectNumberInfo.Value = r.Value.Value;
                                                list.Add(projectNumberInfo);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Every mismatch is reported in one row under 线上信息 that carries the joined message.
            string message = ValidateProjectNumberList(list);
            if (!string.IsNullOrEmpty(message))
            {
                errorInfoList.Add(CreateCheckAndVerifyFileInfo(ConstHelper.线上信息, "", "", message));
            }
            //附件文件名上限为80个字，超过或文件名为空则校验不通过
            if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
            {
                if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                {
                    errorInfoList.Add(CreateCheckAndVerifyFileInfo(ConstHelper.attachmentFileName, "", "", ConstHelper.notEmpty));
                }
                // This row is built with CheckAndGenerateUtil.GetErrorData, with an explicit
                // checkNotPass result, instead of CreateCheckAndVerifyFileInfo.
                if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                {
                    errorInfoList.Add(
                        CheckAndGenerateUtil.GetErrorData(ConstHelper.attachmentFileName, "", ConstHelper.attachmentFileNameMaxLength, ConstHelper.notEmpty,
                            ConstHelper.checkNotPass));
                }
            }
            // True only when no entry in the list, old or new, has result checkNotPass.
            return !errorInfoList.Any(x => x.CheckResult == ConstHelper.checkNotPass);
        }

        /// <summary>
        /// 校验分册信息一致性，返回不一致的项
        /// </summary>
        /// <param name="projectNumberList"></param>
        /// <returns></returns>
        private string ValidateProjectNumberList(List<ProjectNumberInfo> projectNumberList)
        {
            // Returns the Names of unmatched entries, each followed by "、", or "" when every entry
            // matches or there are none.
            string message = "";
            bool manufacturer = false;
            bool unitPriceNumber = false;
            bool projectNumber = false;
            // Groups are chosen by substring search over the composed Name, so one entry can fall
            // into more than one group, including the reference group itself.
            var manufacturerTmps = projectNumberList.Where(x => x.Name.Contains(ConstHelper.制作标书时间_Id) || x.Name.Contains(ConstHelper.制作单位) || x.Name.Contains(ConstHelper.一标段)).ToList();
            var unitPriceNumberTmps = projectNumberList.Where(x => x.Name.Contains(ConstHelper.机构名称)).ToList();
            var projectNumberTmps = projectNumberList.Where(x => x.Name.Contains(ConstHelper.投标项目编号_Id)).ToList();
            var projectNameTmps = projectNumberList.Where(x => x.Name.Contains(ConstHelper.投标项目名称_Id)).ToList();
            if (unitPriceNumberTmps != null && unitPriceNumberTmps.Count > 0)
            {
                // An entry counts as matched when some reference entry has an equal Value under
                // exact, case-sensitive string equality. Example: reference values {"X"} and an
                // entry valued "Y" append that entry's Name and "、".
                foreach (var item in unitPriceNumberTmps)
                {
                    // The flag is reset for each entry so that an earlier match does not carry
                    // over to the next one.
                    unitPriceNumber = false;
                    foreach (var item1 in manufacturerTmps)
                    {
                        if (item1.Value == item.Value)
                        {
                            unitPriceNumber = true;
                            break;
                        }
                    }
                    if (unitPriceNumber == false)
                    {
                        message = message + item.Name + "、";
                    }
                }
            }
            // Project-number entries are checked against the same reference group, in the same
            // way.
            if (projectNumberTmps != null && projectNumberTmps.Count > 0)
            {
                foreach (var item in projectNumberTmps)
                {
                    projectNumber = false;
                    foreach (var item1 in manufacturerTmps)
                    {
                        if (item1.Value == item.Value)
                        {
                            projectNumber = true;
                            break;
                        }
                    }
                    if (projectNumber == false)
                    {
                        message = message + item.Name + "、";
                    }
                }
            }
            // Project-name entries come last, so their Names follow the earlier ones in the
            // message.
            if (projectNameTmps != null && projectNameTmps.Count > 0)
            {
                foreach (var item in projectNameTmps)
                {
                    manufacturer = false;
                    foreach (var item1 in manufacturerTmps)
                    {
                        if (item1.Value == item.Value)
                        {
                            manufacturer = true;
                            break;
                        }
                    }
                    if (manufacturer == false)
                    {
                        message = message + item.Name + "、";
                    }
                }
            }
            return message;
        }
        #endregion
    }
}
