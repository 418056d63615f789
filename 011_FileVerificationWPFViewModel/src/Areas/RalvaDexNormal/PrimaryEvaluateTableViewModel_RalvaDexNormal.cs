/*
 * Subclass of the primary evaluation table view model that reloads the table's rows from the
 * project edit data, adds and removes rows whose PSYS is "图片", and builds numbered child rows.
 * LoadData picks the normal or SWB list, and that choice, stored in IsSwb, decides which dirty
 * event AddRow and DeleteRow publish afterwards. Every edit ends by publishing that dirty event on
 * the UI thread.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormal
{
    public class PrimaryEvaluateTableViewModel_RalvaDexNormal : PrimaryEvaluateTableViewModel
    {
        public PrimaryEvaluateTableViewModel_RalvaDexNormal(IMessageBoxService messageBoxService, IWindowManager windowMange)
            : base(messageBoxService, windowMange)
        {
        }
        /// <summary>
        /// Swaps the table contents for the chosen list and treats the freshly loaded rows as
        /// unchanged, so later edits alone mark them changed.
        /// </summary>
        public override void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            ProjectEditInfo = projectEditInfo;
            IsSwb = isSwb;


            // IsSwb is kept for later calls, because AddRow and DeleteRow read it to pick their
            // dirty event.
            if (!isSwb)
            {
                PrimaryEvaluateInfoList.ResetList(ProjectEditInfo.PrimaryEvaluateInfoList);
            }
            else
            {
                PrimaryEvaluateInfoList.ResetList(ProjectEditInfo.SwbPrimaryEvaluateInfoList);
            }

            if (PrimaryEvaluateInfoList != null)
            {
                foreach (var item in PrimaryEvaluateInfoList)
                {
                    item.IsValueChange = false;
                }
            }

            ToolBarVisible();
            // The dirty event is sent only once a view is attached.
            if (this.GetView() != null)
            {
                if (isSwb)
                {
                    EventAggregator.PublishOnUIThreadAsync(AppConst.AppEventKeys.SwbViewIsDirtyChange);
                }
                else
                {
                    EventAggregator.PublishOnUIThreadAsync(AppConst.AppEventKeys.ViewIsDirtyChange);
                }
            }
        }

        /// <summary>
        /// Appends a numbered child row under item. With existing children, the one with the
        /// highest Idx is found by removing dots and parsing, so "3.10" (310) beats "3.9" (39). Its
        /// ShowIdx "3.10" then gives "3.11". With no children, the list is created, the parent is
        /// marked as having children and expanded, and the first child gets item.Idx + ".1".
        /// </summary>
        private void SetIdx(PrimaryEvaluateInfo item)
        {
            string idx = "";
            string showIdx = "";
            if (item.Children != null && item.Children.Count > 0)
            {
                var child = item.Children.OrderByDescending(o => int.Parse(o.Idx.Replace(".", ""))).First();
                idx = child.ShowIdx.Split('.')[0] + "." + (int.Parse(child.ShowIdx.Split('.')[1]) + 1);
                showIdx = idx;
            }
            else
            {
                item.Children = new ThreadSafeObservableCollection<PrimaryEvaluateInfo>();
                item.IsHasChild = true;
                item.IsExpand = true;
                idx = item.Idx + ".1";
                showIdx = idx;
            }
            item.Children.Add(new PrimaryEvaluateInfo()
            {
                Idx = idx,
                ShowIdx = showIdx,
                IsHasChild = false,
                ParentIdx = item.Idx,
                Level = item.Level + 1,
                IsExpand = false,
                IsEnabled = true
            });
        }
        /// <summary>
        /// Copies the current row into a new row placed right after it.
        /// </summary>
        public override void AddRow(object obj)
        {
            var columnOperate = obj as RowEditData<PrimaryEvaluateInfo>;
            if (columnOperate == null)
            {
                return;
            }
            var item = new PrimaryEvaluateInfo();
            var curInfo = columnOperate.CurrentRowData;
            // The new Idx is one past the highest integer Idx among the "图片" rows, e.g. 1, 4, 2
            // gives "5". Max needs at least one such row to exist.
            item.Idx = PrimaryEvaluateInfoList.Where(x => x.PSYS == "图片").Max(x => Helper.ToInt(x.Idx) + 1).ToString();
            item.Name = curInfo.Name;
            item.Content = curInfo.Content;
            item.PSFF = curInfo.PSFF;
            item.PSYS = curInfo.PSYS;
            item.FileNodeNew = curInfo.FileNodeNew;
            var index = PrimaryEvaluateInfoList.IndexOf(curInfo);
            // When the current row is last, the copy is appended instead of inserted.
            if (index == PrimaryEvaluateInfoList.Count - 1)
            {
                PrimaryEvaluateInfoList.Add(item);
            }
            else
            {
                PrimaryEvaluateInfoList.Insert(index + 1, item);
            }
            if (!IsSwb)
            {
                EventAggregator.PublishOnUIThreadAsync(AppConst.AppEventKeys.ViewIsDirtyChange);
            }
            else
            {
                EventAggregator.PublishOnUIThreadAsync(AppConst.AppEventKeys.SwbViewIsDirtyChange);
            }
        }
        /// <summary>
        /// Removes a "图片" row but keeps at least one of them in the table.
        /// </summary>
        public override void DeleteRow(object obj)
        {
            var columnOperate = obj as RowEditData<PrimaryEvaluateInfo>;
            if (columnOperate == null)
            {
                return;
            }
            var currentInfo = columnOperate.CurrentRowData;
            // With exactly one "图片" row left, a warning is shown and nothing is removed.
            if (PrimaryEvaluateInfoList.Count(x => x.PSYS == "图片") == 1)
            {
                MessageBoxService.Warning("不能删除最后一行！");
                return;
            }
            // The match is by PSYS and Idx rather than by reference, so the first row with that
            // Idx is removed.
            var item = PrimaryEvaluateInfoList.FirstOrDefault(a => a.PSYS == "图片" && a.Idx == currentInfo.Idx);
            if (item != null)
            {
                PrimaryEvaluateInfoList.Remove(item);
            }
            if (!IsSwb)
            {
                EventAggregator.PublishOnUIThreadAsync(AppConst.AppEventKeys.ViewIsDirtyChange);
            }
            else
            {
                EventAggregator.PublishOnUIThreadAsync(AppConst.AppEventKeys.SwbViewIsDirtyChange);
            }
        }

    }

}
