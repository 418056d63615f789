/*
 * Fills the shared Word merge caches for one bidder file before a document is generated. The
 * text-field and checkbox caches are cleared first. The method then walks the project info
 * entries, matches each one to its validation rule by code, and stores a formatted value under the
 * rule's Word field name, plus checkbox keys of the form field.value. Next it reads two project
 * tables, found by code prefix, and sets fixed keys for the bidder, the consortium members and the
 * project lead. The empty-value cache is not cleared here, so its placeholder texts carry over
 * between calls, and the later AddOrUpdate calls overwrite whatever the loop stored under the same
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Model;
using FileVerification.Common;
using System.Collections;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.IxreRa.VmBuss
{
    public partial class WordEditVmBuss_IxreRa : WordeEditVmBussBase
    {
        /// <summary>
        /// ids limits the loop to project info entries whose Id is listed, and null means all
        /// entries. An empty list gives no entries, so only the table sections below fill the
        /// caches. The consortium check further down still reads the full ProjectInfoList.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            //projectInfoList
            //validateList
            //projectTableList
            StaticObj.WordTextFieldValueCache.Clear();
            // Only these two caches are reset. WordTextFieldEmptyValueCache keeps entries from
            // earlier calls, so for a key already present its update delegate runs on the old
            // text.
            StaticObj.WordCheckBoxValueCache.Clear();
            IList<ProjectNumberInfo> projectInfos;
            if (ids == null)
            {
                projectInfos = prjFileInfo.ProjectInfoList;
            }
            else
            {
                projectInfos = prjFileInfo.ProjectInfoList.Where(c => ids.Contains(c.Id)).ToList();
            }
            foreach (var info in projectInfos)
            {
                // An entry whose name is already a key is skipped, so the first entry with a given
                // name wins. Entries stored under a Word field name that differs from their name
                // are not caught by this check.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                {
                    // An entry with no matching validation rule is ignored entirely and produces
                    // no text, checkbox or placeholder key.
                    var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(c => c.Code == info.Name);
                    if (validateInfo != null)
                    {
                        if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // On a new key the placeholder text is stored. On an existing key the
                            // new text is dropped, and the old text is kept with every occurrence
                            // of the key string removed.
                            StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, $"请用“{validateInfo.Name}”替代",
                                (k, v) => v.Replace(k, ""));
                        }
                        //选择框类
                        if (validateInfo.IsCheckBox == "1" && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            // For a plain checkbox, the key is the field name and the entered
                            // value joined by a dot. For example, field Sex with value 1 gives key
                            // Sex.1 holding 1, and TryAdd keeps the first value for a repeated
                            // key.
                            StaticObj.WordCheckBoxValueCache.TryAdd($"{validateInfo.WordFieldName}.{info.Value}", info.Value);
                        }
                        if (validateInfo.Type == "select")
                        {
                            if (!string.IsNullOrEmpty(validateInfo.CheckBoxType))
                            {
                                // Only the first option list whose Type equals the rule's
                                // CheckBoxType is used, and if there is none, no option keys are
                                // added.
                                var selectInfo = prjFileInfo.SelectList.Where(t => t.Type == validateInfo.CheckBoxType).FirstOrDefault();
                                var dic = new Dictionary<string, string>();
                                if (selectInfo != null)
                                foreach (var optionInfo in selectInfo.OptionList)
                                {
                                    var newKey = $"{validateInfo.WordFieldName}.{optionInfo.Value}";

                                    if (!string.IsNullOrEmpty(info.Value))
                                    {
                                        // The entered value is a comma list. CheckBoxValueMember
                                        // "0" matches it against option values, and any other
                                        // setting matches against option Idx. For example, value
                                        // "1,3" matched by Idx ticks the options with Idx 1 and 3,
                                        // adding field.optionValue for each. Split does not trim,
                                        // so "1, 3" would not match 3.
                                        var contains = info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "0" ? optionInfo.Value : optionInfo.Idx.ToString());
                                        if (contains)
                                        {
                                            StaticObj.WordCheckBoxValueCache.TryAdd(newKey, optionInfo.Value);
                                        }
                                    }

                                }
                            }
                        }


                        // The raw value is the default, and the branches below reformat it only
                        // when the rule type is a date kind and the text parses as a date.
                        // Unparseable text is kept as entered.
                        var val = info.Value;
                        //日期格式化
                        if (validateInfo.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var intime))
                        {
                            // datetime gives for example 2023-05-06 from "2023/5/6 10:00". Type
                            // must be non-null for any matched rule, since ToLower is called on
                            // it.
                            val = intime.ToString("yyyy-MM-dd");
                        }
                        else if (validateInfo.Type.ToLower() == "datetime2" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var intime2))
                        {
                            // datetime2 gives the year, month and day with Chinese unit
                            // characters, for example 2023年05月06日.
                            val = intime2.ToString("yyyy年MM月dd日");
                        }
                        else if (validateInfo.Type.ToLower() == "datetime3" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var intime3))
                        {
                            // datetime3 drops the day, for example 2023年05月.
                            val = intime3.ToString("yyyy年MM月");
                        }

                        // Without a Word field name the key is the rule code, which equals the
                        // entry name because of the match above.
                        if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                        {
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, val);
                        }
                        else
                        {
                            // TryAdd keeps an earlier value, so when two entries share a Word
                            // field name the first one processed wins.
                            StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, val);
                        }
                        //添加工程指定默认值
                        if (validateInfo.IsInitValueByDefaultValue)
                        {
                            // A configured default is written even when a value was entered, and
                            // it replaces what was stored just above under the same key.
                            StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (k, v) => validateInfo.DefaultValue);
                        }
                    }
                }
            }


            #region 1.2 项目经理情况表
            // The first table whose code starts with this prefix supplies the bidder and
            // consortium data. If there is no such table, none of the keys in this region get a
            // value or a placeholder.
            var itemProject = prjFileInfo.ProjectTableList.FirstOrDefault(t => t.Code.StartsWith("IXRERA-B-A-A-1-1"));
            if (itemProject != null)
            {
                //取出项目负责人所在行数据
                ProjectSpecializedRowInfo itemRowRepeat = null;
                // The row flagged IsRepeat is taken as the leading bidder's row. If no row is
                // flagged the first row is used, and if there are no rows itemRowRepeat stays
                // null.
                if (itemProject.TabRows != null && itemProject.TabRows.Count > 0)
                {
                    itemRowRepeat = itemProject.TabRows.FirstOrDefault(t => t.IsRepeat == true);
                    if (itemRowRepeat == null)
                    {
                        itemRowRepeat = itemProject.TabRows[0];
                    }

                }

                // With no row, each field below is set to an empty string. AddOrUpdate overwrites
                // any value the loop stored under the same key, so table data takes precedence
                // over project info.
                var bidderName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["ZcclzzqklbA"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("bidderName", bidderName, (k, v) => bidderName);

                var xyCode = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["ZcclzzqklbB"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("xyCode", xyCode, (k, v) => xyCode);

                var fg = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["Gznx"].Value;
                // Here the Gznx column goes to CYXGZNX, while the project lead table below maps
                // its Gznx column to FZRGZNX, so the two do not overwrite each other.
                StaticObj.WordTextFieldValueCache.AddOrUpdate("CYXGZNX", fg, (k, v) => fg);

                var frdbName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["FrdbNameE"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("Frdb", frdbName, (k, v) => frdbName);
                var frdbsfz = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["FrdbSfzE"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("FrdbSfz", frdbsfz, (k, v) => frdbsfz);
                var fdzs = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["FdzsE"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate("FdzsCYX", fdzs, (k, v) => fdzs);


                //预设为空
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("bidderName", $"请用“投标企业名称”替代", (k, v) => v.Replace(k, ""));
                // These placeholders sit outside the row check, so they are set whenever the table
                // exists, even with no rows.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("xyCode", $"请用“投标企业代码”替代", (k, v) => v.Replace(k, ""));
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("CYXGZNX", $"请用“承允许工作年限”替代", (k, v) => v.Replace(k, ""));
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("Frdb", $"请用“法人”替代", (k, v) => v.Replace(k, ""));
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("FrdbSfz", $"请用“法人身份”替代", (k, v) => v.Replace(k, ""));
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("FdzsCYX", $"请用“附注证书符”替代", (k, v) => v.Replace(k, ""));

                //替换整体项目内容
                if (itemRowRepeat != null)
                {
                    var temp = new List<string>();
                    var temp2 = new List<string>();
                    var temp3 = new List<string>();
                    // temp4 starts with the leading bidder's name, so the comma list of member
                    // names shows it first. The other three lists hold only the remaining members.
                    var temp4 = new List<string>() { itemRowRepeat.TabRows["ZcclzzqklbA"].Value };
                    // Other members are numbered from 2, with the leading bidder counted as the
                    // first, and the number is passed to Helper.ToChinese to build each label.
                    var index = 2;
                    // Every row not flagged IsRepeat, other than the chosen one, is treated as a
                    // member. When the first row was chosen because none was flagged, the
                    // reference check keeps it out of this list.
                    foreach (var item in itemProject.TabRows.Where(t => t.IsRepeat == false && t != itemRowRepeat))
                    {
                        var indexChinese = Helper.ToChinese(index);

                        // The full block holds the name, the legal representative and the
                        // certificate, each line ending in a newline. Joining the blocks with
                        // another newline leaves a blank line between them.
                        var txtItem = $"成员{indexChinese}：{item.TabRows["ZcclzzqklbA"].Value}{Environment.NewLine}法定代表人:{item.TabRows["FrdbNameE"].Value}{Environment.NewLine}附注证书：{item.TabRows["FdzsE"].Value}{Environment.NewLine}";
                        temp.Add(txtItem);

                        // The short block has no certificate line and no trailing newline. The
                        // same text goes into two lists, which feed two separate keys.
                        txtItem = $"成员{indexChinese}：{item.TabRows["ZcclzzqklbA"].Value}{Environment.NewLine}法定代表人:{item.TabRows["FrdbNameE"].Value}";
                        temp2.Add(txtItem);
                        temp3.Add(txtItem);
                        temp4.Add(item.TabRows["ZcclzzqklbA"].Value);

                        index++;
                    }
                    // Consortium output needs both the file flag and a project info value equal to
                    // "2" in any entry of the full list, not only the entries selected by ids.
                    // Otherwise every consortium key is set to an empty string.
                    var hasC = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(t => t.Value == "2");

                    var qtrxm = hasC ? bidderName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("QTRXM", qtrxm, (k, v) => qtrxm);
                    var qtrfrdbName = hasC ? frdbName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("QTRFRDB", qtrfrdbName, (k, v) => qtrfrdbName);
                    var lhtfdzs = hasC ? fdzs : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("LHTFDZS", lhtfdzs, (k, v) => lhtfdzs);
                    // For example, with two other members LHTCYXX holds two full blocks, labelled
                    // from index 2 and 3, separated by a newline.
                    var lhtcyxx = hasC ? string.Join(Environment.NewLine, temp) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("LHTCYXX", lhtcyxx, (k, v) => lhtcyxx);
                    var lhtcyjyxx = hasC ? string.Join(Environment.NewLine, temp2) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("LHTCYJYXX", lhtcyjyxx, (k, v) => lhtcyjyxx);
                    var lhtcyjyxx2 = hasC ? string.Join(Environment.NewLine, temp3) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("LHTCYJYXX2", lhtcyjyxx2, (k, v) => lhtcyjyxx2);
                    // Member names are joined with commas, so leading bidder A and member B give
                    // "A,B".
                    var lhtcymcxx = hasC ? string.Join(",", temp4) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("LHTCYMCXX", lhtcymcxx, (k, v) => lhtcymcxx);

                }
                //预设为空
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("QTRXM", $"请用“其他投标人名称”替代", (k, v) => v.Replace(k, ""));
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("QTRFRDB", $"请用“其他投标人名称法定代表人”替代", (k, v) => v.Replace(k, ""));
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("LHTFDZS", $"请用“联合体附件证书”替代", (k, v) => v.Replace(k, ""));

                var templeData = "____________________________";
                var templeBlank = "        ";
                // The fallback text is an underline followed by spaces, a line break and two more
                // runs of spaces, which leaves a blank line in the document.
                var emptyTemp = string.Format("{0}{1}{2}{3}{4}", templeData, templeBlank, Environment.NewLine, templeBlank, templeBlank);
                // This applies only when no row existed, since the row block always sets LHTCYXX.
                // An empty string stored there still counts as present and is not replaced.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("LHTCYXX"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("LHTCYXX", emptyTemp);
                }
                // Unlike the placeholders above, this empty-value entry is overwritten with the
                // blank-line text on every call instead of having the key stripped from it.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("LHTCYXX", emptyTemp, (k, v) => emptyTemp);

                // The shorter variant leaves out the final run of spaces and is shared by both
                // short-block keys.
                emptyTemp = string.Format("{0}{1}{2}{3}", templeData, templeBlank, Environment.NewLine, templeBlank);
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("LHTCYJYXX"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("LHTCYJYXX", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("LHTCYJYXX", emptyTemp, (k, v) => emptyTemp);
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("LHTCYJYXX2"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("LHTCYJYXX2", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("LHTCYJYXX2", emptyTemp, (k, v) => emptyTemp);
                // LHTCYMCXX gets a placeholder but no blank-line fallback, so with no row it is
                // absent from the value cache.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("LHTCYMCXX", $"请用“联合体成员名称”替代", (k, v) => v.Replace(k, ""));
            }
            #endregion




            #region 1.3项目负责人基本情况表
            // Only the first row of this table is read, as the project lead's details. With no
            // table or no rows, none of these keys or placeholders are set.
            var itemFzr = prjFileInfo.ProjectTableList.FirstOrDefault(t => t.Code.StartsWith("IXRERA-B-A-A-1-2"));

            if (itemFzr != null)
            {
                //数据是否填充处理
                ProjectSpecializedRowInfo itemRowRepeat = null;
                if (itemFzr.TabRows != null && itemFzr.TabRows.Count > 0)
                {
                    itemRowRepeat = itemFzr.TabRows.FirstOrDefault();
                    if (itemRowRepeat != null)
                    {

                        // Inside this block the row is non-null, so each value is read straight
                        // from the first row. Several keys differ from their column names: ZcH
                        // goes to Zc, ZyZcH to Zch and ZycH2 to Zcyxq.
                        var name = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["Name"].Value;
                        StaticObj.WordTextFieldValueCache.AddOrUpdate("Name", name, (k, v) => name);
                        var csny = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["Csny"].Value;
                        StaticObj.WordTextFieldValueCache.AddOrUpdate("Csny", csny, (k, v) => csny);
                        var zc = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["ZcH"].Value;
                        StaticObj.WordTextFieldValueCache.AddOrUpdate("Zc", zc, (k, v) => zc);
                        var gznx = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["Gznx"].Value;
                        StaticObj.WordTextFieldValueCache.AddOrUpdate("FZRGZNX", gznx, (k, v) => gznx);
                        var zjlx = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["FzrZjlx"].Value;
                        StaticObj.WordTextFieldValueCache.AddOrUpdate("Zjlx", zjlx, (k, v) => zjlx);
                        var zjhm = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["FzrZjhm"].Value;
                        StaticObj.WordTextFieldValueCache.AddOrUpdate("Zjhm", zjhm, (k, v) => zjhm);
                        var xb = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["Xb"].Value;
                        StaticObj.WordTextFieldValueCache.AddOrUpdate("Xb", xb, (k, v) => xb);
                        var zclb = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["Zclb"].Value;
                        StaticObj.WordTextFieldValueCache.AddOrUpdate("Zclb", zclb, (k, v) => zclb);
                        var zcdw = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["Zcdw"].Value;
                        StaticObj.WordTextFieldValueCache.AddOrUpdate("Zcdw", zcdw, (k, v) => zcdw);
                        var zczy = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["Zczy"].Value;
                        StaticObj.WordTextFieldValueCache.AddOrUpdate("Zczy", zczy, (k, v) => zczy);
                        var zch = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["ZyZcH"].Value;
                        StaticObj.WordTextFieldValueCache.AddOrUpdate("Zch", zch, (k, v) => zch);
                        var zcyxq = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["ZycH2"].Value;
                        StaticObj.WordTextFieldValueCache.AddOrUpdate("Zcyxq", zcyxq, (k, v) => zcyxq);



                        //预设为空
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("Name", $"请用“姓名”替代", (k, v) => v.Replace(k, ""));
                        // These placeholders are set only when a row exists, unlike the bidder
                        // region, where they are set whenever the table exists.
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("Csny", $"请用“出生年月”替代", (k, v) => v.Replace(k, ""));
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("Zc", $"请用“职称”替代", (k, v) => v.Replace(k, ""));
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("FZRGZNX", $"请用“拟任项目负责人年限”替代", (k, v) => v.Replace(k, ""));
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("Zjlx", $"请用“证件类型”替代", (k, v) => v.Replace(k, ""));
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("Zjhm", $"请用“证件号码”替代", (k, v) => v.Replace(k, ""));
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("Xb", $"请用“性别”替代", (k, v) => v.Replace(k, ""));
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("Zclb", $"请用“职称类型”替代", (k, v) => v.Replace(k, ""));
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("Zcdw", $"请用“职称单位”替代", (k, v) => v.Replace(k, ""));
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("Zczy", $"请用“职称专业”替代", (k, v) => v.Replace(k, ""));
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("Zch", $"请用“注册号”替代", (k, v) => v.Replace(k, ""));
                        StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("Zcyxq", $"请用“有效期”替代", (k, v) => v.Replace(k, ""));
                    }

                }



            }
            #endregion


        }
    }
}
