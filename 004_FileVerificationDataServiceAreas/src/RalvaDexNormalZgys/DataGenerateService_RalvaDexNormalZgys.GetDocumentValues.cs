/*
 * Builds the set of text values that a Word template of this area is filled with, by mapping one
 * project's data onto the numbered DocString slots of a ReflectModel. Values come from two places:
 * entries of the project number list, matched by their WordFieldName key, and the first element of
 * three collections carried on the WordReflectInfo. The same source value is often written to many
 * slots, so several template positions show one field. The class keeps no state between calls, and
 * the result depends only on the two arguments.
 */
using FileVerification.IDataService;
using FileVerification.Model;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.DataService.Areas.RalvaDexNormalZgys
{
    /// <summary>
    /// 附件.非暂估(最高投标限价).管理员 数据处理类
    /// </summary>
    public partial class DataGenerateService_RalvaDexNormalZgys : IDataGenerateService
    {
        /// <summary>
        /// Every slot is always a non-null string: a missing key, an empty or null collection, or a
        /// null Value or Name or Sum all collapse to "". Both arguments must be non-null, because
        /// the lookups call LINQ FirstOrDefault directly on numberInfoList, which throws
        /// ArgumentNullException on a null source, and they read info's properties without a null
        /// check. Only the first element of ZgysList, TzxeCtrl and TzxeZKCtrl is read, and any
        /// further elements are ignored.
        /// </summary>
        public ReflectModel GetDocumentValues(WordReflectInfo info, List<ProjectNumberInfo> numberInfoList)
        {
            // Each slot runs its own linear search of numberInfoList, and key matching uses exact,
            // case-sensitive string equality. If a key appears twice, the first entry in list
            // order wins. For example, with entries 项目编号 = "A-01" and 项目编号 = "B-02" and no 项目名称
            // entry, DocString1, 5 and 8 get "A-01", while DocString2 and 6 get "". The longer
            // ternary form used for 项目名称 also gives "" when the entry or its Value is null, so it
            // behaves the same as the ?? "" form. Sum is placed as it is, with no number
            // formatting in this method. Slot numbers are not filled in order (95 and 96 sit
            // between 22 and 23), but each assignment is independent, so the order does not change
            // the result.
            return new ReflectModel
            {
                DocString1 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString2 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称")?.Value == null ? "" : numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称").Value),//项目名称
                DocString3 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "建设单位名称")?.Value ?? ""),//建设单位名称
                DocString4 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "工程类型")?.Value ?? ""),//工程类型
                DocString5 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString6 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称")?.Value == null ? "" : numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称").Value),//项目名称
                DocString7 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "计价定额名称")?.Value ?? ""),//计价定额名称
                DocString8 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString9 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "建设单位名称")?.Value ?? ""),//建设单位名称
                DocString10 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "计价定额名称")?.Value ?? ""),//计价定额名称
                DocString11 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString12 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称")?.Value == null ? "" : numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称").Value),//项目名称
                DocString13 = info.ZgysList?.FirstOrDefault()?.Name ?? "",//暂估单名称
                DocString14 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString15 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString16 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString17 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称")?.Value == null ? "" : numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称").Value),//项目名称
                DocString18 = info.ZgysList?.FirstOrDefault()?.Name ?? "",//暂估单名称
                DocString19 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString20 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString21 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString22 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称")?.Value == null ? "" : numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称").Value),//项目名称
                DocString95 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString96 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称")?.Value == null ? "" : numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称").Value),//项目名称
                DocString23 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString24 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "建设单位名称")?.Value ?? ""),//建设单位名称
                DocString25 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "招标投标机构")?.Value ?? ""),//招标投标机构
                DocString26 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "委托单位")?.Value ?? ""),//委托单位
                DocString27 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString28 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称")?.Value == null ? "" : numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称").Value),//项目名称
                DocString29 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "工程类型")?.Value ?? ""),//工程类型
                DocString30 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString31 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称")?.Value == null ? "" : numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称").Value),//项目名称
                DocString32 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "计价定额名称")?.Value ?? ""),//计价定额名称
                DocString33 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString34 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString35 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "建设单位名称")?.Value ?? ""),//建设单位名称
                DocString36 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString37 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称")?.Value == null ? "" : numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称").Value),//项目名称
                DocString38 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "计价定额名称")?.Value ?? ""),//计价定额名称
                DocString39 = info.ZgysList?.FirstOrDefault()?.Name ?? "",//暂估单名称
                DocString40 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString41 = info.ZgysList?.FirstOrDefault()?.Name ?? "",//暂估单名称
                DocString42 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString43 = info.ZgysList?.FirstOrDefault()?.Name ?? "",//暂估单名称
                DocString44 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString45 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称")?.Value == null ? "" : numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称").Value),//项目名称
                DocString46 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称")?.Value == null ? "" : numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称").Value),//项目名称
                DocString47 = info.ZgysList?.FirstOrDefault()?.Name ?? "",//暂估单名称
                DocString48 = info.ZgysList?.FirstOrDefault()?.Name ?? "",//暂估单名称
                DocString49 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString50 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString51 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString52 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString53 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString54 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString55 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString56 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString57 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString58 = info.TzxeZKCtrl?.FirstOrDefault()?.Name ?? "",//暂估单折扣名称
                DocString59 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称")?.Value == null ? "" : numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称").Value),//项目名称
                DocString60 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString61 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "建设单位名称")?.Value ?? ""),//建设单位名称
                DocString62 = info.TzxeZKCtrl?.FirstOrDefault()?.Name ?? "",//暂估单折扣名称
                DocString63 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "计价定额名称")?.Value ?? ""),//计价定额名称
                DocString64 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString65 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称")?.Value == null ? "" : numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称").Value),//项目名称
                DocString66 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "计价定额名称")?.Value ?? ""),//计价定额名称
                DocString67 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString68 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "建设单位名称")?.Value ?? ""),//建设单位名称
                DocString69 = info.TzxeZKCtrl?.FirstOrDefault()?.Name ?? "",//暂估单折扣名称
                DocString70 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "计价定额名称")?.Value ?? ""),//计价定额名称
                DocString71 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString72 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称")?.Value == null ? "" : numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称").Value),//项目名称
                DocString73 = info.TzxeZKCtrl?.FirstOrDefault()?.Name ?? "",//暂估单折扣名称
                DocString74 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString75 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称")?.Value == null ? "" : numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称").Value),//项目名称
                DocString76 = info.TzxeZKCtrl?.FirstOrDefault()?.Name ?? "",//暂估单折扣名称
                DocString77 = info.TzxeZKCtrl?.FirstOrDefault()?.Name ?? "",//暂估单折扣名称
                DocString78 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString79 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString80 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称")?.Value == null ? "" : numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目名称").Value),//项目名称
                DocString81 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString82 = info.ZgysList?.FirstOrDefault()?.Name ?? "",//暂估单名称
                DocString83 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString84 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString85 = info.ZgysList?.FirstOrDefault()?.Name ?? "",//暂估单名称
                DocString86 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString87 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString88 = info.ZgysList?.FirstOrDefault()?.Name ?? "",//暂估单名称
                DocString89 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString90 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString91 = (numberInfoList.FirstOrDefault(x => x.WordFieldName == "项目编号")?.Value ?? ""),//项目编号
                DocString92 = info.TzxeZKCtrl?.FirstOrDefault()?.Name ?? "",//暂估单折扣名称
                DocString93 = info.TzxeCtrl?.FirstOrDefault()?.Sum ?? "",//最高投标限价
                DocString94 = info.TzxeZKCtrl?.FirstOrDefault()?.Value ?? "",//暂估单折扣值
            };
        }
    }
}
