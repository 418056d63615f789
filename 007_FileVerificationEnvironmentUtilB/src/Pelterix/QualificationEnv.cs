/*
 * Holds the lookup codes for the Pelterix environment and turns a bidder's qualification tables
 * into labeled display text. GetZzContent picks one of three private builders from its flags. Each
 * builder takes the ProjectTable entries whose Code equals tableCode, flattens each row's cells
 * into a value list (skipping the cell named 序号2) and formats every row of three or more values.
 * Enterprise rows are checked against the bidder file's SelectList to decide whether the printed
 * grade gets the 及以上 suffix, while personal rows are worded by certificate name and status. The
 * remaining members are static code lists, a table-code-to-linked-field map and the
 * clearable-table check that overrides BaseEnv.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.Pelterix
{
    /// <summary>
    /// 工程造价包环境类
    /// </summary>
    public class Env_Pelterix : BaseEnv
    {
        /// <summary>
        /// Each table code here is followed by a companion code. Within this class, only
        /// TbrKczzTableCode, TbrSjzzTableCode, TbrSgzzTableCode and XmjlzzTableCode are used as
        /// switch cases in the builders and as keys in _LocationFieldCodeDictionary. The builders
        /// turn them into a SelectTable label and GetLocationFieldCode maps them to field 108.
        /// </summary>
        public const string TbrKczzTableCode = "QZ01010112";
        public const string TbrKczzmsCode = "QZ01010017";
        public const string TbrSjzzTableCode = "QZ01010113";
        public const string TbrSjzzmsCode = "QZ01010018";
        public const string TbrSgzzTableCode = "QZ01010114";
        public const string TbrSgzzmsCode = "QZ01010019";
        /// <summary>
        /// XmjlzzTableCode is a case in every builder's switch, so personal text built for this
        /// table is prefixed with SelectTable.Xmjl. Its companion ProjectManagerQualDescCode is not
        /// referenced by any other member of this class.
        /// </summary>
        public const string XmjlzzTableCode = "QZ01010115";
        public const string ProjectManagerQualDescCode = "QZ01010021";
        /// <summary>
        /// KcfzrzzTableCode, SjfzrzzTableCode and their companions SurveyLeadQualDescCode and
        /// DesignLeadQualDescCode are the first four entries of TenderNeedReloadEditCodes. They are
        /// not cases in the builders' switch, so personal text built with one of these codes gets
        /// an empty prefix.
        /// </summary>
        public const string KcfzrzzTableCode = "QZ01010116";
        public const string SurveyLeadQualDescCode = "QZ01010022";
        public const string SjfzrzzTableCode = "QZ01010117";
        public const string DesignLeadQualDescCode = "QZ01010023";
        /// <summary>
        /// SgfzrzzTableCode and ConstructionLeadQualDescCode are not used by any other member of
        /// this class. Callers read them directly as public constants.
        /// </summary>
        public const string SgfzrzzTableCode = "QZ01010118";
        public const string ConstructionLeadQualDescCode = "QZ01010024";

        /// <summary>
        /// Standalone public constant that no member of this class reads.
        /// </summary>
        public const string ZygczgjTableCode = "QZ01020061";

        /// <summary>
        /// 开标时间表代码
        /// </summary>
        public const string HqzbEndTime = "QZ01010029";

        /// <summary>
        /// 投标报价清单：表名、打包时的文件名（投标方目录下的文件名、接在项目编码后的文件名）
        /// </summary>
        public const string BiaoshuSpecializedTableName = "投标报价清单";
        public const string BiaoshuPositionName = "Biaoshu.xml";
        public const string BiaoshuDefaultName = "投标报价清单.xml";

        /// <summary>
        /// 投标报价清单中要核对的项目字段，以及清单中的核对项列和内容列
        /// </summary>
        public const string 检测专区枚举_工程清单 = "项目名称";
        public const string 检测专区枚举_填报时区 = "填报时区";
        public const string 检测专区枚举_填报辖区 = "填报辖区";
        /// <summary>
        /// These two constants are spelled with traditional characters (檢測專區枚舉), unlike the
        /// simplified spelling of the three above. Any caller must use this exact identifier
        /// spelling, and the values 核对项 and 内容 must match the column headers exactly.
        /// </summary>
        public const string 檢測專區枚舉_表格验证列名 = "核对项";
        public const string 檢測專區枚舉_讀取列名稱 = "内容";

        /// <summary>
        /// 投标人自行决定是否开启重载里面有值的编辑框（资格已审投标单位，商务标编制）
        /// </summary>
        public static string[] TenderNeedReloadEditCodes =
        {
            KcfzrzzTableCode, SurveyLeadQualDescCode, SjfzrzzTableCode, DesignLeadQualDescCode,
            "QZ04010015",
            "QZ04010020",
            "QZ04010025",
            "QZ04010030",
            "QZ04010035",
            "QZ04010040",
            "QZ04010045",
            "QZ04010050",
            "QZ04010055",
            "QZ04010065", "QZ04010070", "QZ04010075", "QZ04010080", "QZ04010085", "QZ04010090", "QZ04010095",
        };

        /// <summary>
        /// 招投标人及项目经理清单，对应书签编码
        /// </summary>
        public const string BidderInfoBookmark = "投标单位信息";
        /// <summary>
        /// 项目工程
        /// </summary>
        public const string BidderTableCode = "QT01060016";
        /// <summary>
        /// 项目负责人
        /// </summary>
        public const string XmfzrjlbTableCode = "QT01060022";
        /// <summary>
        /// 项目封面其他书签编码
        /// </summary>
        public const string BidProjectInfoMarkId = "20160908140101";
        /// <summary>
        /// 建设单位项目负责人
        /// </summary>
        public const string BidXmzzgljgMarkId = "202401050002";
        /// <summary>
        /// 投标单位资质信息
        /// </summary>
        public const string BidderZzInfoTableCode = "QT01060017";
        /// <summary>
        /// 投标单位资质及类似项目信息（自有人员）
        /// </summary>
        public const string BidderZyjxhryTableCode = "QT01060018";
        /// <summary>
        /// 投标单位类似项目业绩
        /// </summary>
        public const string BidderXmyjTableCode = "QT01060019";
        /// <summary>
        /// 自有类似项目信息
        /// </summary>
        public const string BidderZyzjxmqkTableCode = "QT01060020";

        /// <summary>
        /// 可清除数据的表格代码
        /// </summary>
        private static string[] ClearableTableCodes =
        {
            "TableCodePlaceholder"
        };

        /// <summary>
        /// 获取资质相关列表内容
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="prjTables"></param>
        /// <param name="tableCode"></param>
        /// <param name="isQyzz">区分是否为企业资质/个人资质</param>
        /// <param name="isKc">是否为勘察负责人/设计负责人/施工负责人</param>
        /// <param name="isSj"></param>
        /// <param name="isSg"></param>
        /// <returns></returns>
        public static string GetZzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz, bool isKc = false, bool isSj = false, bool isSg = false)
        {
            // The flags are checked in priority order: isKc wins over isSj, which wins over isSg,
            // so passing several true flags still runs only one builder. When all three are false
            // the method returns "" without reading prjTables. isQyzz is forwarded unchanged and
            // chooses between enterprise and personal wording inside the builder.
            var content = "";

            if (isKc)
            {
                content = GetKcfzrzzContent(prjFile, prjTables, tableCode, isQyzz);
            }
            else if (isSj)
            {
                // The design builder pads rows to eight values and reads a different column
                // layout. The same tableCode therefore gives different text here than through isKc
                // or isSg.
                content = GetSjfzrzzContent(prjFile, prjTables, tableCode, isQyzz);
            }
            else if (isSg)
            {
                content = GetSgfzrzzContent(prjFile, prjTables, tableCode, isQyzz);
            }

            // The result is "" when no flag is set or when the chosen builder finds no row with at
            // least three kept cells.
            return content;
        }

        #region 勘察/设计/施工负责人执业资格及证号

        /// <summary>
        /// 勘察负责人执业资格及证号
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="prjTables"></param>
        /// <param name="tableCode"></param>
        /// <param name="isQyzz"></param>
        /// <returns></returns>
        private static string GetKcfzrzzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            // The text is built in three stages: walk every table whose Code equals tableCode,
            // format each usable row, then add a header or label. If no table matches, or every
            // row has fewer than three kept cells, content stays empty and the method returns ""
            // with no header. The Where query is deferred, so Count() and the foreach each
            // re-filter prjTables. A null prjTables makes Where throw ArgumentNullException.
            var tbrKczzTable = prjTables.Where(t => t.Code == tableCode);
            var content = "";

            if (tbrKczzTable != null && tbrKczzTable.Count() > 0)
            {
                foreach (var item in tbrKczzTable)
                {
                    // item.TabRows holds the table's rows. Each row has its own TabRows
                    // collection, and each entry's Value carries a Name and a Value; the builder
                    // treats those entries as the row's cells.
                    var spItems = item.TabRows;
                    if (spItems != null && spItems.Count > 0)
                    {
                        foreach (var spItem in spItems)
                        {
                            if (spItem.TabRows != null && spItem.TabRows.Count > 0)
                            {
                                // The anonymous wrapper only holds the list. That same list is
                                // later padded and read by index, so valueList[0..3] are this
                                // row's kept cells in the order spItem.TabRows yields them.
                                var obj = new
                                {
                                    valueList = new List<string>()
                                };

                                foreach (var rowInfo in spItem.TabRows)
                                {
                                    var mxInfo = rowInfo.Value;
                                    // Cells named 序号2 are dropped before anything is indexed, so
                                    // valueList[0] is the first remaining cell. Every position
                                    // used below depends on cell order, not on cell names.
                                    if (mxInfo.Name != "序号2")
                                    {
                                        obj.valueList.Add(mxInfo.Value);
                                    }
                                }

                                // A row with fewer than three kept cells is skipped completely: it
                                // adds no text and no line break.
                                if (obj.valueList.Count >= 3)
                                {

                                    // The padding loop that follows appends empty strings until
                                    // there are four values, so valueList[3] can always be read.
                                    // For example, kept cells [工程师, 已取得, 岩土] become [工程师, 已取得, 岩土,
                                    // ""], and the row prints an empty 证书编号 followed by 专业：岩土.
                                    var txt = "";
                                    while (obj.valueList.Count < 4) obj.valueList.Add("");
                                    if (isQyzz)
                                    {
                                        #region 企业资质

                                        // djLevelId is found in two steps. First take every
                                        // SelectList entry whose Name equals column 0. From each,
                                        // take the LevelId of the first option whose Value equals
                                        // column 1, then keep the first non-empty LevelId. If
                                        // nothing matches, FirstOrDefault leaves it null.
                                        var objCondition = new
                                        {
                                            valueList = obj.valueList,
                                            djLevelId = prjFile.SelectList.Where(
                                                    x =>
                                                        x.Name == obj.valueList[0]
                                                            )
                                                .Select(
                                                    x =>
                                                        x.OptionList.Where(y => y.Value == obj.valueList[1])
                                                            .Select(y => y.LevelId).FirstOrDefault()).Where(
                                                            z => !string.IsNullOrEmpty(z)).FirstOrDefault(),
                                        };

                                        // bShowCol is true only when some SelectList entry whose
                                        // Id equals djLevelId has a first option whose Value
                                        // equals column 2; the grade then prints without a suffix.
                                        // For example, if column 2 is 甲级 and that entry's first
                                        // option is 甲级, the line is 资质等级：甲级. With a different
                                        // grade or no level id it becomes 资质等级：乙级及以上. Any entry
                                        // whose Id matches must have at least one option, because
                                        // OptionList[0] is read.
                                        var bShowCol = !string.IsNullOrEmpty(objCondition.djLevelId) &&
                                                       prjFile.SelectList.Any(
                                                           x =>
                                                               x.Id == objCondition.djLevelId &&
                                                               x.OptionList[0].Value ==
                                                               objCondition.valueList[2]);

                                        // For grade values 监理 and 咨询(融资顾问) the 及以上 suffix is never
                                        // added, whatever bShowCol is.
                                        if (objCondition.valueList[2] == "监理" ||
                                            objCondition.valueList[2] == "咨询(融资顾问)")
                                        {
                                            txt = string.Format(
                                                "承包范围：{0} \r\n资质类型：{1}\r\n资质等级：{2}",
                                                objCondition.valueList[0],
                                                objCondition.valueList[1], objCondition.valueList[2]);
                                        }
                                        else
                                        {
                                            txt = string.Format(
                                                "承包范围：{0} \r\n资质类型：{1}\r\n资质等级：{2}{3}",
                                                objCondition.valueList[0],
                                                objCondition.valueList[1],
                                                objCondition.valueList[2],
                                                bShowCol ? "" : "及以上");
                                        }



                                        #endregion
                                    }
                                    else
                                    {
                                        // Personal rows read column 0 as the qualification name, 1
                                        // as the status, 2 as the specialty and 3 as the
                                        // certificate text. A status of exactly 已取得 or 已取得，并在有效期
                                        // labels column 3 as 证书编号; any other status labels it 有效期.
                                        // Every occurrence of 有效期至： is removed from column 3, and
                                        // a non-empty column 2 adds a 专业 line. For example, [工程师,
                                        // 已过期, "", 有效期至：ABC] prints 有效期：ABC with no 专业 line.
                                        if (obj.valueList[0] == "工程师")
                                        {
                                            if (obj.valueList[1] == "已取得" || obj.valueList[1] == "已取得，并在有效期")
                                            {
                                                txt = string.Format(
                                                    "职业资格名称：{0}\r\n证书有效状态：{1}\r\n证书编号：{2}", obj.valueList[0], obj.valueList[1],
                                                    string.IsNullOrEmpty(obj.valueList[3])
                                                        ? ""
                                                        : obj.valueList[3].Replace("有效期至：", ""));
                                                if (!string.IsNullOrEmpty(obj.valueList[2]))
                                                {
                                                    txt += string.Format("\r\n专业：{0}", obj.valueList[2]);
                                                }
                                            }
                                            else
                                            {
                                                txt = string.Format(
                                                    "职业资格名称：{0}\r\n证书有效状态：{1}\r\n有效期：{2}", obj.valueList[0], obj.valueList[1],
                                                    string.IsNullOrEmpty(obj.valueList[3])
                                                        ? ""
                                                        : obj.valueList[3].Replace("有效期至：", ""));
                                                if (!string.IsNullOrEmpty(obj.valueList[2]))
                                                {
                                                    txt += string.Format("\r\n专业：{0}", obj.valueList[2]);
                                                }
                                            }
                                        }
                                        else if (obj.valueList[0] == "注册城乡规划师" || obj.valueList[0] == "注册测绘师")
                                        {
                                            if (obj.valueList[1] == "已取得" || obj.valueList[1] == "已取得，并在有效期")
                                            {
                                                txt = string.Format(
                                                    "职业资格名称：{0}\r\n证书有效状态：{1}\r\n证书编号：{2}", obj.valueList[0], obj.valueList[1],
                                                    string.IsNullOrEmpty(obj.valueList[3])
                                                        ? ""
                                                        : obj.valueList[3].Replace("有效期至：", ""));
                                                if (!string.IsNullOrEmpty(obj.valueList[2]))
                                                {
                                                    txt += string.Format("\r\n专业：{0}", obj.valueList[2]);
                                                }
                                            }
                                            else
                                            {
                                                txt = string.Format(
                                                    "职业资格名称：{0}\r\n证书有效状态：{1}\r\n有效期：{2}", obj.valueList[0], obj.valueList[1],
                                                    string.IsNullOrEmpty(obj.valueList[3])
                                                        ? ""
                                                        : obj.valueList[3].Replace("有效期至：", ""));
                                                if (!string.IsNullOrEmpty(obj.valueList[2]))
                                                {
                                                    txt += string.Format("\r\n专业：{0}", obj.valueList[2]);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Any other non-empty qualification name follows the
                                            // same status rule and the same 专业 line as the
                                            // branches above.
                                            if (!string.IsNullOrEmpty(obj.valueList[0]))
                                            {
                                                if (obj.valueList[1] == "已取得" || obj.valueList[1] == "已取得，并在有效期")
                                                {
                                                    txt = string.Format(
                                                        "职业资格名称：{0}\r\n证书有效状态：{1}\r\n证书编号：{2}", obj.valueList[0], obj.valueList[1],
                                                        string.IsNullOrEmpty(obj.valueList[3])
                                                            ? ""
                                                            : obj.valueList[3].Replace("有效期至：", ""));
                                                    if (!string.IsNullOrEmpty(obj.valueList[2]))
                                                    {
                                                        txt += string.Format("\r\n专业：{0}", obj.valueList[2]);
                                                    }
                                                }
                                                else
                                                {
                                                    txt = string.Format(
                                                        "职业资格名称：{0}\r\n证书有效状态：{1}\r\n有效期：{2}", obj.valueList[0], obj.valueList[1],
                                                        string.IsNullOrEmpty(obj.valueList[3])
                                                            ? ""
                                                            : obj.valueList[3].Replace("有效期至：", ""));
                                                    if (!string.IsNullOrEmpty(obj.valueList[2]))
                                                    {
                                                        txt += string.Format("\r\n专业：{0}", obj.valueList[2]);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // With an empty column 0, the name line prints as
                                                // 职业资格名称： with nothing after it. Here the 专业 line is
                                                // appended after the status if/else, which gives the
                                                // same text as the other branches.
                                                if (obj.valueList[1] == "已取得" || obj.valueList[1] == "已取得，并在有效期")
                                                {
                                                    txt = string.Format(
                                                        "职业资格名称：{0}\r\n证书有效状态：{1}\r\n证书编号：{2}", obj.valueList[0], obj.valueList[1],
                                                        string.IsNullOrEmpty(obj.valueList[3])
                                                            ? ""
                                                            : obj.valueList[3].Replace("有效期至：", ""));
                                                }
                                                else
                                                {
                                                    txt = string.Format(
                                                        "职业资格名称：{0}\r\n证书有效状态：{1}\r\n有效期：{2}", obj.valueList[0], obj.valueList[1],
                                                        string.IsNullOrEmpty(obj.valueList[3])
                                                            ? ""
                                                            : obj.valueList[3].Replace("有效期至：", ""));
                                                }
                                                if (!string.IsNullOrEmpty(obj.valueList[2]))
                                                {
                                                    txt += string.Format("\r\n专业：{0}", obj.valueList[2]);
                                                }
                                            }
                                        }
                                    }

                                    // Each formatted row ends with CRLF, so a table's rows appear
                                    // one after another, one block per row.
                                    content += txt;
                                    content += "\r\n";
                                }
                            }
                        }

                        // After each table the trailing CRLF is trimmed and exactly one is added
                        // back. This keeps a single separator between the blocks of consecutive
                        // tables, and a matching table with no usable rows adds nothing net once
                        // some earlier text exists.
                        content = content.TrimEnd("\r\n");
                        content += "\r\n";
                    }
                }
            }

            // This last trim removes the final separator. Empty content therefore stays "" and
            // skips the header step below.
            content = content.TrimEnd("\r\n");

            if (!string.IsNullOrEmpty(content))
            {
                // Enterprise text gets the fixed header line 承包范围与企业资质等级 in front and one CRLF at
                // the end. Personal text gets a SelectTable label chosen by tableCode; no line
                // break is added between the label and the rows, and no trailing CRLF is added.
                if (isQyzz)
                {
                    content = "承包范围与企业资质等级\r\n" + content + "\r\n";
                }
                else
                {
                    var str = "";
                    // Only the four constant table codes below select a label. Any other tableCode
                    // leaves str empty, so the content is returned without a prefix.
                    switch (tableCode)
                    {
                        case TbrKczzTableCode:
                            str = SelectTable.Kcfzr;
                            break;
                        case TbrSjzzTableCode:
                            str = SelectTable.Sjfzr;
                            break;
                        case TbrSgzzTableCode:
                            str = SelectTable.Sgfzr;
                            break;
                        case XmjlzzTableCode:
                            str = SelectTable.Xmjl;
                            break;
                    }

                    content = str + content;
                }
            }
            return content;

        }

        /// <summary>
        /// 设计负责人执业资格及证号
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="prjTables"></param>
        /// <param name="tableCode"></param>
        /// <param name="isQyzz"></param>
        /// <returns></returns>
        private static string GetSjfzrzzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            // Walks tables, rows and cells exactly as the survey builder does: the same 序号2 skip
            // and the same three-cell minimum. It differs in padding, in the enterprise lookup and
            // in its header line.
            var tbrKczzTable = prjTables.Where(t => t.Code == tableCode);
            var content = "";
            if (tbrKczzTable != null && tbrKczzTable.Count() > 0)
            {
                foreach (var item in tbrKczzTable)
                {
                    var spItems = item.TabRows;
                    if (spItems != null && spItems.Count > 0)
                    {
                        foreach (var spItem in spItems)
                        {
                            if (spItem.TabRows != null && spItem.TabRows.Count > 0)
                            {
                                var obj = new
                                {
                                    valueList = new List<string>()
                                };

                                foreach (var rowInfo in spItem.TabRows)
                                {
                                    var mxInfo = rowInfo.Value;
                                    if (mxInfo.Name != "序号2")
                                    {
                                        obj.valueList.Add(mxInfo.Value);
                                    }
                                }

                                if (obj.valueList.Count >= 3)
                                {
                                    // The padding loop that follows fills rows up to eight values,
                                    // because the enterprise branch reads as far as column 7. For
                                    // example, kept cells [A, B, C] become [A, B, C, "", "", "",
                                    // "", ""].
                                    var txt = "";
                                    while (obj.valueList.Count < 8) obj.valueList.Add("");
                                    if (isQyzz)
                                    {
                                        #region 企业资质

                                        var objCondition = new
                                        {
                                            valueList = obj.valueList
                                        };
                                        // djLevelId stays "" when columns 2, 3, 4, 5 and 1 are all
                                        // empty. An empty id makes bShowCol false, so the printed
                                        // grade gets 及以上.
                                        var djLevelId = "";

                                        // Only the first non-empty column is used, checked in the
                                        // order 2, 3, 4, 5, 1. Each of these columns is matched
                                        // against a different SelectList entry, and once one is
                                        // non-empty the later columns are ignored even if no level
                                        // id is found.
                                        if (!string.IsNullOrEmpty(objCondition.valueList[2]))
                                        {

                                            // Column 2 is looked up in the entry whose Name is
                                            // this literal. The literal contains embedded CRLFs,
                                            // so the entry's Name must match it exactly, line
                                            // breaks included.
                                            djLevelId =
                                                prjFile.SelectList.Where(
                                                    x =>
                                                        x.Name == "企业\r\n资质\r\n（资信）\r\n等级")
                                                    .Select(
                                                        x =>
                                                            x.OptionList.Where(y => y.Value == objCondition.valueList[2])
                                                                .Select(y => y.LevelId).FirstOrDefault()).Where(
                                                                z => !string.IsNullOrEmpty(z)).FirstOrDefault();
                                        }
                                        else if (!string.IsNullOrEmpty(objCondition.valueList[3]))
                                        {
                                            // Column 7 is never printed. It only names the
                                            // SelectList entry in which column 3's value is looked
                                            // up.
                                            djLevelId =
                                                prjFile.SelectList.Where(
                                                    x =>
                                                        x.Name == objCondition.valueList[7])
                                                    .Select(
                                                        x =>
                                                            x.OptionList.Where(y => y.Value == objCondition.valueList[3])
                                                                .Select(y => y.LevelId).FirstOrDefault()).Where(
                                                                z => !string.IsNullOrEmpty(z)).FirstOrDefault();
                                        }
                                        else if (!string.IsNullOrEmpty(objCondition.valueList[4]))
                                        {
                                            // This lookup and the next two match x.Id rather than
                                            // x.Name, so the literal must equal the entry's Id.
                                            // The CRLFs embedded in the literals must match as
                                            // well.
                                            djLevelId =
                                                prjFile.SelectList.Where(
                                                    x =>
                                                        x.Id == "人防工程设计与施工资质（资信）等级")
                                                    .Select(
                                                        x =>
                                                            x.OptionList.Where(y => y.Value == objCondition.valueList[4])
                                                                .Select(y => y.LevelId).FirstOrDefault()).Where(
                                                                z => !string.IsNullOrEmpty(z)).FirstOrDefault();
                                        }
                                        else if (!string.IsNullOrEmpty(objCondition.valueList[5]))
                                        {
                                            djLevelId = prjFile.SelectList.Where(
                                                    x =>
                                                        x.Id == "电子与智能化\r\n工程专业承包\r\n（资信）等\r\n级")
                                                    .Select(
                                                        x =>
                                                            x.OptionList.Where(y => y.Value == objCondition.valueList[5])
                                                                .Select(y => y.LevelId).FirstOrDefault()).Where(
                                                                z => !string.IsNullOrEmpty(z)).FirstOrDefault();

                                        }

                                        else if (!string.IsNullOrEmpty(objCondition.valueList[1]))
                                        {
                                            djLevelId =
                                                prjFile.SelectList.Where(
                                                    x =>
                                                        x.Id == "城乡规划编制\r\n（资信）等级")
                                                    .Select(
                                                        x =>
                                                            x.OptionList.Where(y => y.Value == objCondition.valueList[1])
                                                                .Select(y => y.LevelId).FirstOrDefault()).Where(
                                                                z => !string.IsNullOrEmpty(z)).FirstOrDefault();

                                        }

                                        // Here the comparison uses column 6, the printed grade.
                                        // The suffix is dropped only when that grade equals the
                                        // first option Value of the SelectList entry whose Id is
                                        // djLevelId.
                                        var bShowCol = !string.IsNullOrEmpty(djLevelId) &&
                                                       prjFile.SelectList.Any(
                                                           x =>
                                                               x.Id == djLevelId &&
                                                               x.OptionList[0].Value ==
                                                               objCondition.valueList[6]);

                                        // Prints columns 0 to 6 on seven labeled lines. This
                                        // builder has no 监理 or 咨询 exception, so every row whose
                                        // grade fails the bShowCol check ends with 及以上.
                                        txt = string.Format(
                                            "专业资格名称：{0}\r\n包段名称：{1}\r\n项目报告编号：{2}\r\n设计专业序列：{3}\r\n设计专业：{4}\r\n资质类型：{5}\r\n资质等级：{6}{7}",
                                            objCondition.valueList[0], objCondition.valueList[1],
                                            objCondition.valueList[2], objCondition.valueList[3],
                                            objCondition.valueList[4],
                                            objCondition.valueList[5],
                                            objCondition.valueList[6],
                                            bShowCol ? "" : "及以上");



                                        #endregion
                                    }

                                    else
                                    {

                                        // Only 注册土木工程师 uses the status wording. When column 3 is
                                        // empty, the status is passed through ReplaceFirst with
                                        // 已取得，并在有效期 and an empty replacement, and the 证书编号 line
                                        // prints blank. When column 3 has text, the status prints
                                        // unchanged and column 3 is printed with 有效期至： removed.
                                        if (obj.valueList[0] == "注册土木工程师")
                                        {
                                            if (string.IsNullOrEmpty(obj.valueList[3]))
                                            {
                                                txt = string.Format("职业资格名称：{0}\r\n证书有效状态：{1}\r\n证书编号：{2}", obj.valueList[0],
                                                    obj.valueList[1].ReplaceFirst("已取得，并在有效期", ""),
                                                    string.IsNullOrEmpty(obj.valueList[3])
                                                        ? ""
                                                        : obj.valueList[3].Replace("有效期至：", ""));
                                            }
                                            else
                                            {
                                                txt = string.Format(
                                                    "职业资格名称：{0}\r\n证书有效状态：{1}\r\n证书编号：{2}", obj.valueList[0], obj.valueList[1],
                                                    string.IsNullOrEmpty(obj.valueList[3])
                                                        ? ""
                                                        : obj.valueList[3].Replace("有效期至：", ""));
                                            }
                                        }
                                        else
                                        {
                                            // For any other name, column 1 is printed as the
                                            // qualification name and column 2 as the certificate
                                            // number. Column 0 and columns 3 to 7 are not printed.
                                            txt = string.Format("专业资格名称：{0}\r\n证书编号：{1}", obj.valueList[1], obj.valueList[2]);
                                        }
                                    }
                                    // Rows are joined with CRLF, the same way as in the survey
                                    // builder.
                                    content += txt;
                                    content += "\r\n";
                                }
                            }
                        }

                        // The per-table trim and re-add keep a single separator between tables, as
                        // in the survey builder.
                        content = content.TrimEnd("\r\n");
                        content += "\r\n";
                    }
                }
            }
            content = content.TrimEnd("\r\n");

            // Empty content returns "" without a header. Otherwise the header line depends on
            // isQyzz, as shown below.
            if (!string.IsNullOrEmpty(content))
            {
                if (isQyzz)
                {
                    // The enterprise header differs from the other two builders: here it is
                    // 设计专业与企业资质（资信）等级, followed by one trailing CRLF.
                    content = "设计专业与企业资质（资信）等级\r\n" + content + "\r\n";
                }
                else
                {
                    var str = "";
                    // Uses the same four-case label switch as the survey builder. Unknown codes
                    // get no prefix.
                    switch (tableCode)
                    {
                        case TbrKczzTableCode:
                            str = SelectTable.Kcfzr;
                            break;
                        case TbrSjzzTableCode:
                            str = SelectTable.Sjfzr;
                            break;
                        case TbrSgzzTableCode:
                            str = SelectTable.Sgfzr;
                            break;
                        case XmjlzzTableCode:
                            str = SelectTable.Xmjl;
                            break;
                    }

                    content = str + content;
                }
            }
            return content;
        }

        /// <summary>
        /// 项目负责人执业资格及证号/施工负责人执业资格及证号
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="prjTables"></param>
        /// <param name="tableCode"></param>
        /// <param name="isQyzz"></param>
        /// <returns></returns>
        private static string GetSgfzrzzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            // Walks tables, rows and cells like the other builders and keeps the three-cell
            // minimum. Unlike them, it has no padding loop, so the formats below see only the
            // cells actually present in the row.
            var tbrKczzTable = prjTables.Where(t => t.Code == tableCode);
            var content = "";
            if (tbrKczzTable != null && tbrKczzTable.Count() > 0)
            {
                foreach (var item in tbrKczzTable)
                {
                    var spItems = item.TabRows;
                    if (spItems != null && spItems.Count > 0)
                    {
                        foreach (var spItem in spItems)
                        {
                            if (spItem.TabRows != null && spItem.TabRows.Count > 0)
                            {
                                var obj = new
                                {
                                    valueList = new List<string>()
                                };

                                foreach (var rowInfo in spItem.TabRows)
                                {
                                    var mxInfo = rowInfo.Value;
                                    if (mxInfo.Name != "序号2")
                                    {
                                        obj.valueList.Add(mxInfo.Value);
                                    }
                                }

                                if (obj.valueList.Count >= 3)
                                {

                                    var txt = "";
                                    if (isQyzz)
                                    {
                                        #region 企业资质

                                        // Same level lookup as in the survey builder: take the
                                        // entry whose Name equals column 0, then the option whose
                                        // Value equals column 1, and keep the first non-empty
                                        // LevelId.
                                        var objCondition = new
                                        {
                                            valueList = obj.valueList,
                                            djLevelId = prjFile.SelectList.Where(
                                                    x =>
                                                        x.Name == obj.valueList[0])
                                                .Select(
                                                    x =>
                                                        x.OptionList.Where(y => y.Value == obj.valueList[1])
                                                            .Select(y => y.LevelId).FirstOrDefault()).Where(
                                                            z => !string.IsNullOrEmpty(z)).FirstOrDefault()
                                        };

                                        // The suffix rule is the same as in the survey builder.
                                        // The grade in column 2 must equal the first option of the
                                        // entry whose Id is djLevelId for 及以上 to be left off.
                                        var bShowCol = !string.IsNullOrEmpty(objCondition.djLevelId) &&
                                                       prjFile.SelectList.Any(
                                                           x =>
                                                               x.Id == objCondition.djLevelId &&
                                                               x.OptionList[0].Value ==
                                                               objCondition.valueList[2]);

                                        // 监理 and 咨询(融资顾问) grades never get the 及以上 suffix.
                                        if (objCondition.valueList[2] == "监理" ||
                                            objCondition.valueList[2] == "咨询(融资顾问)")
                                        {
                                            txt = string.Format(
                                                "承包范围：{0} \r\n资质类型：{1}\r\n资质等级：{2}",
                                                objCondition.valueList[0],
                                                objCondition.valueList[1], objCondition.valueList[2]);
                                        }
                                        else
                                        {
                                            txt = string.Format(
                                                "承包范围：{0} \r\n资质类型：{1}\r\n资质等级：{2}{3}",
                                                objCondition.valueList[0],
                                                objCondition.valueList[1],
                                                objCondition.valueList[2],
                                                bShowCol ? "" : "及以上");
                                        }

                                        #endregion
                                    }


                                    else
                                    {
                                        // 注册建造师 rows read column 1 as the validity text rather
                                        // than as a status, with every 有效期至： removed, and column 2
                                        // as an optional specialty. No certificate-number line is
                                        // printed for them. For example, [注册建造师, 有效期至：X, 建筑]
                                        // prints 有效期：X followed by 专业：建筑.
                                        if (obj.valueList[0] == "注册建造师")
                                        {
                                            txt = string.Format("职业资格名称：{0}\r\n有效期：{1}", obj.valueList[0],
                                                obj.valueList[1].Replace("有效期至：", ""));
                                            if (!string.IsNullOrEmpty(obj.valueList[2]))
                                            {
                                                txt += string.Format("\r\n专业：{0}", obj.valueList[2]);
                                            }
                                        }
                                        else if (!string.IsNullOrEmpty(obj.valueList[0]))
                                        {
                                            // Other named certificates follow the status rule. 已取得
                                            // or 已取得，并在有效期 labels column 3 as 证书编号, and any other
                                            // status labels it 有效期.
                                            if (obj.valueList[1] == "已取得" || obj.valueList[1] == "已取得，并在有效期")
                                            {
                                                txt = string.Format(
                                                    "职业资格名称：{0}\r\n证书有效状态：{1}\r\n证书编号：{2}", obj.valueList[0], obj.valueList[1],
                                                    string.IsNullOrEmpty(obj.valueList[3])
                                                        ? ""
                                                        : obj.valueList[3].Replace("有效期至：", ""));
                                                if (!string.IsNullOrEmpty(obj.valueList[2]))
                                                {
                                                    txt += string.Format("\r\n专业：{0}", obj.valueList[2]);
                                                }
                                            }
                                            else
                                            {
                                                txt = string.Format(
                                                    "职业资格名称：{0}\r\n证书有效状态：{1}\r\n有效期：{2}", obj.valueList[0], obj.valueList[1],
                                                    string.IsNullOrEmpty(obj.valueList[3])
                                                        ? ""
                                                        : obj.valueList[3].Replace("有效期至：", ""));
                                                if (!string.IsNullOrEmpty(obj.valueList[2]))
                                                {
                                                    txt += string.Format("\r\n专业：{0}", obj.valueList[2]);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // With an empty name, the same status rule applies and
                                            // the 专业 line is added after the if/else.
                                            if (obj.valueList[1] == "已取得" || obj.valueList[1] == "已取得，并在有效期")
                                            {
                                                txt = string.Format(
                                                    "职业资格名称：{0}\r\n证书有效状态：{1}\r\n证书编号：{2}", obj.valueList[0], obj.valueList[1],
                                                    string.IsNullOrEmpty(obj.valueList[3])
                                                        ? ""
                                                        : obj.valueList[3].Replace("有效期至：", ""));
                                            }
                                            else
                                            {
                                                txt = string.Format(
                                                    "职业资格名称：{0}\r\n证书有效状态：{1}\r\n有效期：{2}", obj.valueList[0], obj.valueList[1],
                                                    string.IsNullOrEmpty(obj.valueList[3])
                                                        ? ""
                                                        : obj.valueList[3].Replace("有效期至：", ""));
                                            }
                                            if (!string.IsNullOrEmpty(obj.valueList[2]))
                                            {
                                                txt += string.Format("\r\n专业：{0}", obj.valueList[2]);
                                            }
                                        }
                                    }

                                    // Each row's text ends with CRLF before the next row is
                                    // appended.
                                    content += txt;
                                    content += "\r\n";
                                }
                            }
                        }

                        // Keeps a single CRLF between the blocks of consecutive tables.
                        content = content.TrimEnd("\r\n");
                        content += "\r\n";
                    }
                }
            }

            // Removes the final separator, so a result with no usable rows stays "".
            content = content.TrimEnd("\r\n");

            if (!string.IsNullOrEmpty(content))
            {
                if (isQyzz)
                {
                    // The enterprise header is the same one the survey builder uses.
                    content = "承包范围与企业资质等级\r\n" + content + "\r\n";
                }
                else
                {
                    var str = "";
                    // Uses the same four-case label switch. Any other tableCode adds no prefix.
                    switch (tableCode)
                    {
                        case TbrKczzTableCode:
                            str = SelectTable.Kcfzr;
                            break;
                        case TbrSjzzTableCode:
                            str = SelectTable.Sjfzr;
                            break;
                        case TbrSgzzTableCode:
                            str = SelectTable.Sgfzr;
                            break;
                        case XmjlzzTableCode:
                            str = SelectTable.Xmjl;
                            break;
                    }

                    content = str + content;
                }
            }

            return content;
        }

        #endregion

        /// <summary>
        /// 表格是否可清除数据
        /// </summary>
        public override bool IsTableCanClearData(string code)
        {
            // Returns true only for codes listed in ClearableTableCodes. LINQ Contains on a string
            // array uses ordinal, case-sensitive equality, so the code must match an entry
            // exactly, and a null code returns false.
            return ClearableTableCodes.Contains(code);
        }

        /// <summary>
        /// 报价文件表格代码和联动字段代码
        /// </summary>
        static Dictionary<string, string> _LocationFieldCodeDictionary = new Dictionary<string, string>
        {
            { TbrKczzTableCode,"108"},
            { TbrSjzzTableCode,"108"},
            { TbrSgzzTableCode,"108"},
            { XmjlzzTableCode,"108"},
        };

        /// <summary>
        /// 联动字段代码
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetLocationFieldCode(string code)
        {
            // Looks the code up in _LocationFieldCodeDictionary, which maps all four of its table
            // codes to field code 108. Codes not in the map, for example KcfzrzzTableCode, return
            // string.Empty. A null code makes ContainsKey throw ArgumentNullException.
            if (_LocationFieldCodeDictionary.ContainsKey(code))
            {
                return _LocationFieldCodeDictionary[code];
            }
            return string.Empty;
        }


        /// <summary>
        /// 联动列表 --采购人电子标书相关配置
        /// </summary>
        public static string[] JsbOutputCodes =
        {
            "QZ04300010",
            "QZ04300015",
            "QZ04300020",
            "QZ04300025",
            "QZ04300030",
            "QZ04300035",
            "QZ04300040",
            "QZ04300045",
            "QZ04300050",
            "QZ04300055",
            "QZ04300060",
            "QZ04300065",
            "QZ04300070",
            "QZ04300075",
            "QZ04300080",
            "QZ04300085",
            "QZ04300090",
            "QZ04300095",
            "QZ04300100",
            "QZ04300105",
            "QZ04300110",
            "QZ04300115",
            "QZ04300120",
            "QZ04300125",
            "QZ04300130",
            "QZ04300135",
            "QZ04300140",
            "QZ04300145",
            "QZ04300150",
            "QZ04300155",
            "QZ04300165",
            "QZ04300160"

        };

        /// <summary>
        /// 联动列表 --投标人电子标书编码
        /// </summary>
        public static string[] SwbOutputCodes =
        {
            "QZ04300010",
            "QZ04300015",
            "QZ04300020",
            "QZ04300025",
            "QZ04300029",
            "QZ04300035",
            "QZ04300031",
            "QZ04300032",
            "QZ04300033",
            "QZ04300034",
            "QZ04300040",
            "QZ04300045",
            "QZ04300050",
            "QZ04300055",
            "QZ04300056"

        };


    }
}
