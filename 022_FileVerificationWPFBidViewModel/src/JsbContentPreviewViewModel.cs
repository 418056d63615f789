/*
 * Builds a read-only preview of the script entries (JSItem elements) in the current project's
 * Project.xml and lets the user close the dialog with a true or false result. Init must run after
 * CurrentProjectInfo is set: it clears JsbList, finds the JSB element for the template type,
 * builds one SwAndJsInfo per JSItem, fills JsbList and selects the first entry. JsbList and
 * SelectChapter are change-notifying properties for binding, and the two overrides report this
 * view model as collapsed and disabled whatever parameters they get.
 */
using Caliburn.Micro;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Business;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System.IO;

namespace FileVerification.WPF.Bid.ViewModel
{
    public class JsbContentPreviewViewModel : BaseViewModel
    {
        #region -- Constructor --

        public IEventAggregator EventAggregator;
        public JsbContentPreviewViewModel(IWindowManager windowManager
            , IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            _jsbList = new ThreadSafeObservableCollection<SwAndJsInfo>();
            EventAggregator = IoC.Get<IEventAggregator>();
            DisplayName = "脚本预览";
        }

        public void Init()
        {
            JsbList.Clear();
            // The list is already cleared here, so if Project.xml is missing or malformed the
            // exception leaves Init with an empty list.
            var xDoc = XElement.Load(CurrentProjectInfo.BaseDir + "\\Project.xml");
            XElement defaultElement = null;
            string imagesDirPath = CurrentProjectInfo.BaseDir + "\\Entries";
            // Each template type has its own XPath. XPath is case-sensitive, and the AddProject_30
            // path uses "Website" and "basicWeb" where the others use "WebSite", so each path must
            // match the file exactly. Any other template type leaves defaultElement null and the
            // list stays empty.
            if (CurrentProjectInfo.TemplateFileType == TemplateFileType.AddProject_37)
            {
                defaultElement = xDoc.XPathSelectElement("./WebSite/basic37web/JSB");
            }
            else if (CurrentProjectInfo.TemplateFileType == TemplateFileType.AddProject_30)
            {
                defaultElement = xDoc.XPathSelectElement("./Website/basicWeb/JSB");
            }
            else if (CurrentProjectInfo.TemplateFileType == TemplateFileType.AddProject_40)
            {
                defaultElement = xDoc.XPathSelectElement("./WebSite/basic40web/JSB");
            }

            if (defaultElement != null)
            {
                var addList = new List<SwAndJsInfo>();
                foreach (var element in defaultElement.Elements("JSItem"))
                {
                    var model = new SwAndJsInfo();
                    // A missing child element gives null through the null-conditional operator
                    // instead of throwing.
                    model.Idx = element.XPathSelectElement("JSItemIdx")?.Value;
                    model.Name = element.XPathSelectElement("JSItemName")?.Value;
                    model.DisplayName = model.Name;
                    // The null-conditional short-circuits the whole chain, so a missing
                    // JSItemContent gives null rather than failing in Replace. Bare "\n" breaks
                    // become Environment.NewLine for display.
                    model.Content = element.XPathSelectElement("JSItemContent")?.Value.Replace("\n", Environment.NewLine);
                    model.ImageInfo = new ProjectSpecializedInfo();
                    var imagePath = element.XPathSelectElement("JSItemFig")?.Value;
                    if (!string.IsNullOrEmpty(imagePath))
                    {
                        // JSItemFig names a folder under Entries. For example, "fig1" gives
                        // BaseDir\Entries\fig1, and files a.png and b.png there give the value
                        // "a.png、b.png". EnumerateFiles throws if that folder does not exist.
                        model.ImageDir = Path.Combine(imagesDirPath, imagePath);
                        var paths = Directory.EnumerateFiles(model.ImageDir);
                        model.ImageInfo.Value = string.Join("、", paths.Select(x => Path.GetFileName(x)));

                    }
                    addList.Add(model);
                }

                // The whole list is built first and handed to the collection in one call, not
                // added item by item.
                JsbList.ResetList(addList);

                // Null when the JSB element has no JSItem children.
                SelectChapter = JsbList.FirstOrDefault();
            }
        }


        #endregion

        #region -- Bindings --

        private ProjectTable _jsbTable;
        public ProjectTable JsbTable
        {
            get { return _jsbTable; }
            set
            {
                // Assigning an equal value returns early, so no change notification is raised for
                // it.
                if (object.Equals(_jsbTable, value))
                {
                    return;
                }
                _jsbTable = value;
                OnPropertyChanged(() => JsbTable);
            }
        }

        private ThreadSafeObservableCollection<SwAndJsInfo> _jsbList;
        public ThreadSafeObservableCollection<SwAndJsInfo> JsbList
        {
            get { return _jsbList; }
            set
            {
                if (object.Equals(_jsbList, value))
                {
                    return;
                }
                _jsbList = value;
                OnPropertyChanged(() => JsbList);
            }
        }

        private SwAndJsInfo _selectChapter;
        public SwAndJsInfo SelectChapter
        {
            get { return _selectChapter; }
            set
            {
                if (object.Equals(_selectChapter, value))
                {
                    return;
                }
                _selectChapter = value;
                OnPropertyChanged(() => SelectChapter);
            }
        }

        #endregion

        #region -- Command --

        /// <summary>
        /// 确认
        /// </summary>
        public void Confirm()
        {
           
            // The result is stored before the close is requested, so it is already set when the
            // dialog closes.
            WindowDialogResult = true;
            TryCloseAsync(true);
        }

        /// <summary>
        /// 取消
        /// </summary>
        public void Cancel()
        {
            WindowDialogResult = false;
            TryCloseAsync(false);
        }

        #endregion

        #region -- Overrides --

        public override Visibility IsVisibility(List<object> paras)
        {
            return Visibility.Collapsed;
        }

        public override bool IsEnabled(List<object> paras)
        {
            return false;
        }

        #endregion


    }
}
