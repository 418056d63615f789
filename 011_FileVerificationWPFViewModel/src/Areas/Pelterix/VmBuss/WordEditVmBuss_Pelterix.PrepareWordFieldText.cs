/*
 * Fills the shared Word-template caches and builds one Word table for a bidder file.
 * PrepareWordFieldText clears the static text and check-box caches first. It then fills them from
 * the project info entries that have a matching validation entry. Next it overwrites a set of
 * fixed comment fields and two check-mark fields, so those final values win over anything the loop
 * wrote. LimitVisibleTable empties the rows of two specific tables according to an e-mail entry.
 * GetzbtzsDataTable turns the rows of one project table into a WordDataTable with a header row and
 * one data row per source row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase.Common;
using System.ComponentModel;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Model;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.Pelterix;
using FileVerification.Common.Entities;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using FileVerification.WPF.ViewModelBase.Buss;
using Zenrefen.BaseInfoCheck;

namespace FileVerification.WPF.ViewModel.Areas.Pelterix.VmBuss
{
	public partial class WordEditVmBuss_Pelterix : WordeEditVmBussBase
	{
		/// <summary>
		/// Empties the rows of the two project-management response tables when their e-mail setting
		/// does not hold the expected value, and returns true if any table was emptied. A missing
		/// e-mail entry counts as not holding the expected value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool LimitVisibleTable(ProjectTable tb, ThreadSafeObservableCollection<ProjectNumberInfo> projectInfoList)
		{
			// Stays false when tb.Id matches neither table, so any other table is returned
			// untouched and the caller sees false.
			bool result = false;
			
			if (tb.Id == TaskFileName.项目基本信息_投标书附录.A_工程名称_项目管理_投标响应1)
			{
				var email8 = projectInfoList.FirstOrDefault(p => p.Id == Projectdata.投标邮箱8);
                if (email8?.Value != XMNumber.ZalnoRiojt43875bd9c15a24b6ea73c0a624cd7d2c)
				{
					// A null row collection is replaced by a new empty one and an existing one is
					// cleared in place, so afterwards tb.TabRows is never null and holds no rows.
					if (tb.TabRows == null)
						tb.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
					else
						tb.TabRows.Clear();
					result = true;
				}
			}
			if (tb.Id == TaskFileName.项目基本信息_投标书附录.A_工程名称_项目管理_投标响应2)
			{
				var email2 = projectInfoList.FirstOrDefault(p => p.Id == Projectdata.投标邮箱2);
                if (email2?.Value != XMNumber.ZalnoRiojt43875bd9c15a24b6ea73c0a624cd7d2c)
				{
					if (tb.TabRows == null)
						tb.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
					else
						tb.TabRows.Clear();
					result = true;
				}
			}
			return result;
		}
		/// <summary>
		/// 准备domx模板中的域文本的数据
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void PrepareWordFieldText(BidderFileInfo prjFileInfo, List<string> ids = null)
		{
			// The caches are static and shared, so they are cleared before filling to keep values
			// from an earlier file out. WordTextFieldEmptyValueCache is not cleared here; its
			// entries are overwritten per field name instead.
			StaticObj.WordTextFieldValueCache.Clear();
			StaticObj.WordCheckBoxValueCache.Clear();
			// Starts from the default and switches to the other constant if either project entry
			// is present. It is added before the loop, so an info entry whose Name equals this key
			// is skipped by the ContainsKey check below.
			var v = XMView.最高投标限价折扣默认值;
			if (prjFileInfo.ProjectInfoList.Any(p => p.Id == Projectdata.最高投标限价 || p.Id == Projectdata.投标下浮百分比))
			{
				v = XMView.ZalnoRio25aa5e99b1584028af2483388a9d5823;
			}
			StaticObj.WordTextFieldValueCache.TryAdd(ZzlRtNames.标段是否使用最高投标限价折扣_textfield, v);
			IList<ProjectNumberInfo> infos;
			// ids filters by Name, not Id, and null means every entry. An empty list processes no
			// entries, but the comment and check-mark steps after the loop still run.
			if (ids == null)
				infos = prjFileInfo.ProjectInfoList;
			else
				infos = prjFileInfo.ProjectInfoList.Where(p => ids.Contains(p.Name)).ToList();
			foreach (var info in infos)
			{
				// The check uses info.Name even though the value may be stored under the Word
				// field name or Code, so only an entry whose Name is already a key is skipped.
				if (StaticObj.WordTextFieldValueCache.ContainsKey(info.Name))
					continue;
				// An info entry with no validation entry of the same Id adds nothing to any cache.
				var validateInfo = prjFileInfo.ValidateList.FirstOrDefault(p => p.Id == info.Id);
				if (validateInfo != null)
				{
					// The empty-value prompt is the prefix constant, the validation Name and the
					// end constant joined together. A repeated field name replaces the earlier
					// prompt.
					if (!string.IsNullOrEmpty(validateInfo.WordFieldName))
						StaticObj.WordTextFieldEmptyValueCache.AddOrUpdate(validateInfo.WordFieldName, XMView.ZalnoRio2e852acdd3324c749e38167095f060b6 + validateInfo.Name + XMView.空值提示结尾, (key, oldValue) => XMView.ZalnoRio2e852acdd3324c749e38167095f060b6 + validateInfo.Name + XMView.空值提示结尾);
                    // The key is the field name, a separator constant and the value. For field F
                    // and value 2 the key is F, separator, 2, and it maps to 2, so each chosen
                    // value gets its own key.
                    if (validateInfo.IsCheckBox == XMView.ZalnoRio8153edb46d4949328bbdfb17783eba70 && !string.IsNullOrEmpty(validateInfo.WordFieldName))
						StaticObj.WordCheckBoxValueCache.TryAdd(validateInfo.WordFieldName + XMView.ZalnoRioa20958a367d34d08890d21dfab49b007 + info.Value, info.Value);
					// For multi-option fields the stored value is split on commas, and each option
					// that appears in it gets an entry. With value "1,3" compared by index, the
					// options with Idx 1 and 3 get keys made of the field name, the separator and
					// option.Value.
					if (validateInfo.Type == XMView.ZalnoRio864c4cfa3a6a4dd0b473be1fe806a90d && !string.IsNullOrEmpty(validateInfo.CheckBoxType))
					{
						var select = prjFileInfo.SelectList
							.Where(p => p.Code == validateInfo.CheckBoxType).FirstOrDefault();
						foreach (var option in select.OptionList)
						{
							var text = validateInfo.WordFieldName + XMView.ZalnoRioa20958a367d34d08890d21dfab49b007 + option.Value;
							if (!string.IsNullOrEmpty(info.Value))
							{
								var vs = info.Value.Split(',');
								// CheckBoxValueMember decides whether the split parts are matched
								// against option.Value or against the option index written as
								// text.
								if (vs.Contains(validateInfo.CheckBoxValueMember == XMView.ZalnoRio26f5c1768d5946e4ba773a6d86c55214 ? option.Value : option.Idx.ToString()))
									StaticObj.WordCheckBoxValueCache.TryAdd(text, option.Value);
							}
						}
					}
					// The raw value is kept unless the type, compared in lowercase, is one of the
					// three date kinds and the value parses as a DateTime. A value that does not
					// parse stays unchanged.
					string realValue = info.Value;
					if (validateInfo.Type.ToLower() == XMView.ZalnoRio722da45a8a464c4693648a98a4b08fad && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var date))
					{
						realValue = date.ToString(XMView.ZalnoRio5c618163ebcd4dafb74126b929b999c7);
					}
					else if (validateInfo.Type.ToLower() == XMView.ZalnoRio3c47dd2975f34e0c93a24f3d13615ca4 && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var dateTime))
					{
						realValue = dateTime.ToString(XMView.ZalnoRiodab87e8eed1c457f949f963f5f10ea19);
					}
					else if (validateInfo.Type.ToLower() == XMView.ZalnoRioec0b4cf623ba4acea64fed2f69a4ca10 && !string.IsNullOrEmpty(info.Value) && DateTime.TryParse(info.Value, out var dateTimex))
					{
						realValue = dateTimex.ToString(XMView.ZalnoRio4e0019499c6c4ac08d27d1261a800bbe);
					}
					// The key falls back from WordFieldName to Code to Name. TryAdd leaves any
					// value already under that key in place.
					if (string.IsNullOrEmpty(validateInfo.WordFieldName))
					{
						StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.Code ?? info.Name, realValue);
					}
					else
					{
						StaticObj.WordTextFieldValueCache.TryAdd(validateInfo.WordFieldName, realValue);
					}
					// A default value overrides whatever was just added, because AddOrUpdate
					// replaces it under the same key.
					if (validateInfo.IsInitValueByDefaultValue)
					{
						StaticObj.WordTextFieldValueCache.AddOrUpdate(string.IsNullOrEmpty(validateInfo.WordFieldName) ? (validateInfo.Code ?? info.Name) : validateInfo.WordFieldName, validateInfo.DefaultValue, (key, oldValue) => validateInfo.DefaultValue);
					}
				}
			}
			// 准备注释内容
			var content = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, TaskFileName.项目基本信息_商务响应,
				true, true, false, false);
			// Each block asks GetZzContent for one business-response table with its own four
			// flags, falls back to a fixed text when the result is null or empty, and stores it
			// with AddOrUpdate. That replaces any value the loop put under the same key.
			if (string.IsNullOrEmpty(content))
				content = XMView.ZalnoRio99c34cf1d6914ee384c60f906a4813c4;
			StaticObj.WordTextFieldValueCache.AddOrUpdate(ZzlRtNames.投标文件_商务响应_商务响应_商务响应注释标准内容_textfield, content, (key, oldValue) => content);

			content = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, TaskFileName.项目基本信息_商务响应_不偏离部分,
				true, false, true, false);
			if (string.IsNullOrEmpty(content))
				content = XMView.ZalnoRioe22fa155317e4ac4958c1259aa4ed463;
			StaticObj.WordTextFieldValueCache.AddOrUpdate(ZzlRtNames.投标文件_商务响应_商务响应_未偏离处注释标准内容_textfield, content, (key, oldValue) => content);

			content = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, TaskFileName.项目基本信息_商务响应_被否决的不偏离部分,
				true, false, false, true);
			if (string.IsNullOrEmpty(content))
				content = XMView.ZalnoRio361c0a616ebd4241b1b72986a8cdd6c1;
			StaticObj.WordTextFieldValueCache.AddOrUpdate(ZzlRtNames.投标文件_商务响应_商务响应_被否决的未偏离处注释标准内容_textfield, content, (key, oldValue) => content);

			content = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, TaskFileName.项目基本信息_商务响应_偏离部分,
				false, true, false, false);
			if (string.IsNullOrEmpty(content))
				content = XMView.ZalnoRio759a899aa02b4a5c8613245719d0de99;
			StaticObj.WordTextFieldValueCache.AddOrUpdate(ZzlRtNames.投标文件_商务响应_商务响应_偏离处注释标准内容_textfield, content, (key, oldValue) => content);

			content = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, TaskFileName.项目基本信息_商务响应_被否决的偏离部分,
				false, false, true, false);
			if (string.IsNullOrEmpty(content))
				content = XMView.ZalnoRio5fbedb26b35c43929aed4d58eda16453;
			StaticObj.WordTextFieldValueCache.AddOrUpdate(ZzlRtNames.投标文件_商务响应_商务响应_被否决的偏离处注释标准内容_textfield, content, (key, oldValue) => content);

			content = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, TaskFileName.项目基本信息_商务响应_偏离被清标否决的部分,
				false, false, false, true);
			if (string.IsNullOrEmpty(content))
				content = XMView.ZalnoRiofc23ef5fac7b480294cdd0df04afa622;
			StaticObj.WordTextFieldValueCache.AddOrUpdate(ZzlRtNames.投标文件_商务响应_商务响应_偏离被清标否决的注释标准内容_textfield, content, (key, oldValue) => content);

			content = Env_Pelterix.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, TaskFileName.项目基本信息_商务响应_其他偏离部分,
				false, true, false, false);
			if (string.IsNullOrEmpty(content))
				content = XMView.商务响应其他偏离处默认注释;
			StaticObj.WordTextFieldValueCache.AddOrUpdate(ZzlRtNames.投标文件_商务响应_商务响应_其他偏离处注释标准内容_textfield, content, (key, oldValue) => content);

			// Only e-mail entry 8 drives both marks. A missing entry or an empty value leaves both
			// marks unchecked.
			var emailInfo = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Id == Projectdata.投标邮箱8);
			if (emailInfo != null && !string.IsNullOrEmpty(emailInfo.Value))
			{
				// Each mark is checked when the entry's value contains that field's name as a
				// substring, using the case-sensitive ordinal match of string.Contains.
				var check = emailInfo.Value.Contains(jpmapNames.项目管理投标响应内容测评表_textfield);
				content = check ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
				StaticObj.WordTextFieldValueCache.AddOrUpdate(jpmapNames.项目管理投标响应内容测评表_textfield, content, (key, oldValue) => content);
				check = emailInfo.Value.Contains(jpmapNames.清标响应内容测评表测评有区别用表_textfield);
				content = check ? Constants.WORD_CHECK : Constants.WORD_UNCHECK;
				StaticObj.WordTextFieldValueCache.AddOrUpdate(jpmapNames.清标响应内容测评表测评有区别用表_textfield, content, (key, oldValue) => content);
			}
			else
			{
				content = Constants.WORD_UNCHECK;
				StaticObj.WordTextFieldValueCache.AddOrUpdate(jpmapNames.项目管理投标响应内容测评表_textfield, content, (key, oldValue) => content);
				StaticObj.WordTextFieldValueCache.AddOrUpdate(jpmapNames.清标响应内容测评表测评有区别用表_textfield, content, (key, oldValue) => content);
			}
		}

		/// <summary>
		/// 准备拼接公共中标通知书数据表
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private WordDataTable GetzbtzsDataTable(BidderFileInfo fileInfo)
		{
			// The same constant serves as both the bookmark name and the table name.
			var name = XMView.ZalnoRioc61d6dfda9964cf48522634553e93adc;
			WordDataTable datatable = new WordDataTable();
			datatable.MarkName = name;
			datatable.TableName = name;
			// There are five widths, one per column, picked by position with col-1 as the
			// dictionary is enumerated. Adding a key to cellValues therefore needs a width here
			// too.
			List<float> listCellWitht = new List<float>() { 100, 200, 200, 300, 200 };
			
			Dictionary<string, string> cellValues = new Dictionary<string, string>();
			// The keys are the header titles for row 1. The values are a buffer that each data row
			// overwrites, and since the keys never change every row has five cells.
			cellValues.Add(TitleInfo.AA_标段,"");
			cellValues.Add(TitleInfo.AB_标段名称, "");
			cellValues.Add(TitleInfo.AE_中标人, "");
			cellValues.Add(TitleInfo.AG_合同价格_投标函承诺, "");
			cellValues.Add(TitleInfo.AF_中标金额,"");
			datatable.CellCount = cellValues.Count;
			// 第一行
			var row = new Row();
			Cell cell = new Cell();
			int col = 1;
			// index is the 1-based row number: the header is row 1 and data rows start at 2.
			int index = 1;
			foreach (var item in cellValues)
			{
				cell = new Cell();
				cell.RowIndex = index;
				cell.ColIndex = col;
				cell.OriginalValue = item.Key;
				cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
				cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
				cell.Style.Width = listCellWitht[col-1];
				row.Cells.Add(cell);
				col++;
			}
			row.IsHeader = true;
			index++;
			datatable.Rows.Add(row);
			// When the table is missing or has null rows, the result holds only the header row.
			var projectTable = fileInfo.ProjectTableList.FirstOrDefault(p => p.Id == TaskFileName.项目基本信息_投标书附录_中标人两种时分别结算情况);
			if (projectTable!=null&&projectTable.TabRows!=null)
			{
				foreach (var table1 in projectTable.TabRows)
				{
					col = 1;
					cellValues[TitleInfo.AA_标段] =table1.TabRows[Projectdata.标段].Value;
					cellValues[TitleInfo.AB_标段名称] = table1.TabRows[Projectdata.标段名称_项目管理].Value;
					cellValues[TitleInfo.AE_中标人] = table1.TabRows[Projectdata.中标人].Value;        
					var check = "";
					var v = table1.TabRows[Projectdata.合同价格_投标函承诺].Value;
					// Selects one of three format strings by the contract-price value. Each one
					// receives the check mark, a newline and the uncheck mark as arguments 0, 1
					// and 2, and any other value, null included, takes the default.
					switch (v)
					{
						case XMView.ZalnoRiode8fbd5bd8124c73beb2c2f24b3821d1:
							check = string.Format(XMView.ZalnoRio00060863cd00408eb759e3a45194930c,Constants.WORD_CHECK, System.Environment.NewLine, Constants.WORD_UNCHECK);
							break;
						case XMView.ZalnoRiofb80eb64f37c4e808b972aaf65cadf31:
							check = string.Format(XMView.ZalnoRiod994aea8f57f4084bd5f63a63e8d696a, Constants.WORD_CHECK, System.Environment.NewLine, Constants.WORD_UNCHECK);
							break;
						default:
							check = string.Format(XMView.ZalnoRio6c489af3295e44f4ab70e5f77f6b1a70,Constants.WORD_CHECK, System.Environment.NewLine, Constants.WORD_UNCHECK);
							break;
					}
					cellValues[TitleInfo.AG_合同价格_投标函承诺] = check;
					cellValues[TitleInfo.AF_中标金额] = table1.TabRows[Projectdata.中标价].Value;         

					row = new Row();
					foreach (var item in cellValues)
					{
						cell = new Cell();
						cell.RowIndex = index;
						cell.ColIndex = col;
						cell.OriginalValue = item.Value;
						cell.Style.VerticalAlignment = WdVerticalAlignment.wdAlignVerticalCenter;
						cell.Style.Width = listCellWitht[col-1];
						// Only the first column is centred in data rows, while the header centres
						// every cell.
						if (item.Key == TitleInfo.AA_标段)
						{
							cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalCenter;
						}
						else 
						{
							cell.Style.HorizontalAlignment = WdHorizontalAlignment.wdAlignHorizontalLeft;
						}
						row.Cells.Add(cell);
						col++;
					}
					index++;
					datatable.Rows.Add(row);
				}
			}
			return datatable;
		}
	}
}
