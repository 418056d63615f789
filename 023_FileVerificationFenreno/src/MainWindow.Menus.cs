/*
 * Menu and window event handlers that manage one current project object, mQdFile: creating,
 * opening, saving, exporting, reporting and closing. mQdFile is shared by every handler and stays
 * null until a new-project or open action succeeds, so every handler that needs a project first
 * checks it for null. ShowFile must run after each new or opened project, because it binds that
 * object to the four pages and clears its modified flag. mFileType selects the creation dialog,
 * the export checks and the report mode, while mTemplateFileType selects the window title and the
 * file extensions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FileVerification.Common;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.UserControls;
using FileVerification.Fenreno.Model;
using FileVerification.BillOfQuantities.Tools;

using DataTable = System.Data.DataTable;

namespace FileVerification.Fenreno
{
    public partial class MainWindow : WindowBase
    {
        /// <summary>
        /// Stays 2 when the parameterless constructor is used; the value 1 switches on the Zgxj
        /// report item, the CreateNewFileZb dialog and the export row checks.
        /// </summary>
        private int mFileType = 2;
        private TemplateFileType mTemplateFileType;
        /// <summary>
        /// Replaced on each successful new or open action; the previous object is dropped after the
        /// unsaved-changes prompt.
        /// </summary>
        private EQdFileInfo mQdFile;

        public MainWindow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Both values are also copied into static fields of ConverterUtils, so they are shared
        /// process-wide rather than held per window.
        /// </summary>
        public MainWindow(int fileType, TemplateFileType templateFileType)
        {
            this.mFileType = fileType;
            this.mTemplateFileType = templateFileType;
            ConverterUtils.FileType = fileType;
            ConverterUtils.templateFileType = templateFileType;
            this.InitializeComponent();

            miReportZgxj.Visibility = (this.mFileType == 1) ? Visibility.Visible : Visibility.Collapsed;

            pageQd.ContextMenuInit(this.mFileType);
            base.Title = (this.mTemplateFileType == TemplateFileType.Yg) ? "预估清单编制工程" : "概算清单编制工程";
        }

        private void Menu_NewProject(object sender, RoutedEventArgs e)
        {
            // Focus is moved to lblFocus first, taking it off any control in the pages before the
            // project is read or saved.
            this.lblFocus.Focus();
            // Cancel aborts the whole action, Yes saves to the current file (empty path) before
            // continuing, and No discards the changes and continues.
            if (this.mQdFile != null && this.mQdFile.IsNeedSave)
            {
                MsgBoxResult result = MessageBoxX.YesNoCancel("当前项目已修改，是否需要保存？", null);
                if (result == MsgBoxResult.Cancel)
                {
                    return;
                }
                if (result == MsgBoxResult.Yes)
                {
                    this.mQdFile.SaveProjectInfo("", true);
                }
            }
            // If the dialog is not confirmed, mQdFile keeps the previous project and ShowFile is
            // not called.
            if (this.mFileType == 1)
            {
                CreateNewFileZb win = new CreateNewFileZb(this.mTemplateFileType);
                if (win.ShowDialog() == true)
                {
                    this.mQdFile = EQdFileInfo.CreateProject(this.mFileType, win.ProjectName, win.FilePath, win.ImportXmlPath);
                    this.ShowFile();
                }
            }
            else
            {
                CreateNewFile win2 = new CreateNewFile(this.mTemplateFileType);
                if (win2.ShowDialog() == true)
                {
                    this.mQdFile = EQdFileInfo.CreateProject(this.mFileType, win2.ProjectName, win2.FilePath, win2.ImportXmlPath);
                    this.ShowFile();
                }
            }
        }

        private void Menu_OpenProject(object sender, RoutedEventArgs e)
        {
            this.lblFocus.Focus();
            if (this.mQdFile != null && this.mQdFile.IsNeedSave)
            {
                MsgBoxResult result = MessageBoxX.YesNoCancel("当前项目已修改，是否需要保存？", null);
                if (result == MsgBoxResult.Cancel)
                {
                    return;
                }
                if (result == MsgBoxResult.Yes)
                {
                    this.mQdFile.SaveProjectInfo("", true);
                }
            }
            // Closing the dialog without OK leaves the current project loaded, even if it was just
            // saved above.
            System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();
            dlg.Filter = (this.mTemplateFileType == TemplateFileType.Yg) ? "预估清单编制文件(*.glyhqdYG)|*glyhqdYG" : "概算清单编制文件(*.glyhqdXM)|*glyhqdXM";
            if (dlg.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            this.mQdFile = EQdFileInfo.OpenProject(this.mFileType, dlg.FileName);
            this.ShowFile();
        }

        /// <summary>
        /// The title is the fixed prefix plus OpenFileName. IsNeedSave is cleared last, after the
        /// pages are bound, so a freshly shown project starts out as unmodified.
        /// </summary>
        private void ShowFile()
        {
            string title = (this.mTemplateFileType == TemplateFileType.Yg) ? "预估清单编制工程" : "概算清单编制工程";
            base.Title = title + this.mQdFile.OpenFileName;
            if (this.tabMain.Visibility != Visibility.Visible)
            {
                this.tabMain.Visibility = Visibility.Visible;
            }

            this.pageBaseInfo.SetDataSource(this.mQdFile);
            this.pageOther.SetDataSource(this.mQdFile);
            this.ExtraPage.SetDataSource(this.mQdFile);
            this.pageQd.SetDataSource(this.mQdFile);

            this.tabMain.SelectedIndex = 0;
            this.mQdFile.IsNeedSave = false;
        }

        private void Menu_Save(object sender, RoutedEventArgs e)
        {
            this.lblFocus.Focus();
            if (this.mQdFile == null)
            {
                MessageBoxX.Warning("先新建或打开一个项目文件！", null);
                return;
            }
            // An empty path saves to the project's current file. The success message is shown once
            // the call returns, with no result checked.
            this.mQdFile.SaveProjectInfo("", true);
            MessageBoxX.Info("保存成功！", null);
        }

        private void Menu_SaveAs(object sender, RoutedEventArgs e)
        {
            this.lblFocus.Focus();
            if (this.mQdFile == null)
            {
                MessageBoxX.Warning("先新建或打开一个项目文件！", null);
                return;
            }
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = (this.mTemplateFileType == TemplateFileType.Yg) ? "预估清单编制文件(*.glyhqdYG)|*glyhqdYG" : "概算清单编制文件(*.glyhqdXM)|*glyhqdXM";
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The name is lower-cased before the extension test, so "a.GLYHQDYG" passes for
                // the Yg template; any other extension is rejected without saving.
                if (dlg.FileName.ToLower().EndsWith((this.mTemplateFileType == TemplateFileType.Yg) ? ".glyhqdyg" : ".glyhqdxm"))
                {
                    this.mQdFile.SaveProjectInfo(dlg.FileName, true);
                    MessageBoxX.Info("保存成功！", null);
                }
                else
                {
                    MessageBoxX.Warning("只能保存为.GLYHQDXM文件", null);
                }
            }
        }

        private void Menu_ExportGlyhqd(object sender, RoutedEventArgs e)
        {
            this.lblFocus.Focus();
            if (this.mQdFile == null)
            {
                MessageBoxX.Warning("先新建或打开一个项目文件！", null);
                return;
            }
            // The project is saved with the false flag before the dialog opens, so this happens
            // even if the user then cancels the export.
            this.mQdFile.SaveProjectInfo("", false);
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            // The filter follows the project's own FileType rather than mFileType: type 1 gives Zc
            // and other types give Sc, while the Yg template always uses YG.
            if (this.mQdFile.FileType == 1)
            {
                dlg.Filter = (this.mTemplateFileType == TemplateFileType.Yg) ? "预估清单编制文件(*.glyhqdYG)|*glyhqdYG" : "概算清单编制文件(*.glyhqdZc)|*glyhqdZc";
            }
            else
            {
                dlg.Filter = (this.mTemplateFileType == TemplateFileType.Yg) ? "预估清单编制文件(*.glyhqdYG)|*glyhqdYG" : "概算清单编制文件(*.glyhqdSc)|*glyhqdSc";
            }
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The required extension is .glyhqdyg for Yg; otherwise it is .glyhqdzc for type 1
                // and .glyhqdsc for other types.
                if (!dlg.FileName.ToLower().EndsWith((this.mTemplateFileType == TemplateFileType.Yg) ? ".glyhqdyg" : ((this.mQdFile.FileType == 1) ? ".glyhqdzc" : ".glyhqdsc")))
                {
                    MessageBoxX.Warning("只能保存为.GLYHQDXM文件", null);
                }
                else
                {
                    string errors = string.Empty;
                    // Only type 1 projects are checked. Top nodes are skipped, and each remaining
                    // row can add up to two messages, located by its sub-id path.
                    if (this.mQdFile.FileType == 1)
                    {
                        foreach (GlyhqdProjectTable item in (from x in this.mQdFile.QdList
                                                             where !x.IsTopNode
                                                             select x).ToArray<GlyhqdProjectTable>())
                        {
                            if (Helper.GetTextLength(item.SubName) > 100)
                            {
                                errors = errors + string.Format("清单第{0}行子目名称过长！\r\n", BillTools.GetSubIdPath(item, this.mQdFile.QdList));
                            }
                            // The check applies only to rows without children. A row fails when
                            // its Unit is empty or its Number is 0; a null Number counts as 0
                            // through GetValueOrDefault.
                            if ((string.IsNullOrEmpty(item.Unit) || item.Number.GetValueOrDefault() == 0M) && !BillTools.HasChild(item, this.mQdFile.QdList))
                            {
                                errors = errors + string.Format("清单第{0}行定额工程量不能为0！\r\n", BillTools.GetSubIdPath(item, this.mQdFile.QdList));
                            }
                        }
                    }
                    // The export is not attempted when validation found errors, so errors keeps
                    // that text. Otherwise the out parameter replaces it. No messages with a false
                    // result gives a generic failure, and any messages go to the ErrorMsg window.
                    if (string.IsNullOrEmpty(errors) && this.mQdFile.OnExportQdProjectInfo(dlg.FileName, out errors))
                    {
                        MessageBoxX.Info("导出成功！", null);
                    }
                    else if (string.IsNullOrEmpty(errors))
                    {
                        MessageBoxX.Error("导出失败！", null);
                    }
                    else
                    {
                        ErrorMsg win = new ErrorMsg(errors);
                        win.ShowDialog();
                    }
                }
            }
        }

        private void Menu_Report(object sender, RoutedEventArgs e)
        {
            this.lblFocus.Focus();
            if (this.mQdFile == null)
            {
                MessageBoxX.Warning("先新建或打开一个项目文件！", null);
            }
            else
            {
                this.mQdFile.SaveProjectInfo("", false);
                // The second argument is true only for file type 1; the Zgxj report below always
                // passes false.
                ReportWindow win = new ReportWindow(this.mQdFile, this.mFileType == 1);
                win.ShowDialog();
            }
        }

        private void Menu_ReportZgxj(object sender, RoutedEventArgs e)
        {
            this.lblFocus.Focus();
            if (this.mQdFile == null)
            {
                MessageBoxX.Warning("先新建或打开一个项目文件！", null);
            }
            else
            {
                this.mQdFile.SaveProjectInfo("", false);
                ReportWindow win = new ReportWindow(this.mQdFile, false);
                win.ShowDialog();
            }
        }

        private void Menu_Exit(object sender, RoutedEventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Cancel sets e.Cancel and keeps the window open, Yes saves and then closes, and No closes
        /// without saving.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            if (this.mQdFile != null && this.mQdFile.IsNeedSave)
            {
                MsgBoxResult result = MessageBoxX.YesNoCancel("当前项目已修改，是否需要保存？", null);
                if (result == MsgBoxResult.Cancel)
                {
                    e.Cancel = true;
                }
                else if (result == MsgBoxResult.Yes)
                {
                    this.lblFocus.Focus();
                    this.mQdFile.SaveProjectInfo("", true);
                    MessageBoxX.Info("保存成功！", null);
                }
            }
        }

        /// <summary>
        /// Project totals are recomputed with SumProject whenever a selection change arrives while
        /// the first tab is selected and a project is loaded.
        /// </summary>
        private void Tab_Selected(object sender, SelectionChangedEventArgs e)
        {
            if ((this.tabMain.SelectedIndex == 0) && (this.mQdFile != null))
            {
                this.mQdFile.SumProject();
            }
        }


    }
}
