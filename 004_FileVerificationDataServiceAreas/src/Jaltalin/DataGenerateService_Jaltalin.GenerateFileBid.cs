/*
 * Fills in an existing bid XML file with stamped environment data and project values, then writes
 * it back to the same path. It loads the document under a shared lock and sets root attributes:
 * company, hardware identifiers, time and an optional Yxb value. Next it copies each project field
 * into the node named by its matching validation entry, and hands table data to
 * CheckAndGenerateUtil.GenerateProjectTables. Depending on how the current update version compares
 * with a fixed version string, it then rebuilds one of two personnel sections from fixed lists of
 * named project fields; the second branch also fills name nodes, an attachment list and consortium
 * agreement nodes. Success returns true after saving, while any exception is logged and returned
 * as false with errorMsg set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
namespace FileVerification.DataService.Areas.Jaltalin
{
	public partial class DataGenerateService_Jaltalin : IDataGenerateService
	{
		/// <summary>
		/// Reads and rewrites the file at destPath in place. Field values come from
		/// currentProjectInfo, and validInfoList maps each field Id to its XML path, type and
		/// flags. xElementConfig and validTableList are passed on to the table generator.
		/// NoInlining keeps this method as its own call frame instead of letting the JIT merge it
		/// into callers.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool GenerateFileBid(out string errorMsg, BidderFileInfo currentProjectInfo, string destPath, XElement xElementConfig, ThreadSafeObservableCollection<ValidateInfo> validInfoList, ThreadSafeObservableCollection<TableValidate> validTableList = null, BunchInfo bunchInfo = null, ThreadSafeObservableCollection<SelectInfo> SelectList = null, string templateXmlPath = "")
		{
			// Stays false on every early exit and on the exception path; it only becomes true once
			// the document has been saved.
			bool result = false;
			errorMsg = "";
			try
			{
				// Holds _syncRoot for the whole load, modify and save sequence, so calls sharing
				// that lock object cannot interleave their edits to the file.
				lock (_syncRoot)
				{
					XmlDocument xmlDoc = new XmlDocument();
					// With no resolver, XmlDocument does not fetch external resources such as DTDs
					// referenced by the loaded file.
					xmlDoc.XmlResolver = null;
					xmlDoc.Load(destPath);
					XmlElement root = xmlDoc.DocumentElement;
					// If there is no document element, the method returns false with errorMsg left
					// empty and the file is not saved.
					if (root == null)
					{
						return result;
					}
					XAttribute templateAttr = xElementConfig.Attribute("VersionDate");
					if (templateAttr != null)
					{
						string text = templateAttr.Value;
					}
					XAttribute attribute = xElementConfig.Attribute("ExpandVersion");
					if (attribute != null)
					{
						string text2 = attribute.Value;
					}
					Assembly.GetEntryAssembly().GetName().Version.ToString();
					string versionCompany = "";
					Assembly asm = Assembly.GetEntryAssembly();
					if (asm != null)
					{
						object[] customAttributes = asm.GetCustomAttributes(typeof(AssemblyCompanyAttribute), inherit: false);
						if (customAttributes.Length != 0)
						{
							versionCompany = ((AssemblyCompanyAttribute)customAttributes[0]).Company;
						}
					}
					// versionCompany stays empty when there is no entry assembly or it carries no
					// AssemblyCompanyAttribute, so the attribute is written as an empty string
					// rather than skipped.
					root.SetAttribute("VersionCompany", versionCompany);
					// Each hardware string goes through XmlHelper.FormartXmlSpecString before it
					// is stored as a root attribute value.
					root.SetAttribute("CPU", XmlHelper.FormartXmlSpecString(HardwareHelper.GetCpu()));
					root.SetAttribute("MAC", XmlHelper.FormartXmlSpecString(HardwareHelper.GetNetworkCard()));
					root.SetAttribute("HDD", XmlHelper.FormartXmlSpecString(HardwareHelper.GetDisk()));
					// Uses local time in 24-hour form, so the stamp changes on every call even if
					// no project data changed.
					root.SetAttribute("SystemCodeTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
					// The update version string is converted with Helper.ToDecimal and compared
					// numerically: a value of 1.3 passes this check, while 1.2 does not.
					if (FileVerification.Common.Helper.ToDecimal(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion) >= 1.22m)
					{
						string tenderManagerInfo2 = Path.Combine(currentProjectInfo.BaseDir, "TenderManagerConfig_" + currentProjectInfo.ProjectCode + ".xml");
						if (File.Exists(tenderManagerInfo2))
						{
							// Yxb comes from the bidder element of the project's own
							// TenderManagerConfig file in BaseDir; when that file is absent the
							// root keeps whatever Yxb attribute it already had.
							string yxb = XmlHelper.GetXmlAttributeValue(XDocument.Load(tenderManagerInfo2).XPathSelectElement("root/bidder"), "Yxb");
							root.SetAttribute("Yxb", yxb);
						}
					}
					// For projects that do not accept a consortium, this guarantees an
					// IsAcceptConsortium entry with an empty value, so the field loop below writes
					// an empty value into its mapped node.
					if (!currentProjectInfo.IsAcceptConsortium)
					{
						ProjectNumberInfo newInfo = new ProjectNumberInfo();
						newInfo.Name = "IsAcceptConsortium";
						// The validation entry is matched by XmlID here because the new entry has
						// no Id yet; the loop below matches entries by Id instead.
						ValidateInfo valid = validInfoList.FirstOrDefault((ValidateInfo m) => m.XmlID == newInfo.Name);
						ProjectNumberInfo isConsortium = currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == newInfo.Name).FirstOrDefault();
						// A new entry takes the Id of the matched validation entry so the loop can
						// find it. If an entry already exists, only its value is blanked, which
						// avoids adding a duplicate.
						if (isConsortium == null)
						{
							newInfo.Id = valid.Id;
							newInfo.Value = "";
							currentProjectInfo.ProjectInfoList.Add(newInfo);
						}
						else
						{
							isConsortium.Value = "";
						}
					}
					try
					{
						// Walks every project field, including any IsAcceptConsortium entry added
						// above, and writes its value to the node given by its validation entry.
						foreach (ProjectNumberInfo baseInfo in currentProjectInfo.ProjectInfoList)
						{
							ValidateInfo weatherInfo = validInfoList.FirstOrDefault((ValidateInfo m) => m.Id == baseInfo.Id);
							// A field is skipped when no validation entry has its Id, or when that
							// entry's IsEvaluate is "0"; any other IsEvaluate value, including
							// null, lets it through.
							if (weatherInfo == null || weatherInfo.IsEvaluate == "0")
							{
								continue;
							}
							string xmlNodePath = weatherInfo.XmlNodePath;
							if (string.IsNullOrEmpty(xmlNodePath))
							{
								continue;
							}
							// XmlHelper.MakeXPath resolves the node for the configured path; a
							// null result means nothing is written for this field.
							XmlNode singleNode = XmlHelper.MakeXPath(xmlDoc, null, xmlNodePath);
							// A field is written when it has no LinkID or is not hidden. The
							// exception is a TextBoxExtend whose XmlSaveType is not
							// TextBoxAndCodeExtend, which is written even when linked and hidden.
							// A linked, hidden field of any other kind is left alone.
							if (singleNode != null && (string.IsNullOrEmpty(weatherInfo.LinkID) || !baseInfo.IsHide || (weatherInfo.Type == "TextBoxExtend" && !(weatherInfo.XmlSaveType == "TextBoxAndCodeExtend"))))
							{
								// Empty or null values are written as they are, so a cleared field
								// also clears its node instead of keeping an old value.
								if (string.IsNullOrEmpty(baseInfo.Value))
								{
									XmlHelper.WriteNodeValue(singleNode, baseInfo.Value);
								}
								else if (weatherInfo.Type.Contains("DateTime"))
								{
									// Any type containing DateTime is reformatted. Exactly
									// "DateTime" keeps only year-month-day, and every other such
									// type keeps hours, minutes and seconds too.
									// Convert.ToDateTime parses with the current culture.
									if (weatherInfo.Type == "DateTime")
									{
										XmlHelper.WriteNodeValue(singleNode, Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd"));
									}
									else
									{
										XmlHelper.WriteNodeValue(singleNode, Convert.ToDateTime(baseInfo.Value).ToString("yyyy-MM-dd HH:mm:ss"));
									}
								}
								else
								{
									XmlHelper.WriteNodeValue(singleNode, baseInfo.Value);
								}
							}
						}
					}
					catch (Exception)
					{
						throw;
					}
					// Table data is generated after the single-value fields are written. The
					// section rebuilds below then replace the whole content of specific nodes.
					CheckAndGenerateUtil.GenerateProjectTables(xmlDoc, xElementConfig, validInfoList, validTableList, currentProjectInfo);
					// The branch depends on FormatHelper.SortIdxCompare between the current update
					// version and this fixed version string. Each branch rebuilds a different node
					// and uses a different field order.
					if (FormatHelper.SortIdxCompare(currentProjectInfo.UpdateVersionInfo.CurrentUpdateVersion, "2024.09.28.29.00"))
					{
						XmlNode node9 = xmlDoc.SelectSingleNode("/root/qtxxgl");
						if (node9 != null)
						{
							// Clearing InnerXml drops every earlier child, so each run rebuilds
							// the qtxxgl section from scratch rather than appending to it.
							node9.InnerXml = string.Empty;
							int childIndex2 = 1;
							XmlNode childNode2 = xmlDoc.CreateElement("qtxx");
							// A single qtxx record is built, with count 1 and a Transaction_SN
							// taken from CheckAndGenerateUtil.GetJGCode for index 1.
							XmlHelper.WriteAttribute(xmlDoc, childIndex2.ToString(), childNode2, "count");
							string jgCode2 = CheckAndGenerateUtil.GetJGCode(childIndex2);
							XmlHelper.WriteAttribute(xmlDoc, jgCode2, childNode2, "Transaction_SN");
							XmlNode innerTextNode2 = xmlDoc.CreateElement("qtznymc");
							// Children get Index 1 to 10 in a fixed order: personal name, company
							// name, certificate ID, engineer level, post, phone, email,
							// department, construction, and graduation date. Each value is the
							// first project field with that Name. A missing field passes null to
							// WriteNodeValue, and the child is still appended.
							XmlHelper.WriteNodeValue(innerTextNode2, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherPersonalName").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							int childIndex3 = 1;
							XmlHelper.WriteAttribute(xmlDoc, childIndex3.ToString(), innerTextNode2, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode2, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode2, "IsEvaluate");
							childNode2.AppendChild(innerTextNode2);
							childIndex3++;
							innerTextNode2 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex3.ToString(), innerTextNode2, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode2, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode2, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode2, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherCompanyName").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode2.AppendChild(innerTextNode2);
							childIndex3++;
							innerTextNode2 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex3.ToString(), innerTextNode2, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode2, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode2, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode2, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherCertificateID").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode2.AppendChild(innerTextNode2);
							childIndex3++;
							innerTextNode2 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex3.ToString(), innerTextNode2, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode2, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode2, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode2, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherEngineerLevel").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode2.AppendChild(innerTextNode2);
							childIndex3++;
							innerTextNode2 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex3.ToString(), innerTextNode2, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode2, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode2, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode2, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherEngineerPost").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode2.AppendChild(innerTextNode2);
							childIndex3++;
							innerTextNode2 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex3.ToString(), innerTextNode2, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode2, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode2, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode2, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherEngineerTel").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode2.AppendChild(innerTextNode2);
							childIndex3++;
							innerTextNode2 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex3.ToString(), innerTextNode2, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode2, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode2, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode2, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherEngineerEmail").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode2.AppendChild(innerTextNode2);
							childIndex3++;
							innerTextNode2 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex3.ToString(), innerTextNode2, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode2, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode2, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode2, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherEngineerDepartment").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode2.AppendChild(innerTextNode2);
							childIndex3++;
							innerTextNode2 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex3.ToString(), innerTextNode2, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode2, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode2, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode2, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherConstruction").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode2.AppendChild(innerTextNode2);
							childIndex3++;
							innerTextNode2 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex3.ToString(), innerTextNode2, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode2, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode2, "IsEvaluate");
							string graduationDate = currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherEngineerGraduation").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault();
							// The graduation date is written only if it parses; an empty or
							// unparseable value leaves child 10 without a value, but it is still
							// appended so the positions stay the same.
							if (!string.IsNullOrEmpty(graduationDate) && DateTime.TryParse(graduationDate, out var result2))
							{
								XmlHelper.WriteNodeValue(innerTextNode2, result2.ToString("yyyy-MM-dd"));
							}
							childNode2.AppendChild(innerTextNode2);
							childIndex3++;
							// The qtxx record is attached to qtxxgl only after all ten children
							// are built.
							node9.AppendChild(childNode2);
						}
						// The work-year value is read once and reused for both the DEF and EDS
						// loops below. Each loop runs even if qtxxgl was not found.
						string otherWorkYear = currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherEngineerWorkYear").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault();
						// Each DEF element under root gets the work year, either in its existing
						// OtherEngineerWorkYear child or in a new child.
						foreach (XmlElement item3 in xmlDoc.SelectNodes("/root/DEF"))
						{
							XmlNode node3 = item3.SelectSingleNode("OtherEngineerWorkYear");
							if (node3 != null)
							{
								XmlHelper.WriteNodeValue(node3, otherWorkYear);
							}
							else
							{
								// The new child is named qtznymc, and its Index attribute holds
								// the field name rather than a number.
								XmlElement childNode4 = xmlDoc.CreateElement("qtznymc");
								XmlHelper.WriteAttribute(xmlDoc, "OtherEngineerWorkYear", childNode4, "Index");
								XmlHelper.WriteAttribute(xmlDoc, "TextBox", childNode4, "Type");
								XmlHelper.WriteAttribute(xmlDoc, "True", childNode4, "IsEvaluate");
								XmlHelper.WriteNodeValue(childNode4, otherWorkYear);
								item3.AppendChild(childNode4);
							}
						}
						// Applies the same rule to each EDS element under root: update an existing
						// OtherEngineerWorkYear child, or else append a qtznymc child carrying
						// that Index.
						foreach (XmlElement item4 in xmlDoc.SelectNodes("/root/EDS"))
						{
							XmlNode node5 = item4.SelectSingleNode("OtherEngineerWorkYear");
							if (node5 != null)
							{
								XmlHelper.WriteNodeValue(node5, otherWorkYear);
							}
							else
							{
								XmlElement xmlElement = xmlDoc.CreateElement("qtznymc");
								XmlHelper.WriteAttribute(xmlDoc, "OtherEngineerWorkYear", xmlElement, "Index");
								XmlHelper.WriteAttribute(xmlDoc, "TextBox", xmlElement, "Type");
								XmlHelper.WriteAttribute(xmlDoc, "True", xmlElement, "IsEvaluate");
								XmlHelper.WriteNodeValue(xmlElement, otherWorkYear);
								item4.AppendChild(xmlElement);
							}
						}
					}
					else
					{
						// In this branch the personnel record goes into ZRRJZS, which is also
						// cleared first and gets one qtxx record with count 1 and a GetJGCode(1)
						// serial.
						XmlNode node6 = xmlDoc.SelectSingleNode("/root/ZRRJZS");
						if (node6 != null)
						{
							node6.InnerXml = string.Empty;
							int childIndex4 = 1;
							XmlNode childNode5 = xmlDoc.CreateElement("qtxx");
							XmlHelper.WriteAttribute(xmlDoc, childIndex4.ToString(), childNode5, "count");
							string jgCode4 = CheckAndGenerateUtil.GetJGCode(childIndex4);
							XmlHelper.WriteAttribute(xmlDoc, jgCode4, childNode5, "Transaction_SN");
							XmlNode innerTextNode5 = xmlDoc.CreateElement("qtznymc");
							// Children get Index 1 to 14 in this order: name, graduation date,
							// affiliated unit, phone, class name, student number, education,
							// education system, study form, graduation time, major, graduation
							// type, certificate ID, and engineer level. An optional remarks entry
							// becomes 15.
							XmlHelper.WriteNodeValue(innerTextNode5, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherPersonalName").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							int childIndex5 = 1;
							XmlHelper.WriteAttribute(xmlDoc, childIndex5.ToString(), innerTextNode5, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode5, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode5, "IsEvaluate");
							childNode5.AppendChild(innerTextNode5);
							childIndex5++;
							innerTextNode5 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex5.ToString(), innerTextNode5, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode5, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode5, "IsEvaluate");
							string otherGraduationDate = currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherEngineerGraduation").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault();
							if (!string.IsNullOrEmpty(otherGraduationDate))
							{
								// DateTime.Parse throws on text it cannot read. The outer catch
								// then turns that into a false result with errorMsg set, and the
								// file is not saved.
								DateTime gd = DateTime.Parse(otherGraduationDate);
								XmlHelper.WriteNodeValue(innerTextNode5, gd.ToString("yyyy-MM-dd"));
							}
							childNode5.AppendChild(innerTextNode5);
							childIndex5++;
							innerTextNode5 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex5.ToString(), innerTextNode5, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode5, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode5, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode5, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherEngineerUnitAffiliatedEnterprise").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode5.AppendChild(innerTextNode5);
							childIndex5++;
							innerTextNode5 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex5.ToString(), innerTextNode5, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode5, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode5, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode5, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherEngineerTel").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode5.AppendChild(innerTextNode5);
							childIndex5++;
							innerTextNode5 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex5.ToString(), innerTextNode5, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode5, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode5, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode5, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherGraduationClassName").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode5.AppendChild(innerTextNode5);
							childIndex5++;
							innerTextNode5 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex5.ToString(), innerTextNode5, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode5, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode5, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode5, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherGraduationStudentNo").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode5.AppendChild(innerTextNode5);
							childIndex5++;
							innerTextNode5 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex5.ToString(), innerTextNode5, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode5, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode5, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode5, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherGraduationEduction").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode5.AppendChild(innerTextNode5);
							childIndex5++;
							innerTextNode5 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex5.ToString(), innerTextNode5, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode5, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode5, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode5, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherGraduationEduSystem").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode5.AppendChild(innerTextNode5);
							childIndex5++;
							innerTextNode5 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex5.ToString(), innerTextNode5, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode5, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode5, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode5, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherGraduationForm").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode5.AppendChild(innerTextNode5);
							childIndex5++;
							innerTextNode5 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex5.ToString(), innerTextNode5, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode5, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode5, "IsEvaluate");
							// The graduation time is looked up as a whole entry, because its Id is
							// needed to find the validation entry that controls the output format.
							ProjectNumberInfo graduationDate = currentProjectInfo.ProjectInfoList.FirstOrDefault((ProjectNumberInfo m) => m.Name == "OtherGraduationTime");
							if (graduationDate != null && !string.IsNullOrEmpty(graduationDate.Value))
							{
								ValidateInfo weatherInfo2 = validInfoList.FirstOrDefault((ValidateInfo m) => m.Id == graduationDate.Id);
								if (weatherInfo2 != null && DateTime.TryParse(graduationDate.Value, out var result3))
								{
									// A DateTime-typed entry with a non-empty OutputFormat uses
									// that format; otherwise year-month-day is used. When there is
									// no validation entry or the value does not parse, child 10 is
									// left without a value.
									if (weatherInfo2.Type == "DateTime")
									{
										if (!string.IsNullOrEmpty(weatherInfo2.OutputFormat))
										{
											XmlHelper.WriteNodeValue(innerTextNode5, result3.ToString(weatherInfo2.OutputFormat));
										}
										else
										{
											XmlHelper.WriteNodeValue(innerTextNode5, result3.ToString("yyyy-MM-dd"));
										}
									}
									else
									{
										XmlHelper.WriteNodeValue(innerTextNode5, result3.ToString("yyyy-MM-dd"));
									}
								}
							}
							childNode5.AppendChild(innerTextNode5);
							childIndex5++;
							innerTextNode5 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex5.ToString(), innerTextNode5, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode5, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode5, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode5, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherGraduationMajor").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode5.AppendChild(innerTextNode5);
							childIndex5++;
							innerTextNode5 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex5.ToString(), innerTextNode5, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode5, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode5, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode5, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherGraduationType").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode5.AppendChild(innerTextNode5);
							childIndex5++;
							innerTextNode5 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex5.ToString(), innerTextNode5, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode5, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode5, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode5, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherCertificateID").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode5.AppendChild(innerTextNode5);
							childIndex5++;
							innerTextNode5 = xmlDoc.CreateElement("qtznymc");
							XmlHelper.WriteAttribute(xmlDoc, childIndex5.ToString(), innerTextNode5, "Index");
							XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode5, "Type");
							XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode5, "IsEvaluate");
							XmlHelper.WriteNodeValue(innerTextNode5, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherEngineerLevel").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
							childNode5.AppendChild(innerTextNode5);
							// Child 15 exists only when an entry named OtherGraduationRemarks is
							// present, even with an empty value. Without it the record ends at
							// Index 14.
							if (currentProjectInfo.ProjectInfoList.Any((ProjectNumberInfo m) => m.Name == "OtherGraduationRemarks"))
							{
								childIndex5++;
								innerTextNode5 = xmlDoc.CreateElement("qtznymc");
								XmlHelper.WriteAttribute(xmlDoc, childIndex5.ToString(), innerTextNode5, "Index");
								XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode5, "Type");
								XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode5, "IsEvaluate");
								XmlHelper.WriteNodeValue(innerTextNode5, currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherGraduationRemarks").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault());
								childNode5.AppendChild(innerTextNode5);
							}
							// The record is attached only after its optional last child has been
							// decided.
							node6.AppendChild(childNode5);
						}
						// The personal name is read once here for the JZZCYXX loop, whether or not
						// ZRRJZS existed.
						string nameIndex = currentProjectInfo.ProjectInfoList.Where((ProjectNumberInfo m) => m.Name == "OtherPersonalName").Select((ProjectNumberInfo m) => m.Value).FirstOrDefault();
						// Each JZZCYXX element under root has its PersonalName child updated.
						// Where that child is missing, a qtznymc child whose Index is the field
						// name is appended instead.
						foreach (XmlNode item5 in xmlDoc.SelectNodes("/root/JZZCYXX"))
						{
							XmlNode node7 = item5.SelectSingleNode("PersonalName");
							if (node7 != null)
							{
								XmlHelper.WriteNodeValue(node7, nameIndex);
							}
							else
							{
								XmlElement childNode6 = xmlDoc.CreateElement("qtznymc");
								XmlHelper.WriteAttribute(xmlDoc, "PersonalName", childNode6, "Index");
								XmlHelper.WriteAttribute(xmlDoc, "TextBox", childNode6, "Type");
								XmlHelper.WriteAttribute(xmlDoc, "True", childNode6, "IsEvaluate");
								XmlHelper.WriteNodeValue(childNode6, nameIndex);
								item5.AppendChild(childNode6);
							}
						}
						// The FJ attachment list is cleared and rebuilt. With no attachments, or a
						// null list, it is saved empty.
						XmlNode node8 = xmlDoc.SelectSingleNode("/root/FJ");
						if (node8 != null)
						{
							node8.InnerXml = string.Empty;
							if (currentProjectInfo.AttachmentFileInfoList != null && currentProjectInfo.AttachmentFileInfoList.Count > 0)
							{
								int childIndex6 = 1;
								// Attachments whose Remarks equal this label are kept only when
								// their extension is .pdf, compared without regard to case.
								// Attachments with any other remark are all kept.
								IEnumerable<AttachmentFileInfo> enumerable = currentProjectInfo.AttachmentFileInfoList.Where((AttachmentFileInfo m) => m.Remarks != "会议纪要" || m.FileExtension.ToLower().Equals(".pdf"));
								foreach (AttachmentFileInfo attachment in enumerable)
								{
									XmlNode childNode7 = xmlDoc.CreateElement("qtxx");
									XmlHelper.WriteAttribute(xmlDoc, childIndex6.ToString(), childNode7, "count");
									// The serial is the counter left-padded with zeros to three
									// characters: 1 gives 001 and 12 gives 012. PadLeft does not
									// truncate, so 1000 stays 1000.
									XmlHelper.WriteAttribute(xmlDoc, childIndex6.ToString().PadLeft(3, '0'), childNode7, "Transaction_SN");
									XmlNode innerTextNode7 = xmlDoc.CreateElement("qtznymc");
									// In attachment records all three children carry the literal
									// Index value "Index" instead of a position number.
									XmlHelper.WriteAttribute(xmlDoc, "Index", innerTextNode7, "Index");
									XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode7, "Type");
									XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode7, "IsEvaluate");
									XmlHelper.WriteNodeValue(innerTextNode7, childIndex6.ToString());
									childNode7.AppendChild(innerTextNode7);
									// The counter advances once per attachment, so count, serial
									// and the first child's value match for each record.
									childIndex6++;
									innerTextNode7 = xmlDoc.CreateElement("qtznymc");
									XmlHelper.WriteAttribute(xmlDoc, "Index", innerTextNode7, "Index");
									XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode7, "Type");
									XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode7, "IsEvaluate");
									XmlHelper.WriteNodeValue(innerTextNode7, attachment.FileName);
									childNode7.AppendChild(innerTextNode7);
									innerTextNode7 = xmlDoc.CreateElement("qtznymc");
									XmlHelper.WriteAttribute(xmlDoc, "Index", innerTextNode7, "Index");
									XmlHelper.WriteAttribute(xmlDoc, "TextBox", innerTextNode7, "Type");
									XmlHelper.WriteAttribute(xmlDoc, "True", innerTextNode7, "IsEvaluate");
									// The third child of every attachment record is the fixed text
									// "False".
									XmlHelper.WriteNodeValue(innerTextNode7, "False");
									childNode7.AppendChild(innerTextNode7);
									node8.AppendChild(childNode7);
								}
							}
						}
						// When the project does not accept a consortium, the block near the start
						// has already added or blanked the IsAcceptConsortium entry, so this check
						// normally holds whenever the first condition does.
						if (!currentProjectInfo.IsAcceptConsortium && currentProjectInfo.ProjectInfoList.Any((ProjectNumberInfo m) => m.Name == "IsAcceptConsortium"))
						{
							foreach (XmlElement item6 in xmlDoc.SelectNodes("/root/LHTDXSXY"))
							{
								// Setting IsEmpty to true removes all of an element's content, so
								// each LHTDXSXY element is saved as an empty self-closing tag.
								item6.IsEmpty = true;
							}
						}
					}
					// The document is written back over the file it was loaded from. This happens
					// only after both branches and the table step finish without an exception.
					xmlDoc.Save(destPath);
					result = true;
					return result;
				}
			}
			catch (Exception ex)
			{
				// Any failure during loading, editing or saving ends here. The message goes to the
				// caller through errorMsg, the full exception is logged, and the method returns
				// false.
				errorMsg = ex.Message;
				LogHelper.WriteLog("写入投标工具数据异常：" + ex);
				return result;
			}
		}
	}
}
