/*
 * Keyed history storage with string keys and values. GetHistoryData takes a top count and both
 * SaveHistoryData overloads take a limit; all three default to 10.
 */
using FileVerification.Model;
using System.Collections.Generic;

namespace FileVerification.IDataService
{
    public interface IDataHistoryService
    {
        List<FieldHistoryInfo> GetHistoryData(string key, int top = 10);

        /// <summary>
        /// Saves a batch of key-value pairs under one limit, beside the single-pair overload below.
        /// </summary>
        void SaveHistoryData(List<KeyValueItem> datas, int limit = 10);

        void SaveHistoryData(string key, string value, int limit = 10);

        /// <summary>
        /// 移除历史记录数据
        /// </summary>
        void RemoveData(string key, string value);

        void AddData(string key, string value);

        List<string> GetData(string key);

        void ClearData(string key);
    }
}
