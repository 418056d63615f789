/*
 * Configuration and file-history contract. The add and delete history methods each return a List
 * of KeyValueItem, as the getter does, so a caller can rebind to the returned list.
 */
using FileVerification.Model;
using System.Collections.Generic;

namespace FileVerification.IDataService
{
    public interface IConfigInfoService
    {
        List<ProjectIndustry> GetTenderProjectConfigInfos();

        /// <summary>
        /// 获取历史工程数据集
        /// </summary>
        List<KeyValueItem> GetHistoryFileInfo();

        /// <summary>
        /// 新增打开工程历史记录信息
        /// </summary>
        List<KeyValueItem> AddOpenFileHistory(string filePath);

        /// <summary>
        /// 删除历史工程中的信息
        /// </summary>
        List<KeyValueItem> DeleteFileHistory(string filePath);

        /// <summary>
        /// Takes two XML paths, one to import from and one as the destination, and returns nothing.
        /// </summary>
        void ImportBaseInfoConfigData(string xmlPathOfImport, string xmlPathOfDest);

        List<KeyValueItem> GetRefeDocList();
    }
}
