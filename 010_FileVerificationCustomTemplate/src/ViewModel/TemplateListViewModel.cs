/*
 * Backs a template management list: it loads template records from TemplateManager into an
 * observable collection and handles row commands that name a template by its Id (delete, edit,
 * publish toggle, move up or down), plus zip import and export. Each row command looks the record
 * up in TemplateInfoList, persists the change through TemplateManager and then updates the
 * in-memory list in place, refills it with ResetList or swaps in a new collection. Import unpacks
 * a package into a working directory and reads its attributes from the package's info XML. It then
 * overwrites, saves as a renamed copy or adds a template, and extends the stored tender-way and
 * project-type option lists. The constructor also refreshes the shared StaticObj title-style and
 * header-footer lists.
 */
using Caliburn.Micro;
using FileVerification.Business.CustomTemplate;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.CustomTemplate.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;

namespace FileVerification.CustomTemplate.ViewModel
{
    /// <summary>
    /// 模板列表
    /// </summary>
    public class TemplateListViewModel : BaseViewModel
    {
        #region member

        #region IsCanEdit
        /// <summary>
        /// Set to true by the constructor and not changed anywhere else here; like the other
        /// properties, the setter raises a change notice only when the value differs.
        /// </summary>
        public bool IsCanEdit {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _IsCanEdit;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (_IsCanEdit == value)
                return;

            _IsCanEdit = value;
            NotifyOfPropertyChange(()=> IsCanEdit);
        } }
        private bool _IsCanEdit;
        #endregion IsCanEdit

        #region TemplateInfoList
        /// <summary>
        /// Row order here is the persisted display order, since the move commands save the whole
        /// list after a swap. ReLoadTemplateList assigns a new collection through this setter so
        /// bindings see the new instance, while Edit refills the existing one with ResetList.
        /// </summary>
        public ThreadSafeObservableCollection<TemplateInfo> TemplateInfoList {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _TemplateInfoList;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (Object.Equals(_TemplateInfoList, value))
                return;

            _TemplateInfoList = value;
            NotifyOfPropertyChange(()=> TemplateInfoList);
        } }
        private ThreadSafeObservableCollection<TemplateInfo> _TemplateInfoList;
        #endregion TemplateInfoList

        #region SelectTemplateInfo
        /// <summary>
        /// The row Export acts on; null means no row is selected.
        /// </summary>
        public TemplateInfo SelectTemplateInfo {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return _SelectTemplateInfo;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (Object.Equals(_SelectTemplateInfo, value))
                return;

            _SelectTemplateInfo = value;
            NotifyOfPropertyChange(()=> SelectTemplateInfo);
        } }
        private TemplateInfo _SelectTemplateInfo;
        #endregion SelectTemplateInfo

        #endregion member

        #region Constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TemplateListViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // Writes the backing field directly, so no change notice is raised while the view
            // model is being built.
            _TemplateInfoList = new ThreadSafeObservableCollection<TemplateInfo>(TemplateManager.GetTemplateList());
            IsCanEdit = true;

            // The shared static lists are refilled each time an instance is constructed, so any
            // view reading them sees the current stored styles.
            StaticObj.TitleStyleList.ResetList(TemplateManager.GetTitleStyleList());
            StaticObj.HeaderFooterList.ResetList(TemplateManager.GetHeaderFooterList());
        }
        #endregion Constructor

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReLoadTemplateList()
        {
            // A new collection replaces the old one; handlers attached to the previous instance
            // stay on that instance.
            TemplateInfoList = new ThreadSafeObservableCollection<TemplateInfo>(TemplateManager.GetTemplateList());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Create()
        {

            // Create asks for a new dialog view model, while Edit reuses one from GetVM; the
            // template list is not reloaded after this dialog closes.
            CreateTemplateViewModel createTemplateViewModel = GetNewVM<CreateTemplateViewModel>();

            WindowManager.ShowDialog((object)createTemplateViewModel);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Delete(string id)
        {
            // Nothing changes unless the user confirms; an Id that is not found after confirmation
            // is silently ignored.
            if (MessageBoxService.YesNoEx(Resx.TemplateManagment.ConfirmDeleteTemplateInfo) == MsgBoxResult.Yes)
            {
                TemplateInfo delTempleateInfo = TemplateInfoList.FirstOrDefault(x => x.Id == id);
                if (delTempleateInfo != null)
                {
                    // The record is removed from the store first, then its zip under
                    // CustTemplateBaseDir (named by Name plus the zip extension), and only then
                    // from the visible list.
                    TemplateManager.DeleteTemplateInfo(delTempleateInfo);
                    System.IO.File.Delete(TemplateManager.CustTemplateBaseDir + delTempleateInfo.Name + Resx.TemplateManagment.ZipFileLegacy);
                    TemplateInfoList.Remove(delTempleateInfo);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Edit(string id)
        {
            TemplateInfo templeateInfo = TemplateInfoList.FirstOrDefault(x => x.Id == id);
            if (templeateInfo != null)
            {
                TemplateBaseInfoViewModel createTemplateViewModel = GetVM<TemplateBaseInfoViewModel>();
                // The shared instance may still carry 新建's hidden button row; on its own it shows it.
                createTemplateViewModel.ButtonRowHeight = 30;
                // Loads the chosen record into the reused dialog before it is shown.
                createTemplateViewModel.SetEditTemplateInfo(templeateInfo);

                // The list is refilled from the store only when the dialog returns true; ResetList
                // keeps the same collection instance bound to the view.
                if (EmptyWindowViewModel.ShowDialog(createTemplateViewModel, 600, 465))
                {
                    TemplateInfoList.ResetList(TemplateManager.GetTemplateList());
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Publish(string id)
        {
            TemplateInfo templeateInfo = TemplateInfoList.FirstOrDefault(x => x.Id == id);
            if (templeateInfo != null)
            {
                // Flips the flag on the object that is already in the list, so saving it is enough
                // and no reload is needed; for example, a published template becomes unpublished.
                templeateInfo.IsPublish = !templeateInfo.IsPublish;
                TemplateManager.AddOrUpdateTemplateInfo(templeateInfo);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Import()
        {
            string filter = Resx.TemplateManagment.NewTemTypeFilterValue;
            string zipFile = MessageBoxService.ShowOpenFileDialog(filter);
            // An empty path from the open dialog means nothing was chosen, and the import does
            // nothing.
            if (!string.IsNullOrEmpty(zipFile))
            {
                TemplateFileInfo templateFileInfo = new TemplateFileInfo(true);

                // The package is extracted into the working BaseDir of a new TemplateFileInfo; if
                // extraction reports false, the import ends with no message.
                if (ZipHelper.UnZipFiles(zipFile, templateFileInfo.BaseDir, false))
                {
                    XElement root = XElement.Load(templateFileInfo.BaseDir + Resx.TemplateManagment.TemplateInfoXml);
                    string templateName = XmlHelper.GetXmlAttributeValue(root, Resx.TemplateManagment.TemplateName);
                    // The template name is later joined into file paths under CustTemplateBaseDir;
                    // a name with invalid file-name characters ends the import here.
                    if (!IsPlainFileName(templateName))
                    {
                        return;
                    }

                    // Existing templates are matched by Name, not Id, because Name also names the
                    // zip file on disk.
                    TemplateInfo existTemplateInfo = TemplateInfoList.FirstOrDefault(x => x.Name == templateName);
                    if (existTemplateInfo != null)
                    {
                        // Cancel aborts, Yes overwrites the existing template, and No saves the
                        // package as a renamed copy.
                        MsgBoxResult msgResult = MessageBoxService.YesNoCancel("检测到已经存在名称为:" + templateName + "的模板,是否覆盖(进行另存为才可以编辑模板)?");
                        if (msgResult == MsgBoxResult.Cancel)
                        {
                            return;
                        }
                        else if (msgResult == MsgBoxResult.Yes)
                        {
                            // Overwriting keeps the record's Id and Name, refreshes the other
                            // fields from the XML and clears IsPublish, so the replaced template
                            // has to be published again.
                            existTemplateInfo.ShowName = XmlHelper.GetXmlAttributeValue(root, Resx.TemplateManagment.TemplateShowName);
                            existTemplateInfo.TenderWay = XmlHelper.GetXmlAttributeValue(root, Resx.TemplateManagment.TenderWay);
                            existTemplateInfo.ProjectType = XmlHelper.GetXmlAttributeValue(root, Resx.TemplateManagment.ProjectType);
                            existTemplateInfo.Version = XmlHelper.GetXmlAttributeValue(root, Resx.TemplateManagment.Version);
                            existTemplateInfo.Remark = XmlHelper.GetXmlAttributeValue(root, Resx.TemplateManagment.Remark);
                            // HasChapter is true when the XPath finds at least one element in the
                            // info XML.
                            existTemplateInfo.HasChapter = root.XPathSelectElement(Resx.TemplateManagment.HasChapterXPath) != null;
                            existTemplateInfo.IsPublish = false;
                            TemplateManager.AddOrUpdateTemplateInfo(existTemplateInfo);
                            System.IO.File.Copy(zipFile, TemplateManager.CustTemplateBaseDir + templateName + Resx.TemplateManagment.ZipFileLegacy, true);
                        }
                        else
                        {
                            TemplateInfo newTemplateInfo = new TemplateInfo();
                            // The copy gets a new Guid Id and takes its name from the file name,
                            // without extension, of the path that FileHelper.GetNewFileName
                            // returns for the existing zip path.
                            newTemplateInfo.Id = (Guid.NewGuid()).ToString();
                            string oldTemplateName = templateName;
                            string newTemplateFile = FileHelper.GetNewFileName(TemplateManager.CustTemplateBaseDir + templateName + Resx.TemplateManagment.ZipFileLegacy);
                            templateName = System.IO.Path.GetFileNameWithoutExtension(newTemplateFile);
                            newTemplateInfo.Name = templateName;

                            newTemplateInfo.ShowName = XmlHelper.GetXmlAttributeValue(root, Resx.TemplateManagment.TemplateShowName);
                            newTemplateInfo.TenderWay = XmlHelper.GetXmlAttributeValue(root, Resx.TemplateManagment.TenderWay);
                            newTemplateInfo.ProjectType = XmlHelper.GetXmlAttributeValue(root, Resx.TemplateManagment.ProjectType);
                            newTemplateInfo.Version = XmlHelper.GetXmlAttributeValue(root, Resx.TemplateManagment.Version);
                            newTemplateInfo.Remark = XmlHelper.GetXmlAttributeValue(root, Resx.TemplateManagment.Remark);
                            newTemplateInfo.HasChapter = root.XPathSelectElement(Resx.TemplateManagment.HasChapterXPath) != null;
                            TemplateManager.AddOrUpdateTemplateInfo(newTemplateInfo);
                            // The record is saved and listed before the package files are renamed
                            // and rewritten below.
                            TemplateInfoList.Add(newTemplateInfo);
                            // The extracted Word file still carries the old name, so it is renamed
                            // to match the new template name.
                            string newWordFile = templateFileInfo.BaseDir + oldTemplateName + Resx.TemplateManagment.WordFileLegacy;
                            string newWordCopyFile = FileHelper.ChangeFileName(newWordFile, templateName);
                            System.IO.File.Move(newWordFile, newWordCopyFile);
                            string newTTFile = templateFileInfo.BaseDir + Resx.TemplateManagment.TemplateInfoXml;
                            string ttContent = System.IO.File.ReadAllText(newTTFile);
                            // A plain string Replace changes every occurrence of the old name,
                            // even inside longer text; if the old name is "Plan", "PlanB" would
                            // also change. The same is done for Info.xml and the two ini files.
                            ttContent = ttContent.Replace(oldTemplateName, templateName);
                            System.IO.File.WriteAllText(newTTFile, ttContent);
                            // Info.xml is read without an existence check, unlike the Append Word
                            // file and the two ini files, which are only touched when present.
                            string defaultContentFile = templateFileInfo.BaseDir + "Info.xml";
                            ttContent = System.IO.File.ReadAllText(defaultContentFile);
                            ttContent = ttContent.Replace(oldTemplateName, templateName);
                            System.IO.File.WriteAllText(defaultContentFile, ttContent);
                            string appendFile = templateFileInfo.BaseDir + "Append\\" + oldTemplateName + Resx.TemplateManagment.WordFileLegacy;
                            if (System.IO.File.Exists(appendFile))
                            {
                                string appendCopyFile = FileHelper.ChangeFileName(appendFile, templateName);
                                System.IO.File.Move(appendFile, appendCopyFile);
                            }
                            string complementFile = templateFileInfo.BaseDir + "Complement.ini";
                            if (System.IO.File.Exists(complementFile))
                            {
                                ttContent = System.IO.File.ReadAllText(complementFile);
                                ttContent = ttContent.Replace(oldTemplateName, templateName);
                                System.IO.File.WriteAllText(complementFile, ttContent);
                            }
                            string procedureIniFile = templateFileInfo.BaseDir + "Procedure.ini";
                            if (System.IO.File.Exists(procedureIniFile))
                            {
                                ttContent = System.IO.File.ReadAllText(procedureIniFile);
                                ttContent = ttContent.Replace(oldTemplateName, templateName);
                                System.IO.File.WriteAllText(procedureIniFile, ttContent);
                            }
                            // The edited working directory is zipped to the new name's path; in
                            // this branch the zip the user chose is not copied.
                            ZipHelper.ZipFiles(templateFileInfo.BaseDir, TemplateManager.CustTemplateBaseDir + templateName + Resx.TemplateManagment.ZipFileLegacy, true, true);
                        }
                    }
                    else
                    {
                        // With no name clash, a new record is created and the chosen zip is copied
                        // unchanged under the template name.
                        existTemplateInfo = new TemplateInfo();
                        existTemplateInfo.Id = (Guid.NewGuid()).ToString();
                        existTemplateInfo.Name = templateName;
                        existTemplateInfo.ShowName = XmlHelper.GetXmlAttributeValue(root, Resx.TemplateManagment.TemplateShowName);
                        existTemplateInfo.TenderWay = XmlHelper.GetXmlAttributeValue(root, Resx.TemplateManagment.TenderWay);
                        existTemplateInfo.ProjectType = XmlHelper.GetXmlAttributeValue(root, Resx.TemplateManagment.ProjectType);
                        existTemplateInfo.Version = XmlHelper.GetXmlAttributeValue(root, Resx.TemplateManagment.Version);
                        existTemplateInfo.Remark = XmlHelper.GetXmlAttributeValue(root, Resx.TemplateManagment.Remark);
                        existTemplateInfo.HasChapter = root.XPathSelectElement(Resx.TemplateManagment.HasChapterXPath) != null;
                        TemplateManager.AddOrUpdateTemplateInfo(existTemplateInfo);
                        TemplateInfoList.Add(existTemplateInfo);
                        System.IO.File.Copy(zipFile, TemplateManager.CustTemplateBaseDir + templateName + Resx.TemplateManagment.ZipFileLegacy, true);
                    }
                    // In every branch that gets here, the option lists are checked against the
                    // TenderWay and ProjectType of existTemplateInfo, which in the save-as branch
                    // is still the previously stored record.
                    List<SelectInfo> baseSelectInfos = TemplateManager.GetBaseSelectInfos();
                    SelectInfo tenderWayInfo = baseSelectInfos.FirstOrDefault(x => x.Type == Resx.TemplateManagment.TenderWayType);

                    // A missing value is appended with Idx set to the largest existing Idx plus
                    // one; for Idx values 0, 1 and 2 the new Idx is 3, and for an empty list
                    // FirstOrDefault gives 0.
                    if (!tenderWayInfo.OptionList.Any(x => x.Value == existTemplateInfo.TenderWay))
                    {
                        tenderWayInfo.OptionList.Add(new OptionInfo()
                        {
                            Value = existTemplateInfo.TenderWay,
                            Idx = (tenderWayInfo.OptionList.Select(x => x.Idx + 1).OrderByDescending(x => x).FirstOrDefault())
                        });
                    }

                    // Same rule as above, applied to the project-type option list.
                    SelectInfo selectItemInfo = baseSelectInfos.FirstOrDefault(x => x.Type == Resx.TemplateManagment.TenderTypeType);
                    if (!selectItemInfo.OptionList.Any(x => x.Value == existTemplateInfo.ProjectType))
                    {
                        selectItemInfo.OptionList.Add(new OptionInfo()
                        {
                            Value = existTemplateInfo.ProjectType,
                            Idx = (selectItemInfo.OptionList.Select(x => x.Idx + 1).OrderByDescending(x => x).FirstOrDefault())
                        });
                    }
                    // The option lists are saved whether or not a value was added.
                    TemplateManager.SaveBaseSelectInfos(baseSelectInfos);
                    // The collection is replaced from the store, so the entries added above give
                    // way to the persisted list and its order.
                    ReLoadTemplateList();
                    MessageBoxService.Info(Resx.TemplateManagment.ImportSuccess);
                }
            }
        }

        private static bool IsPlainFileName(string name)
        {
            // Returns true for null or empty names, or for names with none of the characters that
            // Path.GetInvalidFileNameChars lists.
            return string.IsNullOrEmpty(name)
                || name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Export()
        {
            // Export needs a selected row; without one only a warning is shown.
            if (SelectTemplateInfo == null)
            {
                MessageBoxService.Warning(Resx.TemplateManagment.PleaseSelect);
                return;
            }

            string fileName = SelectTemplateInfo.Name + Resx.TemplateManagment.ZipFileLegacy;
            // fileName is passed by ref: it starts as Name plus the zip extension and holds the
            // chosen path after the dialog; an empty result skips the export.
            MessageBoxService.ShowSaveFileDialog(Resx.TemplateManagment.NewTemTypeFilter, ref fileName);

            if (!string.IsNullOrEmpty(fileName))
            {
                string templateZipFile = TemplateManager.CustTemplateBaseDir + SelectTemplateInfo.Name + Resx.TemplateManagment.ZipFileLegacy;
                // If the stored zip for the selected template is missing, the same "please select"
                // warning is shown and nothing is copied.
                if (!System.IO.File.Exists(templateZipFile))
                {
                    MessageBoxService.Warning(Resx.TemplateManagment.PleaseSelect);
                    return;
                }

                // An existing file at the chosen path is overwritten.
                System.IO.File.Copy(templateZipFile, fileName, true);
                MessageBoxService.Info(Resx.TemplateManagment.ExportSuccess);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Setting()
        {
            var vm = GetVM<TemplateSettingViewModel>();
            // The settings dialog gets the live collection, not a copy of it.
            vm.Init(TemplateInfoList);
            WindowManager.ShowDialog((object)vm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Visibility IsVisibility(List<object> paras)
        {
            if (paras == null || paras.Count < 2)
            {
                return Visibility.Collapsed;
            }

            string id = paras[0].ToSafeString();
            if (string.IsNullOrEmpty(id))
            {
                return Visibility.Collapsed;
            }
            string type = paras[1].ToSafeString();
            if (string.IsNullOrEmpty(type))
            {
                return Visibility.Collapsed;
            }

            var item = TemplateInfoList.FirstOrDefault(x => x.Id == id);
            if (item == null)
            {
                return Visibility.Collapsed;
            }

            if (type == Resx.TemplateManagment.Top)
            {
                if (TemplateInfoList.IndexOf(item) > 0)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
            else if (type == Resx.TemplateManagment.Bottom)
            {
                if (TemplateInfoList.IndexOf(item) < (TemplateInfoList.Count - 1))
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
            else if (type == Resx.TemplateManagment.ToTemplateView)
            {
                if (TemplateInfoList.Count > 1)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
            return Visibility.Collapsed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpTemplate(string id)
        {
            // Swaps the item with the one above it, so index 2 moves to 1; the first item stays
            // put, and the whole list is saved so the new order persists.
            var item = TemplateInfoList.FirstOrDefault(x => x.Id == id);
            if (item == null)
            {
                return;
            }
            var index = TemplateInfoList.IndexOf(item);
            if (index > 0)
            {
                var itemTp = TemplateInfoList[index];
                TemplateInfoList[index] = TemplateInfoList[index - 1];
                TemplateInfoList[index - 1] = itemTp;
                TemplateManager.SaveTemplateInfoList(TemplateInfoList);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DownTemplate(string id)
        {
            // Swaps the item with the one below it; when the item is last, index equals Count - 1,
            // so nothing is swapped or saved.
            var item = TemplateInfoList.FirstOrDefault(x => x.Id == id);
            if (item == null)
            {
                return;
            }
            var index = TemplateInfoList.IndexOf(item);
            if (index  < (TemplateInfoList.Count - 1))
            {
                var itemTp = TemplateInfoList[index];
                TemplateInfoList[index] = TemplateInfoList[index + 1];
                TemplateInfoList[index + 1] = itemTp;
                TemplateManager.SaveTemplateInfoList(TemplateInfoList);
            }
        }
    }
}
