/*
 * Fills the shared StaticObj.WordTableCache with WordDataTable objects built from a bidder file's
 * project tables. Each table is routed by the WordMark and BookMark of its validation entry either
 * into a group, later merged into one combined table, or straight into a normal table. The cache
 * is cleared at the start of every call, so each call rebuilds it. Two other overrides decide
 * whether a Word field may be edited, from linked project info values, and open the edit dialog
 * that matches a clicked bookmark, reloading edit info only when that dialog returns true.
 */
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel.Buss;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Buss;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel.Areas.FjJl.VmBuss
{
    public partial class WordEditVmBuss_FjJl : WordeEditVmBussBase
    {
        /// <summary>
        /// A null tableIds means a full rebuild; a list limits the per-table loop to those ids. The
        /// two paths add cache entries in different orders and apply different guards.
        /// </summary>
        public override void PrepareWordTable(BidderFileInfo prjFileInfo, List<string> tableIds = null)
        {
            // Because the clear comes before the null and empty checks, a null file or an empty
            // table list leaves the cache empty instead of still holding tables from the previous
            // file.
            StaticObj.WordTableCache.Clear();
            if (prjFileInfo == null)
            {
                return;
            }
            var tables = prjFileInfo.ProjectTableList;
            if (tables == null || tables.Count == 0)
            {
                return;
            }
            // These groups are filled in the loop below and read afterwards by the combined-table
            // builders. A table routed into a group is never passed to GetNormalTable on its own.
            List<ProjectTable> tbsBidderSqrSituation = new List<ProjectTable>();
            List<ProjectTable> tbsSupervisingEngineer = new List<ProjectTable>(); //监理
            List<ProjectTable> tbsBidderPrice = new List<ProjectTable>();
            List<ProjectTable> tbsDb = new List<ProjectTable>(); //代表
            // tbAttach starts as an empty ProjectTable rather than null, so tbAttach.Bookmark can
            // be read later even when no table carries the attachfile bookmark.
            ProjectTable tbAttach = new ProjectTable(); //附件       
            if (tableIds == null)
            {
                foreach (var tb in tables)
                {
                    // A table with no validation entry of the same Id is skipped entirely. If
                    // several entries share the Id, only the first one is used.
                    var tbValidate = prjFileInfo.TableValidateList.FirstOrDefault(c => c.Id == tb.Id);
                    if (tbValidate != null)
                    {
                        // The first three WordMarks end routing for that table. "Bidder_Price"
                        // sits in the else branch, so such a table also goes through the BookMark
                        // tests. For example, WordMark "Bidder_Price" with BookMark "X" lands in
                        // tbsBidderPrice and is also cached as a normal table.
                        if (tbValidate.WordMark == "Bidder_Sqr_Situation")
                        {
                            tbsBidderSqrSituation.Add(tb);
                        }
                        else if (tbValidate.WordMark == "SupervisingEngineer")
                        {
                            tbsSupervisingEngineer.Add(tb);
                        }
                        else if (tbValidate.WordMark == "BOQ")
                        {
                            tbsBidderPrice.Add(tb);
                        }
                        else
                        {
                            if (tbValidate.WordMark == "Bidder_Price")
                            {
                                tbsBidderPrice.Add(tb);
                            }

                            // A "Db" bookmark is held aside instead of being built as a normal
                            // table. With "attachfile", the last matching table in list order
                            // overwrites tbAttach.
                            if (tbValidate.BookMark == "Db")
                            {
                                tbsDb.Add(tb);
                            }
                            else if (tbValidate.BookMark == "attachfile")
                            {
                                tbAttach = tb;
                            }
                            else
                            {
                                var tableData = GetNormalTable(tb, prjFileInfo);
                                if (tableData != null)
                                {
                                    StaticObj.WordTableCache.Add(tableData);
                                }

                            }
                        }
                    }

                }

                //投标报价表
                WordDataTable tableBidderPriceDetail = null;
                // The price detail builder is picked by the file's calculation method. Either
                // builder gets the full ProjectTableList, not one of the grouped lists.
                if (prjFileInfo.BidTotalCalculate == BidTotalCalculateMethod.依据工程规模计算)
                {
                    tableBidderPriceDetail = GetBidderPriceDetailByScaleTable(prjFileInfo, prjFileInfo.ProjectTableList, prjFileInfo.ProjectInfoList);
                }
                else
                {
                    tableBidderPriceDetail = GetBidderPriceDetailTable(prjFileInfo, prjFileInfo.ProjectTableList, prjFileInfo.ProjectInfoList);
                }

                if (tableBidderPriceDetail != null)
                {
                    StaticObj.WordTableCache.Add(tableBidderPriceDetail);
                }

                // Built from the Bidder_Sqr_Situation group even when that group is empty, since
                // the full path does not check group counts.
                var tableSupervisingEngineer = GetSupervisingEngineerTable(prjFileInfo, tbsBidderSqrSituation, prjFileInfo.ProjectInfoList, "Bidder_Sqr_Situation", false);
                if (tableSupervisingEngineer != null)
                {
                    StaticObj.WordTableCache.Add(tableSupervisingEngineer);
                }

                //代表
                StaticObj.WordTableCache.AddRange(GetSupervisingEngineerDbTable(prjFileInfo, tbsSupervisingEngineer, "SupervisingEngineer"));

                // Uses the bookmark of the last attachfile table, or the empty ProjectTable's
                // Bookmark when there was none.
                WordDataTable tableAttach = GetAttachFileTable(prjFileInfo, tbAttach.Bookmark);
                if (tableAttach != null)
                {
                    StaticObj.WordTableCache.Add(tableAttach);
                }
                // The BOQ group also holds the tables whose WordMark is "Bidder_Price", so both
                // kinds are merged into one table here.
                WordDataTable tableProjectManager = GetBidderSqrSituation(prjFileInfo, tbsBidderPrice, prjFileInfo.ProjectInfoList, "BOQ");
                if (tableProjectManager != null)
                {
                    StaticObj.WordTableCache.Add(tableProjectManager);
                }
                // A second attachment table request with an empty bookmark; when non-null, its
                // result is cached as an entry separate from the one above.
                WordDataTable tableAttachFile = GetAttachFileTable(prjFileInfo, "");
                if (tableAttachFile != null)
                {
                    StaticObj.WordTableCache.Add(tableAttachFile);
                }
            }
            else //部分表格加载
            {
                // These four ids are appended when the request contains the marker entry checked
                // below. Union keeps first-seen order and drops repeats, so [marker,
                // "fjjl_table_0002"] becomes [marker, 0002, 0001, 0003, 0004].
                var bidderTableIds = new List<string>()
                {
                     "fjjl_table_0001",
                     "fjjl_table_0002",
                     "fjjl_table_0003",
                     "fjjl_table_0004",
                };
                if (tableIds.Any(t => t == "*necor*nut"))
                {
                    tableIds = tableIds.Union(bidderTableIds).Distinct().ToList();
                }
                // Only tables whose Id is in tableIds are routed, using the same WordMark and
                // BookMark rules as the full path.
                foreach (var tb in tables.Where(t => tableIds == null || tableIds.Contains(t.Id)))
                {
                    var tbValidate = prjFileInfo.TableValidateList.FirstOrDefault(c => c.Id == tb.Id);
                    if (tbValidate != null)
                    {
                        if (tbValidate.WordMark == "Bidder_Sqr_Situation")
                        {
                            tbsBidderSqrSituation.Add(tb);
                        }
                        else if (tbValidate.WordMark == "SupervisingEngineer")
                        {
                            tbsSupervisingEngineer.Add(tb);
                        }
                        else if (tbValidate.WordMark == "BOQ")
                        {
                            tbsBidderPrice.Add(tb);
                        }
                        else
                        {
                            if (tbValidate.WordMark == "Bidder_Price")
                            {
                                tbsBidderPrice.Add(tb);
                            }

                            if (tbValidate.BookMark == "Db")
                            {
                                tbsDb.Add(tb);
                            }
                            else if (tbValidate.BookMark == "attachfile")
                            {
                                tbAttach = tb;
                            }
                            else
                            {
                                var tableData = GetNormalTable(tb, prjFileInfo);
                                if (tableData != null)
                                {
                                    StaticObj.WordTableCache.Add(tableData);
                                }
                            }
                        }
                    }

                }

                // On the partial path each group builder runs only when its group has members.
                // Attachment tables are not built here, so a collected tbAttach has no effect.
                if (tbsBidderPrice.Count > 0)
                {
                    WordDataTable tableProjectManager = GetBidderSqrSituation(prjFileInfo, tbsBidderPrice, prjFileInfo.ProjectInfoList, "BOQ");
                    if (tableProjectManager != null)
                    {
                        StaticObj.WordTableCache.Add(tableProjectManager);
                    }
                }

                if (tbsBidderSqrSituation.Count > 0)
                {
                    var tableSupervisingEngineer = GetSupervisingEngineerTable(prjFileInfo, tbsBidderSqrSituation, prjFileInfo.ProjectInfoList, "Bidder_Sqr_Situation", false);
                    StaticObj.WordTableCache.Add(tableSupervisingEngineer);
                }

                if (tbsSupervisingEngineer.Count > 0)
                {
                    StaticObj.WordTableCache.AddRange(GetSupervisingEngineerDbTable(prjFileInfo, tbsSupervisingEngineer, "SupervisingEngineer"));
                }
                // The price detail table is rebuilt on every partial load from the full table
                // list, whatever ids were requested.
                WordDataTable tableBidderPriceDetail = null;
                if (prjFileInfo.BidTotalCalculate == BidTotalCalculateMethod.依据工程规模计算)
                {
                    tableBidderPriceDetail = GetBidderPriceDetailByScaleTable(prjFileInfo, prjFileInfo.ProjectTableList, prjFileInfo.ProjectInfoList);
                }
                else
                {
                    tableBidderPriceDetail = GetBidderPriceDetailTable(prjFileInfo, prjFileInfo.ProjectTableList, prjFileInfo.ProjectInfoList);
                }
                if (tableBidderPriceDetail != null)
                {
                    StaticObj.WordTableCache.Add(tableBidderPriceDetail);
                }
            }
        }

        /// <summary>
        /// 判断当前Word域是否能被编辑
        /// </summary>
        /// <param name="prjFileInfo"></param>
        /// <param name="fieldCode"></param>
        /// <param name="validate"></param>
        /// <returns></returns>
        public override bool IsFieldCanEdit(BidderFileInfo prjFileInfo, string fieldCode, ValidateInfo validate)
        {
            // A field without a LinkID is always editable. Otherwise it is editable only if some
            // validate entry sharing that LinkID points to project info whose non-empty Value is
            // contained in validate.LinkValue. For example, if every linked info Value is empty,
            // the result is false.
            if (!string.IsNullOrEmpty(validate.LinkID))
            {
                // The list can include validate itself when it is present in ValidateList, so its
                // own info value is tested too.
                var validateInfoList = prjFileInfo.ValidateList.Where(t => t.LinkID == validate.LinkID).ToList();
                foreach (var validateInfoLink in validateInfoList)
                {
                    var info = prjFileInfo.ProjectInfoList.FirstOrDefault(t => t.Id == validateInfoLink.Id);
                    if (info != null && !string.IsNullOrEmpty(info.Value)
                        && validate.LinkValue.Contains(info.Value))
                    {
                        return true;
                    }
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// word 域点击事件
        /// </summary>
        /// <param name="bookMarkName"></param>
        /// <returns></returns>
        public override bool TableClick(BidderFileInfo prjFileInfo, string bookMarkName, IWordEditViewModelService wordEditView, IWordOperate wordOperate)
        {


            // Only the part before the first hyphen is kept, so "Db-3" becomes "Db" before the
            // underscore cut below.
            if (bookMarkName.Contains("-"))
            {
                bookMarkName = bookMarkName.Split('-')[0];//取标识名称
            }

            // The name is cut again at the first underscore, which drops the row id of a dynamic
            // table such as "SupervisingEngineer_<RowId>". The table names handled below that hold
            // an underscore themselves are kept whole.
            bookMarkName = bookMarkName.Contains("_") && !new[] { "Prj_Meas", "Bidder_Sqr_Situation", "Bidder_Price_Summary", "Bidder_price_limit", "Bidder_Price", "Bidder_Price_Total" }.Contains(bookMarkName) ? bookMarkName.Split('_')[0] : bookMarkName;//取标识名称

            // The lookup tries BookMark first, then WordMark, then Id, and the first hit wins. tb
            // is only read in the default branch of the switch.
            var tb = prjFileInfo.TableValidateList.FirstOrDefault(t => t.BookMark == bookMarkName);
            if (tb == null)
            {
                tb = prjFileInfo.TableValidateList.FirstOrDefault(t => t.WordMark == bookMarkName);
            }
            if (tb == null)
            {
                tb = prjFileInfo.TableValidateList.FirstOrDefault(t => t.Id == bookMarkName);
            }
            var vmWordTables = ViewModelExtensions.GetNewVM<WordTablesViewModel>();
            var editInfo = prjFileInfo.GetEditInfo();
            // The four price-related names share the "Prj_Meas" dialog. This remap happens after
            // the lookup, so tb still reflects the name before the remap.
            if (bookMarkName == "Bidder_Price" || bookMarkName == "Bidder_Price_Total" || bookMarkName == "BOQ" || bookMarkName == "BillQuantity")
            {
                bookMarkName = "Prj_Meas";
            }

            bool? value;
            switch (bookMarkName)
            {
                // Each named case fetches editInfo again and opens the shared table editor with a
                // fixed pair of names.
                case "Prj_Meas":
                    editInfo = prjFileInfo.GetEditInfo();
                    vmWordTables.Init(editInfo, "VoteEntireProjectFeeDetail", "VoteEntireProjectFeeDetail", "", 0);
                    value = WindowManager.ShowDialog(vmWordTables);
                    break;
                case "Bidder_Sqr_Situation":
                    editInfo = prjFileInfo.GetEditInfo();
                    vmWordTables.Init(editInfo, "Bidder_Sqr_Situation", "bidder_sqr_situation", "", 0);
                    value = WindowManager.ShowDialog(vmWordTables);
                    break;
                case "SupervisingEngineer":
                    editInfo = prjFileInfo.GetEditInfo();
                    vmWordTables.Init(editInfo, "SupervisingEngineer", "supervising_engineer", "", 0);
                    value = WindowManager.ShowDialog(vmWordTables);
                    break;
                // "Db" bookmarks open the same summary editor as "Bidder_Price_Summary".
                case "Db":
                case "Bidder_Price_Summary":
                    editInfo = prjFileInfo.GetEditInfo();
                    vmWordTables.Init(editInfo, "Bidder_Price_Summary", "bidder_price_summary", "", 0);
                    value = WindowManager.ShowDialog(vmWordTables);
                    break;
                case "attachfile":
                    // Attachments use an upload dialog that the factory selects by the file's
                    // template type, not the table editor.
                    var vm1 = VmBussFactory.CreateAttachmentFileUploadViewModel(prjFileInfo.TemplateFileType);
                    value = WindowManager.ShowDialog(vm1);
                    break;
                case "Bidder_price_limit":
                    editInfo = prjFileInfo.GetEditInfo();
                    vmWordTables.Init(editInfo, "VoteEntireProjectFeeDetail", "VoteEntireProjectFeeDetail", "", 0);
                    value = WindowManager.ShowDialog(vmWordTables);
                    break;
                default:
                    // An unlisted bookmark with no validation entry, or one whose IsEnabled is the
                    // string "false", returns false without opening any dialog. Otherwise the
                    // editor is opened with the entry's Name, PId and Id.
                    if (tb == null || tb.IsEnabled == "false")
                    {
                        return false;
                    }
                    vmWordTables.Init(editInfo, tb.Name, tb.PId, tb.Id, 0);
                    value = WindowManager.ShowDialog(vmWordTables);
                    break;
            }
            // Only an explicit true reloads edit info. A null result, such as a dialog closed
            // without one, becomes false through GetValueOrDefault, the same as an explicit false.
            if (value == true)
            {
                wordEditView.ReloadEditInfo(false);
            }
            return value.GetValueOrDefault();
        }

    }
}
