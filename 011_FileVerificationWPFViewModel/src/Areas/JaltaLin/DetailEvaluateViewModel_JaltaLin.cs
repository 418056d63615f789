/*
 * Keeps a two-level list of review articles for detailed evaluation. Top-level rows are numbered
 * "1", "2", and so on, and child rows are numbered "parent.child". Adding or deleting a row edits
 * TechArticlesList or a parent's Children, then publishes an update message on the UI thread so
 * listeners refresh. DeleteRow renumbers editable rows afterwards so their indices stay in
 * sequence. SetZgysJsnlType switches a project number value and inserts or removes a measurement
 * child article in ProjectEditInfo.TechArticlesList, adjusting its parent's scores. It can then
 * rebuild TechArticlesList from that source.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Messenger;
using FileVerification.IDataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;


namespace FileVerification.WPF.ViewModel.Areas.JaltaLin
{
    public class DetailEvaluateViewModel_JaltaLin : DetailEvaluateViewModel, IHandle<MessengerString>
    {
        /// <summary>
        /// Ignores the message and completes at once.
        /// </summary>
        public System.Threading.Tasks.Task HandleAsync(MessengerString message, System.Threading.CancellationToken cancellationToken) { return System.Threading.Tasks.Task.CompletedTask; }
        public DetailEvaluateViewModel_JaltaLin(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(messageBoxService, windowManager)
        {

        }

        public override void AddRow(object currentRow)
        {
            TechReviewArticles item = new TechReviewArticles();
            // The new row is numbered one past the current count, so with three rows it gets "4".
            // ShowIdx mirrors Idx because AddChildRow and DeleteRow look rows up by ShowIdx.
            item.Idx = (TechArticlesList.Count + 1).ToString();
            item.ShowIdx = item.Idx;
            item.Name = "";
            item.Level = 1;
            item.Operate = GCommon.GetCommand((int)GStringMsgTip.编辑);
            item.Pid = "";
            item.IsCanEdit = true;
            // Inserting at Count appends the row at the end.
            TechArticlesList.Insert(TechArticlesList.Count, item);
            EventAggregator.PublishOnUIThreadAsync(GStringPiontMsgTip.更新明细评审内容);
        }

        public override void AddChildRow(object idx)
        {
            // The row is matched by the string form of idx; an unknown idx leaves everything
            // unchanged.
            var item = TechArticlesList.FirstOrDefault(d => d.ShowIdx == idx.ToString());
            if (item == null)
            {
                return;
            }
            if (item.Children == null)
            {
                item.Children = new ThreadSafeObservableCollection<TechReviewArticles>();
            }
            TechReviewArticles model = new TechReviewArticles();
            // Built from the parent's Idx and the child count plus one, so parent "2" with one
            // child gives "2.2"; Pid keeps the parent's ShowIdx.
            string index = item.Idx + "." + (item.Children.Count + 1).ToString();
            model.Idx = index;
            model.ShowIdx = index;
            model.Name = "";
            model.Level = 2;
            model.Operate = GCommon.GetCommand((int)GStringMsgTip.编辑);
            model.Pid = idx.ToString();
            model.IsCanEdit = true;
            item.Children.Insert(item.Children.Count, model);
            EventAggregator.PublishOnUIThreadAsync(GStringPiontMsgTip.更新明细评审内容);
        }

        public override void DeleteRow(object list)
        {
            // Expects a List<string> whose first element is the ShowIdx of the row to remove.
            string idx = (list as List<string>)[0];
            if (TechArticlesList == null)
            {
                return;
            }
            TechReviewArticles item = TechArticlesList.FirstOrDefault(a => a.ShowIdx == idx.ToString());
            // A dot marks a child row; the text before the first dot selects the parent, looked up
            // in CurrentProjectInfo.TechArticlesList rather than TechArticlesList.
            if (idx.ToString().Contains("."))
            {
                var parentItem = CurrentProjectInfo.TechArticlesList.FirstOrDefault(a => a.ShowIdx == idx.ToString().Split('.')[0]);
                if (parentItem != null && parentItem.Children != null)
                {
                    item = parentItem.Children.FirstOrDefault(a => a.ShowIdx == idx.ToString());
                    if (item != null)
                    {
                        parentItem.Children.Remove(item);
                    }
                }
            }
            else
            {
                item = TechArticlesList.FirstOrDefault(a => a.ShowIdx == idx.ToString());
                if (item != null)
                {
                    TechArticlesList.Remove(item);
                }
            }
            // curIdx counts every top-level row, and children take their parent's new number.
            // Deleting "2" from rows 1, 2, 3 makes the old "3" become "2" and its children "2.1",
            // "2.2".
            int curIdx = 0;
            foreach (TechReviewArticles techItem in TechArticlesList)
            {
                curIdx++;
                // Non-editable rows still advance curIdx but keep their own Idx and their
                // children's numbers.
                if (techItem.IsCanEdit)
                {
                    techItem.Idx = curIdx.ToString();
                    techItem.ShowIdx = curIdx.ToString();
                    int childIndex = 0;
                    if (techItem.Children != null)
                    {
                        foreach (TechReviewArticles subItem in techItem.Children)
                        {
                            childIndex++;
                            subItem.Idx = techItem.Idx + "." + childIndex.ToString();
                            subItem.ShowIdx = subItem.Idx;
                        }
                    }
                }
            }
            EventAggregator.PublishOnUIThreadAsync(GStringPiontMsgTip.更新明细评审内容);
        }




        public void SetZgysJsnlType(object param)
        {
            bool isjxbysg = false;
            bool isResetLst = true;
            // param is either a List<object> holding the flag and an optional reset flag, or a
            // single value; bool.Parse throws on text other than true or false.
            List<object> lst = param as List<object>;
            if (lst != null)
            {
                isjxbysg = bool.Parse(lst[0].ToString());
                //如果有流程传递，直接取值，如果没有，设置默认值
                isResetLst = lst.Count > 1 ? bool.Parse(lst[1].ToString()) : isResetLst;
            }
            else
            {
                isjxbysg = bool.Parse(param.ToString());
            }
            string wordFieldCode = GCommon.GetJsnlWordFieldCode;
            var systemNum = ProjectEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == wordFieldCode).FirstOrDefault();
            if (systemNum != null)
            {
                // A true flag sets the value to GetNoJxd and a false flag sets GetJxd, writing
                // only when it differs.
                if (isjxbysg && systemNum.Value != GCommon.GetNoJxd)
                {
                    systemNum.Value = GCommon.GetNoJxd;
                }
                else if (!isjxbysg && systemNum.Value != GCommon.GetJxd)
                {
                    systemNum.Value = GCommon.GetJxd;
                }
            }
            // The article changes apply only when an article named GStringTech.定计量要求 exists.
            var primaryParent = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == GStringTech.定计量要求);
            if (primaryParent != null)
            {
                if (isjxbysg)
                {
                    var noMeasuredChild = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == GStringTech.计量项未满足基本要求);
                    // The child is created and inserted right after the parent only if absent, so
                    // repeated calls add nothing. Only in that case does the parent's
                    // ScoreLow/ScoreHeight become 3/5.
                    if (noMeasuredChild == null)
                    {
                        noMeasuredChild = new TechReviewArticles();
                        noMeasuredChild.Idx = "3-3";
                        noMeasuredChild.Number = "3";
                        noMeasuredChild.Title = "计量项未满足基本要求";
                        noMeasuredChild.Level = 2;
                        noMeasuredChild.Name = GStringTech.计量项未满足基本要求;
                        noMeasuredChild.FileNodeNew = @"ESAReviewModel\ReviewModel\Technologization\measurement1.docx";
                        noMeasuredChild.ScoreLow = "3";
                        noMeasuredChild.ScoreHeight = "5";
                        noMeasuredChild.TitleNum = "31";
                        noMeasuredChild.TotalMinScore = "5";
                        noMeasuredChild.TotalMaxScore = "6";
                        noMeasuredChild.IsCanEdit = true;
                        ProjectEditInfo.TechArticlesList.Insert(ProjectEditInfo.TechArticlesList.IndexOf(primaryParent) + 1, noMeasuredChild);
                        primaryParent.ScoreLow = "3";
                        primaryParent.ScoreHeight = "5";
                        primaryParent.TotalMinScore = "5";
                        primaryParent.TotalMaxScore = "6";
                    }
                }
                else
                {
                    // With a false flag the child is removed if present, and the parent's range
                    // returns to 5/6; totals stay 5/6 in both branches.
                    var noMeasuredChild = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == GStringTech.计量项未满足基本要求);
                    if (noMeasuredChild != null)
                    {
                        ProjectEditInfo.TechArticlesList.Remove(noMeasuredChild);
                    }
                    primaryParent.ScoreLow = "5";
                    primaryParent.ScoreHeight = "6";
                    primaryParent.TotalMinScore = "5";
                    primaryParent.TotalMaxScore = "6";
                }
            }
            // When isResetLst is false the changes stay in ProjectEditInfo only and no update is
            // published.
            if (isResetLst)
            {
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesList);
                EventAggregator.PublishOnUIThreadAsync(GStringPiontMsgTip.更新明细评审内容);
            }
        }
    }
}
