/*
 * Fills the shared StaticObj caches that Word filling reads, using a bidder file's project entries
 * and its table coded "3-44". Each selected project entry is matched by Name to a validation rule,
 * which decides the cache key, whether checkbox keys are stored, and how date values are
 * formatted. The table's main row then supplies bidder and legal-representative fields, and its
 * other rows are combined into consortium summaries. For most keys it also records a "□name□"
 * marker as the field's empty value. Text and checkbox caches are reset on each call, but the
 * empty-value cache keeps its earlier entries.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using Caliburn.Micro;

using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Welvovio.VmBuss
{
    public partial class WordEditVmBuss_Welvovio : WordeEditVmBussBase
    {
        /// <summary>
        /// Adds nothing of its own; the window manager and message box service go straight to the
        /// base class.
        /// </summary>
        public WordEditVmBuss_Welvovio(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// 准备word中文本表示字段的值
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="ids"></param>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Only these two caches are cleared; WordTextFieldEmptyValueCache keeps entries from
            // earlier calls, and the AddOrUpdate calls below overwrite them key by key.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();

            // A null ids selects every project entry; otherwise only entries whose Name is in ids.
            // An empty list selects none, yet the table section below still runs.
            IList<ProjectNumberInfo> numberInfos = ids == null ?
                prjFileInfo.ProjectInfoList :
                prjFileInfo.ProjectInfoList.Where(a => { return ids.Contains(a.Name); }).ToList();

            foreach (var info in numberInfos)
            {
                // This check looks only for info.Name as a key. Values stored under a
                // WordFieldName or Code are not caught here; for those, TryAdd below keeps the
                // first value written.
                if (StaticObj.WordTextFieldValueCache.ContainsKey(info.Name)) { continue; }

                //获取对应字段规则
                ValidateInfo validateInfo = prjFileInfo.ValidateList.FirstOrDefault(a => { return a.Name == info.Name; });

                // Project entries with no validation rule of the same Name are not written to any
                // cache.
                if (validateInfo != null)
                {
                    //判断带WordFieldName的单选与复选控件等，存入对应的名称及对应的空值数据
                    if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        // The marker is "□" + rule name + "□", keyed by the Word field name, so a
                        // later rule with the same field name replaces the marker.
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, @"□" + validateInfo.Name + @"□", (a, b) =>
                       {
                           return @"□" + validateInfo.Name + @"□";
                       });
                    }
                    //判断是否为CheckBox
                    if (validateInfo.IsCheckBox == "True" && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        // The key joins field name and value with '@', e.g. field "F" with value
                        // "V" gives "F@V". IsCheckBox must equal the exact string "True".
                        StaticObj.WordCheckBoxValueCache.TryAdd($"{validateInfo.WordFieldName}@{info.Value}", info.Value);
                    }
                    //判断是否多选，且字段有内容
                    if (validateInfo.Type == "checkboxlist" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                    {
                        // The option list comes from the SelectList entry whose Name equals
                        // CheckBoxType. If none matches, no option keys are stored.
                        SelectInfo vm = prjFileInfo.SelectList.Where(a => { return a.Name == validateInfo.CheckBoxType; }).FirstOrDefault();
                        Dictionary<string, string> keyValues = new Dictionary<string, string>();
                        // This unbraced if governs the whole foreach below.
                        if (vm != null)
                        foreach (OptionInfo option in vm.OptionList)
                        {
                            // Keys use the same "field@value" form as single checkboxes, one per
                            // option.
                            string wordFieldName = $"{validateInfo.WordFieldName}@{option.Value}";
                            if (!string.IsNullOrEmpty(info.Value))
                            {
                                // The entered value is a comma-separated list, matched against
                                // option.Value or, unless CheckBoxValueMember is "Value", against
                                // option.Idx. E.g. value "1,3" with Idx 3 and Value "B" stores key
                                // "F@B" mapped to "B".
                                bool res = info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "Value" ? option.Value : option.Idx.ToString());
                                //word中程序已提前预埋所有空格，将option.Value存入，在word中将对应option.Value的字符进行替换即可
                                if (res) { StaticObj.WordCheckBoxValueCache.TryAdd(wordFieldName, option.Value); }
                            }
                        }
                    }
                    // The raw value is kept unless the type is a date type and the value parses as
                    // a date.
                    string val = info.Value;
                    //判断是否为日期格式
                    if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out DateTime dt))
                    {
                        // "date" keeps a two-digit month and drops the day.
                        val = dt.ToString("yyyy年MM月");
                    }
                    else if (validateInfo.Type.ToLower() == "datedm" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out DateTime dt2))
                    {
                        // "datedm" writes year, month and day with no leading zeros.
                        val = dt2.ToString("yyyy年M月d日");
                    }
                    else if (validateInfo.Type.ToLower() == "datedt" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out DateTime dt3))
                    {
                        // "datedt" adds hour and minute after the day, again without leading
                        // zeros.
                        val = dt3.ToString("yyyy年M月d号 H时m分");
                    }
                    // The key is the Word field name if set, else Code, else the entry Name.
                    // TryAdd keeps the first value when two entries map to one key.
                    if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                    {
                        StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, val);
                    }
                    else
                    {
                        StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, val);
                    }

                    // When set, DefaultValue replaces the value just stored under the same key,
                    // whatever was entered.
                    if (validateInfo.IsInitValueByDefaultValue)
                    {
                        StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (key, v) =>
                        {
                            return validateInfo.DefaultValue;
                        });
                    }
                }
            }

            // 存储所有不可重复值对应的空白符号
            ProjectTable info2 = prjFileInfo.ProjectTableList.FirstOrDefault(a => a.Code == "3-44");
            // Without a "3-44" table, none of the fixed bidder and consortium keys or their
            // markers are touched.
            if (info2 != null)
            {
                // The main row is the first row with IsColRepeat set, else the first row. It stays
                // null when the table has no rows.
                ProjectSpecializedRowInfo itemRowRepeat = null;

                if (info2.TabRows != null && info2.TabRows.Count > 0)
                {
                    itemRowRepeat = info2.TabRows.FirstOrDefault(a => a.IsColRepeat);

                    if (itemRowRepeat == null)
                    {
                        itemRowRepeat = info2.TabRows[0];
                    }
                }

                // Each fixed field reads one column of the main row, or "" without one.
                // AddOrUpdate overwrites any value the loop above stored under the same key.
                var bidderName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["col1"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("投标人/响应人",bidderName, (key, v) =>
                {
                    return bidderName;
                });

                // Column "col6" feeds the credit-code / ID-number field.
                var xyCode = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["col6"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("统一社会信用代码/身份证号",xyCode, (key,v) =>
                {
                    return xyCode;
                });

                // The name and ID fields come from "col13" and "col10", in that order.
                var frdbName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["col13"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("法定代表人姓名",frdbName,(key, v) =>
                {
                    return frdbName;
                });

                var frdbsfz = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["col10"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("法定代表人身份证", frdbsfz, (key, v) =>
                {
                    return frdbsfz;
                });

                // Column "col4" feeds the consortium-member-unit field.
                var fdzs = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["col4"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("组建联合体成员单位名称", fdzs, (key, v) =>
                {
                    return fdzs;
                });

                // Columns "col15", "col16" and "col17" feed sex, age and position.
                var fdrxb = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["col15"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("法定代表人性别", fdrxb, (key, v) =>
                {
                    return fdrxb;
                });

                var fdrnl = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["col16"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("法定代表人年龄", fdrnl, (key, v) =>
                {
                    return fdrnl;
                });

                var fdrzw = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["col17"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("法定代表人职务", fdrzw, (key, v) =>
                {
                    return fdrzw;
                });

                // Markers for the fixed fields are written even when the table has no main row.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("投标人/响应人", @"□投标人/响应人□", (p, q) =>
                {
                    return @"□投标人/响应人□";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("统一社会信用代码/身份证号", @"□统一社会信用代码/身份证号□", (p, q) =>
                {
                    return @"□统一社会信用代码/身份证号□";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("法定代表人姓名", @"□法定代表人姓名□", (p, q) =>
                {
                    return @"□法定代表人姓名□";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("法定代表人身份证", @"□法定代表人身份证□", (p, q) =>
                {
                    return @"□法定代表人身份证□";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("组建联合体成员单位名称", @"□组建联合体成员单位名称□", (p, q) =>
                {
                    return @"□组建联合体成员单位名称□";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("法定代表人性别", @"□法定代表人性别□", (p, q) =>
                {
                    return @"□法定代表人性别□";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("法定代表人年龄", @"□法定代表人年龄□", (p, q) =>
                {
                    return @"□法定代表人年龄□";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("法定代表人职务", @"□法定代表人职务□", (p, q) =>
                {
                    return @"□法定代表人职务□";
                });

                // Consortium fields are written only when a main row exists. Otherwise they stay
                // absent from the text cache, which was cleared at the start.
                if (itemRowRepeat != null)
                {
                    // gein, yis and eis collect one text block per non-main row. san collects unit
                    // names and starts with the main row's name, so the joined list leads with it.
                    List<string> gein = new List<string>();
                    List<string> yis = new List<string>();
                    List<string> eis = new List<string>();
                    List<string> san = new List<string> { itemRowRepeat.TabRows["col1"].Value };

                    // Numbering starts at 2 because the main row counts as the first member. The
                    // number is passed to Helper.ToChinese to make each item's label.
                    var rown = 2;
                    // Rows are excluded by reference, so only the chosen main row is left out.
                    foreach (var row in info2.TabRows.Where(t => t != itemRowRepeat))
                    {
                        var danww = FileVerification.Common.Helper.ToChinese(rown);
                        // The consortium-lead slot is always filled with "". Lines are split with
                        // "\r\n" here, but yis uses Environment.NewLine.
                        var gein1 = string.Format("{0}、投标人/响应人：{1}\r\n联合体牵头人：{2}\r\n成员单位：{3}\r\n职责分工：{4}", danww, row.TabRows["col1"].Value, "", row.TabRows["col13"].Value, row.TabRows["col4"].Value);
                        gein.Add(gein1);

                        var yis1 = string.Format("{0}、投标人/响应人：{1}{2}成员单位：{3}", danww, row.TabRows["col1"].Value, System.Environment.NewLine, row.TabRows["col13"].Value);
                        yis.Add(yis1);
                        // eis gets the same strings as yis, so both summary keys end up with
                        // identical text.
                        eis.Add(yis1);
                        san.Add(row.TabRows["col1"].Value);
                        rown++;
                    }

                    // Every consortium value needs IsAcceptConsortium and an entry named "是否接受联合体"
                    // in the full ProjectInfoList, not the ids-filtered one. Otherwise it is "".
                    // This one repeats the main row's col1.
                    var qtrxm = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(a => a.Name == "是否接受联合体") ? bidderName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("其他投标人/响应人名称", qtrxm, (key, v) =>
                    {
                        return qtrxm;
                    });

                    // These reuse the main row's name and col4 values read above, not values from
                    // other rows.
                    var qtrfrdbName = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(a => a.Name == "是否接受联合体") ? frdbName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("其他法定代表人姓名", qtrfrdbName, (key, v) =>
                    {
                        return qtrfrdbName;
                    });

                    var lhtfdzs = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(a => a.Name == "是否接受联合体") ? fdzs : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体成员单位名称", lhtfdzs, (key, v) =>
                    {
                        return lhtfdzs;
                    });

                    // The summaries join their row blocks with Environment.NewLine and are "" when
                    // there are no other rows.
                    var lhtcyxx = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(a => a.Name == "是否接受联合体") ? string.Join(System.Environment.NewLine, gein) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体成员信息", lhtcyxx, (key, v) =>
                    {
                        return lhtcyxx;
                    });

                    var lhtcyjyxx = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(a => a.Name == "是否接受联合体") ? string.Join(System.Environment.NewLine, yis) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体成员居意信息", lhtcyjyxx, (key, v) =>
                    {
                        return lhtcyjyxx;
                    });

                    var lhtcyjyxx2 = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(a => a.Name == "是否接受联合体") ? string.Join(System.Environment.NewLine, eis) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体成员居意信息２", lhtcyjyxx2, (key, v) =>
                    {
                        return lhtcyjyxx2;
                    });

                    // Names are joined with "、". With members A and B after the main row M, this
                    // gives "M、A、B".
                    var lhtcymcxx = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(a => a.Name == "是否接受联合体") ? string.Join("、", san) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("联合体成员名称信息", lhtcymcxx, (key, v) =>
                    {
                        return lhtcymcxx;
                    });
                }

                // These markers are written whether or not a main row exists, so the keys always
                // have an empty value once a "3-44" table is present.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("其他投标人/响应人名称", @"□其他投标人/响应人名称□", (p, q) =>
                {
                    return @"□其他投标人/响应人名称□";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("其他法定代表人姓名", @"□其他法定代表人姓名□", (p, q) =>
                {
                    return @"□其他法定代表人姓名□";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体成员单位名称", @"□联合体成员单位名称□", (p, q) =>
                {
                    return @"□联合体成员单位名称□";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体成员信息", @"□联合体成员信息□", (p, q) =>
                {
                    return @"□联合体成员信息□";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体成员居意信息", @"□联合体成员居意信息□", (p, q) =>
                {
                    return @"□联合体成员居意信息□";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体成员居意信息２", @"□联合体成员居意信息□", (p, q) =>
                {
                    return @"□联合体成员居意信息□";
                });

                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("联合体成员名称信息", @"□联合体成员名称信息□", (p, q) =>
                {
                    return @"□联合体成员名称信息□";
                });
            }
        }
    }
}
