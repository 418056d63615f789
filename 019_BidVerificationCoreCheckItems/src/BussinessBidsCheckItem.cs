/*
 * Runs an external calculator over the bid file and the tender list files, and keeps its text
 * output as the check result. Check is polled. The first call only sets Init and reports Pending.
 * A later call runs CallWinExe, stores the response in CheckResultInfo and sets IsChecked, so any
 * call after that returns the stored result at once. Each call that does not return early writes
 * the item as JSON to a BUSSINESSBIDS file under the project root, and JsonIgnore leaves
 * ProjManage out of it. CallWinExe finds the calculator through GetExePath, which reads the
 * install directory from the local machine registry.
 */
using BidVerificationCore.Base;
using BidVerificationCore.ProjectManage;
using Common;
using RENLAVIK.ModelsDto;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace BidVerificationCore.CheckItems
{
    public class BussinessBidsCheckItem : CheckItem
    {
        /// <summary>
        /// 项目管理类
        /// </summary>
        [JsonIgnore]
        public ProjectManage.ProjectManage ProjManage { get; set; }

        /// <summary>
        /// 投标报价文件
        /// </summary>
        public string BidFilePath { get; set; } = string.Empty;

        /// <summary>
        /// 招标清单文件
        /// </summary>
        public IList<string> TenderFilePaths { get; set; } = new List<string>();

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="projManage">项目管理类</param>
        /// <param name="bidFilePath">投标报价文件</param>
        /// <param name="tenderFilePaths">招标清单文件</param>
        public BussinessBidsCheckItem(ProjectManage.ProjectManage projManage, string bidFilePath,List<string> tenderFilePaths)
        {
            ProjManage = projManage;
            BidFilePath = bidFilePath;
            TenderFilePaths = tenderFilePaths;
        }

        /// <summary>
        /// When InternalIntf is true, neither branch runs, and the default response from
        /// GetResponseInfo() is saved and returned.
        /// </summary>
        public override ResponseInfoDto Check()
        {
            if (this.IsChecked)
            {
                return this.CheckResultInfo;
            }
            ResponseInfoDto resp = GetResponseInfo();
            if (!InternalIntf)
            {
                if (!Init)
                {
                    // The first pass only reports Pending and does not start the calculator, so
                    // the caller must call Check again to get a result.
                    Init = true;
                    resp = GetResponseInfo("", "检查中...", false, null, CheckStatus.Pending);
                }
                else
                {
                    // The calculator's output (a JSON list of CheckResultInfoDto) is handed on as the message.
                    resp = GetResponseInfo("", CallWinExe(BidFilePath, TenderFilePaths), true, null, CheckStatus.Success);
                    CheckResultInfo = resp;
                    IsChecked = true;
                }

                SetResponseDetails(resp, "", true);
            }
            // The file name is fixed, so every save for a project goes to the same path.
            Utils.SaveToFile(Path.Combine(this.ProjManage.RootPath, "BUSSINESSBIDS"), JsonConvert.SerializeObject(this));
            return resp ?? new ResponseInfoDto();
        }


        private string CallWinExe(string bidFilePath,IList<string> tenderFilePaths)
        {
            // The ceiling price is passed on as read, with no scaling. If ProjManage is null, -XJ
            // is empty and isDj is false, so the contract form sent is 总价.
            var temp = ProjManage?.GetBidDataByItemName("最高投标限价（万元）");
            var isDj = ProjManage?.GetBidDataByItemName("合同形式") == "单价合同";
            string path = Path.Combine(GetExePath(), "CalcLowTotal.Cmd.exe");
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                FileName = path,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true,
            };
            var argumentList = new List<string>();
            argumentList.Add("fhxfx");
            argumentList.Add($"-ZB={bidFilePath}");
            argumentList.Add($"-TB={string.Join(";", tenderFilePaths)}");
            argumentList.Add($"-XJ={temp}");
            argumentList.Add($"-HT={(isDj ? "单价" : "总价")}");
            argumentList.Add("-SR=CALC_TOOL_SECRET_PLACEHOLDER");
            // Each argument is wrapped in double quotes so it stays one token. The tender paths
            // share one -TB argument joined by semicolons, e.g. "-TB=a.xml;b.xml".
            startInfo.Arguments = string.Join(" ", argumentList.Select(a => "\"" + a + "\""));

            using (Process process = Process.Start(startInfo))
            {
                if (process == null)
                {
                    throw new InvalidOperationException("无法启动进程。请检查路径和参数是否正确。");
                }

                // ReadToEnd runs before WaitForExit, so output larger than the pipe buffer
                // cannot block the calculator.
                using (StreamReader reader = process.StandardOutput)
                {
                    // Output is read to the end before the wait, and the whole text becomes the
                    // result string.
                    string result = reader.ReadToEnd();
                    process.WaitForExit();
                    return result;
                }
            }
        }

        /// <summary>
        /// Reads InstPath from the 32-bit (WOW6432Node) App Paths entry under HKLM. A missing key
        /// or value throws InvalidOperationException, and nothing in Check catches it.
        /// </summary>
        private string GetExePath()
        {
            Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey version = rk.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\App Paths\回标分析系统\V2.1");
            if (version == null)
            {
                throw new InvalidOperationException("Registry key not found.");
            }

            using (version)
            {
                var instPath = version.GetValue("InstPath");
                if (instPath == null)
                {
                    throw new InvalidOperationException("Registry value 'InstPath' not found.");
                }

                return ObjectConvert.ToStringEx(instPath);
            }
        }
    }
}
