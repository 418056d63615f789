/*
 * Keeps the Sj primary-evaluation table as a list of rows whose numbering is recomputed by hand
 * whenever rows are added or removed. LoadData fills the shared PrimaryEvaluateInfoList from the
 * current project and clears change flags; AddRow and DeleteRow then edit that same list. For the
 * ClcBasicInformation template the table is flat and numbered 1..n. Other templates use a
 * two-level tree where children are numbered "parent.n" and only enabled second-level rows can be
 * deleted.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;

namespace FileVerification.WPF.ViewModel.Areas.Sj
{
    public class PrimaryEvaluateTableViewModel_Sj : PrimaryEvaluateTableViewModel
    {
        public PrimaryEvaluateTableViewModel_Sj(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(messageBoxService, windowManager)
        {

        }

        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            ProjectEditInfo = projectEditInfo;
            this.IsSwb = isSwb;
            if (!isSwb)
            {
                if (CurrentProjectInfo.PrimaryEvaluateInfoList != null)
                {
                    PrimaryEvaluateInfoList.ResetList(CurrentProjectInfo.PrimaryEvaluateInfoList);
                }
            }
            else
            {
                if (CurrentProjectInfo.SwbPrimaryEvaluateInfoList != null)
                {
                    // The Swb list goes through a JSON serialize/deserialize round trip instead of
                    // being handed over directly as the non-Swb list is.
                    PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(CurrentProjectInfo.SwbPrimaryEvaluateInfoList)));
                }
            }
            // Clears change flags after loading, so the freshly loaded values do not count as user
            // edits.
            if (PrimaryEvaluateInfoList != null)
            {
                foreach (var item in PrimaryEvaluateInfoList)
                {
                    item.IsValueChange = false;
                }
            }
            ToolBarVisible();
            // The message is published only when a view is attached, and its text depends on the
            // Swb mode.
            if (GetView() != null)
            {
                if (isSwb)
                {
                    EventAggregator.PublishOnUIThreadAsync("3/8");
                }
                else
                {
                    EventAggregator.PublishOnUIThreadAsync("9/12");
                }
            }
        }

        private void AddPrimaryRow(PrimaryEvaluateInfo PrimaryEvaluateInfo)
        {
            string current_idx = "";
            string content_start = "";
            if (PrimaryEvaluateInfo.Children != null && PrimaryEvaluateInfo.Children.Count > 0)
            {
                // Dots are stripped so child indexes compare as whole integers: "2.10" becomes 210
                // and outranks "2.9" (29). A plain string sort would rank them the other way.
                PrimaryEvaluateInfo LastChildrenPrimaryEvaluateInfo = PrimaryEvaluateInfo.Children.OrderByDescending(o => int.Parse(o.Idx.Replace(".", ""))).First();
                // The next number comes from the last child's ShowIdx by incrementing the part
                // after the dot, e.g. "2.10" gives "2.11".
                current_idx = LastChildrenPrimaryEvaluateInfo.ShowIdx.Split('.')[0] + "." + (int.Parse(LastChildrenPrimaryEvaluateInfo.ShowIdx.Split('.')[1]) + 1).ToString();
                content_start = current_idx;
            }
            else
            {
                // The first child of a parent creates the collection and marks the parent as
                // expandable and expanded. It is numbered parent Idx + ".1", e.g. "3.1".
                PrimaryEvaluateInfo.Children = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                PrimaryEvaluateInfo.IsHasChild = true;
                PrimaryEvaluateInfo.IsExpand = true;
                current_idx = PrimaryEvaluateInfo.Idx + "." + 1.ToString();
                content_start = current_idx;
            }
            // The new child points back through ParentIdx and sits one level below its parent.
            // DeleteRow relies on ParentIdx to find it again.
            PrimaryEvaluateInfo.Children.Add(new PrimaryEvaluateInfo() { Idx = current_idx, ShowIdx = content_start, IsHasChild = false, ParentIdx = PrimaryEvaluateInfo.Idx, Level = PrimaryEvaluateInfo.Level + 1, IsExpand = false, IsEnabled = true });
        }

        public override void AddRow(object obj)
        {
            // Flat template: appends a top-level row numbered after the current count, so a list
            // of 4 rows gets "5".
            if (CurrentProjectInfo.TemplateFileType == TemplateFileType.ClcBasicInformation)
            {
                PrimaryEvaluateInfo PrimaryEvaluateInfo = new PrimaryEvaluateInfo();
                PrimaryEvaluateInfo.Idx = (PrimaryEvaluateInfoList.Count + 1).ToString();
                PrimaryEvaluateInfo.ShowIdx = PrimaryEvaluateInfo.Idx;
                PrimaryEvaluateInfo.Content = "";
                PrimaryEvaluateInfo.Level = 1;
                PrimaryEvaluateInfo.Operate = "删除";
                PrimaryEvaluateInfo.IsEnabled = true;
                PrimaryEvaluateInfoList.Insert(PrimaryEvaluateInfoList.Count, PrimaryEvaluateInfo);
                return;
            }

            PrimaryEvaluateInfo item = obj as PrimaryEvaluateInfo;
            if (item == null)
            {
                // With no row selected, the child goes under the top-level row with the smallest
                // numeric Idx.
                PrimaryEvaluateInfo primary = PrimaryEvaluateInfoList.OrderBy(o => int.Parse(o.Idx.Replace(".", "")))
                    .First();
                AddPrimaryRow(primary);
                return;
            }
            if (item.Level == 1)
            {
                AddPrimaryRow(item);
            }
            else
            {
                // A selected child row adds a sibling under its parent. First() expects a
                // top-level row whose Idx equals the child's ParentIdx.
                PrimaryEvaluateInfo primary = PrimaryEvaluateInfoList.Where(o => o.Idx == item.ParentIdx).First();
                AddPrimaryRow(primary);
            }
        }

        public override void DeleteRow(object obj)
        {
            if (CurrentProjectInfo.TemplateFileType == TemplateFileType.ClcBasicInformation)
            {
                if (PrimaryEvaluateInfoList == null || obj == null)
                {
                    return;
                }
                // The flat template deletes by ShowIdx, matching it against the text of the passed
                // object rather than taking the row itself.
                PrimaryEvaluateInfo item = PrimaryEvaluateInfoList.FirstOrDefault(a => a.ShowIdx == obj.ToString());
                if (item != null)
                {
                    PrimaryEvaluateInfoList.Remove(item);
                }
                // Renumbers the remaining rows 1..n, so deleting "2" from 1,2,3 leaves 1,2. This
                // also runs when nothing matched.
                int idx = 0;
                foreach (PrimaryEvaluateInfo PrimaryEvaluateInfo in PrimaryEvaluateInfoList)
                {
                    idx++;
                    PrimaryEvaluateInfo.Idx = idx.ToString();
                    PrimaryEvaluateInfo.ShowIdx = idx.ToString();
                }
            }
            else
            {
                PrimaryEvaluateInfo item = obj as PrimaryEvaluateInfo;
                // In the tree layout, only enabled second-level rows can be removed, so top-level
                // rows are never deleted here.
                if (item != null && item.Level == 2 && item.IsEnabled)
                {
                    PrimaryEvaluateInfo primary = PrimaryEvaluateInfoList.Where(o => o.Idx == item.ParentIdx).First();
                    primary.Children.Remove(item);
                    if (primary.Children != null && primary.Children.Count > 0)
                    {
                        // Renumbers the siblings and keeps the parent prefix, so "3.1","3.3"
                        // becomes "3.1","3.2". ShowIdx is reset to match Idx.
                        for (int i = 0; i < primary.Children.Count; i++)
                        {
                            primary.Children[i].Idx = primary.Children[i].Idx.Split('.')[0] + "." + (i + 1).ToString();
                            primary.Children[i].ShowIdx = primary.Children[i].Idx;
                        }
                    }
                }
            }
        }
    }
}
