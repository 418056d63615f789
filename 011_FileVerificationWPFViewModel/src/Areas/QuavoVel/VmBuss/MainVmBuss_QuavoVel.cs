/*
 * Handles this area's template-update decision and data loading for a bidder file, overriding the
 * shared main-view business base. UpdateFile reads the file's update type and version info and
 * decides whether to move data out of the old file with UpgradeOldArchives and re-read it through
 * ReadTenderData. LoadData then fills project numbers, tables, attachments and selection-dependent
 * data, adding technical evaluation data only for files that are not new.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.IDataService;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.QuavoVel.VmBuss
{
    /// <summary>
    /// MainView的业务逻辑类
    /// </summary>
    public partial class MainVmBuss_QuavoVel : MainVmBussBase
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="windowManager">窗口管理接口</param>
        /// <param name="messageBoxService">消息框服务接口</param>     
        [MethodImpl(MethodImplOptions.NoInlining)]
		public MainVmBuss_QuavoVel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }
        #endregion

        /// <summary>
        /// 更新文件处理
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <returns>true表示已更新；false表示未更新</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            //【常规更新】可更新（提示→从旧文件转出数据、用新文件打开）
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                string openFilePath = prjFileInfo.OpenFilePath;
                string mbTxtAry = String.Empty;
                // A Yes answer takes the upgrade path; a No falls through to keeping the current
                // template version.
                if (MessageBoxService.YesNo("检测到项目管理中最新模板版本：" + prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion + "。\r\n模板修改说明如下：" + mbTxtAry))
                {
                    // Backs up the file beside itself before upgrading, with "_v" and a timestamp
                    // inserted before the extension (bid.xml becomes bid_v<timestamp>.xml); an
                    // existing copy of that name is overwritten.
                    File.Copy(openFilePath, Path.GetDirectoryName(openFilePath) + @"\" + Path.GetFileNameWithoutExtension(openFilePath) + "_v" + DateTime.Now.ToString("yyyyMMddhhmmss") + Path.GetExtension(openFilePath), true);
                    UpgradeOldArchives(prjFileInfo, false);
                    // Re-reads tender data so the caller sees the upgraded content, which is why
                    // true is returned.
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                    return true;
                }
                // After a declined prompt, the template is prepared at the file's current version
                // instead of the configured one.
                ProjectFileManager.PrepareTemplateFile(prjFileInfo, "", prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);
                // Even when declined, a forced upgrade still runs if the two versions match but
                // the configured must-update version is higher, e.g. must-update 3 over current 2.
                if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion
                        && prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion)
                {
                    UpgradeOldArchives(prjFileInfo, false);
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                    return true;
                }
            }
            //【特殊更新】 可更新（从旧文件转出数据、用新文件打开）
            else if (prjFileInfo.UpdateType == UpdateType.BehindUpdate)
            {
                // This update type upgrades without asking and without the backup copy.
                UpgradeOldArchives(prjFileInfo, false);
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);                
                return true;
            }
            // Reached when no upgrade ran, including a declined prompt without a pending
            // must-update.
            return false;
        }

        /// <summary>
        /// 载入数据
        /// </summary>
        /// <param name="bidderFile"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            LoadDataAfterSelectProject(bidderFile);
            // New files skip loading technical evaluation data from XML.
            if (!isNewFile)
            {
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }
        }
    }
}
