/*
 * Rebuilds the Word template caches from a BidderFileInfo so later code can fill in the document's
 * text fields and checkboxes. The text and checkbox caches are cleared first, while
 * WordTextFieldEmptyValueCache is never cleared here, so its placeholders build up across calls.
 * Project entries, filtered by ids when given, are matched by Name to their validation rules to
 * choose a field key, checkbox keys and date formatting. Fixed keys are then filled from
 * Env_QuavoVel helpers, the XML config, the value-added service provider and the confirmation
 * time. Along the way the method changes prjFileInfo itself: it sets some entry Values and may
 * clear a table's rows.
 */
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.QuavoVel;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using static FileVerification.WPF.ViewModelBase.Common.StaticObj;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
	public partial class WordEditVmBuss_QuavoVel : WordeEditVmBussBase
	{
		public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
		{
			WordTextFieldValueCache.Clear();
			WordCheckBoxValueCache.Clear();
			// These keys are seeded with TryAdd, so a later TryAdd in the loop with the same key
			// keeps this value. Only AddOrUpdate can replace it.
			WordTextFieldValueCache.TryAdd("#payedu", "");
			WordTextFieldValueCache.TryAdd("#payedu_dx", "");
			string text = "";
			// The check runs on the full, unfiltered list, so ids does not affect #payedu. Without
			// a matching entry, the value stays an empty string.
			if (prjFileInfo.ProjectInfoList.Any((ProjectNumberInfo x) => x.Name == "钻石会员"))
			{
				text = "钻石会员";
			}
			// When the config version check against the flag passes (an equal result counts as
			// passing), the text goes through TrimAll before it is stored.
			if (Common.FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "NewPjbh_FlagStr", isEqualreturnTrue: true))
			{
				text = Common.Helper.TrimAll(text);
			}
			WordTextFieldValueCache.AddOrUpdate("#payedu", text, (string v1, string v2) => text);
			IEnumerable<ProjectNumberInfo> enumerable;
			// Keys in ids carry a leading "#" and entries are matched as "#" + Code: ids ["#nd"]
			// keeps the entry whose Code is "nd". A null ids means every entry is used.
			if (ids != null)
			{
				IEnumerable<ProjectNumberInfo> obj = prjFileInfo.ProjectInfoList.Where((ProjectNumberInfo x) => ids.Contains("#" + x.Code)).ToList();
				enumerable = obj;
			}
			else
			{
				enumerable = prjFileInfo.ProjectInfoList;
			}
			// The result depends on the filtered set and is used again further down to blank out
			// several fields.
			bool flag = enumerable.Any((ProjectNumberInfo x) => x.Name == "定位服务");
			if (flag)
			{
				ProjectNumberInfo projectNumberInfo = enumerable.FirstOrDefault((ProjectNumberInfo x) => x.Name == "钻石会员");
				if (projectNumberInfo != null)
				{
					// The Value is changed before the loop reads it, so the matching text field
					// gets this literal instead of what the user entered.
					projectNumberInfo.Value = "己定位服务-赠送";
				}
			}
			foreach (ProjectNumberInfo info in enumerable)
			{
				// Entries with no validation rule of the same Name produce no field. Only the
				// first rule with that Name is used.
				ValidateInfo validateInfo = prjFileInfo.ValidateList.FirstOrDefault((ValidateInfo x) => x.Name == info.Name);
				if (validateInfo == null)
				{
					continue;
				}
				if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
				{
					// The update callback returns its second argument, so an existing placeholder
					// for this field is kept and not replaced.
					WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, " #" + validateInfo.Name + "# ", (string v1, string v2) => v2);
				}
				if (validateInfo.IsCheckBox == "1" && !string.IsNullOrEmpty(validateInfo.WordFieldName))
				{
					// The checkbox key joins the field name and the value: field "#opt" with value
					// "A" gives "#opt_A".
					WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + "_" + info.Value, info.Value);
				}
				// For type "2", the Value is a comma-separated list checked against every option
				// of the SelectInfo named by CheckBoxType. Options are compared by Value, or by
				// Idx when CheckBoxValueMember is not "Value". With Value "1,3" and Idx matching,
				// the options with Idx 1 and 3 get their "field_optionValue" keys.
				if (validateInfo.Type == "2" && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
				{
					SelectInfo selectInfo = prjFileInfo.SelectList.Where((SelectInfo x) => x.Name == validateInfo.CheckBoxType).FirstOrDefault();
					if (selectInfo != null)
					foreach (OptionInfo option in selectInfo.OptionList)
					{
						string wordFieldKey = validateInfo.WordFieldName + "_" + option.Value;
						if (!string.IsNullOrEmpty(info.Value))
						{
							string[] array = info.Value.Split(',');
							string txt = ((validateInfo.CheckBoxValueMember == "Value") ? option.Value : option.Idx.ToString());
							if (array.Contains(txt))
							{
								WordCheckBoxValueCache.TryAdd(wordFieldKey, option.Value);
							}
						}
					}
				}
				string text2 = info.Value;
				DateTime result;
				// Types "5", "7" and "9" are reformatted as date, year-month and full date-time in
				// Chinese notation. Values that do not parse keep their raw text.
				if (validateInfo.Type.ToLower() == "5" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out result))
				{
					text2 = result.ToString("yyyy年M月d日");
				}
				else if (validateInfo.Type.ToLower() == "7" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out result))
				{
					text2 = result.ToString("yyyy年M月");
				}
				else if (validateInfo.Type.ToLower() == "9" && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out result))
				{
					text2 = result.ToString("yyyy年M月d日H点m分s秒");
				}
				// The key falls back from WordFieldName to Code, then to the entry Name. Because
				// TryAdd is used, the first entry that claims a key wins.
				if (string.IsNullOrEmpty(validateInfo.WordFieldName))
				{
					WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, text2);
				}
				else
				{
					WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, text2);
				}
				// IsInitValueByDefaultValue makes the rule's DefaultValue overwrite the same key,
				// whatever the entry held.
				if (validateInfo.IsInitValueByDefaultValue)
				{
					WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (string v1, string v2) => validateInfo.DefaultValue);
				}
			}
			// Empty results from GetZzContent are replaced by fixed fallback text before storing.
			string content = Env_QuavoVel.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "6", true);
			if (string.IsNullOrEmpty(content))
			{
				content = "无特殊特药";
			}
			WordTextFieldValueCache.AddOrUpdate("#tsxm", content, (string v1, string v2) => content);
			content = Env_QuavoVel.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "7", false);
			if (string.IsNullOrEmpty(content))
			{
				content = "无体检推荐";
			}
			// This only matches when the contentPjbhg entry exists and its Value is exactly an
			// empty string; null or a missing entry do not match. In that case the "7" content
			// computed above is dropped, and a code chosen by the version check is stored both in
			// the cache and in the named entry.
			if (prjFileInfo.ProjectInfoList.Where((ProjectNumberInfo x) => x.Code == "contentPjbhg").Select((ProjectNumberInfo x) => x.Value).FirstOrDefault() == "")
			{
				ProjectNumberInfo projectNumberInfo2 = prjFileInfo.ProjectInfoList.FirstOrDefault((ProjectNumberInfo x) => x.Name == "体检增项明细");
				if (Common.FormatHelper.SortIdxCompare(prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion, "NewPjbh_FlagStr", isEqualreturnTrue: true))
				{
					content = "free001";
				}
				else
				{
					content = "202111001";
				}
				if (projectNumberInfo2 != null)
				{
					projectNumberInfo2.Value = content;
				}
			}
			WordTextFieldValueCache.AddOrUpdate("contentPjbhg", content, (string v1, string v2) => content);
			string zbhxr = "";
			XElement xElementConfig = prjFileInfo.XElementConfig;
			string text4 = prjFileInfo.ProjectInfoList.Where((ProjectNumberInfo x) => x.Name == "提供增值服务方").Select((ProjectNumberInfo x) => x.Value)
				.FirstOrDefault();
			string swbPsfs = "";
			string dbfs = "";
			// The provider name decides which config "detail" element feeds #detailEva. Each case
			// runs only when its guard key is already cached and TechArticlesListSwb is set. A
			// missing element gives an empty string.
			switch (text4)
			{
			case "健康之路":
				swbPsfs = prjFileInfo.ProjectInfoList.Where((ProjectNumberInfo x) => x.Name == "电话报认知障碍门诊时间").Select((ProjectNumberInfo x) => x.Value)
					.FirstOrDefault();
				if (WordTextFieldValueCache.ContainsKey("#swbPsfs") && prjFileInfo.TechArticlesListSwb != null)
				{
					string text5 = "";
					XElement xElement2 = xElementConfig.Elements("detail").FirstOrDefault((XElement xe) => xe.Attribute("guid").Value == "96a2cd2b-26fa-4bca-aa20-0e14136e9dba");
					if (xElement2 != null)
					{
						text5 = xElement2.Attribute("value").Value;
					}
					if (WordTextFieldValueCache.ContainsKey("#detailEva"))
					{
						WordTextFieldValueCache["#detailEva"] = text5;
					}
					else
					{
						WordTextFieldValueCache.AddOrUpdate("#detailEva", text5, (string v1, string v2) => text5);
					}
				}
				break;
			case "平安":
			case "平安健康":
				swbPsfs = prjFileInfo.ProjectInfoList.Where((ProjectNumberInfo x) => x.Name == "电话无痛人流时间").Select((ProjectNumberInfo x) => x.Value)
					.FirstOrDefault();
				if (WordTextFieldValueCache.ContainsKey("#detailEva") && prjFileInfo.TechArticlesListSwb != null)
				{
					string text6 = "";
					XElement xElement3 = xElementConfig.Elements("detail").FirstOrDefault((XElement xe) => xe.Attribute("guid").Value == "1d7ead47-52e5-4748-b1b4-ece6e291e25c");
					if (xElement3 != null)
					{
						text6 = xElement3.Attribute("value").Value;
					}
					if (WordTextFieldValueCache.ContainsKey("#detailEva"))
					{
						WordTextFieldValueCache["#detailEva"] = text6;
					}
					else
					{
						WordTextFieldValueCache.AddOrUpdate("#detailEva", text6, (string v1, string v2) => text6);
					}
				}
				break;
			}
			// The provider is stored both as text and as the checkbox key "#dbfs_" + provider, so
			// the matching option box can be marked. #zbhxr is always written as an empty string
			// here.
			dbfs = prjFileInfo.ProjectInfoList.FirstOrDefault((ProjectNumberInfo x) => x.Name == "提供增值服务方").Value;
			WordTextFieldValueCache.AddOrUpdate("#dbfs", dbfs, (string v1, string v2) => dbfs);
			WordCheckBoxValueCache.AddOrUpdate("#dbfs_" + dbfs, dbfs, (string v1, string v2) => dbfs);
			WordTextFieldValueCache.AddOrUpdate("#zbhxr", zbhxr, (string v1, string v2) => zbhxr);
			string xh = dbfs;
			// #jdd gets provider-specific address text, where "<w:br />" is WordprocessingML
			// line-break markup embedded in the value. Other providers leave #jdd as it was.
			switch (xh)
			{
			case "平安健康1":
				string value1 = "地址：示例市示例区示例路1号示例大厦1楼101房，020-00000000（联系人）<w:br /><w:br /><w:br />此致<w:br /><w:br />贵司";
				WordTextFieldValueCache.AddOrUpdate("#jdd", value1, (string v1, string v2) => value1);
				break;
			case "平安健康":
				string value2 = zbhxr + "地址：示例市示例区示例大街1号" + Environment.NewLine;
				WordTextFieldValueCache.AddOrUpdate("#jdd", value2, (string v1, string v2) => value2);
				break;
			case "健康之路":
				string value3 = zbhxr + "验收后直接在账户里支取<w:br />" + Environment.NewLine;
				WordTextFieldValueCache.AddOrUpdate("#jdd", value3, (string v1, string v2) => value3);
				break;
			}
			// When the entry named in the flag check was present, the orgProj table rows and the
			// payment_qtsz value are cleared. The listed fields get "#...#" placeholder text, and
			// two checkbox keys are set to "-".
			if (flag)
			{
				string emptyValue;
				ProjectTable projectTable = prjFileInfo.ProjectTableList.FirstOrDefault((ProjectTable p) => p.Code == "orgProj");
				if (projectTable != null && projectTable.TabRows.Count > 0)
				{
					projectTable.TabRows.Clear();
				}
				prjFileInfo.ProjectInfoList.FirstOrDefault((ProjectNumberInfo x) => x.Code == "payment_qtsz").Value = "";
				emptyValue = "#fwnr# #ylfwjgwz#";
				WordTextFieldValueCache.AddOrUpdate("#fwnr", emptyValue, (string v1, string v2) => emptyValue);
				emptyValue = "#ylfwjgwz#";
				WordTextFieldValueCache.AddOrUpdate("#ylfwjg", emptyValue, (string v1, string v2) => emptyValue);
				emptyValue = "#tzbmmfyy#";
				WordTextFieldValueCache.AddOrUpdate("#tzbmmfyy", emptyValue, (string v1, string v2) => emptyValue);
				emptyValue = "#fyzqsm#";
				WordTextFieldValueCache.AddOrUpdate("#fyzqsm", emptyValue, (string v1, string v2) => emptyValue);
				emptyValue = "-";
				WordCheckBoxValueCache.AddOrUpdate("#checkbox_rwysfssp", emptyValue, (string v1, string v2) => emptyValue);
				WordCheckBoxValueCache.AddOrUpdate("#checkbox_zdhztjsp", emptyValue, (string v1, string v2) => emptyValue);
			}
			// The #nd content is written back to the entry with Code "nd" as well as to the cache.
			string content_pjbhg = Env_QuavoVel.GetContent(prjFileInfo.ProjectTableList, "#nd");
			prjFileInfo.ProjectInfoList.FirstOrDefault((ProjectNumberInfo x) => x.Code == "nd").Value = content_pjbhg;
			WordTextFieldValueCache.AddOrUpdate("#nd", content_pjbhg, (string v1, string v2) => content_pjbhg);
			// Each of the four time-slot fields is checked when the confirmation-time text
			// contains its keyword, and otherwise unchecked. Several can be checked at once, and
			// null or empty text leaves all four unchecked.
			string text7 = prjFileInfo.ProjectInfoList.Where((ProjectNumberInfo x) => x.Name == "体检确认时间").Select((ProjectNumberInfo x) => x.Value)
				.FirstOrDefault();
			content = ((!string.IsNullOrEmpty(text7) && text7.Contains("上午")) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
			WordTextFieldValueCache.AddOrUpdate("#sj_sw", content, (string v1, string v2) => content);
			content = ((!string.IsNullOrEmpty(text7) && text7.Contains("下午")) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
			WordTextFieldValueCache.AddOrUpdate("#sj_xw", content, (string v1, string v2) => content);
			content = ((!string.IsNullOrEmpty(text7) && text7.Contains("全天")) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
			WordTextFieldValueCache.AddOrUpdate("#sj_qt", content, (string v1, string v2) => content);
			content = ((!string.IsNullOrEmpty(text7) && text7.Contains("周末")) ? Constants.WORD_CHECK : Constants.WORD_UNCHECK);
			WordTextFieldValueCache.AddOrUpdate("#sj_zm", content, (string v1, string v2) => content);
			// The raw confirmation-time text, possibly null, is stored unchanged under #sj_date.
			content = prjFileInfo.ProjectInfoList.Where((ProjectNumberInfo x) => x.Name == "体检确认时间").Select((ProjectNumberInfo x) => x.Value)
				.FirstOrDefault();
			WordTextFieldValueCache.AddOrUpdate("#sj_date", content, (string v1, string v2) => content);
		}
	}
}
