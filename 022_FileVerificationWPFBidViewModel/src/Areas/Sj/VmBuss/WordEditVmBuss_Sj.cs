/*
 * Fills the static StaticObj caches that supply values for Word document fields. It takes them
 * from a bidder file's project entries, each matched to its validation rule, and adds per-option
 * checkbox keys and formatted dates. It then writes values from the "joint_bidder" table: the main
 * bidder's details, and the consortium member texts when the project accepts a consortium.
 * Alongside these it records placeholder text for each field in WordTextFieldEmptyValueCache. The
 * text and checkbox caches are cleared on each call, but the placeholder cache is not, so its
 * entries carry over between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Sj.VmBuss
{
    public partial class WordEditVmBuss_Sj : WordeEditVmBussBase
    {
        public WordEditVmBuss_Sj(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }


        /// <summary>
        /// Builds every cache entry in one pass over the project entries, then overwrites or adds
        /// the joint_bidder entries, so table values win over same-named entries from the loop.
        /// When ids is null all ProjectInfoList entries are used; otherwise only those whose Id is
        /// in ids.
        /// </summary>
        public override void PrepareWordFieldText(BidderFileInfo prjFileInfo,
            List<string> ids = null)
        {
            // Only these two caches are reset; WordTextFieldEmptyValueCache keeps earlier
            // placeholders, and lines below either overwrite them or keep the existing value.
            StaticObj.WordTextFieldValueCache.Clear();
            StaticObj.WordCheckBoxValueCache.Clear();

            IList<ProjectNumberInfo> validateList = ids == null ? (IList<ProjectNumberInfo>)prjFileInfo.ProjectInfoList : prjFileInfo.ProjectInfoList.Where((m) => ids.Contains(m.Id)).ToList();

            foreach (var info in validateList)
            {
                // The value cache uses TryAdd, so only the first entry per key counts; entries
                // whose Name is already a key are skipped here.
                if (StaticObj.WordTextFieldValueCache.ContainsKey(info.Name)) continue;
                // An entry is only handled when a validation rule has a Code equal to its Name;
                // entries without such a rule add nothing.
                var vldInfo = prjFileInfo.ValidateList.FirstOrDefault((s) => s.Code != null && s.Code == info.Name);

                if (vldInfo == null) continue;

                if (!string.IsNullOrEmpty(vldInfo.WordFieldName))
                {
                    // The placeholder is the rule's Name in square brackets and replaces any
                    // earlier one for the same field.
                    StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(vldInfo.WordFieldName,"["+ vldInfo.Name+"]",
                        (s1, s2) => "[" + vldInfo.Name + "]");
                }

                if (vldInfo.IsCheckBox == "1" && !string.IsNullOrEmpty(vldInfo.WordFieldName))
                {
                    // A single checkbox gets a key of field name, underscore and the entry's
                    // value, mapped to that value.
                    StaticObj.WordCheckBoxValueCache.TryAdd(vldInfo.WordFieldName + "_" + info.Value,
                        info.Value);
                }


                // For multi-option checkboxes, each option of the first SelectList item with the
                // same CheckBoxType is tested, and every selected option gets its own field_value
                // key.
                if (vldInfo.Type == "checkbox" && !string.IsNullOrEmpty(vldInfo.CheckBoxType))
                {
                    //　处理多项
                    var selectInfo= prjFileInfo.SelectList.Where((m)=>m.CheckBoxType==vldInfo.CheckBoxType).FirstOrDefault();

                    if (selectInfo != null)
                    foreach (var pair in selectInfo.OptionList)
                    {
                        var fKey = vldInfo.WordFieldName + "_" + pair.Value;
                        if (!string.IsNullOrEmpty(info.Value))
                        {
                            // The stored value is a comma list matched either against option
                            // values (CheckBoxValueMember "0") or option indexes. For example,
                            // value "1,3" with indexes 1 to 4 adds keys only for options 1 and 3.
                            if (info.Value.Split(',').Contains(vldInfo.CheckBoxValueMember == "0" ? pair.Value : pair.Idx.ToString()))
                            {
                                StaticObj.WordCheckBoxValueCache.TryAdd(fKey, pair.Value);
                            } 
                        }
                    }
                }
                string val = info.Value;

                DateTime fdt;
                // Parseable dates are reformatted by type: "date" gives year, month and day
                // without padding (5月7日), "date1" pads month and day (05月07日), "date2" keeps year
                // and month only. Unparseable text is stored unchanged.
                if (vldInfo.Type.ToLower() == "date" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out fdt))
                {
                    val = fdt.ToString("yyyy年M月d日");
                }
                else if (vldInfo.Type.ToLower() == "date1" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out fdt))
                {
                    val = fdt.ToString("yyyy年MM月dd日");
                }
                else if (vldInfo.Type.ToLower() == "date2" && !string.IsNullOrEmpty(info.Value) &&
                         DateTime.TryParse(info.Value, out fdt))
                {
                    val = fdt.ToString("yyyy年M月");
                }

                // Without a Word field name the value is keyed by the rule's Code, so these
                // entries match the project entry's Name.
                if (string.IsNullOrEmpty(vldInfo.WordFieldName))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(
                        vldInfo.Code ?? info.Name, val);
                }
                else
                {
                    StaticObj.WordTextFieldValueCache.TryAdd(
                        vldInfo.WordFieldName, val);
                }

                // When the rule says so, DefaultValue replaces whatever value was just stored
                // under the same key.
                if (vldInfo.IsInitValueByDefaultValue)
                {
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(
                        string.IsNullOrEmpty(vldInfo.WordFieldName) ? (vldInfo.Code ?? info.Name) : vldInfo.WordFieldName, vldInfo.DefaultValue, (s1, s2) => vldInfo.DefaultValue);
                }
            }

            // All remaining work runs only if the file has a table coded "joint_bidder"; without
            // it no bidder or consortium fields are written.
            var orgTable = prjFileInfo.ProjectTableList.FirstOrDefault((m)=>m.Code== "joint_bidder");

            if (orgTable != null)
            {
                // 重复行模版项
                var itemRowRepeat = (ProjectSpecializedRowInfo) null;
                    // The lead bidder row is the one coded "sl_repeat", else the first row; with
                    // no rows it stays null and the bidder fields are set to empty strings.
                    if (orgTable.TabRows != null && orgTable.TabRows.Count > 0)
                    {
                        itemRowRepeat = orgTable.TabRows.FirstOrDefault(s1 => s1.Code == "sl_repeat");
                        if (itemRowRepeat == null)
                        {
                            itemRowRepeat = orgTable.TabRows[0];
                        }
                    }

                // Each TabRows lookup indexes by key, so the lead row must contain syqrmc, xydm,
                // frdb, frsfzhm and zs.
                var bidderName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["syqrmc"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                    "zbrmc", bidderName, (s1, s2) => bidderName);
                var xyCode = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["xydm"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                    "syqyxym", xyCode, (s1, s2) => xyCode);
                var frdbName = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["frdb"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                    "frdbs", frdbName, (s1, s2) => frdbName);
                var frdbsfz = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["frsfzhm"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                    "zbrfrdbsfzh", frdbsfz, (s1, s2) => frdbsfz);
                var fdzs = itemRowRepeat == null ? "" : itemRowRepeat.TabRows["zs"].Value;
                StaticObj.WordTextFieldValueCache.AddOrUpdate(
                    "zbrdz", fdzs, (s1, s2) => fdzs);
                
                // The update function returns the existing value, so these placeholders are only
                // added when the field has none yet.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("zbrmc","[投标人名称]", (s1, s2) => s2);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("syqyxym", "[信用代码]", (s1, s2) => s2);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("frdbs", "[法定代表人]", (s1, s2) => s2);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("zbrfrdbsfzh", "[法人身份证]", (s1, s2) => s2);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("zbrdz", "[投标人邮箱]", (s1, s2) => s2);
                     

                var empty = "______";
                if (itemRowRepeat != null)
                {
                    var qtrxm ="" ;
                    var qtrfrdbName = "";
                    var lhtfdzs = "";

                    List<string> lhtcyxxList = new List<string>();
                    List<string> lhtcyxxList2 = new List<string>();
                    List<string> lhtcyxxList3 = new List<string>();
                    // The member name list starts with the lead bidder, so the other rows follow
                    // it in table order.
                    List<string> lhtcymcxxList = new List<string>() { itemRowRepeat.TabRows["syqrmc"].Value };

                    // Other members are numbered from 2 because the lead bidder counts as the
                    // first; each number is converted by Helper.ToChinese before being inserted.
                    var i = 2;
                    foreach (var trow in orgTable.TabRows.Where(m => m != itemRowRepeat))
                    {
                        var htcy = Helper.ToChinese(i);
                        // The full member text holds name, address label, legal representative and
                        // street address, each on its own line.
                        var txt = string.Format(
                            "{0}合同成员：（\"成员{0}名称\"为准）成员{0}名称：{1}{2}地址{0}{2}成员{0}法定代表人：{3}\n{2}成员{0}街道地址{0}：{4}",
                            htcy
                            , trow.TabRows["syqrmc"].Value
                            ,Environment.NewLine
                            , trow.TabRows["frdb"].Value
                            , trow.TabRows["zs"].Value
                        );
                        lhtcyxxList.Add(txt);
                        // The short form has only name and legal representative. The same text
                        // goes into two lists, so lhtcyjyxx and lhtcyjyxx2 end up identical.
                        txt = string.Format("合同成员{0}：（“成员{0}名称”为准）成员{0}名称：{1}{2}成员{0}法定代表人：{3}"
                            , htcy
                            , trow.TabRows["syqrmc"].Value
                            , Environment.NewLine
                            , trow.TabRows["frdb"].Value
                        );
                        lhtcyxxList2.Add(txt);
                        lhtcyxxList3.Add(txt);
                        lhtcymcxxList.Add(trow.TabRows["syqrmc"].Value);
                        i++;
                    }
                    // Consortium values are only filled when the project accepts a consortium and
                    // the full ProjectInfoList, not the filtered list, contains "qyzk_bzzt".
                    // Otherwise the lead and member fields are set to empty strings.
                    var isQtr = prjFileInfo.IsAcceptConsortium && prjFileInfo.ProjectInfoList.Any((m) => m.Name == "qyzk_bzzt");
                    qtrxm = isQtr ? bidderName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(
                        "qtrmc", qtrxm, (s1, s2) => qtrxm);

                    qtrfrdbName = isQtr ? frdbName : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(
                        "qtrfrdbxm", qtrfrdbName, (s1, s2) => qtrfrdbName);

                    lhtfdzs = isQtr ? fdzs : "";

                    StaticObj.WordTextFieldValueCache.AddOrUpdate(
                        "qtrdz", lhtfdzs, (s1, s2) => lhtfdzs);

                    var lhtcyxx = isQtr ? string.Join(Environment.NewLine, lhtcyxxList) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(
                        "lhtcyxx", lhtcyxx, (s1, s2) => lhtcyxx);
                    var lhtcyjyxx = isQtr ? string.Join(Environment.NewLine, lhtcyxxList2) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(
                        "lhtcyjyxx", lhtcyjyxx, (s1, s2) => lhtcyjyxx);
                    var lhtcyjyxx2 = isQtr ? string.Join(Environment.NewLine, lhtcyxxList3) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(
                        "lhtcyjyxx2", lhtcyjyxx2, (s1, s2) => lhtcyjyxx2);
                    // With a lead row "A" and other rows "B" and "C", lhtcymcxx becomes "A、B、C".
                    var lhtcymcxx = isQtr ? string.Join("、", lhtcymcxxList) : "";
                    StaticObj.WordTextFieldValueCache.AddOrUpdate(
                        "lhtcymcxx", lhtcymcxx, (s1, s2) => lhtcymcxx);
                }

                // These placeholders, like the bidder ones, keep any value already in the
                // placeholder cache.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrmc", "[牵头人名称]", (s1, s2) => s2);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrfrdbxm", "[牵头人法定代表人]", (s1, s2) => s2);
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("qtrdz", "[牵头人地址]", (s1, s2) => s2);
               

                var empty2 = "_______";
                // The empty template is the full member text with underscore runs in place of the
                // member number and details.
                var emptyTemp = string.Format("{0}合同成员：（\"成员{0}名称\"为准）成员{0}名称：{1}{2}地址{0}{2}成员{0}法定代表人：{3}\n{2}成员{0}街道地址{0}：{4}",
                    empty,
                    empty2, Environment.NewLine, empty2, empty2);

                // When a lead row exists the block above has already set lhtcyxx, even to an empty
                // string. So the template only becomes the value when there is no lead row.
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lhtcyxx"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lhtcyxx", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcyxx", emptyTemp, (s1, s2) => emptyTemp);
                // The short-form template serves both lhtcyjyxx and lhtcyjyxx2, matching how their
                // filled values share one text.
                emptyTemp = string.Format("合同成员{0}：（“成员{0}名称”为准）成员{0}名称：{1}{2}成员{0}法定代表人：{3}",
                    empty,
                    empty2, Environment.NewLine, empty2
                );
                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lhtcyjyxx"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lhtcyjyxx", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcyjyxx", emptyTemp, (s1, s2) => emptyTemp);

                

                if (!StaticObj.WordTextFieldValueCache.ContainsKey("lhtcyjyxx2"))
                {
                    StaticObj.WordTextFieldValueCache.TryAdd("lhtcyjyxx2", emptyTemp);
                }
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcyjyxx2", emptyTemp, (s1, s2) => emptyTemp);
                // lhtcymcxx gets no underscore template; only a bracketed placeholder that an
                // existing entry overrides.
                StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate("lhtcymcxx", "[成员名称]", (s1, s2) => s2);
            }

        }
    }
}
