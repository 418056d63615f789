/*
 * A dialog that lists the base-info entries of one config type from an XML config file. From the
 * list the user can set a default entry, add, edit or delete entries, import or export the whole
 * config in encrypted form, and pick one entry to return through ChooseData. Init reloads the data
 * through ConfigInfoManager into xeBaseInfoConfig, XmRoot and baseInfoDetails, then rebuilds the
 * panel. Each change saves xeBaseInfoConfig to configPath and calls Init again. Every row's
 * hyperlinks carry the entry's Guid attribute in Tag, and GetCurrent uses it to find the matching
 * XML element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.CustomControls;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using HandyControl.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Documents;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    ///     ChooseProjectBaseInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class ChooseProjectBaseInfoView : WindowBase
    {
        //配置类型名称
        string configName = string.Empty;

        //基础信息类别
        string configType = string.Empty;

        //配置文件路径
        string configPath = string.Empty;

        //基础信息配置
        XElement xeBaseInfoConfig;

        //配置根节点
        XElement XmRoot;

        //基础信息明细
        IEnumerable<XElement> baseInfoDetails;

        /// <summary>
        /// 选择数据
        /// </summary>
        public XElement ChooseData { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        public ChooseProjectBaseInfoView()
        {
            // This constructor leaves configName, configType and configPath as empty strings, so
            // Init would query the config with empty values.
            InitializeComponent();

        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="configTypeName"></param>
        /// <param name="baseInfoType"></param>
        public ChooseProjectBaseInfoView(string configTypeName, string baseInfoType,string baseInfoConfigXmlPath)
        {
            InitializeComponent();
            configName = configTypeName;
            configType = baseInfoType;
            configPath = baseInfoConfigXmlPath;
            // Only the exact string "FbType" gets the tendering-out title; any other value,
            // including empty, gets the bidding title.
            if (configType == "FbType")
            {
                this.Title = "发包基础信息";
            }
            else
            {
                this.Title = "投标基础信息";
            }
        }

        /// <summary>
        /// 加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // Clearing first lets Init run again after every change without duplicating rows.
            this.spChooseProjectBaseInfo.Children.Clear();
            // The config element is returned, and the root and detail elements come back through
            // out parameters. The handlers below change these detail elements in place and then
            // save xeBaseInfoConfig.
            xeBaseInfoConfig = ConfigInfoManager.GetBaseInfoConfigData(this.configPath, this.configName, this.configType, out XmRoot, out baseInfoDetails);

            // Count() enumerates the sequence. A null or empty result leaves the panel blank.
            if (baseInfoDetails!=null&&baseInfoDetails.Count()>0)
            {
                foreach (var projectBaseInfo in baseInfoDetails)
                {
                    AddDataControl(projectBaseInfo.Attributes());
                }
            }
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The dialog gets the current bidder's ProjectBaseInfoList filtered to this config
            // type, plus the mode string for creating a new entry.
            AddOrUpdateProjectBaseInfoView view = new AddOrUpdateProjectBaseInfoView((from a
                                                                                      in ProjectFileManager.CurrentBidderFileInfo.ProjectBaseInfoList
                                                                                          where a.AttributeType == this.configType
                                                                                          select a).ToList(), this.configName, this.configType, "新建", this.configPath);

            view.Owner = this;
            view.ShowDialog();
            // The list is reloaded only when the dialog was accepted, because the dialog may have
            // written to the config file.
            if (view.DialogResult == true)
            {
                Init();
            }
        }

        /// <summary>
        /// 导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            var frm = new System.Windows.Forms.OpenFileDialog();
            frm.Filter = "基础信息配置|*.fvc";
            frm.ShowDialog();
            // The dialog result is not checked; an empty FileNames array stands for a cancelled
            // dialog.
            if (frm.FileNames.Length != 0)
            {
                if (!FileHelper.CheckExtension(frm.FileName, frm.Filter))
                {
                    MessageBoxX.Warning("文件类型不正确。", null);
                    return;
                }
                string selectedPath = frm.FileName;
                string tempPath;
                // A plain XML file is used directly. Otherwise it is decrypted into a uniquely
                // named temporary XML file under the application's Temp folder.
                if (XmlHelper.IsXmlFile(selectedPath))
                {
                    tempPath = selectedPath;
                }
                else
                {
                    tempPath = AppDomain.CurrentDomain.BaseDirectory + @"Temp\" + Guid.NewGuid().ToString() + ".temp.xml";
                    int result = FileEncryptTool.DecryptFile(selectedPath, tempPath, "<file-encryption-key>", true);
                    // A result of -404 is treated as failure, and any partly written temp file is
                    // removed before the error is shown.
                    if (result == -404)
                    {
                        if (File.Exists(tempPath))
                            File.Delete(tempPath);
                        MessageBoxX.Error("文件导入失败。", null);
                        return;
                    }
                }

                // When no config file exists yet, the imported file becomes the config as a whole.
                // This branch shows no message and does not call Init.
                if (!File.Exists(configPath))
                {
                    File.Copy(tempPath, configPath, true);
                }
                else
                {
                    // An existing config is merged with the imported data rather than replaced.
                    // The temp file is then removed and the list rebuilt.
                    ConfigInfoManager.ImportBaseInfoConfigData(tempPath, this.configPath);
                    if (File.Exists(tempPath))
                        File.Delete(tempPath);
                    MessageBoxX.Info("配置文件导入成功。", null);
                    Init();
                }
            }
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            var frm = new System.Windows.Forms.SaveFileDialog();
            frm.Filter = "基础信息配置|*.fvc";
            if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!FileHelper.CheckExtension(frm.FileName, frm.Filter))
                {
                    MessageBoxX.Warning("文件类型不正确。", null);
                    return;
                }

                // The config file on disk is re-read rather than the in-memory element, saved to a
                // temp XML file, and encrypted into the chosen path.
                string tempPath = AppDomain.CurrentDomain.BaseDirectory + @"Temp\" + Guid.NewGuid().ToString() + ".temp.xml";
                string savePath = frm.FileName;
                if (File.Exists(this.configPath))
                {
                    var element = XElement.Load(this.configPath);
                    if (element != null)
                    {
                        element.Save(tempPath);
                        int result = FileEncryptTool.EncryptFile(tempPath, savePath, "<file-encryption-key>", true);
                        // The temp file is deleted before the result is checked, so no unencrypted
                        // copy stays behind on success or failure.
                        if (File.Exists(tempPath))
                            File.Delete(tempPath);
                        if (result == -404)
                        {
                            MessageBoxX.Error("文件导出失败。", null);
                            return;
                        }
                        MessageBoxX.Info("文件导出成功。", null);
                        return;
                    }
                    MessageBoxX.Error("配置文件异常。", null);
                    return;
                }
                else
                {
                    MessageBoxX.Error("配置文件不存在。", null);
                    return;
                }
            }
        }

        /// <summary>
        /// 添加数据控件
        /// </summary>
        /// <param name="attributes"></param>
        private void AddDataControl(IEnumerable<XAttribute> attributes)
        {
            // Row sizes come from the window width. For example, a Width of 600 gives rows at
            // least 530 wide, a separator at least 525 wide, and a name column at least 424 wide.
            double width = this.Width - 70;
            //创建大分割线
            Border borderSign = new Border();
            borderSign.MinWidth = width - 5;
            borderSign.BorderThickness = new Thickness(0.5);
            borderSign.BorderBrush = Brushes.Gray;
            this.spChooseProjectBaseInfo.Children.Add(borderSign);

            StackPanel sp = new StackPanel();
            sp.Orientation = Orientation.Vertical;
            sp.MinWidth = width;

            //创建第一行
            DockPanel dp = new DockPanel();
            dp.LastChildFill = true;

            TextBlock tbk = new TextBlock();
            tbk.MinWidth = width * 0.8;
            // FirstOrDefault yields null when the Name attribute is missing, which leaves the text
            // empty.
            tbk.Text = (from x in attributes where x.Name == "Name" select x.Value).FirstOrDefault();
            dp.Children.Add(tbk);

            DockPanel dpright = new DockPanel();
            dpright.HorizontalAlignment = HorizontalAlignment.Right;

            // The Guid value is attached to every hyperlink in this row; the click handlers read
            // it back from Tag to locate the element.
            string tag = (from x in attributes where x.Name == "Guid" select x.Value).FirstOrDefault();

            // The set-default link appears for every entry whose IsDefaultSelected is not "1",
            // including entries without the attribute.
            if ((from x in attributes where x.Name == "IsDefaultSelected" select x.Value).FirstOrDefault() != "1")
            {
                Label label11 = new Label();
                Hyperlink lbl11 = new Hyperlink(new Run("默认选择"));
                lbl11.Tag = tag;
                lbl11.Click += Default_Click;
                label11.Content = lbl11;
                dpright.Children.Add(label11);
            }

            Label label1 = new Label();
            Hyperlink lbl1 = new Hyperlink(new Run("编辑"));
            lbl1.Tag = tag;
            lbl1.Click += Edit_Click;
            label1.Content = lbl1;
            dpright.Children.Add(label1);

            Label label2 = new Label();
            Hyperlink lbl2 = new Hyperlink(new Run("删除"));
            lbl2.Tag = tag;
            lbl2.Click += Delete_Click;
            label2.Content = lbl2;
            dpright.Children.Add(label2);

            Label label3 = new Label();
            Hyperlink lbl3 = new Hyperlink(new Run("导出"));
            lbl3.Tag = tag;
            lbl3.Click += Export_Click;
            label3.Content = lbl3;
            label3.HorizontalAlignment = HorizontalAlignment.Right;
            dpright.Children.Add(label3);

            // The action panel is added last, and LastChildFill is true, so it takes the remaining
            // width while right-aligned.
            dp.Children.Add(dpright);

            sp.Children.Add(dp);

            //创建第二行
            DockPanel dp1 = new DockPanel();
            dp1.LastChildFill = true;
            TextBlock tbk1 = new TextBlock();
            // The second line shows the entry's Value attribute under its name.
            tbk1.Text = (from x in attributes where x.Name == "Value" select x.Value).FirstOrDefault();
            dp1.Children.Add(tbk1);

            sp.Children.Add(dp1);
            this.spChooseProjectBaseInfo.Children.Add(sp);
        }

        /// <summary>
        /// 设置默认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Default_Click(object sender, RoutedEventArgs e)
        {
            string guid = ((Hyperlink)sender).Tag.ToString();
            if (baseInfoDetails != null && baseInfoDetails.Count() > 0)
            {
                // All current defaults are cleared first, so after this step only the clicked
                // entry among the details carries "1".
                var nodes = baseInfoDetails.Where(t => t.Attribute("IsDefaultSelected").Value == "1").ToList();
                if (nodes != null && nodes.Count() > 0)
                {
                    foreach (var item in nodes)
                    {
                        item.SetAttributeValue("IsDefaultSelected", "0");
                    }
                }

                var xeCurrent = GetCurrent(guid);
                if (xeCurrent != null)
                {
                    xeCurrent.SetAttributeValue("IsDefaultSelected", "1");
                }
                // Saving and then calling Init rebuilds the rows, so the new default loses its
                // set-default link.
                xeBaseInfoConfig.Save(this.configPath);
                Init();
            }
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            // This uses the same dialog as adding, but in edit mode, with EditData set to the
            // clicked entry's element.
            var view = new AddOrUpdateProjectBaseInfoView((from a
                                            in ProjectFileManager.CurrentBidderFileInfo.ProjectBaseInfoList
                                                           where a.AttributeType == this.configType
                                                           select a).ToList(), this.configName, this.configType, "编辑", this.configPath);
            string guid = ((Hyperlink)sender).Tag.ToString();
            view.EditData = GetCurrent(guid);
            view.Owner = this;
            view.ShowDialog();
            if (view.DialogResult == true)
            {
                Init();
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is removed unless the user confirms.
            if (MessageBoxX.Question("确定要删除吗？", null))
            {
                string guid = ((Hyperlink)sender).Tag.ToString();
                var xdelete = GetCurrent(guid);
                if (xdelete != null)
                {
                    // Remove detaches the element from its tree; the following Save writes the
                    // config without it.
                    xdelete.Remove();
                    xeBaseInfoConfig.Save(this.configPath);
                    //重新赋值当前项目的基础信息对象信息
                    ProjectFileManager.CurrentBidderFileInfo.BaseInfoConfig = xeBaseInfoConfig;
                    Init();
                }
            }
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Export_Click(object sender, RoutedEventArgs e)
        {
            string guid = ((Hyperlink)sender).Tag.ToString();
            // Despite the "export" label, this returns the clicked entry to the caller. The caller
            // reads ChooseData after the dialog result comes back true.
            ChooseData = GetCurrent(guid);
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// 获取选中的数据
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        private XElement GetCurrent(string guid)
        {
            XElement xCurrent = null;
            // The result is null when there are no details or no Guid matches; if several entries
            // share a Guid, the first one is returned.
            if (baseInfoDetails != null && baseInfoDetails.Count() > 0)
            {
                xCurrent = baseInfoDetails.Where(t => t.Attribute("Guid").Value == guid).FirstOrDefault();
            }
            return xCurrent;
        }
    }
}
