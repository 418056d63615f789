/*
 * Tab view model holding an editable working list of technical review articles, drawn from either
 * TechArticlesListSwb or TechArticlesList depending on IsSwb. LoadData stores the ProjectEditInfo
 * and runs EvaluateInfoManager.DetailEvaluateSpecial on the chosen list. It then resets the
 * working list from that list and clears every IsValueChange flag, so IsNeedSave starts from a
 * clean state. IsNeedSave compares the working list against the matching CurrentProjectInfo list,
 * and SaveData writes it back to the ProjectEditInfo list of the same kind. The row operation
 * methods are empty virtual hooks.
 */
using Caliburn.Micro;
using FileVerification.Business.DataManager;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Common;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Linq;
using System.Windows;

namespace FileVerification.WPF.ViewModel
{
    public class DetailEvaluateViewModel : BaseViewModel, ITabItem
    {
        
        /// <summary>
        /// The tab header starts collapsed until a caller makes it visible.
        /// </summary>
        private Visibility _tabHeaderVisibility = Visibility.Collapsed;
        /// <summary>
        /// 选项卡头显示隐藏属性
        /// </summary>
        public Visibility TabHeaderVisibility
        {
            get { return _tabHeaderVisibility; }
            set
            {
                if (_tabHeaderVisibility == value) return;
                _tabHeaderVisibility = value;
                OnPropertyChanged(() => TabHeaderVisibility);
            }
        }

        private string _tabId;

        public string TabId
        {
            get { return _tabId; }
            set
            {
                if (string.Equals(_tabId, value, StringComparison.Ordinal)) return;
                _tabId = value;
                OnPropertyChanged(() => TabId);
            }
        }
        /// <summary>
        /// 对比的是否是商务标
        /// </summary>
        private bool _isSwb;
        /// <summary>
        /// Resolved from IoC in the constructor and used by LoadData to publish the "RefreshSign"
        /// message.
        /// </summary>
        public IEventAggregator EventAggregator;

        public bool IsSwb
        {
            get { return _isSwb; }
            set
            {
                if (_isSwb == value) return;
                _isSwb = value;
                OnPropertyChanged(() => IsSwb);
                // IsNeedSave reads IsSwb to choose its comparison list, so it is announced
                // whenever IsSwb changes.
                OnPropertyChanged(() => IsNeedSave);
            }
        }




        private ThreadSafeObservableCollection<TechReviewArticles> _techArticlesList;

        public ThreadSafeObservableCollection<TechReviewArticles> TechArticlesList
        {
            get { return _techArticlesList; }
            set
            {
                if (object.Equals(_techArticlesList, value)) return;
                _techArticlesList = value;
                OnPropertyChanged(() => IsSwb);
                OnPropertyChanged(() => TechArticlesList);
                NotifyOfPropertyChange(() => TechArticlesList);
            }
        }



        private bool _isShowFuncArea;


        public bool IsShowFuncArea
        {
            get { return _isShowFuncArea; }
            set
            {
                if (_isShowFuncArea == value) return;
                _isShowFuncArea = value;
                OnPropertyChanged(() => IsShowFuncArea);
                NotifyOfPropertyChange(() => IsShowFuncArea);
            }
        }


        /// <summary>
        /// True when any working item has IsValueChange set, or when the item count differs from
        /// the CurrentProjectInfo list of the same kind. For example, after loading 5 items and
        /// deleting one, the counts are 4 and 5, so the result is true even with no flags set.
        /// </summary>
        public bool IsNeedSave
        {
            get
            {
                if (IsSwb)
                {
                    var rs = TechArticlesList.Any(x => x.IsValueChange);
                    var cs = TechArticlesList.Count == CurrentProjectInfo.TechArticlesListSwb.Count;
                    return rs || !cs;
                }
                else
                {
                    var rs = TechArticlesList.Any(x => x.IsValueChange);

                    var cs = TechArticlesList.Count == CurrentProjectInfo.TechArticlesList.Count;
                    return rs || !cs;
                }


            }
        }



        /// <summary>
        /// Does nothing unless IsNeedSave is true. It then passes the working list to ResetList on
        /// the ProjectEditInfo list selected by IsSwb.
        /// </summary>
        public virtual void SaveData()
        {
            if (IsNeedSave)
            {
                if (IsSwb)
                {
                    ProjectEditInfo.TechArticlesListSwb.ResetList(TechArticlesList);
                }
                else
                {
                    ProjectEditInfo.TechArticlesList.ResetList(TechArticlesList);
                }
            }
        }


        public DetailEvaluateViewModel(IMessageBoxService messageBoxService, IWindowManager windowManager) : base(windowManager, messageBoxService)
        {
            // The working list exists from construction because LoadData calls ResetList on it and
            // IsNeedSave enumerates it.
            _techArticlesList = new ThreadSafeObservableCollection<TechReviewArticles>();
            EventAggregator = IoC.Get<IEventAggregator>();




        }



        private ProjectEditInfo _projectEditInfo;

        public ProjectEditInfo ProjectEditInfo
        {
            get { return _projectEditInfo; }
            set
            {
                if (object.Equals(_projectEditInfo, value)) return;
                _projectEditInfo = value;
                OnPropertyChanged(() => ProjectEditInfo);
            }
        }



        /// <summary>
        /// A null parameter leaves DisplayName and TabId unchanged.
        /// </summary>
        public void Init(ProjectInfoTabParam param)
        {

            if (param == null) return;
            this.DisplayName = param.TabName;
            TabId = param.TabId;
        }

        public void RefreshData()
        {

            // Evaluates TechArticlesList of ProjectEditInfo whatever IsSwb holds. ProjectEditInfo
            // must already be set by LoadData.
            EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, ProjectEditInfo.TechArticlesList);
        }

        public virtual void LoadData(ProjectEditInfo projectEditInfo, bool isSwb = false)
        {
            // ProjectEditInfo and IsSwb are set before the list is rebuilt. The IsSwb setter
            // raises IsNeedSave while the working list still holds the previous contents.
            ProjectEditInfo = projectEditInfo;
            IsSwb = isSwb;
            // The evaluation and the reset both use the list chosen by isSwb.
            var sourceList = isSwb ? ProjectEditInfo.TechArticlesListSwb : ProjectEditInfo.TechArticlesList;
            // The evaluation runs before the reset so that the working list is filled from the
            // already evaluated source.
            EvaluateInfoManager.DetailEvaluateSpecial(ProjectEditInfo.AllProjectNumberList, sourceList);

            TechArticlesList.ResetList(sourceList);

            if (TechArticlesList != null)
                foreach (var item in TechArticlesList)
                {
                    // Clearing the flags stops IsNeedSave from reporting the freshly loaded values
                    // as user edits.
                    item.IsValueChange = false;
                }

            FrameworkElement view = GetView() as FrameworkElement;
            // The refresh message is published only when the view exists, is loaded and is
            // visible. A hidden tab therefore gets no "RefreshSign" from this call.
            if (view != null && view.IsLoaded && view.IsVisible)
            {
                EventAggregator.PublishOnUIThreadAsync("RefreshSign");
            }
        }


        protected void ToolBarVisible()
        {
            // The flag is cleared first, so it ends up true only if some article's subtree
            // contains an editable item. The loop stops at the first such article.
            IsShowFuncArea = false;
            if (TechArticlesList != null)
            {
                foreach (var a in TechArticlesList)
                {
                    if (IsVisibleInner(a))
                    {
                        IsShowFuncArea = true;
                        return;
                    }

                }
            }
        }

        /// <summary>
        /// Depth-first search: an article counts as visible if it is editable or any descendant is.
        /// For example, a parent and child that are not editable, with an editable grandchild,
        /// return true.
        /// </summary>
        private bool IsVisibleInner(TechReviewArticles a)
        {
            if (a.IsCanEdit)
            {
                return true;
            }
            else
            {
                if (a.Children != null && a.Children.Count > 0)
                {
                    foreach (var item in a.Children)
                    {
                        if (IsVisibleInner(item))
                        {
                            return true;
                        }
                    }
                    return false;
                }
                else
                {
                    return false;
                }

            }
        }


        //——————————————————————虚方法定义区域——————————————————————//
        #region 虚方法定义区域


        public virtual void AddRow(object currentRow = null)
        {

        }

        /// <summary>
        /// These row hooks do nothing in this class; an override receives its row or index argument
        /// as an untyped object.
        /// </summary>
        public virtual void AddChildRow(object idx)
        {

        }

        public virtual void DeleteRow(object idx)
        {


        }

        public virtual void ExcuteHandle(object idx)
        {


        }

        #endregion

    }
}
