/*
 * Builds a dialog for adding or editing one package or project base-info entry. It generates
 * labelled text boxes from a list of ProjectBaseInfo field descriptions, then writes their values
 * into an XML configuration file. The constructor stores the field list, config type name,
 * base-info type, operation and file path, and sets the title. Window_Loaded builds the form into
 * _controlList. SaveBaseInfo reloads the configuration and calls InitBaseDataInfo to pick the
 * ConfigInfo and ParentInfo nodes. It then copies each box into a new or matching BaseInfo element
 * and saves the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using FileVerification.Business.DataManager;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// Interaction logic for AddOrUpdateProjectBaseInfoView.xaml
    /// </summary>
    public partial class AddOrUpdateProjectBaseInfoView : WindowBase
    {
        /// <summary>
        /// Passed to ConfigInfoManager and parsed as a TemplateFileType member name in
        /// InitBaseDataInfo, so it must name a member of that enum.
        /// </summary>
        private string _configTypeName;
        private string _baseInfoType;
        private string _operationType;
        private string _baseInfoConfigXmlPath;
        /// <summary>
        /// Root of the loaded configuration document; it is what gets saved back to
        /// _baseInfoConfigXmlPath.
        /// </summary>
        private XElement _baseInfoConfigData;
        /// <summary>
        /// ParentInfo node that receives new BaseInfo elements in add mode.
        /// </summary>
        private XElement _parentCfgData;
        /// <summary>
        /// BaseInfo elements searched by Guid in edit mode.
        /// </summary>
        private IEnumerable<XElement> _cfgList;
        /// <summary>
        /// Text boxes in display order; SaveBaseInfo reads values back from this list, not from the
        /// visual tree.
        /// </summary>
        private IList<Control> _controlList;

        private XElement _editData;

        /// <summary>
        /// In edit mode this must be set before the window loads, because Window_Loaded reads its
        /// Value attribute and SaveBaseInfo reads its Guid.
        /// </summary>
        public XElement EditData
        {
            get { return _editData; }
            set { _editData = value; }
        }

        private List<ProjectBaseInfo> _baseInfoList;
        /// <summary>
        /// Leaves _baseInfoList null, so Window_Loaded adds no fields.
        /// </summary>
        public AddOrUpdateProjectBaseInfoView()
        {
            this._configTypeName = string.Empty;
            this._baseInfoType = string.Empty;
            this._operationType = string.Empty;
            this._baseInfoConfigXmlPath = string.Empty;
            this._controlList = new List<Control>();
            this.InitializeComponent();
        }

        public AddOrUpdateProjectBaseInfoView(List<ProjectBaseInfo> projectBaseInfoList, string configTypeName, string baseInfoType, string operationType, string baseInfoConfigXmlPath)
        {
            this._configTypeName = string.Empty;
            this._baseInfoType = string.Empty;
            this._operationType = string.Empty;
            this._baseInfoConfigXmlPath = string.Empty;
            this._controlList = new List<Control>();
            this.InitializeComponent();
            this._baseInfoList = projectBaseInfoList;
            this._configTypeName = configTypeName;
            this._baseInfoType = baseInfoType;
            this._operationType = operationType;
            this._baseInfoConfigXmlPath = baseInfoConfigXmlPath;
            
            // Any type other than "PackageBase" gets a project title, and any operation other than
            // "Add" gets an edit title.
            if (this._baseInfoType == "PackageBase")
            {
                if (this._operationType == "Add")
                {
                    this.Title = "添加包信息";
                }
                else
                {
                    this.Title = "编辑包信息";
                }
            }
            else
            {
                if (this._operationType == "Add")
                {
                    this.Title = "添加项目信息";
                }
                else
                {
                    this.Title = "编辑项目信息";
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Leaves a 30-unit margin; labels take 25% and boxes 70% of the rest, so a 430-wide
            // window gives 100 and 280.
            double width = this.Width - 30;
            // A null or empty field list produces no controls at all, not even the leading "Value"
            // box.
            if (this._baseInfoList != null && this._baseInfoList.Count > 0)
            {
                //初始化章节编号界面
                if (this._operationType == "Add")
                {
                    //添加基本信息不存在章节编号;
                    AddTextBoxControl("Value", 50, "章节编号", "", false, width);
                }
                else
                {
                    // Edit mode pre-fills the box from EditData's "Value" attribute, so that
                    // attribute must exist.
                    AddTextBoxControl("Value", 50, "章节编号", EditData.Attribute("Value").Value, false, width);
                }
                foreach (var item in this._baseInfoList)
                {
                    if (this._operationType == "Add")
                    {
                        // A MaxLength that is null or 0 falls back to 50.
                        AddTextBoxControl(item.AttributeName, item.MaxLength.GetValueOrDefault() == 0 ? 50 : item.MaxLength.Value, item.Name, "", item.IsMark, width);
                    }
                    else
                    {
                        AddTextBoxControl(item.AttributeName, item.MaxLength.GetValueOrDefault() == 0 ? 50 : item.MaxLength.Value, item.Name, XmlHelper.GetXmlAttributeValue(EditData, item.AttributeName), item.IsMark, width);
                    }
                }

            }
        }

        /// <summary>
        /// The box's Name becomes the XML attribute name on save, and its Tag carries the mark
        /// flag.
        /// </summary>
        private void AddTextBoxControl(string attributeName, int maxLenth, string labName, string labValue, bool? isMark,double width)
        {
            TextBlock lab = new TextBlock();
            lab.Text = labName;
            lab.MinWidth = 0.25*width;
            lab.Height = 25;
            FieldTextBox txt = new FieldTextBox();
            // An empty value leaves the box with its default text.
            if (!string.IsNullOrEmpty(labValue))
            {
                txt.Text = labValue;
            }
            txt.MaxByteLength = maxLenth;
            txt.MinWidth = 0.7*width;
            txt.Name = attributeName;
            txt.Tag = isMark;
            txt.Height = 25;

            DockPanel dk = new DockPanel();
            dk.MinHeight = 40;
            dk.LastChildFill = true;
            // With LastChildFill the text box, added last, stretches over the space left of the
            // label.
            dk.Children.Add(lab);
            dk.Children.Add(txt);
            this.spProjectBaseInfo.Children.Add(dk);
            this._controlList.Add(txt);
        }

        /// <summary>
        /// Only requires at least one non-empty box; empty boxes are still written as empty
        /// attributes.
        /// </summary>
        private void SaveBaseInfo(object sender, RoutedEventArgs e)
        {
            //重载基本信息配置数据, 获取需要编辑的节点数据
            this._baseInfoConfigData = ConfigInfoManager.GetBaseInfoConfigData(_baseInfoConfigXmlPath, _configTypeName,_baseInfoType, out _parentCfgData,out _cfgList);
            // The attribute writes below apply to the nodes selected here, so this call must come
            // before them.
            InitBaseDataInfo();
            
            var markValue = string.Empty;
            if (this._operationType == "Add")
            {
                //添加操作各属性都为空
                var editXElement = new XElement("BaseInfo");
                // Each new entry gets a fresh Guid, which edit mode later uses to find it again.
                editXElement.SetAttributeValue("Guid", Guid.NewGuid().ToString());
                editXElement.SetAttributeValue("IsUse", "True");

                var b = false;
                foreach (var control in this._controlList)
                {
                    if (control is FieldTextBox)
                    {
                        var item = (FieldTextBox)control;
                        // Becomes true once any box has text, so the entry is rejected only when
                        // every box is empty.
                        b = b || !string.IsNullOrEmpty(item.Text);

                        editXElement.SetAttributeValue(control.Name!=null? control.Name.ToString():"", item.Text);
                        // Marked boxes are joined with commas in display order. For example,
                        // marked "x", unmarked "y" and marked "z" give "x,z". An empty first
                        // marked value is dropped, so "" then "z" gives "z".
                        if (item.Tag != null && !string.IsNullOrEmpty(item.Tag.ToString()) && Convert.ToBoolean(item.Tag))
                        {
                            if (string.IsNullOrEmpty(markValue))
                            {
                                markValue = item.Text;
                            }
                            else
                            {
                                markValue = markValue + "," + item.Text;
                            }
                        }
                    }
                }
                
                // Returns before anything is added or saved, keeping the dialog open.
                if (!b)
                {
                    MessageBoxX.Warning("有些项为空或者有些项输入格式错误！", null);
                    return;
                }
                editXElement.SetAttributeValue("MarkValue", markValue);

               // Appends to the ParentInfo node, so the new entry lands after existing BaseInfo
               // elements.
               this._parentCfgData.Add(editXElement);
            }
            else
            {
                // Matches the edited entry by Guid among the BaseInfo elements loaded for this
                // save, not the EditData instance itself.
                var modifyData = this._cfgList.FirstOrDefault(t => t.Attribute("Guid").Value == EditData.Attribute("Guid").Value);
                var j = false;
                foreach (var control in this._controlList)
                {
                    if (control is FieldTextBox)
                    {
                        var item = (FieldTextBox)control;
                        j = j || !string.IsNullOrEmpty(item.Text);

                        modifyData.SetAttributeValue(control.Name != null ? control.Name.ToString():"", item.Text);
                        if (item.Tag != null && !string.IsNullOrEmpty(item.Tag.ToString()) && Convert.ToBoolean(item.Tag))
                        {
                            if (string.IsNullOrEmpty(markValue))
                            {
                                markValue = item.Text;
                            }
                            else
                            {
                                markValue = markValue + "," + item.Text;
                            }
                        }
                    }
                }


                if (!j)
                {
                    MessageBoxX.Warning("有些项为空或者有些项输入格式错误！", null);
                    return;
                }

                modifyData.SetAttributeValue("MarkValue", markValue);
            }

            //保存配置文件
            _baseInfoConfigData.Save(_baseInfoConfigXmlPath);

            // Tells a caller that opened the dialog with ShowDialog that the file was saved.
            this.DialogResult = true;
            this.Close();
        }



        /// <summary>
        /// 初始化文件时 如果自定义模板就需要初始化都流程基本信息, 读取基本信息配置的第一个流程；
        /// 如果是已有的模板就需要获取已有模板所属流程基本信息配置；
        /// </summary>
        public void InitBaseDataInfo()
        {
            // The current bidder file's base-info configuration takes precedence over the one
            // loaded from disk.
            var baseInfoConfig = ProjectFileManager.CurrentBidderFileInfo.BaseInfoConfig;
           
            // Without it, the document loaded by ConfigInfoManager is kept unchanged.
            if (baseInfoConfig == null)
            {
                this._baseInfoConfigData = baseInfoConfig ?? this._baseInfoConfigData;
                return;
            }

            //流程基本信息配置跟模板关联；
            var fileType =  Enum.Parse(typeof(TemplateFileType), _configTypeName) !=null? ((int)Enum.Parse(typeof(TemplateFileType), _configTypeName)).ToString() : string.Empty;
            
            XElement cfg = null;
            //获取流程配置
            foreach (var xe in baseInfoConfig.Elements("ConfigInfo"))
            {
                // A missing FileType attribute is treated as an empty string.
                var value = xe.Attribute("FileType") != null ? xe.Attribute("FileType").Value : "";
                if (!string.IsNullOrEmpty(value))
                {
                    // A comma list such as "0,2" matches when one entry equals the enum's numeric
                    // value; otherwise the loop moves on without an exact comparison.
                    if (value.Contains(","))
                    {   //有响应则获取并退出循环
                        if (value.Split(',').Contains(fileType))
                        {
                            cfg = xe;
                            break;
                        }
                        continue;
                    }
                }
                // A single value must equal the numeric value exactly, such as "2" for a member
                // whose value is 2.
                if (fileType == value)
                {
                    cfg = xe;
                    break;
                }
            }

            // Uses the first ConfigInfo whose FileType contains the character "0" as a substring,
            // so "10" also qualifies.
            if (cfg == null)
            {
                //说明自定义模板或者流程类型中未做匹配：自定义模板属于投标文件模板，匹配投标文件模板流程。
                cfg = baseInfoConfig.Elements("ConfigInfo").FirstOrDefault(t => XmlHelper.GetXmlAttributeValue(t, "FileType").Contains("0"));
            }

            // 自定义模板或者流程类型中未做匹配 直接退出
            if (cfg == null)
            {
                this._baseInfoConfigData = baseInfoConfig;
                return;
            }

            //当前模板对应流程配置节点的第一个
            this._parentCfgData = cfg.Elements("ParentInfo").FirstOrDefault(t => t.Attribute("Type") != null && t.Attribute("Type").Value == this._baseInfoType);
            // When no ParentInfo has the requested Type, _parentCfgData becomes null and _cfgList
            // keeps the value set by ConfigInfoManager.
            if (this._parentCfgData != null)
            {
                this._cfgList = this._parentCfgData.Elements("BaseInfo").ToList();
            }
            
            this._baseInfoConfigData = baseInfoConfig;
        }
    }
}
