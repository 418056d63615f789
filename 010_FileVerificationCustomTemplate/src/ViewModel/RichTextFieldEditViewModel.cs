/*
 * Edits a rich-text field through a temporary copy of a Word document. Init takes the template's
 * field list, the template file info, the field being edited and the shared selection collection.
 * It builds a flat tree of fields and tables in FieldAndTableList, then copies a source or blank
 * document to a new file under WordDocs and exposes that copy as WordFilePath. The view is reached
 * through GetView. Confirm saves through the view and closes with true, Cancel closes with false,
 * and CloseEvent asks about saving when the view reports changed content. Init must run before
 * GetFieldAndTableList can work, because that method reads the field list and TemplateFileInfo
 * that Init assigns.
 */
using Caliburn.Micro;
using FileVerification.CustomTemplate.IView;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using FileVerification.Model;
using FileVerification.Common;
using System.Windows.Input;
using FileVerification.Business.CustomTemplate;
using FileVerification.Business.Interface;

namespace FileVerification.CustomTemplate.ViewModel
{
    /// <summary>
    /// 富文本域信息编辑视图模型
    /// </summary>
    public class RichTextFieldEditViewModel : BaseViewModel
    {
        #region 字段

        #region 字段使用到的属性
        /// <summary>
        /// Word文件路径
        /// </summary>
        String wordFilePath;
        /// <summary>
        /// 包含的word文件中的域名称
        /// </summary>
        List<String> containerWordFieldNames;
        /// <summary>
        /// 包含的项目
        /// </summary>
        private IList<ValidateInfo> containFieldList;
        /// <summary>
        /// 已经选择的属性列表
        /// </summary>
        private ThreadSafeObservableCollection<SelectInfo> selectList;
        /// <summary>
        /// Set by Init. Its BaseDir resolves the default document path, and its TableList supplies
        /// the entries under the table root.
        /// </summary>
        public TemplateFileInfo TemplateFileInfo;

        /// <summary>
        /// 域对应的信息
        /// </summary>
        private ValidateInfo fieldInfo;
        /// <summary>
        /// 视图加载后要执行的方法
        /// </summary>
        private System.Action afterViewLoaded;
        /// <summary>
        /// 显示的所有字段和表格
        /// </summary>
        private ThreadSafeObservableCollection<ValidateInfo> fieldAndTableList;
        #endregion

        #endregion
        #region 构造函数
        /// <summary>
        /// Creates empty collections so that bindings see non-null values before Init runs. Init
        /// later replaces selectList with the caller's collection without raising a change
        /// notification for SelectList.
        /// </summary>
        public RichTextFieldEditViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
            containerWordFieldNames = new List<string>();
            selectList = new ThreadSafeObservableCollection<SelectInfo>();
            fieldAndTableList = new ThreadSafeObservableCollection<ValidateInfo>();
        }
        #endregion

        #region 属性
        #region Word文件路径
        /// <summary>
        /// Word文件路径
        /// </summary>
        public String WordFilePath
        {
            get { return wordFilePath; }
            set
            {
                // Uses an ordinal comparison, so assigning the same path again raises no
                // notification.
                if (string.Equals(wordFilePath, value, StringComparison.Ordinal))
                {
                    return;
                }
                wordFilePath = value;
                NotifyOfPropertyChange(() => WordFilePath);
            }
        }
        /// <summary>
        /// 包含的word文件中的域名称
        /// </summary>
        public List<String> ContainWordFieldNames
        {
            get { return containerWordFieldNames; }
            set
            {
                // For a List, object.Equals compares references. A different list with equal
                // contents still notifies, while changing items inside the current list does not.
                if (object.Equals(containerWordFieldNames, value))
                {
                    return;
                }
                containerWordFieldNames = value;
                NotifyOfPropertyChange(() => ContainWordFieldNames);
            }
        }
        /// <summary>
        /// 关联的视图
        /// </summary>
        public IRichTextFieldEditView RichTextEditView
        {
            // Returns null when no view is attached yet or the attached view does not implement
            // IRichTextFieldEditView.
            get { return (this.GetView() as IRichTextFieldEditView); }
        }
        /// <summary>
        /// 已经选择的属性列表
        /// </summary>
        public ThreadSafeObservableCollection<SelectInfo> SelectList
        {
            get { return selectList; }
        }

        /// <summary>
        /// 视图加载后要执行的方法
        /// </summary>
        public System.Action AfterViewLoaded
        {
            get { return this.afterViewLoaded; }
            set
            {
                if (object.Equals(afterViewLoaded, value))
                {
                    return;
                }
                afterViewLoaded = value;
                NotifyOfPropertyChange(() => AfterViewLoaded);
            }
        }
        #endregion
        #endregion
        #region 方法

        protected override void OnViewReady(object view)
        {
            base.OnViewReady(view);
            // Runs after the base call so that the callback sees a ready view. Init clears the
            // callback, so a caller sets it after Init to act once the view is loaded.
            if (AfterViewLoaded != null)
            {
                AfterViewLoaded();
            }
        }

        /// <summary>
        /// 初始化视图
        /// </summary>
        /// <param name="fieldList">包含的字段列表</param>
        /// <param name="templateFileInfo">模板文件信息</param>
        /// <param name="fieldInfo">域对应的信息</param>
        /// <param name="selectList">已经选择的属性列表</param>
        /// <param name="wordPath">展示的word文件</param>
        public void Init(IList<ValidateInfo> fieldList, TemplateFileInfo templateFileInfo, ValidateInfo fieldInfo, ThreadSafeObservableCollection<SelectInfo> selectList, String wordPath = "")
        {
            // Clears any callback from an earlier use of this view model, so a stale action does
            // not run when the view becomes ready.
            this.AfterViewLoaded = null;
            this.containFieldList = fieldList;
            this.selectList = selectList;
            this.TemplateFileInfo = templateFileInfo;
            this.fieldInfo = fieldInfo;
            // Called only after containFieldList and TemplateFileInfo are assigned, because the
            // tree is built from both.
            GetFieldAndTableList();
            if (string.IsNullOrEmpty(wordPath))
            {
                // Plain string concatenation, so BaseDir must end with a separator. For example,
                // BaseDir "C:\T\" and DefaultValue "a.docx" give "C:\T\a.docx".
                wordPath = TemplateFileInfo.BaseDir + fieldInfo.DefaultValue;
            }
            String docsPath = TemplateManager.BasePath + "WordDocs\\";
            if (!Directory.Exists(docsPath))
            {
                Directory.CreateDirectory(docsPath);
            }

            // A new GUID name on every call means the editor gets a fresh copy rather than the
            // source file. Each Init leaves one more .docx under WordDocs, and File.Copy without
            // overwrite cannot collide in practice.
            String newDocPath = docsPath + Guid.NewGuid().ToString() + ".docx";
            // An empty or missing source falls back to Blank.docx in CustTemplateBaseDir. If that
            // file is absent, File.Copy throws.
            if (!string.IsNullOrEmpty(wordPath) && File.Exists(wordPath))
            {
                File.Copy(wordPath, newDocPath);
            }
            else
            {
                File.Copy(TemplateManager.CustTemplateBaseDir + "Blank.docx", newDocPath);
            }

            // Assigned only after the copy exists, so a binding reacting to the notification finds
            // the file on disk.
            WordFilePath = newDocPath;
        }

        /// <summary>
        /// 所有字段和表格
        /// </summary>
        public ThreadSafeObservableCollection<ValidateInfo> FieldAndTableList
        {
            get { return fieldAndTableList; }
            set
            {
                if (object.Equals(fieldAndTableList, value))
                {
                    return;
                }
                fieldAndTableList = value;
                NotifyOfPropertyChange(() => FieldAndTableList);
            }
        }

        /// <summary>
        /// 获取所有字段
        /// </summary>
        public void GetFieldAndTableList()
        {
            // Builds a flat list whose LinkID points at the parent's Id. The root "全部字段" holds
            // group nodes ("ProjectTable"), which hold items ("ValidateItem"), and ungrouped items
            // hang directly on the root. For example, A and B in group G and C ungrouped give the
            // order 全部字段, G, A, B, C, followed by 表格 and its tables.
            List<ValidateInfo> resultList = new List<ValidateInfo>();
            ValidateInfo fieldInfo = new ValidateInfo
            {
                Name = "全部字段",
                Id = Guid.NewGuid().ToString(),
                TemplateType = "BookMarkName"
            };

            resultList.Add(fieldInfo);

            // Distinct keeps first-appearance order. Null and "" are distinct keys, so each forms
            // its own pass through the else branch and its items are listed once, attached to the
            // root.
            foreach (String groupName in containFieldList.Select(x => x.GroupName).Distinct())
            {
                if (!string.IsNullOrEmpty(groupName))
                {
                    ValidateInfo groupFieldInfo = new ValidateInfo
                    {
                        Name = groupName,
                        Id = Guid.NewGuid().ToString(),
                        TemplateType = "ProjectTable",
                        LinkID = fieldInfo.Id
                    };
                    resultList.Add(groupFieldInfo);

                    // Items keep the source Id but copy only the listed properties. The root and
                    // group nodes get new GUIDs on every call, so their Ids change with each
                    // rebuild.
                    foreach (ValidateInfo templateItem in containFieldList.Where(x => x.GroupName == groupName))
                    {
                        ValidateInfo validateItemInfo = new ValidateInfo
                        {
                            Name = templateItem.Name,
                            Id = templateItem.Id,
                            LinkID = groupFieldInfo.Id,
                            TemplateType = "ValidateItem",
                            Type = templateItem.Type,
                            CheckBoxType = templateItem.CheckBoxType,
                            CheckBoxValueMember = templateItem.CheckBoxValueMember,
                            IsCheckBox = templateItem.IsCheckBox,
                            WordFieldName = templateItem.WordFieldName
                        };
                        resultList.Add(validateItemInfo);
                    }
                }
                else
                {
                    // The == filter matches only the exact empty value of this pass, so null-group
                    // and ""-group items are not duplicated.
                    foreach (ValidateInfo templateItem in containFieldList.Where(x => x.GroupName == groupName))
                    {
                        ValidateInfo validateItemInfo = new ValidateInfo
                        {
                            Name = templateItem.Name,
                            Id = templateItem.Id,
                            LinkID = fieldInfo.Id,
                            TemplateType = "ValidateItem",
                            Type = templateItem.Type,
                            CheckBoxType = templateItem.CheckBoxType,
                            CheckBoxValueMember = templateItem.CheckBoxValueMember,
                            IsCheckBox = templateItem.IsCheckBox,
                            WordFieldName = templateItem.WordFieldName
                        };
                        resultList.Add(validateItemInfo);
                    }
                }
            }

            ValidateInfo tableInfo = new ValidateInfo
            {
                Name = "表格",
                Id = Guid.NewGuid().ToString(),
                TemplateType = "BookMarkName"
            };

            resultList.Add(tableInfo);

            // Table entries carry only Name, Id and Code, typed "ProjectTableCode" and linked to
            // the 表格 root.
            foreach (var tableItem in TemplateFileInfo.TableList)
            {
                ValidateInfo info = new ValidateInfo
                {
                    Name = tableItem.Name,
                    Id = tableItem.Id,
                    LinkID = tableInfo.Id,
                    TemplateType = "ProjectTableCode",
                    Code = tableItem.Code
                };
                resultList.Add(info);
            }

            // Updates the existing collection through ResetList instead of assigning the property,
            // so the FieldAndTableList setter and its notification are bypassed.
            FieldAndTableList.ResetList(resultList);
        }
        /// <summary>
        /// 关闭事件
        /// </summary>
        public void CloseEvent(object sender, ExecutedRoutedEventArgs e)
        {
            // Unchanged content lets the close proceed silently. Cancel sets Handled to stop the
            // close, Yes saves and closes through Confirm, and No closes without saving.
            if (RichTextEditView.IsWordContentChanged())
            {
                MsgBoxResult msgBoxResult = MessageBoxService.YesNoCancel("控件内容有修改，是否保存");
                if (msgBoxResult == MsgBoxResult.Cancel)
                {
                    e.Handled = true;
                    return;
                }
                else if (MsgBoxResult.Yes == msgBoxResult)
                {
                    Confirm();
                }
            }
        }
        /// <summary>
        /// 确定
        /// </summary>
        public void Confirm()
        {
            // The dialog result is true only when a view exists to save the document. With no
            // view, the dialog closes with false.
            if (RichTextEditView != null)
            {
                RichTextEditView.SaveDocument();
                this.TryCloseAsync(true);
            }
            else
            {
                this.TryCloseAsync(false);
            }
        }
        /// <summary>
        /// 取消
        /// </summary>
        public void Cancel()
        {
            // Closes with false without asking the view to save.
            this.TryCloseAsync(false);
        }
        #endregion
    }
}
