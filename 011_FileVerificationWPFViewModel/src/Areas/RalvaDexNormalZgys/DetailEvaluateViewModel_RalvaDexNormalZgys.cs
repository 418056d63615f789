/*
 * View model for the detailed evaluation step that edits a two-level list of technical review
 * rows: top-level rows numbered "n" and child rows numbered "n.m". Rows are looked up by ShowIdx,
 * so Idx and ShowIdx are kept equal, and deletion renumbers the remaining rows. Each edit
 * publishes "UpdateWord" through EventAggregator. SetZgysJsnlType switches project data by a
 * boolean flag: it sets a word field value, adds or removes a scoring item, and then refreshes
 * TechArticlesList from ProjectEditInfo.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Common.Messenger;
using FileVerification.DataService;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.ViewModel.Areas.RalvaDexNormalZgys
{
    /// <summary>
    /// 专业技术评审办法 细评ViewModel
    /// </summary>
    public class DetailEvaluateViewModel_RalvaDexNormalZgys : DetailEvaluateViewModel, IHandle<MessengerString>
    {
        /// <summary>
        /// Caliburn.Micro's async handler entry point; it runs the synchronous Handle and returns
        /// an already completed task.
        /// </summary>
        public System.Threading.Tasks.Task HandleAsync(MessengerString message, System.Threading.CancellationToken cancellationToken) { Handle(message); return System.Threading.Tasks.Task.CompletedTask; }
        public DetailEvaluateViewModel_RalvaDexNormalZgys(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(messageBoxService, windowManager)
        {
        }

        /// <summary>
        /// Appends an editable top-level row whose Idx and ShowIdx are the list count plus one, so
        /// with three rows the new one is numbered "4". The currentRow argument is not read.
        /// </summary>
        public override void AddRow(object currentRow)
        {
            TechReviewArticles technicalScoreInfo = new TechReviewArticles();

            technicalScoreInfo.Idx = (TechArticlesList.Count + 1).ToString();
            technicalScoreInfo.ShowIdx = technicalScoreInfo.Idx;
            technicalScoreInfo.Name = "";
            technicalScoreInfo.Level = 1;
            technicalScoreInfo.Operate = "updelete";
            technicalScoreInfo.Pid = "";
            technicalScoreInfo.IsCanEdit = true;  
            TechArticlesList.Insert(TechArticlesList.Count, technicalScoreInfo);
            // The event is published on the UI thread without awaiting it.
            EventAggregator.PublishOnUIThreadAsync("UpdateWord");
        }

        /// <summary>
        /// Adds an editable level-2 child under the top-level row whose ShowIdx equals idx. An
        /// unknown idx adds nothing and publishes nothing.
        /// </summary>
        public override void AddChildRow(object idx)
        {
            var data = TechArticlesList.FirstOrDefault(d => d.ShowIdx == idx.ToString());

            if (data == null)
            {
                return;
            }

            if (data.Children == null)
            {
                data.Children = new ThreadSafeObservableCollection<TechReviewArticles>();
            }

            TechReviewArticles technicalScoreInfo = new TechReviewArticles();
            // Child numbers continue from the parent's current child count, so a parent "2" with
            // one child gets "2.2". Pid keeps the passed idx text to link the child to its parent.
            var str = data.Idx + "." + (data.Children.Count + 1).ToString();
            technicalScoreInfo.Idx = str;
            technicalScoreInfo.ShowIdx = str;
            technicalScoreInfo.Name = "";
            technicalScoreInfo.Level = 2;
            technicalScoreInfo.Operate = "updelete";
            technicalScoreInfo.Pid = idx.ToString();
            technicalScoreInfo.IsCanEdit = true;

            data.Children.Insert(data.Children.Count, technicalScoreInfo);
            EventAggregator.PublishOnUIThreadAsync("UpdateWord");
        }
        /// <summary>
        /// Expects a List&lt;string&gt; whose first entry is the ShowIdx to remove. A dotted value
        /// such as "2.1" removes a child, found under the parent named by the text before the first
        /// dot. A plain value removes a top-level row together with its children.
        /// </summary>
        public override void DeleteRow(object list)
        {
            var idx = (list as List<string>)[0];

            if (TechArticlesList == null)
            {
                return;
            }

            TechReviewArticles data = TechArticlesList.FirstOrDefault(d => d.ShowIdx == idx.ToString());
            if (idx.ToString().Contains(".") == true)
            {
                // The parent is looked up in CurrentProjectInfo.TechArticlesList, not in the
                // view's TechArticlesList.
                TechReviewArticles item = CurrentProjectInfo.TechArticlesList.FirstOrDefault(d => d.ShowIdx == idx.ToString().Split('.')[0]);

                if (item != null && item.Children != null)
                {
                    data = item.Children.FirstOrDefault(d => d.ShowIdx == idx.ToString());
                    if (data != null)
                    {
                        item.Children.Remove(data);
                    }
                }
            }
            else
            {
                data = TechArticlesList.FirstOrDefault(d => d.ShowIdx == idx.ToString());
                if (data != null)
                {
                    TechArticlesList.Remove(data);
                }
            }

            // Renumbering keeps positions consecutive: deleting row 2 of 1,2,3 makes the old 3
            // become "2" and its children "2.1", "2.2". The counter advances for every row, but
            // only editable rows are rewritten, so a non-editable row keeps its old number while
            // still taking a position.
            var indexNum = 0;
            foreach (var itme in TechArticlesList)
            {
                indexNum = indexNum + 1;
                if (itme.IsCanEdit)
                {
                    itme.Idx = indexNum.ToString();
                    itme.ShowIdx = indexNum.ToString();
                    var childNum = 0;
                    if (itme.Children != null)
                    {
                        foreach (var itme2 in itme.Children)
                        {
                            childNum = childNum + 1;
                            itme2.Idx = itme.Idx + "." + childNum.ToString();
                            itme2.ShowIdx = itme2.Idx;
                        }
                    }
                }
            }
            EventAggregator.PublishOnUIThreadAsync("UpdateWord");
        }

        /// <summary>
        /// param is either a List&lt;object&gt; holding the flag and an optional second flag
        /// isChange, or a single value. Both are read through bool.Parse, which throws on any text
        /// other than true or false.
        /// </summary>
        public void SetZgysJsnlType(object param)
        {
            //employee表示单位类型中选择的是 施工
            var employee = false;
            var isChange = true;
            var paramObj = param as List<object>;
            if (paramObj != null)
            {
                employee = bool.Parse(paramObj[0].ToString());
                isChange = paramObj.Count > 1 ? bool.Parse(paramObj[1].ToString()) : isChange;
            }
            else
            {
                employee = bool.Parse(param.ToString());
            }

            // The project number entry with this word field name gets "M1" when employee is true
            // and "表C.0.4-3" otherwise. Nothing changes if no such entry exists.
            string wordFieldCode = "JsnlqkIncludeYgjsnlb";

            var jsnlType = ProjectEditInfo.AllProjectNumberList.Where(x => x.WordFieldName == wordFieldCode)
                             .FirstOrDefault();
            if (jsnlType != null)
            {
                if (employee && jsnlType.Value != "M1")
                {
                    jsnlType.Value = "M1";
                }
                else if (!employee && jsnlType.Value != "表C.0.4-3")
                {
                    jsnlType.Value = "表C.0.4-3";
                }
            }


            //设置评审办法中技术详细评审办法是否存在施工经历及业绩
            var primaryData = ProjectEditInfo.TechArticlesList.FirstOrDefault(x =>  x.Name== "细评因素");
            // Runs only when an entry named "细评因素" exists. With employee true, a "施工经历及业绩" item is
            // inserted directly after it and its score range set to 4 to 8; if that item already
            // exists, nothing here changes. With employee false, the item is removed if present
            // and the range is set to 8 to 10; the total range is 8 to 15 in both branches.
            if (primaryData != null)
            {
                if (employee)
                {
                    var addItem = ProjectEditInfo.TechArticlesList.FirstOrDefault(x =>   x.Name == "施工经历及业绩");
                    if (addItem == null)
                    {
                        addItem = new TechReviewArticles();
                        addItem.Idx = "1.3.3";
                        addItem.Number = "4";
                        addItem.Title = "施工经历及业绩";
                        addItem.Level = 2;
                        addItem.Name = "施工经历及业绩";
                        addItem.FileNodeNew = "1_2_4_1_3_20;";
                        addItem.ScoreLow = "4";
                        addItem.ScoreHeight = "8";
                        addItem.TitleNum = "4";
                        addItem.TotalMinScore = "8";
                        addItem.TotalMaxScore = "15";
                        addItem.IsCanEdit = true;
                        ProjectEditInfo.TechArticlesList.Insert(ProjectEditInfo.TechArticlesList.IndexOf(primaryData) + 1, addItem);
                        primaryData.ScoreLow = "4";
                        primaryData.ScoreHeight = "8";
                        primaryData.TotalMinScore = "8";
                        primaryData.TotalMaxScore = "15";
                    }
                }
                else
                {
                    var deleteItem = ProjectEditInfo.TechArticlesList.FirstOrDefault(x => x.Name == "施工经历及业绩");
                    if (deleteItem != null)
                    {
                        ProjectEditInfo.TechArticlesList.Remove(deleteItem);
                    }
                    primaryData.ScoreLow = "8";
                    primaryData.ScoreHeight = "10";
                    primaryData.TotalMinScore = "8";
                    primaryData.TotalMaxScore = "15";
                }
            }      

            // A false second list element leaves TechArticlesList and the document alone, so
            // project data changes without the view being refreshed or "UpdateWord" being sent.
            if (isChange)
            {
                TechArticlesList.ResetList(ProjectEditInfo.TechArticlesList);
                EventAggregator.PublishOnUIThreadAsync("UpdateWord");
            }
        }

        public void Handle(MessengerString message)
        {
        }
    }
}
