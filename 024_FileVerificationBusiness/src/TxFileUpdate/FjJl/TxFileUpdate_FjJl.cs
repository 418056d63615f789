/*
 * Four static methods each load a Word template from prjFileInfo.BaseDir into a ServerTextControl,
 * edit it, and save it back to the same path. UpdateTx_2_52 works on FjTxmb_1_9 and the other
 * three work on FjJl. The edits are made by searching for phrases, by using the positions of named
 * bookmarks (DocumentTarget), and by inserting a text field. The methods share no in-memory state.
 * They meet only through the files, so calling several of them against FjJl stacks their edits.
 * New bookmarks are made non-deletable and placed at the current input position, and later steps
 * find them again by name.
 */
using Autofac;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using TXTextControl;


using FileVerification.Common;
using System.IO;
using System.Drawing;
using System.Runtime.CompilerServices;


namespace FileVerification.Business.TxFileUpdate.FjJl
{
    public class TxFileUpdate_FjJl
    {
        /// <summary>
        /// 2.69.响应文件无法修改
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateTx_2_52(BidderFileInfo prjFileInfo)
        {
            using (var reviser = new ServerTextControl())
            {
                reviser.Create();
                using (FileStream stream = new FileStream(prjFileInfo.BaseDir + ConstPool.FjTxmb_1_9, FileMode.Open, FileAccess.ReadWrite))
                {
                    reviser.Load(stream, StreamType.WordprocessingML);
                    stream.Close();
                }
                // If the bookmark is absent, nothing is edited or saved.
                DocumentTarget projName = reviser.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == "uTxtProjNamebkmkTitleEndBinding");
                if(projName != null)
                {
                    // GetItem returns the paragraph that contains the bookmark's start position.
                    var prjParaagraph = reviser.Paragraphs.GetItem(((DocumentTarget)projName).Start);
                    reviser.Select(prjParaagraph.Start-1, prjParaagraph.Length);

                    // Trim removes surrounding whitespace before measuring, so trailing spaces and
                    // breaks are not counted. For example, a paragraph text of "Name" followed by
                    // three spaces gives 4.
                    int textLength = reviser.Selection.Text.Trim().Length;
                    // The caret goes to the paragraph start minus one plus the trimmed length;
                    // with no leading whitespace, that is just after the last visible character.
                    reviser.InputPosition = new InputPosition(prjParaagraph.Start-1 + textLength);
                    reviser.Selection.Text = "";
                    //添加不可删除装订线
                    TXTextControl.DocumentTarget bkmkTitleEndBinding = new TXTextControl.DocumentTarget("uTxtProjNamebkmkTitleEndBinding") ;
                    bkmkTitleEndBinding.Deleteable = false;
                    reviser.DocumentTargets.Add(bkmkTitleEndBinding);

                    // The old bookmark is removed only after the replacement is added, so exactly
                    // one target with this name stays, at the new position.
                    reviser.DocumentTargets.Remove(projName);

                    // The save happens only when the bookmark was found.
                    reviser.Save(prjFileInfo.BaseDir + ConstPool.FjTxmb_1_9, StreamType.WordprocessingML);
                }
                
            }
        }


        /// <summary>
        /// 2.9. 响应文件第18页，投标人姓名处填写了当地相关部门签字不规范。
        /// 注意：在上文件检测报告中文本检测结果中备注处提示：请将招投标环节相关人员上传法定代表人身份证正反面，身份证映像件查验检测结果：投标人及技术负责人以外的其它领款授权人授权委托书处的领款授权人序号为【(插入字段框为字符型：BidderName_3_AuthPerson_IdCard)】的人员身份证为数字证明，无法进行比对，请人工阅读核实。
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateTxBid_2_9(BidderFileInfo prjFileInfo)
        {
            
            using (var reviser = new ServerTextControl())
            {
                reviser.Create();
                using (FileStream stream = new FileStream(prjFileInfo.BaseDir + ConstPool.FjJl, FileMode.Open, FileAccess.ReadWrite))
                {
                    reviser.Load(stream, StreamType.WordprocessingML);
                    stream.Close();
                }
                var idFieldStart = reviser.Find("I1d3C5");
                var authPersonIDFieldStart = reviser.Find("B1t3N5" + "an_E6Ti");
                // The edit runs only when the first token is present and the combined token is not
                // found anywhere in the text.
                if (idFieldStart !=  -1 && authPersonIDFieldStart == -1)
                {
                    reviser.Select(idFieldStart, "I1d3C5".Length);
                    // Both tokens are six characters, so the replacement does not move any text
                    // after it.
                    reviser.Selection.Text = reviser.Selection.Text.Replace("I1d3C5", "B1t3N5");
                    // The caret is placed just past the replaced token. For example, a token at
                    // 100 puts the caret at 106, where the field is inserted.
                    reviser.InputPosition = new InputPosition(idFieldStart + "B1t3N5".Length);
                    // The field format is cast from the number 7, and the array passes the field's
                    // parameters.
                    ApplicationField authPerson = new ApplicationField(
                                (ApplicationFieldFormat)7
                                , "但是损坏了"
                                , ""
                                , new string[] { "0_uB1t3N5an_E6Ti", "" }
                            );

                    // These properties are set before Add, so the field is inserted already
                    // read-only and named.
                    authPerson.Editable = false;
                    authPerson.Name = "0_uB1t3N5an_E6Ti";
                    authPerson.DoubledInputPosition = true;
                    // The field is coloured only if Add reports that it was inserted at the caret.
                    if (reviser.TextFields.Add(authPerson))
                    {
                        // The selection starts one position before the field's reported start and
                        // covers its length; the colour is applied to that range.
                        reviser.Select(authPerson.Start - 1, authPerson.Length);
                        reviser.Selection.ForeColor = System.Drawing.Color.Blue;
                    };
                }
                // The document is saved whether or not the field was added.
                reviser.Save(prjFileInfo.BaseDir + ConstPool.FjJl, StreamType.WordprocessingML);
            }
            
        }

        /// <summary>
        /// 2.11响应文件第43页，法定代表人授权委托书处“授权日期”至“至投标日期+$87$结束日期”不足$30日。
        /// 注意：在上文件检测报告中文本检测结果中备注处提示：文本请人工阅读比对检测结果
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_2_11(BidderFileInfo prjFileInfo)
        {
            using (var reviser = new ServerTextControl())
            {
                reviser.Create();
                using (FileStream stream = new FileStream(prjFileInfo.BaseDir + ConstPool.FjJl, FileMode.Open, FileAccess.ReadWrite))
                {
                    reviser.Load(stream, StreamType.WordprocessingML);
                    stream.Close();
                }

                {
                    // The heading phrase is swapped for a sample heading followed by a dashed line
                    // on the next line.
                    string searchText2 = "投x标x人x代x表x授x权x委x托x书x";
                    int startPos = reviser.Find(searchText2);
                    int length = searchText2.Length;
                    reviser.Select(startPos, length);
                    reviser.Selection.Text = "样例：投标人代表授权委托书" + System.Environment.NewLine + "————————";
                    //"授权日期" - "结束日期"
                    string searchStartEnd = "授权日期\n                                                               至投标日期+87结束日期";
                    int startPos1 = reviser.Find(searchStartEnd);
                    int length1 = searchStartEnd.Length;
                    reviser.Select(startPos1, length1);
                    reviser.Selection.Text = "注销授权日期";


                    // bookmark_13_end holds the target named uTxtBusinessPersonNameTitleRepace;
                    // only a bookmark_13_begin that starts after it is used.
                    DocumentTarget bookmark_13_end = reviser.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x =>
                                            x.TargetName == "uTxtBusinessPersonNameTitleRepace");
                    if (bookmark_13_end != null)
                    {
                        DocumentTarget bookmark_13_begin = reviser.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x =>
                                                x.TargetName == "bookmark_13_begin" && x.Start > bookmark_13_end.Start);
                        if (bookmark_13_begin != null)
                        {
                            reviser.Select(bookmark_13_end.Start, bookmark_13_begin.Start - bookmark_13_end.Start);
                            // This deletes the text between the two bookmark starts.
                            reviser.Selection.Text = "";
                            reviser.SelectAll();
                            // SelectAll is used only to measure the total document length after
                            // the deletion.
                            int AllLength = reviser.Selection.Length;
                            // bookmark_13_begin is looked up again by name alone, because the
                            // deletion has shifted positions.
                            bookmark_13_begin= reviser.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x =>
                                                                x.TargetName == "bookmark_13_begin");
                            // This deletes everything from one past that bookmark's start to the
                            // end. For example, with a length of 500 and a start of 120, it
                            // selects from 121 with length 380.
                            reviser.Select(bookmark_13_begin.Start + 1, AllLength - bookmark_13_begin.Start);
                            reviser.Selection.Text = "";
                        }
                            // The target is removed whenever it was found, even when no later
                            // bookmark_13_begin existed; a target with the same name is added
                            // again further down.
                            reviser.DocumentTargets.Remove(bookmark_13_end);
                        

                    }

                    reviser.InputPosition = new InputPosition(0);
                    string bindingLine = "投2标2函49：49";
                    int bindingLineStartPos = reviser.Find(bindingLine);
                    reviser.InputPosition = new InputPosition(bindingLineStartPos);
                    // A line break is inserted at the phrase's position, and uTxtFjJlTitleBinding
                    // is added at the caret after it.
                    reviser.Selection.Text = System.Environment.NewLine;
                    //添加不可删除装订线
                    TXTextControl.DocumentTarget bkmkTitleEndBinding = new TXTextControl.DocumentTarget("uTxtFjJlTitleBinding");
                    bkmkTitleEndBinding.Deleteable = false;
                    reviser.DocumentTargets.Add(bkmkTitleEndBinding);
                    reviser.Selection.Text = "" ;

                    DocumentTarget technicConcerningName = reviser.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x =>
                                                    x.TargetName == "technicConcerningName_1");
                    // The caret moves two positions before technicConcerningName_1, and a
                    // non-deletable uTxtTechnicConcerningNameTitleRepace bookmark is added there.
                    reviser.InputPosition = new InputPosition(technicConcerningName.Start - 2);
                    reviser.Selection.Text = "";

                    ////添加不可删除装订线
                    DocumentTarget bkmktechnicConcerningNameTitleRepace = new TXTextControl.DocumentTarget("uTxtTechnicConcerningNameTitleRepace");
                    bkmktechnicConcerningNameTitleRepace.Deleteable = false;
                    reviser.DocumentTargets.Add(bkmktechnicConcerningNameTitleRepace);
                    // businessPersonName finds the uTxtFjJlTitleBinding target added above. The
                    // caret moves three positions before it, and uTxtBusinessPersonNameTitleRepace
                    // is added there.
                    DocumentTarget businessPersonName = reviser.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x =>
                                                  x.TargetName == "uTxtFjJlTitleBinding");
                    reviser.InputPosition = new InputPosition(businessPersonName.Start - 3);
                    reviser.Selection.Text = "";

                    ////添加不可删除装订线
                    DocumentTarget bkmkBusinessPersonNameTitleRepace = new TXTextControl.DocumentTarget("uTxtBusinessPersonNameTitleRepace");
                    bkmkBusinessPersonNameTitleRepace.Deleteable = false;
                    reviser.DocumentTargets.Add(bkmkBusinessPersonNameTitleRepace);

                    //Power of Attorney
                    DocumentTarget authPerson = reviser.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x =>
                                                  x.TargetName == "uTxtBusinessPersonNameTitleRepace");
                    DocumentTarget authPersonBreak = reviser.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x =>
                                                  x.TargetName == "uTxtFjJlTitleBinding");

                    if (authPerson != null && authPersonBreak != null)
                    {
                        int endStart = ((DocumentTarget)authPerson).Start;
                        reviser.InputPosition = new InputPosition(endStart);
                        // A line break goes in at the start of uTxtBusinessPersonNameTitleRepace.
                        // The uT bookmark is added after it, then two more line breaks, then
                        // uTxtAuthPersonReplace.
                        reviser.Selection.Text = System.Environment.NewLine;
                        //添加不可删除装订线
                        DocumentTarget bkmkNewAuthPersonEnd = new TXTextControl.DocumentTarget("uT");
                        bkmkNewAuthPersonEnd.Deleteable = false;
                        reviser.DocumentTargets.Add(bkmkNewAuthPersonEnd);
                        reviser.Selection.Text = "" + System.Environment.NewLine + System.Environment.NewLine + "";
                        //添加不可删除装订线
                        DocumentTarget bkmkAuthPersonRepace = new TXTextControl.DocumentTarget("uTxtAuthPersonReplace");
                        bkmkAuthPersonRepace.Deleteable = false;
                        reviser.DocumentTargets.Add(bkmkAuthPersonRepace);
                        // This is the only save in the method; if either lookup fails, none of the
                        // method's edits are written.
                        reviser.Save(prjFileInfo.BaseDir + ConstPool.FjJl, StreamType.WordprocessingML);
                    }
                }
            }
        }

        /// <summary>
        /// 2.12 根据招标文件第二章投标人须知“须知前附表：4序1.3时”要求，招标人于2024-12-27 9:30:00 时间（即“投标截止时间”）前发布了联合体协议书的”空格和格式+法定代表人授权委托书签章方式”要求     响应文件中没有填写和响应
        /// 注意：在上文件检测报告中文本检测结果中备注处提示：请人工阅读原文比对检测结果
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_2_12(BidderFileInfo prjFileInfo)
        {
            using (var reviser = new ServerTextControl())
            {
                reviser.Create();
                using (FileStream stream = new FileStream(prjFileInfo.BaseDir + ConstPool.FjJl, FileMode.Open, FileAccess.ReadWrite))
                {
                    reviser.Load(stream, StreamType.WordprocessingML);
                    stream.Close();
                }
                string targetStr1 = "供BS化交yI货BNY期nk跟2踪NJ";
                int targetInteger1 = reviser.Find(targetStr1);
                // When the first phrase is present, only its first match is replaced and the
                // fallback below is skipped.
                if (targetInteger1 > -1)
                {
                    int length = targetStr1.Length;
                    reviser.Select(targetInteger1, length);
                    reviser.Selection.Text = "履BSyIBNYnkfrxYqN";
                }
                else
                {
                    string targetStr2 = "cxVFTjFa9NIH4tnONvY1";
                    int targetInteger2 = reviser.Find(targetStr2);
                    string targetStr3 = "煤BS煤d0c5南e(qU";
                    int targetInteger3 = reviser.Find(targetStr3);
                    // In the fallback, the third marker must start after the second marker and
                    // fewer than 30 positions later.
                    if (targetInteger2 > -1 && targetInteger3 > -1 && targetInteger3 > targetInteger2 && targetInteger3 - targetInteger2 < 30)
                    {
                        // The selection runs from the second marker's start to the end of the
                        // third marker. For example, with positions 200 and 215 and a third marker
                        // of 13 characters, the length is 15 + 13 = 28.
                        int length = targetInteger3 - targetInteger2 + targetStr3.Length;
                        reviser.Select(targetInteger2, length);
                        reviser.Selection.Text = "履BSyIBNYnkfrxYqN";
                    }
                }
                // The document is saved even when neither branch changed it.
                reviser.Save(prjFileInfo.BaseDir + ConstPool.FjJl, StreamType.WordprocessingML);
            }
        }
    }
}
