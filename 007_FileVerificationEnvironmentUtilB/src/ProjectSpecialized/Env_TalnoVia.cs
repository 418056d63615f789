/*
 * Holds the constants for this environment and builds WordprocessingML paragraph fragments that
 * list qualification rows. GetZzContent selects every table with a given code and collects each
 * row's non-"序号" cell values. Each row with at least three values becomes one paragraph, and the
 * paragraphs are joined with DocXmlHelper.Enter. For company qualifications, each row is checked
 * against prjFile.SelectList and marked when it does not match. A "资质：" heading paragraph is put
 * in front of any non-empty result. The two lookup methods read static collections.
 */
namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.TalnoVia
{
    using FileVerification.Common;
    using FileVerification.Model;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Specialises BaseEnv by overriding IsTableCanClearData and adding static
    /// qualification-formatting and location-field helpers.
    /// </summary>
    public class Env_TalnoVia : BaseEnv
    {
        #region 施工特有常量
        public const string QyzzTableCode = "CY03010025";
        public const string QyzzmsCode = "CY03010024";
        public const string XmfzrzzTableCode = "CY03010098";
        public const string XmfzrzzmsCode = "CY03010097";
        public const string DjzgyssqwjdzCode = "CY03010041Ex2";
        public const string KbdzCode = "CY03010051Ex2";
        // 招标文件类型、投标时间、投标截止时间、开标时间、补正日期时间、补正截止时间的字段
        public const string ZbFileId = "zbwjId";
        public const string TbsjId = "tbsjId";
        public const string TbjzsjId = "tbjzsjId";
        public const string KbsjId = "kbsjId";
        public const string BzrqsjId = "bzrqsjId";
        public const string BzjzsjId = "bzjzsjId";
        public const string BidderInfoBookmark = "投标单位信息";   // 文件中会定义一个书签，用于重复投标单位信息模板（承包商，监理公司...）

        #region 工程量清单控制数据
        public const string SqrqkTableId = "201609081599";
        public const string XmjcInfoId = "201908204401";
        public const string ZjlgcsgrqkTableId = "201609142000";
        public const string ZjlgcsdbgrqkTableId = "201710191450";
        public const string JltbbjmxTableId = "201609081500";
        #endregion
        #region 考虑到除了主标文件（XML）C#中还要读取投标人材料数据，所以定义这个专门用来在bid文件中取投标人数据
        public const string BidderTableCode = "CS03040013";         //投标单位信息
        public const string BidderZzInfoTableCode = "CS03040014";   //投标人资质信息
        public const string BidderZyjxhryTableCode = "CS03040015";   //主要技术和管理人员汇总表
        public const string BidderXmyjTableCode = "CS03040016";   //项目业绩
        public const string BidderZyzjxmqkTableCode = "CS03040017";//主要在建项目情况
        #endregion

        #endregion

        /// <summary>
        /// 可以设置为空的表
        /// 记住一定要放到数组里
        /// </summary>
        private static readonly string[] CanClearDataTableCodes = new string[] {  };

        /// <summary>
        /// 获取表格资质展示信息
        /// </summary>
        /// <param name="tableCode">表编码</param>
        /// <returns></returns>
        public static string GetZzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            // Stays empty when no table or row qualifies, and then no heading is added, so callers
            // get an empty string.
            string zzContent = "";
            // Several tables may share one code; their rows are appended in the order Where yields
            // them.
            IEnumerable<ProjectTable> projectTables = prjTables.Where(t => t.Code == tableCode);
            if ((projectTables != null) && (projectTables.Count() > 0))
            {
                foreach (var projectTable in projectTables)
                {
                    ThreadSafeObservableCollection<ProjectSpecializedRowInfo> tabRows = projectTable.TabRows;
                    if (tabRows != null && tabRows.Count > 0)
                    {
                        foreach (var row in tabRows)
                        {
                            // Rows without cells are skipped without adding a separator.
                            if (row.TabRows != null && row.TabRows.Count > 0)
                            {
                                // 对于企业资质-CY03010025 [三个值] 资质名称 资质等级 有效期   
                                // 对于项目负责人资质-CY03010098 [六个值] 姓名 专业 资质名称  资质等级  注册类别  横向串联
                                var valueList = new List<string>();

                                // Cells are taken in the collection's order. Skipping the "序号"
                                // column makes valueList[0] the first data column. For example,
                                // 序号=1, name A, grade B, validity C gives [A, B, C].
                                foreach (var item in row.TabRows)
                                {
                                    ProjectSpecializedInfo col = item.Value;

                                    if (col.Name != "序号")
                                    {
                                        valueList.Add(col.Value);
                                    }
                                }

                                // Rows with fewer than three data values produce no paragraph.
                                if (valueList.Count >= 3)
                                {
                                    var qxContent = "";

                                    if (isQyzz)
                                    {
                                        // Finds SelectList entries named like the qualification.
                                        // From each, it takes the LevelId of the option whose
                                        // Value equals the grade, and keeps the first non-empty
                                        // one.
                                        var dhzzList = prjFile.SelectList.Where(x => x.Name == valueList[0]).Select(x => x.OptionList.Where(y => y.Value == valueList[1]).Select(z => z.LevelId).FirstOrDefault()).Where(p => !string.IsNullOrEmpty(p));
                                        var djLevelId = dhzzList.FirstOrDefault();
                                        // The row passes only if some SelectList entry has that
                                        // LevelId as its Id and its first option's Value equals
                                        // the third value. When no LevelId is found, the row
                                        // counts as failing.
                                        bool isInSelectedList = !string.IsNullOrEmpty(djLevelId) && prjFile.SelectList.Any(x => x.Id == djLevelId && x.OptionList[0].Value == valueList[2]);
                                        // A third value of "未填写" or "-未填写" is printed as it is,
                                        // with no pass/fail marker.
                                        if (valueList[2] == "未填写" || valueList[2] == "-未填写")
                                        {
                                            qxContent = string.Format("<w:p wsp:rsidR=\"00FE4790\" wsp:rsidRDefault=\"00950455\" wsp:rsidP=\"00FE4790\"><w:pPr><w:pStyle w:val=\"1\"/><w:numPr><w:ilvl w:val=\"2\"/><w:numId w:val=\"2\"/></w:numPr><w:spacing w:after=\"0\"/><w:ind w:first-line=\"0\" w:first-line-chars=\"0\"/><w:textAlignment w:val=\"center\"/><w:rPr><w:rFonts w:ascii=\"仿宋_GB2312\" w:fareast=\"仿宋_GB2312\"/><w:kern w:val=\"0\"/></w:rPr></w:pPr><w:r w:rsidRPr=\"00950455\"><w:rPr><w:rFonts w:ascii=\"仿宋_GB2312\"/><w:kern w:val=\"0\"/></w:rPr><w:t>{0}{1}{2}。</w:t></w:r></w:p>", valueList[0], valueList[1], valueList[2]);
                                        }
                                        else
                                        {
                                            // Appends "(资质不满足要求)" only when the SelectList check
                                            // failed; a passing row gets an empty fourth
                                            // placeholder.
                                            qxContent = string.Format("<w:p wsp:rsidR=\"00FE4790\" wsp:rsidRDefault=\"00950455\" wsp:rsidP=\"00FE4790\"><w:pPr><w:pStyle w:val=\"1\"/><w:numPr><w:ilvl w:val=\"2\"/><w:numId w:val=\"2\"/></w:numPr><w:spacing w:after=\"0\"/><w:ind w:first-line=\"0\" w:first-line-chars=\"0\"/><w:textAlignment w:val=\"center\"/><w:rPr><w:rFonts w:ascii=\"仿宋_GB2312\" w:fareast=\"仿宋_GB2312\"/><w:kern w:val=\"0\"/></w:rPr></w:pPr><w:r w:rsidRPr=\"00950455\"><w:rPr><w:rFonts w:ascii=\"仿宋_GB2312\"/><w:kern w:val=\"0\"/></w:rPr><w:t>{0}{1}{2}{3}。</w:t></w:r></w:p>", valueList[0], valueList[1], valueList[2], isInSelectedList ? "" : "(资质不满足要求)");
                                        }
                                    }
                                    else
                                    {
                                        // The personnel path performs no SelectList check. It
                                        // prints the first value, then the second with "注册建造师"
                                        // shortened to "建造师", then the third as the seal number in
                                        // parentheses. Values beyond the third are ignored.
                                        qxContent = string.Format("<w:p w:rsidR=\"00740F82\" w:rsidRDefault=\"00950455\"><w:pPr><w:pStyle w:val=\"1\"/><w:numPr><w:ilvl w:val=\"2\"/><w:numId w:val=\"5\"/></w:numPr><w:spacing w:after=\"0\"/><w:ind w:first-line=\"0\" w:first-line-chars=\"0\"/><w:textAlignment w:val=\"center\"/><w:rPr><w:rFonts w:ascii=\"仿宋_GB2312\" w:fareast=\"仿宋_GB2312\"/><w:kern w:val=\"0\"/></w:rPr></w:pPr><w:r w:rsidRPr=\"00950455\"><w:rPr><w:rFonts w:ascii=\"仿宋_GB2312\"/><w:kern w:val=\"0\"/></w:rPr><w:t>{0}，{1}（执业印章号{2}）</w:t></w:r></w:p>", valueList[0], valueList[1].Replace("注册建造师", "建造师"), valueList[2]);
                                    }

                                    // Each paragraph is followed by DocXmlHelper.Enter, which
                                    // separates consecutive paragraphs.
                                    zzContent += qxContent + DocXmlHelper.Enter;
                                }
                            }
                        }

                        // After each table's rows, the tail goes through Helper.TrimEnd and
                        // exactly one separator is appended, so consecutive tables' blocks are
                        // joined by a separator.
                        zzContent = Helper.TrimEnd(zzContent, DocXmlHelper.Enter);
                        zzContent += DocXmlHelper.Enter;
                    }
                }
            }

            // Strips the separator left after the last table, so the fragment ends with a
            // paragraph.
            zzContent = Helper.TrimEnd(zzContent, DocXmlHelper.Enter);

            // Adds the heading only when at least one row produced a paragraph.
            if (!String.IsNullOrEmpty(zzContent))
            {
                if (isQyzz)
                {
                    // The company variant indents the heading's first line and appends a closing
                    // </w:tc> tag after the paragraphs; the personnel variant adds no such tag.
                    zzContent = "<w:p wsp:rsidR=\"00FE4790\" wsp:rsidRDefault=\"00950455\" wsp:rsidP=\"00FE4790\"><w:pPr><w:pStyle w:val=\"1\"/><w:spacing w:after=\"0\"/><w:ind w:first-line=\"527\"/><w:textAlignment w:val=\"center\"/><w:rPr><w:rFonts w:ascii=\"仿宋_GB2312\" w:fareast=\"仿宋_GB2312\"/><w:kern w:val=\"0\"/></w:rPr></w:pPr><w:r w:rsidRPr=\"00950455\"><w:rPr><w:rFonts w:ascii=\"仿宋_GB2312\"/><w:kern w:val=\"0\"/></w:rPr><w:t>资质：</w:t></w:r></w:p>" + zzContent + "</w:tc>";
                }
                else
                {
                    zzContent = "<w:p w:rsidR=\"003C76A0\" w:rsidRDefault=\"00422EB5\"><w:pPr><w:pStyle w:val=\"1\"/><w:spacing w:after=\"0\"/><w:ind w:first-line=\"0\" w:first-line-chars=\"0\"/><w:textAlignment w:val=\"center\"/><w:rPr><w:rFonts w:ascii=\"仿宋_GB2312\" w:fareast=\"仿宋_GB2312\"/><w:kern w:val=\"0\"/></w:rPr></w:pPr><w:r w:rsidRPr=\"00950455\"><w:rPr><w:rFonts w:ascii=\"仿宋_GB2312\"/><w:kern w:val=\"0\"/></w:rPr><w:t>资质：</w:t></w:r></w:p>" + zzContent;
                }
            }

            return zzContent;
        }

        /// <summary>
        /// 本项目的控制表格类型
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public override bool IsTableCanClearData(string code)
        {
            // Since the array is empty, this returns false for every code.
            return CanClearDataTableCodes.Contains(code);
        }

        #region 获取报文的相应的定位字段
        /// <summary>
        /// Maps a code to its location field. Codes not present fall back to string.Empty in
        /// GetLocationFieldCode.
        /// </summary>
        private static Dictionary<string, string> LocationFields = new Dictionary<string, string>()
        {
           { "" , "" },
        };

        /// <summary>
        /// 获取报文的相应的定位字段
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetLocationFieldCode(string code)
        {
            // Dictionary.ContainsKey throws ArgumentNullException for a null code. Any other
            // missing key yields string.Empty.
            if (LocationFields.ContainsKey(code))
            {
                return LocationFields[code];
            }
            else
            {
                return string.Empty;
            }
        }

        #endregion
    }
}
