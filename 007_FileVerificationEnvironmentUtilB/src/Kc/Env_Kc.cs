/*
 * Builds display text for qualification rows held in project tables, and maps location field
 * codes. GetZzContent walks the matching tables, then their rows, then each row's cells, and turns
 * the first three cell values of each row into a formatted fragment. The isQyzz flag picks between
 * two formats. Fragments are joined by one separator within a table and another between tables,
 * and a non-empty result gets a mode-specific prefix.
 */
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using StringResources;

namespace FileVerification.EnvironmentUtil.BaseEnv.Areas.Kc
{
    public class Env_Kc : BaseEnv
    {
        /// <summary>
        /// The key and its four values are resolved through Lookup.TolDGIPoP when the static fields
        /// are initialized.
        /// </summary>
        public static Dictionary<string, List<string>> wordCodeRelationDic = new Dictionary<string, List<string>>()
        {
            { Lookup.TolDGIPoP(7460), new List<string>{ Lookup.TolDGIPoP(7484), Lookup.TolDGIPoP(7502), Lookup.TolDGIPoP(7520), Lookup.TolDGIPoP(7534)} }
        };

        public const string QyzzTableCode = "AZ01020059";
        public const string QyzzmsCode = "AZ01020023";
        public const string XmfzrzzTableCode = "AZ01020060";
        public const string XmfzrzzmsCode = "AZ01020025";

        public const string BidderInfoBookmark = "投标单位信息";
        public const string BidderTableCode = "AT01060001";
        public const string XmfzrjlbTableCode = "AT01060006";

        public const string BidProjectInfoMarkId = "201908204401";
        public const string BidderZzInfoTableCode = "AT01060002";
        public const string BidderZyjxhryTableCode = "AT01060003";
        public const string BidderXmyjTableCode = "AT01060004";

        private static Dictionary<string, string> locationField = new Dictionary<string, string>() { { "", "" } };

        /// <summary>
        /// 获取资质字符串
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="tableCode"></param>
        /// <returns></returns>
        public static string GetZzContent(BidderFileInfo prjFile, IList<ProjectTable> prjTables, string tableCode, bool isQyzz)
        {
            // Several tables may share a code; all of them are processed in order.
            var zzTable = prjTables.Where(t => t.Code == tableCode);
            var result = "";

            if (zzTable != null && zzTable.Count() > 0)
            {
                foreach (var zztable in zzTable)
                {
                    var zzrow = zztable.TabRows;
                    if (zzrow != null && zzrow.Count > 0)
                    {
                        foreach (ProjectSpecializedRowInfo itemrow in zzrow)
                        {
                            // Rows without nested cells are skipped and add no fragment.
                            if (itemrow.TabRows != null && itemrow.TabRows.Count > 0)
                            {
                                var valueList = new List<string>();

                                foreach (var titem in itemrow.TabRows)
                                {
                                    var item = titem.Value;

                                    // Cells named Lookup.TolDGIPoP(1092) are left out before
                                    // positions are counted, so index 0 is the first remaining
                                    // cell.
                                    if (item.Name != Lookup.TolDGIPoP(1092))
                                    {
                                        valueList.Add(item.Value);
                                    }

                                }

                                // Rows with fewer than three kept values are skipped. With four
                                // values [a,b,c,d], only a, b and c are used and d is ignored.
                                if (valueList.Count >= 3)
                                {
                                    var isExist = "";

                                    var valueList0 = valueList[0];
                                    var valueList1 = valueList[1];
                                    var valueList2 = valueList[2];

                                    if (isQyzz)
                                    {
                                        // Finds the SelectList entry named like valueList0, takes
                                        // the LevelId of its option whose value equals valueList1,
                                        // and uses the first non-empty one.
                                        string djLevelId = prjFile.SelectList.Where(x => x.Name == valueList0).Select(x => x.OptionList.Where(y => y.Value == valueList1).Select(z => z.LevelId).FirstOrDefault()).Where(x=> !string.IsNullOrEmpty(x)).FirstOrDefault();

                                        // The level is valid only if the referenced entry exists
                                        // and its first option's value equals valueList2. A
                                        // missing level id makes this false.
                                        bool djSfyx = !string.IsNullOrEmpty(djLevelId) && prjFile.SelectList.Any(x => x.Id == djLevelId && x.OptionList[0].Value == valueList2);

                                        // For these two values the validity check is ignored and
                                        // the three-argument format is used.
                                        if (valueList2 == Lookup.TolDGIPoP(1100) || valueList2 == Lookup.TolDGIPoP(1112))
                                        {
                                            isExist = string.Format(Lookup.TolDGIPoP(1122), valueList0, valueList1, valueList2);
                                        }
                                        else
                                        {
                                            // A valid level fills the fourth placeholder with an
                                            // empty string; otherwise Lookup.TolDGIPoP(1184) is
                                            // inserted.
                                            isExist = string.Format(Lookup.TolDGIPoP(1150), valueList0, valueList1, valueList2, djSfyx ? "" : Lookup.TolDGIPoP(1184));
                                        }
                                    }
                                    else
                                    {
                                        if (valueList[0].StartsWith(Lookup.TolDGIPoP(5420)))
                                        {
                                            // When the first value starts with the
                                            // Lookup.TolDGIPoP(5420) text, the first occurrence of
                                            // that text is removed from the second value before
                                            // formatting.
                                            isExist = string.Format(Lookup.TolDGIPoP(7378), valueList[0], Helper.ReplaceFirst(valueList[1], Lookup.TolDGIPoP(5420), ""));
                                        }
                                        else
                                        {
                                            isExist = string.Format(Lookup.TolDGIPoP(7426), valueList[0], valueList[1]);
                                        }
                                    }
                                    result = result + isExist + Lookup.TolDGIPoP(1260);
                                }
                            }
                        }
                        // Drops the trailing row separator for this table, then appends the table
                        // separator.
                        result = Helper.TrimEnd(result, Lookup.TolDGIPoP(1260));
                        result = result + Lookup.TolDGIPoP(1268);
                    }
                }
            }
            // Removes the last table separator, so an input with no usable rows ends up as an
            // empty string.
            result = Helper.TrimEnd(result, Lookup.TolDGIPoP(1268));

            if (!string.IsNullOrEmpty(result))
            {
                // Qualification text is wrapped in a prefix and a suffix; the other mode gets only
                // a prefix.
                if (isQyzz)
                {
                    result = Lookup.TolDGIPoP(1280) + result + Lookup.TolDGIPoP(1304);
                }
                else
                {
                    result = Lookup.TolDGIPoP(1384) + result;
                }
            }
            return result;
        }

        /// <summary>
        /// 获取证书电子批次
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string GetLocationFieldCode(string code)
        {
            // Codes not present in locationField return string.Empty rather than throwing.
            if (locationField.ContainsKey(code))
            {
                return locationField[code];
            }
            return string.Empty;
        }
    }
}
