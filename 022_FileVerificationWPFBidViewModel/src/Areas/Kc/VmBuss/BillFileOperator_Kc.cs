/*
 * Builds and updates the bidder-side data used when checking bill files.
 * PrepareCheckBillFileDataList turns ProjectInfoList entries that have a CheckBillRelationName
 * into CheckBillFileDataInfo rows, then appends one row for the bidder company name.
 * UpdateDataFromTbqd writes totals from a BillFileTbqdDetailInfo into flagged ProjectInfoList
 * entries. When CheckBillFileDataInfo rows are passed, it then copies their ContentInFxzb values
 * into named project entries and into cells of up to three ProjectTableList tables. Both methods
 * are static and share no state, and UpdateDataFromTbqd changes the passed BidderFileInfo in
 * place.
 */
using FileVerification.Model;
using System.Collections.Generic;
using System.Linq;
using FileVerification.Common;

namespace FileVerification.WPF.Bid.ViewModel.Areas.Kc.VmBuss
{
    /// <summary>
    /// Holds only static helpers with no fields, so calls do not depend on each other or on call
    /// order.
    /// </summary>
    public class BillFileOperator_Kc
    {
        /// <summary>
        /// Returns a new list that is never null. If prjFile or its ProjectInfoList is null, the
        /// list holds only the company-name row. For example, five info entries of which two have a
        /// non-empty CheckBillRelationName give three rows: those two in ProjectInfoList order,
        /// then the company row.
        /// </summary>
        public static List<CheckBillFileDataInfo> PrepareCheckBillFileDataList(BidderFileInfo prjFile, string bidCompanyName)
        {
            List<CheckBillFileDataInfo> result = new List<CheckBillFileDataInfo>();
            if (prjFile != null && prjFile.ProjectInfoList != null)
            {
                // Entries with a null or empty CheckBillRelationName are dropped here, so they
                // never show up in the check list.
                List<ProjectNumberInfo> list = prjFile.ProjectInfoList.Where(p => !string.IsNullOrEmpty(p.CheckBillRelationName)).ToList();
                if (list != null && list.Count > 0)
                {
                    foreach (ProjectNumberInfo current in list)
                    {
                        // Content takes the entry's current Value and ContentInFxzb starts empty.
                        // IsMatch and ForeGroundColor get the same starting texts as the company
                        // row below.
                        result.Add(new CheckBillFileDataInfo
                        {
                            Name = current.Name,
                            CheckBillRelationName = current.CheckBillRelationName,
                            IsCheckBillOfBeforeImporting = current.IsCheckBillOfBeforeImporting,
                            Content = current.Value,
                            ContentInFxzb = "",
                            IsMatch = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28206),
                            ForeGroundColor = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28214)
                        });
                    }
                }
            }
            // Added after the loop, so the company-name row is always the last element. Its
            // IsCheckBillOfBeforeImporting is true whatever the project data holds, and Content is
            // bidCompanyName as given, null included.
            result.Add(new CheckBillFileDataInfo
            {
                Name = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28228),
                CheckBillRelationName = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28240),
                IsCheckBillOfBeforeImporting = true,
                Content = bidCompanyName,
                ContentInFxzb = "",
                IsMatch = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28206),
                ForeGroundColor = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28214)
            });
            return result;
        }

        /// <summary>
        /// prjFileInfo is read without a null check, so it must not be null. detailInfo is only
        /// read inside a branch whose flagged entry exists, and notMathchInfos is optional. For
        /// each flag only the first matching entry in ProjectInfoList is updated, and a missing
        /// flag leaves the list unchanged for that total.
        /// </summary>
        public static void UpdateDataFromTbqd(BidderFileInfo prjFileInfo, BillFileTbqdDetailInfo detailInfo, List<CheckBillFileDataInfo> notMathchInfos = null)
        {
            // When ProjectInfoList is null, each lookup in this first phase yields null and its
            // write is skipped.
            ProjectNumberInfo projectNumberInfo = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsFenBuFenXiangTotal);
            if (projectNumberInfo != null)
            {
                // Stores the number's ToString text, so the entry holds a string form of the
                // detail total.
                projectNumberInfo.Value = detailInfo.FenBuFenXiangTotal.ToString();
            }
            ProjectNumberInfo projectNumberInfo2 = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsCuoShiTotal);
            if (projectNumberInfo2 != null)
            {
                projectNumberInfo2.Value = detailInfo.CuoShiTotal.ToString();
            }
            ProjectNumberInfo projectNumberInfo3 = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsQiTaTotal);
            if (projectNumberInfo3 != null)
            {
                projectNumberInfo3.Value = detailInfo.QiTaTotal.ToString();
            }
            ProjectNumberInfo projectNumberInfo4 = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsGuiFeiTotal);
            if (projectNumberInfo4 != null)
            {
                projectNumberInfo4.Value = detailInfo.GuiFeiTotal.ToString();
            }
            ProjectNumberInfo projectNumberInfo5 = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsZengZhiShuiTotal);
            if (projectNumberInfo5 != null)
            {
                projectNumberInfo5.Value = detailInfo.ZengZhiShuiTotal.ToString();
            }
            ProjectNumberInfo projectNumberInfo6 = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsTouBiaoZongBaoJia);
            if (projectNumberInfo6 != null)
            {
                // The plain-number total and its written form below both come from
                // detailInfo.Total, so they stay consistent with each other.
                projectNumberInfo6.Value = detailInfo.Total.ToString();
            }
            ProjectNumberInfo projectNumberInfo7 = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsTouBiaoZongBaoJiaDaXie);
            if (projectNumberInfo7 != null)
            {
                // Multiplying by 1.0 makes the total a double before it becomes text.
                // Helper.MoneyToChinese then turns that text into the amount-in-words stored in
                // the flagged entry.
                projectNumberInfo7.Value = Helper.MoneyToChinese((detailInfo.Total * 1.0).ToString());
            }
            ProjectNumberInfo projectNumberInfo8 = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsFangHuWenMingCuoShiFei);
            if (projectNumberInfo8 != null)
            {
                projectNumberInfo8.Value = detailInfo.FangHuWenMingCuoShiTotal.ToString();
            }
            ProjectNumberInfo projectNumberInfo9 = prjFileInfo.ProjectInfoList == null ? null : prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.IsSheHuiBaoXianFei);
            if (projectNumberInfo9 != null)
            {
                projectNumberInfo9.Value = detailInfo.SheHuiBaoXianFei.ToString();
            }
            // The second phase runs only for a non-empty list. In this phase ProjectInfoList and
            // ProjectTableList are read without null checks, so both must be set when rows are
            // passed.
            if (notMathchInfos != null && notMathchInfos.Count > 0)
            {
                // Each value is the ContentInFxzb of the first row whose Name equals the given
                // key, or null if there is none. Below, null and empty both mean that target is
                // left untouched.
                string value = notMathchInfos.Where(x => x.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28270)).Select(x => x.ContentInFxzb).FirstOrDefault();
                string value2 = notMathchInfos.Where(x => x.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28278)).Select(x => x.ContentInFxzb).FirstOrDefault();
                string value3 = notMathchInfos.Where(x => x.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28296)).Select(x => x.ContentInFxzb).FirstOrDefault();
                if (!string.IsNullOrEmpty(value))
                {
                    // The same key text names both the check row and the project entry it writes
                    // back to.
                    ProjectNumberInfo projectNumberInfo10 = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28270));
                    if (projectNumberInfo10 != null)
                    {
                        projectNumberInfo10.Value = value;
                    }
                }
                if (!string.IsNullOrEmpty(value2))
                {
                    ProjectNumberInfo projectNumberInfo11 = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28278));
                    if (projectNumberInfo11 != null)
                    {
                        projectNumberInfo11.Value = value2;
                    }
                }
                if (!string.IsNullOrEmpty(value3))
                {
                    ProjectNumberInfo projectNumberInfo12 = prjFileInfo.ProjectInfoList.FirstOrDefault(p => p.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28296));
                    if (projectNumberInfo12 != null)
                    {
                        projectNumberInfo12.Value = value3;
                    }
                }
                // All table edits sit inside this check. If no table with this name exists, the
                // two later tables are not updated either, even when they are present.
                if (prjFileInfo.ProjectTableList.Any(x => x.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28318)))
                {
                    // Every row of the first table with this name is visited, so several rows can
                    // be rewritten in one call.
                    foreach (ProjectSpecializedRowInfo tabRow in prjFileInfo.ProjectTableList.First(x => x.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28318)).TabRows)
                    {
                        if (!string.IsNullOrEmpty(value))
                        {
                            // A row qualifies when one of its cells has the name from 28332 and a
                            // value equal to the first key. Its cell named by 28344 then gets
                            // value followed by the 28250 suffix.
                            if (tabRow.TabRows.Values.Any(x => x.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28332) && x.Value == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28270)))
                            {
                                ProjectSpecializedInfo projectSpecializedInfo = tabRow.TabRows.Values.FirstOrDefault(x => x.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28344));
                                // The cell is written only when its text differs, so repeated
                                // calls with the same input leave matching cells unassigned.
                                if (projectSpecializedInfo != null && projectSpecializedInfo.Value != value + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28250))
                                {
                                    projectSpecializedInfo.Value = value + TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28250);
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(value2))
                        {
                            // Rows whose 28332 cell holds the 6132 text get the 28260 prefix
                            // followed by value2. Unlike the first branch, the marker is not the
                            // value2 key itself.
                            if (tabRow.TabRows.Values.Any(x => x.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28332) && x.Value == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(6132)))
                            {
                                ProjectSpecializedInfo projectSpecializedInfo2 = tabRow.TabRows.Values.FirstOrDefault(x => x.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28344));
                                if (projectSpecializedInfo2 != null && projectSpecializedInfo2.Value != TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28260) + value2)
                                {
                                    projectSpecializedInfo2.Value = TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28260) + value2;
                                }
                            }
                        }
                    }
                    // In this table only the first row whose 28382 cell equals the 6132 text is
                    // updated. Later rows with the same marker are not touched.
                    ProjectTable projectTable = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28356));
                    if (projectTable != null)
                    {
                        ProjectSpecializedRowInfo projectSpecializedRowInfo = projectTable.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28382) && y.Value == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(6132)));
                        if (projectSpecializedRowInfo != null)
                        {
                            if (!string.IsNullOrEmpty(value2))
                            {
                                // The cell named by 26732 receives value2 unchanged, with no
                                // prefix or suffix.
                                ProjectSpecializedInfo projectSpecializedInfo3 = projectSpecializedRowInfo.TabRows.Values.FirstOrDefault(x => x.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(26732));
                                if (projectSpecializedInfo3 != null && projectSpecializedInfo3.Value != value2)
                                {
                                    projectSpecializedInfo3.Value = value2;
                                }
                            }
                            if (!string.IsNullOrEmpty(value3))
                            {
                                // The cell named by 4654 receives value3. This is the only place
                                // in the tables where value3 is used.
                                ProjectSpecializedInfo projectSpecializedInfo4 = projectSpecializedRowInfo.TabRows.Values.FirstOrDefault(x => x.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(4654));
                                if (projectSpecializedInfo4 != null && projectSpecializedInfo4.Value != value3)
                                {
                                    projectSpecializedInfo4.Value = value3;
                                }
                            }
                        }
                    }
                    // Same pattern as the table above, but the row is found by its 28414 cell
                    // equal to the 6132 text. Again only the first such row gets value2 and
                    // value3.
                    ProjectTable projectTable2 = prjFileInfo.ProjectTableList.FirstOrDefault(x => x.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28390));
                    if (projectTable2 != null)
                    {
                        ProjectSpecializedRowInfo projectSpecializedRowInfo2 = projectTable2.TabRows.FirstOrDefault(x => x.TabRows.Values.Any(y => y.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(28414) && y.Value == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(6132)));
                        if (projectSpecializedRowInfo2 != null)
                        {
                            if (!string.IsNullOrEmpty(value2))
                            {
                                ProjectSpecializedInfo projectSpecializedInfo5 = projectSpecializedRowInfo2.TabRows.Values.FirstOrDefault(x => x.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(26732));
                                if (projectSpecializedInfo5 != null && projectSpecializedInfo5.Value != value2)
                                {
                                    projectSpecializedInfo5.Value = value2;
                                }
                            }
                            if (!string.IsNullOrEmpty(value3))
                            {
                                ProjectSpecializedInfo projectSpecializedInfo6 = projectSpecializedRowInfo2.TabRows.Values.FirstOrDefault(x => x.Name == TMVdXtQUptdlDBnOwt.h21SvihjFU1X0jSjte.U7g81HHksh(4654));
                                if (projectSpecializedInfo6 != null && projectSpecializedInfo6.Value != value3)
                                {
                                    projectSpecializedInfo6.Value = value3;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
