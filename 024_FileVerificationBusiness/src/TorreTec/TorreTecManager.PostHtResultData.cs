/*
 * Turns a checked bid file's results into JSON for a remote service and posts it. BuildHtPayload
 * walks each GtZbInfo property marked with ValidateXmlAttribute. It copies the matching project
 * value into the content object of the parsed result file, trims dates, fills rows and zhuanYe for
 * two template names, and lists the fields left without a value under bizYcType. PostHtResultData
 * requires Result.htm in the file's base directory and may skip the post for bill-of-quantities
 * files. Otherwise it builds its body with BuildPayload and treats any response code other than
 * "0" as failure.
 */
using FileVerification.Common;
using FileVerification.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace FileVerification.Business.TorreTec
{
    public partial class TorreTecManager
    {
        /// <summary>
        /// 把检测结果转换成PrjTb表结构数据
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="jOpen"></param>
        /// <returns></returns>
        private static JObject BuildHtPayload(BidderFileInfo prjFile, JObject jOpen)
        {
            // dataValue is the token inside jOpen, so every write below also changes jOpen's
            // content.
            var dataValue = jOpen["content"]; // GtZbInfo

            // 不传值的异常项存储
            List<string> bufPostPropertys = new List<string>();
            // Reflection picks the public properties of GtZbInfo that carry ValidateXmlAttribute,
            // counting inherited attributes. Their names are the keys read from content and
            // matched against ProjectInfoList and ValidateList.
            var propertyInfos = typeof(GtZbInfo).GetProperties().Where(e => e.GetCustomAttributes(typeof(ValidateXmlAttribute), true).Any());
            foreach (var prj in propertyInfos)
            {
                // A key missing from content is created as an empty string, so every checked field
                // exists in the output even when no project value fills it.
                if (dataValue[prj.Name] == null)
                {
                    // 不传值 设为空值
                    dataValue[prj.Name] = "";
                }
                if (dataValue[prj.Name] != null)
                {
                    // The first project entry whose Name equals the property name supplies the
                    // value. When there is none, the field keeps its current content and its name
                    // goes to the missing list.
                    var prjInfo = prjFile.ProjectInfoList.FirstOrDefault(e => e.Name == prj.Name);
                    if (prjInfo != null)
                    {
                        var setValue = prjInfo.Value;
                        var prjValid = prjFile.ValidateList.FirstOrDefault(f => f.Name == prjInfo.Name);
                        // Date handling runs only when the matching validation rule's Type
                        // contains 时间类型. Text that cannot be parsed makes Convert.ToDateTime
                        // throw, which aborts the whole build.
                        if (prjValid != null && prjValid.Type.Contains("时间类型"))
                        {
                            // 日期类只传年月日
                            if (string.IsNullOrEmpty(prjInfo.Value))
                            {
                                // An empty date is skipped entirely: whatever content already
                                // held stays, and the field is not listed as missing.
                                continue;
                            }
                            // An exact 时间类型 keeps year, month and day only. Any other type that
                            // merely contains it also keeps hours and minutes, in 24-hour form.
                            if (prjValid.Type == "时间类型")
                            {
                                setValue = Convert.ToDateTime(prjInfo.Value).ToString("yyyy-MM-dd");
                            }
                            else
                            {
                                setValue = Convert.ToDateTime(prjInfo.Value).ToString("yyyy-MM-dd HH:mm");
                            }
                        }

                        dataValue[prj.Name] = setValue;
                    }
                    else
                    {
                        bufPostPropertys.Add(prj.Name);
                    }
                }
            }
            // For non-template 标段文件 files, rows is filled from the table below rather than from
            // ProjectInfoList, so it must not be reported as missing.
            if (prjFile.TemplateFileType == TemplateFileType.否 && prjFile.TemplateFileName == "标段文件" && bufPostPropertys.Contains("rows"))
            {
                bufPostPropertys.Remove("rows");
            }

            //序列字段，  专业 流转结果rows

            if (prjFile.TemplateFileType == TemplateFileType.否 && prjFile.TemplateFileName == "标段文件")
            {
                # region 流传流转结果rows

                List<string> rowsData = new List<string>();
                var projectSpecializedInfoList = prjFile.ProjectTableList.FirstOrDefault(p => p.TableName == "rows");

                if (projectSpecializedInfoList != null)
                {
                    // Each table row becomes its cell values joined by commas, and the rows are
                    // joined by newlines. For example, rows with cells A,B and C,D give "A,B"
                    // followed by "C,D" on the next line. With no rows table the text is empty.
                    foreach (var item in projectSpecializedInfoList.TabRows)
                    {
                        rowsData.Add(string.Join(",", item.TabRows.Select(s => s.Value.Value)));

                    }
                }
                string rows = string.Join(Environment.NewLine, rowsData);

                // rows is written only when content already has that key, which the first loop
                // guarantees whenever rows is one of the checked properties.
                if (dataValue["rows"] != null)
                {
                    dataValue["rows"] = rows;
                }

                #endregion
            }

            if (prjFile.TemplateFileType == TemplateFileType.否 && prjFile.TemplateFileName == "招标文件")
            {
                #region 上传多个专业

                // zhuanYe holds a category choice. For 多选项, 安装 and 市政, the real value is taken
                // from zhuanYeMore, zhuanYeAnZhuang or zhuanYeShiZheng. Any other choice leaves
                // what the first loop wrote.
                if (prjFile.ProjectInfoList.Any(e => e.Name == "zhuanYe"))
                {
                    string zhuanYeText = prjFile.ProjectInfoList
                        .Where(e => e.Name == "zhuanYe")
                        .Select(s => s.Value).FirstOrDefault();


                    if (zhuanYeText == "多选项")
                    {
                        string valueName = prjFile.ProjectInfoList
                            .Where(e => e.Name == "zhuanYeMore")
                            .Select(s => s.Value)
                            .FirstOrDefault();

                        // A sub-field that is empty or still reads 多选项 counts as unanswered.
                        // zhuanYe is then cleared and listed as missing, and the Contains check
                        // keeps it in the list only once. The 安装 and 市政 branches follow the same
                        // rule.
                        if (!string.IsNullOrEmpty(valueName) && valueName != "多选项")
                        {
                            dataValue["zhuanYe"] = valueName;
                        }
                        else
                        {
                            dataValue["zhuanYe"] = "";
                            if (!bufPostPropertys.Contains("zhuanYe"))
                            {
                                bufPostPropertys.Add("zhuanYe");
                            }
                        }
                    }
                    else if (zhuanYeText == "安装")
                    {

                        string valueName = prjFile.ProjectInfoList
                            .Where(e => e.Name == "zhuanYeAnZhuang")
                            .Select(s => s.Value)
                            .FirstOrDefault();
                        if (!string.IsNullOrEmpty(valueName) && valueName != "多选项")
                        {
                            dataValue["zhuanYe"] = valueName;
                        }
                        else
                        {
                            dataValue["zhuanYe"] = "";
                            if (!bufPostPropertys.Contains("zhuanYe"))
                            {
                                bufPostPropertys.Add("zhuanYe");
                            }
                        }
                    }
                    else if (zhuanYeText == "市政")
                    {
                        string valueName = prjFile.ProjectInfoList
                            .Where(e => e.Name == "zhuanYeShiZheng")
                            .Select(s => s.Value)
                            .FirstOrDefault();
                        if (!string.IsNullOrEmpty(valueName) && valueName != "多选项")
                        {
                            dataValue["zhuanYe"] = valueName;
                        }
                        else
                        {
                            dataValue["zhuanYe"] = "";
                            if (!bufPostPropertys.Contains("zhuanYe"))
                            {
                                bufPostPropertys.Add("zhuanYe");
                            }
                        }
                    }
                }

                #endregion
            }

            // 不传的异常项
            dataValue["bizYcType"] = string.Join(Environment.NewLine, bufPostPropertys);

            // The result has the shape {BizType, content:{code, bodyValue}}, with the original
            // code copied from the result file.
            JObject obj = new JObject
            {
                { "BizType", "tbWord" }
            };

            // 设置该值
            var tempAr = JToken.Parse("{" + "\"code\":\"" + jOpen["code"]?.ToString() + "\"}");

            // bodyValue carries the updated content, including bizYcType, which lists the names of
            // missing fields one per line.
            tempAr["bodyValue"] = dataValue;


            obj.Add("content", tempAr);

            return obj;
        }

        /// <summary>
        /// 上传数据(工天) 得工程量清单项目数据检测报告
        /// </summary>
        /// <param name="prjFile"></param>
        /// <param name="htPostJson"></param>
        /// <returns></returns>
        public static bool PostHtResultData(BidderFileInfo prjFile, out string htPostJson)
        {
            // Result.htm is parsed as JSON, not HTML. Without it nothing is built or posted.
            if (!File.Exists(prjFile.BaseDir + "/Result.htm"))
            {
                throw new Exception("没有找到工程数据.");
            }

            // The post is skipped only for 工程量清单 files that HasImportHt does not report as
            // imported and whose validation list has no IsHtField entry. In that case the out JSON
            // is empty and the call still returns true.
            if (!HasImportHt(prjFile) && prjFile.TemplateFileType != TemplateFileType.控制价 && prjFile.TemplateFileType == TemplateFileType.工程量清单)
            {
                if (!prjFile.ValidateList.Any(e => e.IsHtField))
                {
                    htPostJson = "";
                    return true;
                }
            }

            string json = File.ReadAllText(prjFile.BaseDir + "/Result.htm");
            JObject jOpen = JObject.Parse(json);

            // The body is built by BuildPayload with true, not by BuildHtPayload above, and
            // serialized without indentation. The same text is handed back through htPostJson.
            htPostJson = BuildPayload(prjFile, jOpen, true).ToString(Newtonsoft.Json.Formatting.None);

            try
            {
                // The body goes to ServerUrl with op=open added as the query.
                string result = HttpHelper.PostData(ServerUrl + "?op=open", htPostJson);

                JObject jResult = JObject.Parse(result);
                // Success requires the response's code to read "0" as text. Any other value ends
                // in an exception carrying the response's msg.
                if (jResult["code"].ToSafeString() != "0")
                {
                    throw new Exception("发送工天数据失败，错误:" + jResult["msg"].ToString());
                }
            }
            catch (Exception ex)
            {
                // Every failure inside the try, whether a network error, a JSON parse error or a
                // non-zero code, is rethrown as a plain Exception holding only the message text. A
                // rejected code therefore shows the prefix twice.
                throw new Exception("发送工天数据失败，错误:" + ex.Message);
            }
            // Reaching this line means the server accepted the data. Failures never return false;
            // they always throw.
            return true;
        }
    }
}
