/*
 * Builds the numbered result rows for one project folder along two paths: one gated on a
 * TenderProject.xml in BaseDir, the other on OLD.docx. Each public method checks for its gate file
 * and runs its private check method, which fills an error list through an out parameter. It then
 * copies that list into numbered rows, with a single success row first when the check passes. The
 * check methods first pass the list by ref to the shared CheckAndGenerateUtil routines, then
 * append their own rows for dates, lengths, scores, tables, attachments and cell cross-references.
 * BidOrSumNot50 serves only the second path. Only rows whose CheckResult equals
 * Constant.UnQualified decide whether a check passes.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace FileVerification.DataService.Areas.Fjjl
{
    /// <summary>
    /// Holds no fields, so each call works only on the BidderFileInfo and validation list passed to
    /// it.
    /// </summary>
    public class CheckAndVerifyFileService_Fjjl : ICheckAndVerifyFileService
    {
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoList(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath ="") {

            List<CheckAndVerifyFileInfo> records = new List<CheckAndVerifyFileInfo>();
            // Whether the TenderProject.xml the check generated exists in the project folder is
            // the only thing that decides between running the checks and returning the fixed
            // failure rows.
            string physicalPath = projectInfo.BaseDir;
            string docName = "TenderProject.xml";
            int num = 1;
            // The path is plain string concatenation, so BaseDir must already end with a directory
            // separator for the file to be found.
            if (System.IO.File.Exists(physicalPath + docName))//对招标文件进行验证
            {
                List<CheckAndVerifyFileInfo> checkAndVerifyFileInfoList = new List<CheckAndVerifyFileInfo>();
                //1、检查文件的头部表格是否缺失必填项目，获取能产出的数据
                if (CheckHeadData(physicalPath, projectInfo, validInfoList, out checkAndVerifyFileInfoList))
                {
                    // A passing check puts the success row at number 1, and the check rows then
                    // continue from 2. On failure, the first check row takes number 1.
                    records.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.关键数据.ToString(), "", (num++).ToString(), "", Constant.ExportSuccess));
                }
                // Rows marked "提示" can still be present here alongside the success row, because
                // they do not count as UnQualified.
                foreach (var item in checkAndVerifyFileInfoList)
                {
                    records.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (num++).ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                // These two failure rows carry the fixed sequence numbers 2 and 3 rather than
                // values taken from num.
                records.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.文本.ToString(), "", (2).ToString(), Constant.NotQualified, Constant.UnQualified));
                records.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.关键数据.ToString(), "", (3).ToString(), Constant.NotQualified, Constant.UnQualified));
            }
            return records;
        }


        /// <summary>
        /// Follows the same flow as the tender path, but the gate file is OLD.docx and the rows
        /// come from CheckHeadData_Bid.
        /// </summary>
        public List<CheckAndVerifyFileInfo> GetCheckAndVerifyFileInfoListBid(BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, string pdfPath = "") {
            List<CheckAndVerifyFileInfo> records = new List<CheckAndVerifyFileInfo>();
            string physicalPath = projectInfo.BaseDir;
            string docName = "OLD.docx";
            int num = 1;

            if (System.IO.File.Exists(physicalPath + docName))//对招标文件进行验证
            {
                List<CheckAndVerifyFileInfo> checkAndVerifyFileInfoList = new List<CheckAndVerifyFileInfo>();
                //1、检查文件的头部表格是否缺失必填项目，获取能产出的数据
                if (CheckHeadData_Bid(physicalPath, projectInfo, validInfoList, out checkAndVerifyFileInfoList))
                {
                    // Numbering works as in the tender path: on success this row is 1 and the
                    // check rows follow from 2.
                    records.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.关键数据.ToString(), "", (num++).ToString(), "", Constant.ExportSuccess));

                }

                foreach (var item in checkAndVerifyFileInfoList)
                {
                    records.Add(CheckAndGenerateUtil.GetErrorData(item.CheckContent, item.WordFieldName, (num++).ToString(), item.ErrorInfo, item.CheckResult));
                }
            }
            else
            {
                // Unlike the tender path, these failure rows draw on num, so they are numbered 1
                // and 2.
                records.Add(CheckAndGenerateUtil.GetErrorData("监督结果", "", (num++).ToString(), Constant.NotQualified, Constant.UnQualified));
                records.Add(CheckAndGenerateUtil.GetErrorData(CheckAndVerifyFileType.关键数据.ToString(), "", (num++).ToString(), Constant.NotQualified, Constant.UnQualified));
            }
            return records;
        }

        #region 招标文件数据验证
        /// <summary>
        /// 验证头部数据
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="projectInfo">项目数据</param>
        /// <param name="validInfoList">验证项数据</param>
        /// <param name="checkAndVerifyFileInfoList">错误信息</param>
        /// <returns></returns>
        private bool CheckHeadData(string filePath, BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, out List<CheckAndVerifyFileInfo> checkAndVerifyFileInfoList)
        {
            // The two util checks add their rows first. This method's own checks then append in
            // region order, so that order is the order the caller numbers them in.
            bool result = false;
            checkAndVerifyFileInfoList = new List<CheckAndVerifyFileInfo>();
            CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref checkAndVerifyFileInfoList);
            CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref checkAndVerifyFileInfoList);

            #region 比较开标时间和地点

            decimal openSceneBidTime = default(decimal);//开标时间
            decimal noticeSceneBidTime = default(decimal);//公告发布时间
            // Entries are found by display Name and converted with ToDecimal. If a name repeats,
            // the first entry wins. An opening time earlier than the notice publish time gives an
            // UnQualified row.
            openSceneBidTime = projectInfo.ProjectInfoList.Where(p => p.Name == "开标时间").FirstOrDefault().Value.ToDecimal();
            noticeSceneBidTime = projectInfo.ProjectInfoList.Where(p => p.Name == "公告发布时间").FirstOrDefault().Value.ToDecimal();
            if (openSceneBidTime < noticeSceneBidTime)
            {
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("开标时间", "", "", Constant.TenderOpeningTimeError, Constant.UnQualified));
            }

            decimal bidFileSelltime = default(decimal);//招标文件发售时间
            bidFileSelltime = projectInfo.ProjectInfoList.Where(p => p.Name == "招标文件发售时间").FirstOrDefault().Value.ToDecimal();
            // A sale time later than the opening time is UnQualified. Equal values pass.
            if (bidFileSelltime > openSceneBidTime)
            {
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("招标文件发售时间", "", "", Constant.TenderOpeningTimeError1, Constant.UnQualified));
            }

            decimal sceneAddress = default(decimal);//开标地点
            sceneAddress = projectInfo.ProjectInfoList.Where(p => p.Name == "开标地点").FirstOrDefault().Value.ToDecimal();
            if (sceneAddress > bidFileSelltime)
            {
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("开标地点", "", "", Constant.TenderOpeningTimeError3, Constant.UnQualified));
            }

            decimal openSceneAddress = default(decimal);//地点
            openSceneAddress = projectInfo.ProjectInfoList.Where(p => p.Name == "地点").FirstOrDefault().Value.ToDecimal();
            if (openSceneAddress > bidFileSelltime)
            {
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("地点", "", "", Constant.TenderOpeningTimeError4, Constant.UnQualified));
            }
            #endregion
            #region 检查文本长度

            // The limit below is counted in bytes under Encoding.Default, not in characters, so a
            // name of multi-byte characters reaches 1000 sooner than one of ASCII.
            Encoding encoding = Encoding.Default;
            ProjectNumberInfo textInfo = projectInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "项目名称");
            if (textInfo == null || string.IsNullOrEmpty(textInfo.Value))
            {
                // The sequence text is the list size plus one at the moment of adding. With 4 rows
                // already collected it is "5"; rows added by the other checks leave it empty.
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("项目名称校验", "", (checkAndVerifyFileInfoList.Count + 1).ToString(), Constant.ExportSuccess, Constant.UnQualified));
            }
            // A missing entry or null value becomes "", so that case yields only the empty-value
            // row above and never the length row.
            string textValue = textInfo == null ? "" : (textInfo.Value ?? "");
            if (encoding.GetBytes(textValue).Length > 1000)
            {
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("项目名称校验", "", (checkAndVerifyFileInfoList.Count + 1).ToString(), "长度超出限制", Constant.UnQualified));
            }
            // The project number goes through the same two checks as the project name, with the
            // same 1000-byte limit.
            textInfo = projectInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "项目编号");
            if (textInfo == null || string.IsNullOrEmpty(textInfo.Value))
            {
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("项目编号校验", "", (checkAndVerifyFileInfoList.Count + 1).ToString(), Constant.ExportSuccess, Constant.UnQualified));
            }
            textValue = textInfo == null ? "" : (textInfo.Value ?? "");
            if (encoding.GetBytes(textValue).Length > 1000)
            {
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("项目编号校验", "", (checkAndVerifyFileInfoList.Count + 1).ToString(), "长度超出限制", Constant.UnQualified));
            }
            #endregion
            #region 检查技术评审条款

            // Collects every missing item into one string. An article with ShowIdx 3 and no name
            // adds "第3项名称缺失;".
            string techError = "";
            if (projectInfo.TechArticlesList != null)
            {
                foreach (var article in projectInfo.TechArticlesList.ToList())
                {
                    if (string.IsNullOrWhiteSpace(article.Name))
                    {
                        techError = techError + "第" + article.ShowIdx + "项名称缺失;";
                    }
                    if (article.Children != null)
                    {
                        foreach (var child in article.Children)
                        {
                            // A child is reported if its name, low score or high score is blank,
                            // and one fragment lists all of its gaps.
                            if (string.IsNullOrWhiteSpace(child.Name) || string.IsNullOrWhiteSpace(child.ScoreLow) || string.IsNullOrWhiteSpace(child.ScoreHeight))
                            {
                                techError = techError + "第" + child.ShowIdx;
                                techError += string.IsNullOrWhiteSpace(child.Name) ? "名称," : "";
                                techError += string.IsNullOrWhiteSpace(child.ScoreLow) ? "最低分," : "";
                                techError += string.IsNullOrWhiteSpace(child.ScoreHeight) ? "最高分," : "";
                                // For a child with ShowIdx 2 missing both scores, the text grows
                                // to "第2最低分,最高分,". TrimEnd drops the trailing comma, and "缺失;"
                                // then gives "第2最低分,最高分缺失;".
                                techError = techError.TrimEnd(',');
                                techError += "缺失;";
                            }
                        }
                    }
                }
            }
            if (!string.IsNullOrEmpty(techError))
            {
                // Removes the final separator so the message ends cleanly. All gaps end up in a
                // single UnQualified row.
                techError = techError.TrimEnd(';');
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("技术评审条款", "", "", techError, Constant.UnQualified));
            }

            decimal scoreLowSum = default(decimal);
            decimal scoreHeightSum = default(decimal);
            if (projectInfo.TechArticlesList != null)
            {
                foreach (var article in projectInfo.TechArticlesList)
                {
                    // Only articles that are non-null and have a Children list count toward the
                    // sums. The sums use each article's own ScoreLow and ScoreHeight, not those of
                    // its children.
                    if (article != null && article.Children != null)
                    {
                        scoreLowSum += article.ScoreLow.ToDecimal();
                        scoreHeightSum += article.ScoreHeight.ToDecimal();
                    }
                }
            }
            string scoreError = "";
            // With two counted articles whose low scores are 50 and 50, the sum is 100, which
            // already fails.
            if (scoreLowSum >= 100)
            {
                scoreError += "最低分合计不能大于或等于100,";
            }
            // The high scores must total exactly 100: 60 and 40 pass, while 60 and 30 fail. An
            // empty or null article list gives 0 and fails as well.
            if (scoreHeightSum != 100)
            {
                scoreError += "最高分合计必须等于100,";
            }
            // Both messages can apply at once. They are joined by a comma and reported as one row.
            scoreError = scoreError.TrimEnd(',');
            if (!string.IsNullOrEmpty(scoreError))
            {
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("技术评分合计", "", "", scoreError, Constant.UnQualified));
            }
            #endregion
            #region 检查条件选项

            ProjectNumberInfo conditionInfo = projectInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "是否设置条件");
            // The rule applies only when the entry exists and is exactly "是". Then at least one of
            // the six condition entries must be "是". If none of them exist, the rule also fails.
            if (conditionInfo != null && conditionInfo.Value == "是")
            {
                // Values are compared by exact string, so any text other than "是" does not count
                // as selected.
                var optionInfos = projectInfo.ProjectInfoList.Where(p => p.Name == "条件一" || p.Name == "条件二" || p.Name == "条件三" || p.Name == "条件四" || p.Name == "条件五" || p.Name == "条件六");
                bool isSelected = false;
                foreach (var option in optionInfos)
                {
                    if (option.Value == "是")
                    {
                        isSelected = true;
                        break;
                    }
                }
                if (!isSelected)
                {
                    checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("是否设置条件", "", "", "至少需选择一项条件", Constant.UnQualified));
                }
            }
            #endregion
            #region 比较日期

            // The dates are read with ToDateTime. Only the two comparisons below use them; rows
            // from this region are marked "提示", not UnQualified.
            DateTime noticeStartTime = default(DateTime);
            DateTime fileObtainEndTime = default(DateTime);
            noticeStartTime = projectInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "公告开始时间").Value.ToDateTime();
            fileObtainEndTime = projectInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "文件获取截止时间").Value.ToDateTime();
            // The comparison is by calendar day, so times of day are ignored. A notice starting on
            // day 1 needs file collection to end on day 5 or later; ending on day 4 adds the hint.
            if (noticeStartTime.Date.AddDays(4) > fileObtainEndTime.Date)
            {
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("文件获取截止时间", "FileObtainEndTime", "", "文件获取期限不足", "提示"));
            }
            DateTime clarifyEndTime = projectInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "澄清截止时间").Value.ToDateTime();
            // A clarification deadline earlier than the file-collection deadline adds a hint.
            // Equal times pass.
            if (clarifyEndTime < fileObtainEndTime)
            {
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("澄清截止时间", "ClarifyEndTime", "", "澄清截止时间早于文件获取截止时间", "提示"));
            }
            DateTime bidEndTime = default(DateTime);
            bidEndTime = projectInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "投标截止时间").Value.ToDateTime();
            // This comparison keeps the time of day. A notice at 09:00 on day 1 needs a bid
            // deadline of 09:00 on day 20 or later.
            if (noticeStartTime.AddDays(19) > bidEndTime)
            {
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("投标截止时间", "BidEndTime", "", "公告至投标截止期限不足", "提示"));
            }
            DateTime questionEndTime = default(DateTime);
            questionEndTime = projectInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "答疑截止时间").Value.ToDateTime();
            // A clarification deadline later than the question deadline adds a hint.
            if (clarifyEndTime > questionEndTime)
            {
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("答疑截止时间", "", "", "澄清截止时间晚于答疑截止时间", "提示"));
            }
            DateTime openBidDate = default(DateTime);
            DateTime evaluateDate = default(DateTime);
            openBidDate = projectInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "开标日期").Value.ToDateTime();
            evaluateDate = projectInfo.ProjectInfoList.FirstOrDefault(p => p.Name == "评标日期").Value.ToDateTime();
            // The opening date must not be after the evaluation date.
            if (openBidDate > evaluateDate)
            {
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("开标日期", "", "", "开标日期晚于评标日期", "提示"));
            }
            // The bid deadline must not be after the opening date. Both checks here report under
            // the field name 开标日期.
            if (bidEndTime > openBidDate)
            {
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("开标日期", "", "", "投标截止时间晚于开标日期", "提示"));
            }
            #endregion
            #region 检查代理机构信息

            // Agency entries are matched by WordFieldName rather than display Name. The three
            // detail checks run only when the agency name has a value.
            ProjectNumberInfo agencyInfo = projectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "AgencyName");
            if (agencyInfo != null && !string.IsNullOrEmpty(agencyInfo.Value))
            {
                ProjectNumberInfo agencyAddress = projectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "AgencyAddress");
                // A detail entry that is absent adds nothing. Only an entry that exists with an
                // empty value is reported.
                if (agencyAddress != null && string.IsNullOrEmpty(agencyAddress.Value))
                {
                    checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("代理机构地址", "AgencyAddress", "", "代理机构信息不完整", Constant.UnQualified));
                }
                ProjectNumberInfo agencyContact = projectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "AgencyContact");
                if (agencyContact != null && string.IsNullOrEmpty(agencyContact.Value))
                {
                    checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("代理机构联系人", "AgencyContact", "", "代理机构信息不完整", Constant.UnQualified));
                }
                ProjectNumberInfo agencyPhone = projectInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == "AgencyPhone");
                if (agencyPhone != null && string.IsNullOrEmpty(agencyPhone.Value))
                {
                    checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("代理机构电话", "AgencyPhone", "", "代理机构信息不完整", Constant.UnQualified));
                }
            }
            #endregion
            // Because Any is used, each condition adds at most one row however many attachments
            // break it.
            if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
            {
                if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                {
                    checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("附件文件名", "", "", Constant.ExportSuccess, Constant.UnQualified));
                }
                // Length comes from Helper.GetTextLength, and a result over 160 fails.
                if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                {
                    checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("附件文件名", "", "附件文件名长度", Constant.ExportSuccess, Constant.UnQualified));
                }
            }
            #region 监督结果对比
            // A supplementary tender must carry at least one attachment of type 附件监督结果. No such
            // attachment, or no attachments at all, gives an UnQualified row.
            bool isHave = false;
            if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
            {
                if (projectInfo.AttachmentFileInfoList.ToList().Exists(item => item.FileType == AttachmentType.附件监督结果))
                {

                    isHave = true;
                }
            }
            if (projectInfo.IsSupplementTender && !isHave)
            {
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("附件", "", "", "附件缺失，附件(监督结果)缺失", Constant.UnQualified));
            }
            #endregion
            // True only when no collected row, including those added by the util checks, is
            // UnQualified. Rows marked "提示" leave the result true.
            result = (!checkAndVerifyFileInfoList.Any(x => x.CheckResult == Constant.UnQualified));

            return result;
        }
        /// <summary>
        ///  验证招标文件条款数据是否缺失
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="projectInfo">项目数据</param>
        /// <param name="validInfoList">验证项数据</param>
        /// <param name="checkAndVerifyFileInfoList">错误信息</param>
        private bool CheckHeadData_Bid(string filePath, BidderFileInfo projectInfo, ThreadSafeObservableCollection<ValidateInfo> validInfoList, out List<CheckAndVerifyFileInfo> checkAndVerifyFileInfoList)
        {
            // Rows are added in this order: the util info check, the detail tables, the attendance
            // table, the util table check, the cell cross-reference and finally the attachment
            // names.
            bool result = false;
            checkAndVerifyFileInfoList = new List<CheckAndVerifyFileInfo>();
            CheckAndGenerateUtil.CheckProjectInfoList(projectInfo.ProjectInfoList, validInfoList, ref checkAndVerifyFileInfoList);

            // Only tables whose Code equals Constant.ProjectDetailListID are checked for row
            // counts and duplicates.
            var projectDetailList = projectInfo.ProjectTableList.Where(t => t.Code == Constant.ProjectDetailListID).ToList();

            // The flag is set only by a visible entry whose value is exactly "是". It decides which
            // row-count rule applies to each detail table.
            bool isHave = projectInfo.ProjectInfoList.Any(x => x.Name == "是否变更评标办法" && !x.IsHide && x.Value == "是");
            foreach (var item in projectDetailList)
            {
                // An empty detail table gives one row and is skipped for every other check.
                if (item.TabRows == null || item.TabRows.Count == 0)
                {
                    checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "号表格" + item.Name, "", "", "项目详细列表【" + item.Name + "】表格数据缺失", Constant.UnQualified));
                    continue;
                }
                if (isHave)
                {
                    string checkDwmcId = Constant.CheckDwmc;
                    foreach (var itemRowRepeat in item.TabRows)
                    {
                        // For each row, other rows with the same trimmed value are counted. Rows
                        // "A", "A " and "B" make the two A rows each add a "重复" row, so a
                        // duplicate pair yields two rows.
                        if (itemRowRepeat.TabRows.ContainsKey(checkDwmcId) && item.TabRows.Where(a => a.TabRows[checkDwmcId].Value != null
                                                                                                    &&
                                                                                                    (a.TabRows[checkDwmcId].Value ?? "").Trim() == (itemRowRepeat.TabRows[checkDwmcId].Value ?? "").Trim()).Count() > 1)
                            checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "号表格" + item.Name, "", "", itemRowRepeat.TabRows[checkDwmcId].Name + "重复", Constant.UnQualified));
                    }
                    // When the flag is set, a detail table needs at least two rows to pass.
                    if (item.TabRows.Count <= 1)
                    {
                        checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "号表格" + item.Name, "", "", "响应条款个数需至少" + 1 + "项", Constant.UnQualified));
                    }
                }
                else
                {
                    // Without the flag, a detail table must have exactly one row, since empty
                    // tables were already reported above.
                    if (item.TabRows.Count > 1)
                        checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(item.Bookmark + "号表格" + item.Name, "", "", "响应条款个数只需要" + 1 + "项", Constant.UnQualified));
                }
            }

            string[] bidderNames = { "采购人代表人数", "参加开标人员人数", "资格审查人员人数", "投标人代表人数" };
            // Only the first table whose Name is one of the four names is checked, even if more of
            // them exist.
            ProjectTable ProjectDetailListHiddle = projectInfo.ProjectTableList.FirstOrDefault(x => bidderNames.Contains(x.Name));//页面中代表项目详细列表
            if (ProjectDetailListHiddle != null)
            {
                // Passes when any row has a cell named "是否参加" whose lowercased value equals
                // Constant.FEISHI.
                if (!ProjectDetailListHiddle.TabRows.Any(x => x.TabRows.Any(y => y.Value.Name == "是否参加" && (y.Value.Value ?? "").ToLower() == Constant.FEISHI)))
                {
                    checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData(ProjectDetailListHiddle.Name, ProjectDetailListHiddle.Code, "", "没有可行性文件", Constant.UnQualified));
                }
            }

            // Unlike the tender path, the util table check runs after the detail checks, so its
            // rows follow theirs.
            CheckAndGenerateUtil.CheckProjectTableList(projectInfo, projectInfo.ProjectTableList, validInfoList, ref checkAndVerifyFileInfoList);

            // Only cells whose key is in this list are collected for the cross-reference below.
            List<string> checkIds = new List<string>
            {
                Constant.CheckDwmc//单位名称
                ,"8a86f1dd-bfee-4091-9a99-12dd2c3bc5b9"//正本数量
                ,"56bdd150-485b-4081-a8b0-8ff9e6a94d12"//副本数量
                ,"106be6c6-949e-46d6-9a8c-2c1364124007"//电子数据
                ,"fbc5c707-6e63-4538-b465-ea8899d17616"//电子档案
            };
            List<ProjectNumberInfo> proNumberInfos = new List<ProjectNumberInfo>();
            if (projectInfo.ProjectTableList != null)
            {
                foreach (var item in projectInfo.ProjectTableList)
                {
                    // Only the table with bookmark "47" feeds the cross-reference.
                    if (item.Bookmark == "47")
                        if (item.TabRows != null)
                        {
                            foreach (var itemRow in item.TabRows)
                            {
                                if (itemRow.TabRows != null)
                                {
                                    foreach (var itemCol in itemRow.TabRows)
                                    {
                                        if (checkIds.Contains(itemCol.Key) && itemCol.Value != null)
                                        {
                                            ProjectNumberInfo p = new ProjectNumberInfo();
                                            // For a table "X" and a cell "正本数量" with value 2, the
                                            // Name becomes "X,正本数量：2【". BidOrSumNot50 later closes
                                            // the bracket with "被遗漏】".
                                            p.Name = item.Name + "," + itemCol.Value.Name + "：" + itemCol.Value.Value + "【";
                                            p.Value = itemCol.Value.Value;
                                            proNumberInfos.Add(p);
                                        }
                                    }
                                }

                            }
                        }
                }
            }
            // Every gap goes into one string, so any number of gaps gives a single UnQualified
            // row.
            string sb = BidOrSumNot50(proNumberInfos);
            if (!string.IsNullOrEmpty(sb))
                checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("评标办法与投标文件递交", "", "", sb, Constant.UnQualified));
            if (projectInfo.AttachmentFileInfoList != null && projectInfo.AttachmentFileInfoList.Count > 0)
            {
                if (projectInfo.AttachmentFileInfoList.Any(x => string.IsNullOrWhiteSpace(x.FileName)))
                {
                    checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("附件文件名", "", "", Constant.ExportSuccess, Constant.UnQualified));
                }
                if (projectInfo.AttachmentFileInfoList.Any(x => Helper.GetTextLength(x.FileName) > 160))
                {
                    checkAndVerifyFileInfoList.Add(CheckAndGenerateUtil.GetErrorData("附件文件名", "", "附件文件名长度", Constant.ExportSuccess, Constant.UnQualified));
                }
            }
            // As in the tender path, only UnQualified rows make this false.
            result = checkAndVerifyFileInfoList.Any(x => x.CheckResult == Constant.UnQualified) == false;

            return result;
        }

        /// <summary>
        /// Cross-checks the collected cells by matching substrings in each Name. Entries whose Name
        /// contains "正本", "电子" or "数量" must share a value with some entry in the reference group,
        /// or their Name plus "被遗漏】" is appended. Empty input returns "".
        /// </summary>
        private string BidOrSumNot50(List<ProjectNumberInfo> checkNumberInfo)
        {
            string sb = "";
            bool isKey = false;
            bool isKey1 = false;
            bool isKey2 = false;
            // The reference group matches on the full built Name, which includes the table name
            // and value, not just the cell name.
            List<ProjectNumberInfo> pbbfInfo = checkNumberInfo.Where(a => a.Name.Contains("单位名称") || a.Name.Contains("递交人员") || a.Name.Contains("资格审查人员人数")).ToList();
            // An entry can fall into more than one group. A Name holding both "正本" and "数量" is
            // checked and reported twice.
            List<ProjectNumberInfo> pbbfInfoInner = checkNumberInfo.Where(a => a.Name.Contains("正本")).ToList();
            List<ProjectNumberInfo> pbbfInfoInner1 = checkNumberInfo.Where(a => a.Name.Contains("电子")).ToList();
            List<ProjectNumberInfo> pbbfInfoInner2 = checkNumberInfo.Where(a => a.Name.Contains("数量")).ToList();
            if (pbbfInfoInner != null && pbbfInfoInner.Count > 0)
            {
                foreach (var item in pbbfInfoInner)
                {
                    isKey = false;
                    foreach (var unitInfo in pbbfInfo)
                    {
                        // Values are compared by exact string with no trimming. A reference value
                        // "3" covers a checked value "3" but not " 3".
                        if (unitInfo.Value == item.Value)
                        {
                            isKey = true;
                            break;
                        }
                    }
                    if (!isKey)
                    {
                        // Completes the bracket opened when the Name was built, e.g.
                        // "X,正本数量：2【被遗漏】".
                        sb += item.Name + "被遗漏】";
                    }
                }
            }
            if (pbbfInfoInner1 != null && pbbfInfoInner1.Count > 0)
            {
                foreach (var item in pbbfInfoInner1)
                {
                    isKey1 = false;
                    foreach (var unitInfo in pbbfInfo)
                    {
                        if (unitInfo.Value == item.Value)
                        {
                            isKey1 = true;
                            break;
                        }
                    }
                    if (!isKey1)
                    {
                        // The "电子" group is reported in the same form, after the "正本" group's
                        // entries.
                        sb += item.Name + "被遗漏】";
                    }
                }
            }
            if (pbbfInfoInner2 != null && pbbfInfoInner2.Count > 0)
            {
                foreach (var item in pbbfInfoInner2)
                {
                    isKey2 = false;
                    foreach (var unitInfo in pbbfInfo)
                    {
                        if (unitInfo.Value == item.Value)
                        {
                            isKey2 = true;
                            break;
                        }
                    }
                    if (!isKey2)
                    {
                        // The "数量" group is appended last, so the final string lists the groups in
                        // that order.
                        sb += item.Name + "被遗漏】";
                    }
                }
            }
            return sb;
        }
        #endregion
    }
}
