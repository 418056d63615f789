/*
 * Runs one CertHelper operation chosen by the first command-line argument and writes the returned
 * dictionary as JSON to a file named after the last argument in a data folder under the base
 * directory. "SignData" takes password, text, sign method and file name; any other first argument
 * takes password, certificate and file name for GetRandomData. Any exception, such as too few
 * arguments, is only written to the log.
 */
using System;
using System.Collections.Generic;
using CertSign.Log;
using System.Web.Script.Serialization;
using System.IO;

namespace CertSign
{
    class Program
    {
        static void Main(string[] args)
        {
            Log.Log log = new Log.Log();
            JavaScriptSerializer jsSerializer = new JavaScriptSerializer();
            try
            {
                // The comparison is exact and case-sensitive; any other first argument falls to
                // the random-data branch.
                if (args[0] == "SignData")
                {
                    string password = args[1] as string;//锁密码
                    string orgData = args[2] as string;//原文
                    // Convert.ToInt16 throws on text that is not a number in the short range, and
                    // the catch below logs it.
                    short signMethod = Convert.ToInt16(args[3]);//签名方式，0：不做摘要并且进行base64编码，1：不做摘要不做编码，2：摘要后做编码
                    string fileName = args[4] as string;
                    System.Collections.Generic.Dictionary<string, string> dic = CertHelper.SignData(password, orgData, signMethod);

                    string jsonStr = jsSerializer.Serialize(dic);

                    string dataFolder = AppDomain.CurrentDomain.BaseDirectory + "\\data";
                    if (!Directory.Exists(dataFolder))
                        Directory.CreateDirectory(dataFolder);
                    // File.CreateText replaces an existing file of the same name, so reusing a
                    // file name overwrites the earlier result.
                    StreamWriter sw = File.CreateText(dataFolder + "\\" + fileName + ".txt");
                    sw.WriteLine(jsonStr);
                    sw.Close();
                    sw.Dispose();
                }
                else
                {
                    string encryPwd = args[1] as string;//加密随机数
                    string zbrCertificate = args[2] as string;//证书
                    string fileName = args[3] as string;
                    // args[1] is passed as GetRandomData's password parameter.
                    System.Collections.Generic.Dictionary<string, object> dic = CertHelper.GetRandomData(encryPwd, zbrCertificate);

                    string jsonStr = jsSerializer.Serialize(dic);

                    string dataFolder = AppDomain.CurrentDomain.BaseDirectory + "\\data";
                    if (!Directory.Exists(dataFolder))
                        Directory.CreateDirectory(dataFolder);
                    StreamWriter sw = File.CreateText(dataFolder + "\\" + fileName + ".txt");
                    sw.WriteLine(jsonStr);
                    sw.Close();
                    sw.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and Main then returns normally.
                log.WriteLog(ex.Message);
            }
        }
    }
}
