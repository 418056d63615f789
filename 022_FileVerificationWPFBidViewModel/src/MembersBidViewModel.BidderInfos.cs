/*
 * Converts rows of the current project's "qualification", "esteem" and "performance" tables into
 * bidder qualification, honor and performance records, and publishes each merged list on
 * BidderMemberManager. Each of the three methods first copies the items it is given into a new
 * collection, then appends one record per table row. Each record reads its cells by fixed keys
 * through GetSpecializedValue, and a mode-1 selection flag becomes a bool by comparing with "1".
 * CurrentProjectInfo is only read and BidderMemberManager is only written, and none of the three
 * methods depends on another having run.
 */
using System.Linq;
#region
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Business;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System.Runtime.Remoting.Messaging;
using FileVerification.EnvironmentUtil;
using System.Windows;
using Caliburn.Micro;
using System.Xml.Linq;
using Microsoft.JScript;
using ClientDLL;
using Ciac.EbidFile;
#endregion
namespace FileVerification.WPF.Bid.ViewModel
{
    public partial class MembersBidViewModel: BaseViewModel
    {









        #region Model数据类型转换

        /// <summary>
        /// Returns the cell's text, or "" when the cell is null. Mode 0 passes the text through
        /// unchanged. Mode 1 is used for the selection flags: an empty value becomes "0", and the
        /// text "true" in any case, or "是", becomes "1".
        /// </summary>
        string GetSpecializedValue(ProjectSpecializedInfo info, int mode = 0)
        {
            // Starting from "" means a null cell in mode 0 gives an empty string, never null, so
            // the record fields that callers fill are never null.
            string result = "";
            if (info != null)
            {
                result = info.Value;
            }
            if (string.IsNullOrEmpty(result) && mode == 1)
            {
                return "0";
            }
            if (mode == 1)
            {
                // Only these two texts are converted: "TRUE" lowers to "true" and becomes "1", a
                // stored "1" passes through unchanged, and "false", "0" or any other text is
                // returned as is, so callers comparing with "1" treat those as not selected.
                if (result.ToLower() == "true" || result == "是")
                {
                    result = "1";
                }
            }
            return result;
        }

        #endregion


        #region 解析投标内容-投标人信息--企业成员-任职情况

        /// <summary>
        /// Merges the given qualification records with the rows of the project's "qualification"
        /// table and stores the result as the manager's qualification list.
        /// </summary>
        private void GetTheJobInfos(ThreadSafeObservableCollection<BiddersQualificationListInfo> biddersquaInfos)
        {
            // Working on a copy leaves the caller's collection untouched; only this new collection
            // is published.
            ThreadSafeObservableCollection<BiddersQualificationListInfo> biddersquaInfoList = new ThreadSafeObservableCollection<BiddersQualificationListInfo>();
            foreach (BiddersQualificationListInfo biddersquaInfo in biddersquaInfos)
            {
                biddersquaInfoList.Add(biddersquaInfo);
            }
            // When the project has no table with this name, the copied items alone are published.
            ProjectTable projectTableInfo = CurrentProjectInfo.ProjectTableList.FirstOrDefault(p => p.TabName == "qualification");
            if (projectTableInfo != null)
            {
                foreach (ProjectSpecializedRowInfo projectSpecializedRowInfo in projectTableInfo.TabRows)
                {
                    BiddersQualificationListInfo biddersquaInfo = new BiddersQualificationListInfo();
                    // RowId is one past the count taken before any duplicate is removed: with two
                    // records already listed, the new one gets "3" even if it then replaces one of
                    // them, which leaves two records.
                    biddersquaInfo.RowId = (biddersquaInfoList.Count() + 1).ToString();
                    biddersquaInfo.BidderName = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.1_1").Value, 0);
                    biddersquaInfo.OrganizationDate = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.1_3").Value, 0);
                    biddersquaInfo.OrganizationName = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.1_4").Value, 0);
                    biddersquaInfo.QualificationLicense = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.1_5").Value, 0);
                    biddersquaInfo.IsSelected = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.1_6").Value, 1) == "1";
                    biddersquaInfo.QualificationRank = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.1_2").Value, 0);
                    biddersquaInfo.OrganizationCode = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.1_7").Value, 0);
                    // A record with the same organization name and license is removed and the new
                    // one is appended at the end, so the last row with a given pair wins and the
                    // replaced entry's position is lost.
                    var tab = biddersquaInfoList.FirstOrDefault(p => p.OrganizationName == biddersquaInfo.OrganizationName && p.QualificationLicense == biddersquaInfo.QualificationLicense);
                    if (tab != null)
                    {
                        biddersquaInfoList.Remove(tab);
                    }
                    biddersquaInfoList.Add(biddersquaInfo);

                }
            }





            // Assigns the whole list, replacing whatever the manager held before rather than
            // adding to it.
            BidderMemberManager.BiddersQualificationInfoList = biddersquaInfoList;

        }


        #endregion
        #region 解析投标内容-投标人信息--企业成员-荣誉情况

        /// <summary>
        /// Merges the given honor records with the rows of the project's "esteem" table in the same
        /// way and stores them as the manager's honor list.
        /// </summary>
        private void GetBiddersHonorInfo(ThreadSafeObservableCollection<BiddersHonorInfo> biddersHonorInfoList)
        {
            ThreadSafeObservableCollection<BiddersHonorInfo> biddersHonorInfoS = new ThreadSafeObservableCollection<BiddersHonorInfo>();
            foreach (BiddersHonorInfo biddersHonorInfo in biddersHonorInfoList)
            {
                biddersHonorInfoS.Add(biddersHonorInfo);
            }
            ProjectTable projectTableInfo = CurrentProjectInfo.ProjectTableList.FirstOrDefault(p => p.TabName == "esteem");
            if (projectTableInfo != null)
            {
                foreach (ProjectSpecializedRowInfo projectSpecializedRowInfo in projectTableInfo.TabRows)
                {
                    BiddersHonorInfo biddersHonorInfo = new BiddersHonorInfo();
                    biddersHonorInfo.RowId = (biddersHonorInfoS.Count() + 1).ToString();
                    biddersHonorInfo.HonorDate = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.2_2").Value, 0);
                    biddersHonorInfo.HonorDepartment = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.2_4").Value, 0);
                    biddersHonorInfo.HonorName = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.2_5").Value, 0);
                    biddersHonorInfo.BidderName = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.2_1").Value, 0);
                    biddersHonorInfo.HonorProject = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.2_3").Value, 0);
                    biddersHonorInfo.IsSelected = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.2_6").Value, 1) == "1";
                    biddersHonorInfo.OrganizationCode = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.2_7").Value, 0);
                    // Here duplicates are matched by RowId, and the new id is always count plus
                    // one. With ids "1" and "2" the new id is "3", nothing matches, and the row is
                    // appended. With ids "1" and "3" the new id is also "3", so the second record
                    // is replaced.
                    var tab = biddersHonorInfoS.FirstOrDefault(p => p.RowId == biddersHonorInfo.RowId);
                    if (tab != null)
                    {
                        biddersHonorInfoS.Remove(tab);
                    }
                    biddersHonorInfoS.Add(biddersHonorInfo);

                }
            }


            // Replaces the manager's honor list with the merged collection.
            BidderMemberManager.BiddersHonorInfoList = biddersHonorInfoS;


        }


        #endregion

        #region 解析投标内容-投标人信息--企业成员-工程业绩


        /// <summary>
        /// Merges the given performance records with the rows of the project's "performance" table
        /// and stores them as the manager's performance list, reading twelve cells per row.
        /// </summary>
        private void GetBiddersPerformanceInfo(ThreadSafeObservableCollection<BiddersPerformanceInfo> BiddersPerformanceInfoList)
        {
            ThreadSafeObservableCollection<BiddersPerformanceInfo> BPIS = new ThreadSafeObservableCollection<BiddersPerformanceInfo>();
            foreach (BiddersPerformanceInfo biddersPerformanceInfo in BiddersPerformanceInfoList)
            {
                BPIS.Add(biddersPerformanceInfo);
            }
            ProjectTable projectTableInfo = CurrentProjectInfo.ProjectTableList.FirstOrDefault(p => p.TabName == "performance");
            if (projectTableInfo != null)
            {
                foreach (ProjectSpecializedRowInfo projectSpecializedRowInfo in projectTableInfo.TabRows)
                {
                    BiddersPerformanceInfo biddersPerforInfo = new BiddersPerformanceInfo();
                    // As in the other two methods, the id is taken from the count before the RowId
                    // check below.
                    biddersPerforInfo.RowId = (BPIS.Count() + 1).ToString();
                    biddersPerforInfo.BidderName = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.3_1").Value, 0);
                    biddersPerforInfo.CompletionDate = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.3_2").Value, 0);
                    biddersPerforInfo.ConstructionArea = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.3_3").Value, 0);
                    biddersPerforInfo.ContractSum = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.3_4").Value, 0);
                    // This is the only cell read in mode 1, so an empty selection cell yields
                    // false.
                    biddersPerforInfo.IsSelected = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.3_5").Value, 1) == "1";
                    biddersPerforInfo.FbPerson = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.3_8").Value, 0);
                    biddersPerforInfo.PerformanceName = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.3_7").Value, 0);
                    biddersPerforInfo.OrganizationCode = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.3_10").Value, 0);
                    biddersPerforInfo.PerformanceNum = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.3_9").Value, 0);
                    biddersPerforInfo.PerformanceScale = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.3_6").Value, 0);
                    biddersPerforInfo.PrjManager = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.3_17").Value, 0);
                    biddersPerforInfo.ContractDate = GetSpecializedValue(projectSpecializedRowInfo.TabRows.FirstOrDefault(p => p.Key == "2.1.3_18").Value, 0);
                    // The match uses the same RowId rule as the honor list, so an existing record
                    // is replaced only if it already carries the new count-plus-one id.
                    var tab = BPIS.FirstOrDefault(p => p.RowId == biddersPerforInfo.RowId);
                    if (tab != null)
                    {
                        BPIS.Remove(tab);
                    }
                    BPIS.Add(biddersPerforInfo);

                }
            }


            // Replaces the manager's performance list with the merged collection.
            BidderMemberManager.BiddersPerformanceInfoList = BPIS;

        }


        #endregion

    }
}
