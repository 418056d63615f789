/*
 * Drives a cascading picker for personnel qualification rows and appends each confirmed choice as
 * a new row of a project table. The table id given to Init is matched against four fixed id
 * arrays, and that match picks which option lists, labels and save layout apply. Init fills the
 * first-level list and calls ChangedQualificationsEngineers, which fills the type list.
 * ChangedQualificationsEngineersType, ChangedLevel and the private Update methods then fill the
 * level and specialty inputs and set their visibility. ConfirmSave builds a name-to-value row from
 * the chosen options and typed text, refuses it when an existing row already holds the same pairs,
 * and otherwise adds it; the project-type flag set in Init changes several of these branches.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.PelterixZgys
{
    /// <summary>
    /// 主要人员资质信息
    /// </summary>
    public class QualificationsEngineersViewModel_PelterixZgys : QualificationsEngineersViewModel
    {
        /// <summary>
        /// 是否为YJG类型工程
        /// </summary>
        private bool _isYllhgczcb;

        /// <summary>
        /// 来自工程建设公司的表
        /// </summary>
        private string[] _pelterixFixedTable = { "TABLE_0D1F35A2-C927-4CB3-B63B-F6E58DE49A2B",
            "TABLE_1906320B-52F3-4A62-8217-7C7A046C1E14",
            "TABLE_AA97352F-76A8-4EB2-8B1C-71414B74053E",
            "TABLE_55B10943-2482-435B-B579-DED62D469A09",
                "TABLE_C7565A53-A22E-4E34-89E6-0CACB5815917"
        };

        /// <summary>
        /// 来自水土保持所的表
        /// </summary>
        private string[] _stbcsFixedTable = { "TABLE_01C40800-37EE-42BC-A4AF-356548548046",
            "TABLE_4CB5B8AE-4BDB-402A-A0E6-E47778A712F4",
            "TABLE_F1062245-CBA8-4F6F-A0C4-5A4576EAF9DA"
        };

        /// <summary>
        /// 来自热工所的表
        /// </summary>
        private string[] _xarjsFixedTable = { "TABLE_CF419DEC-05B8-4C40-B99B-70C10A9517D1",
            "TABLE_5D8E2B03-6236-497B-AD03-CC5BE282CAB5",
            "TABLE_EFF5CF01-06C8-4E68-A127-6A98B47F248E",
            "TABLE_E5CFD423-1070-46D1-A09D-22985C2C76C1",
            "TABLE_E502BE1C-5732-433E-A880-004AFB0A769A"
        };

        /// <summary>
        /// 电能质量
        /// </summary>
        private string[] _dnzlFixedTable = { "TABLE_FC6B80CA-C336-4AB5-9579-08B54393A202",
            "TABLE_B1985C0F-F4C2-4F13-B8AC-CCFC82027A6E",
            "TABLE_BB46BC79-2A74-404D-9BAC-52817CAD790E",
            "TABLE_2408F147-4F39-457B-AEA9-D7CF80937EB9",
            "TABLE_F602204A-DF22-4971-A48A-74DAC452C3DF"
        };

        /// <summary>
        /// Both services go straight to the base view model and nothing here depends on the table,
        /// so _projectEditInfo, _tableId and the project-type flag hold nothing useful until Init
        /// has run.
        /// </summary>
        public QualificationsEngineersViewModel_PelterixZgys(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        /// <summary>
        /// 是否为YJG类型工程
        /// </summary>
        private bool isYllhgczcb
        {
            get { return _isYllhgczcb; }
            set
            {
                // Returning on an equal value means OnPropertyChanged fires only on a real change,
                // so repeated Init calls for the same project raise no notification.
                if (_isYllhgczcb == value)
                {
                    return;
                }
                _isYllhgczcb = value;
                OnPropertyChanged("isYllhgczcb");
            }
        }
        /// <summary>
        /// 初始化加载数据
        /// </summary>
        /// <param name="projectEditInfo">工程数据</param>
        /// <param name="tableId">当前表格</param>
        public override void Init(ProjectEditInfo projectEditInfo, string tableId)
        {
            //初始化工程数据
            _projectEditInfo = projectEditInfo;
            //当前表格
            _tableId = tableId;


            // Stays null when _tableId is in none of the four arrays. That skips the list setup at
            // the end and leaves every input as the base class left it, apart from the three
            // inputs collapsed just below.
            SelectInfo selectInfo = null;
            //企业类型
            QyTypeVisibility = Visibility.Collapsed;
            //企业等级
            QyLevelVisibility = Visibility.Collapsed;
            //专业
            SpecialitiesVisibility = Visibility.Collapsed;

            //是否为YJG类型工程
            ProjectNumberInfo item = projectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == "PROJECTTYPE");
            // The flag is true only when a PROJECTTYPE number entry exists and its value is
            // exactly "YJG"; a missing entry, a null value or a different spelling or case all
            // give false. It is set again on every Init, so a reused view model does not keep the
            // previous project's value.
            if (item != null && item.Value == "YJG")
            {
                isYllhgczcb = true;
            }
            else
            {
                isYllhgczcb = false;
            }
            //工程建设公司
            if (_pelterixFixedTable.Contains<string>(_tableId))
            {
                // For the first array the label stays "企业" and Title is not set here, so the base
                // class's Title remains unless the YJG override further down applies; the other
                // three groups all set Title to "检测人员".
                QyTitle = "企业";
                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "TABLE_E2759976-0C65-38BD-6252-0438C87CECC1");

                // The option is added to the shared SelectInfo inside CurrentProjectInfo, not to a
                // copy, so it stays there for later Init calls; the Any check keeps repeated calls
                // from adding a second "其他单位" entry.
                if (selectInfo != null && !selectInfo.OptionList.Any(x => x.Value == "其他单位"))
                {
                    selectInfo.OptionList.Add(new OptionInfo() { Idx = 4, Value = "其他单位" });
                }
            }
            //水土保持
            else if (_stbcsFixedTable.Contains<string>(_tableId))
            {
                // Only the second array uses "单位" as the first-level label; the other groups use
                // "企业".
                QyTitle = "单位";
                Title = "检测人员";
                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "TABLE_BBB7C4AB-ED45-B67E-9337-A83E0B9233F9");
            }
            //热工
            else if (_xarjsFixedTable.Contains<string>(_tableId))
            {
                QyTitle = "企业";
                Title = "检测人员";
                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "TABLE_A17630FB-DDA2-65CC-FADF-5EA622BDB8C1");
            }
            //电能质量
            else if (_dnzlFixedTable.Contains<string>(_tableId))
            {
                QyTitle = "企业";
                Title = "检测人员";
                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "TABLE_A718F205-B47C-4F9C-A76C-93B6D748F48B");
            }

            // Runs after the group branches and overrides their choice: for the first and fourth
            // arrays a YJG project takes its first-level options from a different list and gets
            // the same titles. For a table in the first array, "其他单位" has by then been added to
            // the earlier list, which is then not the one shown.
            if (_pelterixFixedTable.Contains<string>(_tableId) || _dnzlFixedTable.Contains<string>(_tableId))
            {
                if (isYllhgczcb)
                {
                    QyTitle = "企业";
                    Title = "检测人员";
                    selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "TABLE_9991C178-FE6D-48B7-BB7F-531473B71492");
                }
            }
            // The options are copied into a new list, so edits to QualificationsEngineersList do
            // not reach the shared SelectInfo. The first option is preselected, and the type list
            // is filled at once by calling ChangedQualificationsEngineers directly, because the
            // selection is set here in code.
            if (selectInfo != null)
            {
                //初始化选项
                QualificationsEngineersList = new List<OptionInfo>(selectInfo.OptionList);
                //默认选中
                QualificationsEngineersInfo = QualificationsEngineersList.FirstOrDefault();
                //选择后修正UI显示
                ChangedQualificationsEngineers();
            }
        }

        /// <summary>
        /// 资质类别调整
        /// </summary>
        public override void ChangedQualificationsEngineers()
        {
            // Chooses the option list for the type input from the selected first-level value and
            // the table group. Nothing happens when no first-level option is selected or the table
            // is in no array. In every branch QyTypeList is replaced only when the lookup finds a
            // SelectInfo, so a failed lookup leaves the previous type options in place, yet the
            // type input is still made visible.
            SelectInfo selectInfo = null;
            if (QualificationsEngineersInfo != null)
            {
                //工程建设公司
                if (_pelterixFixedTable.Contains<string>(_tableId))
                {
                    // Three exact value matches pick their own lists; any other value falls to the
                    // last lookup, so a first-level option whose text differs even slightly gets
                    // that last list.
                    if (QualificationsEngineersInfo != null)
                    {
                        //是工程建设公司
                        if (QualificationsEngineersInfo.Value == "工程建设公司")
                        {
                            selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "TABLE_EEFA922D-1A09-FDB8-D251-48751C6625C2");
                        }
                        else if (QualificationsEngineersInfo.Value == "zalsania（流域水电站）")
                        {
                            selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "TABLE_C62E543C-9509-49B9-F4C6-8CE8A3E35F9E");
                        }
                        //或者其他单位
                        else if (QualificationsEngineersInfo.Value == "其他单位")
                        {
                            selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "TABLE_B63BE55A-FC37-72C0-659B-5D0B53D9BD92");
                        }
                        else
                        {
                            selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "TABLE_87A6E15D-0C61-E756-CB9C-8CAC78E53DE4");
                        }

                        if (selectInfo != null)
                        {
                            QyTypeList = new List<OptionInfo>(selectInfo.OptionList);
                        }
                        QyTypeVisibility = Visibility.Visible;
                    }
                }
                //水土保持
                else if (_stbcsFixedTable.Contains<string>(_tableId))
                {
                    if (QualificationsEngineersInfo != null)
                    {
                        // For the second array the type list does not depend on which first-level
                        // value is chosen; the same list is used for every value, and the chosen
                        // type is not cleared.
                        selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "TABLE_29A75778-53AA-5555-6E23-9B54914824E8");
                        if (selectInfo != null)
                        {
                            QyTypeList = new List<OptionInfo>(selectInfo.OptionList);
                        }
                        QyTypeVisibility = Visibility.Visible;
                    }
                }
                //热工
                else if (_xarjsFixedTable.Contains<string>(_tableId))
                {
                    // "其他单位" uses one fixed list; any other value must match both the fixed Id and
                    // a Name equal to the selected value, so the Name narrows the entries with
                    // that Id to the one named like the selection, and a value with no same-named
                    // entry finds nothing.
                    if (QualificationsEngineersInfo.Value == "其他单位")
                    {
                        selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "TABLE_E4112436-D067-26E0-F7CB-0ED3DABCBEA1");
                    }
                    else
                    {
                        selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == QualificationsEngineersInfo.Value && a.Id == "TABLE_FFCF06E9-98D7-8956-2065-9F59C0B8C8A6");
                    }
                    if (selectInfo != null)
                    {
                        QyTypeList = new List<OptionInfo>(selectInfo.OptionList);
                    }
                    // Unlike the first two groups, this group and the next clear the chosen type
                    // and the typed specialty whenever the selected value is non-empty, so a type
                    // picked for the previous first-level value does not carry over.
                    if (!string.IsNullOrEmpty(QualificationsEngineersInfo.Value))
                    {
                        QyTypeInfo = null;
                        ZyInfo = "";
                    }
                    QyTypeVisibility = Visibility.Visible;
                }
                //电能质量
                else if (_dnzlFixedTable.Contains<string>(_tableId))
                {
                    // Same rules as the third array, with its own list for values other than
                    // "其他单位"; the "其他单位" lookup uses the same Id as the third array.
                    if (QualificationsEngineersInfo.Value == "其他单位")
                    {
                        selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "TABLE_E4112436-D067-26E0-F7CB-0ED3DABCBEA1");
                    }
                    else
                    {
                        selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == QualificationsEngineersInfo.Value && a.Id == "TABLE_AE104084-03D3-339E-F225-7F08A0916CBB");
                    }
                    if (selectInfo != null)
                    {
                        QyTypeList = new List<OptionInfo>(selectInfo.OptionList);
                    }
                    if (!string.IsNullOrEmpty(QualificationsEngineersInfo.Value))
                    {
                        QyTypeInfo = null;
                        ZyInfo = "";
                    }
                    QyTypeVisibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 资质类型调整
        /// </summary>
        public override void ChangedQualificationsEngineersType()
        {
            //工程建设公司
            if (_pelterixFixedTable.Contains<string>(_tableId))
            {
                // Each table group has its own rules for the level and specialty inputs; a table
                // id in no array gets no update when the type changes.
                UpdateQualificationsEngineersType_pelterix();
            }
            //水土保持
            else if (_stbcsFixedTable.Contains<string>(_tableId))
            {
                UpdateQualificationsEngineersType_stbcs();
            }
            //热工
            else if (_xarjsFixedTable.Contains<string>(_tableId))
            {
                UpdateQualificationsEngineersType_xarjs();
            }
            //电能质量
            else if (_dnzlFixedTable.Contains<string>(_tableId))
            {
                UpdateQualificationsEngineersType_dnzl();
            }
        }

        private void UpdateQualificationsEngineersType_pelterix()
        {
            // Each Update method returns without touching any input when no type is selected, so
            // the previous level and specialty state stays on screen.
            if (QyTypeInfo == null)
                return;
            // Every dependent input is reset first: level and specialty selections, lists and
            // typed text are cleared and hidden, so each case below only has to switch on what it
            // needs and nothing from an earlier type survives.
            SpecialitiesVisibility = Visibility.Collapsed;
            SpecialitiesList = null;
            SpecialitiesInfo = null;
            SpecialitiesComboxVisibility = Visibility.Collapsed;
            ZyInfoVisibility = Visibility.Collapsed;

            SpecialitiesComboxVisibility = Visibility.Collapsed;
            QyLevelVisibility = Visibility.Collapsed;
            QyLevelInfo = null;
            QyLevelList = null;
            LevelInfo = "";
            ZyInfo = "";
            SelectInfo selectInfo = null;
            string zyType;
            switch (QyTypeInfo.Value)
            {
                //施工企业
                case "施工企业":
                    SpecialitiesComboxVisibility = Visibility.Visible;
                    // The specialty list also depends on the first-level value: "工程建设公司" uses its
                    // own list, and every other value, including no selection, uses the default
                    // one. ChangedLevel repeats the same choice.
                    zyType = "TABLE_32638E32-923F-4113-43EC-8C4A76AE3C7B";
                    if (QualificationsEngineersInfo != null)
                    {
                        if (QualificationsEngineersInfo.Value == "工程建设公司")
                        {
                            zyType = "TABLE_D6DA25F6-08E2-2419-4C19-527F22B9EF13";
                        }
                    }
                    selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == zyType);

                    if (selectInfo != null)
                    {
                        SpecialitiesVisibility = Visibility.Visible;
                        // With a single option it is preselected; with two or more the selection
                        // stays null, and because the specialty combo box is visible the save
                        // guard blocks saving until the user picks one.
                        SpecialitiesList = new List<OptionInfo>(selectInfo.OptionList);
                        //如果只有一个选项默认处理
                        SpecialitiesInfo = SpecialitiesList.Count == 1 ? SpecialitiesList.FirstOrDefault() : null;

                        SpecialitiesComboxVisibility = Visibility.Visible;

                        //资质类型、专业赋值，添加联动关系使用
                        QyLevelIdx = 4;
                        SpecialitiesIdx = 2;
                    }

                    break;
                //按联动的等级处理
                case "组织检测企业":
                case "非“melbebex”公司申报人员":
                    // For these two types the level list comes from the SelectInfo whose Id is the
                    // type option's LevelId, and no level is preselected. Once a level is chosen,
                    // ChangedLevel fills the specialty list for "非“melbebex”公司申报人员" but not for
                    // "组织检测企业".
                    selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == QyTypeInfo.LevelId);
                    if (selectInfo != null)
                    {
                        LevelInfoComboxVisibility = Visibility.Visible;
                        QyLevelList = new List<OptionInfo>(selectInfo.OptionList);
                        QyLevelInfo = null;
                        QyLevelVisibility = Visibility.Visible;
                        QyLevelIdx = 2;
                    }
                    break;
                // For "学会" the specialty is typed freely into ZyInfo, and the combo box stays
                // hidden, so the save guard does not demand a selected specialty.
                case "学会":
                    SpecialitiesVisibility = Visibility.Visible;
                    QyLevelIdx = 4;
                    SpecialitiesIdx = 2;
                    SpecialitiesList = null;
                    SpecialitiesInfo = null;
                    SpecialitiesComboxVisibility = Visibility.Collapsed;
                    ZyInfoVisibility = Visibility.Visible;
                    ZyInfo = "";
                    ZyInfoEnabled = true;
                    break;
                case "学校":
                    SpecialitiesVisibility = Visibility.Visible;
                    //资质类型、专业赋值，添加联动关系使用
                    QyLevelIdx = 4;
                    SpecialitiesIdx = 2;
                    SpecialitiesList = null;
                    SpecialitiesInfo = null;
                    SpecialitiesComboxVisibility = Visibility.Collapsed;
                    ZyInfoVisibility = Visibility.Visible;
                    // For "学校" a YJG project gets an empty, editable specialty field; any other
                    // project gets the fixed value "/" with the field locked, and that "/" is what
                    // ToThreeRowSave writes as the specialty.
                    if (isYllhgczcb)
                    {
                        ZyInfo = "";
                        ZyInfoEnabled = true;
                    }
                    else
                    {
                        ZyInfo = "/";
                        ZyInfoEnabled = false;
                    }
                    break;
                //或者以下列表中的情况
                default:
                    // Types not listed above fall back to the first-level value: "工程建设公司" and
                    // "zalsania（流域水电站）" each load a fixed specialty list, and any other value,
                    // "其他单位" included, shows the free-text specialty field instead.
                    switch (QualificationsEngineersInfo.Value)
                    {
                        //是工程建设公司
                        case "工程建设公司":
                            {
                                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "TABLE_D6DA25F6-08E2-2419-4C19-527F22B9EF13");

                                if (selectInfo != null)
                                {
                                    SpecialitiesVisibility = Visibility.Visible;
                                    SpecialitiesList = new List<OptionInfo>(selectInfo.OptionList);
                                    SpecialitiesInfo = SpecialitiesList.Count == 1 ? SpecialitiesList.FirstOrDefault() : null;
                                    SpecialitiesComboxVisibility = Visibility.Visible;

                                    //资质类型、专业赋值，添加联动关系使用
                                    QyLevelIdx = 4;
                                    SpecialitiesIdx = 2;
                                }
                            }
                            break;
                        case "zalsania（流域水电站）":
                            {
                                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == "TABLE_D45EA31D-2828-FB6F-5597-EDE58C113FC9");
                                if (selectInfo != null)
                                {
                                    SpecialitiesVisibility = Visibility.Visible;
                                    SpecialitiesList = new List<OptionInfo>(selectInfo.OptionList);
                                    SpecialitiesInfo = SpecialitiesList.Count == 1 ? SpecialitiesList.FirstOrDefault() : null;
                                    SpecialitiesComboxVisibility = Visibility.Visible;

                                    //资质类型、专业赋值，添加联动关系使用
                                    QyLevelIdx = 4;
                                    SpecialitiesIdx = 2;
                                }
                            }
                            break;
                        //包括其他单位
                        default:
                            // The free-text field is shown with ZyInfo already cleared to "" by
                            // the reset above, so the user starts from an empty specialty.
                            SpecialitiesVisibility = Visibility.Visible;
                            QyLevelIdx = 4;
                            SpecialitiesIdx = 2;
                            SpecialitiesList = null;
                            SpecialitiesInfo = null;
                            SpecialitiesComboxVisibility = Visibility.Collapsed;
                            ZyInfoVisibility = Visibility.Visible;
                            break;
                    }
                    break;
            }
        }

        private void UpdateQualificationsEngineersType_stbcs()
        {
            // Same reset as for the first array, so no level or specialty state from the previous
            // type survives.
            if (QyTypeInfo == null)
                return;
            SpecialitiesVisibility = Visibility.Collapsed;
            SpecialitiesList = null;
            SpecialitiesInfo = null;
            SpecialitiesComboxVisibility = Visibility.Collapsed;
            ZyInfoVisibility = Visibility.Collapsed;

            SpecialitiesComboxVisibility = Visibility.Collapsed;
            QyLevelVisibility = Visibility.Collapsed;
            QyLevelInfo = null;
            QyLevelList = null;
            LevelInfo = "";
            ZyInfo = "";
            // For the second array the type option's LevelId names a specialty list rather than a
            // level list. When that list exists it is shown with the single-option preselect rule,
            // and the later branches are skipped.
            FileVerification.Model.SelectInfo selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == QyTypeInfo.LevelId);

            if (selectInfo != null)
            {
                SpecialitiesVisibility = Visibility.Visible;
                SpecialitiesList = new List<OptionInfo>(selectInfo.OptionList);
                SpecialitiesInfo = SpecialitiesList.Count == 1 ? SpecialitiesList.FirstOrDefault() : null;
                SpecialitiesComboxVisibility = Visibility.Visible;

                //资质类型、专业赋值，添加联动关系使用
                QyLevelIdx = 4;
                SpecialitiesIdx = 2;
                return;
            }

            // Without a linked list, "其他单位" opens the free-text specialty field; any other type
            // leaves both specialty inputs hidden, so that row is saved with the ZyInfo cleared to
            // "" above.
            if (QyTypeInfo.Value == "其他单位")
            {
                SpecialitiesVisibility = Visibility.Visible;
                //等级
                QyLevelIdx = 4;
                SpecialitiesIdx = 2;
                SpecialitiesList = null;
                SpecialitiesInfo = null;
                SpecialitiesComboxVisibility = Visibility.Collapsed;
                ZyInfoVisibility = Visibility.Visible;
                return;
            }

            // The final fallback sets the same index values as the other branches and hides both
            // specialty inputs.
            QyLevelIdx = 4;
            SpecialitiesIdx = 2;
            SpecialitiesList = null;
            SpecialitiesInfo = null;
            SpecialitiesComboxVisibility = Visibility.Collapsed;
            ZyInfoVisibility = Visibility.Collapsed;
        }

        private void UpdateQualificationsEngineersType_xarjs()
        {
            if (QyTypeInfo == null)
                return;
            SpecialitiesVisibility = Visibility.Collapsed;
            SpecialitiesList = null;
            SpecialitiesInfo = null;
            SpecialitiesComboxVisibility = Visibility.Collapsed;
            ZyInfoVisibility = Visibility.Collapsed;
            SpecialitiesComboxVisibility = Visibility.Collapsed;
            QyLevelVisibility = Visibility.Collapsed;
            QyLevelInfo = null;
            QyLevelList = null;
            LevelInfo = "";
            ZyInfo = "";

            // "学会" and "学校" skip the level entirely and use the typed specialty: "学会" leaves it
            // empty and editable, while "学校" sets "/" and locks it. Unlike the first array, "学校"
            // is locked here whatever the project type.
            if (QyTypeInfo.Value == "学会")
            {
                SpecialitiesIdx = 2;
                LevelInfoComboxVisibility = Visibility.Collapsed;
                LevelInfoTbVisibility = Visibility.Collapsed;
                LevelInfo = string.Empty;
                SpecialitiesVisibility = Visibility.Visible;
                ZyInfoVisibility = Visibility.Visible;
                //可以输入
                ZyInfo = "";
                ZyInfoEnabled = true;
                return;
            }
            else if (QyTypeInfo.Value == "学校")
            {
                SpecialitiesIdx = 2;
                LevelInfoComboxVisibility = Visibility.Collapsed;
                LevelInfoTbVisibility = Visibility.Collapsed;
                LevelInfo = string.Empty;
                SpecialitiesVisibility = Visibility.Visible;
                ZyInfoVisibility = Visibility.Visible;
                //不可以输入
                ZyInfo = "/";
                ZyInfoEnabled = false;
                return;
            }
            else
            {
                //优先使用联动
                if (!string.IsNullOrEmpty(QyTypeInfo.LevelId))
                {
                    // Any other type with a LevelId shows a level combo box filled from the
                    // matching SelectInfo's options. ToList gives a fresh list, and FirstOrDefault
                    // yields null when no SelectInfo has that Id, so the combo box is shown empty.
                    QyLevelIdx = 2;
                    QyLevelVisibility = Visibility.Visible;
                    LevelInfoComboxVisibility = Visibility.Visible;
                    LevelInfoTbVisibility = Visibility.Collapsed;
                    QyLevelList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();

                    //如果只有一个选项默认处理
                    if (QyLevelList != null && QyLevelList.Count == 1)
                    {
                        // A single level option is preselected; with none or several, QyLevelInfo
                        // is null, and the save then falls back to the LevelInfo text cleared
                        // above.
                        QyLevelInfo = QyLevelList.FirstOrDefault();
                    }
                    else
                    {
                        QyLevelInfo = null;
                    }

                    return;
                }
                else
                {
                    // Without a LevelId neither a level nor a specialty input is shown, so the row
                    // is saved with empty level text and the ZyInfo cleared above, and Check asks
                    // for no specialty because its field is hidden.
                    QyLevelIdx = 2;
                    LevelInfoComboxVisibility = Visibility.Collapsed;
                    LevelInfoTbVisibility = Visibility.Collapsed;
                    LevelInfo = string.Empty;
                    return;
                }
            }
        }

        private void UpdateQualificationsEngineersType_dnzl()
        {
            if (QyTypeInfo == null)
                return;
            SpecialitiesVisibility = Visibility.Collapsed;
            SpecialitiesList = null;
            SpecialitiesInfo = null;
            SpecialitiesComboxVisibility = Visibility.Collapsed;
            ZyInfoVisibility = Visibility.Collapsed;

            SpecialitiesComboxVisibility = Visibility.Collapsed;
            QyLevelVisibility = Visibility.Collapsed;
            QyLevelInfo = null;
            QyLevelList = null;
            LevelInfo = "";
            ZyInfo = "";

            // The lookup runs before the type tests, but its result is used only in the last
            // branch.
            SelectInfo selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == QyTypeInfo.LevelId);

            // Unlike the third array, both "学会" and "学校" give an empty, editable specialty field
            // here, whatever the project type.
            if (QyTypeInfo.Value == "学会")
            {
                SpecialitiesIdx = 2;
                LevelInfoComboxVisibility = Visibility.Collapsed;
                LevelInfoTbVisibility = Visibility.Collapsed;
                LevelInfo = string.Empty;
                SpecialitiesVisibility = Visibility.Visible;
                ZyInfoVisibility = Visibility.Visible;
                ZyInfo = "";
                ZyInfoEnabled = true;
                return;
            }
            else if (QyTypeInfo.Value == "学校")
            {
                SpecialitiesIdx = 2;
                LevelInfoComboxVisibility = Visibility.Collapsed;
                LevelInfoTbVisibility = Visibility.Collapsed;
                LevelInfo = string.Empty;
                SpecialitiesVisibility = Visibility.Visible;
                ZyInfoVisibility = Visibility.Visible;
                ZyInfo = "";
                ZyInfoEnabled = true;
                return;
            }
            else
            {
                // A linked specialty list is used only for non-YJG projects. For a YJG project, a
                // type whose LevelId matches a list still falls through: "其他单位" gets the free-text
                // field, and any other type leaves the specialty hidden.
                if (selectInfo != null && !isYllhgczcb)
                {
                    SpecialitiesVisibility = Visibility.Visible;
                    SpecialitiesList = new List<OptionInfo>(selectInfo.OptionList);
                    //如果只有一个选项默认处理
                    if (SpecialitiesList != null && SpecialitiesList.Count == 1)
                    {
                        // A lone option is preselected; with several, the visible combo box makes
                        // the save guard wait for a choice.
                        SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                    }
                    else
                    {
                        SpecialitiesInfo = null;
                    }

                    SpecialitiesComboxVisibility = Visibility.Visible;

                    //资质类型、专业赋值，添加联动关系使用
                    QyLevelIdx = 4;
                    SpecialitiesIdx = 2;

                    return;
                }
                else if (QyTypeInfo.Value == "其他单位")
                {
                    // The free-text field is shown with ZyInfo already reset to "" at the top of
                    // the method.
                    SpecialitiesVisibility = Visibility.Visible;
                    //等级
                    QyLevelIdx = 4;
                    SpecialitiesIdx = 2;
                    SpecialitiesList = null;
                    SpecialitiesInfo = null;
                    SpecialitiesComboxVisibility = Visibility.Collapsed;
                    ZyInfoVisibility = Visibility.Visible;
                    return;
                }
                else
                {
                    //等级
                    QyLevelIdx = 4;
                    // Hidden fallback: the row is saved with an empty specialty unless a level
                    // option or level text supplies other values.
                    SpecialitiesIdx = 2;
                    SpecialitiesList = null;
                    SpecialitiesInfo = null;
                    SpecialitiesComboxVisibility = Visibility.Collapsed;
                    ZyInfoVisibility = Visibility.Collapsed;
                    return;
                }
            }
        }

        /// <summary>
        /// 等级选择事件
        /// </summary>
        public override void ChangedLevel()
        {
            // The specialty list is reloaded only for tables in the first array, for the types
            // "施工企业" or "非“melbebex”公司申报人员", and only once a level is chosen. It picks the list
            // with the same first-level rule as UpdateQualificationsEngineersType_pelterix, but
            // sets SpecialitiesIdx to 3 instead of 2.
            if (QyTypeInfo != null && (QyTypeInfo.Value == "施工企业" || QyTypeInfo.Value == "非“melbebex”公司申报人员"))
            {
                if (QyLevelInfo != null && _pelterixFixedTable.Contains<string>(_tableId))
                {

                    string zyType = "TABLE_32638E32-923F-4113-43EC-8C4A76AE3C7B";
                    if (QualificationsEngineersInfo != null)
                    {
                        if (QualificationsEngineersInfo.Value == "工程建设公司")
                        {
                            zyType = "TABLE_D6DA25F6-08E2-2419-4C19-527F22B9EF13";
                        }
                    }
                    SpecialitiesIdx = 3;

                    SpecialitiesVisibility = Visibility.Visible;
                    SpecialitiesComboxVisibility = Visibility.Visible;
                    // FirstOrDefault gives null when no SelectInfo has that Id, leaving the
                    // visible combo box empty. The chosen specialty is cleared in every case, so
                    // the save guard requires a new pick after each level change.
                    SpecialitiesList = CurrentProjectInfo.SelectList.Where(a => a.Id == zyType).Select(x => x.OptionList.ToList()).FirstOrDefault();
                    SpecialitiesInfo = null;
                }
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        public override void ConfirmSave()
        {
            //工程建设公司
            if (_pelterixFixedTable.Contains<string>(_tableId))
            {
                // The else branch catches the second array and also any table id in no array, so
                // such a table is saved with the ToThreeRowSaveShsthj layout.
                ToThreeRowSave();
            }
            //热工
            else if (_xarjsFixedTable.Contains<string>(_tableId))
            {
                ToThreeRowSaveXarjs();
            }
            //电能质量
            else if (_dnzlFixedTable.Contains<string>(_tableId))
            {
                ToThreeRowSaveDnzl();
            }
            //水土保持
            else 
            {
                ToThreeRowSaveShsthj();
            }
        }

        /// <summary>
        /// 保存表格数据-工程建设公司
        /// </summary>
        private void ToThreeRowSave()
        {
            // The save ends with no message when no first-level value or type is chosen, or when
            // the specialty combo box is shown with nothing selected. && binds tighter than ||, so
            // the last two tests form one condition.
            if (QualificationsEngineersInfo == null || QyTypeInfo == null || SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null)
            {
                return;
            }

            //获取表格对象
            ProjectTable item = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            // A table id missing from the project's table list also ends the save without a
            // message.
            if (item == null)
            {
                return;
            }
            //如果没有数据则不存在TabRows
            if (item.TabRows == null)
            {
                // A table with no rows yet has a null TabRows, so the collection is created here
                // before the duplicate check and the final Add use it.
                item.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();

            }
            //生成新对象
            ProjectSpecializedRowInfo projectSpecializedRowInfo = new ProjectSpecializedRowInfo();
            // Each new row gets a fresh GUID string as its RowId.
            projectSpecializedRowInfo.RowId = Guid.NewGuid().ToString();
            ObservableDictionary<string, ProjectSpecializedInfo> TabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();

            // The row maps column names to values. Only keys equal to a column Name in TabColumns
            // reach the saved row, so these key strings must match the table's column names
            // exactly.
            Dictionary<string, string> row = new Dictionary<string, string>();
            //职称
            string needValueKey = "资质";
            // "其他单位" is stored as an empty qualification, so in this column every such row shares
            // the value "".
            row.Add(needValueKey, QualificationsEngineersInfo.Value == "其他单位" ? "" : QualificationsEngineersInfo.Value);
            //企业类型
            row.Add("企业类型", QyTypeInfo.Value);
            //企业等级
            if (QyLevelInfo != null)
            {
                row.Add("企业等级", QyLevelInfo.Value);
            }
            else
            {
                // A chosen level option wins; otherwise the typed LevelInfo text is used, which
                // the Update methods reset to "" on each type change.
                row.Add("企业等级", LevelInfo);
            }

            //专业
            if (SpecialitiesInfo != null)
            {
                if (row.ContainsKey("专业类别"))
                {
                    row["专业类别"] = SpecialitiesInfo.Value;
                }
                else
                {
                    row.Add("专业类别", SpecialitiesInfo.Value);
                }
            }
            else
            {
                // Without a chosen specialty the typed ZyInfo is saved, for example "/" for "学校"
                // in a non-YJG project.
                row.Add("专业类别", ZyInfo);
            }

            //判定是否重复
            if (item.TabRows != null && item.TabRows.Count > 0 && item.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                // The new row is refused when some existing row has, for every key in row, a cell
                // with that Name and the same Value; extra cells in the existing row do not
                // matter. Example: new {资质:A, 企业类型:B, 企业等级:"", 专业类别:C} matches an existing row
                // whose cells hold A, B, "" and C under those names, but not one whose 专业类别 cell
                // holds D. The warning lists only non-empty pairs, each followed by a comma, e.g.
                // "资质:A,企业类型:B,专业类别:C,".
                StringBuilder message = new StringBuilder();
                message.Append("以下记录重复，无法再次保存：");
                foreach (var a in row)
                {
                    if (!string.IsNullOrEmpty(a.Value))
                    {
                        message.Append(a.Key + ":" + a.Value + ",");
                    }
                }
                message.Append("请检查！");
                this.MessageBoxService.Warning(message.ToString());

                return;
            }

            //按照表格指定索引排序
            //按照WordShowIdx指定顺序填充单元格数据
            foreach (var col in item.TabColumns)
            {
                // One cell is built per column in TabColumns order and keyed by column Id, with
                // Name, Id and WordShowIdx copied from the column; a column whose Name is not a
                // key of row gets a cell with no Value assigned.
                ProjectSpecializedInfo cell = new ProjectSpecializedInfo();
                cell.Name = col.Name;
                cell.Id = col.Id;
                cell.WordShowIdx = col.WordShowIdx;
                if (row.ContainsKey(col.Name))
                {
                    cell.Value = row[col.Name];
                }
                TabRows.Add(col.Id, cell);
            }

            projectSpecializedRowInfo.TabRows = TabRows;

            // The row is appended only after every check has passed, so a refused or incomplete
            // save leaves the table unchanged, apart from a TabRows collection that may have been
            // created above.
            item.TabRows.Add(projectSpecializedRowInfo);
        }

        /// <summary>
        /// 保存表格数据-水土保持
        /// </summary>
        private void ToThreeRowSaveShsthj()
        {
            // Same guard as ToThreeRowSave: nothing is saved, and no message is shown, without
            // both selections or with a visible but empty specialty combo box.
            if (QualificationsEngineersInfo == null || QyTypeInfo == null || SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null)
            {
                return;
            }

            //获取表格对象
            ProjectTable item = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (item == null)
            {
                return;
            }
            //如果没有数据则不存在TabRows
            if (item.TabRows == null)
            {
                item.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();

            }
            //生成新对象
            ProjectSpecializedRowInfo projectSpecializedRowInfo = new ProjectSpecializedRowInfo();
            projectSpecializedRowInfo.RowId = Guid.NewGuid().ToString();
            ObservableDictionary<string, ProjectSpecializedInfo> TabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();

            Dictionary<string, string> row = new Dictionary<string, string>();
            //职称
            string needValueKey = "资质";
            // Unlike the other three save layouts, "其他单位" is kept here as the qualification value
            // rather than stored as empty.
            row.Add(needValueKey, QualificationsEngineersInfo.Value);
            //企业类型
            row.Add("企业类型", QyTypeInfo.Value);
            //企业等级
            if (QyLevelInfo != null)
            {
                row.Add("企业等级", QyLevelInfo.Value);
            }
            else
            {
                row.Add("企业等级", LevelInfo);
            }
            //专业
            if (SpecialitiesInfo != null)
            {
                // With a chosen specialty, its value replaces the level under the key 企业等级 and no
                // 专业类别 value is written. Example: level L and specialty S give 企业等级 = S.
                if (row.ContainsKey("企业等级"))
                {
                    row["企业等级"] = SpecialitiesInfo.Value;
                }
                else
                {
                    row.Add("企业等级", SpecialitiesInfo.Value);
                }
            }
            else
            {
                // Without a chosen specialty, the level entry is removed and written again as the
                // typed ZyInfo, and KczyInfo fills 专业类别.
                row.Remove("企业等级");
                row.Add("专业类别", KczyInfo);
                row.Add("企业等级", ZyInfo);
            }

            //判定是否重复
            if (item.TabRows != null && item.TabRows.Count > 0 && item.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                // Duplicate test and warning work as in ToThreeRowSave, but over this layout's
                // keys and values.
                StringBuilder message = new StringBuilder();
                message.Append("以下记录重复，无法再次保存：");
                foreach (var a in row)
                {
                    if (!string.IsNullOrEmpty(a.Value))
                    {
                        message.Append(a.Key + ":" + a.Value + ",");
                    }
                }
                message.Append("请检查！");
                this.MessageBoxService.Warning(message.ToString());

                return;
            }

            //按照表格指定索引排序
            //按照WordShowIdx指定顺序填充单元格数据
            foreach (var col in item.TabColumns)
            {
                ProjectSpecializedInfo cell = new ProjectSpecializedInfo();
                cell.Name = col.Name;
                cell.Id = col.Id;
                cell.WordShowIdx = col.WordShowIdx;
                if (row.ContainsKey(col.Name))
                {
                    cell.Value = row[col.Name];
                }
                TabRows.Add(col.Id, cell);
            }

            projectSpecializedRowInfo.TabRows = TabRows;

            item.TabRows.Add(projectSpecializedRowInfo);
        }

        /// <summary>
        /// 保存表格数据-热工
        /// </summary>
        private void ToThreeRowSaveXarjs()
        {
            // Same flow and guard as ToThreeRowSave, including storing "其他单位" as an empty
            // qualification.
            if (QualificationsEngineersInfo == null || QyTypeInfo == null || SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null)
            {
                return;
            }

            //获取表格对象
            ProjectTable item = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (item == null)
            {
                return;
            }
            //如果没有数据则不存在TabRows
            if (item.TabRows == null)
            {
                item.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();

            }
            //生成新对象
            ProjectSpecializedRowInfo projectSpecializedRowInfo = new ProjectSpecializedRowInfo();
            projectSpecializedRowInfo.RowId = Guid.NewGuid().ToString();
            ObservableDictionary<string, ProjectSpecializedInfo> TabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();

            Dictionary<string, string> row = new Dictionary<string, string>();
            //职称
            string needValueKey = "资质";
            row.Add(needValueKey, QualificationsEngineersInfo.Value == "其他单位" ? "" : QualificationsEngineersInfo.Value);
            //企业类型
            row.Add("企业类型", QyTypeInfo.Value);
            //企业等级
            if (QyLevelInfo != null)
            {
                row.Add("企业等级", QyLevelInfo.Value);
            }
            else
            {
                row.Add("企业等级", LevelInfo);
            }
            //专业
            if (SpecialitiesInfo != null)
            {
                // The specialty key is simply added here, since row never holds it at this point.
                row.Add("专业类别", SpecialitiesInfo.Value);
            }
            else
            {
                row.Add("专业类别", ZyInfo);
            }

            //判定是否重复
            if (item.TabRows != null && item.TabRows.Count > 0 && item.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                StringBuilder message = new StringBuilder();
                message.Append("以下记录重复，无法再次保存：");
                foreach (var a in row)
                {
                    if (!string.IsNullOrEmpty(a.Value))
                    {
                        message.Append(a.Key + ":" + a.Value + ",");
                    }
                }
                message.Append("请检查！");
                this.MessageBoxService.Warning(message.ToString());

                return;
            }

            //按照表格指定索引排序
            //按照WordShowIdx指定顺序填充单元格数据
            foreach (var col in item.TabColumns)
            {
                ProjectSpecializedInfo cell = new ProjectSpecializedInfo();
                cell.Name = col.Name;
                cell.Id = col.Id;
                cell.WordShowIdx = col.WordShowIdx;
                if (row.ContainsKey(col.Name))
                {
                    cell.Value = row[col.Name];
                }
                TabRows.Add(col.Id, cell);
            }

            projectSpecializedRowInfo.TabRows = TabRows;

            item.TabRows.Add(projectSpecializedRowInfo);
        }

        /// <summary>
        /// 保存表格数据-电能质量
        /// </summary>
        private void ToThreeRowSaveDnzl()
        {
            // Builds the same four keys as the third array's save, against this table's own
            // columns.
            if (QualificationsEngineersInfo == null || QyTypeInfo == null || SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null)
            {
                return;
            }

            //获取表格对象
            ProjectTable item = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (item == null)
            {
                return;
            }
            //如果没有数据则不存在TabRows
            if (item.TabRows == null)
            {
                item.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();

            }
            //生成新对象
            ProjectSpecializedRowInfo projectSpecializedRowInfo = new ProjectSpecializedRowInfo();
            projectSpecializedRowInfo.RowId = Guid.NewGuid().ToString();
            ObservableDictionary<string, ProjectSpecializedInfo> TabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();

            Dictionary<string, string> row = new Dictionary<string, string>();
            //职称
            string needValueKey = "资质";
            // As in the first and third layouts, "其他单位" becomes an empty qualification value.
            row.Add(needValueKey, QualificationsEngineersInfo.Value == "其他单位" ? "" : QualificationsEngineersInfo.Value);
            //企业类型
            row.Add("企业类型", QyTypeInfo.Value);
            //企业等级
            if (QyLevelInfo != null)
            {
                row.Add("企业等级", QyLevelInfo.Value);
            }
            else
            {
                row.Add("企业等级", LevelInfo);
            }
            //专业
            if (SpecialitiesInfo != null)
            {
                row.Add("专业类别", SpecialitiesInfo.Value);
            }
            else
            {
                row.Add("专业类别", ZyInfo);
            }

            //判定是否重复
            if (item.TabRows != null && item.TabRows.Count > 0 && item.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value))))
            {
                StringBuilder message = new StringBuilder();
                message.Append("以下记录重复，无法再次保存：");
                foreach (var a in row)
                {
                    if (!string.IsNullOrEmpty(a.Value))
                    {
                        message.Append(a.Key + ":" + a.Value + ",");
                    }
                }
                message.Append("请检查！");
                this.MessageBoxService.Warning(message.ToString());

                return;
            }

            //按照表格指定索引排序
            //按照WordShowIdx指定顺序填充单元格数据
            foreach (var col in item.TabColumns)
            {
                ProjectSpecializedInfo cell = new ProjectSpecializedInfo();
                cell.Name = col.Name;
                cell.Id = col.Id;
                cell.WordShowIdx = col.WordShowIdx;
                if (row.ContainsKey(col.Name))
                {
                    cell.Value = row[col.Name];
                }
                TabRows.Add(col.Id, cell);
            }

            projectSpecializedRowInfo.TabRows = TabRows;

            item.TabRows.Add(projectSpecializedRowInfo);
        }

        /// <summary>
        /// 检查项
        /// </summary>
        public override bool Check()
        {
            // Tables in the first, second and fourth arrays pass without any check, so for them
            // only the silent guards in the save methods apply; the warnings below are reached
            // only for the third array and for ids in no array.
            if (_stbcsFixedTable.Contains<string>(_tableId) || _pelterixFixedTable.Contains<string>(_tableId) || _dnzlFixedTable.Contains<string>(_tableId))
            {
                return true;
            }
            // Each failed check shows one warning and stops at the first problem found.
            if (QualificationsEngineersInfo == null)
            {
                this.MessageBoxService.Warning("请选择“资质情况”！");
                return false;
            }
            if (QyTypeInfo == null)
            {
                // The type label is reused in the message with asterisks and colons removed; for
                // example, a label "*企业类型:" yields "请选择企业类型！".
                this.MessageBoxService.Warning("请选择" + TypeLabelText.Replace("*", "").Replace(":", "") + "！");
                return false;
            }

            // A specialty is required only while the free-text field is shown; a locked "/" counts
            // as filled.
            if (ZyInfoVisibility == Visibility.Visible && string.IsNullOrEmpty(ZyInfo))
            {
                this.MessageBoxService.Warning("请填写专业！");
                return false;
            }
            return true;
        }
    }
}
