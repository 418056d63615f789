/*
 * Reads the content of a password-protected zip package and transfers it into a bidder project,
 * then sends the project result to the server. IsGtChb checks whether a file is such a package.
 * GetGtZbData extracts a package into a fresh temporary folder, copies its data files into a "chb"
 * subfolder, and returns the deserialized content. IsGtZbInfoDiff builds display styles that mark
 * differences from the project, and ApplyGtZbInfo writes the package values into the project's
 * named entries. PostZbResultData later reads the stored contentInfo.json back and posts it
 * together with a PDF.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using FileVerification.Common;
using FileVerification.Model;
using System.Windows;
using System.Windows.Media;
using System.Configuration;

namespace FileVerification.Business.TorreTec
{
    /// <summary>
    /// 章文件数据交互管理类
    /// </summary>
    public partial class TorreTecManager
    {
        /// <summary>
        /// 使用新的版本号请求接口
        /// </summary>
        public static bool IsNewPostVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Stays null until ServerUrl is first read.
        /// </summary>
        private static string serverUrlCache;

        /// <summary>
        /// 后台服务器域名
        /// </summary>
        public static string ServerUrl
        {
            get
            {
                // A missing or empty setting leaves the cache empty, so every later read queries
                // AppSettings again.
                if (string.IsNullOrEmpty(serverUrlCache))
                {
                    // PostZbResultData uses this URL as the base for its result request.
                    serverUrlCache = System.Configuration.ConfigurationManager.AppSettings["FwNoNewUrl"];
                }
                return serverUrlCache;
            }
        }

        /// <summary>
        /// 新平台域名
        /// </summary>
        private static string gtXgptServerUrlCache;

        /// <summary>
        /// 新平台域名
        /// </summary>
        public static string GtXgptServerUrl
        {
            get
            {
                if (string.IsNullOrEmpty(gtXgptServerUrlCache))
                {
                    gtXgptServerUrlCache = System.Configuration.ConfigurationManager.AppSettings["GtXgptServerUrl"];
                }
                return gtXgptServerUrlCache;
            }
        }

        #region get gt项目属性

        /// <summary>
        /// 是否是章文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsGtChb(string fileName)
        {
            try
            {
                // Each call extracts into a new GUID-named folder, so repeated checks never share
                // or overwrite each other's files.
                string tmpPathFull = AppDomain.CurrentDomain.BaseDirectory + FileVerification.EnvironmentUtil.EnvUtilities.GetTmpPath() + Guid.NewGuid().ToString();

                ZipHelper.UnZipFiles(fileName, tmpPathFull, false, "<zip-password>");

                // The package counts as valid only if contentInfo.json sits at the top level of
                // the extracted folder.
                return File.Exists(tmpPathFull + "/contentInfo.json");
            }
            catch (Exception)
            {
                // Any failure, including a wrong password or a corrupt zip, ends up as this one
                // generic message.
                throw new Exception("浏览Gt章文件时出错，请联系制作方重新提供可用的文件");
            }
        }

        public static string GtZipPassword;

        /// <summary>
        /// HTML文档目录名
        /// </summary>
        public static string ChbDocDirName = "ChbDocDirName";

        /// <summary>
        /// 读取Gt内容数据
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static GtZbInfo GetGtZbData(BidderFileInfo prjFile, string fileName, out string chbDir)
        {
            // Uses the same GUID-based extraction as IsGtChb. The folder is returned to the caller
            // through chbDir.
            string tmpPathFull = AppDomain.CurrentDomain.BaseDirectory + FileVerification.EnvironmentUtil.EnvUtilities.GetTmpPath() + Guid.NewGuid().ToString();

            ZipHelper.UnZipFiles(fileName, tmpPathFull, false, "<zip-password>");
            string torreTecFile = tmpPathFull + "/contentInfo.json";
            // Only the first file that matches the pattern is used as the logo.
            string torreTecPicFile = Directory.EnumerateFiles(tmpPathFull, "ECSG_HTG_BZJC*.png").FirstOrDefault();
            chbDir = tmpPathFull + "/chb";
            if (!Directory.Exists(chbDir))
            {
                Directory.CreateDirectory(chbDir);
            }
            if (!string.IsNullOrEmpty(torreTecPicFile))
            {
                FileHelper.FileCopy(torreTecPicFile, chbDir + "/chbLogo.png");
                // The .sha256 file is expected to sit beside the logo with the same base name.
                FileHelper.FileCopy(Path.ChangeExtension(torreTecPicFile, ".sha256"), chbDir + "/chbLogo.sha256");
            }
            FileHelper.FileCopy(torreTecFile, chbDir + "/contentInfo.json");
            string docFileFullPath = Path.Combine(tmpPathFull, TorreTecManager.ChbDocDirName);
            if (Directory.Exists(docFileFullPath))
            {
                // 复制文件夹
                FileHelper.CopyDirectory(docFileFullPath, Path.Combine(chbDir, TorreTecManager.ChbDocDirName), true);
            }
            // The content is parsed twice: first as a JObject to pick out its "content" property,
            // then as GtZbInfo from that property's compact text.
            var torreTec = JObject.Parse(File.ReadAllText(torreTecFile));

            GtZbInfo result = JsonHelper.Deserialize<GtZbInfo>(torreTec["content"].ToString(Newtonsoft.Json.Formatting.None));
            if (!string.IsNullOrEmpty(result.bidderSocialCreditNo))
            {
                // Full-width commas are turned into ASCII commas, so "A，B" and "A,B" both split
                // into two codes.
                string[] arr = result.bidderSocialCreditNo.Replace("，", ",").Split(',');
                // The check ignores case and leading spaces, so a code such as " z123" also
                // triggers the exception.
                bool isZStr = arr.Any(p => p.Trim().ToLower().StartsWith("z"));
                if (isZStr)
                {
                    throw new Exception("投标人统一社会信用代码不符合编码规则，请联系招标代理!");
                }

            }
            if (prjFile.TemplateFileType == TemplateFileType.Zj)
            {
                if (result.projectInvestmentTotalAmount.HasValue)
                {
                    // Rounds to four decimals with midpoints away from zero, e.g. 3.14159 becomes
                    // 3.1416.
                    result.projectInvestmentTotalAmount = Math.Round(result.projectInvestmentTotalAmount.Value, 4, MidpointRounding.AwayFromZero);
                }
            }
            else if (prjFile.TemplateFileType == TemplateFileType.Sw && prjFile.ProjectInfoList.Any(v => v.Name == "impExhibitionAttach"))
            {
                // Every Sw project that has an impExhibitionAttach entry stops here. Only the
                // message text depends on needQualificationPreApproval.
                throw new Exception("导入错误，您的友讯达章是" + (result.needQualificationPreApproval == "无" ? "有资审评定结果" : "无资审评定结果") + "章，请联系你的友讯达代理重新导出章后再导入！");
            }
            if (prjFile.ProjectInfoList.FirstOrDefault(p => p.Name == "bidSectionList") != null)
            {
                //有标段列表时显示附加标段
                result.additionalRemark = "标段列表";
            }
            return result;
        }

        /// <summary>
        /// 判断投标文件造价信息与章文件的造价信息是否一致
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="zbInfo"></param>
        /// <returns></returns>
        public static bool IsGtZbInfoDiff(BidderFileInfo prjFile, GtZbInfo zbInfo, out GtZbInfoStyle zbInfoStyle)
        {
            // Stays false when either argument is null. In that case the style object keeps all of
            // its defaults.
            bool result = false;
            zbInfoStyle = new GtZbInfoStyle();

            if (prjFile != null && zbInfo != null)
            {
                var zbProperties = zbInfo.GetType().GetProperties();
                var zbStyleProperties = zbInfoStyle.GetType().GetProperties();

                foreach (var proInfo in zbProperties)
                {
                    object[] attributes = proInfo.GetCustomAttributes(false);
                    // Only properties that have GtValueAttribute and lack GtNotValueAttribute are
                    // compared. These are the same properties that ApplyGtZbInfo overwrites
                    // unconditionally.
                    if (!attributes.Any(p => p is GtNotValueAttribute))
                    {
                        if (attributes.Any(p => p is GtValueAttribute))
                        {
                            var projectNumber = prjFile.ProjectInfoList.FirstOrDefault(p => p.Name == proInfo.Name);
                            if (projectNumber != null)
                            {
                                // Both sides are compared as strings, and null counts as "". A
                                // null project value and an empty package value therefore match.
                                if ((projectNumber.Value ?? "") != (proInfo.GetValue(zbInfo).ToSafeString() ?? ""))
                                {
                                    result = true;
                                    // Style properties are found by naming convention: a property
                                    // X is paired with X_ForegroundBrush and X_Height on
                                    // GtZbInfoStyle.
                                    var fColorProInfo = zbStyleProperties.FirstOrDefault(p => p.Name == proInfo.Name + "_ForegroundBrush");
                                    if (fColorProInfo != null)
                                    {
                                        fColorProInfo.SetValue(zbInfoStyle, Brushes.Red);
                                    }
                                }
                                // The height is set for every matched property, whether or not its
                                // value differs. Properties with no project entry keep their
                                // default height.
                                var heightProInfo = zbStyleProperties.FirstOrDefault(p => p.Name == proInfo.Name + "_Height");
                                if (heightProInfo != null)
                                {
                                    heightProInfo.SetValue(zbInfoStyle, new GridLength(26));
                                }
                            }
                        }
                    }
                }

                if (string.IsNullOrEmpty(zbInfo.additionalRemark))
                {
                    zbInfoStyle.additionalRemarkHeight = new GridLength(0);
                }
            }

            return result;
        }
        #endregion
        /// <summary>
        /// 应用Gt章内容数据到项目中
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="zbInfo"></param>
        public static void ApplyGtZbInfo(BidderFileInfo prjFile, GtZbInfo zbInfo)
        {
            // Package properties are matched to project entries by exact name. Properties with no
            // entry of that name are skipped.
            if (prjFile != null && zbInfo != null)
            {
                var zbProperties = zbInfo.GetType().GetProperties();
                foreach (var proInfo in zbProperties)
                {
                    var projectNumber = prjFile.ProjectInfoList.FirstOrDefault(p => p.Name == proInfo.Name);
                    if (projectNumber != null)
                    {
                        string value = proInfo.GetValue(zbInfo).ToSafeString() ?? "";

                        object[] attributes = proInfo.GetCustomAttributes(false);
                        // Properties that are not strictly value-bound only fill gaps. They never
                        // replace a value that the user has changed from its default.
                        if (attributes.Any(p => p is GtNotValueAttribute) || !attributes.Any(p => p is GtValueAttribute))
                        {

                            // An empty package value never clears an existing entry on this path.
                            if ((string.IsNullOrEmpty(projectNumber.Value) || projectNumber.Value == projectNumber.DefaultValue) && !string.IsNullOrEmpty(value))
                            {
                                if (projectNumber.Type == "Date")
                                {
                                    // Convert.ToDateTime throws on text it cannot parse, which
                                    // aborts the rest of the loop.
                                    value = Convert.ToDateTime(value).ToString("yyyy-MM-dd");
                                }
                                else if (projectNumber.Type == "DateTime")
                                {
                                    value = Convert.ToDateTime(value).ToString("yyyy-MM-dd HH:mm:ss");
                                }
                                projectNumber.Value = value;
                                projectNumber.IsSync = true;
                                if (projectNumber.IsCanEditAfterSync)
                                {
                                    // Making the synced value the new default lets a later import
                                    // replace it again through the gap-filling path.
                                    projectNumber.DefaultValue = projectNumber.Value;
                                }
                            }
                        }
                        else if ((projectNumber.Value ?? "") != value)//属性值不一样，则更改为章文件的值
                        {
                            // Date formatting is skipped for empty values, so the entry is cleared
                            // to "" without any parse.
                            if (!string.IsNullOrEmpty(value))
                            {
                                if (projectNumber.Type == "Date")
                                {
                                    value = Convert.ToDateTime(value).ToString("yyyy-MM-dd");
                                }
                                else if (projectNumber.Type == "DateTime")
                                {
                                    value = Convert.ToDateTime(value).ToString("yyyy-MM-dd HH:mm:ss");
                                }
                            }
                            projectNumber.Value = value;
                            projectNumber.IsSync = true;
                            if (projectNumber.IsCanEditAfterSync)
                            {
                                projectNumber.DefaultValue = projectNumber.Value;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 将投标文件内容数据发送给服务器
        /// </summary>
        /// <returns></returns>
        public static bool PostZbResultData(BidderFileInfo prjFile, string pdfContentPath, out string zbPostJson)
        {
            // This expects the package's contentInfo.json to have been copied into the project's 工標
            // folder by the import (GtZbInfoViewModel.SaveGtZbInfo). Without it, nothing is sent.
            string gtFileFullPathTmp = prjFile.BaseDir + "工標/contentInfo.json";
            if (!File.Exists(gtFileFullPathTmp))
            {
                throw new Exception("章文件内容不存在。");
            }
            var torreTec = JObject.Parse(File.ReadAllText(gtFileFullPathTmp));

            // The code below expects the returned object to have a "content" object with at least
            // one property.
            var temTorreTec = BuildHtPayload(prjFile, torreTec);

            try
            {
                var gtContentJObj = temTorreTec["content"];
                var gtContentFirstJProp = gtContentJObj.First;
                gtContentFirstJProp.AddBeforeSelf(new JProperty("clientVersion", "DZBG2.3.0"));
                // Both AddAfterSelf calls insert directly after the first property, so the final
                // order is clientVersion, the original first property, pdfContent,
                // isNewPostMethod, and then the rest.
                gtContentFirstJProp.AddAfterSelf(new JProperty("isNewPostMethod", "1"));
                gtContentFirstJProp.AddAfterSelf(new JProperty("pdfContent", Convert.ToBase64String(File.ReadAllBytes(pdfContentPath))));
                // "content" is replaced by its compact JSON text, so the server receives it as a
                // string nested inside the outer JSON.
                temTorreTec["content"] = gtContentJObj.ToString(Newtonsoft.Json.Formatting.None);
                var zbPostData = temTorreTec.ToString(Newtonsoft.Json.Formatting.None);
                // Set before the request is sent, so the caller gets the posted JSON only when the
                // method returns normally.
                zbPostJson = zbPostData;
                var resultdata = JObject.Parse(HttpHelper.PostData(ServerUrl + "/bidding/bidder/getResult", zbPostData));
                // Any reply code other than "error_code.success" counts as a rejection.
                if (resultdata["code"].ToSafeString() != "error_code.success")
                {
                    throw new Exception("文件无效，服务器端原因：" + resultdata["msg"].ToString());
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the rejection thrown just above, is rethrown with this
                // prefix. The original exception is not attached as the inner exception.
                throw new Exception("文件无效，服务器端原因：" + ex.Message);
            }
            // The method never returns false: it either returns true or throws.
            return true;
        }
    }
}
