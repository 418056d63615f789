/*
 * Edits contract documents through TX Text Control's ServerTextControl and builds the JSON request
 * strings sent for saving, importing and award data. The document methods work directly on files
 * or on a control passed in: clearing one page while keeping a bookmark, producing a comparison of
 * the contract document against a fresh chapter export, and writing project values back into
 * contract fields. The request builders read the structure JSON and bidder XML from the project's
 * base directory and pack the parts into a GtPostData, which ProtoBufHelper serializes. That
 * result goes into the Data member of an anonymous envelope, which JsonHelper serializes.
 * GetGtSaveInfo and GetGtSaveInfoOld need the structure JSON to exist already and throw otherwise.
 * Every method is static, and no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TXTextControl;
using FileVerification.Common;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.Model;
using System.Runtime.InteropServices;


namespace FileVerification.Business.TorreTec
{
    /// <summary>
    /// 工投数据处理类
    /// </summary>
    public partial class TorreTecManager
    {
        /// <summary>
        /// 删除当前页面
        /// </summary>
        /// <param name="pageIndex"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemovePage(ServerTextControl formattedText, int pageIndex)
        {
            //如果页面里面有书签，一定不能删除书签
            //删除书签里面内容，保留书签

            //先获取页面原始内容，世界储存的内容保护和html可能有出入
            var pages = formattedText.GetPages();
            // The same index is used again after the deletions to re-read the page, so the
            // caller's pageIndex must suit the collection GetPages returns.
            var page=pages[pageIndex];


            #region 先判断当前页是否有书签或者域名
            int pageStart = page.Start;
            // The range is half-open: an object belongs to the page when its Start is at least
            // pageStart and below pageEnd.
            int pageEnd = page.Start + page.Length;

           
           

            List<DocumentTarget> targets = new List<DocumentTarget>();

            // Every target starting on the page is marked deletable, whether or not it has a name,
            // so the removal loop further down can take it out.
            foreach (DocumentTarget target in formattedText.DocumentTargets)
            {
                if (target.Start >= pageStart && target.Start < pageEnd)
                {
                    //如果页面里有书签，那么还要加上按页划分 
                    target.Deleteable = true;
                    targets.Add(target);
                }
            }

            //如果本页包含两个blockname
            if (targets.Count(i => !string.IsNullOrEmpty(i.Name)) > 1)
            {
                //包含两个blockname，保留第一个blockname

                //定位到第一个的blockname

                int firstIndex = targets.FindLastIndex(t => !string.IsNullOrEmpty(t.Name));

                // Several named targets on one page: the last named one in the list is found, and
                // the range is cut to end just before it. For example, with named targets at Start
                // 120 and 300 on a page of 100 to 400, pageEnd becomes 299. The fields, tables and
                // text after it then stay.
                pageEnd = targets[firstIndex].Start - 1;
                //保留firstindex之前的，
                int end = targets.Count - 1;
                // Walking backwards keeps the lower indexes valid while removing, so the kept
                // named target and everything after it in the list stay in the document.
                for (int i = end; i >= firstIndex; i--)
                {
                    targets.RemoveAt(i);
                }

            }

            #endregion 先判断当前页是否有书签或者域名


            List<TextField> textFields = new List<TextField>();

            foreach (TextField textField in formattedText.TextFields)
            {
                // This and the next two filters use pageEnd after any narrowing above, so fields
                // past the kept named target are not touched.
                if (textField.Start >= pageStart && textField.Start < pageEnd)
                {
                    textField.Deleteable = true;

                    textFields.Add(textField);
                }
            }

            List<ApplicationField> applicationFields = new List<ApplicationField>();

            foreach (ApplicationField applicationField in formattedText.ApplicationFields)
            {
                if (applicationField.Start >= pageStart && applicationField.Start < pageEnd)
                {
                    applicationField.Deleteable = true;

                    applicationFields.Add(applicationField);
                }
            }

            List<Table> tables = new List<Table>();

            // A table is placed on a page by the start of its first cell, so a table that only
            // ends on this page is not collected.
            foreach (Table table in formattedText.Tables)
            {
                //用第一个表格来判断是否在上
                if (table.Cells.Count > 0)
                {
                    // Cell coordinates here are row 1, column 1.
                    int tableStart = table.Cells.GetItem(1,1).Start;

                    if (tableStart >= pageStart && tableStart < pageEnd)
                    {
                        tables.Add(table);
                    }
                }
            }

            foreach (Table table in tables)
            {
                if (table.Cells.Count > 0)
                {
                    int tableStart = table.Cells.GetItem(1, 1).Start;

                    // Tables.Remove() with no argument acts on the table at the input position, so
                    // the caret is first moved into the table's first cell.
                    formattedText.InputPosition = new InputPosition(tableStart);

                    formattedText.Tables.Remove();
                }
            }

            // Tables go first, then text fields, application fields and targets. Every object
            // removed here was flagged Deleteable earlier.
            foreach (TextField textField in textFields)
            {
                formattedText.TextFields.Remove(textField);
            }

            foreach (ApplicationField applicationField in applicationFields)
            {
                formattedText.ApplicationFields.Remove(applicationField);
            }

            foreach (DocumentTarget documentTarget in targets)
            {
                formattedText.DocumentTargets.Remove(documentTarget);
            }


            #region 确定保护内容
            //重新获取一次。重新确保
            pages = formattedText.GetPages();
            // Removing tables and fields moves text, so the page bounds are read again before the
            // page text is cleared.
            page = pages[pageIndex];
            pageStart = page.Start;

            // The search runs over the whole document, not just this page, so bookmarkName is the
            // first named target still present after the removals.
            var bookmarks = formattedText.DocumentTargets.OfType<DocumentTarget>().Where(i => !string.IsNullOrEmpty(i.Name)).Select(i => i.Name);

            var bookmarkName = bookmarks.FirstOrDefault();
            #endregion 确定保护内容

            //选择当前页所有内容

            //确保当前页，每个段落格式都相同
            formattedText.Selection = new Selection(pageStart-1, page.Length);
            formattedText.Selection.Text = "";//如果一开始就采用选择空白内容，会导致当前页出现会有部分内容直接由只读变为可编辑的问题。


            //再恢复书签
            if (!string.IsNullOrEmpty(bookmarkName))
            {
                // Clearing the page text can take the bookmark with it. If so, a new target with
                // the same name is added so later lookups by that name still succeed.
                bool has = formattedText.DocumentTargets.OfType<DocumentTarget>().Any(i => i.Name == bookmarkName);

                if (!has)
                {
                    //如果没有书签，插入一个书签
                    var target = new DocumentTarget(bookmarkName);
                    formattedText.DocumentTargets.Add(target);
                }
            }

            //重新将正确的格式插入
            formattedText.Selection = new Selection(pageStart, 0);
            // Typing at the start of the cleared page then uses this font, size and colour, not
            // whatever formatting was left there.
            formattedText.Selection.FontName =ColHandlerCommon.COL_HANDLER_COLUMN_NAME61953;
            formattedText.Selection.FontSize = 210;
            formattedText.Selection.ForeColor = System.Drawing.SystemColors.WindowText;

        }

        /// <summary>
        /// Produces an HTML comparison of the bidder's contract document against a fresh export of
        /// the contract chapter and returns the path of the result file in the temp folder. Before
        /// the comparison, links and headers/footers are removed from the loaded copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CompareHt(BidderFileInfo prjFile)
        {
            // The base directory and file name are joined as plain strings, so BaseDir is expected
            // to end with a separator.
            var myWord = prjFile.BaseDir + TemplateFileNameMapping.BidderHtDoc;

            var tempTmp = Path.GetTempPath() + Guid.NewGuid().ToString() + ".html";


            #region 去掉超链接，去掉标题

            //去掉超链接
            using (var tx = new ServerTextControl())
            {
                tx.Create();

                // The Word file is opened only to load it. The stream is disposed before the text
                // is edited, and the edits are saved to a separate temp file, not back to the
                // source.
                using (var fs = new FileStream(myWord, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(fs, StreamType.WordprocessingML);
                    fs.Close();
                }

                //先去掉超链接，并且还原之前格式的文本
                var links = tx.DocumentLinks.Cast<DocumentLink>().ToArray();
                // The links are copied to an array first, because removing a link while looping
                // over the live collection would change it.
                foreach (var link in links)
                {
                    int linkStart = link.Start;
                    string text = link.Text;

                    // The font, size and bold state of the link's first character are captured so
                    // the plain text put back in its place looks the same.
                    tx.Select(link.Start,1);

                    string fontName = tx.Selection.FontName;
                    int fontSize = tx.Selection.FontSize;
                    bool bold = tx.Selection.Bold;

                    tx.DocumentLinks.Remove(link);
                   
                    // The link's Start is shifted back by one for the input position, the same
                    // shift RemovePage applies to a Selection.
                    tx.InputPosition = new InputPosition(linkStart - 1);

                    tx.Selection.Text = text;

                    tx.Selection.FontName = fontName;
                    tx.Selection.FontSize = fontSize;
                    tx.Selection.Bold = bold;
                    // Collapsing the selection means the next link's edits do not extend the
                    // formatting just applied.
                    tx.Selection.Length = 0;
                }

                //去掉页眉
                tx.HeadersAndFooters.Remove(HeaderFooterType.All);

                // Hypertext links are a separate collection from DocumentLinks and are cleared in
                // a second pass.
                var links2 = tx.HypertextLinks.Cast<HypertextLink>().ToArray();
                foreach (var link in links2)
                {
                    tx.HypertextLinks.Remove(link,true);
                }


                // The cleaned copy is written in the control's internal Unicode format under the
                // temp .html name, and this path is the first input to DocCompare.
                tx.Save(tempTmp, StreamType.InternalUnicodeFormat);
            }
            #endregion 去掉超链接，去掉标题




            // ExportHtChapter is given a .xml path. The comparison then reads the same name with
            // an .html extension.
            var str = Path.GetTempPath() + Guid.NewGuid().ToString() + ".xml";
            //在导出word
            ExportHtChapter(prjFile, str, true, false, false);

            str = Path.ChangeExtension(str, ".html");

            var tmp = Path.GetTempPath() + Guid.NewGuid().ToString() + ".html";

            // The comparison flag is true for every template type except ModelChapter. The result
            // is written to tmp.
            WordHelper.DocCompare(tempTmp, str, tmp,
                prjFile.TemplateFileType != TemplateFileType.ModelChapter, "HT", false);



            // The temp files made along the way are left in place, and the caller receives only
            // the comparison path.
            return tmp;
        }


        /// <summary>
        /// Builds the save request envelope. The structure JSON is turned into a nested payload
        /// that embeds the contract document and the in-use attachments as Base64. That payload and
        /// the bidder XML are then packed with protobuf.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetGtSaveInfo(BidderFileInfo prjFile, bool isFinalVersion, string type = "0", string pdfContentPath = "")
        {
            var htJigouPath = prjFile.BaseDir + "/" + TemplateFileNameMapping.JgJsonPath;

            // The structure JSON is written when the document data is saved, so calling this
            // before any save throws with the message shown.
            if (!File.Exists(htJigouPath))
            {
                throw new Exception("暂无数据请先保存文档数据！");
            }



            var zbDataHtmlJson = File.ReadAllText(htJigouPath);
            var zbDataHtmlObj = JObject.Parse(zbDataHtmlJson);



            #region 组装zbPostInfo结对api数据
            var zbPostInfoObj = BuildHtPayload(prjFile, zbDataHtmlObj);
            #endregion 组装zbPostInfo结对api数据



            #region 组装HtPostInfo api
            // JgJsonData holds a JSON object serialized as a string, so it is parsed, changed and
            // written back as a string.
            var htPostInfoObj =JObject.Parse(zbPostInfoObj[JsonKeys.JgJsonData].ToString());

            // Every insertion is relative to the first property, so the object must have at least
            // one property, or First is null.
            var fff = htPostInfoObj.First;
            fff.AddBeforeSelf(
                new JProperty(JsonKeys.Jbxx, ""));



            // An empty pdfContentPath falls back to the Word contract document in the base
            // directory.
            if (string.IsNullOrEmpty(pdfContentPath))
            {
                pdfContentPath = Path.Combine(prjFile.BaseDir, TemplateFileNameMapping.BidderHtDoc);
            }

            var bower64 = new List<string>();
            // Only attachments with IsInUse equal to 1 are read, each from AttachmentDir joined
            // with its relative path.
            foreach (var att in prjFile.AttachmentFileInfoList.Where(i => i.IsInUse == 1))
            {
                bower64.Add(Convert.ToBase64String(File.ReadAllBytes(Path.Combine(prjFile.AttachmentDir, att.RelativePath))));
            }

            // AddAfterSelf always inserts directly after fff, so later calls come first. If fff is
            // property A, the result is Jbxx, A, Attachs, HtDoc, IsFinalVersion, then the
            // remaining properties.
            fff.AddAfterSelf(
                new JProperty(JsonKeys.IsFinalVersion, isFinalVersion.ToString()));


            fff.AddAfterSelf(
                new JProperty(JsonKeys.HtDoc, Convert.ToBase64String(File.ReadAllBytes(pdfContentPath))));

            fff.AddAfterSelf(
               new JProperty(JsonKeys.Attachs, new JArray(bower64)));



            // The changed object replaces the original string value in compact form.
            zbPostInfoObj[JsonKeys.JgJsonData] = htPostInfoObj.ToString(Formatting.None);

            #endregion 组装HtPostInfo api


            #region 组装HtPostInfo结对数据
            var htPostInfo = string.Empty;
            // HtPostInfo stays an empty string unless HasImportHt reports imported contract data.
            if (HasImportHt(prjFile))
            {
                htPostInfo = FormatHelper.ToBase64(BuildPayload(prjFile, zbDataHtmlObj, true).ToString(Formatting.None));
            }
            #endregion 组装HtPostInfo结对数据



            var xmmc = prjFile.ProjectName;
            // The bidDocNumber attribute of the project config is used, and when it is empty the
            // code attribute is used.
            var bddh = XmlHelper.GetXmlAttributeValue(prjFile.XElementConfig, "bidDocNumber");
            if (string.IsNullOrEmpty(bddh))
            {
                bddh = XmlHelper.GetXmlAttributeValue(prjFile.XElementConfig, "code");
            }

            // This indexer has no null check, so the structure JSON must contain the template type
            // key.
            var templateType = zbDataHtmlObj[JsonKeys.JosnTemplateType].ToString();

            // The raw bytes of the bidder XML file are Base64-encoded as they are. The code
            // attribute of its root element gives Bjbh.
            var zbInfoJson = File.ReadAllBytes(prjFile.BaseDir + "/" + TemplateFileNameMapping.BidderInfoXml);
            var bjbh = XmlHelper.GetXmlAttributeValue(XElement.Load(prjFile.BaseDir + "/" + TemplateFileNameMapping.BidderInfoXml), "code");



            GtPostData data = new GtPostData
            {
                ZbPostInfo = FormatHelper.ToBase64(zbPostInfoObj.ToString(Formatting.None)),
                HtPostInfo = htPostInfo,
                ZbInfo = FormatHelper.ToBase64(zbInfoJson)

            };

            // The serialized protobuf string becomes the Data member of the envelope below.
            var dataSend = ProtoBufHelper.SerializeToString(data, true);

            // Format carries the caller's type argument, defaulting to "0". User is empty when no
            // user is signed in.
            var obj = new
            {
                Xmmc = xmmc,
                Bddh = bddh,
                TemplateType = templateType,
                BidderId = prjFile.ProjectCode,
                Bjbh = bjbh,
                Data = dataSend,
                Format = type,
                User = BaseEnv.CurrentUser?.UserName ?? ""
            };

            return JsonHelper.Serialize(obj);
        }


        /// <summary>
        /// 获取工投文件保存信息json
        /// </summary>
        /// <param name="prjFile"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetGtSaveInfoOld(BidderFileInfo prjFile)
        {
            // Follows the same steps as GetGtSaveInfo, with three differences: IsFinalVersion is
            // always an empty string, the Word contract document is always embedded, and the
            // envelope has no User member.
            var htJigouPath = prjFile.BaseDir + "/" + TemplateFileNameMapping.JgJsonPath;

            if (!File.Exists(htJigouPath))
            {
                throw new Exception("暂无数据请先保存文档数据！");
            }



            var zbDataHtmlJson = File.ReadAllText(htJigouPath);
            var zbDataHtmlObj = JObject.Parse(zbDataHtmlJson);



            #region 组装zbPostInfo结对api数据
            var zbPostInfoObj = BuildHtPayload(prjFile, zbDataHtmlObj);
            #endregion 组装zbPostInfo结对api数据



            #region 组装HtPostInfo api
            var htPostInfoObj = JObject.Parse(zbPostInfoObj[JsonKeys.JgJsonData].ToString());
            var fff = htPostInfoObj.First;
            fff.AddBeforeSelf(
                new JProperty(JsonKeys.Jbxx, ""));

            var mainPath = Path.Combine(prjFile.BaseDir, TemplateFileNameMapping.BidderHtDoc);

            var bower64 = new List<string>();
            foreach (var att in prjFile.AttachmentFileInfoList.Where(i => i.IsInUse == 1))
            {
                bower64.Add(Convert.ToBase64String(File.ReadAllBytes(Path.Combine(prjFile.AttachmentDir, att.RelativePath))));
            }

            // Because of the AddAfterSelf order, the properties again end up as Jbxx, first
            // property, Attachs, HtDoc, IsFinalVersion.
            fff.AddAfterSelf(
                new JProperty(JsonKeys.IsFinalVersion, ""));


            fff.AddAfterSelf(
                new JProperty(JsonKeys.HtDoc, Convert.ToBase64String(File.ReadAllBytes(mainPath))));

            fff.AddAfterSelf(
               new JProperty(JsonKeys.Attachs, new JArray(bower64)));



            zbPostInfoObj[JsonKeys.JgJsonData] = htPostInfoObj.ToString(Formatting.None);

            #endregion 组装HtPostInfo api


            #region 组装HtPostInfo结对数据
            //工投其实不存在投标文件的内容结对功能，但是为了方便表达(保持与保存接口一致），所以这里组装相同的数据
            var htPostInfo = string.Empty;
            if (HasImportHt(prjFile))
            {
                htPostInfo = FormatHelper.ToBase64(BuildPayload(prjFile, zbDataHtmlObj, true).ToString(Formatting.None));
            }
            #endregion 组装HtPostInfo结对数据



            var xmmc = prjFile.ProjectName;
            var bddh = XmlHelper.GetXmlAttributeValue(prjFile.XElementConfig, "bidDocNumber");
            if (string.IsNullOrEmpty(bddh))
            {
                bddh = XmlHelper.GetXmlAttributeValue(prjFile.XElementConfig, "code");
            }

            var templateType = zbDataHtmlObj[JsonKeys.JosnTemplateType].ToString();

            var zbInfoJson = File.ReadAllBytes(prjFile.BaseDir + "/" + TemplateFileNameMapping.BidderInfoXml);
            var bjbh = XmlHelper.GetXmlAttributeValue(XElement.Load(prjFile.BaseDir + "/" + TemplateFileNameMapping.BidderInfoXml), "code");

           

            GtPostData data = new GtPostData
            {
                ZbPostInfo = FormatHelper.ToBase64(zbPostInfoObj.ToString(Formatting.None)),
                HtPostInfo = htPostInfo,
                ZbInfo = FormatHelper.ToBase64(zbInfoJson)

            };

            var dataSend = ProtoBufHelper.SerializeToString(data, true);

            // Format is fixed at "0" here.
            var obj = new
            {
                Xmmc = xmmc,
                Bddh = bddh,
                TemplateType = templateType,
                BidderId = prjFile.ProjectCode,
                Bjbh = bjbh,
                Data = dataSend,
                Format = "0"
            };

            return JsonHelper.Serialize(obj);
        }

        /// <summary>
        /// 获取工投文件导入投标文件信息json
        /// </summary>
        /// <param name="prjFile"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetGtChbImportInfo(BidderFileInfo prjFile)
        {
           
            // Builds the checklist import envelope with Format "8". Only ZbPostInfo is filled in
            // the protobuf data. When no structure JSON exists, an empty string is returned, not
            // an exception.
            var htJigouPath = prjFile.BaseDir + "/" + TemplateFileNameMapping.JgJsonPath;

            if (File.Exists(htJigouPath))
            {
                var str = File.ReadAllText(htJigouPath);

                //组装数据
                var ht = JObject.Parse(str);
                var posData = BuildHtPayload(prjFile, ht);


                var xmmc = prjFile.ProjectName;
                var bddh = XmlHelper.GetXmlAttributeValue(prjFile.XElementConfig, "bidDocNumber");
                if (string.IsNullOrEmpty(bddh))
                {
                    bddh = XmlHelper.GetXmlAttributeValue(prjFile.XElementConfig, "code");
                }
                // Unlike the save builders, a missing template type key gives null here instead of
                // throwing.
                var templateType = ht[JsonKeys.JosnTemplateType]?.ToString();

                if (string.IsNullOrEmpty(xmmc))
                {
                    // The project name from the structure JSON is used only when the project has
                    // none.
                    xmmc = ht[JsonKeys.Xmmc]?.ToString();
                }

                // The current local time, formatted to the second, is sent in the Bjbh member of
                // this envelope.
                var time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");


                GtPostData data = new GtPostData
                {
                    ZbPostInfo = FormatHelper.ToBase64(posData.ToString(Formatting.None))

                };

                var dataSend = ProtoBufHelper.SerializeToString(data, true);

                var obj = new
                {
                    Xmmc = xmmc,
                    Bddh = bddh,
                    TemplateType = templateType,
                    BidderId = prjFile.ProjectCode,
                    Bjbh = time,
                    Data = dataSend,
                    Format = "8"
                };

                return JsonHelper.Serialize(obj);
            }

            return "";


        }

        /// <summary>
        /// 获取工投招标文件保存api信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetGtZbxxJson(ZbjgggInfo zbjgggInfo,
           string zbPostInfo, 
          
            bool isInGtNetwork, bool isDzb, string generateTime = null)
        {
            // ZbPostInfo is passed through exactly as the caller gives it. Only the award info
            // object is serialized here.
            GtPostData data = new GtPostData
            {
                ZbInfo = JsonHelper.Serialize(zbjgggInfo),
                ZbPostInfo = zbPostInfo
              
            };

            var dataSend = ProtoBufHelper.SerializeToString(data, true);

            // Passing generateTime lets the same ImportTime be used for this record and for the
            // one built by GetFilePostInfo.
            var time = generateTime ?? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // Bjbh joins the two codes with no separator. IsDw is the negation of isInGtNetwork.
            var obj = new
            {
                Xmmc = zbjgggInfo.Xmmc,
                Bjbh = zbjgggInfo.Bjbh + zbjgggInfo.Bdh,
                ImportTime = time,
                TemplateType = zbjgggInfo.TemplateType,
                Format = "9",
                Data = dataSend,
                User = BaseEnv.CurrentUser?.UserName ?? "",
                IsDw = !isInGtNetwork,
                IsDzb=isDzb
            };

            return JsonHelper.Serialize(obj);
        }




            /// <summary>
        /// File-archive record sent with the award files (BaseInfoCheck.CheckFileData); generateTime is the
        /// ImportTime of the result record it belongs to (GetGtZbxxJson).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFilePostInfo(ZbjgggInfo zbjgggInfo, bool isInGtNetwork, bool isDzb, string generateTime)
        {
            // The members match GetGtZbxxJson's envelope, but there is no Data member and
            // ImportTime must be supplied.
            var obj = new
            {
                Xmmc = zbjgggInfo.Xmmc,
                Bjbh = zbjgggInfo.Bjbh + zbjgggInfo.Bdh,
                ImportTime = generateTime,
                TemplateType = zbjgggInfo.TemplateType,
                Format = "9",
                User = BaseEnv.CurrentUser?.UserName ?? "",
                IsDw = !isInGtNetwork,
                IsDzb = isDzb
            };

            return JsonHelper.Serialize(obj);
        }

        /// <summary>
        /// Package (section) number of the imported checklist: the biddingSectionNo value the award data
        /// put into the project (ApplyGtZbInfo).
        /// </summary>
        public static string GetGtChbPackageId(BidderFileInfo prjFile)
        {
            // The first project info entry named biddingSectionNo is used. A missing entry or a
            // null value gives an empty string.
            return prjFile.ProjectInfoList.FirstOrDefault(p => p.Name == nameof(GtZbInfo.biddingSectionNo))?.Value ?? "";
        }

        /// <summary>
        /// Writes the current values of the given contract fields into the fields of the contract chapter
        /// documents, leaving everything else in them as it is.
        /// </summary>
        public static void ReloadContractFieldValue(BidderFileInfo prjFile, List<ValidateInfo> fields)
        {
            // The first chapter flagged IsHtChapter is the root. Nothing is done when there is
            // none, or when no fields are given.
            var htChapter = prjFile.WordTemplateConfigList.FirstOrDefault(x => x.IsHtChapter == true);
            if (htChapter == null || fields == null || fields.Count == 0)
                return;
            // Only the chapter and its direct children are included, not deeper descendants. Paths
            // that do not exist are skipped, and duplicate paths are loaded once.
            var docs = prjFile.WordTemplateConfigList.Where(x => x == htChapter || x.ParentIdx == htChapter.Idx)
                .Select(x => Path.Combine(prjFile.BaseDir, x.DocumentUrl ?? "")).Where(File.Exists).Distinct().ToList();
            foreach (var doc in docs)
            {
                using (ServerTextControl sc = new ServerTextControl())
                {
                    sc.Create();
                    sc.Load(doc, StreamType.WordprocessingML);
                    foreach (ApplicationField field in sc.ApplicationFields.Cast<ApplicationField>().ToList())
                    {
                        // The field's word name is read from its second parameter, so fields with
                        // fewer than two parameters are left alone.
                        if (field.Parameters == null || field.Parameters.Length < 2)
                            continue;
                        // A field name matches either exactly or with a trailing "#". For example,
                        // a ValidateInfo named Amount matches parameter Amount or Amount#. The
                        // value is then looked up in the project info by Id.
                        var v = fields.FirstOrDefault(x => x.WordFieldName == field.Parameters[1] || x.WordFieldName + "#" == field.Parameters[1]);
                        var prj = v == null ? null : prjFile.ProjectInfoList.FirstOrDefault(p => p.Id == v.Id);
                        if (prj != null)
                            field.Text = prj.Value ?? "";
                    }
                    // Each document is saved back to its own path even when no field in it was
                    // changed.
                    sc.Save(doc, StreamType.WordprocessingML);
                }
            }
        }
    }
}
