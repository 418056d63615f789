/*
 * Holds one project in fileData and drives it through its whole life: the menu handlers create,
 * open, save, save-as, export and report on it, and NewProjectAfter binds each newly loaded
 * project to the pages inside tabMain. The fileType given at construction (1 for import-table
 * projects, 2 by default for audit tables) picks the creation dialog, the report flag and whether
 * the miReportZgxj item shows. The two-argument constructor also copies fileType into static
 * ConverterUtils fields. Before creating, opening or closing, IsNeedSave on the current project
 * triggers a Yes/No/Cancel prompt, and Cancel aborts the action. Most handlers first call SetFocus
 * before touching fileData.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using FileVerification.Common;
using FileVerification.Fenreno.Model.ZcbGclqd;
using FileVerification.BillOfQuantities.Tools;
using FileVerification.Quantities.Tools.Spreadsheets;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.UserControls;
using MessageBox = FileVerification.WPFBase.UserControls.MessageBoxX;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace FileVerification.Fenreno.ZcbGclqd
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow_Zcb : WindowBase
    {
        /// <summary>
        /// Read when creating a project, when choosing the report flag and when setting the
        /// miReportZgxj visibility; export instead checks fileData.FileType of the loaded project.
        /// </summary>
        int fileType = 2;//区分导入表算量审核表  导入表项目文件类型为1  是算量审核表类型为2
        /// <summary>
        /// Only the two-argument constructor assigns this, so after the parameterless constructor
        /// it keeps the enum's default value when passed to the creation dialogs.
        /// </summary>
        TemplateFileType templateFileType;
        /// <summary>
        /// Null until a project is created or opened, which is why every save, export and report
        /// handler checks it first.
        /// </summary>
        EZcbFileInfo fileData = null;//原始数据

        /// <summary>
        /// 构造函数
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainWindow_Zcb()
        {
            // This constructor leaves the ConverterUtils statics, the title and miReportZgxj's
            // XAML visibility untouched.
            this.fileType = 2;
            InitializeComponent();
        }
 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainWindow_Zcb(int fileType, TemplateFileType templateFileType)
        {
            this.fileType = fileType;
            this.templateFileType = templateFileType;
            // Assigned before InitializeComponent, so anything reading these statics while the
            // XAML loads already sees this window's values; being static, they hold whichever
            // window was constructed last.
            ConverterUtils.FileType = fileType;
            ConverterUtils.templateFileType = templateFileType;
            InitializeComponent();
            // Must follow InitializeComponent, which creates miReportZgxj; the item shows only for
            // fileType 1.
            miReportZgxj.Visibility = this.fileType == 1 ? Visibility.Visible : Visibility.Collapsed;
            Title = "暂估价调整工具";
        }

        /// <summary>
        /// 新建项目
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void miNewProject_Click(object o, RoutedEventArgs p)
        {
            this.SetFocus();
            // Yes saves and continues, No continues without saving, Cancel returns with nothing
            // changed.
            if (this.fileData != null && this.fileData.IsNeedSave)
            {
                MsgBoxResult result = MessageBox.YesNoCancel("当前文件已更新，是否保存？", null);
                if (result == MsgBoxResult.Cancel)
                {
                    return;
                }
                else if (result == MsgBoxResult.Yes)
                {
                    this.fileData.SaveProjectInfo("", true);
                }
            }

            // Both dialogs supply ProjectName, FilePath and ImportXmlPath for CreateProject; if
            // the user cancels, the old fileData stays loaded, even if they chose No above.
            if (this.fileType == 1)//导入项目文件
            {
                CreateNewFileZb_Zcb c = new CreateNewFileZb_Zcb(this.templateFileType);
                // ShowDialog returns bool?, so a false or null result both count as cancelled.
                if (c.ShowDialog()==true)
                {
                    this.fileData = EZcbFileInfo.CreateProject(this.fileType, c.ProjectName,
                        c.FilePath, c.ImportXmlPath);
                    this.NewProjectAfter();
                }
            }
            else//审核报表
            {
                CreateNewFile_Zcb c = new CreateNewFile_Zcb(this.templateFileType);
                if (c.ShowDialog()==true)
                {
                    this.fileData = EZcbFileInfo.CreateProject(this.fileType, c.ProjectName,
                        c.FilePath, c.ImportXmlPath);
                    this.NewProjectAfter();
                }
            }

        }

        /// <summary>
        /// 创建project后进行的操作
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NewProjectAfter()
        {
            string shortTitle = "暂估价调整工具：";
            // The window title becomes the fixed prefix followed by the project's OpenFileName.
            this.Title = shortTitle + this.fileData.OpenFileName;
            if (this.tabMain.Visibility != Visibility.Visible) this.tabMain.Visibility = Visibility.Visible;
            if (this.tabMain.Visibility != Visibility.Visible) this.tabMain.Visibility = Visibility.Visible;
            // Every page gets the same fileData instance, so edits on one page are seen by the
            // others.
            this.pageBaseInfo.SetDataSource(this.fileData);
            this.ExtraInfoPageField.SetDataSource(this.fileData);
            this.pageOther.SetDataSource(this.fileData);
            this.pageQd.SetDataSource(this.fileData);
            // Changing the index to 0 raises TabMain_SelectionChanged and so SumProject; if tab 0
            // was already selected, no event fires and SumProject is not called here.
            this.tabMain.SelectedIndex = 0;
            this.tabMain.SelectedIndex = 0;
            // Cleared last so the project counts as unchanged right after loading, whatever
            // happened while the pages were bound.
            this.fileData.IsNeedSave = false;
        }

        /// <summary>
        /// 打开项目
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void miOpenProject_Click(object o, RoutedEventArgs p)
        {
            this.SetFocus();
            if (this.fileData != null && this.fileData.IsNeedSave)
            {
                MsgBoxResult result = MessageBox.YesNoCancel("当前文件已更新，是否保存？", null);
                if (result == MsgBoxResult.Cancel)
                {
                    return;
                }
                else if (result == MsgBoxResult.Yes)
                {
                    this.fileData.SaveProjectInfo("", true);
                }
            }

            // Unlike Save As, the chosen file's extension is not checked before OpenProject is
            // called.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = AppConfig.Filter;
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.fileData = EZcbFileInfo.OpenProject(this.fileType, ofd.FileName);
                this.NewProjectAfter();
            }
        }

        /// <summary>
        /// 保存项目
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void miSaveProject_Click(object o, RoutedEventArgs p)
        {
            this.SetFocus();
            if (this.fileData == null)
            {
                MessageBox.Warning("没有可保存的项目", null);
                return;
            }

            this.fileData.SaveProjectInfo("", true);
            MessageBox.Info("保存成功！", null);
        }

        /// <summary>
        /// 项目另存为
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void miSaveAsProject_Click(object o, RoutedEventArgs p)
        {
            this.SetFocus();
            if (this.fileData == null)
            {
                MessageBox.Warning("没有可保存的项目", null);
                return;
            }

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = AppConfig.Filter;
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // ToLower makes the check case-insensitive, so it matches only if
                // AppConfig.ProjectExt is itself lower-case; on a mismatch nothing is saved.
                if (sfd.FileName.ToLower().EndsWith(AppConfig.ProjectExt))
                {
                    this.fileData.SaveProjectInfo(sfd.FileName, true);
                    MessageBox.Info("保存成功！", null);
                }
                else
                {
                    MessageBox.Warning("文件格式不正确！", null);
                }

            }
        }

        /// <summary>
        /// 导出清单项目
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void miExportQd_Click(object o, RoutedEventArgs p)
        {
            this.SetFocus();
            if (this.fileData == null)
            {
                MessageBox.Warning("没有可保存的项目", null);
                return;
            }

            //保存
            this.fileData.SaveProjectInfo("", false);
            // The project is saved before the dialog opens, so it stays saved even if the export
            // is later cancelled or rejected.
            SaveFileDialog sfd = new SaveFileDialog();
            // The filter follows the loaded project's own FileType, not the window's fileType
            // field.
            if (this.fileData.FileType == 1)
            {
                sfd.Filter = AppConfig.ExportFilterZb;
            }
            else
            {
                sfd.Filter = AppConfig.ExportFilterSh;
            }
            if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Rejected names return after the earlier save; no export file is written.
                if (!sfd.FileName.ToLower().EndsWith(AppConfig.ExportExt))
                {
                    MessageBox.Warning("文件格式不正确！", null);
                    return;
                }

                string error = string.Empty;
                //导入表导出需要检查数据精度是否都非零
                if (this.fileData.FileType == 1)
                {
                    // Only import-table projects are validated, and only nodes that are not top
                    // nodes; each problem adds one line, located by GetSubIdPath.
                    ZcbqdProjectTable[] array =
                        this.fileData.QdList.Where(x => !x.IsTopNode).ToArray();
                    foreach (var m1 in array)
                    {
                        // The limit uses Helper.GetTextLength, not string.Length, so what counts
                        // toward 100 depends on that helper.
                        if (Helper.GetTextLength(m1.SubName) > 100)
                        {
                            error += $"【{TenderBillTools.GetSubIdPath(m1, this.fileData.QdList)}】名称超出最大长度100,请修改后重试；" + Environment.NewLine;
                        }

                        // Number null counts as zero via GetValueOrDefault; e.g. a leaf with Unit
                        // "m" and Number null is reported, while a node that has children is
                        // treated as a chapter and passes with no unit or quantity.
                        if (string.IsNullOrEmpty(m1.Unit) || m1.Number.GetValueOrDefault() == 0)
                        {
                            if (!TenderBillTools.HasChild(m1, this.fileData.QdList))
                            {
                                error += $"【{TenderBillTools.GetSubIdPath(m1, this.fileData.QdList)}】单位或者工程量为空且不是章节号，请修改后重试；"+ Environment.NewLine;
                            }
                        }
                    }
                }

                // The && means OnExportQdProjectInfo runs only when validation found nothing;
                // otherwise error still holds the validation text and the else branch shows it.
                if (string.IsNullOrEmpty(error) && this.fileData.OnExportQdProjectInfo(sfd.FileName,out error))
                {
                    MessageBox.Info("导出成功！", null);
                }
                else
                {
                    // An export that fails without a message gets a generic warning; any message,
                    // from validation or from the export, is shown in ErrorMsg.
                    if (string.IsNullOrEmpty(error))
                    {
                        MessageBox.Warning("导出失败！", null);
                    }
                    else
                    {
                        ErrorMsg msgBox = new ErrorMsg(error);
                        msgBox.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// 生成分析表
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void miReport_Click(object o, RoutedEventArgs p)
        {
            this.SetFocus();
            if (this.fileData == null)
            {
                MessageBox.Warning("没有可保存的项目", null);
                return;
            }

            // Saved first so the report window works from the saved project; the flag passed on is
            // true only for fileType 1.
            this.fileData.SaveProjectInfo("", false);
            ReportWindow_Zcb window = new ReportWindow_Zcb(this.fileData, this.fileType == 1);
            window.ShowDialog();
        }

        /// <summary>
        /// 暂估价工程量统计
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void miReportZgxj_Click(object o, RoutedEventArgs p)
        {
            this.SetFocus();
            if (this.fileData == null)
            {
                MessageBox.Warning("没有可保存的项目", null);
                return;
            }

            this.fileData.SaveProjectInfo("", false);
            // Same as miReport_Click but always passes false, even though this item is visible
            // only for fileType 1.
            ReportWindow_Zcb c = new ReportWindow_Zcb(this.fileData, false);
            c.ShowDialog();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void miClose_Click(object o, RoutedEventArgs p)
        {
            this.Close();
        }

        /// <summary>
        /// 窗体关闭时
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Window_Closing(object o, CancelEventArgs p)
        {
            this.SetFocus();
            if (this.fileData != null && this.fileData.IsNeedSave)
            {
                MsgBoxResult result = MessageBox.YesNoCancel("当前文件已更新，是否保存？", null);
                if (result == MsgBoxResult.Cancel)
                {
                    // Setting Cancel keeps the window open; choosing No lets it close without
                    // saving.
                    p.Cancel = true;
                    return;
                }
                else if (result == MsgBoxResult.Yes)
                {
                    this.SetFocus();
                    this.fileData.SaveProjectInfo("", true);
                    MessageBox.Info("保存成功！", null);
                }
            }
        }

        /// <summary>
        ///  设置焦点
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void SetFocus()
        {
            // Moves keyboard focus to lblFocus, away from whichever editor held it, before a
            // handler reads or saves fileData.
            this.lblFocus.Focus();
        }

        /// <summary>
        /// 标签页已选择事件
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TabMain_SelectionChanged(object o, SelectionChangedEventArgs p)
        {
            // The check reads tabMain.SelectedIndex, not the event source; because
            // SelectionChanged bubbles in WPF, a selection change in a nested list while tab 0 is
            // showing would also reach this handler and call SumProject.
            if (this.tabMain.SelectedIndex == 0 && this.fileData != null)
            {
                this.fileData.SumProject();
            }
        }

        /// <summary>
        /// 清单页标签改变事件
        /// </summary>
        /// <param name="o"></param>
        /// <param name="p"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void QdTab_SelectionChanged(object o, SelectionChangedEventArgs p)
        {

        }
    }
}
