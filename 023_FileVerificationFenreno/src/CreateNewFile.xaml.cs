/*
 * Collects the three inputs for a new backup project: a data template, a project name and a save
 * path, exposed through FilePath, ProjectName and ImportXmlPath. The TemplateFileType given to the
 * constructor is fixed for the dialog's lifetime and decides which save extension is offered and
 * which template "type" attribute values are accepted. A template can be a plain template file
 * read directly, or an archive that is extracted to a fresh temporary folder, where the project
 * and unit information files are found and checked and the project name is filled in. Confirm
 * closes with DialogResult true only when all three text boxes are filled.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Xml.XPath;
using FileVerification.Common;
using FileVerification.WPFBase.CustomControls;
using FileVerification.WPFBase.UserControls;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButton = System.Windows.Forms.MessageBoxButtons;
using MessageBoxResult = System.Windows.Forms.DialogResult;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;

namespace FileVerification.Fenreno
{
    /// <summary>
    /// 新建文件
    /// </summary>
    public partial class CreateNewFile : WindowBase
    {
        //模板文件类型
        private TemplateFileType _templateFileType;

        //数据模板Xml路径
        private string importXmlPath;

        /// <summary>
        /// 备份工程存储目录
        /// </summary>
        public string FilePath
        {
            // Read live from the text box, which btnBrowse_Click sets only when the chosen name
            // has the expected extension.
            get { return this.txtBrowseFilePath.Text; }
        }

        /// <summary>
        /// 数据模板Xml路径
        /// </summary>
        public string ImportXmlPath
        {
            // Stays null until a template passes every check. For a plain template it is the
            // selected file; for an archive it is the extracted project info XML, not the archive
            // itself.
            get { return importXmlPath; }
        }

        /// <summary>
        /// 工程名
        /// </summary>
        public string ProjectName
        {
            get { return this.txtProjectName.Text; }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public CreateNewFile(TemplateFileType templateFileType)
        {
            _templateFileType = templateFileType;
            InitializeComponent();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfirm_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in this order, and the first empty field shows a warning and keeps
            // the dialog open. Every rejected template selection clears txtSourceFile, so this
            // check also blocks confirming after a failed pick.
            if (string.IsNullOrEmpty(txtSourceFile.Text))
            {
                MessageBoxX.Warning("请选择数据模板", null);
                return;
            }

            if (string.IsNullOrEmpty(txtProjectName.Text))
            {
                MessageBoxX.Warning("工程名称不能为空", null);
                return;
            }

            if (string.IsNullOrEmpty(txtBrowseFilePath.Text))
            {
                MessageBoxX.Warning("请选择工程保存目录", null);
                return;
            }

            // The cancel handler only closes the window, so only this path makes ShowDialog return
            // true.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// 浏览数据备份工程保存目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            // The offered filter follows the template type, and the chosen file is accepted only if
            // it ends with that type's extension.
            dialog.Filter = _templateFileType == TemplateFileType.SZXmlFile
                ? "常压源项（*.szxmlbak）|*.szxmlbak"
                : "常减压（*.csyzip）|*.csyzip";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The file name is lowercased before the comparison, so "A.SZXMLBAK" passes, but
                // only if the expected extension is itself lowercase.
                if (dialog.FileName.ToLower().EndsWith(_templateFileType == TemplateFileType.SZXmlFile ? AppConst.NewFileExtension : ".csyzip"))
                {
                    txtBrowseFilePath.Text = dialog.FileName;
                }
                else
                {
                    // When a name is rejected, the path already in the text box stays as it was.
                    MessageBoxX.Warning(_templateFileType == TemplateFileType.SZXmlFile ? "请选择(*.szxmlbak)文件" : "请选择(*.csyzip)文件", null);
                }
            }
        }

        /// <summary>
        /// 选择数据模板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSourceFileBrowse_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // The chosen file is routed by extension: a plain template is checked directly, an
            // archive is extracted and checked, and anything else is rejected.
            dialog.Filter = AppConst.DataTemplateExtension;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (dialog.FileName.ToLower().EndsWith(AppConst.NewTemplateExtension))
                {
                    // The template kind comes from the "type" attribute of the root element. Each
                    // TemplateFileType accepts exactly two values.
                    string templateType = XmlHelper.GetXmlAttributeValue(XElement.Load(dialog.FileName), "type");

                    // A mismatch clears the source box and returns before importXmlPath changes,
                    // so a rejected file never becomes the import path.
                    if (_templateFileType == TemplateFileType.SZXmlFile)
                    {
                        if (templateType != "iCYsy" && templateType != "iCYtp")
                        {
                            MessageBoxX.Warning("选择得数据模板文件错误", null);
                            txtSourceFile.Text = "";
                            return;
                        }
                    }
                    else
                    {
                        if (templateType != "iCJYsy" && templateType != "iCJYtp")
                        {
                            MessageBoxX.Warning("选择得数据模板文件错误", null);
                            txtSourceFile.Text = "";
                            return;
                        }
                    }

                    importXmlPath = dialog.FileName;
                    txtSourceFile.Text = dialog.FileName;
                }
                else if (dialog.FileName.ToLower().EndsWith(AppConst.NewEbtExtension))
                {
                    // Every selection extracts into a new GUID-named folder under the
                    // application's Temp directory, so repeated picks never reuse an earlier
                    // extraction.
                    string tempDir = AppDomain.CurrentDomain.BaseDirectory + "Temp\\" + Guid.NewGuid();
                    if (!ZipHelper.UnZipFiles(dialog.FileName, tempDir, false, ""))
                    {
                        MessageBoxX.Warning("选择得数据模板文件错误", null);
                        txtSourceFile.Text = "";
                        return;
                    }

                    // The existence check comes first because Directory.EnumerateFiles throws
                    // DirectoryNotFoundException for a missing folder.
                    if (!Directory.Exists(tempDir + "\\项目信息"))
                    {
                        MessageBoxX.Warning("选择得数据模板文件错误", null);
                        txtSourceFile.Text = "";
                        return;
                    }

                    // info.xml is preferred; infoXY.xml is looked up only when info.xml is absent.
                    string projectInfoFile = Directory.EnumerateFiles(tempDir + "\\项目信息", "info.xml").FirstOrDefault();
                    if (string.IsNullOrEmpty(projectInfoFile))
                    {
                        projectInfoFile = Directory.EnumerateFiles(tempDir + "\\项目信息", "infoXY.xml").FirstOrDefault();
                    }

                    if (string.IsNullOrEmpty(projectInfoFile))
                    {
                        MessageBoxX.Warning("选择得数据模板文件错误", null);
                        txtSourceFile.Text = "";
                        return;
                    }

                    // This is the same type check as for a plain template, now applied to the
                    // extracted project info file.
                    string templateType = XmlHelper.GetXmlAttributeValue(XElement.Load(projectInfoFile), "type");

                    if (_templateFileType == TemplateFileType.SZXmlFile)
                    {
                        if (templateType != "iCYsy" && templateType != "iCYtp")
                        {
                            MessageBoxX.Warning("选择得数据模板文件错误", null);
                            txtSourceFile.Text = "";
                            return;
                        }
                    }
                    else
                    {
                        if (templateType != "iCJYsy" && templateType != "iCJYtp")
                        {
                            MessageBoxX.Warning("选择得数据模板文件错误", null);
                            txtSourceFile.Text = "";
                            return;
                        }
                    }

                    // A missing folder yields null, so a missing folder and a missing file both
                    // end at the same warning.
                    string bgdInfoFile = Directory.Exists(tempDir + "\\单位信息")
                        ? Directory.EnumerateFiles(tempDir + "\\单位信息", "单位信息.xml").FirstOrDefault()
                        : null;
                    if (string.IsNullOrEmpty(bgdInfoFile))
                    {
                        MessageBoxX.Warning("选择得数据模板文件错误", null);
                        txtSourceFile.Text = "";
                        return;
                    }

                    XElement bgdInfo = XElement.Load(bgdInfoFile);

                    string projectName;
                    // The element holding the project name depends on the template kind: an
                    // English-named element for SZXmlFile and a Chinese-named one otherwise.
                    if (_templateFileType == TemplateFileType.SZXmlFile)
                    {
                        // The explicit string cast of an XElement yields null when the element is
                        // not found, rather than throwing, so the check below catches a missing
                        // element.
                        projectName = (string)bgdInfo.XPathSelectElement("ProjectName");
                    }
                    else
                    {
                        projectName = (string)bgdInfo.XPathSelectElement("项目名称");
                    }

                    if (projectName == null)
                    {
                        MessageBoxX.Warning("选择得数据模板文件错误", null);
                        txtSourceFile.Text = "";
                        return;
                    }

                    // On success the typed project name is overwritten with the archive's name.
                    // The import path points at the extracted info file, while the text box shows
                    // the archive path.
                    txtProjectName.Text = projectName;
                    importXmlPath = projectInfoFile;
                    txtSourceFile.Text = dialog.FileName;
                }
                else
                {
                    // Any other extension clears the source box, so confirm stays blocked.
                    txtSourceFile.Text = "";
                    MessageBoxX.Warning("选择得数据模板文件错误", null);
                }
            }
        }
    }
}
