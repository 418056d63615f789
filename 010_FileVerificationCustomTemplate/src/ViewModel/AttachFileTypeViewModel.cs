/*
 * Edits a template's list of attachment file types inside a dialog tab. Init builds
 * AttachFileTypeList from a JSON serialization of the template's list, and the view then changes
 * it through AddAttachFileType and DeleteAttachFileType. Confirm checks that every row has a type
 * and a number made only of letters and digits, then writes the rows back into the template; when
 * asked, it also saves them to the template's config file and closes. CloseEvent compares the
 * working list with the template's list and offers to save, cancel or discard. Init must run
 * before Confirm or CloseEvent, because both read the stored template.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using FileVerification.Business.CustomTemplate;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.Properties;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;

namespace FileVerification.CustomTemplate.ViewModel
{
    public class AttachFileTypeViewModel : BaseViewModel, ITabItem
    {
        private Visibility _tabHeaderVisibility;
        private string _tabId;
        private int _buttonRowHeight;
        private ThreadSafeObservableCollection<AttachmentFileInfo> _attachFileTypeList;
        private TemplateFileInfo _templateFileInfo;

        public AttachFileTypeViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // The tab header starts hidden and the button row 30 high, and the list starts empty
            // until Init replaces it.
            TabHeaderVisibility = Visibility.Collapsed;
            ButtonRowHeight = 30;
            AttachFileTypeList = new ThreadSafeObservableCollection<AttachmentFileInfo>();
            DisplayName = "附件类型设置";
        }

        #region  初始化和属性

        public Visibility TabHeaderVisibility
        {
            get { return _tabHeaderVisibility; }
            set
            {
                if (_tabHeaderVisibility == value)
                {
                    return;
                }

                _tabHeaderVisibility = value;
                NotifyOfPropertyChange(() => TabHeaderVisibility);
            }
        }

        public string TabId
        {
            get { return _tabId; }
            set
            {
                // Ordinal comparison, so ids that differ only in case or culture count as
                // different and raise a change notice.
                if (string.Equals(_tabId, value, StringComparison.Ordinal))
                {
                    return;
                }

                _tabId = value;
                NotifyOfPropertyChange(() => TabId);
            }
        }

        public int ButtonRowHeight
        {
            get { return _buttonRowHeight; }
            set
            {
                if (_buttonRowHeight == value)
                {
                    return;
                }

                _buttonRowHeight = value;
                NotifyOfPropertyChange(() => ButtonRowHeight);
            }
        }

        public ThreadSafeObservableCollection<AttachmentFileInfo> AttachFileTypeList
        {
            get { return _attachFileTypeList; }
            set
            {
                if (Equals(_attachFileTypeList, value))
                {
                    return;
                }

                _attachFileTypeList = value;
                NotifyOfPropertyChange(() => AttachFileTypeList);
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="templateFileInfo"></param>
        public void Init(TemplateFileInfo templateFileInfo)
        {
            // The template is kept so that Confirm can write rows back into it and CloseEvent can
            // compare against it.
            _templateFileInfo = templateFileInfo;

            // The working list is built from JSON text, not by assigning the template's list, and
            // CloseEvent's IsEqual check uses that template list to spot edits.
            string jsonTemplateFileInfo = JsonHelper.Serialize(_templateFileInfo.AttachFileTypeList);
            AttachFileTypeList = JsonHelper.Deserialize<ThreadSafeObservableCollection<AttachmentFileInfo>>(jsonTemplateFileInfo);
        }
        #endregion

        #region 附件类型设置
        /// <summary>
        /// 添加附件类型行
        /// </summary>
        public void AddAttachFileType()
        {
            // On an empty list FirstOrDefault yields null, which goes to Helper.ToDecimal;
            // otherwise the first Idx in descending order is the start point.
            decimal idx = Helper.ToDecimal(AttachFileTypeList.Select(x => x.Idx).OrderByDescending(x => x).FirstOrDefault());
            var item = new AttachmentFileInfo();
            // GetDecimalNextNu steps past any Idx already in the list, so the new row never shares
            // an Idx that DeleteAttachFileType would match.
            item.Idx = GetDecimalNextNu(idx).ToString();
            item.IsDelete = true;
            AttachFileTypeList.Add(item);
        }

        /// <summary>
        /// 删除附件类型行
        /// </summary>
        public void DeleteAttachFileType(string idx)
        {
            if (MessageBoxService.YesNoEx(Resources.ReaDeleteRecordConfirm) == MsgBoxResult.Yes)
            {
                // Only the first row with this Idx is removed; if none matches, nothing changes.
                var att = AttachFileTypeList.FirstOrDefault(x => x.Idx == idx);
                if (att != null)
                {
                    AttachFileTypeList.Remove(att);
                }
            }
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        public bool Confirm(bool isNeedSave)
        {
            #region 验证

            //验证是否有为填写附件类型别名行
            if (AttachFileTypeList.Any(x => string.IsNullOrEmpty(x.FileTypeStr)))
            {
                MessageBoxService.Warning("附件类型中存在附件类型未填写项,附件类型为必填项");
                return false;
            }

            //验证是否有未填写附编号行
            if (AttachFileTypeList.Any(x => string.IsNullOrEmpty(x.FileFormat)))
            {
                MessageBoxService.Warning("附件类型中存在附编号未填写项,附编号为必填项");
                return false;
            }

            //验证附编号是否是数字和英文
            if (AttachFileTypeList.Any(x => !Helper.IsNumberOrAbc(x.FileFormat)))
            {
                MessageBoxService.Warning("附件类型中附编号只能为英文和数字");
                return false;
            }
            #endregion

            // All three checks have passed, so only valid rows reach the template; the two earlier
            // messages stop at the first kind of missing field.
            _templateFileInfo.AttachFileTypeList.ResetList(AttachFileTypeList);

            // The template is flagged even when isNeedSave is false, so a caller that confirms
            // without saving still sees pending changes.
            _templateFileInfo.IsNeedSave = true;
            if (isNeedSave)
            {
                // The file path is the template's BaseDir joined to the config file name; the
                // dialog closes with a true result only on this path.
                FileVerification.Business.CustomTemplate.TemplateManager.SaveAttachFileType(_templateFileInfo.BaseDir + CustomTemplateInfo.ConfigFileName, AttachFileTypeList);

                WindowDialogResult = true;
                TryCloseAsync(true);
            }

            return true;
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        public void Cancel()
        {
            WindowDialogResult = false;
            TryCloseAsync(false);
        }

        /// <summary>
        /// 关闭事件
        /// </summary>
        public void CloseEvent(object sender, ExecutedRoutedEventArgs e)
        {
            if (!AttachFileTypeList.IsEqual(_templateFileInfo.AttachFileTypeList))
            {
                var result = MessageBoxService.YesNoCancel(@"该数据已被修改,是否需要保存后再关闭?");

                // Handled set to true stops the window from closing, keeping the edits on screen.
                if (result == MsgBoxResult.Cancel)
                {
                    e.Handled = true;
                    return;
                }

                if (MsgBoxResult.Yes == result)
                {
                    // If Confirm fails validation it returns false without closing, and Handled
                    // keeps the window open so the user can correct rows; choosing No falls
                    // through and closes without saving.
                    Confirm(true);
                    e.Handled = true;
                }
            }
        }
        #endregion

        /// <summary>
        /// Recursive: starting from 5 with Idx 6 already in use, it checks the next step from 6 and
        /// repeats until it finds a value no row uses.
        /// </summary>
        private decimal GetDecimalNextNu(decimal idx)
        {
            decimal nextIdx = Helper.GetDecimalNextNu(idx, 1);

            if (AttachFileTypeList.Any(x => x.Idx == nextIdx.ToString()))
            {
                return GetDecimalNextNu(nextIdx);
            }

            return nextIdx;
        }
    }
}
