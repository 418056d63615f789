/*
 * Each public static method applies one fixed edit to the TX Text Control document stored as
 * "Document.temp" under the bidder's BaseDir. Every method creates its own ServerTextControl,
 * loads that file in InternalUnicodeFormat, changes text, targets or application fields, and saves
 * back over the same file. The methods share no in-memory state, so the file is the only link
 * between them: each call sees whatever earlier calls have saved. Two methods save only when their
 * search succeeds, so a miss leaves the file untouched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;



using FileVerification.Model;
using FileVerification.IDataService;


using Autofac;
using TXTextControl;
using System.Runtime.CompilerServices;

namespace FileVerification.Business.TxFileUpdate.RalvaDexNormal
{
    public class TxFileUpdate_RalvaDexNormal
    {
        #region 方案1_通用方法
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_5_6(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl textControl = new ServerTextControl())
            {
                //初始化ServerTextControl
                textControl.Create();


                // BaseDir is joined by plain string concatenation, so it must already end with a
                // directory separator for the path to land inside that folder.
                string strPath = prjFileInfo.BaseDir + "Document.temp";


                using (System.IO.FileStream f = new System.IO.FileStream(strPath, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
                {
                    // The stream is opened read-write, but it is only read here; the edited
                    // document is written later by Save through a separate path.
                    textControl.Load(f, TXTextControl.StreamType.InternalUnicodeFormat);
                    f.Close();
                }

                

                // The search for "目前" starts at this target's position, so an earlier occurrence
                // elsewhere in the document is never matched.
                DocumentTarget target = textControl.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == "BzjTemplateRow");
                if (target != null)
                {
                    string findStr = "目前";
                    int foundPos = textControl.Find(findStr, target.Start, (FindOptions)16);
                    if (foundPos != -1)
                    {
                        int len = findStr.Length;
                        // The caret goes just past the match before inserting. For example, a
                        // match at 120 with the two-character string puts "□" at 122, directly
                        // after "目前".
                        textControl.InputPosition = new InputPosition(foundPos + len);
                        textControl.Selection.Text = "□";
                    }
                }

                // The same variable is reused for a second, independent target. A missing first
                // target does not stop this step.
                target = textControl.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == "BzjTemplateRow2");
                if (target != null)
                {
                    string findStr = "为";
                    int foundPos = textControl.Find(findStr, target.Start, (FindOptions)16);
                    if (foundPos != -1)
                    {
                        int len = findStr.Length;
                        textControl.InputPosition = new InputPosition(foundPos + len);
                        // The section break is added at the caret right after "为". The embedded
                        // block is then loaded at the selection that follows it.
                        textControl.Sections.Add((SectionBreakKind)512);
                        string strBase64 = "e1xydGYxXGFuc2kNCg0KXGRlZmYwDQp7XGZvbnR0Ymx7XGYwIFxmYmlkaVwffDtce1xmMFxmbmlsXGZjaGFyc2V0MCBUaW1lcyBOZXcgUm9tYW47fQ0KfQ0Ke1xjb2xvcnRibDogO1xyZWQwXGdyZWVuMFxibHVlMDt9DQp7XCpcZ2VuZXJhdG9yIE1zZnRlZGl0IDUuNDEuMjEuMjUwODt9XHZpZXdraW5kNFx1YzFccGFyZFxmMFxmczE4IFRFU1QxXGYxXGZzMTYgDQpccGFyDQpccGFyZA0KfQ==";
                        textControl.Selection.Load(System.Convert.FromBase64String(strBase64), BinaryStreamType.InternalUnicodeFormat);
                    }
                }

                //tx文件另存
                textControl.Save(prjFileInfo.BaseDir + "Document.temp", TXTextControl.StreamType.InternalUnicodeFormat);

            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_5_47(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl textControl = new ServerTextControl())
            {
                //初始化ServerTextControl
                textControl.Create();
                string strPath = prjFileInfo.BaseDir + "Document.temp";


                using (System.IO.FileStream f = new System.IO.FileStream(strPath, System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
                {
                    textControl.Load(f, TXTextControl.StreamType.InternalUnicodeFormat);
                    f.Close();
                }

                // The query is lazy, so it is evaluated while the loop runs. Only fields with at
                // least two parameters whose second one is exactly "DateRecorder" are matched.
                var fields = textControl.ApplicationFields.Cast<ApplicationField>().Where(x => (x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "DateRecorder"));
                foreach (var field in fields)
                {
                    field.Text = "法定代表人（或被授权人）签字：";
                    // The first parameter is kept and the second is replaced. The field therefore
                    // keeps its identity but stops matching "DateRecorder" on a later run.
                    field.Parameters = new string[] { field.Parameters[0], "professionalFormS-664-supplierInvestigateInfo-1-lawChargeSupplier" };
                }

                //tx文件另存
                textControl.Save(prjFileInfo.BaseDir + "Document.temp", TXTextControl.StreamType.InternalUnicodeFormat);
            }
        }

        /// <summary>
        /// 更新5.10 要素响应一览表
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_5_11(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl textControl = new ServerTextControl())
            {
                //初始化ServerTextControl
                textControl.Create();

                using (FileStream f = new FileStream(prjFileInfo.BaseDir + "Document.temp", FileMode.Open, FileAccess.ReadWrite))
                {
                    textControl.Load(f, TXTextControl.StreamType.InternalUnicodeFormat);
                    f.Close();
                }

                string findStr = "而你们的响应文件符合资格审查文件";
                string findStr2 = "的要求。";
                // Both searches scan the whole document from the start and return -1 when the text
                // is absent.
                int foundPos = textControl.Find(findStr);
                int foundPos2 = textControl.Find(findStr2);

                // The edit runs only when the first phrase exists and "的要求。" appears nowhere in
                // the document. If "的要求。" is already present, the document is saved unchanged.
                if (foundPos != -1 && foundPos2 == -1)
                {
                    int len = findStr.Length;
                    textControl.Select(foundPos, len);
                    // The selection covers exactly findStr, so Replace turns the whole selection
                    // into "经审查".
                    textControl.Selection.Text = textControl.Selection.Text.Replace(findStr, "经审查");
                    // The caret lands one character before the end of the three-character
                    // replacement. For a match at 500 that is 500 + 3 - 1 = 502, which is before
                    // "查".
                    textControl.InputPosition = new InputPosition(foundPos + "经审查".Length - 1);
                    ApplicationField field = new ApplicationField((ApplicationFieldFormat)7, "专家评审意见", "专家评审意见", new string[] { "专家评审意见", "DateRecorder" });
                    field.Editable = false;
                    field.Name = "专家评审意见";
                    // The field is created read-only, and its name matches its text and first
                    // parameter, "专家评审意见". Its second parameter "DateRecorder" is the value
                    // UpdateBidTx_5_47 looks for.
                    field.DoubledInputPosition = true;
                    // 确保对象已被成功地插入
                    if (textControl.TextFields.Add(field))
                    {
                        // The colouring runs only when the field was inserted. It selects
                        // field.Length characters starting one position before field.Start and
                        // paints them blue.
                        textControl.Select(field.Start - 1, field.Length);
                        textControl.Selection.ForeColor = Color.Blue;
                    }
                }

                //tx文件另存
                textControl.Save(prjFileInfo.BaseDir + "Document.temp", TXTextControl.StreamType.InternalUnicodeFormat);

            }
        }

        /// <summary>
        /// 更新5.11.2 不响应要素
        /// </summary>
        /// <param name="prjFileInfo"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_5_11_2(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl textControl = new ServerTextControl())
            {
                //初始化ServerTextControl
                textControl.Create();


                using (FileStream f = new FileStream(prjFileInfo.BaseDir + "Document.temp", FileMode.Open, FileAccess.ReadWrite))
                {
                    textControl.Load(f, TXTextControl.StreamType.InternalUnicodeFormat);
                    f.Close();
                }

                string findStr = "商务要素";
                int foundPos = textControl.Find(findStr);
                if (foundPos != -1)
                {
                    int len = findStr.Length;
                    textControl.Select(foundPos, len);
                    // Only the first occurrence found is replaced. Because Save sits inside this
                    // branch, the file is rewritten only when "商务要素" was present.
                    textControl.Selection.Text = textControl.Selection.Text.Replace(findStr, "专家评审意见");

                    //tx文件另存
                    textControl.Save(prjFileInfo.BaseDir + "Document.temp", TXTextControl.StreamType.InternalUnicodeFormat);
                }

            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_5_13(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl textControl = new ServerTextControl())
            {
                //初始化ServerTextControl
                textControl.Create();

                using (FileStream f = new FileStream(prjFileInfo.BaseDir + "Document.temp", FileMode.Open, FileAccess.ReadWrite))
                {
                    textControl.Load(f, TXTextControl.StreamType.InternalUnicodeFormat);
                    f.Close();
                }

                string findStr = "以上无异议";
                int foundPos = textControl.Find(findStr);
                int len = findStr.Length;

                // The whole phrase "以上无异议" is selected and overwritten with the placeholder text.
                textControl.Select(foundPos, len);
                textControl.Selection.Text = "（此处插入一览表）";

                //选中特定TEXTFIELD
                ApplicationField field = textControl.ApplicationFields.Cast<ApplicationField>().FirstOrDefault(x => (x.Text == "商务要素"));
                if (field != null)
                {
                    field.Text = "专家评审意见文本";
                }
                DocumentTarget targetbid = textControl.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == "供应商名称");
                DocumentTarget targetbid2 = textControl.DocumentTargets.Cast<DocumentTarget>().FirstOrDefault(x => x.TargetName == "BzjTemplateRow3");
                // The save happens only inside this branch. If either target is missing, the
                // placeholder and field-text changes made above are discarded with the control.
                if (targetbid != null && targetbid2 != null)
                {
                    //选中表格1的开始位置
                    int s1 = targetbid.Start;
                    //将光标定位到表格开头位置
                    textControl.InputPosition = new InputPosition(s1);

                    // A line break is inserted at the start of the "供应商名称" target. The new target
                    // is then placed at the caret, which now sits after that break.
                    textControl.Selection.Text = Environment.NewLine;

                    DocumentTarget t = new DocumentTarget("专家评审意见在这里填写如下：");
                    t.Deleteable = false;
                    textControl.DocumentTargets.Add(t);
                    // This inserts spacing text, including a blank line, between the two new
                    // targets. The second target is added where this text ends.
                    textControl.Selection.Text = "              " + Environment.NewLine + Environment.NewLine + "              ";

                    // Both targets are marked non-deletable, so they stay in place in the
                    // document.
                    DocumentTarget t2 = new DocumentTarget("页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾页尾pageheader");
                    t2.Deleteable = false;
                    textControl.DocumentTargets.Add(t2);

                    //光标切到上一页下方
                    textControl.InputPosition = new InputPosition(t2.Start - 1);

                    textControl.Sections.Add((SectionBreakKind)512);

                    //tx文件另存
                    textControl.Save(prjFileInfo.BaseDir + "Document.temp", TXTextControl.StreamType.InternalUnicodeFormat);
                }

            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_5_14_558(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl textControl = new ServerTextControl())
            {
                //初始化ServerTextControl
                textControl.Create();
                using (FileStream f = new FileStream(prjFileInfo.BaseDir + "Document.temp", FileMode.Open, FileAccess.ReadWrite))
                {
                    textControl.Load(f, TXTextControl.StreamType.InternalUnicodeFormat);
                    f.Close();
                }
                // This selects fields whose second parameter contains "delete" anywhere, not only
                // fields whose parameter equals it.
                var fields = from field in textControl.ApplicationFields.Cast<ApplicationField>()
                             where field.Parameters != null && field.Parameters.Length > 1 && field.Parameters[1].Contains("delete")
                             select field;
                // ToArray collects the matches before any removal, so the ApplicationFields
                // collection is not changed while the query is still reading it.
                foreach (var field in fields.ToArray())
                {
                    textControl.ApplicationFields.Remove(field);
                }
                //tx文件另存
                textControl.Save(prjFileInfo.BaseDir + "Document.temp", TXTextControl.StreamType.InternalUnicodeFormat);

            }
        }


        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_5_14_559(BidderFileInfo prjFileInfo)
        {
            using (ServerTextControl textControl = new ServerTextControl())
            {
                //初始化ServerTextControl
                textControl.Create();


                using (FileStream f = new FileStream(prjFileInfo.BaseDir + "Document.temp", FileMode.Open, FileAccess.ReadWrite))
                {
                    textControl.Load(f, TXTextControl.StreamType.InternalUnicodeFormat);
                    f.Close();
                }
                // The fields are copied into a list once. Both queries below run over this
                // snapshot rather than the live collection.
                List<ApplicationField> fields = textControl.ApplicationFields.Cast<ApplicationField>().ToList();

                var fields_dateStart = from field in fields
                                       where field.Parameters != null && field.Parameters.Length > 1 && field.Parameters[1].Contains("Start_")
                                       select field;
                // A second parameter containing "Start_", for example "Start_3", becomes exactly
                // "DateStart", while the first parameter is kept.
                foreach (var field in fields_dateStart.ToArray())
                {
                    field.Parameters = new string[] { field.Parameters[0], "DateStart" };
                }

                // This query is lazy and reads the parameters after the loop above has rewritten
                // them. A field already changed to "DateStart" no longer contains "End_", so it is
                // not matched here.
                var fields_dateEnd = from field in fields
                                     where field.Parameters != null && field.Parameters.Length > 1 && field.Parameters[1].Contains("End_")
                                     select field;
                foreach (var field in fields_dateEnd.ToArray())
                {
                    // A second parameter containing "End_", for example "End_3", becomes exactly
                    // "DateEnd", while the first parameter is kept.
                    field.Parameters = new string[] { field.Parameters[0], "DateEnd" };
                }


                //tx文件另存
                textControl.Save(prjFileInfo.BaseDir + "Document.temp", TXTextControl.StreamType.InternalUnicodeFormat);
            }



        }
    }

    #endregion
}
