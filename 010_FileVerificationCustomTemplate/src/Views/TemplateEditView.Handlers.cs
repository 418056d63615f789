using DevExpress.Xpf.Grid;
using FileVerification.Business;
using FileVerification.Business.CustomTemplate;
using FileVerification.Common;
using FileVerification.Common.Entities;
using FileVerification.CustomTemplate.IView;
using FileVerification.CustomTemplate.ViewModel;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPFBase;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.UserControls;
using FileVerification.WPFBase.Word;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TXTextControl;
namespace FileVerification.CustomTemplate.Views
{
    /// <summary>
    /// TemplateEditView.xaml 的交互逻辑
    /// </summary>
    public partial class TemplateEditView : WindowBase, ITemplateEditView
    {
        #region 编辑使用
        /// <summary>
        /// 选中章节，跳转到指定地方
        /// </summary>
        /// <param name="bookmark"></param>
        void SelectChapter(DocumentTarget bookmark)
        {
            // Ignored while a jump to a chapter is in progress, so that move does not feed back
            // into the tree selection.
            if (bookmark == null || isMovingToChapter)
                return;
            var chapter = TemplateFileInfo.ChapterList.FirstOrDefault(x => x.BookMark == bookmark.TargetName);
            if (chapter != null)
            {
                // The flag brackets the programmatic selection, so tree handlers can tell it apart
                // from a user click.
                isSelectingChapterNode = true;
                ControlExtession.SelectObject(this.tvNav, chapter);
                isSelectingChapterNode = false;
            }
        }

        /// <summary>
        /// 从域映射关系表中删除
        /// </summary>
        /// <param name="wordFeildName"></param>
        void DeleteFeildRelation(string wordFeildName)
        {
            // The chapter mapping is only edited when a chapter node is selected. Removal of the
            // rich-text content below runs regardless.
            var selChapter = tvNav.SelectedItem as WordTemplateConfigInfo;
            if (selChapter != null)
            {
                List<string> mappingFeilds = new List<string>();
                if (!string.IsNullOrEmpty(selChapter.ContainwordFieldName))
                {
                    // An empty ContainwordFieldName gives an empty list rather than one blank
                    // entry.
                    mappingFeilds.AddRange(selChapter.ContainwordFieldName.Split(','));
                }
                // Only the first occurrence is removed, so a name listed twice still appears once
                // afterwards.
                if (mappingFeilds.Contains(wordFeildName))
                    mappingFeilds.Remove(wordFeildName);
                selChapter.ContainwordFieldName = string.Join(",", mappingFeilds);
            }
            //从域映射关系中删除
            var currField = TemplateFileInfo.FieldList.FirstOrDefault(x => x.WordFieldName == wordFeildName);
            // Only rich-text fields are wrapped in the "Start" and "End" targets that mark their
            // content in the document.
            if (currField != null && currField.Type == Constants.RichTextFieldType)
            {
                var model = textControl1.TextControl.DocumentTargets.OfType<DocumentTarget>().ToList();
                var startDoc = model.FirstOrDefault(x => x.TargetName == $"{currField.WordFieldName}Start");
                var endDoc = model.FirstOrDefault(x => x.TargetName == $"{currField.WordFieldName}End");
                if (startDoc != null && endDoc != null)
                {
                    //因为在替换时，需要在左右加上换行符，那么这里在删除，也需要在左右删除换行符
                    WordOperate.SetSelection(textControl1.TextControl, startDoc.Start - 1, endDoc.Start - startDoc.Start + 2);
                    WordOperate.RemoveSpecialObjectInSelection(textControl1.TextControl);
                    // Clearing the text and then setting the length to 0 leaves a collapsed caret
                    // where the field was.
                    textControl1.TextControl.Selection.Text = "";
                    textControl1.TextControl.Selection.Length = 0;
                }
            }
        }


        private void BtnAddFieldClick()
        {
            if (TemplateFileInfo.ChapterList.Count == 0)
            {
                MessageBoxX.Warning("请先添加章节！", null);
                return;
            }
            var tempEditViewModel = DataContext as TemplateEditViewModel;
            var fieldListViewModel = ViewModelExtensions.GetVM<FieldListViewModel>();
            fieldListViewModel.Init(TemplateFileInfo, tempEditViewModel.RefreshFieldList);
            // The config file is written only when AddField returns true. The refresh and
            // IsNeedSave below run even when it returns false.
            if (fieldListViewModel.AddField(null))
            {
                // ConfigFileName begins with a backslash, so BaseDir must not end with one.
                var tempBaseDir = TemplateFileInfo.BaseDir + CustomTemplateInfo.ConfigFileName;
                //保存域信息
                TemplateManager.SaveField(tempBaseDir, fieldListViewModel.FieldList);
                //保存可选信息
                TemplateManager.SaveSelectInfo(tempBaseDir, fieldListViewModel.SelectList);
            }
            //刷新域信息
            TemplateFileInfo.FieldList.ResetList(fieldListViewModel.FieldList);
            //刷新可选模块
            TemplateFileInfo.SelectInfos.ResetList(fieldListViewModel.SelectList);
            TemplateFileInfo.IsNeedSave = true;
            //刷新当前可用字段
            tempEditViewModel.RefreshFieldList(null);
        }
        #endregion

        #region 自适应

        /// <summary>
        /// The overflow toolbar part is shown only while items overflow. Its button then gets a
        /// 10-unit right margin, which is reset to 0 when hidden.
        /// </summary>
        private void DpMenu_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The result is null if the template has no PART_Toolbar, and then nothing changes.
            var findName = tbMenu.Template.FindName("PART_Toolbar", tbMenu) as FrameworkElement;
            if (findName != null)
            {
                if (tbMenu.HasOverflowItems)
                {
                    findName.Visibility = Visibility.Visible;
                    var part_toolOverFlowButton = tbMenu.Template.FindName("PART_OverflowButton", tbMenu) as FrameworkElement;
                    if (part_toolOverFlowButton != null)
                    {
                        part_toolOverFlowButton.Margin = new Thickness(0, 0, 10, 0);
                    }
                }
                else
                {
                    findName.Visibility = Visibility.Collapsed;
                    var part_toolOverFlowButton = tbMenu.Template.FindName("PART_OverflowButton", tbMenu) as FrameworkElement;
                    if (part_toolOverFlowButton != null)
                    {
                        part_toolOverFlowButton.Margin = new Thickness(0);
                    }
                }
            }
        }

        #endregion


        #region 生命周期

        private void View_Closed(object sender, System.EventArgs e)
        {            
            FileVerification.WPFBase.UserControls.SubBaseForm.HideCurrentLoadingForm();
            var vm = this.DataContext as TemplateEditViewModel;
                // Resets the selection to the first template node, or to null when the tree is
                // empty.
                vm.TemplateSelectedItem = vm.WordTemplateTree.FirstOrDefault();
        }
        #endregion

        #region 页眉页脚
        private void AddCurrentHeaderAndFooter()
        {
            var vm = this.DataContext as TemplateEditViewModel;
            if (vm.CurrTemplateInfo.IsNeedAddHeaderAndFooter)
            {
                AddHerderAndFooter(vm.CurrTemplateInfo.HeaderFooterId, textControl1.TextControl);
            }
            // The loading form is hidden whether or not a header and footer were added.
            FileVerification.WPFBase.UserControls.SubBaseForm.HideCurrentLoadingForm();
        }
        #endregion
    }
}
