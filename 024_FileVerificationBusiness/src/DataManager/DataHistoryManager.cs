/*
 * Stores and reads per-field history values and keyed string lists through one
 * IDataHistoryService, and keeps an encrypted log of generated files on disk. The service is
 * resolved once in the static constructor and shared by all the static methods. The two
 * SaveHistoryData overloads queue their work with Task.Factory.StartNew and return at once. The
 * reads and the dictionary methods call the service directly.
 */
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.IO;

namespace FileVerification.Business.DataManager
{
    public class DataHistoryManager
    {
        private static IDataHistoryService _service;

        /// <summary>
        /// 构造函数
        /// </summary>
        static DataHistoryManager()
        {
            // Runs once, before the class is first used; every later call goes to this same
            // service instance.
            _service = DataServiceIoc.GetDataService<IDataHistoryService>();
        }

        #region 获取历史数据字段值集合
        /// <summary>
        /// 获取历史数据字段值集合
        /// </summary>
        /// <param name="key">服务标记</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<FieldHistoryInfo> GetHistoryData(string key)
        {
            // The constant 10 is passed unchanged, the same value both save methods pass.
            return _service.GetHistoryData(key, 10);
        }
        #endregion
        #region 保存历史值
        /// <summary>
        /// 保存历史值
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveHistoryData(BidderFileInfo bidderFileInfo)
        {
            // The project name is read now, on the caller's thread, but the field and validation
            // lists are read later inside the task, so changes made to them in between are what
            // get saved.
            var prjName = bidderFileInfo.ProjectName;
            // Only fields with a validation entry of the same Id, a non-empty value and
            // IsSaveHistory set are saved, each as a KeyValueItem keyed by HistoryKey holding a
            // JSON FieldHistoryInfo. The task is not returned, so callers cannot wait for it.
            Task.Factory.StartNew(() =>
            {
                //获取需要保存历史记录的字段值
                var values = (from p in bidderFileInfo.ProjectInfoList join v in bidderFileInfo.ValidateList on p.Id equals v.Id
                              where !string.IsNullOrEmpty(p.Value) && v.IsSaveHistory == true
                              select new { p, v })
                              .Select(a => new KeyValueItem
                              {
                                  Key = a.v.HistoryKey,
                                  Value = JsonHelper.Serialize(new FieldHistoryInfo
                                  {
                                      ProjectName = prjName,
                                      Value = a.p.Value
                                  })
                              })
                              .ToList();

                DataHistoryManager._service.SaveHistoryData(values, 10);

            });
        }
        #endregion

        #region 保存历史值
        /// <summary>
        /// 保存历史值
        /// </summary>
        public static void SaveHistoryData(string key, string value)
        {
            Task.Factory.StartNew(() =>
            {
                _service.SaveHistoryData(key, value, 10);
            });
        }
        #endregion
        #region 追加文件生成记录
        /// <summary>
        /// 追加文件生成记录
        /// </summary>
        /// <param name="baseDir">记录文件所在目录</param>
        /// <param name="genInfo">生成信息</param>
        public static void AddFileGenHistory(string baseDir, string genInfo)
        {
            string firFilePath = Path.Combine(baseDir, FileConstant.Cg_Filename);
            // The GUID in the name keeps concurrent calls from sharing one temp file.
            string tempPath = Path.GetTempPath() + Guid.NewGuid().ToString() + FileConstant.TempFile_Suffix;
            string dataInfo = "";
            // With no record file yet, dataInfo stays empty and the new text starts with a line
            // break; if decryption leaves no temp file, the record is rewritten with only the new
            // line.
            if (File.Exists(firFilePath))
            {
                FileEncryptTool.DecryptFile(firFilePath, tempPath, FileConstant.Cg_Encrypt, true);
                if (File.Exists(tempPath))
                {
                    dataInfo = File.ReadAllText(tempPath);
                }          
            }
            // Example: existing text "A" and genInfo "B" give "A", a newline, then "B".
            dataInfo = dataInfo + Environment.NewLine + genInfo;
            File.WriteAllText(tempPath, dataInfo);
            FileEncryptTool.EncryptFile(tempPath, firFilePath, FileConstant.Cg_Encrypt, true);
        }
        #endregion

        #region 保存字典值
        /// <summary>
        /// 保存字典值
        /// </summary>
        /// <param name="key">分类</param>
        /// <param name="value">值</param>
        public static void AddData(string key, string value)
        {
            // The dictionary methods call the service synchronously, unlike the history saves.
            _service.AddData(key, value);
        }
        #endregion

        #region 获取字典值集合
        /// <summary>
        /// 获取字典值集合
        /// </summary>
        /// <param name="key">分类</param>
        public static List<string> GetData(string key)
        {
            return _service.GetData(key);
        }
        #endregion

        #region 删除字典值
        /// <summary>
        /// 删除字典值
        /// </summary>
        /// <param name="key">分类</param>
        /// <param name="value">值</param>
        public static void RemoveData(string key, string value)
        {
            _service.RemoveData(key,value);
        }
        #endregion

        #region 清除字典值
        /// <summary>
        /// 清除字典值
        /// </summary>
        /// <param name="key">分类</param>
        public static void ClearData(string key)
        {
            _service.ClearData(key);
        }
        #endregion
    }
}
