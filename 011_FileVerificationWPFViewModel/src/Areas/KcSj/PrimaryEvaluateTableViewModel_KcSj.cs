/*
 * Edits the primary evaluation table as either a flat list or a two-level tree, depending on the
 * project's template type. LoadData fills the shared PrimaryEvaluateInfoList from the current
 * project and notifies the view. AddRow and DeleteRow then change that same list in place and
 * renumber rows. Under the 安装费测试 template, rows are numbered 1..n. Otherwise child rows are
 * numbered "parent.n" beneath a level-1 row.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.KcSj
{
    public class PrimaryEvaluateTableViewModel_KcSj : PrimaryEvaluateTableViewModel
    {
        public PrimaryEvaluateTableViewModel_KcSj(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(messageBoxService, windowManager)
        {
        }
        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            ProjectEditInfo = projectEditInfo;
            IsSwb = isSwb;
            if (isSwb == false)
            {
                if (CurrentProjectInfo.PrimaryEvaluateInfoList != null)
                {
                    // The normal list is loaded from the project's own items, so edits here act on
                    // those same objects.
                    PrimaryEvaluateInfoList.ResetList(CurrentProjectInfo.PrimaryEvaluateInfoList);
                }
            }
            else
            {
                if (CurrentProjectInfo.SwbPrimaryEvaluateInfoList != null)
                {
                    // The Swb list is passed through a JSON serialize and deserialize, which
                    // builds new item objects. Edits made in this table therefore stay off the
                    // stored SwbPrimaryEvaluateInfoList.
                    PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(CurrentProjectInfo.SwbPrimaryEvaluateInfoList)));
                }
            }
            if(PrimaryEvaluateInfoList != null)
            {
                foreach (var item in PrimaryEvaluateInfoList)
                {
                    // Only top-level items are reset here. Their children keep their IsValueChange
                    // flags.
                    item.IsValueChange = false;
                }
            }

            ToolBarVisible();
            // The view is only told to refresh once one is attached, so calling this before the
            // view exists just loads the data.
            if (GetView() != null)
            {
                if (isSwb)
                {
                    EventAggregator.PublishOnUIThreadAsync(ApplicationConfig.SwbPrimaryEvaluateTableView_KcSjMsg);
                }
                else
                {
                    EventAggregator.PublishOnUIThreadAsync(ApplicationConfig.PrimaryEvaluateTableView_KcSjMsg);
                }
            }
        }

        /// <summary>
        /// Appends one new child under a and gives it the next "parent.n" index.
        /// </summary>
        private void AddRow(PrimaryEvaluateInfo a)
        {
            string idx = "";
            string showIdx = "";

            if (a.Children != null && a.Children.Count > 0)
            {
                // The newest child is found by reading Idx as a number with its dots removed. For
                // example, "2.10" becomes 210 and "2.9" becomes 29, so 2.10 wins. This works
                // because siblings share the same prefix.
                PrimaryEvaluateInfo last = a.Children.OrderByDescending(o => int.Parse(o.Idx.Replace(".", ""))).First();
                // The next index comes from the ShowIdx of that child, adding one to its second
                // part: children 2.1 and 2.2 give "2.3".
                idx = last.ShowIdx.Split('.')[0] + "." + (int.Parse(last.ShowIdx.Split('.')[1]) + 1).ToString();
                showIdx = idx;
            }
            else
            {
                a.Children = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                a.IsHasChild = true;
                a.IsExpand = true;
                // A parent with no children yet starts at ".1". It is marked as expanded so the
                // new row can be seen.
                idx = a.Idx + "." + 1.ToString();
                showIdx = idx;
            }
            a.Children.Add(new PrimaryEvaluateInfo()
            {
                Idx = idx,
                ShowIdx = showIdx,
                IsHasChild = false,
                ParentIdx = a.Idx,
                Level = a.Level + 1,
                IsExpand = false,
                IsEnabled = true
            });
        }

        public override void AddRow(object obj)
        {
            if (CurrentProjectInfo.TemplateFileType == TemplateFileType.安装费测试)
            {
                PrimaryEvaluateInfo PrimaryEvaluateInfoNew = new PrimaryEvaluateInfo();
                // A flat row takes the next number, Count + 1, and is appended at the end.
                PrimaryEvaluateInfoNew.Idx = (PrimaryEvaluateInfoList.Count + 1).ToString();
                PrimaryEvaluateInfoNew.ShowIdx = PrimaryEvaluateInfoNew.Idx;
                PrimaryEvaluateInfoNew.Content = "";
                PrimaryEvaluateInfoNew.Level = 1;
                PrimaryEvaluateInfoNew.Operate = "添加";
                PrimaryEvaluateInfoNew.IsEnabled = true;
                PrimaryEvaluateInfoList.Insert(PrimaryEvaluateInfoList.Count, PrimaryEvaluateInfoNew);
            }
            else
            {
                var item = obj as PrimaryEvaluateInfo;
                if (item == null)
                {
                    // With no row selected, this takes the row whose dot-stripped Idx is smallest
                    // and adds a child to it. The list must be non-empty here.
                    PrimaryEvaluateInfo last = PrimaryEvaluateInfoList.OrderBy(o => int.Parse(o.Idx.Replace(".", ""))).First();
                    AddRow(last);
                }
                else if (item.Level == 1)
                {
                    AddRow(item);
                }
                else
                {
                    // A level-2 selection adds a sibling by adding to its parent. The parent is
                    // looked up by ParentIdx among the top-level rows only.
                    PrimaryEvaluateInfo parent = PrimaryEvaluateInfoList.Where(o => o.Idx == item.ParentIdx).First();
                    AddRow(parent);
                }
            }
        }

        public override void DeleteRow(object obj)
        {
            if (CurrentProjectInfo.TemplateFileType == TemplateFileType.安装费测试)
            {
                if (PrimaryEvaluateInfoList == null || obj == null)
                {
                    return;
                }
                // Here obj is matched by its string form against ShowIdx, not as a row object.
                PrimaryEvaluateInfo item = PrimaryEvaluateInfoList.FirstOrDefault(a => a.ShowIdx == obj.ToString());
                if (item != null)
                {
                    PrimaryEvaluateInfoList.Remove(item);
                }
                int index = 0;
                // Every remaining row is renumbered 1..n, so there are no gaps after a removal.
                foreach (PrimaryEvaluateInfo o in PrimaryEvaluateInfoList)
                {
                    index++;
                    o.Idx = index.ToString();
                    o.ShowIdx = index.ToString();
                }
            }
            else
            {
                var item = obj as PrimaryEvaluateInfo;
                // In the tree layout only enabled level-2 rows can be deleted. Level-1 rows and
                // disabled rows are left alone.
                if (item != null && item.Level == 2 && item.IsEnabled == true)
                {
                    var parentItem = PrimaryEvaluateInfoList.Where(o => o.Idx == item.ParentIdx).First();
                    if (parentItem != null)
                    {
                        parentItem.Children.Remove(item);
                        if (parentItem.Children != null && parentItem.Children.Count > 0)
                        {
                            // The surviving siblings are renumbered and keep the parent prefix:
                            // deleting 3.2 from 3.1, 3.2, 3.3 leaves 3.1, 3.2.
                            for (int i = 0; i < parentItem.Children.Count; i++)
                            {
                                parentItem.Children[i].Idx = parentItem.Children[i].Idx.Split('.')[0] + "." + (i + 1).ToString();
                                parentItem.Children[i].ShowIdx = parentItem.Children[i].Idx;
                            }
                        }
                    }
                }
            }

        }
    }
}
