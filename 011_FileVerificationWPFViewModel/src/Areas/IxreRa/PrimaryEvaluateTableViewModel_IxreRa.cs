/*
 * Drives an editable table of PrimaryEvaluateInfo rows in two layouts, chosen by
 * CurrentProjectInfo.TemplateFileType. LoadData fills PrimaryEvaluateInfoList from the current
 * project's review list or its Swb list, clears change flags and, once a view exists, publishes a
 * message naming the shown table. For the 四级_基层数分资质 template, AddRow and DeleteRow treat the table
 * as a flat numbered list. Otherwise they keep a two-level tree whose level-2 rows sit in a
 * level-1 row's Children, numbered "parent.n" by NewChildRow.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.IxreRa
{
    public class PrimaryEvaluateTableViewModel_IxreRa : PrimaryEvaluateTableViewModel
    {
        public PrimaryEvaluateTableViewModel_IxreRa(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(messageBoxService, windowManager)
        {

        }

        /// <summary>
        /// Run this before AddRow or DeleteRow so the list holds this project's rows; isSwb picks
        /// the source list, the stored IsSwb flag and the message published.
        /// </summary>
        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            ProjectEditInfo = projectEditInfo;
            IsSwb = isSwb;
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
                    // The JSON round trip builds a new collection, so edits in the table do not
                    // touch the objects held in SwbPrimaryEvaluateInfoList.
                    PrimaryEvaluateInfoList.ResetList(JsonHelper.Deserialize<ThreadSafeObservableCollection<PrimaryEvaluateInfo>>(JsonHelper.Serialize(CurrentProjectInfo.SwbPrimaryEvaluateInfoList)));
                }
            }
            if (PrimaryEvaluateInfoList != null)
            {
                foreach (var item in PrimaryEvaluateInfoList)
                {
                    // Freshly loaded rows start as unchanged, so a later IsValueChange flag
                    // reflects edits made after loading.
                    item.IsValueChange = false;
                }
            }
            ToolBarVisible();
            if (GetView() != null)
            {
                if (isSwb)
                {
                    EventAggregator.PublishOnUIThreadAsync(UploadCommonData.明细评估_溯源_主体JzsfzzTableView);
                }
                else
                {
                    EventAggregator.PublishOnUIThreadAsync(UploadCommonData.明细评估_审查_主体JzsfzzTableView);
                }
            }
        }

        /// <summary>
        /// Appends one enabled, collapsed child under a, numbered after its highest child: children
        /// 1.1 and 1.2 give 1.3, and a parent 3 with no children gets 3.1.
        /// </summary>
        private void NewChildRow(PrimaryEvaluateInfo a)
        {
            string idx = "";
            string showIdx = "";
            if (a.Children != null && a.Children.Count > 0)
            {
                //序号最大值+1
                PrimaryEvaluateInfo maxRow = a.Children.OrderByDescending(o => int.Parse(o.Idx.Replace(".", ""))).First();
                idx = maxRow.ShowIdx.Split('.')[0] + "." + (int.Parse(maxRow.ShowIdx.Split('.')[1]) + 1).ToString();
                showIdx = idx;
            }
            else
            {
                // On the first child the parent is marked as having children and is expanded, so
                // the new row shows at once.
                a.Children = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                a.IsHasChild = true;
                a.IsExpand = true;
                idx = a.Idx + "." + (1).ToString();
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
                IsEnabled = true,
            });
        }

        /// <summary>
        /// In the flat template a new level-1 row goes last with Idx count+1, so a fourth row gets
        /// 4; otherwise the row becomes a child of the clicked level-1 row or of the clicked row's
        /// parent.
        /// </summary>
        public override void AddRow(object obj)
        {
            if (CurrentProjectInfo.TemplateFileType == TemplateFileType.四级_基层数分资质)
            {
                PrimaryEvaluateInfo newRow = new PrimaryEvaluateInfo();
                newRow.Idx = (PrimaryEvaluateInfoList.Count + 1).ToString();
                newRow.ShowIdx = newRow.Idx;
                newRow.Content = "";
                newRow.Level = 1;
                newRow.Operate = "终止判断";
                newRow.IsEnabled = true;
                PrimaryEvaluateInfoList.Insert(PrimaryEvaluateInfoList.Count, newRow);
                return;
            }
            PrimaryEvaluateInfo item = obj as PrimaryEvaluateInfo;
            if (item == null)
            {
                // With no row given, the target is the row whose Idx, dots removed, parses lowest,
                // for example 1 among 1, 2 and 3.
                PrimaryEvaluateInfo maxRow = PrimaryEvaluateInfoList.OrderBy(o => int.Parse(o.Idx.Replace(".", ""))).First();
                NewChildRow(maxRow);
                return;
            }

            if (item.Level == 1)
            {
                NewChildRow(item);
            }
            else
            {
                // First throws if no row has the clicked row's ParentIdx.
                PrimaryEvaluateInfo row = PrimaryEvaluateInfoList.Where(o => o.Idx == item.ParentIdx).First();
                NewChildRow(row);
            }
        }

        /// <summary>
        /// In the flat template obj is matched by its string against ShowIdx, and all remaining
        /// rows are renumbered 1..n even when nothing matched, so deleting 2 from 1, 2, 3 leaves 1,
        /// 2.
        /// </summary>
        public override void DeleteRow(object obj)
        {
            if (CurrentProjectInfo.TemplateFileType == TemplateFileType.四级_基层数分资质)
            {
                if (PrimaryEvaluateInfoList == null || obj == null)
                {
                    return;
                }
                //删除行
                PrimaryEvaluateInfo deleteRow = PrimaryEvaluateInfoList.FirstOrDefault(a => a.ShowIdx == obj.ToString());
                if (deleteRow != null)
                {
                    PrimaryEvaluateInfoList.Remove(deleteRow);
                }
                int idxCount = 0;
                foreach (var item in PrimaryEvaluateInfoList)
                {
                    idxCount += 1;
                    item.Idx = idxCount.ToString();
                    item.ShowIdx = idxCount.ToString();
                }
            }
            else
            {
                PrimaryEvaluateInfo item = obj as PrimaryEvaluateInfo;
                // In the tree layout only enabled level-2 rows are deleted; level-1 and disabled
                // rows are left in place.
                if (item != null && item.Level == 2 && item.IsEnabled)
                {
                    //删除二级时  只用从一级的子集中删掉
                    PrimaryEvaluateInfo row = PrimaryEvaluateInfoList.Where(o => o.Idx == item.ParentIdx).First();
                    row.Children.Remove(item);

                    if (row.Children != null && row.Children.Count > 0)
                    {
                        for (int i = 0; i < row.Children.Count; i++)
                        {
                            // Children are renumbered in order under the parent's prefix, so
                            // removing 1.2 from 1.1, 1.2, 1.3 turns 1.3 into 1.2.
                            row.Children[i].Idx = row.Children[i].Idx.Split('.')[0] + "." + (i + 1).ToString();
                            row.Children[i].ShowIdx = row.Children[i].Idx;
                        }
                    }
                }
            }
        }

    }

}
