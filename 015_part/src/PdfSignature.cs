/*
 * Checks the digital signatures in a PDF against a list of required signer names. CheckSignature
 * first verifies every signature, adding a message when the signed content has changed, and
 * collects each signer name, certificate expiry and sign time. It then matches each required name
 * against those entries, recording missing signers and certificates that expire on or before kbsj.
 * Any message makes the response fail, and the per-signer summary in TenderContent is returned in
 * both outcomes.
 */
using foxit.pdf;
using foxit.pdf.objects;
using foxit.common.fxcrt;
using foxit.pdf.annots;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Common;

public class PdfSignature
{
    public static RENLAVIK.ModelsDto.ResponseInfoDto CheckSignature(PDFDoc pdfDocument, List<string> Names, string kbsj, string checkName)
    {
        var result = new RENLAVIK.ModelsDto.ResponseInfoDto();
        var message = string.Empty;
        List<(string, string, string)> matchedSigns = new List<(string, string, string)>();
        for (int i = 0; i < pdfDocument.GetSignatureCount(); i++)
        {
            var signature = pdfDocument.GetSignature(i);
            signature.StartVerify(IntPtr.Zero, null);
            var state = signature.GetState();
            // The VerifyNoChange bit is tested after StartVerify, and each signature without it
            // appends its own line, so several changed signatures add several lines.
            if ((state & (uint)Signature.States.e_StateVerifyNoChange) == 0)
            {
                message += "投标文件签章已失效（投标文件内容与签章内容不一致）\r\n";
            }
            string signatureTimeStr = "";
            try
            {
                // A sign time that cannot be read or formatted leaves an empty string instead of
                // stopping the check.
                signatureTimeStr = DateTimeToString(signature.GetSignTime());
                LogHelper.WriteLog($"签章时间原始值：{signatureTimeStr}");
            }
            catch (Exception)
            {
                signatureTimeStr = "";
            }

            // The signer name comes from the Name entry of the V dictionary. An indirect reference
            // is resolved first, then the value is read as a string, a name, or a stream decoded
            // as UTF-8; any other type leaves the name empty.
            PDFObject vobj = ((foxit.pdf.interform.Field)signature).GetDict().GetElement("V");
            PDFObject pobj = vobj == null ? null : vobj.GetDirectObject().GetDict().GetElement("Name");
            string name = "";
            if (pobj != null)
            {
                PDFObject.Type type = pobj.GetType();
                if (type == PDFObject.Type.e_Reference)
                {
                    pobj = pobj.GetDirectObject();
                    type = pobj.GetType();
                }
                if (pobj.GetType() == PDFObject.Type.e_String)
                {
                    name = pobj.GetWideString();
                }
                else if (type == PDFObject.Type.e_Name)
                {
                    name = pobj.GetName();
                }
                else if (pobj.GetType() == PDFObject.Type.e_Stream)
                {
                    var stream = pobj.GetStream();
                    int size = stream.GetDataSize(false);
                    // The stream bytes are copied through unmanaged memory, which is freed in
                    // finally even when GetData returns false.
                    IntPtr buffer = Marshal.AllocHGlobal(size);
                    try
                    {
                        if (stream.GetData(false, (uint)size, buffer))
                        {
                            byte[] byteArray = new byte[size];
                            Marshal.Copy(buffer, byteArray, 0, size);
                            name = System.Text.Encoding.UTF8.GetString(byteArray);
                        }
                    }
                    finally
                    {
                        Marshal.FreeHGlobal(buffer);
                    }
                }
            }
            var guolvcontentYXQ = signature.GetCertificateInfo("ValidPeriodTo");
            Common.LogHelper.WriteLog("签章过期时间：" + guolvcontentYXQ);

            matchedSigns.Add((name, guolvcontentYXQ, signatureTimeStr));
        }

        List<string> messageList = new List<string>();
        List<string> messageList1 = new List<string>();
        foreach (var compareName in Names)
        {
            // The first signature whose name contains the required name is used, so a required
            // name that is part of a longer signer name still matches. When none matches,
            // FirstOrDefault gives the default tuple and the name is listed as missing.
            var matchedSign = matchedSigns.Where(c => c.Item1.Contains(compareName)).FirstOrDefault();
            if (matchedSign == default)
            {
                messageList1.Add(compareName);
                continue;
            }
            // Item2 holds the certificate expiry text, and only when it parses is the expiry
            // reported and compared.
            if (DateTime.TryParse(matchedSign.Item2, out DateTime signingTime))
            {
                result.TenderContent += $"签章人：{compareName}，签章时间：{matchedSign.Item3},过期时间：{signingTime.ToString("yyyy-MM-dd")}" + "\r\n";
                if (!string.IsNullOrEmpty(kbsj))
                {
                    // A certificate that expires on or before kbsj is reported as expired.
                    if(signingTime<=DateTime.Parse(kbsj))
                    {
                        messageList.Add($"{checkName}{compareName}有效期至{signingTime.ToString("yyyy-MM-dd")}已过期");
                    }
                }
            }
            else
            {
                // An unparseable expiry still adds the signer and sign time to TenderContent, but
                // without a trailing line break.
                result.TenderContent += $"签章人：{compareName}，签章时间：{matchedSign.Item3}";
            }
        }
        if (messageList1.Count > 0)
        {
            message += $"{checkName}{string.Join("、", messageList1)}未找到签章\r\n";
        }
        if (messageList.Count > 0)
        {
            message += string.Join("\r\n", messageList);
        }
        if (!string.IsNullOrEmpty(message))
        {
            // The failure response carries the trimmed message and a single detail on page 1 with
            // empty text.
            return new RENLAVIK.ModelsDto.ResponseInfoDto
            {
                TenderContent = result.TenderContent,
                Message = message.TrimEnd(),
                IsSuccess = false,
                CheckDetails = new List<RENLAVIK.ModelsDto.CheckDetailDto>
                {
                    new RENLAVIK.ModelsDto.CheckDetailDto { Page=1, Text="" }
                }
            };
        }
        return new RENLAVIK.ModelsDto.ResponseInfoDto
        {
            TenderContent = result.TenderContent
        };
    }

    private static string DateTimeToString(foxit.common.DateTime datetime)
    {
        // The fields are written without zero padding in year/month/day-hour:minute:second order,
        // so a minute value of 5 appears as "5".
        var str = string.Format("{0}/{1}/{2}-{3}:{4}:{5}", datetime.year, datetime.month, datetime.day, datetime.hour, datetime.minute,
            datetime.second);
        return str;
    }
}
