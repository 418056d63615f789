/*
 * Extends the base detail-evaluation view model to edit a two-level tree of TechReviewArticles
 * rows held in TechArticlesList: top-level rows are added at the end, children are added under a
 * parent found by its ShowIdx, and deletions are followed by renumbering. Indices are dotted
 * strings, "n" for a top-level row and "n.m" for a child. Each edit publishes the same string
 * message on the UI thread through EventAggregator. SetZgysJsnlType edits ProjectEditInfo first
 * and can then copy its list back into TechArticlesList.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Messenger;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.TalnoVia
{
    public class DetailEvaluateViewModel_TalnoVia : DetailEvaluateViewModel,
                                IHandle<MessengerString>
    {
        /// <summary>
        /// Wraps the synchronous Handle in an already completed task.
        /// </summary>
        public System.Threading.Tasks.Task HandleAsync(MessengerString message, System.Threading.CancellationToken cancellationToken) { Handle(message); return System.Threading.Tasks.Task.CompletedTask; }
        /// <summary>
        /// The base constructor takes the two services in the order messageBoxService,
        /// windowManager.
        /// </summary>
        public DetailEvaluateViewModel_TalnoVia(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// The new row's index is the list count plus one, so with three rows it becomes "4". The
        /// row is appended, so that index matches its position.
        /// </summary>
        public override void AddRow(object currentRow)
        {
            TechReviewArticles techartlint = new TechReviewArticles();
            techartlint.Idx = (TechArticlesList.Count + 1).ToString();
            techartlint.ShowIdx = techartlint.Idx;
            techartlint.Name = "";
            techartlint.Level = 1;
            techartlint.Operate = "×";
            techartlint.Pid = "";
            techartlint.IsCanEdit = true;
            TechArticlesList.Insert(TechArticlesList.Count, techartlint);
            EventAggregator.PublishOnUIThreadAsync("更改项目实例评分规则");
        }

        public override void AddChildRow(object idx)
        {
            // The parent is matched on ShowIdx. If no row matches, nothing is added and no message
            // is published.
            var parentItem = TechArticlesList.FirstOrDefault(i => i.ShowIdx == idx.ToString());
            if (parentItem == null) { return; }
            if (parentItem.Children == null)
            {
                // A parent's Children collection is created only when its first child is added.
                parentItem.Children = new ThreadSafeObservableCollection<TechReviewArticles>();
            }
            TechReviewArticles techartlint = new TechReviewArticles();
            // The child's index is the parent's Idx plus the next child number, so parent "3" with
            // two children gives "3.3".
            var cchilldIdx = parentItem.Idx + "." + (parentItem.Children.Count + 1).ToString();
            techartlint.Idx = cchilldIdx;
            techartlint.ShowIdx = cchilldIdx;
            techartlint.Name = "";
            techartlint.Level = 2;
            techartlint.Operate = "×";
            techartlint.Pid = idx.ToString();
            techartlint.IsCanEdit = true;
            parentItem.Children.Insert(parentItem.Children.Count, techartlint);
            EventAggregator.PublishOnUIThreadAsync("更改项目实例评分规则");
        }

        public override void DeleteRow(object list)
        {
            // Expects a List<string> and uses its first element as the ShowIdx of the row to
            // delete.
            var idx = (list as List<string>)[0];
            if (TechArticlesList == null) { return; }
            var rows = TechArticlesList.FirstOrDefault(i => i.ShowIdx == idx.ToString());
            // A dot in the index marks a child row. Its parent is found from the part before the
            // first dot, so "2.1" looks up "2".
            if (idx.ToString().Contains(".")) //删除的第二级
            {
                var parentItem = CurrentProjectInfo.TechArticlesList.FirstOrDefault(i => i.ShowIdx == idx.ToString().Split('.')[0]);
                if (parentItem != null && parentItem.Children != null)
                {
                    rows = parentItem.Children.FirstOrDefault(i => i.ShowIdx == idx.ToString());
                    if (rows != null)
                    {
                        parentItem.Children.Remove(rows);
                    }
                }
            }
            else
            {
                rows = TechArticlesList.FirstOrDefault(i => i.ShowIdx == idx.ToString());
                if (rows != null)
                {
                    TechArticlesList.Remove(rows);
                }
            }

            // Every top-level row advances the counter, but only editable rows and their children
            // get new indices. For example, deleting "2" from editable rows 1, 2, 3 renumbers the
            // old row 3 to "2" and its children to "2.1", "2.2".
            int lx = 0;
            foreach (var item in TechArticlesList)
            {
                lx++;
                if (item.IsCanEdit)
                {
                    item.Idx = lx.ToString();
                    item.ShowIdx = lx.ToString();
                    var childy = 0;
                    if (item.Children != null)
                    {
                        foreach (var citem in item.Children)
                        {
                            childy++;
                            citem.Idx = item.Idx + "." + childy.ToString();
                            citem.ShowIdx = citem.Idx;
                        }
                    }
                }    
            }
            EventAggregator.PublishOnUIThreadAsync("更改项目实例评分规则");
        }

        /// <summary>
        /// Takes either a List&lt;object&gt; of [selected, update] or a single value. Each value is
        /// read with bool.Parse, which throws unless the text is "true" or "false". The update flag
        /// is true when it is not given.
        /// </summary>
        public void SetZgysJsnlType(object param)
        {
            bool sel = false;
            bool isUpdate = true;
            List<object> list = param as List<object>;
            if (list != null)
            {
                sel = bool.Parse(list[0].ToString());
                isUpdate = list.Count > 1 ? bool.Parse(list[1].ToString()) : isUpdate;
            }
            else
            {
                sel = bool.Parse(param.ToString());
            }

            var wordFieldCode = "jzrsl";
            // The number field whose WordFieldName is "jzrsl" gets "4" when selected and "2"
            // otherwise. It is written only when the value differs.
            var adj = ProjectEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == wordFieldCode).FirstOrDefault();

            if (adj != null)
            {
                if (sel && adj.Value != "4")
                {
                    adj.Value = "4";
                }
                else if (!sel && adj.Value != "2")
                {
                    adj.Value = "2";
                }
            }

            var pmsList = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "项目管理人员资信");

            if (pmsList != null)
            {
                // When selected, the named item is inserted directly after pmsList and pmsList's
                // score range changes only if the item is not already present. A repeated call
                // with true therefore changes nothing.
                if (sel)
                {
                    var jsRenyuan = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "具有与本项目相关专业经验的项目章程负责人");
                    if (jsRenyuan == null)
                    {
                        jsRenyuan = new TechReviewArticles();
                        jsRenyuan.Idx = "1.1.0";
                        jsRenyuan.Number = "0";
                        jsRenyuan.Title = "具有与本项目相关专业经验的项目章程负责人";
                        jsRenyuan.Level = 2;
                        jsRenyuan.Name = "具有与本项目相关专业经验的项目章程负责人";
                        jsRenyuan.FileNodeNew = "1.1.0jzrsl";
                        jsRenyuan.ScoreLow = "0";
                        jsRenyuan.ScoreHeight = "1";
                        jsRenyuan.TitleNum = "1";
                        jsRenyuan.TotalMinScore = "1";
                        jsRenyuan.TotalMaxScore = "3";
                        jsRenyuan.IsCanEdit = true;
                        ProjectEditInfo.TechArticlesList.Insert(ProjectEditInfo.TechArticlesList.IndexOf(pmsList) + 1, jsRenyuan);

                        pmsList.ScoreLow = "0";
                        pmsList.ScoreHeight = "1";
                        pmsList.TotalMinScore = "1";
                        pmsList.TotalMaxScore = "3";
                    }
                }
                else
                {
                    // Deselecting removes the item if present and always restores pmsList's
                    // ScoreLow/ScoreHeight to "1"/"3".
                    var jsRenyuan = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "具有与本项目相关专业经验的项目章程负责人");
                    if (jsRenyuan != null)
                    {
                        ProjectEditInfo.TechArticlesList.Remove(jsRenyuan);
                    }

                    pmsList.ScoreLow = "1";
                    pmsList.ScoreHeight = "3";
                    pmsList.TotalMinScore = "1";
                    pmsList.TotalMaxScore = "3";
                }
            }

            // With update false, the changes stay in ProjectEditInfo only, and neither
            // TechArticlesList nor subscribers are refreshed.
            if (isUpdate)
            {
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesList);
                EventAggregator.PublishOnUIThreadAsync("更改项目实例评分规则");
            }
        }

        public void Handle(MessengerString message)
        {
        }
    }
}
