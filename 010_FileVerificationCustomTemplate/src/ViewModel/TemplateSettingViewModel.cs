/*
 * Backs a template-settings dialog where users edit two option lists (tender ways and project
 * types), a set of title styles and a set of header/footer entries. Init loads the base select
 * infos and the shared StaticObj lists into the view model's own properties, the Add, Edit and
 * Delete methods change those local collections, and Confirm validates everything before saving it
 * through TemplateManager and pushing it back into StaticObj. Init must run before Confirm,
 * because Confirm reads _baseSelectInfoList and the template list that Init stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business;
using FileVerification.Business.CustomTemplate;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.CustomTemplate.Common;
using FileVerification.CustomTemplate.Views;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPFBase.UserControls;

namespace FileVerification.CustomTemplate.ViewModel
{
    /// <summary> 模版设置界面ViewModel </summary>
    public class TemplateSettingViewModel : BaseViewModel
    {
        #region 变量

        /// <summary>
        /// Templates supplied to Init; Confirm checks that each one's TenderWay and ProjectType
        /// still appear in the edited option lists.
        /// </summary>
        private ThreadSafeObservableCollection<TemplateInfo> _templateInfoList;
        private string _title;
        /// <summary>
        /// Loaded by Init and rebuilt in place by Confirm, then saved whole through
        /// TemplateManager.SaveBaseSelectInfos.
        /// </summary>
        private List<SelectInfo> _baseSelectInfoList;
        private string _tenderWayList;
        private string _projectTypeList;
        private TemplateFileInfo _currentTemplateFile;
        private System.Action _saveAction;
        private bool _isBidTemplate;
        private ThreadSafeObservableCollection<TitleStyleInfo> _titleStyleList;
        private ThreadSafeObservableCollection<HeaderFooterInfo> _headerFooterList;

        #endregion

        #region 构造函数

        /// <inheritdoc />
        public TemplateSettingViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {
            // Both collections are created here so that the ResetList calls in Init have a target
            // to fill.
            TitleStyleList = new ThreadSafeObservableCollection<TitleStyleInfo>();
            HeaderFooterList = new ThreadSafeObservableCollection<HeaderFooterInfo>();
            Title = "模板设置";
        }

        #endregion

        #region 方法

        #region init

        /// <summary> 初始化 </summary>
        /// <param name="templateInfoList"> 模板列表 </param>
        public void Init(ThreadSafeObservableCollection<TemplateInfo> templateInfoList)
        {
            // Each option list is flattened into one string with one value per line, so the view
            // can edit it as plain text and Confirm can split it back. If no entry of a given Type
            // exists, the ?. chain yields null instead of reading OptionList.
            _baseSelectInfoList = TemplateManager.GetBaseSelectInfos();
            TenderWayList = string.Join(Environment.NewLine,
                _baseSelectInfoList.FirstOrDefault(x => x.Type == "TenderWay")?.OptionList.Select(x => x.Value)
                    .ToList());
            ProjectTypeList = string.Join(Environment.NewLine,
                _baseSelectInfoList.FirstOrDefault(x => x.Type == "ProjectType")?.OptionList.Select(x => x.Value)
                    .ToList());
            _templateInfoList = templateInfoList;

            // Fills the local collections from the StaticObj lists; StaticObj is updated from them
            // again only when Confirm passes its checks.
            TitleStyleList.ResetList(StaticObj.TitleStyleList);
            HeaderFooterList.ResetList(StaticObj.HeaderFooterList);
        }

        #endregion

        #region props

        /// <summary> 标题 </summary>
        public string Title
        {
            get => _title;
            set
            {
                // Each setter skips the change notification when the value is unchanged.
                if (string.Equals(_title, value)) return;

                _title = value;
                NotifyOfPropertyChange(nameof(Title));
            }
        }

        /// <summary> 标段方式 </summary>
        public string TenderWayList
        {
            get => _tenderWayList;
            set
            {
                if (string.Equals(_tenderWayList, value)) return;

                _tenderWayList = value;
                NotifyOfPropertyChange(nameof(TenderWayList));
            }
        }

        /// <summary> 工程类型列表 </summary>
        public string ProjectTypeList
        {
            get => _projectTypeList;
            set
            {
                if (string.Equals(_projectTypeList, value)) return;

                _projectTypeList = value;
                NotifyOfPropertyChange(nameof(ProjectTypeList));
            }
        }

        /// <summary> 是否投标模板 </summary>
        public bool IsBidTemplate
        {
            get => _isBidTemplate;
            set
            {
                if (_isBidTemplate == value) return;

                _isBidTemplate = value;
                NotifyOfPropertyChange(nameof(IsBidTemplate));
            }
        }

        /// <summary> 标题格式列表 </summary>
        public ThreadSafeObservableCollection<TitleStyleInfo> TitleStyleList
        {
            get => _titleStyleList;
            set
            {
                if (Equals(_titleStyleList, value)) return;

                _titleStyleList = value;
                NotifyOfPropertyChange(nameof(TitleStyleList));
            }
        }

        /// <summary> 添加标题格式 </summary>
        public void AddTitleStyle()
        {
            var titleStyle = new TitleStyleInfo();
            // A new GUID becomes the key that EditStyle and DeleteTitleStyle look the style up by.
            // The name starts empty, so Confirm rejects it until the user gives it one.
            titleStyle.TitleStyleId = Guid.NewGuid().ToString();
            TitleStyleList.Add(titleStyle);
        }

        /// <summary> 页眉页脚列表 </summary>
        public ThreadSafeObservableCollection<HeaderFooterInfo> HeaderFooterList
        {
            get => _headerFooterList;
            set
            {
                if (Equals(_headerFooterList, value)) return;

                _headerFooterList = value;
                NotifyOfPropertyChange(nameof(HeaderFooterList));
            }
        }

        /// <summary> 添加页眉页脚 </summary>
        public void AddHeaderAndFooter()
        {
            var headerAndFooter = new HeaderFooterInfo();
            // HfId is the key passed to EditHeaderFooter and DeleteHeaderFooter.
            headerAndFooter.HfId = Guid.NewGuid().ToString();
            HeaderFooterList.Add(headerAndFooter);
        }

        #endregion

        #region 方法 

        /// <summary> 编辑格式 </summary>
        public void EditStyle(BaseTextControl baseTextControl, string titleStyleId)
        {
            // There is no null check here, so titleStyleId must match an entry in TitleStyleList.
            var titleStyleInfo = TitleStyleList.FirstOrDefault(x => x.TitleStyleId == titleStyleId);

            // The stored style is loaded into the control's selection so the font dialog opens
            // with it. When FontSize is 0 the size falls back to 210, and when TypeFace is null it
            // falls back to 宋体.
            baseTextControl.TextControl.Selection.FontName = titleStyleInfo.TypeFace ?? "宋体";
            baseTextControl.TextControl.Selection.FontSize = titleStyleInfo.FontSize != 0 ? titleStyleInfo.FontSize : 210;
            baseTextControl.TextControl.Selection.Bold = titleStyleInfo.IsFontBold;
            baseTextControl.TextControl.Selection.Italic = titleStyleInfo.IsFontItalic;
            baseTextControl.TextControl.Selection.Strikeout = titleStyleInfo.IsTextStrikeout;
            if (titleStyleInfo.TextUnderline != null)
            {
                // TextUnderline holds an enum name written by ToString in the OK branch below. It
                // is parsed case-insensitively, and Enum.Parse throws on a name the enum does not
                // define.
                var fontUnderlineStyle = (TXTextControl.FontUnderlineStyle) Enum.Parse(
                    typeof(TXTextControl.FontUnderlineStyle), titleStyleInfo.TextUnderline,
                    true);
                baseTextControl.TextControl.Selection.Underline = fontUnderlineStyle;
            }
            else
            {
                baseTextControl.TextControl.Selection.Underline = TXTextControl.FontUnderlineStyle.None;
            }

            if (titleStyleInfo.FontBackgroundColor != null)
            {
                // Colors are stored as HTML color strings. A null background becomes white
                // (#FFFFFF) and a null text color becomes black (#000000).
                baseTextControl.TextControl.Selection.TextBackColor =
                    System.Drawing.ColorTranslator.FromHtml(titleStyleInfo.FontBackgroundColor);
            }
            else
            {
                baseTextControl.TextControl.Selection.TextBackColor =
                    System.Drawing.ColorTranslator.FromHtml("#FFFFFF");
            }

            if (titleStyleInfo.FontColor != null)
            {
                baseTextControl.TextControl.Selection.ForeColor =
                    System.Drawing.ColorTranslator.FromHtml(titleStyleInfo.FontColor);
            }
            else
            {
                baseTextControl.TextControl.Selection.ForeColor =
                    System.Drawing.ColorTranslator.FromHtml("#000000");
            }

            // The selection is copied back into the style only when the dialog returns OK. On
            // cancel the style object is unchanged, even though the selection was already altered
            // above.
            if (baseTextControl.TextControl.FontDialog() == System.Windows.Forms.DialogResult.OK)
            {
                titleStyleInfo.TypeFace = baseTextControl.TextControl.Selection.FontName;
                titleStyleInfo.FontSize = baseTextControl.TextControl.Selection.FontSize;
                titleStyleInfo.IsFontBold = baseTextControl.TextControl.Selection.Bold;
                titleStyleInfo.IsFontItalic = baseTextControl.TextControl.Selection.Italic;
                titleStyleInfo.TextUnderline = baseTextControl.TextControl.Selection.Underline.ToString();
                titleStyleInfo.IsTextStrikeout = baseTextControl.TextControl.Selection.Strikeout;

                var foreColor = baseTextControl.TextControl.Selection.ForeColor;
                // ColorTranslator.ToHtml produces the form that FromHtml above reads back on the
                // next edit.
                titleStyleInfo.FontColor = System.Drawing.ColorTranslator.ToHtml(foreColor);
                var textBackColor = baseTextControl.TextControl.Selection.TextBackColor;
                titleStyleInfo.FontBackgroundColor = System.Drawing.ColorTranslator.ToHtml(textBackColor);
            }
        }

        /// <summary> 编辑页眉页脚 </summary>
        public void EditHeaderFooter(string headerFooterId)
        {
            // The dialog receives the whole list together with the id, and ShowDialog blocks until
            // it closes.
            var headerFooterEditView = new HeaderFooterEditView(HeaderFooterList, headerFooterId);
            headerFooterEditView.ShowDialog();
        }

        /// <summary> 删除页眉页脚 </summary>
        public void DeleteHeaderFooter(string headerFooterId)
        {
            // Nothing is removed unless the user answers Yes, and an id with no matching entry is
            // ignored.
            if (MessageBoxService.YesNoEx("是否删除?") != MsgBoxResult.Yes) return;
            var headerFooterInfo = HeaderFooterList.FirstOrDefault(x => x.HfId == headerFooterId);
            if(headerFooterInfo !=null)
                HeaderFooterList.Remove(headerFooterInfo);
        }

        /// <summary> 删除格式 </summary>
        public void DeleteTitleStyle(string titleStyleId)
        {
            // Mirrors DeleteHeaderFooter: the user must confirm, and a missing id is ignored.
            if (MessageBoxService.YesNoEx("是否删除?") != MsgBoxResult.Yes) return;
            var titleStyle = TitleStyleList.FirstOrDefault(x => x.TitleStyleId == titleStyleId);
            if (titleStyle != null)
                TitleStyleList.Remove(titleStyle);
        }

        /// <summary> 确认 </summary>
        public void Confirm()
        {
            #region 数据校验

            #region 保存原始数据

            // The tender-way options are cleared and refilled in place on the list loaded by Init.
            // These changes stay in memory until SaveBaseSelectInfos runs at the end.
            var tenderWay = _baseSelectInfoList.FirstOrDefault(x => x.Type == "TenderWay");
            tenderWay.OptionList.Clear();
            var index = 1;
            // Splitting on the characters of Environment.NewLine turns "a\r\nb" into "a", "" and
            // "b". The Where then drops the empty piece and any whitespace-only line. Values are
            // not trimmed, so " a" and "a" count as different values.
            foreach (var s in TenderWayList.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.None)
                .Where(x => !string.IsNullOrWhiteSpace(x)))
            {
                // A repeated line stops Confirm with a warning before anything is saved.
                if (tenderWay.OptionList.Any(x => x.Value == s))
                {
                    MessageBoxService.Warning($"标段方式列表中{s}存在重复项，请检查原始数据!");
                    return;
                }

                // Idx numbers values by line order starting at 1. For example, "x\r\ny" gives x
                // Idx 1 and y Idx 2.
                tenderWay.OptionList.Add(new OptionInfo()
                {
                    Value = s,
                    Idx = index++
                });
            }

            var projectType = _baseSelectInfoList.FirstOrDefault(x => x.Type == "ProjectType");
            projectType.OptionList.Clear();
            // Same procedure for project types, with Idx restarting at 1.
            index = 1;
            foreach (var s in ProjectTypeList.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.None)
                .Where(x => !string.IsNullOrWhiteSpace(x)))
            {
                if (projectType.OptionList.Any(x => x.Value == s))
                {
                    MessageBoxService.Warning($"工程类型列表中{s}存在重复项，请检查原始数据!");
                    return;
                }

                projectType.OptionList.Add(new OptionInfo()
                {
                    Value = s,
                    Idx = index++
                });
            }

            #endregion

            #endregion

            #region 数据应用情况

            //校验投标人须知文件
            if (_templateInfoList != null)
            {
                //校验标段方式
                var tenderWayNotContainList = _templateInfoList.Where(x=>tenderWay.OptionList.All(t=>t.Value!= x.TenderWay)).Select(x => x.TenderWay).ToList();
                // Lists each template's TenderWay that no longer appears among the new options.
                // Values are not de-duplicated, so two templates using one removed value name it
                // twice.
                if (tenderWayNotContainList.Count > 0)
                {
                    MessageBoxService.Warning($"标段方式列表中{string.Join("、", tenderWayNotContainList)}已有投标人须知模板进行应用中，请检查原始数据!");
                    return;
                }

                //校验工程类型
                var projectTypeNotContainList = _templateInfoList.Where(x=>projectType.OptionList.All(t=>t.Value!= x.ProjectType)).Select(x => x.ProjectType).ToList();
                // Same check for ProjectType: an option still used by a template cannot be
                // removed.
                if (projectTypeNotContainList.Count > 0)
                {
                    MessageBoxService.Warning($"工程类型列表中{string.Join("、", projectTypeNotContainList)}已有投标人须知模板进行应用中，请检查原始数据!");
                    return;
                }
            }

            //标题格式
            if (TitleStyleList.Any(x => string.IsNullOrEmpty(x.TitleStyleName)))
            {
                MessageBoxService.Warning($"标题格式存在标题格式名称为空的数据，请检查!");
                return;
            }

            // Empty names were already rejected, so this only catches names that several styles
            // share.
            if (TitleStyleList.GroupBy(n => n.TitleStyleName).Any(c => c.Count() > 1))
            {
                MessageBoxService.Warning($"标题格式存在标题格式名称重复的数据，请检查!");
                return;
            }

            // Title styles are saved and copied to StaticObj before the header/footer checks run.
            // A header/footer warning below therefore returns with the title styles already
            // stored.
            TemplateManager.SaveTitleStyle(TitleStyleList);
            StaticObj.TitleStyleList.ResetList(TitleStyleList);

            //页眉页脚
            if (HeaderFooterList.Any(x => string.IsNullOrEmpty(x.HfName)))
            {
                MessageBoxService.Warning($"页眉页脚存在名称为空的数据，请检查!");
                return;
            }

            // Names must be unique, just as for title styles.
            if (HeaderFooterList.GroupBy(n => n.HfName).Any(c => c.Count() > 1))
            {
                MessageBoxService.Warning($"页眉页脚存在名称重复的数据，请检查!");
                return;
            }

            TemplateManager.SaveHeaderFooter(HeaderFooterList);
            StaticObj.HeaderFooterList.ResetList(HeaderFooterList);

            // The option lists rebuilt at the start of Confirm are saved only here, after every
            // check has passed.
            TemplateManager.SaveBaseSelectInfos(_baseSelectInfoList);

            #endregion

            // Closes the dialog with a true result only on this fully saved path.
            TryCloseAsync(true);
        }

        /// <summary> 取消 </summary>
        public void Cancel()
        {
            // Closes with a false result and saves nothing. Edits to the local collections are not
            // copied to StaticObj.
            TryCloseAsync(false);
        }

        #endregion

        #endregion
    }
}
