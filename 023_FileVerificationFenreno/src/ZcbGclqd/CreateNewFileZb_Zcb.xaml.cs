/*
 * Dialog that collects a project name, a save path ending in .zcbgl and an optional source .zjsb
 * file to import. Each browse handler checks the picked file and either stores it or clears the
 * selection with a warning. The confirm handler requires only the name and the save path, then
 * sets DialogResult true so the caller can read FilePath, ProjectName and ImportXmlPath.
 * ImportXmlPath stays null unless a source file passed both the XML load and the type rule.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml.Linq;
using FileVerification.Common;

namespace FileVerification.Fenreno.ZcbGclqd
{
    /// <summary>
    /// CreateNewFileZb_Zcb.xaml 的交互逻辑
    /// </summary>
    public partial class CreateNewFileZb_Zcb
    {
        /// <summary>
        /// Set by the caller. It decides whether the source file's ftype attribute is checked at
        /// all.
        /// </summary>
        private TemplateFileType _templateFileType;

        public CreateNewFileZb_Zcb(TemplateFileType templateFileType)
        {
            _templateFileType = templateFileType;
            InitializeComponent();
        }

        public string FilePath => txtBrowseFilePath.Text;
        /// <summary>
        /// Set only after a source file passes validation, and reset to null whenever a pick is
        /// rejected.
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
            // The source file is not checked here, so confirming with no import is allowed and
            // leaves ImportXmlPath null. The name is checked before the path, so only the first
            // missing field is reported.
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
            // A true DialogResult tells the modal caller to read FilePath, ProjectName and
            // ImportXmlPath.
            DialogResult = true;
            Close();
        }

        private void BtnBrowse_OnClick(object sender, RoutedEventArgs e)
        {
            // The filter has an empty description and one pattern. The chosen name is still
            // checked afterwards, because the user can type any extension.
            var dialog = new System.Windows.Forms.SaveFileDialog
            {
                Filter = "|*.zcbgl"
            };
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The name is lower-cased before the test, so Proj.ZCBGL is accepted. A rejected
                // name keeps the previous path and only shows a warning.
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
                    // XElement.Load throws if the file is not well-formed XML; such a file is
                    // rejected with a warning.
                    XElement rootElement;
                    try
                    {
                        rootElement = XElement.Load(dialog.FileName);
                    }
                    catch (Exception)
                    {
                        FileVerification.WPFBase.UserControls.MessageBoxX.Warning("来源工程文件格式不正确！");
                        txtSourceFile.Text = "";
                        _importXmlPath = null;
                        return;
                    }
                    string typeName = XmlHelper.GetXmlAttributeValue(rootElement, "ftype");
                    // The ftype rule applies only when the template is not BwZsGclqd, and then
                    // only BwGcl or ZsGcl is accepted. For BwZsGclqd, every well-formed file
                    // passes.
                    if (_templateFileType != TemplateFileType.BwZsGclqd && (typeName != "BwGcl" && typeName != "ZsGcl"))
                    { 
                        FileVerification.WPFBase.UserControls.MessageBoxX.Warning("只允许选择土建、保温和装饰的工程工程量文件！");
                        txtSourceFile.Text = "";
                        _importXmlPath = null;
                        return;
                    }
                    // Reached only for a well-formed .zjsb that passed the type rule. The path is
                    // both shown and kept for import.
                    _importXmlPath = dialog.FileName;
                    txtSourceFile.Text = dialog.FileName;
                }
                else if (!dialog.FileName.ToLower().EndsWith(".zip"))
                {
                    // Only names ending in neither .zjsb nor .zip reach this branch. The previous
                    // selection is cleared before the warning.
                    txtSourceFile.Text = "";
                    _importXmlPath = null;
                    FileVerification.WPFBase.UserControls.MessageBoxX.Warning("来源工程文件为工程量清单管理软件工程，只允许选择龙源PMS或海创工程量软件导出的土建、保温和装饰工程量文件！");
                }
            }
        }
    }
}
