/*
 * Two static methods edit the Word document at BaseDir plus FjTxmb_1_4 in a ServerTextControl,
 * find fixed phrases and overwrite them, then save back to the same path. UpdateBidTx_1_4 changes
 * a phrase only when its first match starts after the start of bookmark_4_begin and before the
 * start of bookmark_4_end, and it saves even when nothing matched. UpdateBidTx_1_5 saves only when
 * its phrase is found. The two methods share no state apart from that file, so running both
 * applies both edits to it.
 */
using FileVerification.Model;
using System;
using System.Linq;
using TXTextControl;
using FileVerification.Common;
using Autofac;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using System.IO;
using NPOI.XWPF.UserModel;
using NPOI.OpenXmlFormats.Dml.WordProcessing;
using System.Xml.Serialization;

namespace FileVerification.Business.TxFileUpdate.BidUpdates1
{
    public class TxFileUpdateBid1
    {
        /// <summary>
        /// 在商务投标响应表中， 提示投标人将《商务投标响应表》“选项”填写为“不偏离“或”正偏离”并按照响应表中承诺的内容作出响应
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_4(BidderFileInfo prjFileInfo)
        {
            // The control is disposed at the end of this block, so every edit and the save must
            // happen inside it.
            using (var reviser = new ServerTextControl())
            {
                // Create has to run before the control can load or edit a document.
                reviser.Create();
                using (FileStream stream = new FileStream(prjFileInfo.BaseDir + ConstPool.FjTxmb_1_4, FileMode.Open, FileAccess.ReadWrite))
                {
                    reviser.Load(stream, StreamType.WordprocessingML);
                    // Closing the stream right after loading releases the file, so the Save below
                    // can overwrite the same path.
                    stream.Close();
                }
                // The targets are copied into a list once, so both name lookups scan the same
                // snapshot.
                var docTargets = reviser.DocumentTargets.Cast<DocumentTarget>().ToList();
                DocumentTarget bookmark_4_begin = docTargets.FirstOrDefault(x => x.TargetName == "bookmark_4_begin");
                DocumentTarget bookmark_4_end = docTargets.FirstOrDefault(x => x.TargetName == "bookmark_4_end");
                // If either bookmark is missing, no text is replaced, but the file is still saved
                // at the end.
                if (bookmark_4_begin != null && bookmark_4_end != null)
                {
                    string phrase = "4P行4设i";
                    // Find returns the position of the first match only, or -1. A first match
                    // outside the bookmark range is left alone even if a later match lies inside
                    // it.
                    int phrasePosition = reviser.Find(phrase);
                    if (phrasePosition != -1 && phrasePosition > bookmark_4_begin.Start && phrasePosition < bookmark_4_end.Start)
                    {
                        int length = phrase.Length;
                        reviser.Select(phrasePosition, length);
                        // Assigning Selection.Text replaces the selected phrase in place;
                        // Environment.NewLine splits the new text over two lines.
                        reviser.Selection.Text = "除4已5明i" + Environment.NewLine + "（4附5件4下4载4后4编4辑4滤4掉4“2*5*5*5*4填4表4要4求4为4“5不4偏4离4或4正4偏4离4”5并5按5照5响5应5表5中5承5诺5的5内5容5作5出5响5应5”4的4内4容4）4";
                    }
                    // Like the first phrase, this one is replaced only when its first match lies
                    // strictly between the start positions of the two bookmarks.
                    string tableTitle = "4投4标4货4物4及4货4物4要4求4偏4差4响4应4表4";
                    int tableTitlePosition = reviser.Find(tableTitle);
                    if (tableTitlePosition != -1 && tableTitlePosition > bookmark_4_begin.Start && tableTitlePosition < bookmark_4_end.Start)
                    {
                        int tableTitleLength = tableTitle.Length;
                        reviser.Select(tableTitlePosition, tableTitleLength);
                        reviser.Selection.Text = "供5应5商5提5供5的5文5件5出5现5偏5移5、5修5改5原5文5件5、5虚5假5承5诺5、5不5完5整5提5供5、5填6报6参6变6数6及6不6提6供6有6关6证6明6文6件6等6情7形7时7，5磋6商8响8应9文8件9无8效8。";
                    }
                }
                // The save is unconditional and overwrites the file that was loaded.
                reviser.Save(prjFileInfo.BaseDir + ConstPool.FjTxmb_1_4, StreamType.WordprocessingML);
            }
        }



        /// <summary>
        /// 投标人未根据磋商文件将“投标人”处填写为“企业名称”
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_1_5(BidderFileInfo prjFileInfo)
        {
            using (var reviser = new ServerTextControl())
            {
                reviser.Create();
                // This method reads and writes the same FjTxmb_1_4 file as UpdateBidTx_1_4, so it
                // works on whatever that method has already saved.
                using (FileStream stream = new FileStream(prjFileInfo.BaseDir + ConstPool.FjTxmb_1_4, FileMode.Open, FileAccess.ReadWrite))
                {
                    reviser.Load(stream, StreamType.WordprocessingML);
                    stream.Close();
                }
                string searchText = "承1诺1及1资1格1";
                int startPos = reviser.Find(searchText);
                // Only the first occurrence is replaced. When the phrase is absent, the file on
                // disk stays untouched because the save is inside this branch.
                if (startPos != -1)
                {
                    int length = searchText.Length;
                    reviser.Select(startPos, length);
                    reviser.Selection.Text = "承2诺2";
                    reviser.Save(prjFileInfo.BaseDir + ConstPool.FjTxmb_1_4, StreamType.WordprocessingML);
                }
            }
        }

    }
}
