/*
 * Saves a project's edited tables into the bidder file and refreshes four summary entries in its
 * ProjectInfoList that are built from particular tables. Each refresh runs only when the saved set
 * holds a table with that exact name, and it updates an entry only if one with the matching Name
 * exists. The returned strings record which refreshes ran.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Ciac.EbidFile;
using FileVerification.EnvironmentUtil.BaseEnv;
using FileVerification.EnvironmentUtil.BaseEnv.Areas.RalvaDex;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Buss;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDex.VmBuss
{
    public partial class MainVmBuss_RalvaDex : MainVmBussBase
    {
        #region 保存项目表格信息
         
        /// <summary> 保存项目表格信息
        /// 
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="projectEditInfo"></param>
        /// <param name="specTables">指定范围的表格(主要是Load中装载</param>
        /// <returns>返回修改的有变化的信息</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override List<String> SaveProjectTable(
            BidderFileInfo prjFileInfo, ProjectEditInfo projectEditInfo, IList<ProjectTable> specTables = null)
        {
            // With no specTables, every table in the edit session is saved; the name checks below
            // also run against this same set.
            var tables = specTables ?? projectEditInfo.AllProjectTableList;
            var saveResult = new List<String>()
                             {

                             };

            // The edited tables are saved first. The summary values below are then read from
            // prjFileInfo.ProjectTableList, not from tables.
            prjFileInfo.SaveEditProjectTable(tables);

            #region if (tables.Any(v => v.TableName.Equals("税务登记证资格证")))
            // TableName matching uses exact, case-sensitive Equals; a table with a null TableName
            // would throw here.
            if (tables.Any(v => v.TableName.Equals("税务登记证资格证")))
            {
                var tax_FWBTableList = prjFileInfo.ProjectInfoList.FirstOrDefault(v => v.Name.Equals("Tax_table0tr1"));

                // A missing Tax_table0tr1 entry skips the value update, but the label below is
                // still added to the result.
                if (tax_FWBTableList != null)
                {
                    // The final argument is true here and false in the social-security branch;
                    // otherwise the two calls take the same arguments.
                    var newValue = Env_RalvaDex.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "税务登记证资格证", true);
                    tax_FWBTableList.Value = newValue;
                }
                saveResult.Add("保存：Tax_table0tr1");
            }
            #endregion

            #region if (tables.Any(v => v.TableName.Equals("社会保障登记证")))
            if (tables.Any(v => v.TableName.Equals("社会保障登记证")))
            {
                var social_FWBTableList = prjFileInfo.ProjectInfoList.FirstOrDefault(v => v.Name.Equals("Social_table0tr1"));

                if (social_FWBTableList != null)
                {
                    var newValue = Env_RalvaDex.GetZzContent(prjFileInfo, prjFileInfo.ProjectTableList, "社会保障登记证", false);
                    social_FWBTableList.Value = newValue;
                }
                // Like the tax branch, this label carries the "保存：" prefix; the two FWB branches
                // add the bare table name instead.
                saveResult.Add("保存：Social_table0tr1");
            }
            #endregion

            #region if (tables.Any(v => v.TableName.Equals("FWB1-1 1:200比例的施工场区地形图及其影像图(高清晰无变形)")))
            if (tables.Any(v => v.TableName.Equals("FWB1-1 1:200比例的施工场区地形图及其影像图(高清晰无变形)")))
            {
                var fbTableRowValue = prjFileInfo.ProjectInfoList.FirstOrDefault(v => v.Name.Equals("FWB1-1t1"));

                if (fbTableRowValue != null)
                {
                    var tableValue = Env_RalvaDex.GetFBTableRowValueInfo(prjFileInfo, prjFileInfo.ProjectTableList, "FWB1-1 1:200比例的施工场区地形图及其影像图(高清晰无变形)");
                    fbTableRowValue.Value = tableValue;
                }
                saveResult.Add("FWB1-1 1:200比例的施工场区地形图及其影像图(高清晰无变形)");
            }
            #endregion

            #region if (tables.Any(v => v.TableName.Equals("FWB1-2 1:500比例的施工场区地形图及其影像图(高清晰无变形)")))
            if (tables.Any(v => v.TableName.Equals("FWB1-2 1:500比例的施工场区地形图及其影像图(高清晰无变形)")))
            {
                // This branch writes to the entry named FWB1-1t2, while the 1:200 branch writes to
                // FWB1-1t1.
                var fbTableRowValue = prjFileInfo.ProjectInfoList.FirstOrDefault(v => v.Name.Equals("FWB1-1t2"));

                if (fbTableRowValue != null)
                {
                    var tableValue = Env_RalvaDex.GetFBTableRowValueInfo(prjFileInfo, prjFileInfo.ProjectTableList, "FWB1-2 1:500比例的施工场区地形图及其影像图(高清晰无变形)");
                    fbTableRowValue.Value = tableValue;
                }
                saveResult.Add("FWB1-2 1:500比例的施工场区地形图及其影像图(高清晰无变形)");
            }
            #endregion

            // The list is empty when none of the four table names appears in tables.
            return saveResult;
        }
        #endregion


    }
}
