/*
 * Manages a two-level list of review articles in which top-level rows are numbered "1", "2" and so
 * on, and child rows use dotted indexes such as "2.3" under their parent. Adding a row appends it
 * with the next number. Deleting a row finds it by ShowIdx and then renumbers the editable rows
 * and their children. SetZgysJsnlType sets field E-1-4 to one of two project-type values and adds
 * or removes a dependent article in ProjectEditInfo. When a refresh is requested, it then resets
 * TechArticlesList from that list. Each method that changes the list ends by publishing
 * "HeightRefresh" on the UI thread.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.PelterixZgys
{
    public class DetailEvaluateViewModel_PelterixZgys : DetailEvaluateViewModel,IHandle<Common.Messenger.MessengerString>
    {
        /// <summary>
        /// Wraps the synchronous Handle and returns an already completed task; because Handle is
        /// empty, incoming messages have no effect.
        /// </summary>
        public System.Threading.Tasks.Task HandleAsync(Common.Messenger.MessengerString message, System.Threading.CancellationToken cancellationToken) { Handle(message); return System.Threading.Tasks.Task.CompletedTask; }
        public DetailEvaluateViewModel_PelterixZgys(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(messageBoxService, windowManager)
        {
          
        }
        public override void AddRow(object currentRow)
        {
            TechReviewArticles rowAdd = new TechReviewArticles();
            // The new index is the current count plus one, so with three rows the new row gets
            // "1"-based index "4"; this relies on rows being numbered contiguously, which
            // DeleteRow's renumbering keeps for editable rows.
            rowAdd.Idx = (TechArticlesList.Count + 1).ToString();
            rowAdd.ShowIdx = rowAdd.Idx;
            rowAdd.Name = "";
                rowAdd.Level = 1;
            rowAdd.Operate = "删除";
            rowAdd.Pid = "";
            rowAdd.IsCanEdit = true;
            TechArticlesList.Insert(TechArticlesList.Count, rowAdd);
            EventAggregator.PublishOnUIThreadAsync("HeightRefresh");
        }
        public override void AddChildRow(object idx)
        {
            // The parent is matched by comparing ShowIdx with idx.ToString(); if no row matches,
            // no child is added.
            var currentParent = TechArticlesList.FirstOrDefault(d =>d.ShowIdx==idx.ToString());
            if (currentParent == null) return;
            if (currentParent.Children == null) currentParent.Children = new Common.ThreadSafeObservableCollection<TechReviewArticles>();
            
            TechReviewArticles rowAdd = new TechReviewArticles();
            // Numbers the child after the parent's existing children, so parent "2" with two
            // children yields "2.3".
            var childAddIdx = currentParent.Idx + "." + (currentParent.Children.Count + 1).ToString();
            rowAdd.Idx =childAddIdx;
            rowAdd.ShowIdx = childAddIdx;
            rowAdd.Name = "";
                rowAdd.Level = 2;
            rowAdd.Operate = "删除";
            // Pid keeps the index string the parent was looked up by.
            rowAdd.Pid = idx.ToString();
            rowAdd.IsCanEdit = true;
            currentParent.Children.Insert(currentParent.Children.Count, rowAdd);
            EventAggregator.PublishOnUIThreadAsync("HeightRefresh");
        }
        public override void DeleteRow(object list)
        {
            var ids = (list as List<string>);
            // Only the first string in the list is used, as the ShowIdx of the row to delete.
            string idx = ids[0];
            if (TechArticlesList == null) return;
            var delObject = TechArticlesList.FirstOrDefault(s => s.ShowIdx == idx.ToString());
            // A dotted index marks a child row: its first segment names the parent, so "2.3" is
            // searched for under parent "2", which is looked up in
            // CurrentProjectInfo.TechArticlesList.
            if (idx.ToString().Contains("."))
            {
                var levOneId = base.CurrentProjectInfo.TechArticlesList.FirstOrDefault(s => s.ShowIdx == idx.ToString().Split('.')[0]);
                if (levOneId!= null && levOneId.Children != null)
                {
                    delObject = levOneId.Children.FirstOrDefault(s => s.ShowIdx == idx.ToString());
                    if (delObject != null)
                    {
                        levOneId.Children.Remove(delObject);
                    }
                }
            }
            else
            {
                delObject = TechArticlesList.FirstOrDefault(s => s.ShowIdx == idx.ToString());
                if (delObject!=null)
                {
                    TechArticlesList.Remove(delObject);
                }
                
            }
    
            //重排索引
            int idxLev1 = 0;
            // idxLev1 counts every top-level row, but only editable rows are renumbered; for rows
            // [editable, non-editable, editable] the result is "1", unchanged, "3". Children are
            // renumbered under their parent's new Idx.
            foreach (var item in TechArticlesList)
            {
                idxLev1++;
                if (item.IsCanEdit)
                {
                    item.Idx = idxLev1.ToString();
                    item.ShowIdx = idxLev1.ToString();
                    int idxLev2 = 0;
                    if (item.Children != null)
                    {
                        foreach (var itemChild in item.Children)
                        {
                            idxLev2++;
                            itemChild.Idx = item.Idx + "." + idxLev2.ToString();
                            itemChild.ShowIdx = itemChild.Idx;
                        }
                    }


                }
            }
            EventAggregator.PublishOnUIThreadAsync("HeightRefresh");
        }
        /// <summary>
        /// Project type values of the E-1-4 field (SetZgysJsnlType).
        /// </summary>
        private const string projectType_GzlName = "工作类";
        private const string projectType_NotGzlName = "非工作类";

        /// <summary>
        /// Takes either a List&lt;object&gt; holding [isSetGzl, isNeedRefresh] or a single value;
        /// each value goes through bool.Parse on its string form. When no second value is given,
        /// the refresh defaults to true.
        /// </summary>
        public void SetZgysJsnlType(object param)
        {
            bool isSetGzl = false;
            bool isNeedRefresh = true;
            var paramList = param as List<object>;
            if (paramList != null)
            {
                isSetGzl = bool.Parse(paramList[0].ToString());
                isNeedRefresh = paramList.Count > 1 ? bool.Parse(paramList[1].ToString()) : isNeedRefresh;
            }
            else
            {
                isSetGzl = bool.Parse(param.ToString());
            }
            #region 如果是工作类 修改项目编辑信息
            var wordFieldCode = "E-1-4";
            // The E-1-4 entry is written only when its value differs from the target, and it is
            // left alone if the entry is missing.
            var currentNumInfo = ProjectEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == wordFieldCode).FirstOrDefault();
            if (currentNumInfo != null)
            {
                if (isSetGzl && currentNumInfo.Value != projectType_GzlName)
                {
                    currentNumInfo.Value = projectType_GzlName;
                }
                else if (!isSetGzl && currentNumInfo.Value != projectType_NotGzlName)
                {
                    currentNumInfo.Value = projectType_NotGzlName;
                }
            }
            //根据是否选择了工作类 设置项目编辑信息
            var techArticles = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == Common.DocReportConstant.zgysSetJsnlName);
            if (techArticles != null)
            {
                if (isSetGzl)
                {
                    var kyzctjsnl = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == Common.DocReportConstant.zgysKyzcName);
                    // The dependent article is created only when it is absent and is inserted
                    // directly after the anchor article, which then gets score range 1–2. If the
                    // dependent article already exists, nothing changes, the anchor's scores
                    // included.
                    if (kyzctjsnl == null)
                    {
                        kyzctjsnl = new TechReviewArticles();
                        kyzctjsnl.Idx = "?";
                        kyzctjsnl.Number = "1";
                        kyzctjsnl.Title = "科研专长";
                        kyzctjsnl.Level = 2;
                        kyzctjsnl.Name = Common.DocReportConstant.zgysKyzcName;
                        kyzctjsnl.FileNodeNew = Common.DocReportConstant.zgysKyzcNew;
                        kyzctjsnl.ScoreLow = "1";
                        kyzctjsnl.ScoreHeight = "2";
                        kyzctjsnl.TitleNum = "3";
                        kyzctjsnl.TotalMinScore = "2";
                        kyzctjsnl.TotalMaxScore = "3";
                        kyzctjsnl.IsCanEdit = true;
                        ProjectEditInfo.TechArticlesList.Insert(ProjectEditInfo.TechArticlesList.IndexOf(techArticles) + 1, kyzctjsnl);
                        techArticles.ScoreLow = "1";
                        techArticles.ScoreHeight = "2";
                        techArticles.TotalMinScore = "2";
                        techArticles.TotalMaxScore = "3";
                    }
                }
                else
                {
                    // Unsetting removes the dependent article and returns the anchor to score
                    // range 2–3; both branches keep the totals at 2–3.
                    var kyzctjsnl = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == Common.DocReportConstant.zgysKyzcName);
                    if (kyzctjsnl != null)
                    {
                        ProjectEditInfo.TechArticlesList.Remove(kyzctjsnl);
                    }
                    techArticles.ScoreLow = "2";
                    techArticles.ScoreHeight = "3";
                    techArticles.TotalMinScore = "2";
                    techArticles.TotalMaxScore = "3";
                }
            }
            #endregion
            // Callers that pass false leave TechArticlesList as it was until it is reset later.
            if (isNeedRefresh)
            {
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesList);
                EventAggregator.PublishOnUIThreadAsync("HeightRefresh");
            }
        }
        public void Handle(Common.Messenger.MessengerString message)
        {
           
        }
    }
}
