/*
 * Drives a dialog that copies chosen field schemes from another project's edit info into the
 * current field list. Init loads the source schemes, validate entries, select lists and working
 * directories. The dialog then filters the visible schemes by name and toggles their selection,
 * keeping a header check box in step with the rows. On confirm, SaveProjectReuseFieldInfo rejects
 * name clashes and half-selected links, copies select lists under free type names and the chosen
 * validate entries under new Ids, relinks the copies, copies linked documents out of the temp
 * directory, then empties it. Init must run first, since saving reads the field list it stores.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FileVerification.CustomTemplate.ViewModel
{
    public class ReuseFieldViewModel : BaseViewModel
    {
        #region Private Fields

        /// <summary>
        /// Target view model: saving appends copied select lists and fields to its lists, and its
        /// existing field names are checked for clashes.
        /// </summary>
        private FieldListViewModel fieldList = null;
        private string currentProjectDir;
        private string resuseTempDir;

        private ProjectEditInfo projectEditInfo;
        private ThreadSafeObservableCollection<ProjectNumberInfo> projectNumberInfo;
        private bool isAllProjectInfoSelected;

        /// <summary>
        /// Set while SetAllSelectCheck recomputes the header check box, so the
        /// IsAllProjectInfoSelected setter does not push that value back onto every row.
        /// </summary>
        private bool isSelecting = false;
        private string searchName;

        #endregion Private Fields

        #region Public Constructors

        public ReuseFieldViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            ProjectNumberInfo = new ThreadSafeObservableCollection<ProjectNumberInfo>();
            // The field starts false, so this runs the setter; ProjectEditInfo is still null here,
            // so SetProjectInfoSelect changes no rows.
            IsAllProjectInfoSelected = true;

            DisplayName = "复用字段";
        }

        #endregion Public Constructors

        #region Public Methods



        public void Init(FieldListViewModel fieldListVm, ThreadSafeObservableCollection<ProjectNumberInfo> projectInfos, ThreadSafeObservableCollection<ValidateInfo> validates, ThreadSafeObservableCollection<SelectInfo> selects, XDocument configDoc, string currentProjectDir, string tempDir)
        {
            fieldList = fieldListVm;

            // The source edit info comes from CurrentProjectInfo and its lists are then
            // overwritten with the passed collections; AllProjectNumberList is the full scheme
            // list that SearchByName filters from.
            ProjectEditInfo = CurrentProjectInfo.GetEditInfo();
            ProjectEditInfo.AllProjectNumberList.ResetList(projectInfos);
            ProjectEditInfo.ValidateList.ResetList(validates);
            ProjectEditInfo.SelectList.ResetList(selects);

            CurrentProjectDir = currentProjectDir;
            ReuseTempDir = tempDir;

            // ProjectNumberInfo is the visible list; it starts with every scheme.
            ProjectNumberInfo.ResetList(projectInfos);
            SearchName = "";
        }

        /// <summary>
        ///     项目方案应用目录
        /// </summary>
        public string CurrentProjectDir
        {
            get => currentProjectDir;
            set
            {
                if (string.Equals(currentProjectDir, value, StringComparison.Ordinal))
                {
                    return;
                }
                currentProjectDir = value;
                NotifyOfPropertyChange(() => CurrentProjectDir);
            }
        }

        /// <summary>
        ///     项目方案复用文件存放临时目录
        /// </summary>
        public string ReuseTempDir
        {
            get => resuseTempDir;
            set
            {
                if (string.Equals(resuseTempDir, value, StringComparison.Ordinal))
                {
                    return;
                }
                resuseTempDir = value;
                NotifyOfPropertyChange(() => ReuseTempDir);
            }
        }

        /// <summary>
        ///     编辑项目 包含所有文号的方案信息
        /// </summary>
        public ProjectEditInfo ProjectEditInfo
        {
            get { return projectEditInfo; }
            set
            {
                if (Equals(projectEditInfo, value))
                {
                    return;
                }

                projectEditInfo = value;
                NotifyOfPropertyChange(() => ProjectEditInfo);
            }
        }


        /// <summary>
        ///     项目中当前文号对应的方案所有信息
        /// </summary>
        public ThreadSafeObservableCollection<ProjectNumberInfo> ProjectNumberInfo
        {
            get { return projectNumberInfo; }
            set
            {
                if (Equals(projectNumberInfo, value))
                {
                    return;
                }
                projectNumberInfo = value;
                NotifyOfPropertyChange(() => ProjectNumberInfo);
            }
        }

        public bool IsAllProjectInfoSelected
        {
            get => isAllProjectInfoSelected;
            set
            {
                if (isAllProjectInfoSelected == value)
                {
                    return;
                }

                isAllProjectInfoSelected = value;
                NotifyOfPropertyChange(() => IsAllProjectInfoSelected);

                // A click on the header check box arrives here with isSelecting false and sets
                // every visible row; when SetAllSelectCheck drives the change, the rows are left
                // as they are.
                if (!isSelecting)
                {
                    SetProjectInfoSelect(value);
                }

                NotifyOfPropertyChange(() => IsAllProjectInfoSelected);
            }
        }

        /// <summary>
        /// Only rows currently in ProjectNumberInfo change, and nothing happens until Init has set
        /// ProjectEditInfo.
        /// </summary>
        public void SetProjectInfoSelect(bool isAllSelect)
        {
            if (ProjectEditInfo != null && ProjectNumberInfo != null)
            {
                foreach (var item in ProjectNumberInfo)
                {
                    item.IsSelected = isAllSelect;
                }
            }
        }

        /// <summary>
        /// Call after a single row's check box changes. The header becomes false if any visible row
        /// is unchecked, otherwise true, which includes an empty list.
        /// </summary>
        public void SetAllSelectCheck()
        {
            if (ProjectEditInfo != null && ProjectNumberInfo != null)
            {
                isSelecting = true;
                if (ProjectNumberInfo.Any(x => x.IsSelected == false))
                {
                    IsAllProjectInfoSelected = false;
                }
                else
                {
                    IsAllProjectInfoSelected = true;
                }
                isSelecting = false;
            }
        }

        /// <summary>
        ///     查询按钮的内容
        /// </summary>
        public string SearchName
        {
            get => searchName;
            set
            {
                if (string.Equals(searchName, value, StringComparison.Ordinal))
                {
                    return;
                }
                searchName = value;
                NotifyOfPropertyChange(() => SearchName);
                NotifyOfPropertyChange(() => SearchName);
            }
        }

        /// <summary>
        ///     查询方案
        /// </summary>
        /// <param name="keyWord">搜索关键字</param>
        public void SearchByName(string keyWord)
        {
            if (!string.IsNullOrEmpty(keyWord))
            {
                // Matching is an ordinal, case-sensitive substring test on Name: "ab" finds "xabc"
                // but not "XABC". A null or empty keyword restores the full list.
                ProjectNumberInfo.ResetList(ProjectEditInfo.AllProjectNumberList.Where(x => x.Name.Contains(keyWord)));
            }
            else
            {
                ProjectNumberInfo.ResetList(ProjectEditInfo.AllProjectNumberList);
            }

        }


        /// <summary>
        ///     保存字段设置信息并检查保存内容的正确性
        /// </summary>
        public void SaveProjectReuseFieldInfo()
        {
            if (!MessageBoxService.YesNo("确定复用字段？"))
            {
                return;
            }

            try
            {
                // Only selected rows in the visible list count, so a scheme hidden by the current
                // search is never copied.
                var selCount = ProjectNumberInfo.Where(x => x.IsSelected).Count();
                if (selCount == 0)
                {
                    MessageBoxService.Info("请先选择需要复用的文号方案！");
                    return;
                }

                List<string> oldDataList = new List<string>();
                foreach (var item in ProjectNumberInfo.Where(x => x.IsSelected))
                {
                    // Any selected scheme whose name already exists in the target field list stops
                    // the whole save, and all such names are listed joined by ';'.
                    if (fieldList.FieldList.Any(x => x.Name == item.Name))
                    {
                        oldDataList.Add(item.Name);
                    }
                }
                if (oldDataList.Count() > 0)
                {
                    string s = string.Join(";", oldDataList);
                    MessageBoxService.Info("选中的当前字段包含以下方案：" + s);
                    return;
                }

                // A scheme with a ValueLinkId is linked to another scheme's Id. Linked pairs must
                // be copied together, because the relinking further down only rewrites links whose
                // target was copied in this save.
                var viSel = ProjectNumberInfo.Where(x => !string.IsNullOrEmpty(x.ValueLinkId));//方案绑定
                if (viSel.Count() != 0)
                {
                    // A link target missing from the visible list counts as unselected, so a
                    // selected scheme whose target is filtered out also fails this check.
                    if (viSel.Any(x => x.IsSelected != (ProjectNumberInfo.FirstOrDefault(y => y.Id == x.ValueLinkId)?.IsSelected ?? false)))//方案与绑定的方案选中状态不一致
                    {
                        string errorMessage = "方案:";
                        foreach (var item in viSel)
                        {
                            // Finds the linked scheme whose selection differs from this one's;
                            // pairs that agree add nothing to the message.
                            var errVi = ProjectNumberInfo.FirstOrDefault(x => x.Id == item.ValueLinkId && !x.IsSelected == item.IsSelected);
                            if (errVi != null)
                            {
                                errorMessage = errorMessage + item.Name + "选中，但" + errVi.Name + "未选\r";
                            }
                        }
                        MessageBoxService.Info(errorMessage);
                        return;
                    }
                }

                var typeDict = new Dictionary<string, string>();
                var oldSelectDict = new Dictionary<string, string>();
                // Every source select list is copied, not only those used by the chosen schemes.
                // oldSelectDict records old Type to new Type so copied fields can follow the
                // rename; a repeated Type in the source makes Add throw, which lands in the catch
                // below.
                foreach (var item in ProjectEditInfo.SelectList)
                {
                    var oldkey = item.Type;
                    var resultKey = GetNewId(item.Type);
                    oldSelectDict.Add(oldkey, resultKey);
                    // The source item's Type is rewritten in place as well as in the copy.
                    item.Type = resultKey;
                    SelectInfo select = new SelectInfo();
                    // The new Id is one more than the largest converted existing Id; with no
                    // select lists in the target, FirstOrDefault yields 0 and the Id is "0".
                    select.Id = (fieldList.SelectList.Select(x => x.Id.ToLong() + 1).OrderByDescending(x => x).FirstOrDefault()).ToString();
                    select.Name = item.Name;
                    select.LinkId = "";
                    select.Type = item.Type;
                    select.OptionList = item.OptionList;
                    fieldList.SelectList.Add(select);
                }
                //以前绑定的方案实际用新的id绑定
                foreach (var item in ProjectNumberInfo.Where(x => x.IsSelected))
                {
                    // Field settings are matched to a scheme by name; a scheme with no validate
                    // entry of that name is skipped without a message.
                    var validateInfo = ProjectEditInfo.ValidateList.FirstOrDefault(x => x.Name == item.Name);
                    if (validateInfo != null)
                    {
                        ValidateInfo model = new ValidateInfo();
                        // The seed is the longest, then greatest, existing Id, so with digit
                        // strings "100" wins over "99" where a plain string sort would pick "99";
                        // an empty target seeds from the current time.
                        model.Id = (fieldList.FieldList.Count == 0 ? DateTime.Now.ToString("yyyyMMddHHmmss") : fieldList.FieldList.Select(x => x.Id).OrderByDescending(x => x.Length).ThenByDescending(x => x).FirstOrDefault()).GetNextId();
                        model.Name = validateInfo.Name;
                        // typeDict maps each source field Id to its copy's Id; only the first copy
                        // per source Id is recorded.
                        if (!typeDict.ContainsKey(validateInfo.Id))
                        {
                            typeDict.Add(validateInfo.Id, model.Id);
                        }
                        model.GroupName = validateInfo.GroupName;
                        model.IsRequired = validateInfo.IsRequired;
                        model.IsDeletedWithEmpty = validateInfo.IsDeletedWithEmpty;
                        model.IsDeletedField = validateInfo.IsDeletedField;
                        model.WordFieldName = validateInfo.WordFieldName;
                        model.IsEnabled = validateInfo.IsEnabled;
                        model.MaxLength = validateInfo.MaxLength;
                        // A field typed by a renamed select list takes the new name; any other
                        // type is copied unchanged.
                        if (oldSelectDict.ContainsKey(validateInfo.Type))
                        {
                            model.Type = oldSelectDict[validateInfo.Type];
                        }
                        else
                        {
                            model.Type = validateInfo.Type;
                        }
                        model.InputValid = validateInfo.InputValid;
                        model.DefaultValue = validateInfo.DefaultValue;
                        model.TenderDyXmlNodePath = validateInfo.TenderDyXmlNodePath;
                        model.TenderXmlNodePath = validateInfo.TenderXmlNodePath;
                        model.IsSaveHistory = validateInfo.IsSaveHistory;
                        model.SyncFieldName = validateInfo.SyncFieldName;
                        model.IsCanEditAfterSync = validateInfo.IsCanEditAfterSync;
                        model.IsSplitWithNewLine = validateInfo.IsSplitWithNewLine;
                        model.IsCheckBox = validateInfo.IsCheckBox;
                        model.CheckBoxType = validateInfo.CheckBoxType;
                        model.CheckBoxValueMember = validateInfo.CheckBoxValueMember;
                        model.IsDeletedField = validateInfo.IsDeletedField;
                        model.ValueLinkId = validateInfo.ValueLinkId;
                        model.ComboxLinkValue = validateInfo.ComboxLinkValue;
                        model.RichTextFieldLinkValue = validateInfo.RichTextFieldLinkValue;
                        if (model.RichTextFieldLinkValue != null)
                        {
                            // RichTextFieldLinkValue must be a JSON array of objects, otherwise
                            // Parse or the cast throws into the catch. Each DocumentUrl matching a
                            // file name in ReuseTempDir, ignoring case, is copied into the project
                            // directory.
                            JArray jArray = JArray.Parse(model.RichTextFieldLinkValue);
                            foreach (var j in jArray)
                            {
                                JObject jObject = (JObject)j;
                                string documentUrl = (string)jObject["DocumentUrl"];
                                if (Directory.GetFiles(ReuseTempDir).Select(Path.GetFileName).Any(fileName => fileName.Equals(documentUrl, StringComparison.OrdinalIgnoreCase)))
                                {
                                    // The target path is CurrentProjectDir and documentUrl joined
                                    // with no separator, so it relies on CurrentProjectDir ending
                                    // in one.
                                    FileHelper.FileCopy(ReuseTempDir + "\\" + documentUrl, CurrentProjectDir + documentUrl);//项目数据文件夹拷贝文档
                                }
                            }
                        }
                        fieldList.FieldList.Add(model);
                    }
                }

                //validate绑定的方案，如果拷贝的方案有已经绑定了方案的用新的方案绑定过去
                foreach (var vm in fieldList.FieldList)
                {
                    if (!string.IsNullOrEmpty(vm.ValueLinkId) && typeDict.ContainsKey(vm.ValueLinkId))
                    {
                        vm.ValueLinkId = typeDict[vm.ValueLinkId];
                    }
                }

                // Temp files are removed only after every step above succeeds; the error path
                // leaves them in place.
                FileHelper.DeleteFileByDirectory(new DirectoryInfo(ReuseTempDir));
                MessageBoxService.Info("复用字段成功！\r如有信息绑定了方案或格式不正确，请检查！");

                // Closing with true reports the dialog as accepted to its caller.
                TryCloseAsync(true);
            }
            catch (Exception ex)
            {
                // Any exception from the steps above is shown and logged, and the dialog stays
                // open.
                MessageBoxService.Error("保存失败：" + ex.Message);
                LogHelper.WriteLog("复用方案保存入库失败！" + ex);
            }
        }


        /// <summary>
        ///     取消复用字段
        /// </summary>
        public void Cancel()
        {
            // Closes with a false result; nothing is copied and the temp directory is not touched.
            SearchName = "";
            WindowDialogResult = false;
            TryCloseAsync(false);
        }



        /// <summary>
        /// Returns typeName when no select list of the FieldListViewModel from GetVM uses it.
        /// Otherwise it builds a new candidate and recurses, passing the previous candidate as
        /// oldTypeName, until one is free: "Color" taken gives "Color1", and if that is taken too
        /// the next try is "Color1" with a further number appended, not a replaced suffix.
        /// </summary>
        private string GetNewId(string typeName, string oldTypeName = "")
        {
            if (GetVM<FieldListViewModel>().SelectList.FirstOrDefault(x => x.Type == typeName) == null)
            {
                return typeName;
            }
            else
            {
                string oldName = typeName;
                if (string.IsNullOrEmpty(oldTypeName))
                {
                    typeName = typeName + "1";
                }
                else
                {
                    typeName = typeName + (typeName.ReplaceFirst(oldTypeName, "").ToInt() + 1).ToString();
                }

                return GetNewId(typeName, oldName);
            }
        }

        #endregion Public Methods
    }
}
