/*
 * Builds the text-field, checkbox and table data that a Word bid document is filled from, and
 * handles clicks on fields and tables in that document. PrepareWordFieldText and PrepareWordTable
 * clear and refill the shared StaticObj caches from a BidderFileInfo, and the word edit view
 * service reads those caches when it writes values, check marks and placeholder text. FieldClick
 * picks an editor from the matched ValidateInfo's Type and checkbox flag. After an edit it writes
 * the new text into the document and into the same caches, in some paths by calling
 * PrepareWordFieldText again and redrawing the whole document. TableClick opens a table dialog and
 * reloads the edit info when it is confirmed. The table builders place header and data cells by
 * row and column index and hand the result to the table cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.Bid.ViewModel.Word;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Kc.VmBuss
{
    /// <summary>
    /// Overrides the base word-edit hooks for field text, table data, field clicks and table
    /// clicks. It keeps no fields of its own: all state it reads or writes lives in the StaticObj
    /// caches, the BidderFileInfo passed to each method and the services held by the base class.
    /// </summary>
    public class WordEditVmBuss_Kc : WordeEditVmBussBase
    {
        /// <summary>
        /// Only forwards both services to the base class; the WindowManager and MessageBoxService
        /// members used by the dialogs below come from there.
        /// </summary>
        public WordEditVmBuss_Kc(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }

        #region Word文本域及表格

        /// <summary>
        /// 准备Wrod修改域文本内容
        /// </summary>
        /// <param name="ids">指定只查询该字段,如果为空,则查出全部</param>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
        {
            // Both value caches are rebuilt from scratch on every call, so a refresh after an edit
            // starts from an empty state. WordTextFieldEmptyValueCache is not cleared: its
            // placeholder entries are only added or overwritten, so placeholders from earlier
            // calls stay in it.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();

            // With ids null every project info is processed. With a list, only infos whose Id is
            // in it are processed, so an empty list yields no field values, and only the
            // consortium keys written further down reach the caches.
            IList<ProjectNumberInfo> projectList = ids == null ? (IList<ProjectNumberInfo>)prjFileInfo.ProjectInfoList :
                prjFileInfo.ProjectInfoList.Where(x => ids.Contains(x.Id)).ToList();

            if (projectList != null)
            {
                foreach (var info in projectList)
                {
                    // Skips an info whose Name is already a key in the text cache. The keys
                    // written below are WordFieldName or Code when those are set, so this only
                    // skips when such a key happens to equal the Name.
                    if (!StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
                    {
                        // An info with no ValidateInfo of the same Id is ignored entirely: it gets
                        // no value, no placeholder and no checkbox entry.
                        var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(v => v.Id == info.Id);
                        if (validateInfo != null)
                        {
                            if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
                            {
                                // The placeholder used when a field has no value is the validate
                                // name in braces, so Name 'X' gives '{ X }'. AddOrUpdate lets a
                                // later validate with the same field name overwrite it.
                                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName,
                                    "{ " + validateInfo.Name + " }", (x, y) => y = "{ " + validateInfo.Name + " }");
                            }

                            // A plain checkbox field gets one entry keyed by field name, a dash
                            // and the value, so WordFieldName 'GSLX' with value '1' gives key
                            // 'GSLX-1' holding '1'. TryAdd keeps the first entry when a key
                            // repeats.
                            if (validateInfo.IsCheckBox == "是" && !string.IsNullOrEmpty(validateInfo.WordFieldName))
                            {
                                StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "-" +
                                                                        info.Value, info.Value);
                            }

                            // Radio groups take their options from the SelectInfo whose Type
                            // equals CheckBoxType; if none matches, no option of the group gets a
                            // checkbox entry.
                            if (validateInfo.Type == "单选" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
                            {
                                // Only the first SelectInfo with that Type is used; any further
                                // ones with the same Type are ignored.
                                SelectInfo selectList = prjFileInfo.SelectList.Where(v => v.Type == validateInfo.CheckBoxType)
                                    .FirstOrDefault();

                                if (selectList != null)
                                foreach (OptionInfo optionInfo in selectList.OptionList)
                                {
                                    var fieldCode = validateInfo.WordFieldName + "-" + optionInfo.Value;
                                    if (!string.IsNullOrEmpty(info.Value))
                                    {
                                        // info.Value may hold several comma-separated selections.
                                        // Each option is compared by its Value when
                                        // CheckBoxValueMember is '值', otherwise by its Idx as
                                        // text. With Value '1,3' and matching by Idx, the options
                                        // with Idx 1 and 3 get an entry keyed field name, dash and
                                        // option value, holding the option value.
                                        if (info.Value.Split(',').Contains(validateInfo.CheckBoxValueMember == "值" ? optionInfo.Value : optionInfo.Idx.ToString()))
                                        {
                                            StaticObj.WordCheckBoxValueCache.TryAdd(fieldCode, optionInfo.Value);
                                        }
                                    }
                                }
                            }

                            // val starts as the raw value. The date, datetime and time types are
                            // reformatted only when the value parses, so text that does not parse
                            // is cached unchanged. The Type test here ignores case.
                            string val = info.Value;
                            DateTime temp;
                            if (validateInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out temp))
                            {
                                val = temp.ToString("yyyy年MM月dd日");
                            }
                            else if (validateInfo.Type.ToLower() == "datetime"
                                && !string.IsNullOrEmpty(info.Value)
                                && DateTime.TryParse(info.Value, out temp))
                            {
                                val = temp.ToString("yyyy年MM月dd日 HH时mm分ss秒");
                            }
                            else if (validateInfo.Type.ToLower() == "time"
                                && !string.IsNullOrEmpty(info.Value)
                                && DateTime.TryParse(info.Value, out temp))
                            {
                                val = temp.ToString("HH时mm分ss秒");
                            }

                            // The key is WordFieldName when set, else Code, else the info Name.
                            // With TryAdd the first info that claims a key keeps its value.
                            if (string.IsNullOrEmpty(validateInfo.WordFieldName))
                                StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, val);
                            else
                                StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, val);


                            //是否用默认值作为替换值
                            if (validateInfo.IsInitValueByDefaultValue)
                            {
                                // When IsInitValueByDefaultValue is set, DefaultValue replaces
                                // whatever was just stored under the same key, whatever the info's
                                // own value was.
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue,
                                    (x, y) => y = validateInfo.DefaultValue);
                            }
                        }
                    }

                }
            }

            #region 联合体信息

            // Consortium data comes from the first table whose Code equals the
            // BID_CONSORTIUM_COUNTERPART_INFO description. Without that table none of the BANDSDW_
            // or LHT_ keys are written at all.
            var tableInfo = prjFileInfo.ProjectTableList.FirstOrDefault(p =>
                    p.Code == TableType.BID_CONSORTIUM_COUNTERPART_INFO.GetDescription());
            if (tableInfo != null)
            {
                // The chosen row is the first whose current_user cell is '是'. If there is none,
                // the first row is used, and with no rows it stays null.
                var itemRow_Repeat = tableInfo.TabRows != null && tableInfo.TabRows.Count > 0 ?
                    tableInfo.TabRows.FirstOrDefault(x => x.TabRows["current_user"].Value == "是") : null;
                if (itemRow_Repeat == null)
                {
                    itemRow_Repeat = tableInfo.TabRows != null && tableInfo.TabRows.Count > 0 ? tableInfo.TabRows[0] : null;
                }


                // The five values are read by column key from the chosen row. With no row each one
                // is the empty string, and that empty string is what gets cached.
                var bidderName = itemRow_Repeat == null ? "" : itemRow_Repeat.TabRows["BIDDER_NAME"].Value;
                var xyCode = itemRow_Repeat == null ? "" : itemRow_Repeat.TabRows["XY_CODE"].Value;
                var frdbName = itemRow_Repeat == null ? "" : itemRow_Repeat.TabRows["LEGAL_NAME"].Value;
                var frdbsfz = itemRow_Repeat == null ? "" : itemRow_Repeat.TabRows["LEGAL_IDENTITY_CODE"].Value;
                var fdzs = itemRow_Repeat == null ? "" : itemRow_Repeat.TabRows["RESIDENCE_ADDR"].Value;

                // These keys are written with AddOrUpdate, so they overwrite anything the
                // project-info loop above stored under the same key.
                StaticObj.WordTextFieldValueCache.AddOrUpdate("BANDSDW_MC", bidderName, (x, y) => y = bidderName);
                StaticObj.WordTextFieldValueCache.AddOrUpdate("BANDSDW_TYSHM", xyCode, (x, y) => y = xyCode);
                StaticObj.WordTextFieldValueCache.AddOrUpdate("BANDSDW_FDDBR", frdbName, (x, y) => y = frdbName);
                StaticObj.WordTextFieldValueCache.AddOrUpdate("BANDSDW_FDDBRSFZHM", frdbsfz, (x, y) => y = frdbsfz);
                StaticObj.WordTextFieldValueCache.AddOrUpdate("BANDSDW_GSZLDZ", fdzs, (x, y) => y = fdzs);

                // Placeholder entries for the same five keys are written whether or not a row was
                // chosen.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("BANDSDW_MC", "{ 报名单位名称 }", (x, y) => y = "{ 报名单位名称 }");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("BANDSDW_TYSHM", "{ 统一社会信用代码 }", (x, y) => y = "{ 统一社会信用代码 }");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("BANDSDW_FDDBR", "{ 法定代表人签名 }", (x, y) => y = "{ 法定代表人签名 }");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("BANDSDW_FDDBRSFZHM", "{ 法定代表人身份证号码 }", (x, y) => y = "{ 法定代表人身份证号码 }");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("BANDSDW_GSZLDZ", "{ 公司住所地址 }", (x, y) => y = "{ 公司住所地址 }");

                #region 联合体成员
                // Member texts are built only when a row was chosen. The chosen row is the first
                // entry in names and is left out of the numbered member lists.
                if (itemRow_Repeat != null)
                {
                    // sb, sb2 and sb3 collect one text for each other member, in table order.
                    // names collects the chosen name first, then the others.
                    List<string> sb = new List<string>();
                    List<string> sb2 = new List<string>();
                    List<string> sb3 = new List<string>();
                    List<string> names = new List<string>() { itemRow_Repeat.TabRows["BIDDER_NAME"].Value };
                    // Numbering starts at 2 because the chosen row takes the first place. With
                    // rows A (chosen), B and C, B is labelled with Helper.ToChinese(2) and C with
                    // Helper.ToChinese(3), and names becomes 'A、B、C'.
                    var idx = 2;

                    // Rows are compared by reference, so only the chosen row object is excluded;
                    // another row with identical content is still listed.
                    foreach (var t in tableInfo.TabRows.Where(x => x != itemRow_Repeat))
                    {
                        var number = Helper.ToChinese(idx);
                        // The long form has three lines per member: the name on its own line, then
                        // the legal representative, then the registered address. The short form
                        // used for sb2 and sb3 has two lines, with the name on the first.
                        string temp = $@"联合体成员{number}：
{t.TabRows["BIDDER_NAME"].Value}{Environment.NewLine}联合体成员{number}法定代表人：{t.TabRows["LEGAL_NAME"].Value}
联合体成员{number}注册地址：{t.TabRows["RESIDENCE_ADDR"].Value}";
                        sb.Add(temp);
                        temp = $@"联合体成员{number}：{t.TabRows["BIDDER_NAME"].Value}{Environment.NewLine}联合体成员{number}法定代表人：{t.TabRows["LEGAL_NAME"].Value}";
                        sb2.Add(temp);
                        sb3.Add(temp);
                        names.Add(t.TabRows["BIDDER_NAME"].Value);

                        idx++;
                    }

                    // Each LHT_ value is filled only when the file accepts consortia and some
                    // project info has WordFieldName GSLX_LHT with value '1'; otherwise an empty
                    // string is stored. Either way the key now exists, and that stops the
                    // fallbacks further down from applying.
                    var lht_qtrxm = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == "GSLX_LHT" && x.Value == "1") ? bidderName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("LHT_QTRXM", lht_qtrxm, (x, y) => y = lht_qtrxm);
                    var lht_qtrFrdbName = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == "GSLX_LHT" && x.Value == "1") ? frdbName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("LHT_QTRFRDBXM", lht_qtrFrdbName, (x, y) => y = lht_qtrFrdbName);
                    var lht_clht_fdzs = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == "GSLX_LHT" && x.Value == "1") ? fdzs : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("LHT_CLHT_FDZS", lht_clht_fdzs, (x, y) => y = lht_clht_fdzs);

                    // Member blocks are joined with Environment.NewLine, while the name list
                    // stored at LHT_CY_MC_XX is joined with '、'.
                    var lht_cy_xx = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == "GSLX_LHT" && x.Value == "1") ? string.Join(Environment.NewLine, sb) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("LHT_CY_XX", lht_cy_xx, (x, y) => y = lht_cy_xx);
                    var lht_cy_jy_xx = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == "GSLX_LHT" && x.Value == "1") ? string.Join(Environment.NewLine, sb2) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("LHT_CY_JY_XX", lht_cy_jy_xx, (x, y) => y = lht_cy_jy_xx);
                    var lht_cy_jy_xx2 = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == "GSLX_LHT" && x.Value == "1") ? string.Join(Environment.NewLine, sb3) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("LHT_CY_JY_XX2", lht_cy_jy_xx2, (x, y) => y = lht_cy_jy_xx2);
                    var lht_cy_mc_xx = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == "GSLX_LHT" && x.Value == "1") ? string.Join("、", names) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate("LHT_CY_MC_XX", lht_cy_mc_xx, (x, y) => y = lht_cy_mc_xx);
                }
                #endregion

                // The three lead placeholders are written whenever the consortium table exists,
                // even when no row was chosen.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("LHT_QTRXM", "{ 【牵头人名称】 }", (x, y) => y = "{ 【牵头人名称】 }");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("LHT_QTRFRDBXM", "{ 【法定代表人名称】 }", (x, y) => y = "{ 【法定代表人名称】 }");
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("LHT_CLHT_FDZS", "{ 【牵头人注册地址】 }", (x, y) => y = "{ 【牵头人注册地址】 }");

                // The fallback text uses '①' as the number and four spaces as blanks. It becomes
                // the value only while the key is still absent. It is stored as the empty-value
                // placeholder on every run that reaches this point.
                string emptyNumber = "①";
                string emptyValue = "    ";
                string empty_temp = $@"联合体成员{emptyNumber}：
{emptyValue}{Environment.NewLine}联合体成员{emptyNumber}法定代表人：{emptyValue}
联合体成员{emptyNumber}注册地址：{emptyValue}";
                // ContainsKey is true whenever a row was chosen, even if its stored value is
                // empty, so the fallback only fills the gap left when the table had no rows.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("LHT_CY_XX"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("LHT_CY_XX", empty_temp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("LHT_CY_XX", empty_temp, (x, y) => y = empty_temp);


                // empty_temp is reassigned to the two-line form before both LHT_CY_JY_XX and
                // LHT_CY_JY_XX2 use it, so those two keys share identical fallback and placeholder
                // text.
                empty_temp = $@"联合体成员{emptyNumber}：{emptyValue}{Environment.NewLine}联合体成员{emptyNumber}法定代表人：{emptyValue}";
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("LHT_CY_JY_XX"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("LHT_CY_JY_XX", empty_temp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("LHT_CY_JY_XX", empty_temp, (x, y) => y = empty_temp);

                if (!StaticObj.WordTextFieldValueCache.ContainsKey("LHT_CY_JY_XX2"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("LHT_CY_JY_XX2", empty_temp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("LHT_CY_JY_XX2", empty_temp, (x, y) => y = empty_temp);

                // LHT_CY_MC_XX gets only a placeholder here; no fallback value is added when no
                // row was chosen.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("LHT_CY_MC_XX", "{ 联合体成员名称1、联合体成员名称2… }", (x, y) => y = "{ 联合体成员名称1、联合体成员名称2… }");

            }
            #endregion
        }


        /// <summary>
        /// 准备Wrod修改表格内容
        /// </summary>
        /// <param name="tableIds">按表Key查询指定的表格 如果为空,则查出全部</param>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // The table cache is emptied before the null check, so a null file leaves the cache
            // empty rather than holding tables from an earlier call.
            StaticObj.WordTableCache.Clear();

            if (prjFileInfo == null)
                return;

            // normalTableList gathers the tables merged into the single biddersqr_qk table, and
            // biddersumTableList gathers the ones handed to GetBiddersumRyhzTable.
            List<ProjectTable> normalTableList = new List<ProjectTable>();
            List<ProjectTable> biddersumTableList = new List<ProjectTable>();


            // A null tableIds means a full rebuild that includes the attachment table. A list
            // means a partial rebuild of the requested tables and their group.
            if (tableIds == null)
            {
                // Tables with no TableValidate of the same Id are skipped. The order of the tests
                // matters: WordMark 'CONTENT' wins over the biddersum name. '投标文件格式' tables are
                // both merged into the normal list and built on their own by GetTfwjgs, and every
                // other table goes through GetNormalTable.
                foreach (var tb in prjFileInfo.ProjectTableList)
                {
                    //看是否有tableValidate
                    var tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Id == tb.Id);
                    if (tableValidate != null)
                    {
                        if (tableValidate.WordMark == "CONTENT")
                        {
                            normalTableList.Add(tb);
                        }
                        else if (tableValidate.Name == "biddersum_ryhztable")
                        {
                            biddersumTableList.Add(tb);
                        }
                        else
                        {
                            if (tableValidate.WordMark == "投标文件格式")
                            {
                                normalTableList.Add(tb);
                                var wordDataTable = GetTfwjgs(tb, tableValidate, prjFileInfo.ValidateList);
                                if (wordDataTable != null)
                                {
                                    StaticObj.WordTableCache.Add(wordDataTable);
                                }
                            }
                            else
                            {
                                var wordDataTable = GetNormalTable(tb, prjFileInfo);

                                if (wordDataTable != null)
                                {
                                    StaticObj.WordTableCache.Add(wordDataTable);
                                }
                            }
                        }
                    }
                }

                //常规表格
                if (normalTableList.Count > 0)
                {
                    // GetBidderSqrSituation never returns null, so its table is added without a
                    // check, even when it has no rows because no base table was found.
                    var wordDataTable = GetBidderSqrSituation(prjFileInfo, normalTableList, prjFileInfo.ProjectInfoList, "biddersqr_qk");
                    StaticObj.WordTableCache.Add(wordDataTable);
                }

                //汇总表
                if (biddersumTableList.Count > 0)
                {
                    var wordDataTable = GetBiddersumRyhzTable(prjFileInfo, biddersumTableList, "biddersum_ryhztable");
                    if (wordDataTable != null)
                    {
                        StaticObj.WordTableCache.Add(wordDataTable);
                    }
                }

                //附件上传
                var wordDataTable2 = GetAttachFileTable(prjFileInfo, "");
                if (wordDataTable2 != null)
                {
                    StaticObj.WordTableCache.Add(wordDataTable2);
                }
            }
            else
            {
                // These five table ids form one group. Asking for any of them pulls in all five,
                // so the merged and summary tables are rebuilt from the complete set: a request
                // for 'X' plus the BID_SQR_BASE_INFO description becomes 'X' plus all five.
                var bidderTableIds = new List<string>
                {
                    TableType.BID_SQR_BASE_INFO.GetDescription(),
                    TableType.BID_SQR_BASE_INFO2.GetDescription(),
                    TableType.BID_MANPOWER_EQUIP_SITUATION.GetDescription(),
                    TableType.BID_AV_MANPOWER_EQUIP_SITUAION.GetDescription(),
                    TableType.BIDDERSUM_RYHZTABLE.GetDescription()
                };

                if (tableIds.Any(x => bidderTableIds.Contains(x)))
                {
                    tableIds = tableIds.Union(bidderTableIds).Distinct().ToList();
                }

                // Uses the same classification as the full branch, but only over project tables
                // whose Id is in the widened tableIds list.
                foreach (var tb in prjFileInfo.ProjectTableList.Where(x => tableIds.Contains(x.Id)))
                {
                    //看是否有tableValidate
                    var tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Id == tb.Id);
                    if (tableValidate != null)
                    {
                        if (tableValidate.WordMark == "CONTENT")
                        {
                            normalTableList.Add(tb);
                        }
                        else if (tableValidate.Name == "biddersum_ryhztable")
                        {
                            biddersumTableList.Add(tb);
                        }
                        else
                        {
                            if (tableValidate.WordMark == "投标文件格式")
                            {
                                normalTableList.Add(tb);
                                var wordDataTable = GetTfwjgs(tb, tableValidate, prjFileInfo.ValidateList);
                                if (wordDataTable != null)
                                {
                                    StaticObj.WordTableCache.Add(wordDataTable);
                                }
                            }
                            else
                            {
                                var wordDataTable = GetNormalTable(tb, prjFileInfo);

                                if (wordDataTable != null)
                                {
                                    StaticObj.WordTableCache.Add(wordDataTable);
                                }
                            }
                        }
                    }
                }

                //常规表格
                if (normalTableList.Count > 0)
                {
                    // The merged table is rebuilt from every project table whose own WordMark is
                    // 'CONTENT' or '投标文件格式', not from the requested ones alone. The filtered list
                    // only decides whether this rebuild happens at all.
                    normalTableList = prjFileInfo.ProjectTableList.Where(x => x.WordMark == "CONTENT" || x.WordMark == "投标文件格式").ToList();
                    var wordDataTable = GetBidderSqrSituation(prjFileInfo, normalTableList, prjFileInfo.ProjectInfoList, "biddersqr_qk");
                    StaticObj.WordTableCache.Add(wordDataTable);
                }

                //汇总表
                if (biddersumTableList.Count > 0)
                {
                    var wordDataTable = GetBiddersumRyhzTable(prjFileInfo, biddersumTableList, "biddersum_ryhztable");
                    if (wordDataTable != null)
                    {
                        StaticObj.WordTableCache.Add(wordDataTable);
                    }
                }
            }
        }

        #endregion



        #region Word域点击相关

        /// <summary>
        /// 当Word域被点击
        /// </summary>
        /// <param name="fieldCode">域的代码</param>
        /// <param name="prjFileInfo">项目详情数据</param>
        /// <param name="fieldRangeText">域编码</param>
        /// <param name="allFieldRangeText">所有的编码</param>
        /// <param name="currentDocUrl">当前选中文档路径全名</param>
        /// <param name="afterFieldClick">处理完毕之后回调方法</param>
        public override bool FieldClick<T>(BidderFileInfo prjFileInfo, string fieldCode, string fieldRangeText,
            List<string> allFieldRangeText, string currentDocUrl, T prjInfoTextVmT, IWordEditViewModelService wordEditView, IWordOperate wordOperate, System.Action afterFieldClick)
        {
            // The as-cast gives null when the caller passes another type. The command invocations
            // and the CurrentProjectInfo lookup in the editor callbacks below use this view model.
            ProjectInfoTextViewModel prjInfoTextVm = prjInfoTextVmT as ProjectInfoTextViewModel;

            // An empty code returns false before any lookup, so nothing is opened or changed.
            if (string.IsNullOrEmpty(fieldCode))
            {//如果单击了无效区域
                return false;
            }


            //固定显示信息部分,代码暂不放置在Control中去了
            if (BaseEnv.BidderInfoFields.Contains(fieldCode) || (prjFileInfo.IsAcceptConsortium && BaseEnv.LhtInfoFields.Contains(fieldCode) && prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == "GSLX_LHT" && x.Value == "1")))
            {
                // Bidder fields, and consortium fields when the file accepts consortia and
                // GSLX_LHT is '1', are not edited as a field. They open the bidder base-info table
                // dialog instead and return true whatever the dialog result.
                var prjTextView = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
                var prjEditInfo = prjFileInfo.GetEditInfo(true);
                prjTextView.Init(prjEditInfo, TableType.BID_SQR_BASE_INFO.GetDescription(), "bidder_base_info");
                WindowManager.ShowDialog(prjTextView);
                return true;
            }

            //获取真正的fieldCode
            var code = FormatHelper.GetSourceFieldCode(fieldCode);

            //当前域对应的验证项目信息验证项目信息
            var validate = prjFileInfo.ValidateList.FirstOrDefault(v => v.WordFieldName == code || v.Code == code);

            // The code from FormatHelper.GetSourceFieldCode is matched against both WordFieldName
            // and Code. Without a matching ValidateInfo the method falls through to the final
            // return false.
            if (validate != null)
            {
                var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validate.Id);
                // info is looked up before the enabled test. A validate marked '否' stops here even
                // when its info exists.
                if (validate.IsEnabled == "否") return false;
                // A hidden info can still be edited only under a condition. With a LinkID, the
                // linked info's value must agree with LinkValue. Without one, the field is refused
                // whenever XmlNodePath is set.
                if (info != null && info.IsHide)
                {
                    if (!string.IsNullOrEmpty(info.LinkID))
                    {
                        var tempInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == info.LinkID);
                        // Agreement means the two values are equal, or either one appears in the
                        // other's list split on ',' or '|'. A linked info with an empty value
                        // passes. LinkValue '1|2' with linked value '3' fails, and the warning
                        // lists '1、2'.
                        if (tempInfo != null && !string.IsNullOrEmpty(tempInfo.Value) && tempInfo.Value != validate.LinkValue
                            && !tempInfo.Value.Split(',', '|').Contains(validate.LinkValue)
                            && !validate.LinkValue.Split(',', '|').Contains(tempInfo.Value)
                            )
                        {
                            var temp2 = string.Join("、", validate.LinkValue.Split(',', '|').Where(x => !string.IsNullOrEmpty(x)));
                            // The warning names the linked info and the allowed values joined with
                            // '、', and the click ends with false.
                            MessageBoxService.Warning("【" + tempInfo.Name + "】的值需要为【" + temp2 + "】");
                            return false;
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(validate.XmlNodePath))
                        {
                            return false;
                        }
                    }
                }

                //根据项目文件类型和验证项目信息的XmlNodePath判断是否可编辑
                if (!IsFieldCanEdit(prjFileInfo, code, validate))
                {
                    // A refusal from IsFieldCanEdit, which checks the LinkID values, ends the
                    // click without any message.
                    return false;
                }

                // A TypeLinkId opens a dialog holding both the info and its type-linked info. On
                // OK every text cache is rebuilt and, when the current path is a Word file, the
                // whole document is redrawn, and the method returns true. A cancel returns false.
                // No single-field update is done in this path.
                if (!string.IsNullOrEmpty(validate.TypeLinkId))
                {
                    var bidInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>(prjFileInfo.ProjectInfoList.Where(x => x.Id == validate.Id || x.Id == validate.TypeLinkId).ToList());
                    var wordProVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                    wordProVm.Init(validate.Name, bidInfoList);
                    var rs = WindowManager.ShowDialog(wordProVm);
                    if (rs == true)
                    {
                        // The full PrepareWordFieldText call, with no ids, is needed because
                        // UpdateAllWord reads all three field caches, and the value caches that
                        // call clears must be complete before the redraw.
                        PrepareWordFieldText(prjFileInfo);
                        if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                        {
                            wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                        }
                        return true;


                    }
                    return false;
                }

                //根据类型弹出不同的界面
                switch (validate.Type)
                {
                    // A Text field with no matching info returns false. Otherwise a text dialog is
                    // shown and, on OK, the field text becomes info.Value as read after the dialog
                    // returns, or the empty-value placeholder keyed by info.WordFieldName when
                    // that value is empty.
                    case "Text":
                        {
                            if (info == null) return false;
                            // The text dialog is obtained with GetVM, where the other dialogs here
                            // use GetNewVM. It is initialised with the validate, the info's
                            // tooltip, both codes and the current value.
                            var inputTextView = ViewModelExtensions.GetVM<WordTextEditViewModel>(true);
                            inputTextView.Init(validate, info.ToolTip, fieldCode, fieldRangeText, info.Value);
                            var rs = WindowManager.ShowDialog(inputTextView);
                            if (rs == true)
                            {
                                var content = string.IsNullOrEmpty(info.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(info.WordFieldName) : info.Value;
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, content);
                                // The value cache is keyed by fieldRangeText here, which may
                                // differ from the key PrepareWordFieldText used for the same
                                // field.
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => y = content);
                                // afterFieldClick runs only after a confirmed edit.
                                afterFieldClick();
                            }
                        }
                        break;
                    // Select and Number share the combobox editor. All updates happen in its
                    // callback, which gets the parameters v and i.
                    case "Select":
                    case "Number":
                        wordEditView.ShowEditElement(FieldEditElementType.ComboxEditor, new WordEditorViewModel(validate, info,
                            null, (v, i) =>
                            {
                                Dictionary<string, string> dicTempContent = new Dictionary<string, string>();
                                // Each name in CommandName, split on '|', is invoked by
                                // Caliburn.Micro on prjInfoTextVm with the info Id and true.
                                // dicTempContent is then passed to CommandInfoChanged before the
                                // field's own text is added, and the whole dictionary is written
                                // to the document in one call below.
                                if (!string.IsNullOrEmpty(v.CommandName))
                                {
                                    foreach (var cn in v.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, cn, null, null, null, new object[] { info.Id, true });
                                    }
                                    //分档和类型相关
                                    CommandInfoChanged(prjFileInfo, v.WordFieldName, dicTempContent);
                                }
                                // A blank or whitespace value falls back to the empty-value
                                // placeholder keyed by i.WordFieldName.
                                var wordValue = string.IsNullOrWhiteSpace(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                // A companion field is one whose WordFieldName is fieldRangeText
                                // plus '_2' in the view model's current project info. When it
                                // exists, its value is written and cached in the same update, so
                                // clicking 'PRICE' also refreshes 'PRICE_2'.
                                var exInfo = prjInfoTextVm.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(x =>
                                    x.WordFieldName == fieldRangeText + "_2");
                                if (exInfo != null)
                                {
                                    Helper.AddOrUpdate(dicTempContent, fieldRangeText, wordValue);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                    Helper.AddOrUpdate(dicTempContent, exInfo.WordFieldName, exInfo.Value);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(exInfo.WordFieldName, exInfo.Value, (x, y) => y = exInfo.Value);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, dicTempContent);
                                }
                                else
                                {
                                    Helper.AddOrUpdate(dicTempContent, fieldRangeText, wordValue);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, dicTempContent);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                }
                                afterFieldClick();
                            }));
                        break;
                    // Link fields write i.Value as it is, with no placeholder fallback, so an
                    // empty value is written into the field as empty text.
                    case "Link":
                        wordEditView.ShowEditElement(FieldEditElementType.Link, new WordEditorViewModel(validate, info,
                            null, (v, i) =>
                            {
                                wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, i.Value);
                                StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, i.Value, (x, y) => y = i.Value);
                                afterFieldClick();
                            }));
                        break;
                    // date and datetime use the Number editor, and these case labels match
                    // exactly, unlike the case-insensitive test in PrepareWordFieldText. The
                    // callback tests the captured info.Value for emptiness but formats i.Value. An
                    // empty value writes the '{ Name }' placeholder to the document without
                    // touching the cache. 'time' has no case here and goes to default.
                    case "date":
                    case "datetime":
                        wordEditView.ShowEditElement(FieldEditElementType.Number, new WordEditorViewModel(validate, info,
                            null, (v, i) =>
                            {
                                string content = "";
                                if (!string.IsNullOrEmpty(info.Value))
                                {
                                    if (v.Type == "datetime")
                                    {
                                        content = i.Value.ToDateTime().ToString("yyyy年MM月dd日 HH时mm分ss秒");
                                    }
                                    else
                                    {
                                        content = i.Value.ToDateTime().ToString("yyyy年MM月dd日");
                                    }

                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, content, (x, y) => y = content);
                                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, content);
                                }
                                else
                                {
                                    Dictionary<string, string> dicTempContent = new Dictionary<string, string>();
                                    Helper.AddOrUpdate(dicTempContent, fieldRangeText, "{ " + validate.Name + " }");
                                    wordEditView.UpdateWordFieldText(prjFileInfo, dicTempContent);
                                }

                                afterFieldClick();
                            }));
                        break;
                    // The radio case reuses the full-refresh dialog flow for the info whose
                    // WordFieldName equals the validate's. Because it ends with break, FieldClick
                    // returns false here whatever the dialog result.
                    case "单选":
                        {
                            var linkInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(x => x.WordFieldName == validate.WordFieldName);
                            var linkInfoList = new ThreadSafeObservableCollection<ProjectNumberInfo>();
                            linkInfoList.Add(linkInfo);
                            var wordProVm = ViewModelExtensions.GetNewVM<WordProjectInfoViewModel>(true);
                            wordProVm.Init(linkInfo.Name, linkInfoList);
                            var rs = WindowManager.ShowDialog(wordProVm);
                            if (rs == true)
                            {
                                PrepareWordFieldText(prjFileInfo);
                                if (FileHelper.IsWordFile(prjFileInfo.BaseDir + currentDocUrl))
                                {
                                    wordEditView.UpdateAllWord(prjFileInfo.ValidateList, StaticObj.WordTextFieldValueCache, StaticObj.WordCheckBoxValueCache, StaticObj.WordTextFieldEmptyValueCache, null, StaticObj.DiabledWordFields, StaticObj.SyncCanEditWordFieldDict);
                                }
                            }
                        }
                        break;
                    // Any other Type is handled by the checkbox flag: '是' fields act as
                    // checkboxes, and the rest get a dropdown built from the SelectInfo whose Type
                    // equals validate.Type.
                    default:
                        //是否是复选框
                        if (validate.IsCheckBox == "是")
                        {
                            //如果不包含-,是控制整体的复选框,否则是复选组的
                            if (!fieldCode.Contains("-"))
                            {
                                //弹出复选框编辑界面
                                var selectTemplate = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                                // A code without '-' opens the whole-group editor. In its callback
                                // every field range that contains '-' and starts with the group
                                // name is checked when its part after the first '-' equals
                                // info.Value, and unchecked otherwise: with info.Value '2',
                                // 'GSLX-1' is unchecked and 'GSLX-2' is checked.
                                wordEditView.ShowEditElement(FieldEditElementType.Checkbox, new WordEditorViewModel(validate, info, selectTemplate, (v, i) =>
                                  {
                                      // Commands in this callback get i.Id as their argument, not
                                      // the captured info.Id.
                                      if (!string.IsNullOrEmpty(v.CommandName))
                                      {
                                          foreach (var cn in v.CommandName.Split('|'))
                                          {
                                              Caliburn.Micro.Action.Invoke(prjInfoTextVm, cn, null, null, null, new object[] { i.Id, true });
                                          }
                                      }

                                      Dictionary<string, string> dicTempContent = new Dictionary<string, string>();
                                      // value keeps the raw i.Value for LinkValueChanged, while
                                      // wordValue may be the placeholder.
                                      var value = i.Value;
                                      var wordValue = string.IsNullOrEmpty(i.Value) ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName) : i.Value;
                                      Helper.AddOrUpdate(dicTempContent, fieldRangeText, wordValue);
                                      //checkbox
                                      foreach (var vv in allFieldRangeText.Where(x =>
                                          x.Contains("-") && x.StartsWith(i.WordFieldName)))
                                      {
                                          var checkboxValue = vv.Split('-')[1] == info.Value
                                              ? Constants.WORD_CHECK
                                              : Constants.WORD_UNCHECK;
                                          Helper.AddOrUpdate(dicTempContent, vv, checkboxValue);
                                          StaticObj.WordCheckBoxValueCache.AddOrUpdate(vv, checkboxValue, (x, y) => y = checkboxValue);
                                      }

                                      // LinkValueChanged gets the dictionary before the write
                                      // below, together with the raw value and the group's field
                                      // name.
                                      LinkValueChanged(prjFileInfo, i.WordFieldName, value, dicTempContent);

                                      wordEditView.UpdateWordFieldText(prjFileInfo, dicTempContent);
                                      StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                      afterFieldClick();
                                  }));
                            }
                            else
                            {
                                //弹出复选框编辑界面
                                //code是复选组的某个字段
                                string content = string.Empty;
                                // Clicking one box of a group toggles it directly, without a
                                // dialog. Because fieldCode contains '-', values has at least two
                                // parts: the group name and the clicked option.
                                var values = fieldCode.Split(new char[] { '-' });

                                var freshFormat = false;

                                Dictionary<string, string> dicTempContent = new Dictionary<string, string>();

                                //当选中是的控制哪些域被选中
                                if (values[0] == validate.WordFieldName &&
                                    (values.Length == 1 || values[1] == "是"))
                                {
                                    // A '是' box of the validate's own group flips info.Value: '是'
                                    // becomes '否' and anything else becomes '是'. The clicked box
                                    // is checked when the result is '是'.
                                    info.Value = info.Value == "是" ? "否" : "是";
                                    // The check or uncheck constant goes to both the dictionary
                                    // and the checkbox cache, under the trimmed range text.
                                    Helper.AddOrUpdate(dicTempContent, fieldRangeText.Trim(), info.Value == "是" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "是" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == "是" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    freshFormat = true;
                                }
                                else if (values[0] == validate.WordFieldName &&
                                    (values.Length == 1 || values[1] == "否"))
                                {
                                    // The '否' box works the other way round: '否' becomes '是',
                                    // anything else becomes '否', and the clicked box is checked
                                    // when the result is '否'. With value '是', clicking 'X-否' makes
                                    // the value '否' and checks X-否.
                                    info.Value = info.Value == "否" ? "是" : "否";
                                    Helper.AddOrUpdate(dicTempContent, fieldRangeText.Trim(), info.Value == "否" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    StaticObj.WordCheckBoxValueCache.AddOrUpdate(fieldRangeText.Trim(), info.Value == "否" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK, (x, y) => y = info.Value == "否" ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
                                    freshFormat = true;
                                }



                                // values.Length > 1 always holds on this path, so the option
                                // handling and the group refresh run on every direct click.
                                if (values.Length > 1)
                                {
                                    // Other options act like radio buttons that can be cleared.
                                    // Clicking the option already held empties info.Value, and
                                    // clicking another one sets it: with value '2', clicking 'X-2'
                                    // gives '' and clicking 'X-3' gives '3'.
                                    if (!freshFormat)
                                    {
                                        if (info.Value != values[1])
                                        {
                                            info.Value = values[1];
                                        }
                                        else
                                        {
                                            info.Value = "";
                                        }
                                    }

                                    //当选中的和复选框值相同时
                                    foreach (var vv in allFieldRangeText)
                                    {
                                        // After a yes/no toggle the clicked box has already been
                                        // written, so it is skipped. Every other range is
                                        // recomputed from the new info.Value.
                                        if (freshFormat && vv == fieldCode)
                                        {
                                            continue;
                                        }

                                        //刷新主标题
                                        if (vv == fieldCode.Split('-')[0])
                                        {
                                            // The range equal to the bare group name shows
                                            // info.Value as text. Ranges of the same group get the
                                            // check mark only when their option part equals
                                            // info.Value, so after a toggle to '是' the 'X-否' box
                                            // is unchecked.
                                            Helper.AddOrUpdate(dicTempContent, vv, info.Value);
                                            StaticObj.WordTextFieldValueCache.AddOrUpdate(vv, info.Value, (x, y) => y = info.Value);
                                        }
                                        else if (vv.Split('-')[0] == values[0])
                                        {
                                            if (vv.Split('-')[1] == info.Value)
                                                content = Constants.WORD_CHECK;
                                            else
                                                content = Constants.WORD_UNCHECK;
                                            Helper.AddOrUpdate(dicTempContent, vv, content);
                                            StaticObj.WordCheckBoxValueCache.AddOrUpdate(vv, content,
                                                (x, y) => y = content);
                                        }
                                    }

                                }

                                // Commands run after info.Value has been changed and receive
                                // info.Id and true.
                                if (!string.IsNullOrEmpty(validate.CommandName))
                                {
                                    foreach (var cn in validate.CommandName.Split('|'))
                                    {
                                        Caliburn.Micro.Action.Invoke(prjInfoTextVm, cn, null, null, null, new object[] { info.Id, true });
                                    }

                                    //分档和类型相关
                                    CommandInfoChanged(prjFileInfo, validate.WordFieldName, dicTempContent);
                                }

                                //当和序号项目的联动的项目发生变化(不一定需要预先关联,可以程序运行时关联)
                                LinkValueChanged(prjFileInfo, values[0], values[1], dicTempContent);

                                // LinkValueChanged, just above, gets the clicked option values[1],
                                // not the resulting info.Value, and the two differ when an option
                                // is deselected. All changes go to the document in one call and
                                // the method returns true; afterFieldClick is not called on this
                                // path.
                                wordEditView.UpdateWordFieldText(prjFileInfo, dicTempContent);

                                return true;
                            }
                        }
                        else
                        {
                            // The dropdown editor also uses FieldEditElementType.Checkbox, with
                            // the select template. Its commands get i.Value as their argument
                            // where the other branches pass an Id.
                            var selectTemplate = prjFileInfo.SelectList.FirstOrDefault(x => x.Type == validate.Type);
                            //弹出下拉编辑框
                            wordEditView.ShowEditElement(FieldEditElementType.Checkbox, new WordEditorViewModel(validate, info,
                                selectTemplate, (v, i) =>
                                {
                                    if (!string.IsNullOrEmpty(v.CommandName))
                                    {
                                        foreach (var cn in v.CommandName.Split('|'))
                                        {
                                            Caliburn.Micro.Action.Invoke(prjInfoTextVm, cn, null, null, null, new object[] { i.Value, true });
                                        }
                                    }

                                    string wordValue = string.IsNullOrEmpty(i.Value)
                                        ? StaticObj.WordTextFieldEmptyValueCache.GetValueOrDefault(i.WordFieldName)
                                        : i.Value;
                                    wordEditView.UpdateWordFieldText(prjFileInfo, fieldRangeText, wordValue);
                                    StaticObj.WordTextFieldValueCache.AddOrUpdate(fieldRangeText, wordValue, (x, y) => y = wordValue);
                                    afterFieldClick();
                                }));
                        }
                        break;
                }
            }
            // Reached when no validate matched, and by every branch that only shows an editor
            // element, so false here does not mean the edit was refused.
            return false;

        }

        /// <summary>
        /// 判断编辑内容是否支持编辑
        /// </summary>
        /// <param name="prjFileInfo">下拉列表数据</param>
        /// <param name="fieldCode">选中字段Code</param>
        /// <param name="validate">项目信息验证对象</param>
        /// <returns>是否允许编辑</returns>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            // Without a LinkID every field is editable. A LinkID may list several ids separated by
            // '|', and the field becomes editable as soon as one linked info has a non-empty value
            // that occurs inside LinkValue.
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                foreach (var validateInfoLink in prjFileInfo.ValidateList.Where(v =>
                    v.Id == validate.LinkID || validate.LinkID.Split('|').Contains(v.Id)).ToList())
                {
                    var info = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == validateInfoLink.Id);
                    // Contains on the LinkValue string is a substring test: LinkValue '1|2'
                    // accepts '2', and LinkValue '10' also accepts '1'.
                    if (info != null && !string.IsNullOrEmpty(info.Value) &&
                        validate.LinkValue.Contains(info.Value))
                    {
                        return true;
                    }
                }

                // If no linked info has a matching value, or no linked validate exists at all, the
                // field is read-only.
                return false;
            }

            return true;
        }

        /// <summary>
        /// 表格单击事件
        /// </summary>
        /// <param name="prjFileInfo">标段数据</param>
        /// <param name="bookMarkName">表格标签</param>
        /// <returns>是否成功</returns>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {
            // The bookmark is cut at the first '-' and then at the first '@@@', so 'tbl-2' and
            // 'tbl@@@x' both become 'tbl'.
            if (bookMarkName.Contains("-"))
            {
                bookMarkName = bookMarkName.Split(new string[] { "-" }, StringSplitOptions.None)[0];
            }
            bookMarkName = bookMarkName.Contains("@@@") ? bookMarkName.Split(new string[] { "@@@" }, StringSplitOptions.None)[0] : bookMarkName;
            // The TableValidate is looked up by WordMark, then BookMark, then Name. It may still
            // be null, and only the attachment branch goes on without one.
            var tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);
            if (tableValidate == null)
            {
                tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);
            }
            if (tableValidate == null)
            {
                tableValidate = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Name == bookMarkName);
            }


            var prjTextView = ViewModelExtensions.GetNewVM<WordTablesViewModel>(true);
            // prjEditInfo comes from GetEditInfo(true), and both table dialogs below are
            // initialised with it.
            var prjEditInfo = prjFileInfo.GetEditInfo(true);
            bool? rs;

            if (bookMarkName == TableType.BID_BIDDING_ATT_UPLOAD.GetDescription())
            {
                // Attachment upload uses the factory's view model for the file's TemplateFileType
                // and needs no TableValidate.
                var fileView = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                rs = WindowManager.ShowDialog(fileView);
            }
            else if (bookMarkName == TableType.CONTENT.GetDescription() || bookMarkName == TableType.BID_SQR_BASE_INFO.GetDescription())
            {
                // CONTENT and the bidder base-info bookmark both open the base-info table by its
                // description and the validate's PId. A missing validate, or one marked '否',
                // returns false.
                if (tableValidate == null || tableValidate.IsEnabled == "否")
                {
                    return false;
                }
                prjTextView.Init(prjEditInfo, TableType.BID_SQR_BASE_INFO.GetDescription(), tableValidate.PId);
                rs = WindowManager.ShowDialog(prjTextView);
            }
            else
            {
                if (tableValidate == null || tableValidate.IsEnabled == "否")
                {
                    return false;
                }
                // Any other table is opened by validate Name, PId and Id.
                prjTextView.Init(prjEditInfo, tableValidate.Name, tableValidate.PId, tableValidate.Id);
                rs = WindowManager.ShowDialog(prjTextView);
            }

            // Only a confirmed dialog triggers ReloadEditInfo(false).
            if (rs == true)
            {
                wordEditView.ReloadEditInfo(false);
            }

            // GetValueOrDefault turns a null dialog result into false, so a closed dialog counts
            // as not changed.
            return rs.GetValueOrDefault();
        }

        #endregion

        #region 更新domement级表格表头域

        /// <summary>
        /// 投标文件格式表格
        /// </summary>
        private WordDataTable GetTfwjgs(ProjectTable tb, TableValidate tableValidate, IList<ValidateInfo> validateInfoList)
        {
            // A null table gives null, which the caller skips. The header is fixed at five
            // columns, and data cells are taken only for columns whose validate Name is one of the
            // header map's values.
            if (tb == null)
                return null;
            WordDataTable wdt = new WordDataTable();
            // MarkName is the table's Name unless the validate supplies a WordMark.
            wdt.MarkName = tb.Name;
            if (!string.IsNullOrEmpty(tableValidate.WordMark))
            {
                wdt.MarkName = tableValidate.WordMark;
            }
            // With IsUpdateTableTitle '是' the generated rows start at 2, so row 1 is left out of
            // them.
            var curRowIdx = 1;
            if (tableValidate.IsUpdateTableTitle == "是")
                curRowIdx = 2;

            wdt.TableName = tb.Name;

            var itemRow = new Row();
            Cell cell = new Cell();
            int curTableCellIdx = 1;

            //表头标题及对应的字段名称
            var titles = new Dictionary<string, string>();
            // Keys are the header texts and values are the validate names accepted as data
            // columns. '项目经理姓名' maps to BANDSDW_FDDBR, so a column whose validate is named
            // BANDSDW_FDDBR passes the filter while one named '项目经理姓名' does not.
            titles.Add("投标人名称（盖章）", "投标人名称（盖章）");
            titles.Add("BANDSDW_MC", "BANDSDW_MC");
            titles.Add("BANDSDW_TYSHM", "BANDSDW_TYSHM");
            titles.Add("项目经理姓名", "BANDSDW_FDDBR");
            titles.Add("项目经理", "项目经理");
            // widths is read in the same order as titles is enumerated, one width per header cell,
            // so each added title needs a matching width for widths[widthIdx++] to stay in range.
            float[] widths = new float[] { 100f, 400f, 300f, 200f, 200f };
            int widthIdx = 0;

            foreach (var title in titles)
            {
                cell = new Cell();
                cell.RowIndex = curRowIdx;
                cell.ColIndex = curTableCellIdx;
                cell.OriginalValue = title.Key;
                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                cell.Style.Width = widths[widthIdx++];
                itemRow.Cells.Add(cell);
                curTableCellIdx++;
            }
            // curTableCellIdx ends one past the last header column, so CellCount is 5.
            wdt.CellCount = curTableCellIdx - 1;
            wdt.Rows.Add(itemRow);
            curRowIdx++;

            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {
                foreach (var tabRow in tb.TabRows)
                {
                    curTableCellIdx = 1;
                    itemRow = new Row();

                    // Cells follow the row's own dictionary order, not the header order. A data
                    // row can have fewer cells than the header when columns fail the name filter,
                    // and ColIndex counts only the kept cells.
                    foreach (var tabCell in tabRow.TabRows)
                    {
                        var cellInfo = tabCell.Value;
                        // The validate is found through the cell's Id, not through the dictionary
                        // key.
                        var info = validateInfoList.FirstOrDefault(v => v.Id == cellInfo.Id);
                        if (info != null && titles.ContainsValue(info.Name))
                        {
                            cell = new Cell();
                            cell.RowIndex = curRowIdx;
                            cell.ColIndex = curTableCellIdx;
                            cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                            if (info.TypeInword == "checkbox")
                            {
                                // Checkbox cells show the name of YesOrNo.是 for 'true' in any case
                                // or for '是', and the name of YesOrNo.否 for anything else,
                                // including null.
                                if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "true" || cellInfo.Value == "是"))
                                {
                                    cell.OriginalValue = YesOrNo.是.ToString();
                                }
                                else
                                {
                                    cell.OriginalValue = YesOrNo.否.ToString();
                                }

                                cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                //时间转换
                                DateTime tempDate;
                                // Date-like values are reformatted only when they parse. Identity
                                // '是' centres the cell and anything else aligns it left.
                                if (info.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value) &&
                                    DateTime.TryParse(cellInfo.Value, out tempDate))
                                {
                                    cell.OriginalValue = tempDate.ToString("yyyy年MM月dd日");
                                }
                                else if (info.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out tempDate))
                                {
                                    cell.OriginalValue = tempDate.ToString("yyyy年MM月dd日 HH时mm分ss秒");
                                }
                                else if (info.Type.ToLower() == "time" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out tempDate))
                                {
                                    cell.OriginalValue = tempDate.ToString("HH时mm分ss秒");
                                }
                                else
                                {
                                    cell.OriginalValue = cellInfo.Value;
                                }

                                if (info.Identity == "是")
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                }
                                else
                                {
                                    cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                }

                                cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                            }

                            itemRow.Cells.Add(cell);
                            curTableCellIdx++;
                        }
                    }
                    // Every source row yields an output row, even when none of its cells passed
                    // the filter.
                    wdt.Rows.Add(itemRow);
                    curRowIdx++;
                }
            }

            return wdt;
        }

        #endregion

        #region 基本表格
        /// <summary>
        /// 投标人基本情况表
        /// </summary>
        /// <param name="bidderFile">标段数据</param>
        /// <param name="inputTableList">需要放入的表格</param>
        /// <param name="markName">表格标签</param>
        /// <returns></returns>
        public WordDataTable GetBidderSqrSituation(BidderFileInfo bidderFile, List<ProjectTable> inputTableList, ThreadSafeObservableCollection<ProjectNumberInfo> bidInfoList, string markName)
        {
            // The table is laid out over 27 columns, and title rows span 26 of them. MarkName and
            // TableName are both markName.
            WordDataTable wdt = new WordDataTable();
            wdt.CellCount = 27;

            //外面的大框框
            wdt.MarkName = markName;
            wdt.TableName = markName;

            #region 一、全称简称、项目项目负责人信息

            Row headRow = new Row();
            Cell tmpCell = new Cell();
            int curRow = 1;
            int curCol = 1;
            //投标人详情数据
            var tableInfo =
                inputTableList.FirstOrDefault(p =>
                    p.Bookmark == "biddersqr_qk" &&
                    p.Name == TableType.BID_SQR_BASE_INFO.GetDescription());
            // commonTable holds a group of four tables per bidder: the bidder's own table with no
            // Pid, followed by three sub-tables whose Pid is the base table's Id.
            List<ProjectTable> commonTable = new List<ProjectTable>();

            //个人项目经理信息
            var tableInfo2 = inputTableList.FirstOrDefault(p =>
                p.Bookmark == "biddersqr_qk" &&
                p.Name == TableType.BID_PROJECT_MANAGER_PERSONAL_INFO.GetDescription());

            //个人信息
            var tableInfo3 = inputTableList.FirstOrDefault(p =>
                p.Bookmark == "biddersqr_qk" &&
                p.Name == TableType.BID_PROJECT_MANAGER_INFO.GetDescription());

            //公司机构信息
            var tableInfo4 = inputTableList.FirstOrDefault(p =>
                p.Bookmark == "biddersqr_qk" &&
                p.Name == TableType.BID_ORGANIZATIONCODE_INFO.GetDescription());


            // All four sources are found by the fixed bookmark 'biddersqr_qk', not by markName,
            // and by their TableType description. Without a base table the result has no rows at
            // all.
            if (tableInfo == null)
            {
                return wdt;
            }
            else if (tableInfo.TabRows == null || tableInfo.TabRows.Count == 0)
            {
                // With no base rows, one empty group of four is built so that the fixed rows and
                // the blank rows still appear. A sub-table whose source is missing keeps null
                // TabColumns and is skipped later.
                var empty_personalTableInfo = new ProjectTable()
                {
                    TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>(),
                    Id = tableInfo.Id,
                    Bookmark = markName,
                    Name = markName,
                    TabColumns = tableInfo.TabColumns
                };

                var empty_personalTableInfo2 = new ProjectTable
                {
                    Pid = tableInfo.Id,
                };
                if (tableInfo2 != null)
                {
                    empty_personalTableInfo2.TabRows =
                        new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    empty_personalTableInfo2.TabColumns = tableInfo2.TabColumns;
                    empty_personalTableInfo2.Name = tableInfo2.Name;
                }

                var empty_personalTableInfo3 = new ProjectTable
                {
                    Pid = tableInfo.Id,
                };
                if (tableInfo3 != null)
                {
                    empty_personalTableInfo3.TabRows =
                        new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    empty_personalTableInfo3.TabColumns = tableInfo3.TabColumns;
                    empty_personalTableInfo3.Name = tableInfo3.Name;
                }

                var empty_personalTableInfo4 = new ProjectTable
                {
                    Pid = tableInfo.Id,
                };
                if (tableInfo4 != null)
                {
                    empty_personalTableInfo4.TabRows =
                        new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                    empty_personalTableInfo4.TabColumns = tableInfo4.TabColumns;
                    empty_personalTableInfo4.Name = tableInfo4.Name;
                }

                commonTable.Add(empty_personalTableInfo);
                commonTable.Add(empty_personalTableInfo2);
                commonTable.Add(empty_personalTableInfo3);
                commonTable.Add(empty_personalTableInfo4);
            }
            else
            {
                // Each bidder row becomes its own table, named after its BIDDER_NAME cell and
                // holding only that row.
                foreach (var item in tableInfo.TabRows)
                {
                    var personalTableInfo = new ProjectTable()
                    {
                        TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>(),
                        Id = tableInfo.Id,
                        Bookmark = markName,
                        Name = item.TabRows.FirstOrDefault(x => x.Value.Id == "BIDDER_NAME").Value.Value,
                        TabColumns = tableInfo.TabColumns
                    };
                    personalTableInfo.TabRows.Add(item);

                    var personalTableInfo2 = new ProjectTable
                    {
                        Pid = tableInfo.Id,
                    };
                    if (tableInfo2 != null)
                    {
                        personalTableInfo2.TabRows =
                            new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        personalTableInfo2.TabColumns = tableInfo2.TabColumns;
                        personalTableInfo2.Name = tableInfo2.Name;
                    }

                    var personalTableInfo3 = new ProjectTable
                    {
                        Pid = tableInfo.Id,
                    };
                    if (tableInfo3 != null)
                    {
                        personalTableInfo3.TabRows =
                            new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        personalTableInfo3.TabColumns = tableInfo3.TabColumns;
                        personalTableInfo3.Name = tableInfo3.Name;
                    }

                    var personalTableInfo4 = new ProjectTable
                    {
                        Pid = tableInfo.Id,
                    };
                    if (tableInfo4 != null)
                    {
                        personalTableInfo4.TabRows =
                            new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
                        personalTableInfo4.TabColumns = tableInfo4.TabColumns;
                        personalTableInfo4.Name = tableInfo4.Name;
                    }



                    // A sub-table row is assigned to a bidder when the value of its first cell
                    // whose Name is in ORGANIZATIONCODENAMES equals the bidder row's. Manager rows
                    // with code A go under bidder A only, and a row that matches no bidder is
                    // dropped.
                    if (tableInfo2 != null && tableInfo2.TabRows != null && tableInfo2.TabRows.Count > 0)
                    {
                        foreach (var row in tableInfo2.TabRows)
                        {
                            var relativeId = row.TabRows.FirstOrDefault(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Value.Value;
                            var correctId = item.TabRows.FirstOrDefault(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Value.Value;
                            if (relativeId == correctId)
                            {
                                personalTableInfo2.TabRows.Add(row);
                            }

                        }
                    }

                    if (tableInfo3 != null && tableInfo3.TabRows != null && tableInfo3.TabRows.Count > 0)
                    {
                        foreach (var row in tableInfo3.TabRows)
                        {
                            var relativeId = row.TabRows.FirstOrDefault(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Value.Value;
                            var correctId = item.TabRows.FirstOrDefault(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Value.Value;
                            if (relativeId == correctId)
                            {
                                personalTableInfo3.TabRows.Add(row);
                            }

                        }
                    }

                    if (tableInfo4 != null && tableInfo4.TabRows != null && tableInfo4.TabRows.Count > 0)
                    {
                        foreach (var row in tableInfo4.TabRows)
                        {
                            var relativeId = row.TabRows.FirstOrDefault(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Value.Value;
                            var correctId = item.TabRows.FirstOrDefault(x => BaseEnv.ORGANIZATIONCODENAMES.Contains(x.Value.Name)).Value.Value;
                            if (relativeId == correctId)
                            {
                                personalTableInfo4.TabRows.Add(row);
                            }

                        }
                    }

                    commonTable.Add(personalTableInfo);
                    commonTable.Add(personalTableInfo2);
                    commonTable.Add(personalTableInfo3);
                    commonTable.Add(personalTableInfo4);
                }



            }
            // tgzs lists the label texts of three fixed rows shown for each bidder. Each label is
            // paired with the value whose validate has the same NameInWordTable.
            var tgzs = new Dictionary<int, List<string>>();
            var tgzs1 = new List<string>() { "投标人名称（盖章）", "统一社会信用代码" };
            tgzs.Add(1, tgzs1);
            var tgzs2 = new List<string>() { "项目经理", "(项目经理证书编码)" };
            tgzs.Add(2, tgzs2);
            var tgzs3 = new List<string>() { "项目负责人", "(项目负责人证书编码)", "(项目负责人职称证书编码)" };
            tgzs.Add(3, tgzs3);




            // A heading row per bidder is added only when there is more than one table without a
            // Pid, that is, more than one base row.
            bool withHeadTitle = commonTable.Count(x => string.IsNullOrEmpty(x.Pid)) > 1;
            // Tables with no columns, such as sub-tables whose source was missing, are skipped.
            foreach (var newInfo in commonTable.Where(x => x.TabColumns != null && x.TabColumns.Count > 0))
            {
                curCol = 1;
                headRow = new Row();
                tmpCell = new Cell();

                // 当未查询到数据时, 显示数据未找到
                if (string.IsNullOrEmpty(newInfo.Pid))
                {
                    // The heading spans 26 columns and is bold and borderless. Its text joins
                    // markName, the bidder table's name and a fixed message.
                    if (withHeadTitle)
                    {
                        tmpCell.RowIndex = curRow;
                        tmpCell.ColIndex = curCol;
                        tmpCell.ColSpan = 26;
                        tmpCell.OriginalValue = markName + " " + newInfo.Name + " 错误,没有找到所需的数据列";
                        tmpCell.Style.IsBlod = true;
                        tmpCell.Style.FontSize = 12;
                        tmpCell.Style.HasBorder = false;
                        tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                        tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        headRow.Cells.Add(tmpCell);
                        wdt.Rows.Add(headRow);
                        curRow++;
                    }

                    // Values for the fixed rows come from validates whose WordTableName is the
                    // base-info description.
                    var baseValidates = bidderFile.ValidateList.Where(v => v.WordTableName == TableType.BID_SQR_BASE_INFO.GetDescription());
                    foreach (var dicInfo in tgzs)
                    {
                        headRow = new Row();
                        curCol = 1;
                        foreach (var name in dicInfo.Value)
                        {
                            var info = baseValidates.FirstOrDefault(x => x.NameInWordTable == name);

                            // Each label yields two cells: the label spanning 3, then the value
                            // spanning the validate's ColSpan, or the Cell default when no
                            // validate matches. curCol advances by span plus one each time: from 1
                            // the label sits at 1 and the value at 5, and with ColSpan 10 the next
                            // label sits at 16.
                            for (int i = 0; i <= 1; i++)
                            {
                                tmpCell = new Cell();
                                tmpCell.RowIndex = curRow;
                                tmpCell.ColIndex = curCol;
                                tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                                if (i == 0)
                                {
                                    tmpCell.ColSpan = 3;
                                    curCol += tmpCell.ColSpan;
                                    tmpCell.OriginalValue = name;

                                }
                                else
                                {
                                    tmpCell.ColSpan = info == null ? tmpCell.ColSpan : Helper.ToInt(info.ColSpan);
                                    curCol += tmpCell.ColSpan;
                                    // The value comes from the first data row only, matched by the
                                    // validate Id as the cell key. With no rows the value cell
                                    // stays empty.
                                    if (info != null && newInfo != null && newInfo.TabRows != null && newInfo.TabRows.Count > 0 && newInfo.TabRows[0].TabRows != null)
                                        foreach (var pRow in newInfo.TabRows[0].TabRows)
                                        {
                                            if (pRow.Key == info.Id)
                                            {
                                                tmpCell.OriginalValue = pRow.Value.Value;
                                                break;
                                            }
                                        }
                                }

                                headRow.Cells.Add(tmpCell);

                                curCol++;
                            }
                        }

                        wdt.Rows.Add(headRow);
                        curRow++;
                    }
                }
                else
                {
                    //表头
                    tmpCell.ColIndex = curCol;
                    // Each sub-table gets a bold 26-column title row with its name, then a header
                    // row built from its columns ordered by Idx.
                    tmpCell.ColSpan = 26;
                    tmpCell.RowIndex = curRow;
                    tmpCell.OriginalValue = newInfo.Name;
                    tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                    tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
                    tmpCell.Style.FontSize = 12;
                    tmpCell.Style.IsBlod = true;

                    headRow.Cells.Add(tmpCell);
                    wdt.Rows.Add(headRow);
                    curRow++;

                    //表头标题
                    headRow = new Row();

                    //tableInfo4 实体 tableInfo3 职务 tableInfo2 职称
                    var cols = newInfo.TabColumns.OrderBy(x => Helper.ToInt(x.Idx)).ToList();

                    var allDict = new List<Cell>();
                    foreach (var col in cols)
                    {
                        var info = bidderFile.ValidateList.FirstOrDefault(v => v.Id == col.Id);
                        // A column is shown unless its validate has IsShowInWordTable '否', and
                        // columns without a validate are dropped. A ColSpan moves curCol by span
                        // plus one, otherwise it moves by one.
                        if (info != null && info.IsShowInWordTable != "否")
                        {
                            tmpCell = new Cell();
                            tmpCell.RowIndex = curRow;

                            tmpCell.ColIndex = curCol;

                            tmpCell.OriginalValue = col.Name;

                            tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                            if (!string.IsNullOrEmpty(info.ColSpan))
                            {
                                tmpCell.ColSpan = Helper.ToInt(info.ColSpan);
                                curCol += tmpCell.ColSpan;
                            }



                            headRow.Cells.Add(tmpCell);
                            curCol++;
                            // allDict keeps the header cells so that the blank rows below can copy
                            // their positions and spans.
                            allDict.Add(tmpCell);
                        }
                    }

                    wdt.Rows.Add(headRow);
                    curRow++;

                    if (newInfo.TabRows != null && newInfo.TabRows.Count > 0)
                    {
                        foreach (var tab in newInfo.TabRows)
                        {
                            curCol = 1;

                            //行数据Id对应的表格数据 key为个数ID
                            var doubleRow = new Row();

                            // Cells are sorted by their column's position in cols. A cell with no
                            // column sorts first, at index -1, and is then skipped by the next
                            // test.
                            var orderItems = tab.TabRows.OrderBy(x => cols.FindIndex(y => y.Id == x.Key));

                            foreach (var doubleInfo in orderItems)
                            {
                                if (cols.Any(x => x.Id == doubleInfo.Key))
                                {
                                    var prjInfo = doubleInfo.Value;
                                    var info = bidderFile.ValidateList.FirstOrDefault(v => v.Id == doubleInfo.Key);


                                    if (info != null && info.IsShowInWordTable != "否")
                                    {
                                        tmpCell = new Cell();
                                        tmpCell.RowIndex = curRow;
                                        tmpCell.ColIndex = curCol;
                                        // The raw value is set first and replaced only when the
                                        // type is a date kind and the value parses.
                                        tmpCell.OriginalValue = prjInfo.Value;


                                        //时间转换啥的
                                        DateTime tempDate;
                                        if (info.Type.ToLower() == "date" && !string.IsNullOrEmpty(prjInfo.Value) &&
                                            DateTime.TryParse(prjInfo.Value, out tempDate))
                                        {
                                            tmpCell.OriginalValue = tempDate.ToString("yyyy年MM月dd日");
                                        }
                                        else if (info.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(prjInfo.Value) && DateTime.TryParse(prjInfo.Value, out tempDate))
                                        {
                                            tmpCell.OriginalValue = tempDate.ToString("yyyy年MM月dd日 HH时mm分ss秒");
                                        }
                                        else if (info.Type.ToLower() == "time" && !string.IsNullOrEmpty(prjInfo.Value) && DateTime.TryParse(prjInfo.Value, out tempDate))
                                        {
                                            tmpCell.OriginalValue = tempDate.ToString("HH时mm分ss秒");
                                        }



                                        // ColSpan and curCol follow the same rule as the header
                                        // row, so data cells line up with header cells when every
                                        // visible column has a cell in the row.
                                        if (!string.IsNullOrEmpty(info.ColSpan))
                                        {
                                            tmpCell.ColSpan = Helper.ToInt(info.ColSpan);
                                            curCol += tmpCell.ColSpan;
                                        }

                                        if (info.Identity == "是")
                                        {
                                            tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                        }
                                        else
                                        {
                                            tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                        }

                                        tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;


                                        doubleRow.Cells.Add(tmpCell);

                                        curCol++;
                                    }

                                }

                            }
                            // One output row is added per source row, and curCol is reset to 1 at
                            // the start of each.
                            wdt.Rows.Add(doubleRow);
                            curRow++;
                        }
                    }
                    else
                    {
                        // With no data rows, three blank rows are added, each copying the header
                        // cells' ColIndex and ColSpan.
                        for (int i = 0; i < 3; i++)
                        {
                            //行数据Id对应的表格数据 key为个数ID
                            var doubleRow = new Row();
                            foreach (var cell in allDict)
                            {
                                tmpCell = new Cell();
                                tmpCell.RowIndex = curRow;
                                tmpCell.ColIndex = cell.ColIndex;
                                tmpCell.ColSpan = cell.ColSpan;

                                tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;

                                tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                                doubleRow.Cells.Add(tmpCell);
                            }
                            wdt.Rows.Add(doubleRow);
                            curRow++;
                        }
                    }


                }
            }


            #endregion

            return wdt;
        }


        /// <summary>
        /// 投标文件Word序列表
        /// </summary>
        public WordDataTable GetBiddersumRyhzTable(BidderFileInfo bidderFile, IList<ProjectTable> inputTableList, string markName)
        {
            // The table is found by the fixed name 'biddersum_ryhztable' and its TableValidate by
            // Id. If either is missing the result is null, which the caller skips.
            var tb = inputTableList.FirstOrDefault(p =>
                    p.Name == "biddersum_ryhztable");
            if (tb == null)
                return null;

            var tableValidate = bidderFile.TableValidateList.FirstOrDefault(t => t.Id == tb.Id);
            if (tableValidate == null)
            {
                return null;
            }

            var wdt = new WordDataTable();
            wdt.MarkName = tb.Name;
            if (!string.IsNullOrEmpty(tableValidate.WordMark))
            {
                wdt.MarkName = tableValidate.WordMark;
            }

            // As in GetTfwjgs, IsUpdateTableTitle '是' starts the generated rows at 2.
            var curRowIdx = 1;
            //表头
            if (tableValidate.IsUpdateTableTitle == "是")
                curRowIdx = 2;

            wdt.TableName = tb.Name;
            // Eleven columns: seven single header cells, the '优质服务承诺' group whose three sub-titles
            // sit in columns 8 to 10 of the second header row, and '备注' at column 11.
            wdt.CellCount = 11;

            // titleCellList gathers every header cell that stands for one data column. The
            // spanning group header is left out, so the list ends up with 11 cells.
            var titleCellList = new List<Cell>();
            #region 表头
            int curTableCell = 1;
            Row headerRow = new Row();
            Cell tmpCell = new Cell();
            tmpCell.RowIndex = curRowIdx;
            tmpCell.RowSpan = 1;
            tmpCell.ColIndex = curTableCell;
            tmpCell.OriginalValue = "投标人名称（盖章）";
            tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            // Widths are set on the header cells only; data rows and blank rows carry no width.
            tmpCell.Style.Width = 100;
            headerRow.Cells.Add(tmpCell);

            titleCellList.Add(tmpCell);

            curTableCell++;
            tmpCell = new Cell();
            tmpCell.RowIndex = curRowIdx;
            tmpCell.RowSpan = 1;
            tmpCell.ColIndex = curTableCell;
            tmpCell.OriginalValue = "统一社会信用代码";
            tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpCell.Style.Width = 150;
            headerRow.Cells.Add(tmpCell);
            titleCellList.Add(tmpCell);


            curTableCell++;
            tmpCell = new Cell();
            tmpCell.RowIndex = curRowIdx;
            tmpCell.RowSpan = 1;
            tmpCell.ColIndex = curTableCell;
            tmpCell.OriginalValue = "项目经理姓名";
            tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpCell.Style.Width = 100;
            headerRow.Cells.Add(tmpCell);
            titleCellList.Add(tmpCell);


            curTableCell++;
            tmpCell = new Cell();
            tmpCell.RowIndex = curRowIdx;
            tmpCell.RowSpan = 1;
            tmpCell.ColIndex = curTableCell;
            tmpCell.OriginalValue = "项目经理证书编码";
            tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpCell.Style.Width = 150;
            headerRow.Cells.Add(tmpCell);
            titleCellList.Add(tmpCell);


            curTableCell++;
            tmpCell = new Cell();
            tmpCell.RowIndex = curRowIdx;
            tmpCell.RowSpan = 1;
            tmpCell.ColIndex = curTableCell;
            tmpCell.OriginalValue = "投标报价";
            tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpCell.Style.Width = 200;
            headerRow.Cells.Add(tmpCell);
            titleCellList.Add(tmpCell);


            curTableCell++;
            tmpCell = new Cell();
            tmpCell.RowIndex = curRowIdx;
            tmpCell.RowSpan = 1;
            tmpCell.ColIndex = curTableCell;
            tmpCell.OriginalValue = "工期(日历天)";
            tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpCell.Style.Width = 100;
            headerRow.Cells.Add(tmpCell);
            titleCellList.Add(tmpCell);


            curTableCell++;
            tmpCell = new Cell();
            tmpCell.RowIndex = curRowIdx;
            tmpCell.RowSpan = 1;
            tmpCell.ColIndex = curTableCell;
            tmpCell.OriginalValue = "质量标准";
            tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpCell.Style.Width = 100;
            headerRow.Cells.Add(tmpCell);
            titleCellList.Add(tmpCell);



            curTableCell++;
            tmpCell = new Cell();
            tmpCell.RowIndex = curRowIdx;
            tmpCell.ColIndex = curTableCell;
            // The group header spans two columns in its own row, though three sub-titles sit
            // beneath it at columns 8, 9 and 10.
            tmpCell.ColSpan = 2;
            tmpCell.OriginalValue = "优质服务承诺";
            tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpCell.Style.Width = 200;
            headerRow.Cells.Add(tmpCell);
            // curTableCell jumps from 8 to 11, past the columns under the group header, so '备注'
            // gets ColIndex 11.
            curTableCell += 3;

            tmpCell = new Cell();
            tmpCell.RowIndex = curRowIdx;
            tmpCell.RowSpan = 1;
            tmpCell.ColIndex = curTableCell;
            tmpCell.OriginalValue = "备注";
            tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpCell.Style.Width = 120;
            headerRow.Cells.Add(tmpCell);
            titleCellList.Add(tmpCell);


            wdt.Rows.Add(headerRow);
            curRowIdx++;
            #endregion

            //优质服务承诺子标题
            curTableCell = 8;
            // The second header row starts again at column 8 for the three sub-titles. Columns 1
            // to 7 and 11 get no cell in this row.
            var headerRow2 = new Row();

            tmpCell = new Cell();
            tmpCell.RowIndex = curRowIdx;
            tmpCell.ColIndex = curTableCell;
            tmpCell.OriginalValue = "优质服务类别";
            tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpCell.Style.Width = 100;
            headerRow2.Cells.Add(tmpCell);
            titleCellList.Add(tmpCell);

            curTableCell++;
            tmpCell = new Cell();
            tmpCell.RowIndex = curRowIdx;
            tmpCell.ColIndex = curTableCell;
            tmpCell.OriginalValue = "创建单位";
            tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpCell.Style.Width = 100;
            headerRow2.Cells.Add(tmpCell);
            titleCellList.Add(tmpCell);

            curTableCell++;
            tmpCell = new Cell();
            tmpCell.RowIndex = curRowIdx;
            tmpCell.ColIndex = curTableCell;
            tmpCell.OriginalValue = "创建牌匾内容";
            tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
            tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
            tmpCell.Style.Width = 200;
            headerRow2.Cells.Add(tmpCell);
            titleCellList.Add(tmpCell);

            wdt.Rows.Add(headerRow2);
            curRowIdx++;

            #region 行列
            // tabColumns keeps the columns whose validate is visible. It is used only to look up
            // each cell's WordHorizontalAlignment.
            ProjectSpecializedInfo[] tabColumns =
                tb.TabColumns.Where(x => bidderFile.ValidateList.Any(z => z.Id == x.Id && z.IsShowInWordTable != "否")).ToArray();

            if (tb.TabRows != null && tb.TabRows.Count > 0)
            {

                foreach (var row in tb.TabRows)
                {
                    curTableCell = 1;
                    var itemRow = new Row();

                    // Cells are ordered by WordShowIdx, then by key, and placed at consecutive
                    // ColIndex values from 1, whatever the header positions are.
                    var orderItems = row.TabRows.OrderBy(x => x.Value.WordShowIdx).ThenBy(x => x.Key);
                    foreach (var column in orderItems)
                    {
                        var cellInfo = column.Value;
                        // As in GetTfwjgs, the validate is found through the cell's own Id. Cells
                        // whose validate is hidden or missing are left out and take no column.
                        var info = bidderFile.ValidateList.FirstOrDefault(v => v.Id == cellInfo.Id);

                        if (info != null && info.IsShowInWordTable != "否")
                        {
                            tmpCell = new Cell();
                            tmpCell.RowIndex = curRowIdx;
                            tmpCell.ColIndex = curTableCell;

                            // Checkbox cells get the YesOrNo names and centre alignment as in
                            // GetTfwjgs, and the alignment switch below can still change that.
                            if (info.TypeInword == "checkbox")
                            {
                                if (cellInfo.Value != null && (cellInfo.Value.ToLower() == "true" || cellInfo.Value == "是"))
                                {
                                    tmpCell.OriginalValue = YesOrNo.是.ToString();
                                }
                                else
                                {
                                    tmpCell.OriginalValue = YesOrNo.否.ToString();
                                }

                                tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }
                            else
                            {
                                //时间转换
                                DateTime tempDate;
                                if (info.Type.ToLower() == "date" && !string.IsNullOrEmpty(cellInfo.Value) &&
                                    DateTime.TryParse(cellInfo.Value, out tempDate))
                                {
                                    tmpCell.OriginalValue = tempDate.ToString("yyyy年MM月dd日");
                                }
                                else if (info.Type.ToLower() == "datetime" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out tempDate))
                                {
                                    tmpCell.OriginalValue = tempDate.ToString("yyyy年MM月dd日 HH时mm分ss秒");
                                }
                                else if (info.Type.ToLower() == "time" && !string.IsNullOrEmpty(cellInfo.Value) && DateTime.TryParse(cellInfo.Value, out tempDate))
                                {
                                    tmpCell.OriginalValue = tempDate.ToString("HH时mm分ss秒");
                                }
                                else
                                {
                                    tmpCell.OriginalValue = cellInfo.Value;
                                }
                            }

                            // Alignment codes map 'ZY' to left, 'ST' to centre and 'YY' to right.
                            // Any other code, or no matching column, keeps the cell's current
                            // alignment, and Identity '是' then forces centre.
                            string temp = tabColumns.Where(x => x.Id == column.Key).Select(x => x.WordHorizontalAlignment)
                                .FirstOrDefault();
                            switch (temp)
                            {
                                case "ZY":
                                    tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                                    break;
                                case "ST":
                                    tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                                    break;
                                case "YY":
                                    tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalRight;
                                    break;
                            }
                            if (info.Identity == "是")
                            {
                                tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
                            }

                            itemRow.Cells.Add(tmpCell);

                            curTableCell++;
                        }
                    }

                    // Each source row becomes one output row, even when all of its cells were
                    // hidden.
                    wdt.Rows.Add(itemRow);
                    curRowIdx++;
                }
            }
            else
            {
                // Without data, three blank rows copy the positions and spans of the 11 title
                // cells in list order: columns 1 to 7, then 11, then 8 to 10.
                for (int i = 0; i < 3; i++)
                {
                    var itemRow = new Row();

                    foreach (var t in titleCellList)
                    {
                        tmpCell = new Cell();
                        tmpCell.RowIndex = curRowIdx;
                        tmpCell.ColIndex = t.ColIndex;
                        tmpCell.ColSpan = t.ColSpan;
                        tmpCell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
                        tmpCell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;

                        itemRow.Cells.Add(tmpCell);
                    }

                    wdt.Rows.Add(itemRow);
                    curRowIdx++;
                }
            }

            #endregion
            return wdt;
        }

        #endregion

    }


}
