/*
 * Dialog that creates a project from a required source quantity file, a project name and a .zcbgl
 * save path. A .zjsb source is checked by its root pQdType attribute against the template type. A
 * .zip source is extracted to a new folder under the application's Filedata directory. There, the
 * first file in Haec\GcInfo is type-checked and the project name is read from Haec\EcbData. On
 * confirm all three fields must be filled. For a zip, ImportXmlPath then points at the extracted
 * XML, not the archive.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml.Linq;
using FileVerification.WPFBase.UserControls;
using System.Xml.XPath;
using FileVerification.Common;

namespace FileVerification.Fenreno.ZcbGclqd
{
    /// <summary>
    /// CreateNewFile_Zcb.xaml 的交互逻辑
    /// </summary>
    public partial class CreateNewFile_Zcb
    {
        /// <summary>
        /// Selects which pQdType values a .zjsb source may have.
        /// </summary>
        private TemplateFileType _templateFileType;

        public CreateNewFile_Zcb(TemplateFileType templateFileType)
        {
            _templateFileType = templateFileType;
            InitializeComponent();
        }

        public string FilePath => txtBrowseFilePath.Text;
        /// <summary>
        /// Holds the .zjsb itself, or the extracted GcInfo file for a zip. It is null after any
        /// rejected pick.
        /// </summary>
        private string _importXmlPath;
        public string ImportXmlPath => _importXmlPath;
        public string ProjectName => txtProjectName.Text;

        /// <summary>
        /// 取消
        /// </summary>
        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void BtnConfirm_OnClick(object sender, RoutedEventArgs e)
        {
            // Unlike CreateNewFileZb_Zcb, the source file is mandatory here. The checks run in the
            // order source, name, path, so only the first missing field is reported.
            if (string.IsNullOrEmpty(txtSourceFile.Text))
            {
                FileVerification.WPFBase.UserControls.MessageBoxX.Warning("工程文件不能为空！");
                return;
            }
            if (string.IsNullOrEmpty(txtProjectName.Text))
            {
                FileVerification.WPFBase.UserControls.MessageBoxX.Warning("工程名不能为空！");
                return;
            }
            if (string.IsNullOrEmpty(txtBrowseFilePath.Text))
            {
                FileVerification.WPFBase.UserControls.MessageBoxX.Warning("文件保存路径不能为空！");
                return;
            }
            DialogResult = true;
            Close();
        }

        private void BtnBrowse_OnClick(object sender, RoutedEventArgs e)
        {
            // The save-path rule matches the other creation dialog. The name must end in .zcbgl in
            // any letter case; otherwise the previous path is kept and a warning is shown.
            var dialog = new System.Windows.Forms.SaveFileDialog
            {
                Filter = "|*.zcbgl"
            };
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (dialog.FileName.ToLower().EndsWith(".zcbgl"))
                {
                    txtBrowseFilePath.Text = dialog.FileName;
                }
                else
                {
                    FileVerification.WPFBase.UserControls.MessageBoxX.Warning("请选择的工程量清单管理软件文件！");
                }
            }
        }

        private void BtnSourceFileBrowse_OnClick(object sender, RoutedEventArgs e)
        {
            var dialog = new System.Windows.Forms.OpenFileDialog
            {
                Filter = "|*.zjsb;*.zip"
            };
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (dialog.FileName.ToLower().EndsWith(".zjsb"))
                {
                    XElement rootElement = XElement.Load(dialog.FileName);
                    string typeName = XmlHelper.GetXmlAttributeValue(rootElement, "pQdType");
                    // A BwZsGclqd template accepts only TjGcl or ZxGcl sources, and every other
                    // template accepts only BwGcl or ZsGcl. A rejected file clears both the shown
                    // path and ImportXmlPath.
                    if (_templateFileType == TemplateFileType.BwZsGclqd)
                    {
                        if (typeName != "TjGcl" && typeName != "ZxGcl")
                        { 
                            FileVerification.WPFBase.UserControls.MessageBoxX.Warning("只允许选择土建、保温和装饰的工程工程量文件！");
                            txtSourceFile.Text = "";
                            _importXmlPath = null;
                            return;
                        }
                    }
                    else
                    {
                        if (typeName != "BwGcl" && typeName != "ZsGcl")
                        { 
                            FileVerification.WPFBase.UserControls.MessageBoxX.Warning("只允许选择土建、保温和装饰的工程工程量文件！");
                            txtSourceFile.Text = "";
                            _importXmlPath = null;
                            return;
                        }
                    }


                    _importXmlPath = dialog.FileName;
                    txtSourceFile.Text = dialog.FileName;
                }
                else if (dialog.FileName.ToLower().EndsWith(".zip"))
                {
                    // Each zip gets its own folder under BaseDirectory\Filedata, named by a new
                    // GUID, so repeated picks extract into separate folders.
                    string tmpPath = AppDomain.CurrentDomain.BaseDirectory + "\\Filedata\\" + Guid.NewGuid().ToString();
                    bool ret = ZipHelper.UnZipFiles(dialog.FileName, tmpPath);
                    // A false return from UnZipFiles is treated as an invalid source and clears
                    // the selection.
                    if (ret == false)
                    {
                        FileVerification.WPFBase.UserControls.MessageBoxX.Warning("只允许选择土建、保温和装饰的工程工程量文件！");
                        txtSourceFile.Text = "";
                        _importXmlPath = null;
                        return;
                    }
                    // Prefers the first .xml in Haec\GcInfo and falls back to the first file of
                    // any name there. EnumerateFiles does not sort, so with several candidates the
                    // pick follows file-system order.
                    string importXmlPath = Directory.EnumerateFiles(tmpPath + "\\Haec\\GcInfo", "*.xml").FirstOrDefault();
                    if (string.IsNullOrEmpty(importXmlPath))
                    {
                        importXmlPath = Directory.EnumerateFiles(tmpPath + "\\Haec\\GcInfo", "*").FirstOrDefault();
                    }
                    string typeName = XmlHelper.GetXmlAttributeValue(XElement.Load(importXmlPath), "pQdType");
					// Zip contents must be TjGcl or ZxGcl whatever the template type, unlike the
					// .zjsb branch.
					if (typeName != "TjGcl" && typeName != "ZxGcl")
                    {
                        FileVerification.WPFBase.UserControls.MessageBoxX.Warning("只允许选择土建、保温和装饰的工程工程量文件！");
                        txtSourceFile.Text = "";
                        _importXmlPath = null;
                        return;
                    }
                    // The name is taken from the ei element under a Haec child of the root of the
                    // first .xml in Haec\EcbData. It overwrites whatever the user had typed.
                    string projectName = (XElement.Load(Directory.EnumerateFiles(tmpPath + "\\Haec\\EcbData", "*.xml").FirstOrDefault()).XPathSelectElement("Haec/ei").Value);
                    txtProjectName.Text = projectName;
                    // ImportXmlPath points at the extracted XML, while the text box shows the
                    // archive path the user picked.
                    _importXmlPath = importXmlPath;
                    txtSourceFile.Text = dialog.FileName;
                }
                else
                {
                    txtSourceFile.Text = "";
                    _importXmlPath = null;
                    FileVerification.WPFBase.UserControls.MessageBoxX.Warning("来源工程文件为工程量清单管理软件工程，只允许选择龙源PMS或海创工程量软件导出的土建、保温和装饰工程量文件！");
                }
            }
        }
    }
}
