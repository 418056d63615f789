/*
 * Holds one named group of project-number entries for a bindable view: its name, icon, expanded
 * state, an arbitrary data context and its entry list. Each property setter returns early when the
 * new value equals the old one, and otherwise stores it and raises PropertyChanged with that
 * property's name, so bound views refresh only on real changes.
 */
using FileVerification.Common;
using System;
using System.ComponentModel;

namespace FileVerification.Model
{
    /// <summary>
    /// 工程号分组信息
    /// </summary>
    public class ProjectNumberGroupInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// 分组名称
        /// </summary>
        public string GroupName { get { return _GroupName; } set { if (string.Equals(_GroupName, value, StringComparison.Ordinal)) return; _GroupName = value; this.NotifyPropertyChanged(new PropertyChangedEventArgs("GroupName")); } }
        /// <summary>
        /// Ordinal comparison is case-sensitive, so changing "A" to "a" still raises the event.
        /// </summary>
        private string _GroupName;

        /// <summary>
        /// 分组图标
        /// </summary>
        public string ImgUrl { get { return _ImgUrl; } set { if (string.Equals(_ImgUrl, value, StringComparison.Ordinal)) return; _ImgUrl = value; this.NotifyPropertyChanged(new PropertyChangedEventArgs("ImgUrl")); } }
        private string _ImgUrl;

        /// <summary>
        /// 是否展开
        /// </summary>
        public bool IsExpanded { get { return _IsExpanded; } set { if (_IsExpanded == value) return; _IsExpanded = value; this.NotifyPropertyChanged(new PropertyChangedEventArgs("IsExpanded")); } }
        private bool _IsExpanded;

        /// <summary>
        /// 数据上下文
        /// </summary>
        public object DataContext { get { return _DataContext; } set { if (object.Equals(_DataContext, value)) return; _DataContext = value; this.NotifyPropertyChanged(new PropertyChangedEventArgs("DataContext")); } }
        /// <summary>
        /// object.Equals defers to the value's own Equals, so assigning a different but equal
        /// object raises no event.
        /// </summary>
        private object _DataContext;

        /// <summary>
        /// 工程号列表
        /// </summary>
        public ThreadSafeObservableCollection<ProjectNumberInfo> ProjectNumberLst { get { return _ProjectNumberLst; } set { if (object.Equals(_ProjectNumberLst, value)) return; _ProjectNumberLst = value; this.NotifyPropertyChanged(new PropertyChangedEventArgs("ProjectNumberLst")); } }
        private ThreadSafeObservableCollection<ProjectNumberInfo> _ProjectNumberLst;


        public ProjectNumberGroupInfo()
        {
            // These setters run before any handler can be attached, so construction raises no
            // events.
            this.GroupName = string.Empty;
            this.ImgUrl = string.Empty;
            this.IsExpanded = true;
            this.ProjectNumberLst = new ThreadSafeObservableCollection<ProjectNumberInfo>();
        }


        /// <summary>
        /// The attribute targets the compiler-generated backing field, keeping subscribers out of
        /// serialized data.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the handler first means a subscriber removed between the null check and the
            // call cannot cause a null invocation.
            var handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, eventArgs);
            }
        }
    }
}
