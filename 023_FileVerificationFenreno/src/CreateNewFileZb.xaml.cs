/*
 * Collects a save path, a project name and an optional data template for a new backup project,
 * exposed through FilePath, ProjectName and ImportXmlPath. The TemplateFileType given to the
 * constructor picks the save extension and the "type" attribute values a template must carry. A
 * plain template file is checked directly. An archive is extracted to a new temporary folder, its
 * project info file is type-checked, and its unit info file supplies the project name. Confirm
 * requires only the project name and the save path.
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
using Directory = System.IO.Directory;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButton = System.Windows.Forms.MessageBoxButtons;
using MessageBoxResult = System.Windows.Forms.DialogResult;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;

namespace FileVerification.Fenreno
{
    /// <summary>
    /// 新建文件
    /// </summary>
    public partial class CreateNewFileZb : WindowBase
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
            get { return this.txtBrowseFilePath.Text; }
        }

        /// <summary>
        /// 工程名
        /// </summary>
        public string ProjectName
        {
            // This may be typed by hand or filled from an accepted archive's unit info file.
            get { return this.txtProjectName.Text; }
        }

        /// <summary>
        /// 数据模板Xml路径
        /// </summary>
        public string ImportXmlPath
        {
            // Null until a template is accepted; since confirm does not check the template, it can
            // still be null after DialogResult true.
            get { return importXmlPath; }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public CreateNewFileZb(TemplateFileType templateFileType)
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
            // Only the name and the save path are required, in this order; the first empty one
            // shows a warning and keeps the dialog open.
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
            // The offered filter follows the template type, and the choice is accepted only if
            // it ends with that filter's extension.
            dialog.Filter = _templateFileType == TemplateFileType.SZXmlFile
                ? "常压源项（*.szxmlbak）|*.szxmlbak"
                : "常减压（*.csyzip）|*.csyzip";
            // One string drives both the EndsWith test and the warning text. For example,
            // SZXmlFile gives ".szxmlbak", and the message is built around "(*.szxmlbak)".
            string expectedExtension = _templateFileType == TemplateFileType.SZXmlFile ? ".szxmlbak" : ".csyzip";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Lowercasing the name against a lowercase literal makes the match
                // case-insensitive. A rejected name leaves the earlier path unchanged.
                if (dialog.FileName.ToLower().EndsWith(expectedExtension))
                {
                    txtBrowseFilePath.Text = dialog.FileName;
                }
                else
                {
                    MessageBoxX.Warning("请选择(*" + expectedExtension + ")文件", null);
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
            dialog.Filter = AppConst.DataTemplateExtension;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The selection is routed by extension: plain template, archive, or rejection.
                if (dialog.FileName.ToLower().EndsWith(AppConst.NewTemplateExtension))
                {
                    // The root element's "type" attribute must be one of the two values allowed
                    // for the current TemplateFileType.
                    string templateType = XmlHelper.GetXmlAttributeValue(XElement.Load(dialog.FileName), "type");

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

                    // This is set only after the type check passes, so a rejected file never
                    // becomes the import path.
                    importXmlPath = dialog.FileName;
                    txtSourceFile.Text = dialog.FileName;
                }
                else if (dialog.FileName.ToLower().EndsWith(AppConst.NewEbtExtension))
                {
                    // A GUID-named folder under the application's Temp directory keeps each
                    // extraction separate from earlier ones.
                    string tempDir = AppDomain.CurrentDomain.BaseDirectory + "Temp\\" + Guid.NewGuid();
                    if (!ZipHelper.UnZipFiles(dialog.FileName, tempDir, false, ""))
                    {
                        MessageBoxX.Warning("选择得数据模板文件错误", null);
                        txtSourceFile.Text = "";
                        return;
                    }

                    // info.xml is preferred; infoXY.xml is tried only when info.xml is not found.
                    string projectInfoFile = Directory.EnumerateFiles(tempDir + "\\项目信息", "info.xml").FirstOrDefault();
                    if (string.IsNullOrEmpty(projectInfoFile))
                    {
                        projectInfoFile = Directory.EnumerateFiles(tempDir + "\\项目信息", "infoXY.xml").FirstOrDefault();
                    }

                    // The same two-value type check is applied to the extracted project info file.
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

                    // The first match for the unit info file in the extracted unit info folder is
                    // loaded.
                    XElement bgdInfo = XElement.Load(Directory.EnumerateFiles(tempDir + "\\单位信息", "单位信息.xml").FirstOrDefault());

                    string projectName;
                    if (_templateFileType == TemplateFileType.SZXmlFile)
                    {
                        // .Value takes the element's text. The element name is English for
                        // SZXmlFile and Chinese otherwise.
                        projectName = bgdInfo.XPathSelectElement("ProjectName").Value;
                    }
                    else
                    {
                        projectName = bgdInfo.XPathSelectElement("项目名称").Value;
                    }

                    // On success the typed project name is replaced, and the import path becomes
                    // the extracted info file while the text box shows the archive.
                    txtProjectName.Text = projectName;
                    importXmlPath = projectInfoFile;
                    txtSourceFile.Text = dialog.FileName;
                }
                else
                {
                    // Any other extension clears the source box.
                    txtSourceFile.Text = "";
                    MessageBoxX.Warning("选择得数据模板文件错误", null);
                }
            }
        }
    }
}
