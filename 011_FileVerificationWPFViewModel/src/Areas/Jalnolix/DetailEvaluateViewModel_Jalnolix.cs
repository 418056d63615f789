/*
 * Keeps the Jalnolix-area list of evaluation rows (TechArticlesList, made of TechReviewArticles)
 * and edits it in place. After each change it publishes a table-path-changed event on the UI
 * thread so the table views refresh. LoadData fills the list from either the SWB or the regular
 * article list of ProjectEditInfo and records IsSwb. SetJalnolixZyryType, AddRow and DeleteRow
 * later rely on that state, and IsSwb decides which of the two events they publish. Rows are
 * identified within a group by Group plus Idx: adding a row takes the next Idx, and deleting one
 * renumbers the group from 1.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using FileVerification.IDataService;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.Jalnolix
{
    /// <summary>
    /// Overrides the base load, add-row and delete-row behaviour and adds one toggle that inserts
    /// or removes a single row and rewrites score bounds.
    /// </summary>
    public class DetailEvaluateViewModel_Jalnolix : DetailEvaluateViewModel
    {
        public DetailEvaluateViewModel_Jalnolix(IMessageBoxService messageBoxService, IWindowManager windowManager) :
            base(messageBoxService, windowManager)
        {
        }

        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            // Both values are stored before anything else because every later method reads
            // ProjectEditInfo and IsSwb to choose the list source and the event to publish.
            ProjectEditInfo = projectEditInfo;
            IsSwb = isSwb;
            if (IsSwb)
            {
                // The SWB branch and the else branch run the same steps (special evaluation,
                // ResetList, publish) and differ only in which article list and which event they
                // use.
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesListSwb);
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesListSwb);
                EventAggregator.PublishOnUIThreadAsync(EventConst.SwbPfTablePathChanged);
            }
            else
            {
                EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesList);
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesList);
                EventAggregator.PublishOnUIThreadAsync(EventConst.PfTablePathChanged);
            }

            // Every row's IsValueChange flag is cleared after the reload, so rows filled in by the
            // load do not start out marked as changed.
            if (TechArticlesList != null)
            {
                foreach (var item in TechArticlesList)
                {
                    item.IsValueChange = false;
                }
            }
        }

        /// <summary>
        /// The param is either a List&lt;object&gt; or a single value. With a list, item 0 gives
        /// isWhat and an optional item 1 gives isReload; for example, ["True", "False"] inserts the
        /// row and skips the refresh event. With a single value, that value gives isWhat and
        /// isReload stays true. Boolean.Parse throws on any text other than a true/false spelling.
        /// </summary>
        public void SetJalnolixZyryType(object param)
        {
            var isWhat = false;
            var isReload = true;
            var paramList = param as List<object>;
            if (paramList != null)
            {
                isWhat = Boolean.Parse(paramList[0].ToString());
                isReload = paramList.Count > 1 ? Boolean.Parse(paramList[1].ToString()) : isReload;
            }
            else
            {
                isWhat = Boolean.Parse(param.ToString());
            }

            // Without a run_Db entry among the project numbers, the method returns before touching
            // the list or publishing anything.
            var runDb = ProjectEditInfo.AllProjectNumberList.FirstOrDefault(o => o.WordFieldName == "run_Db");
            if (runDb == null)
            {
                return;
            }
            var xzlreString = TechArticlesList.FirstOrDefault(x => x.PfName == "");
            var yjfzString = TechArticlesList.FirstOrDefault(x => x.PfName == "");
            if (TabId == EvaluateTabIndex.EvaluateGLSGSYQ)
            {
                xzlreString = TechArticlesList.FirstOrDefault(x => x.PfName == ""); 
                yjfzString = TechArticlesList.FirstOrDefault(x => x.PfName == "");
                // Both tab branches do nothing when the first looked-up row is absent, so no row
                // is inserted or removed in that case.
                if (xzlreString != null)
                {
                    if (isWhat)
                    {
                        var xzRen = TechArticlesList.FirstOrDefault(x => x.PfName == "");
                        // Checking for an existing row first means repeated calls with isWhat true
                        // insert the row only once.
                        if (xzRen == null)
                        {
                            xzRen = new TechReviewArticles { Idx = "7", Title = "", Level = 2, PfName = "" };
                            // Title number and score bounds are set only when run_Db's value is
                            // "00". For any other value the row is inserted with just Idx, Title,
                            // Level, PfName, PfbzName and IsCanEdit.
                            if (runDb.Value =="00")
                            {
                                xzRen.TitleNum = "7";
                                xzRen.PsysMinScore = "5.75";
                                xzRen.PsysMaxScore = "6";
                                xzRen.PfysMinSocre = "7.0";
                                xzRen.PfysMaxSocre = "12.0";
                            }
                            xzRen.PfbzName = "满分-6";
                            xzRen.IsCanEdit = false;
                            // The new row goes directly after yjfzString, so its position follows
                            // that row rather than the end of the list.
                            TechArticlesList.Insert(TechArticlesList.IndexOf(yjfzString) + 1, xzRen);
                            // In this tab, once the row is inserted, the Pfys bounds of the two
                            // looked-up rows are rewritten. The else branch below writes a
                            // different pair of bounds when the row is removed.
                            if (runDb.Value == "00")
                            {
                                xzlreString.PfysMinSocre = "12.0";
                                xzlreString.PfysMaxSocre = "7.0";
                                yjfzString.PfysMinSocre = "12.0";
                                yjfzString.PfysMaxSocre = "1";
                            }
                        }
                    }
                    else
                    {
                        var xzRen = TechArticlesList.FirstOrDefault(x => x.PfName == "");
                        if (xzRen != null)
                        {
                            TechArticlesList.Remove(xzRen);
                        }

                        // The bounds are rewritten whenever isWhat is false and run_Db is "00",
                        // whether or not a row was actually removed.
                        if (runDb.Value == "00")
                        {
                            xzlreString.PfysMinSocre = "1";
                            xzlreString.PfysMaxSocre = "7";
                            yjfzString.PfysMinSocre = "12.0";
                            yjfzString.PfysMaxSocre = "7.0";
                        }
                    }
                }
            }
            else
            {
                if (xzlreString != null)
                {
                    if (isWhat)
                    {
                        var xzRen = TechArticlesList.FirstOrDefault(x => x.PfName == "");
                        if (xzRen == null)
                        {
                            xzRen = new TechReviewArticles { Idx = "7", Title = "", Level = 2, PfName = "" };
                            // Outside the GLSGSYQ tab, the inserted row and the two neighbouring
                            // rows get their own set of bounds. For example, yjfzString gets
                            // 2.85–3 while the row is present and 5.75–6 once it is removed.
                            if (runDb.Value =="00" )
                            {
                                xzRen.TitleNum = "7.1";
                                xzRen.PsysMinScore = "5.75";
                                xzRen.PsysMaxScore = "6";
                                xzRen.PfysMinSocre = "12.0";
                                xzRen.PfysMaxSocre = "1";
                            }
                            xzRen.PfbzName = "满分-6";
                            xzRen.IsCanEdit = false;
                            TechArticlesList.Insert(TechArticlesList.IndexOf(yjfzString) + 1, xzRen);
                            if (runDb.Value == "00")
                            {
                                xzlreString.PfysMinSocre = "5.75";
                                xzlreString.PfysMaxSocre = "6";
                                yjfzString.PfysMinSocre = "2.85";
                                yjfzString.PfysMaxSocre = "3";
                            }
                        }
                    }
                    else
                    {
                        var xzRen = TechArticlesList.FirstOrDefault(x => x.PfName == "");
                        if (xzRen != null)
                        {
                            TechArticlesList.Remove(xzRen);
                        }

                        if (runDb.Value == "00")
                        {
                            xzlreString.PfysMinSocre = "5.75";
                            xzlreString.PfysMaxSocre = "6";
                            yjfzString.PfysMinSocre = "5.75";
                            yjfzString.PfysMaxSocre = "6";
                        }
                    }
                }
            }

            // isReload defaults to true, so only an explicit false second list item suppresses the
            // refresh event.
            if (isReload)
            {
                EventAggregator.PublishOnUIThreadAsync(IsSwb ? EventConst.SwbPfTablePathChanged : EventConst.PfTablePathChanged);
            }
        }

        public override void AddRow(object currentRow)
        {
            if (TechArticlesList == null)
            {
                return;
            }

            // A string form containing "group" adds an empty row to a whole group. Any other value
            // is handled as RowEditData, adding a copy after the clicked row's title block.
            if (currentRow.ToString().Contains("group"))
            {
                // The group key is the text between the first and second hyphen; for example,
                // "group-3" gives "3".
                string group = currentRow.ToString().Split('-')[1];
                var info = new TechReviewArticles();
                var list = TechArticlesList.Where(x => x.Group==group).ToList();
                // New Idx is one more than the group's highest Idx. For example, with Idx values
                // 1, 2 and 4, the new Idx is 5. If the group has no rows yet, the new Idx is 1 and
                // the lastGroup == null branch below appends the row.
                info.Idx = list.Select(x=>FileVerification.Common.Helper.ToInt(x.Idx) + 1).DefaultIfEmpty(1).Max().ToString();
                info.TitleNum = "";
                info.Group = group;
                info.Name = "";
                info.IsCanEdit = true;
                var lastGroup = list.LastOrDefault();
                // The new row is placed directly after the group's last row in list order, or
                // appended when the group is empty or that row is last in the list.
                if (lastGroup==null)
                {
                    TechArticlesList.Add(info);
                }
                else
                {
                    int lastIndex = TechArticlesList.IndexOf(lastGroup);
                    if (lastIndex== TechArticlesList.Count-1)
                    {
                        TechArticlesList.Add(info);

                    }
                    else
                    {
                        TechArticlesList.Insert(lastIndex + 1, info);

                    }
                }
            }
            else
            {
                var currentRowData = currentRow as RowEditData<TechReviewArticles>;
                if (currentRowData == null)
                {
                    return;
                }
                var currentInfo = currentRowData.CurrentRowData;

                var info = new TechReviewArticles();
                var list = TechArticlesList.Where(x => x.Group == currentInfo.Group).ToList();
                // The Idx rule matches the group branch (highest group Idx plus one), but there is
                // no default for an empty group. The group is expected to contain the clicked row.
                info.Idx = list.Select(x => FileVerification.Common.Helper.ToInt(x.Idx) + 1).Max().ToString();
                // The new row copies the clicked row's title, numbering, standard name and Psys
                // bounds. Name, PfName and both Pfys bounds are left empty for the user to fill
                // in.
                info.TitleNum = currentInfo.TitleNum;
                info.Group = currentInfo.Group;
                info.Title = currentInfo.Title;
                info.Name = "";
                info.IsCanEdit = true;
                info.PfName = "";
                info.PfbzName = currentInfo.PfbzName;
                info.PsysMaxScore = currentInfo.PsysMaxScore;
                info.PsysMinScore = currentInfo.PsysMinScore;
                info.PfysMaxSocre = "";
                info.PfysMinSocre = "";
                // The anchor is the row with the same Title and PfName that has the highest
                // numeric Idx. For example, if rows of that title have Idx 3 and 5, the copy goes
                // right after the Idx 5 row.
                var lastGroup = list.Where(x => x.Title == currentInfo.Title && x.PfName == currentInfo.PfName)
                    .OrderByDescending(x =>FileVerification.Common.Helper.ToInt(x.Idx))
                    .FirstOrDefault();
                int lastIndex = TechArticlesList.IndexOf(lastGroup);
                if (lastIndex == TechArticlesList.Count - 1)
                {
                    TechArticlesList.Add(info);
                }
                else
                {
                    TechArticlesList.Insert(lastIndex + 1, info);
                }
            }


            // One event is published for both branches, chosen by the IsSwb value recorded in
            // LoadData.
            EventAggregator.PublishOnUIThreadAsync(IsSwb ? EventConst.SwbPfTablePathChanged : EventConst.PfTablePathChanged);
        }

        public override void DeleteRow(object currentRow)
        {
            if (TechArticlesList == null)
            {
                return;
            }

            var currentRowData = currentRow as RowEditData<TechReviewArticles>;
            if (currentRowData == null)
            {
                return;
            }
            var currentInfo = currentRowData.CurrentRowData;
            // If the clicked row is the only row with its Title and TitleNum, a warning is shown
            // and nothing is removed.
            if (TechArticlesList.Count(x=>x.Title == currentInfo.Title && x.TitleNum==currentInfo.TitleNum)==1)
            {
                base.MessageBoxService.Warning("最后一行不允许删除,如需删除请清空");
                return;
            }

            // The row to remove is looked up by Group and Idx, not by reference, and only the
            // first match is removed.
            var deleteInfo = TechArticlesList.FirstOrDefault(x => x.Group == currentInfo.Group && x.Idx == currentInfo.Idx);
            if (deleteInfo != null)
            {
                TechArticlesList.Remove(deleteInfo);
            }

            int i = 1;
            var isNano = currentInfo.Group=="1";
            // The remaining rows of the group are renumbered in their old Idx order. For example,
            // deleting Idx 2 from 1, 2, 3, 4 leaves 1, 3, 4, which become 1, 2, 3.
            foreach (var item in TechArticlesList.Where(x => x.Group == currentInfo.Group).OrderBy(x => FileVerification.Common.Helper.ToInt(x.Idx)))
            {
                item.Idx = (i++).ToString();
                // In group "1" the visible TitleNum follows the new Idx; other groups keep their
                // TitleNum values.
                if (isNano)
                {
                    item.TitleNum = item.Idx;
                }

            }
            EventAggregator.PublishOnUIThreadAsync(IsSwb ? EventConst.SwbPfTablePathChanged : EventConst.PfTablePathChanged);

        }
    }
}
