/*
 * Drives a cascading selection dialog for construction qualifications: Init reads a per-project
 * XML configuration and fills the top qualification list, then each combo-box handler reads the
 * XML node kept with the current choice to build the next list down. A node's Type attribute
 * decides whether its children fill the order, type or level list, so a branch can skip levels,
 * and each handler first clears and hides every list below it. Every bound property raises both a
 * base-class change event and a Caliburn notification. On confirm, the chosen values become one
 * row appended to the table selected by tableID, unless an equal row already exists.
 */
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Linq;


namespace FileVerification.WPF.ViewModel
{
    using System.Windows.Controls;
    using FileVerification.WPF.ViewModelBase;

    /// <summary>
    /// 说明:施工基本情况
    /// </summary>
    public class SgQualificationViewModel : BaseViewModel
    {
        /// <summary>
        /// The 项目基本情况 node found by Init; ChangedQualifications searches its child Nodes by Value
        /// to find the branch for the chosen qualification.
        /// </summary>
        private XElement _currentXElement;

        /// <summary>
        /// Set by Init and read only by AddRowToTable, which looks up the target table in its
        /// AllProjectTableList.
        /// </summary>
        private ProjectEditInfo currentProjectEditInfo;
        /// <summary>
        /// Id of the table in currentProjectEditInfo that receives the confirmed row.
        /// </summary>
        private string tableID;

        private List<OptionInfo> _qualificationList;
        /// <summary>
        /// Backs QualificationsInfo, the selected top-level qualification.
        /// </summary>
        private OptionInfo tgRadSelectResult;
        private List<OptionInfo> _qyOrderList;
        /// <summary>
        /// Backs QyOrderInfo; its Xelement is the container node that ChangeQyOrder searches.
        /// </summary>
        private OptionInfo jldwRadSelectResult;
        private Visibility _qyOrderVisibility;
        private List<OptionInfo> _qyTypeList;
        /// <summary>
        /// Backs QyTypeInfo; its Xelement is the container node that ChangeQyType searches.
        /// </summary>
        private OptionInfo szdwTjRadSelectResult;
        private Visibility _qyTypeVisibility;
        private List<OptionInfo> _qyLevelList;
        /// <summary>
        /// Backs QyLevelInfo, the last level, which BtnConfirm always requires.
        /// </summary>
        private OptionInfo szdwJcRadSelectResult;
        private Visibility _qyLevelVisibility;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="windowManager"></param>
        /// <param name="messageBoxService"></param>
        public SgQualificationViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, string tableId)
        {
            // Both values are kept for AddRowToTable, which runs later when the user confirms.
            currentProjectEditInfo = projectEditInfo;
            tableID = tableId;
            // The folder comes from the application base directory plus
            // CurrentProjectInfo.ProjectID, not from the projectEditInfo argument, so each project
            // has its own configuration folder.
            var spXmlPath = AppDomain.CurrentDomain.BaseDirectory + @"Resource/ApplicationResource/" + CurrentProjectInfo.ProjectID;
            // When the file is missing the method warns and returns before any list is built, so
            // _currentXElement stays unset and no selection handler has a tree to read.
            if (!File.Exists(spXmlPath + "/施工XML配置文件.xml"))
            {
                this.MessageBoxService.Warning("未找到施工配置文件，请联系管理员！");
                return;
            }
            XElement xdoc = XElement.Load(spXmlPath + "/施工XML配置文件.xml");
            // The first top-level Nodes element whose Type is 施工基本情况 is taken, and within it the
            // first child with Type 项目基本情况; any later duplicates are ignored.
            var np = xdoc.Elements("Nodes").FirstOrDefault(x => x.Attribute("Type").Value == "施工基本情况");
            _currentXElement = np.Elements("Nodes").FirstOrDefault(x => x.Attribute("Type").Value == "项目基本情况");
            var allChildrenEle = _currentXElement.Elements("Nodes");
            List<OptionInfo> ootemp = new List<OptionInfo>();
            // Each direct child Nodes element becomes one qualification option holding only its
            // Value; its Xelement stays unset because ChangedQualifications finds the branch again
            // through _currentXElement.
            foreach (var ele in allChildrenEle)
            {
                OptionInfo info = new OptionInfo();
                info.Value = ele.Attribute("Value").Value;
                ootemp.Add(info);
            }
            _qualificationList = new List<OptionInfo>(ootemp);
            // Starting with every lower list empty and hidden means only the qualification combo
            // is usable until a qualification is chosen.
            QyTypeVisibility = Visibility.Collapsed;
            QyLevelVisibility = Visibility.Collapsed;
            QyOrderVisibility = Visibility.Collapsed;
            QyOrderList = null;
            QyTypeList = null;
            QyLevelList = null;
        }

        #region 属性

        public List<OptionInfo> QualificationsList
        {
            get
            {
                return _qualificationList;
            }
            set
            {
                // List<T> does not override Equals, so this is a reference check: assigning a new
                // list with the same items still raises both notifications.
                if (Equals(_qualificationList, value))
                {
                    return;
                }
                _qualificationList = value;
                // The first call raises the base class's own change event under a
                // DataChangedEventArgsTemp key, and the second is Caliburn's notification that
                // refreshes the binding; each setter below repeats this pair.
                OnPropertyChanged(DataChangedEventArgsTemp.QualificationsList);
                NotifyOfPropertyChange(() => QualificationsList);
            }
        }

        public OptionInfo QualificationsInfo
        {
            get
            {
                return tgRadSelectResult;
            }
            set
            {
                if (Equals(tgRadSelectResult, value))
                {
                    return;
                }
                tgRadSelectResult = value;
                OnPropertyChanged(DataChangedEventArgsTemp.QualificationsInfo);
                NotifyOfPropertyChange(() => QualificationsInfo);
            }
        }

        public List<OptionInfo> QyOrderList
        {
            get
            {
                return _qyOrderList;
            }
            set
            {
                if (Equals(_qyOrderList, value))
                {
                    return;
                }
                _qyOrderList = value;
                OnPropertyChanged(DataChangedEventArgsTemp.QyOrderList);
                NotifyOfPropertyChange(() => QyOrderList);
            }
        }

        public OptionInfo QyOrderInfo
        {
            get
            {
                return jldwRadSelectResult;
            }
            set
            {
                if (Equals(jldwRadSelectResult, value))
                {
                    return;
                }
                jldwRadSelectResult = value;
                OnPropertyChanged(DataChangedEventArgsTemp.QyOrderInfo);
                NotifyOfPropertyChange(() => QyOrderInfo);
            }
        }

        public Visibility QyOrderVisibility
        {
            get { return _qyOrderVisibility; }

            set
            {
                // Visibility is an enum, so == compares values and setting the same state again
                // raises nothing.
                if (_qyOrderVisibility == value) { return; }
                _qyOrderVisibility = value;
                OnPropertyChanged(DataChangedEventArgsTemp.QyOrderVisibility);
                NotifyOfPropertyChange(() => QyOrderVisibility);
            }
        }

        public List<OptionInfo> QyTypeList
        {
            get
            {
                return _qyTypeList;
            }
            set
            {
                if (Equals(_qyTypeList, value))
                {
                    return;
                }
                _qyTypeList = value;
                OnPropertyChanged(DataChangedEventArgsTemp.QyTypeList);
                NotifyOfPropertyChange(() => QyTypeList);
            }
        }

        public OptionInfo QyTypeInfo
        {
            get
            {
                return szdwTjRadSelectResult;
            }
            set
            {
                if (Equals(szdwTjRadSelectResult, value))
                {
                    return;
                }
                szdwTjRadSelectResult = value;
                OnPropertyChanged(DataChangedEventArgsTemp.QyTypeInfo);
                NotifyOfPropertyChange(() => QyTypeInfo);
            }
        }

        public Visibility QyTypeVisibility
        {
            get { return _qyTypeVisibility; }

            set
            {
                if (_qyTypeVisibility == value) { return; }
                _qyTypeVisibility = value;
                OnPropertyChanged(DataChangedEventArgsTemp.QyTypeVisibility);
                NotifyOfPropertyChange(() => QyTypeVisibility);
            }
        }

        public List<OptionInfo> QyLevelList
        {
            get
            {
                return _qyLevelList;
            }
            set
            {
                if (Equals(_qyLevelList, value))
                {
                    return;
                }
                _qyLevelList = value;
                OnPropertyChanged(DataChangedEventArgsTemp.QyLevelList);
                NotifyOfPropertyChange(() => QyLevelList);
            }
        }

        public OptionInfo QyLevelInfo
        {
            get
            {
                return szdwJcRadSelectResult;
            }
            set
            {
                if (Equals(szdwJcRadSelectResult, value))
                {
                    return;
                }
                szdwJcRadSelectResult = value;
                OnPropertyChanged(DataChangedEventArgsTemp.QyLevelInfo);
                NotifyOfPropertyChange(() => QyLevelInfo);
            }
        }

        public Visibility QyLevelVisibility
        {
            get { return _qyLevelVisibility; }

            set
            {
                if (_qyLevelVisibility == value) { return; }
                _qyLevelVisibility = value;
                OnPropertyChanged(DataChangedEventArgsTemp.QyLevelVisibility);
                NotifyOfPropertyChange(() => QyLevelVisibility);
            }
        }

        #endregion

        /// <summary>
        /// 修改工程项目信息 
        /// </summary>
        /// <param name="obj"></param>
        public void ChangedQualifications(object obj)
        {

            ComboBox cb = obj as ComboBox;
            if (cb != null)
            {
                // Any new qualification invalidates everything below it, so all three lower lists
                // are emptied and hidden before the new branch is read.
                if (cb.SelectedValue != null)
                {
                    QyOrderList = null;
                    QyTypeList = null;
                    QyLevelList = null;
                    QyOrderVisibility = Visibility.Collapsed;
                    QyTypeVisibility = Visibility.Collapsed;
                    QyLevelVisibility = Visibility.Collapsed;
                    // The chosen qualification is matched by comparing SelectedValue.ToString()
                    // with each child's Value attribute; the first match wins, and its first child
                    // Nodes element is the container for the next level.
                    var children = _currentXElement.Elements("Nodes").FirstOrDefault(x => x.Attribute("Value").Value == cb.SelectedValue.ToString()).Element("Nodes");
                    var childrenType = children.Attribute("Type").Value;
                    var childrenList = children.Elements("Nodes");
                    List<OptionInfo> temp = new List<OptionInfo>();
                    foreach (var ele in childrenList)
                    {
                        OptionInfo info = new OptionInfo();
                        info.Value = ele.Attribute("Value").Value;
                        // Every option stores the container itself rather than its own element, so
                        // the next handler searches the container's children for the selected
                        // value to find that option's own branch.
                        info.Xelement = children;
                        temp.Add(info);
                    }
                    //如果选择的是施工总承包类：那么专业承包类 工程类别 工程等级都显示
                    if (childrenType == "SgCommonSpecialized")
                    {
                        //专业承包
                        QyOrderList = new List<OptionInfo>(temp);
                        QyOrderVisibility = Visibility.Visible;
                        QyTypeVisibility = Visibility.Collapsed;
                        QyLevelVisibility = Visibility.Collapsed;
                        QyTypeList = null;
                        QyLevelList = null;
                    }
                    else if (childrenType == "Specialized")
                    {
                        //工程类别
                        QyTypeList = new List<OptionInfo>(temp);
                        QyTypeVisibility = Visibility.Visible;
                        QyLevelVisibility = Visibility.Collapsed;
                        QyLevelList = null;
                    }
                    else if (childrenType == "SpecialWork")
                    {
                        //工程等级
                        QyLevelList = new List<OptionInfo>(temp);
                        QyLevelVisibility = Visibility.Visible;
                    }
                }
                else
                {
                    // With nothing selected, all four lists are set to null, including the
                    // qualification list itself.
                    QualificationsList = null;
                    QyOrderList = null;
                    QyTypeList = null;
                    QyLevelList = null;
                }

            }
        }

        /// <summary>
        /// 修改施工总承包类
        /// </summary>
        /// <param name="obj"></param>
        public void ChangeQyOrder(object obj)
        {
            ComboBox cb = obj as ComboBox;
            if (cb != null)
            {
                // QyOrderInfo must be set because its stored container node is the only link from
                // the order choice back into the XML tree.
                if (cb.SelectedValue != null && QyOrderInfo != null)
                {
                    QyTypeList = null;
                    QyLevelList = null;

                    QyTypeVisibility = Visibility.Collapsed;
                    QyLevelVisibility = Visibility.Collapsed;

                    // Same lookup as in ChangedQualifications, but the search starts from the
                    // order option's container, so the match is among the siblings of the chosen
                    // order.
                    var children = QyOrderInfo.Xelement.Elements("Nodes").FirstOrDefault(x => x.Attribute("Value").Value == cb.SelectedValue.ToString()).Element("Nodes");
                    var childrenType = children.Attribute("Type").Value;
                    var childrenList = children.Elements("Nodes");
                    List<OptionInfo> temp = new List<OptionInfo>();
                    foreach (var ele in childrenList)
                    {
                        OptionInfo info = new OptionInfo();
                        info.Value = ele.Attribute("Value").Value;
                        info.Xelement = children;
                        temp.Add(info);
                    }
                    // Only Specialized and SpecialWork are handled here, so the order level can
                    // lead to either the type list or straight to the level list; any other Type
                    // leaves both hidden.
                    if (childrenType == "Specialized")
                    {
                        //工程类别
                        QyTypeList = new List<OptionInfo>(temp);
                        QyTypeVisibility = Visibility.Visible;
                        QyLevelVisibility = Visibility.Collapsed;
                        QyLevelList = null;
                    }
                    else if (childrenType == "SpecialWork")
                    {
                        //工程等级
                        QyLevelList = new List<OptionInfo>(temp);
                        QyLevelVisibility = Visibility.Visible;
                    }
                }
                else
                {
                    // With no selection or no QyOrderInfo, the order list and both lists below it
                    // are set to null.
                    QyOrderList = null;
                    QyTypeList = null;
                    QyLevelList = null;
                }
            }
        }

        /// <summary>
        /// 施工专业承包类
        /// </summary>
        /// <param name="obj"></param>
        public void ChangeQyType(object obj)
        {
            ComboBox cb = obj as ComboBox;
            if (cb != null)
            {
                // Only the level list lies below the type level, so it alone is cleared before the
                // lookup.
                if (cb.SelectedValue != null && QyTypeInfo != null)
                {
                    QyLevelList = null;
                    QyLevelVisibility = Visibility.Collapsed;
                    var children = QyTypeInfo.Xelement.Elements("Nodes").FirstOrDefault(x => x.Attribute("Value").Value == cb.SelectedValue.ToString()).Element("Nodes");
                    var childrenType = children.Attribute("Type").Value;
                    var childrenList = children.Elements("Nodes");
                    List<OptionInfo> temp = new List<OptionInfo>();
                    foreach (var ele in childrenList)
                    {
                        OptionInfo info = new OptionInfo();
                        info.Value = ele.Attribute("Value").Value;
                        info.Xelement = children;
                        temp.Add(info);
                    }
                    // A container of any Type other than SpecialWork leaves the level list empty
                    // and hidden.
                    if (childrenType == "SpecialWork")
                    {
                        //工程等级
                        QyLevelList = new List<OptionInfo>(temp);
                        QyLevelVisibility = Visibility.Visible;
                    }
                }
                else
                {
                    // The type and level lists are set to null; the order list is kept.
                    QyTypeList = null;
                    QyLevelList = null;
                }
            }
        }


        /// <summary>
        /// 关闭按钮事件
        /// </summary>
        public void BtnClose_Click()
        {
            // Closes the screen through Caliburn's TryCloseAsync without passing a dialog result.
            TryCloseAsync();
        }


        /// <summary>
        /// 确定按钮事件
        /// </summary>
        public void BtnConfirm_Click()
        {
            // The qualification is always required, since AddRowToTable writes its Value into the
            // 项目名称 cell.
            if (QualificationsInfo == null)
            {
                this.MessageBoxService.Warning("您还没有选择资质等级！");
                return;
            }
            // The order level is not checked, because some branches skip it. The type level is
            // required only while it is shown, since a qualification whose branch goes straight
            // to SpecialWork has no type level.
            if (QyTypeInfo == null && QyTypeVisibility == Visibility.Visible)
            {
                this.MessageBoxService.Warning("您还没有选择工程类型！");
                return;
            }
            // The level is required on every branch, since each path through the XML ends in a
            // SpecialWork container.
            if (QyLevelInfo == null)
            {
                this.MessageBoxService.Warning("您还没有选择工程等级！");
                return;
            }
            AddRowToTable();
            // TryCloseAsync(true) sets the dialog result to true even when AddRowToTable returns early
            // because of a duplicate, a missing table, or a missing selection.
            TryCloseAsync(true);
        }

        /// <summary>
        /// Builds one four-field row from the current selections, rejects it if the target table
        /// already holds a row that matches it, and otherwise maps the fields onto the table's
        /// columns and appends it.
        /// </summary>
        void AddRowToTable()
        {
            if (QualificationsInfo == null)
            {
                return;
            }
            // The target table is chosen by Id from the project passed to Init; with no match
            // nothing is added and no message is shown.
            var inst = currentProjectEditInfo.AllProjectTableList.FirstOrDefault(x => x.Id == tableID);
            if (inst == null)
            {
                return;
            }
            // TabRows is created on demand so the first confirmed row can be added to a table that
            // has no rows yet.
            if (inst.TabRows == null)
            {
                inst.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            ProjectSpecializedRowInfo projectRowInfo = new ProjectSpecializedRowInfo();
            // A new GUID gives each appended row its own RowId.
            projectRowInfo.RowId = Guid.NewGuid().ToString();
            var dict = new ObservableDictionary<string, ProjectSpecializedInfo>();
            //拿到当前页的数据 然后跟当前行的数据进行判断是否有数据一样
            Dictionary<string, string> row = new Dictionary<string, string>();
            row.Add("项目名称", QualificationsInfo.Value);
            if (QyOrderInfo == null)
            {
                //施工总承包
                row.Add("施工总承包", "");
            }
            else
            {
                //施工总承包
                row.Add("施工总承包", QyOrderInfo.Value);
            }
            if (QyTypeInfo == null)
            {
                //工程类别
                row.Add("工程类别", "");
            }
            else
            {
                //工程类别
                row.Add("工程类别", QyTypeInfo.Value);
            }
            if (QyLevelInfo == null)
            {
                //工程等级
                row.Add("工程等级", "");
            }
            else
            {
                //工程等级
                row.Add("工程等级", QyLevelInfo.Value);
            }
            // An existing row counts as a duplicate when, for each of the four keys, one of its
            // cells has that Name and an equal Value; example: an existing row with cells 项目名称=A,
            // 施工总承包="", 工程类别=B, 工程等级=C blocks a new row with the same four values.
            if (inst.TabRows != null && inst.TabRows.Count > 0 && inst.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("当前数据和表一中《");
                // The warning lists each of the four pairs as "key : value;", in the order they
                // were added.
                foreach (var keyvalue in row)
                {
                    sb.Append(keyvalue.Key + " : " + keyvalue.Value + ";");
                }
                sb.Append("》有重复，请检查数据");
                this.MessageBoxService.Warning(sb.ToString());
                return;
            }
            else
            {
                // One cell is made for each column, keyed by the column Id and copying its Name,
                // Id and WordShowIdx; only columns whose Name matches one of the four keys get a
                // Value, and the rest keep the default.
                foreach (var item in inst.TabColumns)
                {
                    ProjectSpecializedInfo pi = new ProjectSpecializedInfo();
                    pi.Name = item.Name;
                    pi.Id = item.Id;
                    pi.WordShowIdx = item.WordShowIdx;
                    if (row.ContainsKey(item.Name))
                    {
                        pi.Value = row[item.Name];
                    }
                    dict.Add(item.Id, pi);
                }
                projectRowInfo.TabRows = dict;
                // The row is added only after all its cells are built.
                inst.TabRows.Add(projectRowInfo);
            }

        }
    }
}
