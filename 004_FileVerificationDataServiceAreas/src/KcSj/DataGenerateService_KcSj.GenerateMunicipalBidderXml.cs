/*
 * Builds a bidder XML file for the municipal variant by copying a fixed template next to the
 * output path and filling a rebuilt copy of it with bidder data. The single method first copies
 * and loads the template, then works on a second document whose root is a deep copy of the
 * template root. It writes scalar project values into nodes named by validation entries, then
 * rebuilds several list sections under /std/bidinfo from the bidder's evaluation,
 * technical-article and table collections. The finished document is saved over the copied template
 * at the output path, and its markup is returned as a string. If the template has no
 * /std/base/basic node, nothing is rebuilt and an empty string is returned.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;

namespace FileVerification.DataService.Areas.KcSj
{
    public partial class DataGenerateService_KcSj : IDataGenerateService
    {
        /// <summary>
        /// Fills the municipal bidder XML at strBidderXml_ServiceID and returns its markup, or ""
        /// when the template lacks /std/base/basic. The order of steps matters. The template is
        /// copied to the output path and loaded from there, then rebuilt in memory, and finally
        /// saved back to the same path. Each section node found under /std/bidinfo has its children
        /// cleared before new items are appended, so the template's sample content never mixes with
        /// generated rows. A section node that the template lacks is skipped without error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		private string GenerateMunicipalBidderXml(BidderFileInfo bidderFileInfo, string strBidderXml_ServiceID, ThreadSafeObservableCollection<ValidateInfo> validateInfo, XElement root_BasePath, string WaringAuditPath)
		{
			// flag holds the result of SortIdxCompare on the bidder's current update version and
			// the literal version string. It is read only at the techjino section. When it is
			// false, that section keeps just the articles of one evaluation-method group instead
			// of the whole commercial list.
			bool flag = FormatHelper.SortIdxCompare(bidderFileInfo.UpdateVersionInfo.CurrentUpdateVersion, "V2.3.5.9", false);
			// Creates the output file's parent folder before the copy, so File.Copy does not fail
			// on a missing directory. It does nothing when the folder already exists.
			System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(strBidderXml_ServiceID));
			// Overwrite is true, so any earlier output at this path is replaced by a fresh
			// template. If /std/base/basic is missing later on, this raw template copy is what
			// stays on disk.
			File.Copy(WaringAuditPath + "\\BiddFileTemplate_市政.xml", strBidderXml_ServiceID, true);
			// Stays "" unless the rebuild branch runs and assigns the serialized document.
			string result = "";
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(strBidderXml_ServiceID);
			// This node is used only as an existence check that decides whether any generation
			// happens. Its content is never read or written.
			XmlNode xmlNode = xmlDocument.SelectSingleNode("/std/base/basic");
			if (xmlNode != null)
			{
				XmlDocument xmlDocument2 = new XmlDocument();
				// The declaration is added first so it precedes the root element in the saved
				// file. The empty standalone argument leaves the standalone attribute out of the
				// declaration.
				xmlDocument2.AppendChild(xmlDocument2.CreateXmlDeclaration("1.0", "UTF-8", ""));
				// Everything below runs on a second document whose root is a deep copy of the
				// template's root element, not on the loaded template. The absolute XPaths below therefore
				// match only when that copied node is the std element.
				XmlNode node = xmlDocument2.ImportNode(xmlDocument.DocumentElement, true);
				// Strips every attribute from the copied root, so the generated root element
				// carries none of the template root's attributes.
				node.Attributes.RemoveAll();
				xmlDocument2.AppendChild(node);
				// Scalar pass. For each project value, the first validation entry with the same
				// Identity is used. A value is written only when that entry is marked "是" in
				// IsEvaluate, has a non-empty XmlNodePath, and that path resolves in the copied
				// document. If several project values share an Identity and a path, the last one
				// in the list wins.
				foreach (ProjectNumberInfo projectNumberInfo_ in bidderFileInfo.ProjectInfoList)
				{
					ValidateInfo validateInfo_KcSj = validateInfo.FirstOrDefault((ValidateInfo e) => e.Identity == projectNumberInfo_.Identity);
					if (validateInfo_KcSj != null && validateInfo_KcSj.IsEvaluate == "是")
					{
						string xmlNodePath = validateInfo_KcSj.XmlNodePath;
						if (!string.IsNullOrEmpty(xmlNodePath))
						{
							XmlNode xmlNode_Temp = xmlDocument2.SelectSingleNode(xmlNodePath);
							if (xmlNode_Temp != null)
							{
								XmlHelper.WriteNodeValue(xmlNode_Temp, projectNumberInfo_.Value);
							}
						}
					}
				}
				string strBidType = "";
				// Takes the value of the first project item named "投标方式". The result is null when
				// there is no such item, and then none of the bidtype branches below match.
				strBidType = bidderFileInfo.ProjectInfoList.Where((ProjectNumberInfo e) => e.ItemName == "投标方式").Select((ProjectNumberInfo e) => e.Value).FirstOrDefault<string>();
				XmlNode xmlNode2 = xmlDocument2.SelectSingleNode("/std/bidinfo/biddocinfo/bidtype");
				// Bid type mapping. "主体工程" writes the constant "1". The other two recognised types
				// copy the value of a companion project item instead: the area item for one and
				// the length item for the other. Any other bid type leaves the template's bidtype
				// text unchanged.
				if (xmlNode2 != null)
				{
					if (strBidType == "主体工程")
					{
						xmlNode2.InnerText = "1";
					}
					else
					{
						if (strBidType == "沿街综合管线")
						{
							xmlNode2.InnerText = bidderFileInfo.ProjectInfoList.Where((ProjectNumberInfo e) => e.ItemName == "沿街综合管线投标施工面积").Select((ProjectNumberInfo e) => e.Value).FirstOrDefault<string>();
						}
						else
						{
							if (strBidType == "非开挖")
							{
								xmlNode2.InnerText = bidderFileInfo.ProjectInfoList.Where((ProjectNumberInfo e) => e.ItemName == "非开挖投标施工长度").Select((ProjectNumberInfo e) => e.Value).FirstOrDefault<string>();
							}
						}
					}
				}
				XmlNode xmlNode3 = xmlDocument2.SelectSingleNode("/std/bidinfo/psimjino");
				if (xmlNode3 != null)
				{
					// Clearing InnerXml removes the template's placeholder items before the list
					// is rebuilt from PrimaryEvaluateInfoList.
					xmlNode3.InnerXml = string.Empty;
					// Item counters start at 1 for each section independently. jcuid takes the
					// plain number and code takes it left-padded to three digits. For example, 1
					// gives "001" and 12 gives "012". From 1000 on, PadLeft leaves the text
					// unchanged, so the code gets four digits.
					int num = 1;
					foreach (PrimaryEvaluateInfo primaryEvaluateInfo in bidderFileInfo.PrimaryEvaluateInfoList)
					{
						// Each item gets six title children numbered 1 to 6 in the xuhao
						// attribute, each with maxsize 60 and type "字符串". They are filled in this
						// order: TitleNum, Content, PSYS, PSBZ, FileNodeNew, PSFF.
						XmlNode xmlNode_Temp = xmlDocument2.CreateElement("item");
						XmlHelper.WriteAttribute(xmlDocument2, num.ToString(), xmlNode_Temp, "jcuid");
						XmlHelper.WriteAttribute(xmlDocument2, num.ToString().PadLeft(3, '0'), xmlNode_Temp, "code");
						num++;
						XmlNode xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "1", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "60", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, primaryEvaluateInfo.TitleNum);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "2", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "60", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, primaryEvaluateInfo.Content);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "3", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "60", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, primaryEvaluateInfo.PSYS);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "4", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "60", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, primaryEvaluateInfo.PSBZ);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "5", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "60", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, primaryEvaluateInfo.FileNodeNew);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "6", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "60", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, primaryEvaluateInfo.PSFF);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode3.AppendChild(xmlNode_Temp);
					}
				}
				// Reuses the xmlNode3 variable for the next section. This section is built the
				// same way as the previous one, but its source is SwbPrimaryEvaluateInfoList.
				xmlNode3 = xmlDocument2.SelectSingleNode("/std/bidinfo/xxcyjcrjino");
				if (xmlNode3 != null)
				{
					xmlNode3.InnerXml = string.Empty;
					int num2 = 1;
					// Numbering restarts at 1 here because num2 is separate from num, so each
					// section's jcuid and code sequence begins at "001".
					foreach (PrimaryEvaluateInfo primaryEvaluateInfo2 in bidderFileInfo.SwbPrimaryEvaluateInfoList)
					{
						XmlNode xmlNode_Temp = xmlDocument2.CreateElement("item");
						XmlHelper.WriteAttribute(xmlDocument2, num2.ToString(), xmlNode_Temp, "jcuid");
						XmlHelper.WriteAttribute(xmlDocument2, num2.ToString().PadLeft(3, '0'), xmlNode_Temp, "code");
						num2++;
						XmlNode xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "1", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "60", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, primaryEvaluateInfo2.TitleNum);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "2", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "60", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, primaryEvaluateInfo2.Content);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "3", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "60", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, primaryEvaluateInfo2.PSYS);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "4", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "60", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, primaryEvaluateInfo2.PSBZ);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "5", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "60", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, primaryEvaluateInfo2.FileNodeNew);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "6", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "60", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, primaryEvaluateInfo2.PSFF);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode3.AppendChild(xmlNode_Temp);
					}
				}
				// Read once and shared by the techjino and xxcyjsgjino sections. It is null when
				// no "评标办法名称" item exists, and a null value falls into the default group in both
				// mappings.
				string strEvaluateMethod = bidderFileInfo.ProjectInfoList.Where((ProjectNumberInfo e) => e.ItemName == "评标办法名称").Select((ProjectNumberInfo e) => e.Value).FirstOrDefault<string>();
				XmlNode xmlNode5 = xmlDocument2.SelectSingleNode("/std/bidinfo/techjino");
				if (xmlNode5 != null)
				{
					xmlNode5.InnerXml = string.Empty;
					// By default the section takes every commercial technical article in list
					// order.
					List<TechReviewArticles> list = bidderFileInfo.TechArticlesListSwb.ToList<TechReviewArticles>();
					if (!flag)
					{
						// When flag is false, the list is rebuilt by filtering TechArticlesListSwb
						// on CategoryName. "A" selects group "7", "CSM" selects "8", and any other
						// method, including null, selects "9". For example, method "B" keeps only
						// the articles whose category is "9".
						string currentGroup = (strEvaluateMethod == "A") ? "7" : ((strEvaluateMethod == "CSM") ? "8" : "9");
						list = (from e in bidderFileInfo.TechArticlesListSwb
						where e.CategoryName == currentGroup
						select e).ToList<TechReviewArticles>();
					}
					// Technical-article items carry eight titles rather than six. The maxsize is
					// 80 for most fields, 160 for Name (xuhao 2), and 200 for Title, ScoreLow and
					// ScoreHeight (xuhao 6 to 8).
					int num3 = 1;
					foreach (TechReviewArticles techReviewArticles_KcSj in list)
					{
						XmlNode xmlNode_Temp = xmlDocument2.CreateElement("item");
						XmlHelper.WriteAttribute(xmlDocument2, num3.ToString(), xmlNode_Temp, "jcuid");
						XmlHelper.WriteAttribute(xmlDocument2, num3.ToString().PadLeft(3, '0'), xmlNode_Temp, "code");
						num3++;
						XmlNode xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "1", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "80", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj.TitleNum);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "2", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "160", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj.Name);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "3", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "80", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj.PSYS);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "4", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "80", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj.PsysMinScore);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "5", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "80", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj.PsysMaxScore);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "6", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "200", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj.Title);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "7", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "200", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj.ScoreLow);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "8", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "200", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj.ScoreHeight);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode5.AppendChild(xmlNode_Temp);
					}
				}
				xmlNode3 = xmlDocument2.SelectSingleNode("/std/bidinfo/xxcyjsgjino");
				if (xmlNode3 != null)
				{
					xmlNode3.InnerXml = string.Empty;
					// Group mapping for the technical list. "A" gives "2", "CSM" gives "4", and
					// anything else gives "6". Method "B" with project type "管线" is then
					// overridden to "8". For example, "B" with another project type stays at "6".
					// Unlike techjino, this section draws from TechArticlesList, not the
					// commercial list.
					string currentGroup = (strEvaluateMethod == "A") ? "2" : ((strEvaluateMethod == "CSM") ? "4" : "6");
					string strProjectType = bidderFileInfo.ProjectInfoList.Where((ProjectNumberInfo e) => e.ItemName == "工程类型").Select((ProjectNumberInfo e) => e.Value).FirstOrDefault<string>();
					if (strEvaluateMethod == "B" && strProjectType == "管线")
					{
						currentGroup = "8";
					}
					int num5 = 1;
					// The Where filter is evaluated lazily, but currentGroup is settled before the
					// loop starts, so the override above is applied.
					foreach (TechReviewArticles techReviewArticles_KcSj3 in bidderFileInfo.TechArticlesList.Where((TechReviewArticles e) => e.CategoryName == currentGroup))
					{
						XmlNode xmlNode_Temp = xmlDocument2.CreateElement("item");
						XmlHelper.WriteAttribute(xmlDocument2, num5.ToString(), xmlNode_Temp, "jcuid");
						XmlHelper.WriteAttribute(xmlDocument2, num5.ToString().PadLeft(3, '0'), xmlNode_Temp, "code");
						num5++;
						XmlNode xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "1", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "80", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj3.TitleNum);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "2", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "160", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj3.Name);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "3", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "80", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj3.PSYS);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "4", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "80", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj3.PsysMinScore);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "5", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "80", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj3.PsysMaxScore);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "6", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "200", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj3.Title);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "7", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "200", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj3.ScoreLow);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "8", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "200", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj3.ScoreHeight);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode3.AppendChild(xmlNode_Temp);
					}
				}
				xmlNode3 = xmlDocument2.SelectSingleNode("/std/bidinfo/techjino_sg");
				if (xmlNode3 != null)
				{
					xmlNode3.InnerXml = string.Empty;
					int num4 = 1;
					// This section has no method-based grouping. It takes every TechArticlesList
					// entry whose category is the fixed label "工勘施工技术标", in list order.
					foreach (TechReviewArticles techReviewArticles_KcSj2 in bidderFileInfo.TechArticlesList.Where((TechReviewArticles e) => e.CategoryName == "工勘施工技术标"))
					{
						XmlNode xmlNode_Temp = xmlDocument2.CreateElement("item");
						XmlHelper.WriteAttribute(xmlDocument2, num4.ToString(), xmlNode_Temp, "jcuid");
						XmlHelper.WriteAttribute(xmlDocument2, num4.ToString().PadLeft(3, '0'), xmlNode_Temp, "code");
						num4++;
						XmlNode xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "1", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "80", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj2.TitleNum);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "2", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "160", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj2.Name);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "3", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "80", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj2.PSYS);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "4", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "80", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj2.PsysMinScore);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "5", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "80", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj2.PsysMaxScore);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "6", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "200", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj2.Title);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "7", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "200", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj2.ScoreLow);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "8", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "200", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj2.ScoreHeight);
						xmlNode_Temp.AppendChild(xmlNode4);
						// A ninth title, maxsize 200, carries FileNodeNew. The sections without it
						// stop at eight titles.
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "9", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "200", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj2.FileNodeNew);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode3.AppendChild(xmlNode_Temp);
					}
				}
				xmlNode3 = xmlDocument2.SelectSingleNode("/std/bidinfo/swbtechjino");
				if (xmlNode3 != null)
				{
					xmlNode3.InnerXml = string.Empty;
					int num6 = 1;
					// This category filter does not depend on flag or on the evaluation method. It
					// always selects the "商务技术标" entries of TechArticlesListSwb, so some articles
					// can appear both here and in techjino.
					string currentGroup = "商务技术标";
					foreach (TechReviewArticles techReviewArticles_KcSj4 in bidderFileInfo.TechArticlesListSwb.Where((TechReviewArticles e) => e.CategoryName == currentGroup).ToList<TechReviewArticles>())
					{
						XmlNode xmlNode_Temp = xmlDocument2.CreateElement("item");
						XmlHelper.WriteAttribute(xmlDocument2, num6.ToString(), xmlNode_Temp, "jcuid");
						XmlHelper.WriteAttribute(xmlDocument2, num6.ToString().PadLeft(3, '0'), xmlNode_Temp, "code");
						num6++;
						XmlNode xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "1", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "80", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj4.TitleNum);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "2", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "160", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj4.Name);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "3", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "80", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj4.PSYS);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "4", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "80", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj4.PsysMinScore);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "5", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "80", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj4.PsysMaxScore);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "6", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "200", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj4.Title);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "7", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "200", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj4.ScoreLow);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "8", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "200", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj4.ScoreHeight);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode4 = xmlDocument2.CreateElement("title");
						XmlHelper.WriteAttribute(xmlDocument2, "9", xmlNode4, "xuhao");
						XmlHelper.WriteAttribute(xmlDocument2, "200", xmlNode4, "maxsize");
						XmlHelper.WriteAttribute(xmlDocument2, "字符串", xmlNode4, "type");
						XmlHelper.WriteNodeValue(xmlNode4, techReviewArticles_KcSj4.FileNodeNew);
						xmlNode_Temp.AppendChild(xmlNode4);
						xmlNode3.AppendChild(xmlNode_Temp);
					}
				}
				XmlNode xmlNode6 = xmlDocument2.SelectSingleNode("/std/bidinfo/tablejino");
				if (xmlNode6 != null)
				{
					xmlNode6.InnerXml = string.Empty;
					// Only the first table with this exact name is exported. If there is none,
					// tablejino is left empty after the clear above.
					ProjectTable projectTable = bidderFileInfo.ProjectTableList.FirstOrDefault((ProjectTable e) => e.Name == "市政-投标综合单价清单");
					if (projectTable != null)
					{
						int rowIndex = 1;
						foreach (ProjectSpecializedRowInfo projectSpecializedRowInfo in projectTable.TabRows)
						{
							// The lookup depends only on the table name, so each row gets the same
							// entry. A matching TableValidate entry must exist whenever the table
							// has rows, because its XmlRowName, Code and AttributeNameInXml are
							// dereferenced for every row and column.
							TableValidate tableValidate = bidderFileInfo.TableValidateList.FirstOrDefault((TableValidate e) => e.TableName == projectTable.Name);
							// The row element's tag name comes from the validation entry, not from
							// a literal, so it must be a valid XML name or CreateElement throws.
							XmlNode rowNode = xmlDocument2.CreateElement(tableValidate.XmlRowName);
							XmlHelper.WriteAttribute(xmlDocument2, rowIndex.ToString(), rowNode, "jcuid");
							// Row codes come from GetJGCode, not from the padded-number scheme
							// used by the list sections above.
							string rowCode = CheckAndGenerateUtil.GetJGCode(rowIndex);
							XmlHelper.WriteAttribute(xmlDocument2, rowCode, rowNode, "code");
							// A row with null TabRows is still appended below, carrying only its
							// jcuid and code attributes.
							if (projectSpecializedRowInfo.TabRows != null)
							{
								int columnIndex = 1;
								foreach (KeyValuePair<string, ProjectSpecializedInfo> columnInfo in projectSpecializedRowInfo.TabRows)
								{
									// Columns are matched to validation entries by Name equal to
									// the dictionary key, and the first match wins. A column with
									// no entry, or with an empty XmlNodePath, is skipped and does
									// not advance columnIndex. For example, with keys A, B and C
									// where B is unmatched, A gets xuhao 1 and C gets xuhao 2.
									ValidateInfo columnValidate = validateInfo.FirstOrDefault((ValidateInfo e) => e.Name == columnInfo.Key);
									if (columnValidate != null)
									{
										string columnNodeName = columnValidate.XmlNodePath;
										if (!string.IsNullOrEmpty(columnNodeName))
										{
											XmlNode columnNode = xmlDocument2.CreateElement(columnNodeName);
											// Checkbox columns always get text. They get "√" only
											// when the value is "是", and "×" otherwise, including
											// for a null or empty value. ToLower has no effect on
											// that character.
											if (columnValidate.TypeInword == "复选框")
											{
												bool isChecked = columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value) && columnInfo.Value.Value.ToLower() == "是";
												XmlHelper.WriteNodeValue(columnNode, isChecked ? "√" : "×");
											}
											else if (projectTable.IsOr && columnValidate.Identity == "是")
											{
												// In a table flagged IsOr, a column whose validation
												// Identity is "是" is written with the row number
												// instead of the cell value, so its text runs 1, 2,
												// 3 down the rows.
												XmlHelper.WriteNodeValue(columnNode, rowIndex.ToString());
											}
											else if (columnInfo.Value != null && !string.IsNullOrEmpty(columnInfo.Value.Value))
											{
												// The date types are reformatted only when
												// DateTime.TryParse, which uses the current culture,
												// accepts the text. If parsing fails, the raw value
												// falls through to the final else and is written
												// unchanged.
												DateTime dateValue;
												if (columnValidate.Type == "日期" && DateTime.TryParse(columnInfo.Value.Value, out dateValue))
												{
													// "日期" keeps only the date part. "日期时间" below writes
													// date and time to the second. "时间" writes hours and
													// minutes only, so any seconds are dropped.
													XmlHelper.WriteNodeValue(columnNode, dateValue.ToString("yyyy-MM-dd"));
												}
												else if (columnValidate.Type == "日期时间" && DateTime.TryParse(columnInfo.Value.Value, out dateValue))
												{
													XmlHelper.WriteNodeValue(columnNode, dateValue.ToString("yyyy-MM-dd HH:mm:ss"));
												}
												else if (columnValidate.Type == "时间" && DateTime.TryParse(columnInfo.Value.Value, out dateValue))
												{
													XmlHelper.WriteNodeValue(columnNode, dateValue.ToString("HH:mm"));
												}
												else
												{
													XmlHelper.WriteNodeValue(columnNode, columnInfo.Value.Value);
												}
											}
											// The attributes are written even when the value was
											// null or empty and no text was set. Such a column is
											// emitted as an empty element with xuhao and code.
											XmlHelper.WriteAttribute(xmlDocument2, columnIndex.ToString(), columnNode, "xuhao");
											string columnCode = CheckAndGenerateUtil.GetColumnCode(tableValidate.Code, columnIndex);
											// The column code from GetColumnCode is stored in the
											// "code" attribute, built from the table code and
											// the column index.
											XmlHelper.WriteAttribute(xmlDocument2, columnCode, columnNode, "code");
											// The attribute name is taken from the validation
											// entry and its value from the cell's Name.
											// columnInfo.Value must therefore be non-null for
											// every emitted column, including checkbox columns,
											// whose text above tolerates null.
											XmlHelper.WriteAttribute(xmlDocument2, columnInfo.Value.Name, columnNode, tableValidate.AttributeNameInXml);
											rowNode.AppendChild(columnNode);
											columnIndex++;
										}
									}
								}
							}
							// rowIndex advances once per appended row, so jcuid and the GetJGCode
							// input stay in step with the row's position in TabRows.
							xmlNode6.AppendChild(rowNode);
							rowIndex++;
						}
					}
				}
				// Saves over the template copy made at the start, so the output path ends up
				// holding the generated document.
				xmlDocument2.Save(strBidderXml_ServiceID);
				// The returned string is the same document that was just saved, serialized from
				// memory rather than re-read from disk.
				result = xmlDocument2.InnerXml;
			}
			// Returns "" when the /std/base/basic check failed. In that case the file at the
			// output path is still the untouched template copy.
			return result;
		}
	}
}
