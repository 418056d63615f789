/*
 * Builds the output XML for one bidder file from a template. The template is copied from the
 * data-source folder to `saveFilePath`, and its spec node is pulled into a fresh document. Project
 * field values are written into that document by XPath, then `CommonTableWriteToDoc` runs. After
 * that, the primary and business evaluation lists and up to three bidding-type tables are rebuilt
 * from scratch. The fresh document is saved over the copy, and its markup is returned. If the
 * template has no spec node, the copied template is left on disk unchanged and an empty string is
 * returned.
 */
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDexNormal;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml;
using System.Xml.Linq;

namespace FileVerification.DataService.Areas.RalvaDexNormal
{
	public partial class DataGenerateService_RalvaDexNormal : IDataGenerateService
    {
		#region loadXml中使用到的private方法

		/// <summary>
		/// 将数据信息写入Xml文件
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string SaveXml(BidderFileInfo baseInfo, string saveFilePath, ThreadSafeObservableCollection<ValidateInfo> ValidateInfoList, ThreadSafeObservableCollection<TableValidate> TableValidateInfoList, XElement settingsXml, string dataSourceFilePath)
		{
			// Creates the output folder first so that the copy below cannot fail on a missing
			// directory; an existing folder is left as is.
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(saveFilePath));
			// The template path is plain string concatenation, so `dataSourceFilePath` must
			// already end with a separator unless `XML_Name` supplies one. Passing `true` lets a
			// rerun overwrite an earlier output file.
			File.Copy(dataSourceFilePath + Env_RalvaDexNormal.XML_Name, saveFilePath, true);
			// Stays empty when no spec node is found, which is the value callers receive in that
			// case.
			string xmlStr = "";

			XmlDocument saveXml = new XmlDocument();
			// Reads the copy just written rather than the source, so the template itself is never
			// opened for writing.
			saveXml.Load(saveFilePath);
			var specXmlNode = saveXml.SelectSingleNode(Env_RalvaDexNormal.XmlName_Spec);
			if (specXmlNode != null)
			{
				// Only the spec subtree goes into this new document, so the final save replaces
				// the whole copied template with just that subtree under a UTF-8 declaration.
				XmlDocument specChildXml = new XmlDocument();
				specChildXml.AppendChild(specChildXml.CreateXmlDeclaration("1.0", "UTF-8", ""));
				var specImportNode = specChildXml.ImportNode(specXmlNode, true);
				// Strips every attribute from the imported root element only; attributes on its
				// descendants are kept.
				specImportNode.Attributes.RemoveAll();
				specChildXml.AppendChild(specImportNode);

				#region 写入值
				// Each project field is matched to the first `ValidateInfo` with the same
				// `FieldCode`. Fields with no match, or whose `IsEvaluate` is anything but "1",
				// are not written.
				foreach (var item in baseInfo.ProjectInfoList)
				{
					var eachWriteInfo = ValidateInfoList.FirstOrDefault(p => p.FieldCode == item.FieldCode);

					if (eachWriteInfo != null && eachWriteInfo.IsEvaluate == "1")
					{
						// Hidden fields that have a `LinkID` are skipped unless all three hold:
						// `Type` is "*", `XmlSaveType` is not "H", and `WordFieldName` is not in
						// `HideNotOutputCodes`. A hidden field with no `LinkID` is always written.
						if (!string.IsNullOrEmpty(eachWriteInfo.LinkID) && item.IsHide)
						{
							if (eachWriteInfo.Type != "*" || eachWriteInfo.XmlSaveType == "H" || Env_RalvaDexNormal.HideNotOutputCodes.Contains(eachWriteInfo.WordFieldName))
						    {
							    continue;
						    }
						}
						var xmlNodePath = eachWriteInfo.XmlNodePath;
						if (!string.IsNullOrEmpty(xmlNodePath))
						{
							// The XPath is evaluated against the new document. A path that finds
							// nothing is silently ignored, so a template lacking the node simply
							// drops that value.
							var saveNode = specChildXml.SelectSingleNode(xmlNodePath);
							if (saveNode != null)
							{
								XmlHelper.WriteNodeValue(saveNode, item.Value);
							}
						}
					}
				}
				#endregion

				// This runs after the scalar values and before the list nodes below are cleared,
				// so anything it places under those nodes is replaced by the rebuilt lists.
				CommonTableWriteToDoc(baseInfo, settingsXml, ValidateInfoList, TableValidateInfoList, specChildXml);


				// 主要评审因素
				var tmpNode1 = specChildXml.SelectSingleNode(Env_RalvaDexNormal.PrimaryEvaluate);
				if (tmpNode1 != null)
				{
					// Clearing the template's sample rows before appending means only rows built
					// from `PrimaryEvaluateInfoList` remain; an empty list leaves the node empty.
					tmpNode1.InnerXml = string.Empty;
					// Row numbering starts at 1. NO holds the plain number and NOZ the zero-padded
					// one, so row 7 gives "7" and "007". PadLeft never truncates, so row 1000
					// gives "1000" for both.
					var xh = 1;

					foreach (var item in baseInfo.PrimaryEvaluateInfoList)
					{
						// Each evaluation item becomes one N-PS-PSXX row with six children. Their
						// TypeName runs from "Ints|A" to "Ints|F" in a fixed order: id, name,
						// factor, standard, file node, method.
						var tmpAreasParam = specChildXml.CreateElement("N-PS-PSXX");
						XmlHelper.WriteAttribute(specChildXml, xh.ToString(), tmpAreasParam, "NO");
						XmlHelper.WriteAttribute(specChildXml, xh.ToString().PadLeft(3, '0'), tmpAreasParam, "NOZ");
						xh++;

						var tmpAreas = specChildXml.CreateElement("N-PS-PSXMID");
						XmlHelper.WriteAttribute(specChildXml, "N-PS-PSXMID", tmpAreas, "Name");
						XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
						XmlHelper.WriteAttribute(specChildXml, "Ints|A", tmpAreas, "TypeName");
						XmlHelper.WriteNodeValue(tmpAreas, item.TitleNum);
						tmpAreasParam.AppendChild(tmpAreas);

						tmpAreas = specChildXml.CreateElement("N-PS-PSXMMC");
						XmlHelper.WriteAttribute(specChildXml, "N-PS-PSXMMC", tmpAreas, "Name");
						XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
						XmlHelper.WriteAttribute(specChildXml, "Ints|B", tmpAreas, "TypeName");
						XmlHelper.WriteNodeValue(tmpAreas, item.Content);
						tmpAreasParam.AppendChild(tmpAreas);

						tmpAreas = specChildXml.CreateElement("N-PS-PSYS");
						XmlHelper.WriteAttribute(specChildXml, "N-PS-PSYS", tmpAreas, "Name");
						XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
						XmlHelper.WriteAttribute(specChildXml, "Ints|C", tmpAreas, "TypeName");
						XmlHelper.WriteNodeValue(tmpAreas, item.PSYS);
						tmpAreasParam.AppendChild(tmpAreas);

						tmpAreas = specChildXml.CreateElement("N-PS-PSBZ");
						XmlHelper.WriteAttribute(specChildXml, "N-PS-PSBZ", tmpAreas, "Name");
						XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
						XmlHelper.WriteAttribute(specChildXml, "Ints|D", tmpAreas, "TypeName");
						XmlHelper.WriteNodeValue(tmpAreas, item.PSBZ);
						tmpAreasParam.AppendChild(tmpAreas);

						tmpAreas = specChildXml.CreateElement("N-PS-WJJD");
						XmlHelper.WriteAttribute(specChildXml, "N-PS-WJJD", tmpAreas, "Name");
						XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
						XmlHelper.WriteAttribute(specChildXml, "Ints|E", tmpAreas, "TypeName");
						XmlHelper.WriteNodeValue(tmpAreas, item.FileNodeNew);
						tmpAreasParam.AppendChild(tmpAreas);

						tmpAreas = specChildXml.CreateElement("N-PS-PSFF");
						XmlHelper.WriteAttribute(specChildXml, "N-PS-PSFF", tmpAreas, "Name");
						XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
						XmlHelper.WriteAttribute(specChildXml, "Ints|F", tmpAreas, "TypeName");
						XmlHelper.WriteNodeValue(tmpAreas, item.PSFF);
						tmpAreasParam.AppendChild(tmpAreas);




						// A row is attached only after all six children are built, so rows appear
						// in list order.
						tmpNode1.AppendChild(tmpAreasParam);
					}
				}

				// 商务标-主要评审因素
				var tmpNodeSwb = specChildXml.SelectSingleNode(Env_RalvaDexNormal.SwbPrimaryEvaluate);
					// Uses the same six-column row layout as the primary list, but is filled from
					// `SwbPrimaryEvaluateInfoList` under its own node and with its own numbering.
					if (tmpNodeSwb != null)
					{
						tmpNodeSwb.InnerXml = string.Empty;
						var xh = 1;

						foreach (var item in baseInfo.SwbPrimaryEvaluateInfoList)
						{
							var tmpAreasParam = specChildXml.CreateElement("N-PS-PSXX");
							XmlHelper.WriteAttribute(specChildXml, xh.ToString(), tmpAreasParam, "NO");
							XmlHelper.WriteAttribute(specChildXml, xh.ToString().PadLeft(3, '0'), tmpAreasParam, "NOZ");
							xh++;

							var tmpAreas = specChildXml.CreateElement("N-PS-PSXMID");
							XmlHelper.WriteAttribute(specChildXml, "N-PS-PSXMID", tmpAreas, "Name");
							XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
							XmlHelper.WriteAttribute(specChildXml, "Ints|A", tmpAreas, "TypeName");
							XmlHelper.WriteNodeValue(tmpAreas, item.TitleNum);
							tmpAreasParam.AppendChild(tmpAreas);

							tmpAreas = specChildXml.CreateElement("N-PS-PSXMMC");
							XmlHelper.WriteAttribute(specChildXml, "N-PS-PSXMMC", tmpAreas, "Name");
							XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
							XmlHelper.WriteAttribute(specChildXml, "Ints|B", tmpAreas, "TypeName");
							XmlHelper.WriteNodeValue(tmpAreas, item.Content);
							tmpAreasParam.AppendChild(tmpAreas);

							tmpAreas = specChildXml.CreateElement("N-PS-PSYS");
							XmlHelper.WriteAttribute(specChildXml, "N-PS-PSYS", tmpAreas, "Name");
							XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
							XmlHelper.WriteAttribute(specChildXml, "Ints|C", tmpAreas, "TypeName");
							XmlHelper.WriteNodeValue(tmpAreas, item.PSYS);
							tmpAreasParam.AppendChild(tmpAreas);

							tmpAreas = specChildXml.CreateElement("N-PS-PSBZ");
							XmlHelper.WriteAttribute(specChildXml, "N-PS-PSBZ", tmpAreas, "Name");
							XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
							XmlHelper.WriteAttribute(specChildXml, "Ints|D", tmpAreas, "TypeName");

							// For the "evalWinTacticsLine" item, the value of the project field
							// "编号" is appended to the standard text. When that field is absent,
							// `FirstOrDefault` gives null and the concatenation leaves `PSBZ`
							// alone.
							if (item.FieldCode == "evalWinTacticsLine")
							{
								XmlHelper.WriteNodeValue(tmpAreas, item.PSBZ + baseInfo.ProjectInfoList.Where(z => z.FieldCode == "编号").Select(z => z.Value).FirstOrDefault());
							}
							else
							{
								XmlHelper.WriteNodeValue(tmpAreas, item.PSBZ);
							}
							
							tmpAreasParam.AppendChild(tmpAreas);

							tmpAreas = specChildXml.CreateElement("N-PS-WJJD");
							XmlHelper.WriteAttribute(specChildXml, "N-PS-WJJD", tmpAreas, "Name");
							XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
							XmlHelper.WriteAttribute(specChildXml, "Ints|E", tmpAreas, "TypeName");
							XmlHelper.WriteNodeValue(tmpAreas, item.FileNodeNew);
							tmpAreasParam.AppendChild(tmpAreas);

							tmpAreas = specChildXml.CreateElement("N-PS-PSFF");
							XmlHelper.WriteAttribute(specChildXml, "N-PS-PSFF", tmpAreas, "Name");
							XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
							XmlHelper.WriteAttribute(specChildXml, "Ints|F", tmpAreas, "TypeName");
							XmlHelper.WriteNodeValue(tmpAreas, item.PSFF);
							tmpAreasParam.AppendChild(tmpAreas);




							tmpNodeSwb.AppendChild(tmpAreasParam);
						}
					}

				// 招标类型
				var zblx = baseInfo.ProjectInfoList.Where(p => p.FieldCode == "evalIsZblx").Select(p => p.Value).FirstOrDefault();
				if (zblx == "集中" || zblx == "非集中")
				{
					var tmpNode23 = specChildXml.SelectSingleNode(Env_RalvaDexNormal.BiddingType_Intensive);
					if (tmpNode23 != null)
					{
						string content = "";
						// This tests only that a field with the `BiddingType_IsMinpq` code exists,
						// not what its value is. Its presence adds the top-three recommendation
						// line and a trailing empty line.
						if (baseInfo.ProjectInfoList.Any(p => p.FieldCode == Env_RalvaDexNormal.BiddingType_IsMinpq))
						{
							// The fixed sentence carries "\n" breaks inside it, while the added
							// lines are joined with `Environment.NewLine`, so one value can mix
							// both line-ending styles.
							content += "依次对符合\n条件的投标人进行评审，并依\n据评审要求对投标人进行排序，\n推荐排名第一的投标人为候选人。";
							// A missing spare-bidder field yields null, which concatenates as
							// nothing, so the label ends with no name.
							content = content + Environment.NewLine + "备选投标人：" + baseInfo.ProjectInfoList.Where(p => p.FieldCode == Env_RalvaDexNormal.BiddingType_Spare).Select(p => p.Value).FirstOrDefault();
							content = content + Environment.NewLine + "评审监票人推荐投标人顺序前三的名单";
							content = content + Environment.NewLine + "";
						}
						else
						{
							content += "依次对符合\n条件的投标人进行评审，并依\n据评审要求对投标人进行排序，\n推荐排名第一的投标人为候选人。";
							content = content + Environment.NewLine + "备选投标人：" + baseInfo.ProjectInfoList.Where(p => p.FieldCode == Env_RalvaDexNormal.BiddingType_Spare).Select(p => p.Value).FirstOrDefault();
						}
						XmlHelper.WriteNodeValue(tmpNode23, content);
					}
				}

				// When no table with `BiddingType_TableName` exists, none of the three special
				// table nodes below is touched, and they keep their template content.
				var tmpZblxTables = baseInfo.ProjectTableList.FirstOrDefault(p => p.TableName == Env_RalvaDexNormal.BiddingType_TableName);
				// isJizhong compares against Env_RalvaDexNormal.BiddingType_MainIs, while the tables
				// compare zblx with literal strings. The two tests are separate.
				var isJizhong = baseInfo.ProjectInfoList.Where(p => p.FieldCode == "evalIsZblx").Select(p => p.Value).FirstOrDefault() == Env_RalvaDexNormal.BiddingType_MainIs;
				if (tmpZblxTables != null)
				{
					var tmpSavePath1 = specChildXml.SelectSingleNode(Env_RalvaDexNormal.B0099_SpecalTable);
					if (tmpSavePath1 != null)
					{
						// The node is cleared before the `zblx` test. For any value other than
						// "集中" it is therefore saved empty rather than with template rows.
						tmpSavePath1.InnerXml = string.Empty;
						if (zblx == "集中")
						{
							var xh = 1;
							foreach (var item in tmpZblxTables.TabRows)
							{
								var tmpAreasParam = specChildXml.CreateElement("N-PS-PSXX");
								XmlHelper.WriteAttribute(specChildXml, xh.ToString(), tmpAreasParam, "NO");
								XmlHelper.WriteAttribute(specChildXml, xh.ToString().PadLeft(3, '0'), tmpAreasParam, "NOZ");
								xh++;

								var tmpAreas = specChildXml.CreateElement("N-PS-PSXMID");
								XmlHelper.WriteAttribute(specChildXml, "N-PS-PSXMID", tmpAreas, "Name");
								XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
								XmlHelper.WriteAttribute(specChildXml, "Ints|A", tmpAreas, "TypeName");
								// Cells are read by the keys "1", "2" and "3", so every row of
								// this table is expected to carry those three keys.
								XmlHelper.WriteNodeValue(tmpAreas, item.TabRows["1"].Value);
								tmpAreasParam.AppendChild(tmpAreas);

								tmpAreas = specChildXml.CreateElement("N-PS-PSXMMC");
								XmlHelper.WriteAttribute(specChildXml, "N-PS-PSXMMC", tmpAreas, "Name");
								XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
								XmlHelper.WriteAttribute(specChildXml, "Ints|B", tmpAreas, "TypeName");
								var content = item.TabRows["2"].Value;
								if (!string.IsNullOrEmpty(content))
								{
									// Replaces the checked and unchecked marks with filled and
									// hollow squares. Null or empty cells skip the replacement and
									// are written as they are.
									content = content.Replace(Constants.WORD_CHECK, "■").Replace(Constants.WORD_UNCHECK, "□");

								}
								XmlHelper.WriteNodeValue(tmpAreas, content);
								tmpAreasParam.AppendChild(tmpAreas);

								tmpAreas = specChildXml.CreateElement("N-PS-PSYS");
								XmlHelper.WriteAttribute(specChildXml, "N-PS-PSYS", tmpAreas, "Name");
								XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
								XmlHelper.WriteAttribute(specChildXml, "Ints|C", tmpAreas, "TypeName");
								// The pass test uses the raw cell "2" value, not the
								// square-replaced copy written above.
								if (item.TabRows["2"].Value == "通过")
								{
									if (isJizhong)
									{
										// A passing row in the main bidding type gets the fixed
										// sentence followed by three project fields: the win
										// tactic, the backup, and the list line. `string.Format`
										// renders a missing field as an empty string.
										var content1 = string.Format(@"依次对符合
条件的投标人进行评审，并依
据评审要求对投标人进行排序，
推荐排名第一的投标人为候选人。" + Environment.NewLine + "{0}" + Environment.NewLine + "备选投标人：{1}" + Environment.NewLine + "评审监票人推荐投标人顺序前三的名单：{2}",
											baseInfo.ProjectInfoList.Where(z => z.FieldCode == "evalWinTacticsLine").Select(z => z.Value).FirstOrDefault(),
											baseInfo.ProjectInfoList.Where(z => z.FieldCode == "evalBackupLine").Select(z => z.Value).FirstOrDefault(),
											baseInfo.ProjectInfoList.Where(z => z.FieldCode == "evalWahtSuspensionLine").Select(z => z.Value).FirstOrDefault());
										XmlHelper.WriteNodeValue(tmpAreas, content1);
									}
									else
									{
										// A passing row outside the main bidding type gets the
										// same sentence, a blank line, and an empty spare-bidder
										// label, with no project values filled in.
										var content1 = @"依次对符合
条件的投标人进行评审，并依
据评审要求对投标人进行排序，
推荐排名第一的投标人为候选人。" + Environment.NewLine + "" + Environment.NewLine + "备选投标人：";

										XmlHelper.WriteNodeValue(tmpAreas, content1);
									}

								}
								else
								{
									// A row that does not pass takes its factor text directly from
									// cell "3".
									XmlHelper.WriteNodeValue(tmpAreas, item.TabRows["3"].Value);
								}

								tmpAreasParam.AppendChild(tmpAreas);

								tmpSavePath1.AppendChild(tmpAreasParam);
							}
						}
					}
					// This second table reuses the same rows and the "集中" condition but has only
					// three columns. Its third column always comes from cell "3", with no
					// pass/fail branching.
					var tmpSavePath2 = specChildXml.SelectSingleNode(Env_RalvaDexNormal.B0099_SpecalTable1);
					if (tmpSavePath2 != null)
					{
						tmpSavePath2.InnerXml = string.Empty;
						if (zblx == "集中")
						{
							var xh = 1;
							foreach (var item in tmpZblxTables.TabRows)
							{
								var tmpAreasParam = specChildXml.CreateElement("N-PS-PSXX");
								XmlHelper.WriteAttribute(specChildXml, xh.ToString(), tmpAreasParam, "NO");
								XmlHelper.WriteAttribute(specChildXml, xh.ToString().PadLeft(3, '0'), tmpAreasParam, "NOZ");
								xh++;

								var tmpAreas = specChildXml.CreateElement("N-PS-PSXMID");
								XmlHelper.WriteAttribute(specChildXml, "N-PS-PSXMID", tmpAreas, "Name");
								XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
								XmlHelper.WriteAttribute(specChildXml, "Ints|A", tmpAreas, "TypeName");
								XmlHelper.WriteNodeValue(tmpAreas, item.TabRows["1"].Value);
								tmpAreasParam.AppendChild(tmpAreas);

								tmpAreas = specChildXml.CreateElement("N-PS-PSXMMC");
								XmlHelper.WriteAttribute(specChildXml, "N-PS-PSXMMC", tmpAreas, "Name");
								XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
								XmlHelper.WriteAttribute(specChildXml, "Ints|B", tmpAreas, "TypeName");
								var content = item.TabRows["2"].Value;
								if (!string.IsNullOrEmpty(content))
								{
									content = content.Replace(Constants.WORD_CHECK, "■").Replace(Constants.WORD_UNCHECK, "□");
								}
								XmlHelper.WriteNodeValue(tmpAreas, content);
								tmpAreasParam.AppendChild(tmpAreas);

								tmpAreas = specChildXml.CreateElement("N-PS-PSYS");
								XmlHelper.WriteAttribute(specChildXml, "N-PS-PSYS", tmpAreas, "Name");
								XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
								XmlHelper.WriteAttribute(specChildXml, "Ints|C", tmpAreas, "TypeName");
								XmlHelper.WriteNodeValue(tmpAreas, item.TabRows["3"].Value);
								tmpAreasParam.AppendChild(tmpAreas);

								tmpSavePath2.AppendChild(tmpAreasParam);
							}
						}
					}
					// This third table is filled only when `zblx` is "非集中", so under "集中" it is
					// left empty, while the first two tables stay empty under "非集中".
					var tmpSavePath3 = specChildXml.SelectSingleNode(Env_RalvaDexNormal.B0099_SpecalTable2);
					if (tmpSavePath3 != null)
					{
						tmpSavePath3.InnerXml = string.Empty;
						if (zblx == "非集中")
						{
							var xh = 1;
							foreach (var item in tmpZblxTables.TabRows)
							{
								var tmpAreasParam = specChildXml.CreateElement("N-PS-PSXX");
								XmlHelper.WriteAttribute(specChildXml, xh.ToString(), tmpAreasParam, "NO");
								XmlHelper.WriteAttribute(specChildXml, xh.ToString().PadLeft(3, '0'), tmpAreasParam, "NOZ");
								xh++;

								var tmpAreas = specChildXml.CreateElement("N-PS-PSXMID");
								XmlHelper.WriteAttribute(specChildXml, "N-PS-PSXMID", tmpAreas, "Name");
								XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
								XmlHelper.WriteAttribute(specChildXml, "Ints|A", tmpAreas, "TypeName");
								XmlHelper.WriteNodeValue(tmpAreas, item.TabRows["1"].Value);
								tmpAreasParam.AppendChild(tmpAreas);

								tmpAreas = specChildXml.CreateElement("N-PS-PSXMMC");
								XmlHelper.WriteAttribute(specChildXml, "N-PS-PSXMMC", tmpAreas, "Name");
								XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
								XmlHelper.WriteAttribute(specChildXml, "Ints|B", tmpAreas, "TypeName");
								var content = item.TabRows["2"].Value;
								if (!string.IsNullOrEmpty(content))
								{
									content = content.Replace(Constants.WORD_CHECK, "■").Replace(Constants.WORD_UNCHECK, "□");
								}
								XmlHelper.WriteNodeValue(tmpAreas, content);
								tmpAreasParam.AppendChild(tmpAreas);

								tmpAreas = specChildXml.CreateElement("N-PS-PSYS");
								XmlHelper.WriteAttribute(specChildXml, "N-PS-PSYS", tmpAreas, "Name");
								XmlHelper.WriteAttribute(specChildXml, "str", tmpAreas, "InValues");
								XmlHelper.WriteAttribute(specChildXml, "Ints|C", tmpAreas, "TypeName");
								XmlHelper.WriteNodeValue(tmpAreas, item.TabRows["3"].Value);
								tmpAreasParam.AppendChild(tmpAreas);

								tmpSavePath3.AppendChild(tmpAreasParam);
							}
						}
					}
				}

				// xml落档
				specChildXml.Save(saveFilePath);
				// The returned string is the full saved markup, including the XML declaration
				// added at the start.
				xmlStr = specChildXml.InnerXml;
			}
			// Returns the generated markup, or the empty string when the template had no spec
			// node.
			return xmlStr;
        }
    }

	#endregion
}
