/*
 * Rewrites a bidder's document file in place through TX Text Control's ServerTextControl. Each
 * UpdateBidTx method loads the file at BaseDir + BidFileName.XML in the control's internal Unicode
 * format, swaps fixed phrases, field texts or bookmark names, and saves back to the same path, so
 * later calls see earlier edits. The Output methods load the same file but do their work in a
 * DocumentLoaded handler held on a separate state object. Two of them first parse the file as XML,
 * clear one node's content and set a flag from project info, and skip loading when that node is
 * absent.
 */
using Autofac;
using Newtonsoft.Json;
using FileVerification.Business.Interface;
using FileVerification.Common.Entities;
using FileVerification.IDataService;
using FileVerification.Model;
using TXTextControl;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Linq;
using System.Collections.Concurrent;

namespace FileVerification.Business.TxFileUpdate.RalvaDex
{
    public partial class TxFileUpdate_RalvaDex
    {
        /// <summary>
        /// 1.37 法人代表身份证、法定代表人授权委托书、投标保函和投标担保企银卡签章区域 法定代表人或授权委托人签字盖章
        /// </summary>
        /// <param name="prjFileInfo">投标文件信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_37(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                // Create must run before Load, because the server control has no document to load
                // into until then.
                tx.Create();
                // The using block closes the stream before Save rewrites the same path, so the
                // file is no longer held open when it is written.
                using (FileStream stream = new FileStream(prjFileInfo.BaseDir + BidFileName.XML, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(stream, StreamType.InternalUnicodeFormat);
                    stream.Close();
                }

                #region 1.37 法人代表身份证1
                var find1 = "身份证复印件";
                // Find returns the character index of the match or -1 when the phrase is absent.
                int pos = tx.Find(find1);
                string replaceText1 = "电子版的法人代表身份证/授权委托人身份证复印件";
                int len_1 = find1.Length;
                tx.Select(pos, len_1);
                tx.Selection.Text = replaceText1;
                #endregion
                #region 1.37 法人代表身份证2
                //重置文档查询起始位置
                tx.InputPosition = new InputPosition(pos != -1 ? pos + replaceText1.Length : 0);
                var find2 = "身份证复印件";
                pos = tx.Find(find2);
                var findEnd = "[结束文本]";
                int posEnd = tx.Find(findEnd);
                string replaceText2 = "电子版的法定代表人授权委托书/投标担保保函/投标保函";
                // All three must hold: both texts exist and the end marker starts more than 10
                // characters after the second occurrence; otherwise this region is left unchanged.
                if (pos != -1 && posEnd != -1 && posEnd > pos + 10)
                {
                    // The selection runs from the second occurrence through the end of the marker,
                    // so the marker is removed too. Example: pos 100 and posEnd 150 with the
                    // 6-character marker select 56 characters, indices 100 to 155.
                    tx.Select(pos, posEnd + findEnd.Length - pos);
                    tx.Selection.Text = replaceText2;
                }
                // Saving inside the using block writes both regions before the control is
                // disposed.
                tx.Save(prjFileInfo.BaseDir + BidFileName.XML, StreamType.InternalUnicodeFormat);
                #endregion
            }
        }

        /// <summary>
        /// 1.38 银行担保证明、投标保函和投标担保企银卡签章区域 银行盖章
        /// </summary>
        /// <param name="prjFileInfo">投标文件信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_38(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl tx = new ServerTextControl())
            {
                tx.Create();

                using (FileStream stream = new FileStream(prjFileInfo.BaseDir + BidFileName.XML, FileMode.Open, FileAccess.ReadWrite))
                {
                    tx.Load(stream, StreamType.InternalUnicodeFormat);
                    stream.Close();
                }

                #region 1.38 银行担保证明
                var find1 = "担保银行行长印章图片";
                int pos = tx.Find(find1);
                string replaceText1 = "电子版的担保银行担保证明";
                int len = find1.Length;
                tx.Select(pos, len);
                tx.Selection.Text = replaceText1;
                // The field match is on exact text, so a field whose text differs at all keeps its
                // old text.
                var placeholderList1 = tx.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => x.Text == $"{find1}");
                if (placeholderList1 != null)
                {
                    placeholderList1.Text = $"{replaceText1}";
                }
                #endregion

                #region 1.38 投标保函
                //重置文档查询起始位置
                tx.InputPosition = new InputPosition(0);
                var find2 = "银行行长印章图片";
                pos = tx.Find(find2);
                string replaceText2 = "电子版的投标担保保函/投标保函";
                len = find2.Length;
                tx.Select(pos, len);
                tx.Selection.Text = replaceText2;
                tx.Save(prjFileInfo.BaseDir + BidFileName.XML, StreamType.InternalUnicodeFormat);
                #endregion
            }
        }
       
        /// <summary>
        /// 1.42 章区域检测 财务章（指盖有开户行财务章的银行开户证明）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_42_2_57(BidderFileInfo prjFileInfo)
        {

            using (ServerTextControl textControl = new ServerTextControl())
            {
                #region 1.42 章区域检测 财务章（指盖有开户行财务章的银行开户证明）
                textControl.Create();

                using (FileStream fs = new FileStream(prjFileInfo.BaseDir + BidFileName.XML, FileMode.Open, FileAccess.ReadWrite))
                {
                    textControl.Load(fs, StreamType.InternalUnicodeFormat);
                    fs.Close();

                }

                var find1 = "银行开户证明盖有开户行银行财务章";
                var find2 = "投标人情况表";
                var pos = textControl.Find(find1);
                var pos1 = textControl.Find(find2);

                // The block is replaced only when both the start phrase and the heading are found.
                if (pos != -1 && pos1 != -1)
                {
                    var len1 = find2.Length;
                    // The selection spans from the start phrase through the end of the heading.
                    // Example: pos 200 and pos1 260 with the 6-character heading select 66
                    // characters.
                    textControl.Select(pos, pos1 - pos + len1);
                    // The new text opens with the start phrase itself, so a later Find on it still
                    // succeeds. The heading inside the selection is not written back.
                    textControl.Selection.Text = find1 + Environment.NewLine
                        + "财务章（指盖有开户行财务章的银行开户证明）" + Environment.NewLine
                        + "投标人必须携带单位公章或与单位公章具有同等效力的印章（法人章或法定代表人名章）及财务专用章，以便现场抽选到招标文件要求时使用" + Environment.NewLine
                        + "[说明文本一]" + Environment.NewLine
                        + "[说明文本二]";
                }

               
                // Only the first field whose text equals the long wording is renamed. With no
                // exact match, nothing changes.
                var placeholderList1 = textControl.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => x.Text == "银行财务章、投标人投标所用的单位公章或者与单位公章具有同等效力的印章（法人章或法定代表人名章）及财务专用章");
                if (placeholderList1 != null)
                {
                    placeholderList1.Text = "银行财务章、投标所用单位公章或与单位公章具有同等效力的印章";
                }
                // Bookmark targets are matched by TargetName, not by visible text, so this rename
                // is independent of the field rename above.
                var targetDocumentTargets = textControl.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == "投标人投标所用的单位公章或者与单位公章具有同等效力的印章（法人章或法定代表人名章）及财务专用章");
                if (targetDocumentTargets != null)
                {
                    targetDocumentTargets.TargetName = "投标所用单位公章或与单位公章具有同等效力的印章";
                }
                #endregion

                #region 2.57 备注区域检测 银行保函

                // The remark must match exactly, including punctuation, for the replacement to
                // apply.
                var findRemark = "备注：对书面投标文件电子化生成部分，生成时以经过办理数字证书的法定代表人或其授权委托的代理人（限办理了法定代表人授权委托书）数字签名为准；以TXT码文件电子版作为书面投标文件时，以办理了投标单位数字证书的法定代表人或其授权委托代理人（限办理了法定代表人授权委托代理人）的数字签名为准，未经办理数字证书的法定代表人或其授权委托代理人签字无效；";
                pos = textControl.Find(findRemark);
                if (pos > -1)
                {
                    var len1 = findRemark.Length;
                    textControl.Select(pos, len1);
                    textControl.Selection.Text = "备注：除开标一览表、承诺函外，所有涉及书面投票文件电子化生成部的内容，生成时以经过办理数字证书的法定代表人或其授权委托的代理人数字签名为准";
                }
                #endregion
                // One save stores both the seal-area and remark changes.
                textControl.Save(prjFileInfo.BaseDir + BidFileName.XML, StreamType.InternalUnicodeFormat);
            }
        }
        #region 生成 标书 xml 活页夹

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OutputJsb(BidderFileInfo prjFileInfo, IWordOperate wordOperate)
        {
            // The handler object carries the inputs that its DocumentLoaded callback reads,
            // because the event supplies none of them.
            var cleaner = new DocumentUpdateHandler();
            cleaner.prjFileInfo = prjFileInfo;
            cleaner.wordOperate = wordOperate;
            cleaner.doc = new XmlDocument();
            //投标文件xml路径
            cleaner.bidFileXmlPath = prjFileInfo.BaseDir + BidFileName.XML;
            cleaner.doc.Load(cleaner.bidFileXmlPath);
            // The XPath is evaluated from the document node, so it matches only a root element
            // with this name.
            cleaner.swhjsNode = cleaner.doc.SelectSingleNode("成套设备节点");
            if (cleaner.swhjsNode != null)
            {
                // The flag is true when any project entry for the package name has a value
                // containing the comprehensive-evaluation phrase.
                cleaner.IsZhpgf = prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == "标段(包)名称" && !string.IsNullOrEmpty(x.Value) && x.Value.Contains("综合评估"));
                // The node's children are cleared only in the in-memory XmlDocument. This method
                // does not save the document itself.
                cleaner.swhjsNode.InnerXml = string.Empty;
                //创建TextControl
                using (cleaner.textControl = new ServerTextControl())
                {
                    cleaner.textControl.Create();
                    cleaner.bookmarks = new List<DocumentTarget>();
                    Dictionary<string, int> mappingTemplates = new Dictionary<string, int>();
                    var tableInfoList = prjFileInfo.WordTemplateConfigList.Where(x => x.IsAttachment == true).ToList();
                    // The handler is subscribed before Load so it fires while the file is loading.
                    // Its work runs while the control is still alive inside the using block.
                    cleaner.textControl.DocumentLoaded += cleaner.CleanDocument;
                    //打开投标文件XM 模板
                    using (FileStream fileStream1 = new FileStream(prjFileInfo.BaseDir + BidFileName.XML, FileMode.Open, FileAccess.ReadWrite))
                    {
                        cleaner.textControl.Load(fileStream1, StreamType.InternalUnicodeFormat);
                        fileStream1.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Unlike OutputJsb, this path does no XML pre-parse and always loads the file. The state
        /// object receives only the file info and the control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OutputJsbZhpgf2(BidderFileInfo prjFileInfo, IWordOperate wordOperate)
        {
            var state = new OutputJsbZhpgf2State();
            state.prjFileInfo = prjFileInfo;
            using (state.textControl = new ServerTextControl())
            {
                state.textControl.Create();
                List<DocumentTarget> bookmarks = new List<DocumentTarget>();
                Dictionary<string, int> mappingTemplates = new Dictionary<string, int>();
                var tableInfoList = prjFileInfo.WordTemplateConfigList.Where(x => x.IsAttachment == true).ToList();
                // HandleExport runs during the Load below. The control is disposed as soon as the
                // using block ends.
                state.textControl.DocumentLoaded += state.HandleExport;

                using (FileStream fileStream1 = new FileStream(prjFileInfo.BaseDir + BidFileName.XML, FileMode.Open, FileAccess.ReadWrite))
                {
                    state.textControl.Load(fileStream1, StreamType.InternalUnicodeFormat);
                    fileStream1.Close();
                }

            }

        }
        #endregion

        #region 生成 标书 json 活页夹

        /// <summary>
        /// Follows the same steps as OutputJsb, but UpdateDocumentFields is the handler that runs
        /// on load.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OutputJsb1_41(BidderFileInfo prjFileInfo, IWordOperate wordOperate)
        {
            var handler = new DocumentUpdateHandler();
            handler.prjFileInfo = prjFileInfo;
            handler.wordOperate = wordOperate;
            handler.doc = new XmlDocument();
            //投标文件xml路径
            handler.bidFileXmlPath = prjFileInfo.BaseDir + BidFileName.XML;
            handler.doc.Load(handler.bidFileXmlPath);
            handler.swhjsNode = handler.doc.SelectSingleNode("成套设备节点");
            if (handler.swhjsNode != null)
            {
                handler.IsZhpgf = prjFileInfo.ProjectInfoList.Any(x => x.WordFieldName == "标段(包)名称" && !string.IsNullOrEmpty(x.Value) && x.Value.Contains("综合评估"));
                handler.swhjsNode.InnerXml = string.Empty;
                //创建TextControl
                using (handler.textControl = new ServerTextControl())
                {
                    handler.textControl.Create();
                    handler.bookmarks = new List<DocumentTarget>();
                    Dictionary<string, int> mappingTemplates = new Dictionary<string, int>();
                    var tableInfoList = prjFileInfo.WordTemplateConfigList.Where(x => x.IsAttachment == true).ToList();
                    handler.textControl.DocumentLoaded += handler.UpdateDocumentFields;
                    //打开投标文件XM 模板
                    using (FileStream fileStream1 = new FileStream(prjFileInfo.BaseDir + BidFileName.XML, FileMode.Open, FileAccess.ReadWrite))
                    {
                        handler.textControl.Load(fileStream1, StreamType.InternalUnicodeFormat);
                        fileStream1.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as OutputJsbZhpgf2, including the same handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OutputJsbZhpgf1_41(BidderFileInfo prjFileInfo, IWordOperate wordOperate)
        {
            var exporter = new OutputJsbZhpgf2State();
            exporter.prjFileInfo = prjFileInfo;
            using (exporter.textControl = new ServerTextControl())
            {
                exporter.textControl.Create();
                List<DocumentTarget> bookmarks = new List<DocumentTarget>();
                Dictionary<string, int> mappingTemplates = new Dictionary<string, int>();
                var tableInfoList = prjFileInfo.WordTemplateConfigList.Where(x => x.IsAttachment == true).ToList();
                exporter.textControl.DocumentLoaded += exporter.HandleExport;
                using (FileStream fileStream1 = new FileStream(prjFileInfo.BaseDir + BidFileName.XML, FileMode.Open, FileAccess.ReadWrite))
                {
                    exporter.textControl.Load(fileStream1, StreamType.InternalUnicodeFormat);
                    fileStream1.Close();
                }

            }

        }


        #endregion

    }


}
