/*
 * Builds JSON request bodies from a ZbjgggInfo record, a JSON string and files on disk, and posts
 * them through HttpHelper.PostData to endpoints under GtXgptServerUrl. PostZhongbDataInGt sends up
 * to five requests in a fixed order and stops with an exception at the first rejected reply, so no
 * later request is sent after a failure. GetClsbYgjjData and PostClsbYgjjDataInGt build the same
 * file-based body: the first returns it as text and the second posts it. Each reply is parsed as a
 * JSON object and judged by its ResCode and ResMsg fields. Relayed replies are also judged by an
 * inner receive_code.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using FileVerification.Common;
using FileVerification.DataService;
using FileVerification.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Formatting = Newtonsoft.Json.Formatting;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using FileVerification.EnvironmentUtil;
using System.Collections.Generic;


namespace FileVerification.Business.TorreTec
{
    public partial class TorreTecManager
    {
        #region 保证金统一登记电子文件信息

        /// <summary>
        /// 往市区公共资源交易平台推送投保保函保单信息
        /// </summary>
        /// <param name="zbjgggInfo">中标结果公告信息</param>
        /// <param name="zbPostInfo">投保保函保单信息</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PostZhongbDataInGt(ZbjgggInfo zbjgggInfo, string zbPostInfo)
        {
            // 保证金统一登记
            var zbPostInfoJson = JObject.Parse(zbPostInfo);
            //往市区公共交易平台推送数据
            var gtZbPostInfo = zbPostInfoJson.DeepClone();
            // The FSKeyZbjsxx entry holds a JSON object serialized as a string. It is parsed,
            // edited and written back as a string rather than edited in place. The deep clone
            // leaves zbPostInfoJson untouched for the later variants.
            var zbjsxx =
                JObject.Parse(
                    gtZbPostInfo[ConstManager.FSKeyZbjsxx].Value<string>()
                );
            // Both properties must be present, because Property returns null for a missing name
            // and calling Remove on that null throws.
            zbjsxx.Property(ConstManager.FSKey_YljxViewUrlList).Remove();
            zbjsxx.Property(ConstManager.FSKey_YljxXgptAttachList).Remove();
            gtZbPostInfo[ConstManager.FSKeyZbjsxx] = zbjsxx.ToString(Formatting.None);
            // postZbInfo is this stripped form. It is reused by the BzjPostData send and the
            // bzj_bdsinfo send.
            var postZbInfo = gtZbPostInfo.ToString(Formatting.None);

            // 推送虞工建的企电文件
            if (!string.IsNullOrEmpty(zbjgggInfo.YgjjQdFileStr))
            {
                // In a verbatim interpolated string each doubled quote yields one quote character.
                // So a YgjjQdFileStr of abc becomes the value "abc", with the quote characters
                // kept inside the string.
                var qdFileJson = JObject.Parse(ConstManager.TbqdwjTemplate);
                qdFileJson["guid"] = zbjgggInfo.ProjectPackageItemguid;
                qdFileJson["templateattach"] = $@"""{zbjgggInfo.YgjjQdFileStr}""";

                var qdResultInfo =
                    JObject.Parse(
                        HttpHelper.PostData(
                            GtXgptServerUrl + "/InterfaceApi/UploadMetaFileBase64",
                            qdFileJson.ToString(Formatting.None)
                        )
                    );
                var reMesg = qdResultInfo["ResMsg"]?.ToString();
                // Success needs ResCode 100 and a ResMsg that is empty or contains 当前任务已存在. A
                // ResCode of 100 with any other message still throws, and a missing ResCode
                // compares as null and throws. The same test guards every post in this file.
                if (qdResultInfo["ResCode"]?.ToString() != "100" ||
                    (!string.IsNullOrEmpty(reMesg) && !reMesg.Contains("当前任务已存在")))
                    throw new Exception("虞工建电子文件:::::Error:::::" + reMesg);
            }

            // 推送市政
            var sendInfoJson = JObject.Parse(ConstManager.GTSendInfoTemplate);
            // Bjbh and Bdh are joined with no separator; for example A12 and 03 give A1203.
            sendInfoJson["bdbh"] = zbjgggInfo.Bjbh + zbjgggInfo.Bdh;
            // This pattern uses "HH", a 24-hour clock.
            sendInfoJson["postime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            sendInfoJson["PackageType"] = zbjgggInfo.TemplateType; // 标段分类
            sendInfoJson["postInfo"] = postZbInfo;
            // Quoted the same way as the templateattach above. An empty GclqdFile would give two
            // quote characters, but the body is then not sent.
            sendInfoJson["templateattach"] = $@"""{zbjgggInfo.GclqdFile}""";

            // 推送市政
            if (!string.IsNullOrEmpty(zbjgggInfo.GclqdFile))
            {
                // Only this call uses the body built above. sendInfoJson is rebuilt from the
                // template before each later send.
                var resultInfo =
                    JObject.Parse(
                        HttpHelper.PostData(
                            GtXgptServerUrl + "/InterfaceApi/BzjPostData",
                            sendInfoJson.ToString(Formatting.None)
                        )
                    );
                var reMesg = resultInfo["ResMsg"]?.ToString();
                if (resultInfo["ResCode"]?.ToString() != "100" ||
                    (!string.IsNullOrEmpty(reMesg) && !reMesg.Contains("当前任务已存在")))
                    throw new Exception(reMesg);
            }

            // 本地服务器不为空时推送数据到市区公共资源交易平台
            if (!string.IsNullOrEmpty(ServerUrl))
            {
                // Each relayed send starts from a fresh template, so no keys from the previous
                // body carry over. The target address goes in url and the payload goes in
                // PostInfo.
                sendInfoJson = JObject.Parse(ConstManager.GTSendInfoTemplate);
                sendInfoJson["url"] = ServerUrl + "/sendinfo/bzj_bdsinfo";
                sendInfoJson["PostInfo"] = postZbInfo;

                var resultInfo2 =
                    JObject.Parse(
                        HttpHelper.PostData(
                            GtXgptServerUrl + "/InterfaceApi/BzjPostSendInfo",
                            sendInfoJson.ToString(Formatting.None)
                        )
                    );
                var reMesg2 = resultInfo2["ResMsg"]?.ToString();
                if (resultInfo2["ResCode"]?.ToString() != "100" ||
                    (!string.IsNullOrEmpty(reMesg2) && !reMesg2.Contains("当前任务已存在")))
                    throw new Exception(reMesg2);

                //投保保函保单信息详细数据
                var zbdsInfoJson =
                    JObject.Parse(
                        resultInfo2["PostInfo"].ToString()
                    );
                // The relay reply carries its own PostInfo, a JSON string from the target. Its
                // receive_code must equal GtAcceptCode; otherwise its receive_message becomes the
                // exception text.
                if (zbdsInfoJson["receive_code"]?.ToString() != ConstManager.GtAcceptCode)
                    throw new Exception(zbdsInfoJson["receive_message"].ToString());

                // Cloned again from the unstripped original, because postZbInfo no longer contains
                // YljxViewUrlList.
                var zbdsPostInfoJson = zbPostInfoJson.DeepClone();
                var zbsxxdsjson =
                    JObject.Parse(
                        zbdsPostInfoJson[ConstManager.FSKeyZbjsxx].Value<string>()
                    );
                // The list value is captured before the removals below. The inner object must
                // already own a property named FSKeyZbjsxx, which Replace swaps for one holding
                // the list. After this step that key carries the content of YljxViewUrlList.
                var fsKeyZbjsxx = new JProperty(ConstManager.FSKeyZbjsxx, zbsxxdsjson.Property("YljxViewUrlList").Value);
                zbsxxdsjson.Property("YljxViewUrlList").Remove();
                zbsxxdsjson.Property("YljxXgptAttachList").Remove();
                zbsxxdsjson.Property(ConstManager.FSKeyZbjsxx).Replace(fsKeyZbjsxx);
                zbdsPostInfoJson[ConstManager.FSKeyZbjsxx] = zbsxxdsjson.ToString(Formatting.None);
                var zbdsPostInfo = zbdsPostInfoJson.ToString(Formatting.None);

                sendInfoJson = JObject.Parse(ConstManager.GTSendInfoTemplate);
                // The reply is checked with the same ResCode and receive_code tests as the
                // bzj_bdsinfo send.
                sendInfoJson["url"] = ServerUrl + "/sendinfo/bzj_fljeewbx";
                sendInfoJson["PostInfo"] = zbdsPostInfo;
                resultInfo2 =
                    JObject.Parse(
                        HttpHelper.PostData(
                            GtXgptServerUrl + "/InterfaceApi/BzjPostSendInfo",
                            sendInfoJson.ToString(Formatting.None)
                        )
                    );
                reMesg2 = resultInfo2["ResMsg"]?.ToString();
                if (resultInfo2["ResCode"]?.ToString() != "100" ||
                    (!string.IsNullOrEmpty(reMesg2) && !reMesg2.Contains("当前任务已存在")))
                    throw new Exception(reMesg2);

                //已清单下浮详细数据
                var zbqdxfsInfoJson =
                    JObject.Parse(
                        resultInfo2["PostInfo"].ToString()
                    );
                if (zbqdxfsInfoJson["receive_code"]?.ToString() != ConstManager.GtAcceptCode)
                    throw new Exception(zbqdxfsInfoJson["receive_message"].ToString());

                // 工程量清单下浮为零
                var tzdPostInfoJson = zbPostInfoJson.DeepClone();
                // A third variant, built like the one above but from YljxXgptAttachList.
                var zbsxxtzdjson =
                    JObject.Parse(
                        tzdPostInfoJson[ConstManager.FSKeyZbjsxx].Value<string>()
                    );
                var fsKeyZbjsxxTzd = new JProperty(ConstManager.FSKeyZbjsxx,
                    zbsxxtzdjson.Property("YljxXgptAttachList").Value);
                // The list value must be a JSON object for the ZbsxxFileAttachStr lookup to work.
                // When that field is empty the bzj_glf0 send is skipped and the method returns
                // without error.
                if (!string.IsNullOrEmpty(fsKeyZbjsxxTzd.Value["ZbsxxFileAttachStr"].ToSafeString()))
                {
                    zbsxxtzdjson.Property("YljxViewUrlList").Remove();
                    zbsxxtzdjson.Property("YljxXgptAttachList").Remove();
                    zbsxxtzdjson.Property(ConstManager.FSKeyZbjsxx).Replace(fsKeyZbjsxxTzd);
                    tzdPostInfoJson[ConstManager.FSKeyZbjsxx] = zbsxxtzdjson.ToString(Formatting.None);
                    var tzdPostInfo = tzdPostInfoJson.ToString(Formatting.None);

                    sendInfoJson = JObject.Parse(ConstManager.GTSendInfoTemplate);
                    sendInfoJson["url"] = ServerUrl + "/sendinfo/bzj_glf0";
                    sendInfoJson["PostInfo"] = tzdPostInfo;
                    resultInfo2 =
                        JObject.Parse(
                            HttpHelper.PostData(
                                GtXgptServerUrl + "/InterfaceApi/BzjPostSendInfo",
                                sendInfoJson.ToString(Formatting.None)
                            )
                        );
                    reMesg2 = resultInfo2["ResMsg"]?.ToString();
                    if (resultInfo2["ResCode"]?.ToString() != "100" ||
                        (!string.IsNullOrEmpty(reMesg2) && !reMesg2.Contains("当前任务已存在")))
                        throw new Exception(reMesg2);

                    //工程量清单下浮为零数据
                    var zbqdxfsInfoJson2 =
                        JObject.Parse(
                            resultInfo2["PostInfo"].ToString()
                        );
                    if (zbqdxfsInfoJson2["receive_code"]?.ToString() != ConstManager.GtAcceptCode)
                        throw new Exception(zbqdxfsInfoJson2["receive_message"].ToString());
                }
            }
        }

        /// <summary>
        /// 获取虞工建投保数据
        /// </summary>
        /// <param name="zbjgggInfo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetClsbYgjjData(ZbjgggInfo zbjgggInfo, string tbDataXmlPath, string zbtzsPath,
            string htPath, bool isInGtNetwork)
        {
            #region YGJJ数据

            // Each file is read fully into memory and Base64-encoded. File.ReadAllBytes throws if
            // tbDataXmlPath or zbtzsPath does not exist, so both paths are required while htPath
            // is optional.
            var ygjjSbDataJObj = JObject.Parse(ConstManager.YgjjSbDataTemplate);
            ygjjSbDataJObj["bjbh"] = zbjgggInfo.Bjbh;
            ygjjSbDataJObj["bdh"] = zbjgggInfo.Bdh;
            // Example: the bytes of ab encode to YWI=, which is stored with surrounding quote
            // characters as "YWI=".
            ygjjSbDataJObj["tbfile"] = $@"""{Convert.ToBase64String(File.ReadAllBytes(tbDataXmlPath))}""";
            ygjjSbDataJObj["zbtzsfile"] = $@"""{Convert.ToBase64String(File.ReadAllBytes(zbtzsPath))}""";
            // With no htPath, htfile is a two-character string made of quote marks rather than an
            // empty string.
            if (!string.IsNullOrEmpty(htPath))
                ygjjSbDataJObj["htfile"] = $@"""{Convert.ToBase64String(File.ReadAllBytes(htPath))}""";
            else
                ygjjSbDataJObj["htfile"] = $@"""""";

            // This method only builds the body; nothing is sent here.
            return ygjjSbDataJObj.ToString(Formatting.None);

            #endregion
        }

        /// <summary>
        /// 往市公共资源交易平台推送虞工建投保数据
        /// </summary>
        /// <param name="zbjgggInfo"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PostClsbYgjjDataInGt(ZbjgggInfo zbjgggInfo, string tbDataXmlPath, string zbtzsPath,
            string htPath)
        {
            #region YGJJ数据

            // Same body as GetClsbYgjjData, built again here rather than by calling it.
            var ygjjSbDataJObj = JObject.Parse(ConstManager.YgjjSbDataTemplate);
            ygjjSbDataJObj["bjbh"] = zbjgggInfo.Bjbh;
            ygjjSbDataJObj["bdh"] = zbjgggInfo.Bdh;
            ygjjSbDataJObj["tbfile"] = $@"""{Convert.ToBase64String(File.ReadAllBytes(tbDataXmlPath))}""";
            ygjjSbDataJObj["zbtzsfile"] = $@"""{Convert.ToBase64String(File.ReadAllBytes(zbtzsPath))}""";
            if (!string.IsNullOrEmpty(htPath))
                ygjjSbDataJObj["htfile"] = $@"""{Convert.ToBase64String(File.ReadAllBytes(htPath))}""";
            else
                ygjjSbDataJObj["htfile"] = $@"""""";

            // Posted directly to InsertBuildTransparentData, with no relay url and no receive_code
            // check.
            var sendInfoResult =
                JObject.Parse(
                    HttpHelper.PostData(
                        GtXgptServerUrl + "/InterfaceApi/InsertBuildTransparentData",
                        ygjjSbDataJObj.ToString(Formatting.None)
                    )
                );
            var reMesg1 = sendInfoResult["ResMsg"]?.ToString();
            // A rejected reply throws with ResMsg as the message, which may be null.
            if (sendInfoResult["ResCode"]?.ToString() != "100" ||
                (!string.IsNullOrEmpty(reMesg1) && !reMesg1.Contains("当前任务已存在")))
                throw new Exception(reMesg1);

            #endregion
        }

        #endregion
    }
}
