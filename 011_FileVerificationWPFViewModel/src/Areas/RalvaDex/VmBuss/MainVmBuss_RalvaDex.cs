/*
 * Adds the RalvaDex behaviour to the main view-model business layer on top of MainVmBussBase.
 * UpdateFile looks at the file's UpdateType and decides whether to upgrade an old archive, asking
 * the user first when it is a version update. After any upgrade it re-reads the tender data.
 * LoadData fills project numbers, tables and attachments, then computes table sums from the loaded
 * tables. It reads technical evaluation data only for files that already exist.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Linq;
using FileVerification.Business.DataManager;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class MainVmBuss_RalvaDex : MainVmBussBase
    {
        /// <summary>
        /// Passes the window manager and message-box service to the base; UpdateFile uses
        /// MessageBoxService for its yes/no prompt.
        /// </summary>
        public MainVmBuss_RalvaDex(IWindowManager windowManager, IMessageBoxService messageBoxService)
           : base(windowManager, messageBoxService)
        { 
        }

        /// <summary>
        /// Fills each row's summary column with the sum of its decimal and number columns, as the
        /// table editor does when a cell is left (UCProjectTable); text that does not parse counts 0.
        /// </summary>
        private void InitProjectTableSumMoneyData(BidderFileInfo bidderFile)
        {
            foreach (ProjectTable table in bidderFile.ProjectTableList)
            {
                // Only the first summary column is filled; tables with no summary column or no
                // rows are skipped.
                ProjectSpecializedInfo sumColumn = table.TabColumns?.FirstOrDefault(x => x.IsSummaryColumn);
                if (sumColumn == null || table.TabRows == null)
                {
                    continue;
                }
                foreach (ProjectSpecializedRowInfo row in table.TabRows)
                {
                    double total = 0;
                    // Cells holding "12.5", "abc" and "3" give 12.5 + 0 + 3 = 15.5, because a
                    // failed TryParse leaves value at 0.
                    foreach (ProjectSpecializedInfo column in table.TabColumns.Where(x => !x.IsSummaryColumn && (x.Type == "decimal" || x.Type == "number")))
                    {
                        // A row with no cell for a column adds nothing for it, so the indexer
                        // below is never reached with a missing key.
                        if (row.TabRows.ContainsKey(column.Id))
                        {
                            double.TryParse(row.TabRows[column.Id].Value, out double value);
                            total += value;
                        }
                    }
                    if (row.TabRows.ContainsKey(sumColumn.Id))
                    {
                        // The total is stored with the default double formatting, so 15.5 becomes
                        // "15.5"; rows without a summary cell are left unchanged.
                        row.TabRows[sumColumn.Id].Value = total.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the technical and preliminary evaluation lists from the config with the
        /// project's current values.
        /// </summary>
        private void UpdateEvaluateInfoByProject(BidderFileInfo prjFileInfo)
        {
            prjFileInfo.TechArticlesList.ResetList(EvaluateInfoManager.ReLoadTechEvaluateInfo(prjFileInfo.SelectList, prjFileInfo.XElementConfig, prjFileInfo.ProjectInfoList));
            prjFileInfo.PrimaryEvaluateInfoList.ResetList(EvaluateInfoManager.ReLoadPrimaryEvaluateInfo(prjFileInfo.XElementConfig, prjFileInfo.ProjectInfoList));
        }

        /// <summary>
        /// Returns true only when the archive was upgraded and re-read, so the caller can tell
        /// whether the in-memory data was reloaded.
        /// </summary>
        public override bool UpdateFile(BidderFileInfo prjFileInfo)
        {
            if (prjFileInfo.UpdateType == UpdateType.VersionUpdate)
            {
                string oldFilePath = prjFileInfo.OpenFilePath;
                string message = string.Empty;

                if (MessageBoxService.YesNo("检测到更高版本 " + prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion + "，是否更新文件？" + message))
                {
                    // Copies the file beside the original with a timestamped name and overwrite
                    // enabled, before the upgrade changes it.
                    System.IO.File.Copy(oldFilePath, System.IO.Path.GetDirectoryName(oldFilePath) + "\\" + System.IO.Path.GetFileNameWithoutExtension(oldFilePath) + " 旧版 " + DateTime.Now.ToString("yyyy-MM-dd hh mm ss") + System.IO.Path.GetExtension(oldFilePath), true);
                    // The upgrade runs only after the backup copy exists.
                    this.UpgradeOldArchives(prjFileInfo, false);

                    // Re-reads after the upgrade so the loaded data matches the upgraded file.
                    ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                    return true;
                }
                else
                {
                    //非要更新文件不是，只更新配置
                    ProjectFileManager.PrepareTemplateFile(prjFileInfo, string.Empty, prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion);
                    //如果配置文件更新，则同时更新版本号
                    if (prjFileInfo.UpdateVersionInfo.ConfigUpdateVersion == prjFileInfo.UpdateVersionInfo.CurrentUpdateVersion
                        && prjFileInfo.UpdateVersionInfo.ConfigMustUpdateVersion > prjFileInfo.UpdateVersionInfo.CurrentMustUpdateVersion)
                    {
                        // Runs when the user declines but the versions match and the
                        // required-update number is higher, for example ConfigMustUpdateVersion 3
                        // against CurrentMustUpdateVersion 2. No backup is made on this path.
                        this.UpgradeOldArchives(prjFileInfo, false);
                        ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                        return true;
                    }
                }
            }
            else if (prjFileInfo.UpdateType == UpdateType.BehindUpdate)
            {
                // A BehindUpdate upgrades without asking the user and without a backup copy.
                this.UpgradeOldArchives(prjFileInfo, false);
                ProjectFileManager.Instance.ReadTenderData(prjFileInfo);
                return true;
            }
            // Reached for any other UpdateType, and for a declined prompt that does not meet the
            // required-update condition.
            return false;
        }

        public override void LoadData(BidderFileInfo bidderFile, bool isNewFile)
        {
            
            ProjectInfoManager.LoadProjectNumberData(bidderFile);
            ProjectTableManager.LoadProjectTableData(bidderFile);
            ProjectFileManager.Instance.LoadAttachmentFileData(bidderFile);
            // Must run after LoadProjectTableData, since the sums read the loaded rows.
            this.InitProjectTableSumMoneyData(bidderFile);
            if (isNewFile == false)
            {
                // New files skip this step, so only existing files get their technical evaluation
                // data from the stored XML.
                EvaluateInfoManager.LoadTechEvaluateInfoFormDataXml(bidderFile);
            }


        }
    }
}
