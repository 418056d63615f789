/*
 * Fills a Word template from the current page's configuration and lists the template's bookmarks
 * paired with their values. Both methods start from the same PageProtection, fetched with the key
 * "FormPath". Page_word passes a callback to ServiceCommonHelper_Word, which sets each template
 * variable to a value read by numeric key from BasicConfigure or DataConfigure, then adds a
 * summary built from BDsms. ListMods finds the first .docx template in the page's file configs and
 * reads its bookmark names. It maps each name by prefix to one of those config values. A bookmark
 * that starts a configured file item instead has that item's value loaded from the database and
 * written back through its BookMarkHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;
using FileVerification.Model;
using LiteDB;
using System.IO;
namespace FileVerification.DataService.Areas.PelterixZgys
{
    public partial class DataGenerateService_PelterixZgys : FileVerification.IDataService.IDataGenerateService
    {
        /// <summary>
        /// 填充word文档
        /// </summary>
        public void Page_word(string templatePath, string outputPath)
        {
            // Every variable below reads from this one object, so its BasicConfigure and
            // DataConfigure must be populated before the callback runs.
            PageProtection protection = PageCommonHelper.GetPageProtection("FormPath");

            // The helper owns opening the template and writing the output; this method only
            // supplies what to put into the document.
            ServiceCommonHelper_Word serviceword = new ServiceCommonHelper_Word();

            // The lambda receives the opened document and sets variables on it; templatePath and
            // outputPath are passed through unchanged.
            serviceword.Page_word(templatePath, outputPath, doc =>
            {
                // Any exception inside the callback is caught and logged, so a missing config
                // value stops the remaining assignments without propagating out of Page_word.
                try
                {
                    #region
                    // Each call reads BasicConfigure.Val with a fixed numeric key and stores the
                    // result under the quoted variable name, which must match the name used in the
                    // template.
                    doc.SetVariable("WB_NAME", protection.OwnerTreeNodeModel.BasicConfigure.Val(101980));
                    doc.SetVariable("WB_ID", protection.OwnerTreeNodeModel.BasicConfigure.Val(101960));

                    // ListMods keeps its own separate chain of names and keys for these fields, so
                    // adding or changing a variable here does not affect the bookmark list it
                    // returns.
                    doc.SetVariable("CNAME", protection.OwnerTreeNodeModel.BasicConfigure.Val(101868));
                    doc.SetVariable("DIVISION", protection.OwnerTreeNodeModel.BasicConfigure.Val(2362));
                    doc.SetVariable("CNAME2", protection.OwnerTreeNodeModel.BasicConfigure.Val(103894));
                    doc.SetVariable("YEAR", protection.OwnerTreeNodeModel.BasicConfigure.Val(101898));
                    doc.SetVariable("MONTH", protection.OwnerTreeNodeModel.BasicConfigure.Val(101932));

                    // Assignment order does not matter here: each call sets one independent
                    // variable and reads nothing set earlier.
                    doc.SetVariable("V_NAME", protection.OwnerTreeNodeModel.BasicConfigure.Val(102046));
                    doc.SetVariable("V_ID", protection.OwnerTreeNodeModel.BasicConfigure.Val(102090));
                    doc.SetVariable("V_NUM", protection.OwnerTreeNodeModel.BasicConfigure.Val(103918));
                    doc.SetVariable("V_COST", protection.OwnerTreeNodeModel.BasicConfigure.Val(102128));
                    doc.SetVariable("B_NAME", protection.OwnerTreeNodeModel.BasicConfigure.Val(102150));
                    doc.SetVariable("B_ID", protection.OwnerTreeNodeModel.BasicConfigure.Val(102182));
                    doc.SetVariable("B_ADDR", protection.OwnerTreeNodeModel.BasicConfigure.Val(102228));
                    doc.SetVariable("B_PERMITNO", protection.OwnerTreeNodeModel.BasicConfigure.Val(102262));
                    doc.SetVariable("PERMITID", protection.OwnerTreeNodeModel.BasicConfigure.Val(102310));
                    doc.SetVariable("LEGAL", protection.OwnerTreeNodeModel.BasicConfigure.Val(102344));
                    doc.SetVariable("CONTACT", protection.OwnerTreeNodeModel.BasicConfigure.Val(102408));
                    doc.SetVariable("CONTACT_TEL", protection.OwnerTreeNodeModel.BasicConfigure.Val(102438));
                    doc.SetVariable("SAFETY_POS", protection.OwnerTreeNodeModel.BasicConfigure.Val(102472));
                    doc.SetVariable("SAFETY_TEL", protection.OwnerTreeNodeModel.BasicConfigure.Val(102502));
                    doc.SetVariable("QUALITY_POS", protection.OwnerTreeNodeModel.BasicConfigure.Val(102536));
                    doc.SetVariable("QUALITY_TEL", protection.OwnerTreeNodeModel.BasicConfigure.Val(102568));
                    doc.SetVariable("EXPLORE_POS", protection.OwnerTreeNodeModel.BasicConfigure.Val(102604));
                    doc.SetVariable("EXPLORE_TEL", protection.OwnerTreeNodeModel.BasicConfigure.Val(102644));
                    doc.SetVariable("PAY_POS", protection.OwnerTreeNodeModel.BasicConfigure.Val(102688));
                    doc.SetVariable("PAY_TEL", protection.OwnerTreeNodeModel.BasicConfigure.Val(102728));
                    doc.SetVariable("LICENSE_POS", protection.OwnerTreeNodeModel.BasicConfigure.Val(102772));
                    doc.SetVariable("LICENSE_TEL", protection.OwnerTreeNodeModel.BasicConfigure.Val(102812));
                    doc.SetVariable("RESEARCH_POS", protection.OwnerTreeNodeModel.BasicConfigure.Val(102856));
                    doc.SetVariable("RESEARCH_TEL", protection.OwnerTreeNodeModel.BasicConfigure.Val(102896));
                    doc.SetVariable("REAL_POS", protection.OwnerTreeNodeModel.BasicConfigure.Val(102940));
                    doc.SetVariable("REAL_TEL", protection.OwnerTreeNodeModel.BasicConfigure.Val(102982));
                    doc.SetVariable("SGDESIGN_POS", protection.OwnerTreeNodeModel.BasicConfigure.Val(103028));
                    doc.SetVariable("SGDESIGN_TEL", protection.OwnerTreeNodeModel.BasicConfigure.Val(103052));
                    doc.SetVariable("PROSPECT_POS", protection.OwnerTreeNodeModel.BasicConfigure.Val(103076));
                    doc.SetVariable("PROSPECT_TEL", protection.OwnerTreeNodeModel.BasicConfigure.Val(103102));
                    doc.SetVariable("SJREAL_POS", protection.OwnerTreeNodeModel.BasicConfigure.Val(103126));
                    doc.SetVariable("SJREAL_TEL", protection.OwnerTreeNodeModel.BasicConfigure.Val(103850));
                    //21维度
                    doc.SetVariable("SUBMIT_TIME", protection.OwnerTreeNodeModel.DataConfigure.Val(102344));
                    // From here values come from DataConfigure rather than BasicConfigure; the
                    // same numeric key can mean different fields in the two, e.g. 102344 feeds
                    // LEGAL above and SUBMIT_TIME just before this line.
                    doc.SetVariable("QUALITY_1", protection.OwnerTreeNodeModel.DataConfigure.Val(102704));
                    doc.SetVariable("QUALITY_1_MEASURE", protection.OwnerTreeNodeModel.DataConfigure.Val(102748));
                    doc.SetVariable("QUALITY_2", protection.OwnerTreeNodeModel.DataConfigure.Val(102786));
                    doc.SetVariable("QUALITY_2_MEASURE", protection.OwnerTreeNodeModel.DataConfigure.Val(102834));
                    doc.SetVariable("QUALITY_3", protection.OwnerTreeNodeModel.DataConfigure.Val(103602));
                    doc.SetVariable("QUALITY_3_MEASURE", protection.OwnerTreeNodeModel.DataConfigure.Val(103640));
                    doc.SetVariable("QUALITY_4", protection.OwnerTreeNodeModel.DataConfigure.Val(103670));
                    doc.SetVariable("QUALITY_4_MEASURE", protection.OwnerTreeNodeModel.DataConfigure.Val(103712));
                    doc.SetVariable("QUALITY_5", protection.OwnerTreeNodeModel.DataConfigure.Val(103754));
                    doc.SetVariable("QUALITY_5_MEASURE", protection.OwnerTreeNodeModel.DataConfigure.Val(103800));
                    doc.SetVariable("SAFETY_1", protection.OwnerTreeNodeModel.DataConfigure.Val(103872));
                    doc.SetVariable("SAFETY_1_MEASURE", protection.OwnerTreeNodeModel.DataConfigure.Val(102916));
                    doc.SetVariable("SAFETY_2", protection.OwnerTreeNodeModel.DataConfigure.Val(102874));
                    doc.SetVariable("SAFETY_2_MEASURE", protection.OwnerTreeNodeModel.DataConfigure.Val(103012));
                    doc.SetVariable("SAFETY_3", protection.OwnerTreeNodeModel.DataConfigure.Val(103200));
                    doc.SetVariable("SAFETY_3_MEASURE", protection.OwnerTreeNodeModel.DataConfigure.Val(103242));
                    doc.SetVariable("SAFETY_4", protection.OwnerTreeNodeModel.DataConfigure.Val(103286));
                    doc.SetVariable("SAFETY_4_MEASURE", protection.OwnerTreeNodeModel.DataConfigure.Val(103332));
                    doc.SetVariable("SAFETY_5", protection.OwnerTreeNodeModel.DataConfigure.Val(103378));
                    doc.SetVariable("SAFETY_5_MEASURE", protection.OwnerTreeNodeModel.DataConfigure.Val(103424));
                    doc.SetVariable("OTHER_1", protection.OwnerTreeNodeModel.DataConfigure.Val(103460));
                    doc.SetVariable("OTHER_1_MEASURE", protection.OwnerTreeNodeModel.DataConfigure.Val(103496));
                    doc.SetVariable("OTHER_2", protection.OwnerTreeNodeModel.DataConfigure.Val(103536));
                    doc.SetVariable("OTHER_2_MEASURE", protection.OwnerTreeNodeModel.DataConfigure.Val(103570));
                    #endregion

                    #region bdsm
                    // Builds one string: the item count, the separator "、", then each item's Name
                    // and Value joined directly and ended by "；".
                    string bdsm = string.Empty;
                    var x = protection.BDsms;
                    // With two items {Name "A", Value "1"} and {Name "B", Value "2"} the result is
                    // "2、A1；B2；"; an empty list gives just "0、".
                    bdsm += x.Count + "、";
                    foreach (var item in x)
                    {

                        // No separator is placed between Name and Value, so the template receives
                        // them run together.
                        bdsm += item.Name + item.Value + "；";
                    }
                    // The whole summary goes into the single variable "Bdsm" rather than one
                    // variable per item.
                    doc.SetVariable("Bdsm", bdsm);
                    #endregion
                }
                catch (Exception e)
                {
                    // Only the error is logged; the callback returns normally and the helper
                    // continues with whatever variables were set before the failure.
                    sys.Loger.ErrorFormat("Page_word>>>>>main", e);
                }

            });
        }

        /// <summary>
        /// Returns one ProjectNumberInfo per template bookmark whose trimmed name starts with a
        /// known prefix, carrying the bookmark name and its config value. Bookmarks that start a
        /// file item are handled by side effect instead and are not added to the result.
        /// </summary>
        public List<ProjectNumberInfo> ListMods()
        {
            // Uses the same page lookup as Page_word, so both methods read values from the same
            // configuration.
            PageProtection protection = PageCommonHelper.GetPageProtection("FormPath");
            // The comparison below is exact, so a file model type differing in case or lacking the
            // dot will not match.
            string filetype = ".docx";
            // Keeps every single-file config whose file model type is .docx; only the first is
            // used afterwards.
            List<SingleFileConfigInfo> fconfig = protection.SingleFileConfigInfo_s.Where(x => x.FileModel.Type == filetype).ToList();
            // The condition passed is the failure case, an empty result, and the message text is
            // looked up through sys.Const.
            PageCheckException.IsTrue(fconfig.IsNullOrEmpty(), sys.Const["不存在数据.docx！"]);
            // If several .docx configs exist, the first in list order decides which template is
            // read.
            string templatePath = fconfig.First().FileModel.TemplatePath;
            // Fails with its own message when the path does not point to an existing file, before
            // any bookmark reading is attempted.
            PageCheckException.IsTrue((System.IO.File.Exists(templatePath) == false), sys.Const["不存在word数据模板！"]);
            //读取word文件中的书签。
            List<NameValue> nvs = new DocumentMarkHelper().ListAllMarkName(templatePath);

            // Collects the bookmark-to-value pairs; it starts empty, so a template with no
            // matching bookmarks yields an empty list.
            List<ProjectNumberInfo> mods = new List<ProjectNumberInfo>();

            // These items are searched below by their BookMarkHelper.Start to find bookmarks that
            // open a file item.
            List<FileItemConfigInfo> mypage_FormConfigInfos = protection.FileItemConfigInfos;

            // Each bookmark goes through the prefix chain first; a match adds an entry and
            // continues to the next bookmark, so only unmatched names reach the file-item section
            // at the end of the loop.
            foreach (var item in nvs)
            {
                #region
                // "CNAME2" also starts with "CNAME", so it is excluded here to let the later
                // CNAME2 branch handle it; e.g. "CNAME2_a" fails this test and matches that
                // branch.
                if (item.Name.Trim().StartsWith("CNAME") && !item.Name.Trim().StartsWith("CNAME2"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(101868) });
                    continue;
                }
                // Matching uses StartsWith on the trimmed name, so suffixed bookmarks such as
                // "DIVISION_2" share the value of "DIVISION". The stored WordFieldName keeps the
                // original, untrimmed name.
                if (item.Name.Trim().StartsWith("DIVISION"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(2362) });
                    continue;
                }
                // Only reached by names starting with "CNAME2", because the first branch already
                // took every other "CNAME" name.
                if (item.Name.Trim().StartsWith("CNAME2"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(103894) });
                    continue;
                }
                // Several bookmarks with the same prefix each get their own entry, all carrying
                // the same value.
                if (item.Name.Trim().StartsWith("YEAR"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(101898) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("MONTH"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(101932) });
                    continue;
                }

                // Prefixes in this chain are checked in order and the first match wins, so a new
                // prefix that is itself the start of an existing one must exclude it explicitly,
                // as the CNAME and CONTACT branches do.
                if (item.Name.Trim().StartsWith("V_NAME"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102046) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("V_ID"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102090) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("V_NUM"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(103918) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("V_COST"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102128) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("B_NAME"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102150) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("B_ID"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102182) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("B_ADDR"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102228) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("B_PERMITNO"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102262) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("PERMITID"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102310) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("LEGAL"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102344) });
                    continue;
                }
                // "CONTACT_TEL" starts with "CONTACT", hence the exclusion; without it telephone
                // bookmarks would receive the contact value.
                if (item.Name.Trim().StartsWith("CONTACT") && !item.Name.Trim().StartsWith("CONTACT_TEL"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102408) });
                    continue;
                }
                // Only "CONTACT_TEL…" names get here, because the previous branch rejected them.
                if (item.Name.Trim().StartsWith("CONTACT_TEL"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102438) });
                    continue;
                }
                // "SAFETY_POS" is tested before the "SAFETY_1" to "SAFETY_5" branches; none of
                // these prefixes is the start of another, so their relative order does not change
                // results.
                if (item.Name.Trim().StartsWith("SAFETY_POS"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102472) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("SAFETY_TEL"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102502) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("QUALITY_POS"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102536) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("QUALITY_TEL"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102568) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("EXPLORE_POS"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102604) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("EXPLORE_TEL"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102644) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("PAY_POS"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102688) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("PAY_TEL"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102728) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("LICENSE_POS"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102772) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("LICENSE_TEL"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102812) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("RESEARCH_POS"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102856) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("RESEARCH_TEL"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102896) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("REAL_POS"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102940) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("REAL_TEL"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(102982) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("SGDESIGN_POS"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(103028) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("SGDESIGN_TEL"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(103052) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("PROSPECT_POS"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(103076) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("PROSPECT_TEL"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(103102) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("SJREAL_POS"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(103126) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("SJREAL_TEL"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.BasicConfigure.Val(103850) });
                    continue;
                }

                //21维度
                if (item.Name.Trim().StartsWith("SUBMIT_TIME"))
                {
                    // This and the following branches read DataConfigure; the keys here are
                    // ListMods' own and need not equal those Page_word uses for the same variable
                    // name.
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(102344) });
                    continue;
                }
                // Each numbered item excludes its own _MEASURE form, since "QUALITY_1_MEASURE"
                // starts with "QUALITY_1"; e.g. "QUALITY_1_MEASURE" skips this branch and matches
                // the next.
                if (item.Name.Trim().StartsWith("QUALITY_1") && !item.Name.Trim().StartsWith("QUALITY_1_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(102704) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("QUALITY_1_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(102748) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("QUALITY_2") && !item.Name.Trim().StartsWith("QUALITY_2_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(102786) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("QUALITY_2_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(102834) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("QUALITY_3") && !item.Name.Trim().StartsWith("QUALITY_3_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(102880) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("QUALITY_3_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(102922) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("QUALITY_4") && !item.Name.Trim().StartsWith("QUALITY_4_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(103006) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("QUALITY_4_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(103046) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("QUALITY_5") && !item.Name.Trim().StartsWith("QUALITY_5_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(103136) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("QUALITY_5_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(103184) });
                    continue;
                }
                // Same pairing as the QUALITY branches: the plain prefix excludes its _MEASURE
                // form, which is matched by the branch after it.
                if (item.Name.Trim().StartsWith("SAFETY_1") && !item.Name.Trim().StartsWith("SAFETY_1_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(103878) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("SAFETY_1_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(102916) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("SAFETY_2") && !item.Name.Trim().StartsWith("SAFETY_2_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(102960) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("SAFETY_2_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(103110) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("SAFETY_3") && !item.Name.Trim().StartsWith("SAFETY_3_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(103238) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("SAFETY_3_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(103272) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("SAFETY_4") && !item.Name.Trim().StartsWith("SAFETY_4_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(103320) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("SAFETY_4_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(103268) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("SAFETY_5") && !item.Name.Trim().StartsWith("SAFETY_5_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(103364) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("SAFETY_5_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(103410) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("OTHER_1") && !item.Name.Trim().StartsWith("OTHER_1_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(103450) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("OTHER_1_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(103484) });
                    continue;
                }
                // Last pair of the prefix chain; a bookmark matching none of the prefixes
                // continues to the file-item lookup below.
                if (item.Name.Trim().StartsWith("OTHER_2") && !item.Name.Trim().StartsWith("OTHER_2_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(103524) });
                    continue;
                }
                if (item.Name.Trim().StartsWith("OTHER_2_MEASURE"))
                {
                    mods.Add(new ProjectNumberInfo() { WordFieldName = item.Name, Value = protection.OwnerTreeNodeModel.DataConfigure.Val(103558) });
                    continue;
                }
                #endregion

                //循环单位工程   
                #region 分部分项
                //模板 开始-开始
                var fbfxstart = mypage_FormConfigInfos.FirstOrDefault(x => (item.Name == x.BookMarkHelper.Start));
                // The lookup compares the untrimmed bookmark name exactly with each item's
                // BookMarkHelper.Start, unlike the trimmed prefix tests above. The item found is
                // the list entry itself, so changes below stay in protection.FileItemConfigInfos.
                if (fbfxstart != null)
                {
                    DateTime date;
                    // Selects rows whose DataConfigureInfo.ProjectId equals Guid.Empty; the first
                    // of them supplies the parent id for the next query.
                    var vm_ForignCheck = dbase.Set<VM_ForignCheck>().Where(x => x.DataConfigureInfo.ProjectId == Guid.Empty);
                    // Keeps data rows that share that ProjectId, whose single-file config is a
                    // child of the first VM_ForignCheck row's config and has ItemType 4.
                    var fxfbdatamodel = dbase.Set<FormXfbDataModel>().Where(x => (x.DataConfigureInfo.ProjectId == Guid.Empty && x.SingleFileConfigInfo.ParentItemId == vm_ForignCheck.First().SingleFileConfigInfoId && x.SingleFileConfigInfo.ItemType == 4)).ToList();
                    // Attaches each row's FileItemConfigInfo by matching its FileItemConfigInfoId
                    // against the page's item list; a row with no match gets null.
                    fxfbdatamodel.ForEach(x => x.FileItemConfigInfo = mypage_FormConfigInfos.FirstOrDefault(y => y.Id == x.FileItemConfigInfoId));

                    // The start bookmark is marked as a date and its value cleared before the
                    // stored value is applied.
                    fbfxstart.ValueType = "DateTime";
                    // Clearing first means the previous value never survives into the bookmark
                    // update below.
                    fbfxstart.Value = "";
                    {
                        // Copies fields from the first data row into a new XfbDataModel; only its
                        // Value and FileItemConfigInfo are read afterwards.
                        XfbDataModel mymodel = new XfbDataModel();
                        mymodel.Id = fxfbdatamodel[0].Id;
                        mymodel.DataConfigureInfo = new DataConfigureInfo();
                        mymodel.DataConfigureInfo.ProjectId = fxfbdatamodel[0].DataConfigureInfo.ProjectId;
                        mymodel.FileItemConfigInfo = fxfbdatamodel[0].FileItemConfigInfo;
                        mymodel.SingleFileConfigInfo = new SingleFileConfigInfo();
                        mymodel.SingleFileConfigInfo.Name = fxfbdatamodel[0].SingleFileConfigInfo.Name;
                        mymodel.SingleFileConfigInfo.ParentItemId = fxfbdatamodel[0].SingleFileConfigInfo.ParentItemId;
                        mymodel.SingleFileConfigInfo.BookMarkHelper = fxfbdatamodel[0].SingleFileConfigInfo.BookMarkHelper;
                        mymodel.FileItemConfigInfoId = fxfbdatamodel[0].FileItemConfigInfoId;
                        mymodel.SingleFileConfigInfoId = fxfbdatamodel[0].SingleFileConfigInfoId;
                        mymodel.Required = fxfbdatamodel[0].Required;
                        mymodel.Tips = fxfbdatamodel[0].Tips;
                        mymodel.Name = fxfbdatamodel[0].Name;
                        mymodel.MeasureData = fxfbdatamodel[0].MeasureData;
                        mymodel.Value = fxfbdatamodel[0].Value;
                        mymodel.SortNumber = fxfbdatamodel[0].SortNumber;
                        // A value that parses as a date is rewritten with the item's
                        // ItemDateFormat, so the template shows the configured layout rather than
                        // the stored text.
                        if (DateTime.TryParse(mymodel.Value, out date))
                        {
                            fbfxstart.Value = date.ToString(mymodel.FileItemConfigInfo.ItemDateFormat);
                        }
                        else
                        {
                            // A value that does not parse is kept as stored; e.g. "N/A" fails
                            // TryParse and is written unchanged.
                            fbfxstart.Value = mymodel.Value;
                        }
                    }
                    // Pushes the updated item into its bookmark; the result affects the item's
                    // bookmark, not the mods list.
                    fbfxstart.BookMarkHelper.UpdateValue(fbfxstart, null);
                }
                #endregion
            }

            // The returned list holds only prefix-matched bookmarks, in the order the template's
            // bookmarks were read.
            return mods;
        }
    }
}
