using System;
using System.Linq;
using FileVerification.Business;

namespace FileVerification.Business.TxFileUpdate.ValnoVo
{
    /// <summary>
    /// 水利关键项目施工单位质量承诺书
    /// </summary>
    public class TxFileUpdate_ValnoVo
    {

        /// <summary>
        /// 更新施工单位质量承诺书 项目随机数
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateTx_4_61(Model.BidderFileInfo prjFileInfo)
        {
            // The using block disposes the control even if loading, editing or saving throws;
            // Create() has to run before Load() gives the control a document.
            using (TXTextControl.ServerTextControl txServer = new TXTextControl.ServerTextControl())
            {
                //创建一个新的服务器文本处理环境
                txServer.Create();

                //从文件内加载TX文档
                using (System.IO.FileStream tran = new System.IO.FileStream(prjFileInfo.BaseDir + "施工单位质量承诺书.tx", System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
                {
                    // FileMode.Open throws if the file is missing. The stream is closed inside its
                    // own using block before Save reopens the same path for writing.
                    txServer.Load(tran, TXTextControl.StreamType.InternalUnicodeFormat);
                    tran.Close();

                }
                //取 项目随机数
                var prjTab = prjFileInfo.ProjectTableList.FirstOrDefault(p => p.Code == "3.18.2.1");
                // If the table or its rows are missing, this stays empty and the fields below get
                // the placeholder text instead of a number.
                var prjRnCode = "";
                if (prjTab != null && prjTab.TabRows != null && prjTab.TabRows.Count > 0)
                {
                    // A row is matched by the label in column "1"; the value itself is read from
                    // column "2".
                    var prow = prjTab.TabRows.FirstOrDefault(x => x.TabRows["1"].Value == "项目随机数");
                    // When no row carries that label, the first row is used, so a one-row table
                    // still supplies a value.
                    if (prow == null)
                        prow = prjTab.TabRows[0];
                    prjRnCode = prow.TabRows["2"].Value;
                }
                //遍历  prjrnCode 项目随机数
                foreach (TXTextControl.ApplicationField tamRn in txServer.ApplicationFields.Cast<TXTextControl.ApplicationField>().Where(x => x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "prjrnCode"))
                {
                    //获取
                    tamRn.Text = string.IsNullOrEmpty(prjRnCode) ? "请上传投标时的招标项目表" : prjRnCode;
                    // The second parameter is changed from the field key to a status value ("1")
                    // when a random number was found; otherwise the key is kept.
                    // Once updated, the field no longer matches the "prjrnCode" filter, so a later
                    // run leaves it alone.
                    tamRn.Parameters = new[] { tamRn.Parameters[0], string.IsNullOrEmpty(prjRnCode) ? tamRn.Parameters[1] : "1" };
                }

                //将已更新完的TX文档输出到文件内
                txServer.Save(prjFileInfo.BaseDir + "施工单位质量承诺书.tx", TXTextControl.StreamType.InternalUnicodeFormat);
            }
        }
        /// <summary>
        /// 更新投标/制标文件查验 表 招标工程项目表
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_4_7(Model.BidderFileInfo prjFileInfo)
        {
            using (TXTextControl.ServerTextControl txServer = new TXTextControl.ServerTextControl())
            {
                //创建一个新的服务器文本处理环境
                txServer.Create();

                //从文件内加载TX文档
                using (System.IO.FileStream tran = new System.IO.FileStream(prjFileInfo.BaseDir + "施工单位质量承诺书.tx", System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
                {
                    txServer.Load(tran, TXTextControl.StreamType.InternalUnicodeFormat);
                    tran.Close();

                }
                //遍历投标/制标
                var docTargetBid = txServer.DocumentTargets.Cast<TXTextControl.DocumentTarget>().FirstOrDefault(x => x.TargetName == "Beg_rptMessage");
                // If the target is absent, nothing is inserted here but the file is still saved
                // unchanged.
                if (docTargetBid != null)
                {
                    var findKey = "招标工程项目表：";
                    // A reverse search starting at the target's start finds the nearest "招标工程项目表："
                    // before the target, and returns -1 if there is none.
                    var idx = txServer.Find(findKey, docTargetBid.Start, TXTextControl.FindOptions.Reverse);
                    if (idx != -1)
                    {
                        var len = findKey.Length;
                        // The caret goes just past the colon. The key is 8 characters, so a match
                        // at 100 puts the caret at 108.
                        txServer.InputPosition = new TXTextControl.InputPosition(idx + len);
                        // With no text selected, setting Selection.Text inserts at the caret: a
                        // line break, then full-width-space indentation and the form name. Nothing
                        // checks for an earlier insertion, so each call adds the text again.
                        txServer.Selection.Text = System.Environment.NewLine + "　　黑龙江省水利水电工程施工单位质量承诺书（黑水质承）";
                    }
                }

                //遍历交易
                var docTargetDeal = txServer.DocumentTargets.Cast<TXTextControl.DocumentTarget>().FirstOrDefault(x => x.TargetName == "DealtxScanBegin2");
                if (docTargetDeal != null)
                {
                    // Same pattern as above, anchored before the "DealtxScanBegin2" target.
                    // "交易权属：" is 5 characters long.
                    var findKey = "交易权属：";
                    var idx = txServer.Find(findKey, docTargetDeal.Start, TXTextControl.FindOptions.Reverse);
                    if (idx != -1)
                    {
                        var len = findKey.Length;
                        txServer.InputPosition = new TXTextControl.InputPosition(idx + len);
                        // A section break that starts on a new page is added at the caret, and the
                        // stored content below is loaded into that spot.
                        txServer.Sections.Add(TXTextControl.SectionBreakKind.BeginAtNewPage);
                        // The embedded content is kept as Base64 and decoded on every call;
                        // Convert.FromBase64String throws FormatException if the string is not
                        // valid Base64.
                        var sectionContent = Convert.FromBase64String("XGYwMDEwXGYwMDEwXGYwMDEw1tC48r3siViPyNOsCXiP7OLok4x2CnOJsCRpYlVaS4FSIohSlJAn8op44qlBeNqtREXoT5/DdOh04tPP5NDwibznwzIK9+jOz2a7Wi5MlswjrO9oV2mNxflLZ3Rk04Cw7sis7Kz4lUXkj2zNRH5MO2hYvDGSBl4BJFuezEd+R6+eYWra4Q9V7zHJgJ1xoVhrUchOcIFCoZdIXHZTZ0I1juO1SRddXf85RoJ30YvfSA68XwShC88Mix1YffmiANYXFCECM1Gksi46OnXFw6kYse480scv13SoGPE6B/FiYWA+XWnb/m7fhrUlM2gSA43N02dVepX4G1e6bFc6zxovDBvAF783NsLi7wPcmH87zGcS9RvpEJqzG2VUAbGjSf9ZjF+xECuBMMRCLLBRyE5tloKkl0hGW3FlQuWC3o8NtkYXP1eunmlg3OU4AQ+3RA/FRwrESwo0QBAzNR5MwYqrTXhk9P1F9osJ40wGtmZb6VEeyXmZsBdM6Rvq8iTJqHlErE1u1FzC6wr2RwAy9+ZlY/2ortEI0lo1khswbRfCY1chRrEQCaEx0EIsvE4xTC3Resg8HIiEXUl6you1XTwx8TpX+sw7EwjhN/ddDY6uy/d3DTctxRsvDhvBFP8VN8LzzzHiHwvzGwERKhUShgDo1RGGAevVEoYB69WaRgGr1dpGAavV38YBq9X/+gBq9X/OgBq9X/MgBq9f8+gBq9X/IiA") ;
                        txServer.Selection.Load(sectionContent, TXTextControl.BinaryStreamType.InternalUnicodeFormat);
                    }
                }
                //将已更新完的TX文档输出到文件内
                txServer.Save(prjFileInfo.BaseDir + "施工单位质量承诺书.tx", TXTextControl.StreamType.InternalUnicodeFormat);
            }
        }
        /// <summary>
        /// 更新文件 投标文件查验 交易内容修改
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_4_66(Model.BidderFileInfo prjFileInfo)
        {
            using (TXTextControl.ServerTextControl txServer = new TXTextControl.ServerTextControl())
            {
                //创建一个新的服务器文本处理环境
                txServer.Create();

                //从文件内加载TX文档
                using (System.IO.FileStream tran = new System.IO.FileStream(prjFileInfo.BaseDir + "施工单位质量承诺书.tx", System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
                {
                    txServer.Load(tran, TXTextControl.StreamType.InternalUnicodeFormat);
                    tran.Close();

                }
                //遍历 交易文件检验结论
                foreach (TXTextControl.ApplicationField tamRn in txServer.ApplicationFields.Cast<TXTextControl.ApplicationField>().Where(x => x.Parameters != null && x.Parameters.Length > 1 && x.Parameters[1] == "文件查验结论"))
                {
                    //获取
                    tamRn.Text = "通过";
                    // Parameters[0] is kept and the key in the second slot is replaced. After that
                    // the field no longer matches the "文件查验结论" filter, so a later call leaves it
                    // untouched.
                    tamRn.Parameters = new[] { tamRn.Parameters[0], "7" };
                }


                //将已更新完的TX文档输出到文件内
                txServer.Save(prjFileInfo.BaseDir + "施工单位质量承诺书.tx", TXTextControl.StreamType.InternalUnicodeFormat);
            }
        }
        /// <summary>
        /// 更新查验文件  有关文件行内容限制为两行
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void UpdateBidTx_4_13(Model.BidderFileInfo prjFileInfo)
        {
            using (TXTextControl.ServerTextControl txServer = new TXTextControl.ServerTextControl())
            {
                //创建一个新的服务器文本处理环境
                txServer.Create();

                //从文件内加载TX文档
                using (System.IO.FileStream tran = new System.IO.FileStream(prjFileInfo.BaseDir + "施工单位质量承诺书.tx", System.IO.FileMode.Open, System.IO.FileAccess.ReadWrite))
                {
                    txServer.Load(tran, TXTextControl.StreamType.InternalUnicodeFormat);
                    tran.Close();

                }
                // Without a start position, Find searches from the beginning of the document and
                // returns the first match or -1.
                var idx = txServer.Find("等本单位已经完备的相关文件");
                var idxCheck = txServer.Find("投标文件制作及查验内容：");
                // The label is added only when the phrase exists and the label is not yet present,
                // so running this again does not add a second label or field.
                if (idx != -1 && idxCheck == -1)
                {
                    // The phrase is 13 characters long and the text that replaces it is 26, which
                    // sets where the caret goes below.
                    var len = "等本单位已经完备的相关文件".Length;
                    txServer.Select(idx, len);
                    // The selection holds exactly the phrase, so Replace just appends
                    // "。投标文件制作及查验内容：" to it.
                    txServer.Selection.Text = txServer.Selection.Text.Replace("等本单位已经完备的相关文件", "等本单位已经完备的相关文件。投标文件制作及查验内容：");
                    // The caret goes to one less than the end of the new text. A match at 40 gives
                    // 40 + 26 - 1 = 65.
                    txServer.InputPosition = new TXTextControl.InputPosition(idx + "等本单位已经完备的相关文件。投标文件制作及查验内容：".Length - 1);
                    // The new field shows "有关文件" and carries the parameters {"1", "有关文件"}, the
                    // same two-slot layout that the other methods filter on.
                    var af = new TXTextControl.ApplicationField(TXTextControl.ApplicationFieldFormat.PrefixCharUpper, "PO  CU", "有关文件", new[] { "1", "有关文件" });
                    af.Editable = false;
                    af.Name = "1";
                    af.DoubledInputPosition = true;
                    // Add returns false when the field cannot be inserted. In that case no
                    // colouring is done and the document is saved with only the added label.
                    if (txServer.TextFields.Add(af))
                    {
                        // The field's Start is reduced by one so that the selection covers the
                        // field's characters, which are then coloured blue.
                        txServer.Select((int)af.Start - 1, (int)af.Length);
                        txServer.Selection.ForeColor = System.Drawing.Color.Blue;
                    }
                }


                //将已更新完的TX文档输出到文件内
                txServer.Save(prjFileInfo.BaseDir + "施工单位质量承诺书.tx", TXTextControl.StreamType.InternalUnicodeFormat);
            }
        }

    }
}
