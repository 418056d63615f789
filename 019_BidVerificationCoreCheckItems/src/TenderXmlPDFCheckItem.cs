/*
 * Checks a tender's project-leader data against the bid requirements. Check runs TenderXmlCheck.
 * In the non-interface mode, the bid value read via CheckContent must contain the tender value
 * read via Ext1, and the bid grade must not sit earlier than the tender grade in
 * CCertificateLevel; on failure the offending text is highlighted in the tender PDF. In interface
 * mode, unless the Tools setting is on, four remote data APIs are called in a fixed order. Each
 * appends a numbered section (3 to 6) to one shared report string passed by ref and returns error
 * text on failure, and the last two add rule violations to a shared message string.
 */
using System.Xml.Serialization;
using BidVerificationCore.CheckItems;
using Common;
using RENLAVIK.Repository;
using RENLAVIK.ModelsDto;
using System.Xml.Linq;
using BidVerificationCore.Base;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BidVerificationCore.CheckItems
{
    //校验投标文件包含的投标函是否满足要求
    public class TenderXmlPDFCheckItem : CheckItem
    {
        public TenderXmlPDFCheckItem()
        {

        }
        public TenderXmlPDFCheckItem(CheckItemParamsDto CheckItemParamsDto, ProjectBase project):base(CheckItemParamsDto,project)
        {
        }
        public override ResponseInfoDto Check()
        {
            ResponseInfoDto check = TenderXmlCheck();
            // TenderXmlCheck applies SetResponseDetails on most of its paths; applying it here
            // with the result's own Accordance also covers the early return taken on a grade
            // mismatch.
            SetResponseDetails(check, check.Accordance, true);
            return check ?? new ResponseInfoDto();
        }

        public virtual ResponseInfoDto TenderXmlCheck()
        {
            // 获取单个分类的页码列表
            ResponseInfoDto result = GetResponseInfo("", "通过", true);
            // These page numbers limit where every PDF highlight in this method searches.
            var categoryPageNumbers = this.GetPageNumbersForCategory(CheckItemParamsDto.CategoryRange);

            // Index 0 of each array is a certificate grade code. blCode[1] reads the tender
            // leader's ID number, and wjCode[1] is a fallback source for the bid grade.
            string[] blCode = new string[] {"CT0102002407" ,"CT0102002414" };
            string[] wjCode = new string[] { "CZ0102014503", "CZ0102014505" };
            var bidContent= Project.GetBidDataByColumn(Common.Utils.TranslateCode(CheckItemParamsDto.CheckContent, Project.ProjType));
            var tenderContent = Project.GetTenderDataByColumn(Common.Utils.TranslateCode(CheckItemParamsDto.Ext1, Project.ProjType));

            var bidZzzzdj = Project.GetBidDataByColumn(Common.Utils.TranslateCode(wjCode[0], Project.ProjType));
            var tenderZzzzdj = Project.GetTenderDataByColumn(Common.Utils.TranslateCode(blCode[0], Project.ProjType));
            // A bid grade that is a key of DictCertificateLevel is replaced by its mapped value.
            // Otherwise the grade is read again from the second bid code, with no mapping.
            if (Common.Constant.DictCertificateLevel.ContainsKey(bidZzzzdj))
                bidZzzzdj = Common.Constant.DictCertificateLevel[bidZzzzdj];
            else
                bidZzzzdj = Project.GetBidDataByColumn(Common.Utils.TranslateCode(wjCode[1], Project.ProjType));
            if (!InternalIntf)
            {
                // An empty tender value passes, since every string contains the empty string.
                if (!bidContent.Contains(tenderContent))
                {
                    // If no PDF operator is loaded, a plain failure result is used instead.
                    result = Project.TenderMainTextPdfOperate?.HighlightText(CheckItemParamsDto.Pattern, tenderContent, categoryPageNumbers) ?? GetResponseInfo("", "不通过", false);
                    result.Accordance = bidContent;
                }
                // The grade comparison runs only when the content check passed, so a content
                // failure is never replaced by a grade failure.
                if (result.IsSuccess) {
                    // Grades are compared by position in CCertificateLevel, and the check fails
                    // when the bid grade sits earlier than the tender grade. For example,
                    // positions 0 for the bid and 1 for the tender give 0 < 1, a failure. An
                    // absent value gives -1, so an unlisted tender grade never fails, while an
                    // unlisted non-empty bid grade fails against any listed tender grade.
                    if (!string.IsNullOrEmpty(bidZzzzdj) && Common.Constant.CCertificateLevel.IndexOf(bidZzzzdj) < Common.Constant.CCertificateLevel.IndexOf(tenderZzzzdj))
                    {
                        // The lookbehind pattern highlights the text after the
                        // registered-constructor grade label in the tender PDF, stopping at a
                        // full-width bracket or whitespace.
                        result = Project.TenderMainTextPdfOperate?.HighlightText(@"(?<=注册建造师执业资格等级\s*)[^（\s]+", tenderZzzzdj, categoryPageNumbers) ?? GetResponseInfo("", "不通过", false);
                        result.Accordance = bidZzzzdj;
                        // Returning here skips the SetResponseDetails call at the end of this
                        // method; Check applies it instead.
                        return result;
                    }

                }
            }
            else
            {
                #region 验证项目负责人信息
                // When the Tools setting is true, this branch does nothing and the initial passing
                // result is returned unchanged.
                bool tools = ObjectConvert.ToBool(ConfigurationHelper.Configuration["RENLAVIKConsole:Tools"]);
                if (!tools)
                {
                    var xmfzrzjh = Project.GetTenderDataByColumn(Common.Utils.TranslateCode(blCode[1], Project.ProjType));//投标文件中的证件号
                    var kbsj = Project.GetBidDataByItem(Common.Utils.TranslateCode("CZ01020058", Project.ProjType));//开标时间
                    // Everything from the first 'T' onward is cut, so yyyy-MM-ddTHH:mm:ss becomes
                    // yyyy-MM-dd. A 'T' at position 0 is left in place.
                    if (kbsj.IndexOf('T') > 0)
                    {
                        kbsj = kbsj.Substring(0, kbsj.IndexOf('T'));
                    }
                    // The bid item holds XML. The first 数据项子目 element whose 数据项名称 attribute
                    // contains the translated adjacent-section question is taken, and isAccept is
                    // true only when its value is exactly 是.
                    var xmjlrzryqkItemXmLxxx = XElement.Parse(Project.GetBidDataByItem(Common.Utils.TranslateCode("CZ01020142", Project.ProjType)))
                        .Descendants("数据项子目")?.Where(c => c.Attribute("数据项名称").Value.Contains(Common.Utils.TranslateCode("是否接受项目负责人有同一工程相邻分段发包或者分期施工的工程", Project.ProjType)))?.FirstOrDefault();
                    var isAccept = xmjlrzryqkItemXmLxxx != null && xmjlrzryqkItemXmLxxx.Value.ToString() == "是";
                    //接口获取
                    string message = "";
                    string gettingMessage = "";
                    string err = "";

                    //负责人证件信息
                    err += this.GetLeaderLicense(xmfzrzjh, bidContent, bidZzzzdj, kbsj, ref gettingMessage, ref message);
                    //负责人职称信息
                    err += this.GetLeaderTitle(xmfzrzjh, ref gettingMessage, ref message);
                    //在建分段项目
                    err += this.GetBuildingProject(xmfzrzjh, isAccept, Project.ProjectInfo.ProjectCode, ref gettingMessage, ref message);
                    //合同变更信息
                    err += this.GetChangedProject(xmfzrzjh, kbsj, ref gettingMessage, ref message);
                    // API errors take precedence over rule violations. The result gets Error
                    // status while still marked successful, and any violation text in message is
                    // not placed in the result.
                    if (!string.IsNullOrEmpty(err))
                    {
                        result = GetResponseInfo("", "项目负责人信息接口获取失败:" + err, true, null, Common.CheckStatus.Error);
                        Common.LogHelper.WriteLog("项目负责人信息接口获取失败原因：" + err);
                    }
                    else if (!string.IsNullOrEmpty(message))
                    {
                        // Without errors, any violation text from the building-project or
                        // contract-change checks fails the item with that text.
                        result = GetResponseInfo("", message, false);
                    }
                    var bidgetXmjlxxxx = Project.GetBidDataByItem(Common.Utils.TranslateCode("CZ01020027", Project.ProjType));//项目经理信息-是否法定代表人
                    var tenderName = Project.GetTenderDataByColumn(Common.Utils.TranslateCode("CT0102002401", Project.ProjType));
                    var tenderCertificateType = Project.GetTenderDataByColumn(Common.Utils.TranslateCode("CT0102002413", Project.ProjType));
                    // The report is set whatever the outcome; batch projects prefix it with the
                    // project code followed by the child code.
                    result.TenderContent = $"{(Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "")}项目负责人信息:\r\n" +
                        $"1)姓名：{tenderName}\r\n" +
                        $"2)证件类型：{tenderCertificateType}，证件号码：{xmfzrzjh}\r\n"
                        + $"{gettingMessage}";

                    result.BidContent = $"招标文件投标人须知的项目负责人资格：{bidgetXmjlxxxx}";

                }
                #endregion
            }
            this.SetResponseDetails(result, result.Accordance, true);
            return result;
        }



        /// <summary>
        /// Queries registration certificates for the ID number and appends section 3 to
        /// tenderContent. Returns an empty string on success or when nothing is found, and error
        /// text otherwise.
        /// </summary>
        public string GetLeaderLicense(string zjh, string profession, string level, string kbsj, ref string tenderContent, ref string message)
        {
            string returnMessage = string.Empty;
            // The heading is appended before the token request, so a token failure leaves the
            // heading with no body.
            tenderContent += $"3)注册证书信息（接口获取时间：{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}）：\r\n";

            try
            {
                FileUpload fileUpload = new FileUpload();
                // GetApiToken reports failure by filling returnMessage, which is then returned as
                // the error.
                string token = fileUpload.GetApiToken(ref returnMessage);
                if (!string.IsNullOrEmpty(returnMessage))
                {
                    return returnMessage;
                }
                string newUrl = ConfigurationHelper.Configuration["RENLAVIKConsole:DataApiAddress"] + "ALSATRORyzgDataApi/v1/GetRyZcxxByZjh";
                var listdatas = new
                {
                    zjh
                };
                string postDataStr = JsonConvert.SerializeObject(listdatas);
                this.InsertSystemLog(postDataStr, newUrl, "GetRyZcxxByZjh接口参数", "1");
                // The POST runs on a pool thread and this method blocks until the response string
                // is ready.
                string retres = System.Threading.Tasks.Task.Run(() => Utils.HttpPost(newUrl, postDataStr, token, "AppAuthorization")).GetAwaiter().GetResult();
                this.InsertSystemLog(retres, newUrl, "GetRyZcxxByZjh接口返回结果", "1");
                var json = JsonConverter.ConvertJsonToDictionary(retres);
                // Success is the code 200. If the parsed dictionary is null, the null-conditional
                // chain makes this false, the message lookup falls back to an empty string, and
                // that empty string is returned.
                if (json?["code"].ToString() == "200")
                {
                    if (json.TryGetValue("data", out var data))
                    {
                        if (data is List<object> objarray)
                        {
                            for (int i = 0; i < objarray.Count; i++)
                            {
                                // An entry that is not a dictionary becomes an empty dictionary,
                                // so every field of it is looked up as missing.
                                Dictionary<string, object> jsoninerArry = objarray[i] as Dictionary<string, object> ?? new Dictionary<string, object>() ;
                                #region zczyData转换
                                var zhuanye = "";
                                // Registered specialities are the zszy values of zczyData joined
                                // with commas. Any failure, such as a missing or non-list
                                // zczyData, leaves the speciality blank without stopping the loop.
                                try
                                {
                                    var zczyData = jsoninerArry["zczyData"] as List<object>;
                                    zhuanye = string.Join(",", zczyData.Select(c => (c as Dictionary<string, object>)?["zszy"].ToString()));
                                }
                                catch (Exception)
                                {
                                }
                                #endregion 
                                // Entry i becomes sub-sections 3.(i+1) through 3.(i+1).6, so the
                                // second certificate is numbered 3.2.
                                tenderContent += $"3.{i + 1}）证书名称：{jsoninerArry.GetValueOrDefault("zczylx_desc").ToStringEx()}\r\n"
                                    + $"3.{i + 1}.1）证书编号：{jsoninerArry.GetValueOrDefault("zcbh").ToStringEx()}\r\n"
                                    + $"3.{i + 1}.2）注册单位：{jsoninerArry.GetValueOrDefault("dwmc").ToStringEx()}\r\n"
                                    + $"3.{i + 1}.3）注册编号/执业印章号：{jsoninerArry.GetValueOrDefault("zyyzh").ToStringEx()}\r\n"
                                    + $"3.{i + 1}.4）注册专业：{zhuanye}\r\n"
                                    + $"3.{i + 1}.5）证书等级：{jsoninerArry.GetValueOrDefault("zgdj_desc").ToStringEx()}\r\n"
                                    + $"3.{i + 1}.6）有效期：{jsoninerArry.GetValueOrDefault("zcyxq").ToStringEx()}\r\n";
                            }
                            // An empty list, a data value that is not a list and an absent data
                            // key all append the same not-found line and still count as success.
                            if (objarray.Count == 0)
                            {
                                tenderContent += $"未找到项目负责人注册证书信息。\r\n";
                            }
                        }
                        else
                        {
                            tenderContent += $"未找到项目负责人注册证书信息。\r\n";
                        }
                    }
                    else
                    {
                        tenderContent += $"未找到项目负责人注册证书信息。\r\n";
                    }
                    return "";
                }
                else
                {
                    returnMessage = json?["message"].ToStringEx() ?? "" ;
                    tenderContent += $"接口调用失败{returnMessage}，无法获取注册证书信息。\r\n";
                    return returnMessage;
                }
            }
            catch (Exception ex)
            {
                // Any exception is returned as its message, stack trace and inner exception text,
                // which the caller reports as an error.
                returnMessage = ex.Message + ex.StackTrace + ex.InnerException;
                tenderContent += $"接口调用失败{returnMessage}，无法获取注册证书信息。\r\n";
                return returnMessage;
            }
        }
        /// <summary>
        /// Queries professional titles for the ID number and appends section 4. Unlike the other
        /// three calls, success here is the code 0.
        /// </summary>
        public string GetLeaderTitle(string zjh, ref string tenderContent, ref string message)
        {
            string returnMessage = string.Empty;
            tenderContent += $"4)职称信息（接口获取时间：{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}）：\r\n";
            try
            {
                FileUpload fileUpload = new FileUpload();
                string token = fileUpload.GetApiToken(ref returnMessage);
                if (!string.IsNullOrEmpty(returnMessage))
                {
                    return returnMessage;
                }
                string newUrl = ConfigurationHelper.Configuration["RENLAVIKConsole:DataApiAddress"] + "ALSATRORyjdDataApi/v1/GetRyjbxx_idcardxx";
                var listdatas = new
                {
                    zjh
                };
                string postDataStr = JsonConvert.SerializeObject(listdatas);
                this.InsertSystemLog(postDataStr, newUrl, "GetRyjbxx_idcardxx接口参数", "1");
                string retres = System.Threading.Tasks.Task.Run(() => Utils.HttpPost(newUrl, postDataStr, token, "AppAuthorization")).GetAwaiter().GetResult();
                this.InsertSystemLog(retres, newUrl, "GetRyjbxx_idcardxx接口返回结果", "1");
                var json = JsonConverter.ConvertJsonToDictionary(retres);
                if (json?["code"].ToString() == "0")
                {

                    // The data value is turned back into text and parsed again. A result that is
                    // not a JArray counts as empty, and only the first element's ryzcxx list is
                    // read.
                    var data = JsonConvert.DeserializeObject(json?["data"].ToString()) as JArray;
                    if (data != null && data.Count > 0)
                    {
                        if (data[0]["ryzcxx"] is JArray objarray)
                        {
                            for (int i = 0; i < objarray.Count; i++)
                            {
                                var jsoninerArry = objarray[i];
                                tenderContent += $"4.{i + 1}）职称：{ObjectConvert.ToStringEx(jsoninerArry["zc"])}\r\n"
                                    + $"4.{i + 1}.1）证书编号：{ObjectConvert.ToStringEx(jsoninerArry["zsbh"])}\r\n"
                                    + $"4.{i + 1}.2）职称通过（批准）日期：{ObjectConvert.ToStringEx(jsoninerArry["tgrq"])}\r\n"
                                    + $"4.{i + 1}.3）制（发）证机构：{ObjectConvert.ToStringEx(jsoninerArry["fzjg"])}\r\n";
                            }
                            // When the first element has no ryzcxx array, neither entries nor the
                            // not-found line are appended under the heading.
                            if (objarray.Count == 0)
                            {
                                tenderContent += $"未找到相关信息。\r\n";
                            }
                        }
                    }
                    if (data == null || data.Count == 0)
                    {
                        tenderContent += $"未找到相关信息。\r\n";
                    }

                    return "";
                }
                else
                {
                    returnMessage = json?["message"].ToStringEx() ?? "";
                    tenderContent += $"接口调用失败{returnMessage}，无法获取职称信息。\r\n";
                    return returnMessage;
                }
            }
            catch (Exception ex)
            {
                returnMessage = ex.Message + ex.StackTrace + ex.InnerException;
                tenderContent += $"接口调用失败{returnMessage}，无法获取职称信息。\r\n";
                return returnMessage;
            }
        }

        /// <summary>
        /// Queries contracts held by the leader (request flag zbxs 1) and appends section 5. Adds a
        /// violation to message when the leader has a project under construction that the
        /// adjacent-section exemption does not cover.
        /// </summary>
        public string GetBuildingProject(string xmfzrzjh, bool isAccept, string projectCode, ref string tenderContent, ref string message)
        {
            var returnMessage = string.Empty;
            //在建分段项目
            try
            {
                FileUpload fileUpload = new FileUpload();
                string token = fileUpload.GetApiToken(ref returnMessage);
                if (!string.IsNullOrEmpty(returnMessage))
                {
                    return returnMessage;
                }
                string newUrl = ConfigurationHelper.Configuration["RENLAVIKConsole:DataApiAddress"] + "ALSATROProjectManagerDataApi/v1/GetHtxxByXmfzr";
                var listdatas = new
                {
                    xmfzrzjh,
                    zbxs = "1"
                };
                string postDataStr = JsonConvert.SerializeObject(listdatas);
                this.InsertSystemLog(postDataStr, newUrl, "GetHtxxByXmfzr接口参数", "1");
                string retres = System.Threading.Tasks.Task.Run(() => Utils.HttpPost(newUrl, postDataStr, token, "AppAuthorization")).GetAwaiter().GetResult();
                this.InsertSystemLog(retres, newUrl, "GetHtxxByXmfzr接口返回结果", "1");

                var json = JsonConverter.ConvertJsonToDictionary(retres);
                if (json?["code"].ToString() == "200")
                {
                    // The htxx list sits inside the data object. Missing data, data that is not an
                    // object and an absent htxx all report no project under construction, as does
                    // an htxx that is not a list.
                    if (json.TryGetValue("data", out var data) && data != null && (data as Dictionary<string, object>)?.TryGetValue("htxx", out var htxx) == true)
                    {
                        if (htxx is List<object> htxxarray)
                        {
                            if (htxxarray.Count > 0)
                                tenderContent += $"5）有无在建项目：有在建项目（接口获取时间：{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}）：\r\n";
                            else
                                tenderContent += $"5）有无在建项目：无在建项目（接口获取时间：{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}）：\r\n";
                            // The report numbers (bjbh) are gathered so the adjacent-section
                            // exemption can compare them with projectCode.
                            List<string> hoticeCodes = new List<string>();
                            for (int i = 0; i < htxxarray.Count; i++)
                            {
                                var jsoninerArry = htxxarray[i] as Dictionary<string, object> ?? new Dictionary<string, object>();
                                hoticeCodes.Add(jsoninerArry.GetValueOrDefault("bjbh").ToStringEx());
                                tenderContent += $"5.{i + 1}）项目名称：{jsoninerArry.GetValueOrDefault("xmmc").ToStringEx()}\r\n"
                                    + $"5.{i + 1}.1）报建编号：{jsoninerArry.GetValueOrDefault("bjbh").ToStringEx()}\r\n"
                                    + $"5.{i + 1}.2）合同信息报送编号：{jsoninerArry.GetValueOrDefault("wsslbh").ToStringEx()}\r\n";
                            }
                            if (htxxarray.Count > 0)
                            {
                                // If the tender accepts adjacent sections, only contracts whose
                                // bjbh differs from projectCode count. For example, bjbh values P
                                // and Q with projectCode P leave Q, so a violation is added, while
                                // a lone P adds none. Without acceptance, any contract is a
                                // violation.
                                if (isAccept)
                                {
                                    //相邻分段发包的剔除
                                    if (hoticeCodes.Where(c => c != projectCode).Count() > 0)
                                    {
                                        message += $"{(Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "")}项目负责人有本市在建项目。\r\n";
                                    }
                                }
                                else
                                {
                                    message += $"{(Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "")}项目负责人有本市在建项目。\r\n";
                                }

                            }
                        }
                        else
                        {
                            tenderContent += $"5）有无在建项目：无在建项目（接口获取时间：{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}）\r\n";
                        }
                    }
                    else
                    {
                        tenderContent += $"5）有无在建项目：无在建项目（接口获取时间：{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}）\r\n";
                    }
                    return "";
                }
                else
                {
                    returnMessage = json?["message"].ToStringEx() ?? "";
                    // On a non-200 code or an exception, the section states that nothing was
                    // obtained and the error text is returned.
                    tenderContent += $"5）有无在建项目：（接口获取时间：{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}）：\r\n未获取相关信息。\r\n";
                    return returnMessage;
                }
            }
            catch (Exception ex)
            {
                returnMessage = ex.Message + ex.StackTrace + ex.InnerException;
                tenderContent += $"5）有无在建项目：（接口获取时间：{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}）：\r\n未获取相关信息。\r\n";
                return returnMessage;
            }
        }

        /// <summary>
        /// Queries contract changes for the leader and appends section 6. Flags a violation when a
        /// qualifying change falls fewer than 180 days before the opening date.
        /// </summary>
        public string GetChangedProject(string xmfzrzjh, string kbsj, ref string tenderContent, ref string message)
        {
            //合同变更信息
            var returnMessage = string.Empty;
            tenderContent += $"6）本市进场招标项目合同变更情况（接口获取时间：{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}）：\r\n";

            try
            {
                FileUpload fileUpload = new FileUpload();
                string token = fileUpload.GetApiToken(ref returnMessage);
                if (!string.IsNullOrEmpty(returnMessage))
                {
                    return returnMessage;
                }
                string newUrl = ConfigurationHelper.Configuration["RENLAVIKConsole:DataApiAddress"] + "ALSATROProjectManagerDataApi/v1/GetBgxxByXmfzrzjh";
                var listdatas = new
                {
                    xmfzrzjh,
                    zbxs = "1"
                };
                string postDataStr = JsonConvert.SerializeObject(listdatas);
                this.InsertSystemLog(postDataStr, newUrl, "GetBgxxByXmfzrzjh接口参数", "1");
                string retres = System.Threading.Tasks.Task.Run(() => Utils.HttpPost(newUrl, postDataStr, token, "AppAuthorization")).GetAwaiter().GetResult();
                this.InsertSystemLog(retres, newUrl, "GetBgxxByXmfzrzjh接口返回结果", "1");

                var json = JsonConverter.ConvertJsonToDictionary(retres);
                if (json?["code"].ToString() == "200")
                {

                    // The pattern match binds htxxarray only when data is a dictionary whose bgxx
                    // is a list; every other shape reports no changed project.
                    if (json.TryGetValue("data", out var data) && data != null && (data as Dictionary<string, object>)?.TryGetValue("bgxx", out var htxx)==true && htxx is List<object> htxxarray)
                    {
                        bool changedFiveMonth = false;
                        for (int i = 0; i < htxxarray.Count; i++)
                        {
                            var jsoninerArry = htxxarray[i] as Dictionary<string, object> ?? new Dictionary<string, object>();

                            // Only entries with an empty zgbdh and htlx 1 whose bjbh and bdh pass
                            // SwbDataUtils.IsGkzbxm are listed and timed.
                            if (string.IsNullOrEmpty(jsoninerArry.GetValueOrDefault("zgbdh").ToStringEx())
                               && jsoninerArry.GetValueOrDefault("htlx").ToStringEx() == "1")
                            {
                                var bjbh = jsoninerArry.GetValueOrDefault("bjbh").ToStringEx();
                                var bdh = jsoninerArry.GetValueOrDefault("bdh").ToStringEx();
                                if (SwbDataUtils.IsGkzbxm(bjbh, bdh))
                                {
                                    // Days are counted from the change date bgrq to kbsj. A change
                                    // 100 days before opening gives 100 < 180 and sets the flag,
                                    // and a change after opening gives a negative count, which
                                    // also sets it. An unparsable date throws and is returned as
                                    // an error.
                                    changedFiveMonth |= (DateTime.Parse(kbsj) - DateTime.Parse(jsoninerArry.GetValueOrDefault("bgrq").ToStringEx())).Days < 180;
                                    // Numbering follows the index in the full list, so skipped
                                    // entries leave gaps: qualifying first and third entries print
                                    // as 6.1 and 6.3.
                                    tenderContent += $"6.{i + 1}）项目名称：{jsoninerArry.GetValueOrDefault("xmmc").ToStringEx()}\r\n"
                                        + $"6.{i + 1}.1）合同信息报送编号：{jsoninerArry.GetValueOrDefault("wsslbh").ToStringEx()}\r\n"
                                        + $"6.{i + 1}.2）变更日期：{jsoninerArry.GetValueOrDefault("bgrq").ToStringEx()}\r\n";
                                }
                            }
                        }
                        // The no-change line appears only for an empty list; a list in which no
                        // entry qualifies leaves the heading with nothing under it.
                        if (htxxarray.Count == 0)
                        {
                            tenderContent += $"无变更项目。\r\n";
                            return "";
                        }


                        if (changedFiveMonth)
                        {
                            message += $"{(Project.ProjectInfo.IsBatchProject ? Project.ProjectInfo.ProjectCode + Project.ProjectInfo.ProjectChildCode : "")}项目负责人在本市其他中标的项目合同履行过程中发生变更的，且变更时间距投标截止当日不足180天。\r\n";
                        }
                        return "";
                    }
                    tenderContent += $"无变更项目。\r\n";
                    return "";
                }
                else
                {
                    returnMessage = json?["message"].ToStringEx() ?? "";
                    tenderContent += $"接口调用失败{returnMessage}，无法获取变更项目信息。\r\n";
                    return returnMessage;
                }
            }
            catch (Exception ex)
            {
                returnMessage = ex.Message + ex.StackTrace + ex.InnerException;
                tenderContent += $"接口调用失败{returnMessage}，无法获取变更项目信息。\r\n";
                return returnMessage;
            }
        }
    }
}
