/*
 * Drives a dialog that adds one row to a project's quality-control table, with its behaviour
 * chosen by which of four groups of table ids the current table id belongs to. Init stores the
 * project and table id, fills the first drop-down and calls ChangedQualificationsEngineers, which
 * fills the type list from SelectList entries. ChangedQualificationsEngineersType and ChangedLevel
 * react to the selected type and level by showing, hiding and filling the level, speciality and
 * free-text fields. ConfirmSave turns the chosen values into a column-name-to-value row, warns and
 * stops if an equal row already exists, and otherwise appends a new row to the table. The
 * isYllhgczcb flag, set in Init from the project's area field, changes several of these choices,
 * and every other override depends on the _tableId and _projectEditInfo that Init stores.
 */
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Caliburn.Micro;
using System.Windows;

namespace FileVerification.WPF.ViewModel.Areas.Pelterix
{
    /// <summary>
    /// Replaces Init, the three change handlers, ConfirmSave and Check of the base dialog; tables
    /// in none of the four id groups fall back to BaseConfirmSave when saving and to the full field
    /// validation in Check.
    /// </summary>
    public class QualificationsEngineersViewModel_Pelterix : QualificationsEngineersViewModel
    {
        /// <summary>
        /// Adds no setup of its own beyond passing both services to the base view model.
        /// </summary>
        public QualificationsEngineersViewModel_Pelterix(IWindowManager windowManager, IMessageBoxService messageBoxService)
            : base(windowManager, messageBoxService)
        {

        }

        /// <summary>
        /// 是否特殊地区项目
        /// </summary>
        private bool _isYllhgczcb;
        /// <summary>
        /// Written only in Init from the project's area field. ChangedQualificationsEngineersType
        /// reads it for the 劳务分包单位 type in the first group and for the speciality list in the fifth
        /// group, and Init uses it to swap the first drop-down's options.
        /// </summary>
        private bool isYllhgczcb
        {
            set
            {
                // Skips both the store and the change notification when the value is unchanged, so
                // re-running Init for a project in the same area raises no extra notification.
                if (_isYllhgczcb == value)
                {
                    return;
                }
                _isYllhgczcb = value;
                OnPropertyChanged(nameof(isYllhgczcb));
            }
            get
            {
                return _isYllhgczcb;
            }
        }

        #region 工程质量控制资料 - 1.质量控制资料核查 -> 2.单位（子单位）工程质量控制资料核查
        /// <summary>
        /// 单位（子单位）工程质量控制资料核查
        /// </summary>
        private string[] _pelterixTableIdArr1 = new string[] { "c94c6236-caf6-49d6-a6af-56b92ec33a46", "0c728fee-c820-403d-a9b2-b813305e6582", "11e02875-a056-479f-bf53-416989044e72", "5bf95372-1a75-4d0d-83f2-ad9a4b2d8408", "7cfd1b98-f6f2-47e9-8634-ed30e24a49c0" };

        /// <summary>
        /// 工程质量控制资料--施工企业资质
        /// </summary>
        private string[] _pelterixTableIdArr2 = new string[] { "58b7e8f0-0de7-4d1d-9b03-974fa99f65ce" };

        /// <summary>
        /// 工程质量控制资料--施工许可证
        /// </summary>
        private string[] _pelterixTableIdArr3 = new string[] { "9d327f0f-570c-47ce-ae21-b8410e3ca257" };

        /// <summary>
        /// 工程质量控制资料--企业资质证书
        /// </summary>
        private string[] _pelterixTableIdArr5 = new string[] { "fcc241fd-69df-4a3b-8ab3-6566f8ecd767" };
        #endregion


        /// <summary>
        /// 通用基础信息采集 -> 工程质量控制资料核查需要的处理
        /// </summary>
        /// <param name="projectEditInfo"></param>
        /// <param name="tableId"></param>
        public override void Init(ProjectEditInfo projectEditInfo, string tableId)
        {
            // Must run before any other override, because each of them branches on _tableId and
            // the save methods look the table up in _projectEditInfo by that id.
            _projectEditInfo = projectEditInfo;
            _tableId = tableId;
            SelectInfo selectInfo = null;

            //初始化隐藏
            QyTypeVisibility = Visibility.Collapsed;
            // Together with the type row hidden just above, the level and speciality rows start
            // hidden; ChangedQualificationsEngineers reveals the type row and the type handlers
            // reveal the rest only for the types that need them.
            QyLevelVisibility = Visibility.Collapsed;
            SpecialitiesVisibility = Visibility.Collapsed;

            //是否特殊地区项目
            isYllhgczcb = (projectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.WordFieldName == WordReplaceFieldNames.ProjectWordArea)?.Value == LocalConst.YX_KEY) ? true : false;

            // The flag set just above is true only when the project number list has a
            // ProjectWordArea entry whose Value equals LocalConst.YX_KEY; a missing entry gives
            // null through ?. and so false. The branches below pick the title and the source
            // option list by table group, and a table id in no group leaves selectInfo null, so no
            // list is filled at all.
            if (_pelterixTableIdArr1.Contains(_tableId))
            {
                QyTitle = "单位（子单位）工程质量控制资料核查";

                //兼容处理：工枚劳务单位 - “施工企业资质”
                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == CommonConst.QY_QUALIFICATIONS_ENGINEERS_ALLOPTIONINFOENUM);
                // The 劳务分包单位 option is added to the SelectList entry's own OptionList, so it stays
                // there for later dialogs; the Any check keeps repeated Init calls from adding it
                // a second time.
                if (!selectInfo.OptionList.Any(x => x.Value == "劳务分包单位"))
                    selectInfo.OptionList.Add(new OptionInfo { Idx = 4, Value = "劳务分包单位" });
            }
            else if (_pelterixTableIdArr2.Contains(_tableId))
            {
                // The second, third and fifth groups also set Title, while the first group leaves
                // Title as it was unless the special-area branch below sets it.
                QyTitle = "施工企业资质";
                Title = "资质类型";
                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == CommonConst.A_QUALIFICATIONS);
            }
            else if (_pelterixTableIdArr3.Contains(_tableId))
            {
                QyTitle = "单位（子单位）工程质量控制资料核查";
                Title = "资质类型";
                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == CommonConst.BA_QUALIFICATIONS);
            }
            else if (_pelterixTableIdArr5.Contains(_tableId))
            {
                QyTitle = "单位（子单位）工程质量控制资料核查";
                Title = "资质类型";
                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == CommonConst.D_QUALIFICATIONS);
            }

            //兼容处理：特殊地区项目初始化时使用专用的备选项
            if (_pelterixTableIdArr1.Contains(_tableId) || _pelterixTableIdArr5.Contains(_tableId))
            {
                // For special-area projects the first and fifth groups both switch to the
                // Y_QUALIFICATIONS options, replacing the list the group branch above chose; in
                // the first group the displayed list then comes from Y_QUALIFICATIONS rather than
                // from the entry that received the 劳务分包单位 option.
                if (isYllhgczcb)
                {
                    QyTitle = "单位（子单位）工程质量控制资料核查";
                    Title = "资质类型";
                    selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == CommonConst.Y_QUALIFICATIONS);
                }
            }

            // When no entry was found the drop-downs keep their earlier contents and no change
            // handler runs.
            if (selectInfo != null)
            {
                // QualificationsEngineersList is a new list built from the entry's options, so
                // adding to or removing from it leaves the entry's own list as it is.
                QualificationsEngineersList = new List<OptionInfo>(selectInfo.OptionList);
                // The first option is preselected and the change handler is called directly,
                // because the type list depends on that selection; without this call the type row
                // would stay hidden until the user changed the first drop-down.
                QualificationsEngineersInfo = QualificationsEngineersList.FirstOrDefault();
                ChangedQualificationsEngineers();
            }
        }

        /// <summary>
        /// 工程质量控制资料核查 -> 下拉框备选的类型也要改变
        /// </summary>
        public override void ChangedQualificationsEngineers()
        {
            // Fills QyTypeList from a SelectList entry chosen by table group and, in most groups,
            // by the selected option's Value, then shows the type row; nothing happens while no
            // option is selected.
            SelectInfo selectInfo = null;

            if (QualificationsEngineersInfo != null)
            {
                //工程质量控制资料
                if (_pelterixTableIdArr1.Contains(_tableId))
                {
                    #region 根据传入的“对应单位名称”类型，加载对应单位名称的类型
                    if (QualificationsEngineersInfo != null)
                    {
                        // The selected Value picks the type list: "单位工程验收结论" reads
                        // JS_UNIT_TYPE_ALLOPTIONINFOENUM, "监理单位" reads
                        // JL_UNIT_TYPE_ALLOPTIONINFOENUM, "劳务分包单位" reads
                        // SG_UNIT_TYPE_ALLOPTIONINFOENUM, and any other value, including options
                        // added to the list later, falls to LW_QY_TYPE.
                        if (QualificationsEngineersInfo.Value == "单位工程验收结论")
                        {
                            //建设备案管信息 - 建设单位 - 类型
                            selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == CommonConst.JS_UNIT_TYPE_ALLOPTIONINFOENUM);
                        }
                        else if (QualificationsEngineersInfo.Value == "监理单位")
                        {
                            //监理备案管信息 - 监理单位 - 类型
                            selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == CommonConst.JL_UNIT_TYPE_ALLOPTIONINFOENUM);
                        }
                        else if (QualificationsEngineersInfo.Value == "劳务分包单位")
                        {
                            //施工备案管信息 - 施工单位 - 类型
                            selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == CommonConst.SG_UNIT_TYPE_ALLOPTIONINFOENUM);
                        }
                        else
                        {
                            //劳务工单位 - 类型
                            selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == CommonConst.LW_QY_TYPE);
                        }

                        //加载对应单位名称的类型
                        if (selectInfo != null)
                        {
                            // Only replaced when the entry exists; otherwise the type list from
                            // the previous selection stays in place while the row is shown.
                            QyTypeList = new List<OptionInfo>(selectInfo.OptionList);
                        }

                        //初始化显示
                        QyTypeVisibility = Visibility.Visible;
                    }
                    #endregion
                }
                //工程质量控制资料 - 施工企业资质
                else if (_pelterixTableIdArr2.Contains(_tableId))
                {
                    // The second group ignores which option is selected: its type list comes from
                    // the GCZLKZZL_SGQYZZ_QYLX entry whenever an option is selected.
                    if (QualificationsEngineersInfo != null)
                    {
                        //加载对应单位名称的类型
                        selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == CommonConst.GCZLKZZL_SGQYZZ_QYLX);
                        if (selectInfo != null)
                        {
                            QyTypeList = new List<OptionInfo>(selectInfo.OptionList);
                        }
                        //初始化显示
                        QyTypeVisibility = Visibility.Visible;
                    }
                }
                //工程质量控制资料 - 施工许可证
                else if (_pelterixTableIdArr3.Contains(_tableId))
                {
                    // In the third group "劳务分包单位" reads GCZLKZZL_QYZZZS_LW_QYLX; any other value
                    // needs an entry whose Id is GCZLKZZL_SGXKZ_ZT and whose Name equals the
                    // selected Value, so the entry is found by Name within that Id.
                    if (QualificationsEngineersInfo.Value == "劳务分包单位")
                    {
                        selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == CommonConst.GCZLKZZL_QYZZZS_LW_QYLX);
                    }
                    else
                    {
                        selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == QualificationsEngineersInfo.Value && a.Id == CommonConst.GCZLKZZL_SGXKZ_ZT);
                    }

                    //加载对应单位名称的类型
                    if (selectInfo != null)
                    {
                        QyTypeList = new List<OptionInfo>(selectInfo.OptionList);
                    }
                    // A non-empty Value clears the selected type and the free text, so a type
                    // picked under the previous option is not carried into the new list; an empty
                    // Value keeps both.
                    if (!string.IsNullOrEmpty(QualificationsEngineersInfo.Value))
                    {
                        QyTypeInfo = null;
                        ZyInfo = "";
                    }
                    //初始化显示
                    QyTypeVisibility = Visibility.Visible;
                }
                //工程质量控制资料 - 企业资质证书
                else if (_pelterixTableIdArr5.Contains(_tableId))
                {
                    // Same steps as the third group, except that values other than "劳务分包单位" look
                    // up entries under GCZLKZZL_JSGCGHXKZ_ZT, again matched by Name.
                    if (QualificationsEngineersInfo.Value == "劳务分包单位")
                    {
                        selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == CommonConst.GCZLKZZL_QYZZZS_LW_QYLX);
                    }
                    else
                    {
                        selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Name == QualificationsEngineersInfo.Value && a.Id == CommonConst.GCZLKZZL_JSGCGHXKZ_ZT);
                    }

                    //加载对应单位名称的类型
                    if (selectInfo != null)
                    {
                        QyTypeList = new List<OptionInfo>(selectInfo.OptionList);
                    }
                    if (!string.IsNullOrEmpty(QualificationsEngineersInfo.Value))
                    {
                        QyTypeInfo = null;
                        ZyInfo = "";
                    }
                    //初始化显示
                    QyTypeVisibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// 对应单位名称类型改变 -> 下拉框备选的级别、验收评定结果 & 不应该隐藏例如建设单位的‘验收评定结果意见’
        /// </summary>
        public override void ChangedQualificationsEngineersType()
        {
            //工程质量控制资料 - #1.单位工程质量控制资料核查
            if (_pelterixTableIdArr1.Contains(_tableId))
            {
                // Each table group has its own handler; table ids in no group get no handling
                // here, and the base implementation is not called.
                PelterixTableIdArr1_ChangedQualificationsEngineersType();
            }
            //工程质量控制资料 - #2.施工企业资质
            else if (_pelterixTableIdArr2.Contains(_tableId))
            {
                PelterixTableIdArr2_ChangedQualificationsEngineersType();
            }
            //工程质量控制资料 - #3.施工许可证
            else if (_pelterixTableIdArr3.Contains(_tableId))
            {
                PelterixTableIdArr3_ChangedQualificationsEngineersType();
            }
            //工程质量控制资料 - #5.企业资质证书
            else if (_pelterixTableIdArr5.Contains(_tableId))
            {
                PelterixTableIdArr5_ChangedQualificationsEngineersType();
            }
        }

        #region 工程质量控制资料 - #1.单位工程质量控制资料核查
        /// <summary>
        /// #1.单位工程质量控制资料核查 - 对应单位名称类型改变 -> 下拉框备选的级别、验收评定结果 & 不应该隐藏例如建设单位的‘验收评定结果意见’
        /// </summary>
        private void PelterixTableIdArr1_ChangedQualificationsEngineersType()
        {
            // Runs only with a type selected. It first resets the speciality, level and free-text
            // fields, so each branch below only has to turn on what its type uses, and fields a
            // branch does not touch stay hidden and empty.
            if (QyTypeInfo != null)
            {
                #region 初始化显示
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
                #endregion

                //获取对应单位名称类型的备选项
                var zyType = ""; SelectInfo selectInfo;
                // Branches on the type's Value: 监理单位 gets a speciality drop-down, 勘察单位, 设计单位 and
                // 检测单位 get a level drop-down, 建设单位, 施工单位, 专业分包单位 and 劳务分包单位 get free text, and any
                // other type depends on the first drop-down's value.
                switch (QyTypeInfo.Value)
                {
                    case "监理单位":
                        // The speciality list id starts as JLDW_JB and becomes JLDW_YSPDJG when
                        // the first drop-down holds "单位工程验收结论", so the same type shows different
                        // options under that option.
                        SpecialitiesComboxVisibility = Visibility.Visible;
                        //级别获取
                        zyType = CommonConst.JLDW_JB;

                        // 提取验收评定结果
                        if (QualificationsEngineersInfo != null && QualificationsEngineersInfo.Value == "单位工程验收结论")
                        {
                            zyType = CommonConst.JLDW_YSPDJG;
                        }

                        selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == zyType);
                        if (selectInfo != null)
                        {
                            #region 隐藏专业
                            SpecialitiesVisibility = Visibility.Visible;
                            // Branches that show the speciality row set QyLevelIdx 4 and
                            // SpecialitiesIdx 2, the level branches set QyLevelIdx 2, and
                            // ChangedLevel sets SpecialitiesIdx 3.
                            QyLevelIdx = 4;
                            //特质
                            SpecialitiesIdx = 2;
                            SpecialitiesList = new List<OptionInfo>(selectInfo.OptionList);
                            // A one-option list is preselected; otherwise SpecialitiesInfo stays
                            // null and, because the drop-down is visible, the save methods refuse
                            // to save until the user picks one. Example: a list of one option is
                            // selected at once, while a list of three leaves the choice open.
                            if (SpecialitiesList != null && SpecialitiesList.Count == 1)
                            {
                                SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                            }
                            else
                            {
                                SpecialitiesInfo = null;
                            }
                            SpecialitiesComboxVisibility = Visibility.Visible;
                            #endregion
                        }
                        break;
                    case "勘察单位":
                    case "设计单位":
                    case "检测单位":
                        #region 级别
                        // Level options come from the entry whose Id is the type's own LevelId.
                        // QyLevelInfo is cleared so the user must pick a level, and once a level
                        // is picked for 检测单位, ChangedLevel loads the speciality list.
                        selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == QyTypeInfo.LevelId);
                        if (selectInfo != null)
                        {
                            LevelInfoComboxVisibility = Visibility.Visible;
                            QyLevelList = new List<OptionInfo>(selectInfo.OptionList);
                            QyLevelInfo = null;
                            QyLevelVisibility = Visibility.Visible;
                            //特质
                            QyLevelIdx = 2;
                        }
                        #endregion
                        break;
                    case "建设单位":
                    case "施工单位":
                    case "专业分包单位":
                        #region 隐藏专业
                        // These types get no option list: the speciality row shows the cleared,
                        // editable ZyInfo text box, and the save methods store ZyInfo as the
                        // speciality value.
                        SpecialitiesVisibility = Visibility.Visible;
                        QyLevelIdx = 4;
                        //特质
                        SpecialitiesIdx = 2;
                        SpecialitiesList = null;
                        SpecialitiesInfo = null;
                        SpecialitiesComboxVisibility = Visibility.Collapsed;
                        ZyInfoVisibility = Visibility.Visible;
                        ZyInfo = "";
                        ZyInfoEnabled = true;
                        #endregion
                        break;
                    case "劳务分包单位":
                        #region 隐藏专业
                        SpecialitiesVisibility = Visibility.Visible;
                        QyLevelIdx = 4;
                        //特质
                        SpecialitiesIdx = 2;
                        SpecialitiesList = null;
                        SpecialitiesInfo = null;
                        SpecialitiesComboxVisibility = Visibility.Collapsed;
                        ZyInfoVisibility = Visibility.Visible;
                        // For 劳务分包单位 the free text is editable only in special-area projects;
                        // elsewhere it is filled with CommonConst.NA_STR and locked, so that value
                        // is what gets saved as the speciality.
                        if (isYllhgczcb)
                        {
                            ZyInfo = "";
                            ZyInfoEnabled = true;
                        }
                        else
                        {
                            ZyInfo = CommonConst.NA_STR;
                            ZyInfoEnabled = false;
                        }
                        #endregion
                        break;
                    default:
                        #region 级别
                        // Types not named above fall back to the first drop-down's value:
                        // "单位工程验收结论2" loads JSDW_YSPDJG, "单位工程验收结论" loads JLDW_YSPDJG, and
                        // anything else shows the free-text box.
                        switch (QualificationsEngineersInfo.Value)
                        {
                            case "单位工程验收结论2":
                                zyType = CommonConst.JSDW_YSPDJG;
                                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == zyType);
                                if (selectInfo != null)
                                {
                                    #region 隐藏专业
                                    SpecialitiesVisibility = Visibility.Visible;
                                    QyLevelIdx = 4;
                                    //特质
                                    SpecialitiesIdx = 2;
                                    // Same one-option preselection as in the 监理单位 branch, so a
                                    // single result needs no user pick before saving.
                                    SpecialitiesList = new List<OptionInfo>(selectInfo.OptionList);
                                    if (SpecialitiesList != null && SpecialitiesList.Count == 1)
                                    {
                                        SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                                    }
                                    else
                                    {
                                        SpecialitiesInfo = null;
                                    }
                                    SpecialitiesComboxVisibility = Visibility.Visible;
                                    #endregion
                                }
                                break;
                            case "单位工程验收结论":
                                zyType = CommonConst.JLDW_YSPDJG;
                                selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == zyType);
                                if (selectInfo != null)
                                {
                                    #region 隐藏专业
                                    SpecialitiesVisibility = Visibility.Visible;
                                    QyLevelIdx = 4;
                                    //特质
                                    SpecialitiesIdx = 2;
                                    SpecialitiesList = new List<OptionInfo>(selectInfo.OptionList);
                                    if (SpecialitiesList != null && SpecialitiesList.Count == 1)
                                    {
                                        SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                                    }
                                    else
                                    {
                                        SpecialitiesInfo = null;
                                    }
                                    SpecialitiesComboxVisibility = Visibility.Visible;
                                    #endregion
                                }
                                break;
                            default:
                                #region 隐藏级别
                                SpecialitiesVisibility = Visibility.Visible;
                                QyLevelIdx = 4;
                                //特质
                                SpecialitiesIdx = 2;
                                SpecialitiesList = null;
                                SpecialitiesInfo = null;
                                SpecialitiesComboxVisibility = Visibility.Collapsed;
                                ZyInfoVisibility = Visibility.Visible;
                                #endregion
                                break;
                        }
                        #endregion
                        break;
                }
            }
        }
        #endregion

        #region 工程质量控制资料 - #2.工程质量控制资料 -> 施工企业资质
        /// <summary>
        /// #2.工程质量控制资料 - 施工企业资质 -> 对应单位名称类型改变 -> 下拉框备选的级别、验收评定结果 & 不应该隐藏例如建设单位的‘验收评定结果意见’
        /// </summary>
        private void PelterixTableIdArr2_ChangedQualificationsEngineersType()
        {
            // Runs only with a type selected and starts with the same reset as the first group.
            // The type's LevelId then decides: if its entry exists, its options fill the
            // speciality drop-down; 劳务分包单位 without such an entry gets the free-text box; and any
            // other type hides both.
            if (QyTypeInfo != null)
            {
                #region 初始化显示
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
                #endregion

                SelectInfo selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == QyTypeInfo.LevelId);
                if (selectInfo != null)
                {
                    #region 隐藏专业
                    SpecialitiesVisibility = Visibility.Visible;
                    QyLevelIdx = 4;
                    //特质
                    SpecialitiesIdx = 2;
                    // One option is preselected as in the first group; with several, the visible
                    // drop-down makes the save wait for a pick.
                    SpecialitiesList = new List<OptionInfo>(selectInfo.OptionList);
                    if (SpecialitiesList != null && SpecialitiesList.Count == 1)
                    {
                        SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                    }
                    else
                    {
                        SpecialitiesInfo = null;
                    }
                    SpecialitiesComboxVisibility = Visibility.Visible;
                    #endregion
                }
                else if (QyTypeInfo.Value == "劳务分包单位")
                {
                    #region 隐藏专业
                    SpecialitiesVisibility = Visibility.Visible;
                    QyLevelIdx = 4;
                    //特质
                    SpecialitiesIdx = 2;
                    SpecialitiesList = null;
                    SpecialitiesInfo = null;
                    SpecialitiesComboxVisibility = Visibility.Collapsed;
                    ZyInfoVisibility = Visibility.Visible;
                    #endregion
                }
                else
                {
                    #region 隐藏级别
                    // SpecialitiesVisibility stays Collapsed from the reset, so the whole
                    // speciality row is hidden for these types.
                    QyLevelIdx = 4;
                    //特质
                    SpecialitiesIdx = 2;
                    SpecialitiesList = null;
                    SpecialitiesInfo = null;
                    SpecialitiesComboxVisibility = Visibility.Collapsed;
                    ZyInfoVisibility = Visibility.Collapsed;
                    #endregion
                }
            }
        }
        #endregion

        #region 工程质量控制资料 - #3.工程质量控制资料 -> 施工许可证
        /// <summary>
        /// #3.工程质量控制资料 - 施工许可证 - 对应单位名称类型改变 -> 下拉框备选的级别、验收评定结果 & 不应该隐藏例如建设单位的‘验收评定结果意见’
        /// </summary>
        private void PelterixTableIdArr3_ChangedQualificationsEngineersType()
        {
            if (QyTypeInfo != null)
            {
                #region 初始化显示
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
                #endregion

                // 建设单位 and 劳务分包单位 return early with both the level drop-down and its text box
                // hidden and LevelInfo emptied; they differ only in the free text, which is empty
                // and editable for 建设单位 but locked to CommonConst.NA_STR for 劳务分包单位.
                if (QyTypeInfo.Value == "建设单位")
                {
                    #region 隐藏专业、级别
                    SpecialitiesIdx = 2;
                    LevelInfoComboxVisibility = Visibility.Collapsed;
                    LevelInfoTbVisibility = Visibility.Collapsed;
                    LevelInfo = string.Empty;
                    SpecialitiesVisibility = Visibility.Visible;
                    ZyInfoVisibility = Visibility.Visible;
                    ZyInfo = "";
                    ZyInfoEnabled = true;
                    return;
                    #endregion
                }
                else if (QyTypeInfo.Value == "劳务分包单位")
                {
                    #region 隐藏专业、级别
                    SpecialitiesIdx = 2;
                    LevelInfoComboxVisibility = Visibility.Collapsed;
                    LevelInfoTbVisibility = Visibility.Collapsed;
                    LevelInfo = string.Empty;
                    SpecialitiesVisibility = Visibility.Visible;
                    ZyInfoVisibility = Visibility.Visible;
                    ZyInfo = CommonConst.NA_STR;
                    ZyInfoEnabled = false;
                    return;
                    #endregion
                }
                else if (!string.IsNullOrEmpty(QyTypeInfo.LevelId))
                {
                    #region 级别
                    // Other types with a LevelId get the level drop-down filled from that entry's
                    // options; when no entry matches, FirstOrDefault gives null and QyLevelList
                    // stays null. A one-option list is preselected, otherwise the level is left
                    // for the user to choose.
                    QyLevelIdx = 2;
                    QyLevelVisibility = Visibility.Visible;
                    LevelInfoComboxVisibility = Visibility.Visible;
                    LevelInfoTbVisibility = Visibility.Collapsed;
                    QyLevelList = CurrentProjectInfo.SelectList.Where(a => a.Id == QyTypeInfo.LevelId).Select(x => x.OptionList.ToList()).FirstOrDefault();
                    if (QyLevelList != null && QyLevelList.Count == 1)
                    {
                        QyLevelInfo = QyLevelList.FirstOrDefault();
                    }
                    else
                    {
                        QyLevelInfo = null;
                    }
                    #endregion
                }
                else
                {
                    #region 隐藏级别
                    // Types without a LevelId show neither level control, so the save stores
                    // LevelInfo, emptied here, as the level.
                    QyLevelIdx = 2;
                    LevelInfoComboxVisibility = Visibility.Collapsed;
                    LevelInfoTbVisibility = Visibility.Collapsed;
                    LevelInfo = string.Empty;
                    #endregion
                }
            }
        }
        #endregion

        #region 工程质量控制资料 - #5.工程质量控制资料 -> 企业资质证书
        /// <summary>
        /// #5.工程质量控制资料 - 企业资质证书 - 对应单位名称类型改变 -> 下拉框备选的级别、验收评定结果 & 不应该隐藏例如建设单位的‘验收评定结果意见’
        /// </summary>
        private void PelterixTableIdArr5_ChangedQualificationsEngineersType()
        {
            if (QyTypeInfo != null)
            {
                #region 初始化显示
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
                #endregion

                // The LevelId entry is looked up before the type checks, but only the branch for
                // ordinary types uses it.
                SelectInfo selectInfo = CurrentProjectInfo.SelectList.FirstOrDefault(a => a.Id == QyTypeInfo.LevelId);
                // Unlike the third group, 劳务分包单位 here gets an empty, editable free-text box just
                // like 建设单位; both return early with the level controls hidden and LevelInfo
                // emptied.
                if (QyTypeInfo.Value == "建设单位")
                {
                    #region 隐藏专业、级别
                    SpecialitiesIdx = 2;
                    LevelInfoComboxVisibility = Visibility.Collapsed;
                    LevelInfoTbVisibility = Visibility.Collapsed;
                    LevelInfo = string.Empty;
                    SpecialitiesVisibility = Visibility.Visible;
                    ZyInfoVisibility = Visibility.Visible;
                    ZyInfo = "";
                    ZyInfoEnabled = true;
                    return;
                    #endregion
                }
                else if (QyTypeInfo.Value == "劳务分包单位")
                {
                    #region 隐藏专业、级别
                    SpecialitiesIdx = 2;
                    LevelInfoComboxVisibility = Visibility.Collapsed;
                    LevelInfoTbVisibility = Visibility.Collapsed;
                    LevelInfo = string.Empty;
                    SpecialitiesVisibility = Visibility.Visible;
                    ZyInfoVisibility = Visibility.Visible;
                    ZyInfo = "";
                    ZyInfoEnabled = true;
                    return;
                    #endregion
                }
                else if (selectInfo != null && !isYllhgczcb)
                {
                    #region 隐藏级别
                    SpecialitiesVisibility = Visibility.Visible;
                    SpecialitiesList = new List<OptionInfo>(selectInfo.OptionList);
                    if (SpecialitiesList != null && SpecialitiesList.Count == 1)
                    {
                        SpecialitiesInfo = SpecialitiesList.FirstOrDefault();
                    }
                    else
                    {
                        SpecialitiesInfo = null;
                    }
                    SpecialitiesComboxVisibility = Visibility.Visible;
                    QyLevelIdx = 4;
                    SpecialitiesIdx = 2;
                    #endregion
                }
                else
                {
                    if (QyTypeInfo.Value == "劳务分包单位")
                    {
                        #region 隐藏专业
                        SpecialitiesVisibility = Visibility.Visible;
                        QyLevelIdx = 4;
                        //特质
                        SpecialitiesIdx = 2;
                        SpecialitiesList = null;
                        SpecialitiesInfo = null;
                        SpecialitiesComboxVisibility = Visibility.Collapsed;
                        ZyInfoVisibility = Visibility.Visible;
                        #endregion
                    }
                    else
                    {
                        #region 隐藏级别
                        // For these types the speciality row stays collapsed from the reset, so
                        // the save stores the emptied LevelInfo and ZyInfo as level and
                        // speciality.
                        QyLevelIdx = 4;
                        //特质
                        SpecialitiesIdx = 2;
                        SpecialitiesList = null;
                        SpecialitiesInfo = null;
                        SpecialitiesComboxVisibility = Visibility.Collapsed;
                        ZyInfoVisibility = Visibility.Collapsed;
                        #endregion
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 级别改变 -> 下拉框备选的专业
        /// </summary>
        public override void ChangedLevel()
        {
            // Acts only in the first group, for 监理单位 and 检测单位, and only once a level is chosen;
            // other groups and types keep the lists their type handler set.
            if (QyTypeInfo != null)
            {
                if (QyTypeInfo.Value == "监理单位" || QyTypeInfo.Value == "检测单位")
                {
                    if (QyLevelInfo != null && _pelterixTableIdArr1.Contains(_tableId))
                    {
                        //获取对应单位名称类型的备选项
                        var zyType = CommonConst.JLDW_ZY;
                        // 提取专业
                        if (QualificationsEngineersInfo != null && QualificationsEngineersInfo.Value == "单位工程验收结论")
                        {
                            zyType = CommonConst.JLDW_YSPDJG_ZY;
                        }

                        // The speciality list id is JLDW_ZY, or JLDW_YSPDJG_ZY when the first
                        // drop-down holds "单位工程验收结论". A missing entry leaves SpecialitiesList
                        // null.
                        SpecialitiesIdx = 3;
                        SpecialitiesVisibility = Visibility.Visible;
                        SpecialitiesComboxVisibility = Visibility.Visible;
                        // The chosen speciality is then cleared, so a value picked under the
                        // previous level cannot be saved with the new one; with the drop-down
                        // visible, the save waits for a new pick.
                        SpecialitiesList = CurrentProjectInfo.SelectList.Where(a => a.Id == zyType).Select(x => new List<OptionInfo>(x.OptionList)).FirstOrDefault();
                        //切换单位类型，专业置为空
                        SpecialitiesInfo = null;
                    }
                }
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        public override void ConfirmSave()
        {

            //工程质量控制资料 - #1.单位工程质量控制资料核查
            if (_pelterixTableIdArr1.Contains(_tableId))
            {
                // The first, third and fifth groups have their own save; the second group and
                // every other table id use BaseConfirmSave, which maps the fields to columns
                // differently.
                PelterixTableIdArr1_ConfirmSave();
            }
            //工程质量控制资料 - #3.施工许可证
            else if (_pelterixTableIdArr3.Contains(_tableId))
            {
                PelterixTableIdArr3_ConfirmSave();
            }
            //工程质量控制资料 - #5.企业资质证书
            else if (_pelterixTableIdArr5.Contains(_tableId))
            {
                PelterixTableIdArr5_ConfirmSave();
            }

            else
            {
                BaseConfirmSave();
            }
        }

        #region 工程质量控制资料 - #1.单位工程质量控制资料核查
        /// <summary>
        /// #1.单位工程质量控制资料核查 - 确定保存
        /// </summary>
        private void PelterixTableIdArr1_ConfirmSave()
        {
            //参数验证是否合法
            if (QualificationsEngineersInfo == null || QyTypeInfo == null || (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            {
                // Returns without any message when no option or type is selected, or when the
                // speciality drop-down is shown with nothing chosen; Check accepts this group
                // without validating, so these cases are caught only here.
                return;
            }

            //获取保存数据源
            ProjectTable projectTable = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            // A table id missing from AllProjectTableList ends the save with no change.
            if (projectTable == null)
            {
                return;
            }
            // A table with no rows yet gets an empty collection so the duplicate test and the Add
            // below can run.
            if (projectTable.TabRows == null)
            {
                projectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }


            //****************************
            //*******工程质量控制资料*******
            //****************************
            //创建一行数据
            var row = new Dictionary<string, string>();

            // The row maps column names to values. c735 is stored empty for the 劳务分包单位 option,
            // b1432 holds the chosen level or else the LevelInfo text, and e2545 holds the chosen
            // speciality or else the ZyInfo text. Example: option A, type B, no level with
            // LevelInfo empty, and speciality C give c735=A, ay267=B, b1432 empty, e2545=C.
            row.Add("c735", QualificationsEngineersInfo.Value == "劳务分包单位" ? "" : QualificationsEngineersInfo.Value);
            row.Add("ay267", QyTypeInfo.Value);
            if (QyLevelInfo != null)
            {
                row.Add("b1432", QyLevelInfo.Value);
            }
            else
            {
                row.Add("b1432", LevelInfo);
            }
            if (SpecialitiesInfo != null)
            {
                row.Add("e2545", SpecialitiesInfo.Value);
            }
            else
            {
                row.Add("e2545", ZyInfo);
            }


            // An existing row counts as a duplicate when, for every pair in row, it holds some
            // cell whose Name and Value both match; its other cells are ignored. So an existing
            // row with an extra filled column still blocks an otherwise equal row, while a row key
            // that names no column can never match.
            if ((projectTable.TabRows != null) && (projectTable.TabRows.Count > 0) && (projectTable.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value)))))
            {
                var sb = new StringBuilder();
                sb.Append("数据已存在 - ");
                // The warning lists only pairs with a non-empty value; for the example above it
                // reads "数据已存在 - c735=A - ay267=B - e2545=C - 请重新检查。" because b1432 is empty.
                foreach (var item in row)
                {
                    if (string.IsNullOrEmpty(item.Value))
                    {
                        continue;
                    }
                    sb.Append(item.Key + "=" + item.Value + " - ");
                }
                sb.Append("请重新检查。");
                MessageBoxService.Warning(sb.ToString());
                return;
            }
            else
            {
                // indexId - indexObj - TabRows
                //添加此行数据
                ProjectSpecializedRowInfo projectSpecializedRowInfo = new ProjectSpecializedRowInfo();
                // Each new row gets a fresh GUID string as its RowId.
                projectSpecializedRowInfo.RowId = Guid.NewGuid().ToString();
                //indexId - indexObj
                ObservableDictionary<string, ProjectSpecializedInfo> indexIdObjectDic = new ObservableDictionary<string, ProjectSpecializedInfo>();
                // One cell is made per table column, keyed by column Id and carrying its Name and
                // WordShowIdx; a column whose Name is in row takes that value, any other column
                // keeps the cell's default Value, and row entries that name no column are dropped.
                foreach (var item in projectTable.TabColumns)
                {
                    ProjectSpecializedInfo projectSpecializedInfo = new ProjectSpecializedInfo();

                    projectSpecializedInfo.Name = item.Name;
                    projectSpecializedInfo.Id = item.Id;
                    projectSpecializedInfo.WordShowIdx = item.WordShowIdx;
                    if (row.ContainsKey(item.Name))
                    {
                        projectSpecializedInfo.Value = row[item.Name];
                    }
                    indexIdObjectDic.Add(item.Id, projectSpecializedInfo);
                }
                //TabRows - indexId - indexObj
                projectSpecializedRowInfo.TabRows = indexIdObjectDic;
                // The row is appended only after the duplicate test has passed.
                projectTable.TabRows.Add(projectSpecializedRowInfo);
            }
        }
        #endregion

        /// <summary>
        /// 通用确定保存
        /// </summary>
        private void BaseConfirmSave()
        {
            //参数验证是否合法
            if (QualificationsEngineersInfo == null || QyTypeInfo == null || (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            {
                return;
            }

            //获取保存数据源
            ProjectTable projectTable = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            // Validation, table lookup and empty-collection setup are the same as in the group
            // saves; only the column mapping below differs.
            if (projectTable == null)
            {
                return;
            }
            if (projectTable.TabRows == null)
            {
                projectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }

            //创建一行数据
            var row = new Dictionary<string, string>();

            // Here c735 keeps the option's Value even for "劳务分包单位".
            row.Add("c735", QualificationsEngineersInfo.Value);
            row.Add("ay267", QyTypeInfo.Value);
            if (QyLevelInfo != null)
            {
                row.Add("b1432", QyLevelInfo.Value);
            }
            else
            {
                row.Add("b1432", LevelInfo);
            }
            // With a speciality chosen, b1432 ends up holding it, replacing the level written
            // above. Without one, b1432 is removed and re-added with ZyInfo, and e2545 takes
            // KczyInfo, so the level is not saved. Example: level L and speciality S give b1432=S
            // and no e2545; no speciality gives e2545=KczyInfo and b1432=ZyInfo.
            if (SpecialitiesInfo != null)
            {
                if (row.ContainsKey("b1432"))
                {
                    row["b1432"] = SpecialitiesInfo.Value;
                }
                else
                {
                    row.Add("b1432", SpecialitiesInfo.Value);
                }
            }
            else
            {
                row.Remove("b1432");
                row.Add("e2545", KczyInfo);
                row.Add("b1432", ZyInfo);
            }

            // Duplicates are detected by the same rule as in the group saves, over three keys when
            // a speciality is chosen and four otherwise.
            if ((projectTable.TabRows != null) && (projectTable.TabRows.Count > 0) && (projectTable.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value)))))
            {
                var sb = new StringBuilder();
                sb.Append("数据已存在 - ");
                foreach (var item in row)
                {
                    if (string.IsNullOrEmpty(item.Value))
                    {
                        continue;
                    }
                    sb.Append(item.Key + "=" + item.Value + " - ");
                }
                sb.Append("请重新检查。");
                MessageBoxService.Warning(sb.ToString());
                return;
            }
            else
            {
                //添加此行数据
                ProjectSpecializedRowInfo projectSpecializedRowInfo = new ProjectSpecializedRowInfo();
                // Row construction is the same as in the group saves: a fresh RowId and one cell
                // per column keyed by column Id.
                projectSpecializedRowInfo.RowId = Guid.NewGuid().ToString();
                //indexId - indexObj
                ObservableDictionary<string, ProjectSpecializedInfo> indexIdObjectDic = new ObservableDictionary<string, ProjectSpecializedInfo>();
                foreach (var item in projectTable.TabColumns)
                {
                    ProjectSpecializedInfo projectSpecializedInfo = new ProjectSpecializedInfo();

                    projectSpecializedInfo.Name = item.Name;
                    projectSpecializedInfo.Id = item.Id;
                    projectSpecializedInfo.WordShowIdx = item.WordShowIdx;
                    if (row.ContainsKey(item.Name))
                    {
                        projectSpecializedInfo.Value = row[item.Name];
                    }
                    indexIdObjectDic.Add(item.Id, projectSpecializedInfo);
                }
                //TabRows - indexId - indexObj
                projectSpecializedRowInfo.TabRows = indexIdObjectDic;
                projectTable.TabRows.Add(projectSpecializedRowInfo);
            }
        }

        #region 工程质量控制资料 - #3.施工许可证
        /// <summary>
        /// #3.工程质量控制资料 - 施工许可证 - 确定保存
        /// </summary>
        private void PelterixTableIdArr3_ConfirmSave()
        {
            //参数验证是否合法
            if (QualificationsEngineersInfo == null || QyTypeInfo == null || (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            {
                // Returns without a message on a missing option or type, or on a visible
                // speciality drop-down with nothing chosen.
                return;
            }

            //获取保存数据源
            ProjectTable projectTable = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (projectTable == null)
            {
                return;
            }
            if (projectTable.TabRows == null)
            {
                projectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }


            //************************************
            //*******工程质量控制资料 - 施工许可证*******
            //************************************
            //创建一行数据
            var row = new Dictionary<string, string>();

            // Same mapping as the first group's save. For a 劳务分包单位 type the third group's type
            // handler locked ZyInfo to CommonConst.NA_STR, so that value goes into e2545 with an
            // empty b1432.
            row.Add("c735", QualificationsEngineersInfo.Value == "劳务分包单位" ? "" : QualificationsEngineersInfo.Value);
            row.Add("ay267", QyTypeInfo.Value);
            if (QyLevelInfo != null)
            {
                row.Add("b1432", QyLevelInfo.Value);
            }
            else
            {
                row.Add("b1432", LevelInfo);
            }
            if (SpecialitiesInfo != null)
            {
                row.Add("e2545", SpecialitiesInfo.Value);
            }
            else
            {
                row.Add("e2545", ZyInfo);
            }


            // Duplicate test and warning text follow the same rules as the first group's save.
            if ((projectTable.TabRows != null) && (projectTable.TabRows.Count > 0) && (projectTable.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value)))))
            {
                var sb = new StringBuilder();
                sb.Append("数据已存在 - ");
                foreach (var item in row)
                {
                    if (string.IsNullOrEmpty(item.Value))
                    {
                        continue;
                    }
                    sb.Append(item.Key + "=" + item.Value + " - ");
                }
                sb.Append("请重新检查。");
                MessageBoxService.Warning(sb.ToString());
                return;
            }
            else
            {
                // indexId - indexObj - TabRows
                //添加此行数据
                ProjectSpecializedRowInfo projectSpecializedRowInfo = new ProjectSpecializedRowInfo();
                projectSpecializedRowInfo.RowId = Guid.NewGuid().ToString();
                //indexId - indexObj
                ObservableDictionary<string, ProjectSpecializedInfo> indexIdObjectDic = new ObservableDictionary<string, ProjectSpecializedInfo>();
                // Cells are built per column as in the other saves, so row keys naming no column
                // are dropped.
                foreach (var item in projectTable.TabColumns)
                {
                    ProjectSpecializedInfo projectSpecializedInfo = new ProjectSpecializedInfo();

                    projectSpecializedInfo.Name = item.Name;
                    projectSpecializedInfo.Id = item.Id;
                    projectSpecializedInfo.WordShowIdx = item.WordShowIdx;
                    if (row.ContainsKey(item.Name))
                    {
                        projectSpecializedInfo.Value = row[item.Name];
                    }
                    indexIdObjectDic.Add(item.Id, projectSpecializedInfo);
                }
                //TabRows - indexId - indexObj
                projectSpecializedRowInfo.TabRows = indexIdObjectDic;
                projectTable.TabRows.Add(projectSpecializedRowInfo);
            }
        }
        #endregion

        #region 工程质量控制资料 - #5.企业资质证书
        /// <summary>
        /// #5.工程质量控制资料 - 企业资质证书 - 确定保存
        /// </summary>
        private void PelterixTableIdArr5_ConfirmSave()
        {
            //参数验证是否合法
            if (QualificationsEngineersInfo == null || QyTypeInfo == null || (SpecialitiesComboxVisibility == Visibility.Visible && SpecialitiesInfo == null))
            {
                // Returns without a message on the same missing selections as the other saves.
                return;
            }

            //获取保存数据源
            ProjectTable projectTable = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (projectTable == null)
            {
                return;
            }
            if (projectTable.TabRows == null)
            {
                projectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }


            //********************************
            //*******工程质量控制资料 - 企业资质证书*******
            //********************************
            //创建一行数据
            var row = new Dictionary<string, string>();

            // Mapping again matches the first group's save; for a 建设单位 or 劳务分包单位 type the level is
            // the emptied LevelInfo and the speciality is whatever was typed into ZyInfo.
            row.Add("c735", QualificationsEngineersInfo.Value == "劳务分包单位" ? "" : QualificationsEngineersInfo.Value);
            row.Add("ay267", QyTypeInfo.Value);
            if (QyLevelInfo != null)
            {
                row.Add("b1432", QyLevelInfo.Value);
            }
            else
            {
                row.Add("b1432", LevelInfo);
            }
            if (SpecialitiesInfo != null)
            {
                row.Add("e2545", SpecialitiesInfo.Value);
            }
            else
            {
                row.Add("e2545", ZyInfo);
            }


            // Duplicate test and warning text follow the same rules as the first group's save.
            if ((projectTable.TabRows != null) && (projectTable.TabRows.Count > 0) && (projectTable.TabRows.Any(x => row.All(y => x.TabRows.Values.Any(z => z.Name == y.Key && z.Value == y.Value)))))
            {
                var sb = new StringBuilder();
                sb.Append("数据已存在 - ");
                foreach (var item in row)
                {
                    if (string.IsNullOrEmpty(item.Value))
                    {
                        continue;
                    }
                    sb.Append(item.Key + "=" + item.Value + " - ");
                }
                sb.Append("请重新检查。");
                MessageBoxService.Warning(sb.ToString());
                return;
            }
            else
            {
                // indexId - indexObj - TabRows
                //添加此行数据
                ProjectSpecializedRowInfo projectSpecializedRowInfo = new ProjectSpecializedRowInfo();
                projectSpecializedRowInfo.RowId = Guid.NewGuid().ToString();
                //indexId - indexObj
                ObservableDictionary<string, ProjectSpecializedInfo> indexIdObjectDic = new ObservableDictionary<string, ProjectSpecializedInfo>();
                // Cells are built per column as in the other saves, keyed by column Id.
                foreach (var item in projectTable.TabColumns)
                {
                    ProjectSpecializedInfo projectSpecializedInfo = new ProjectSpecializedInfo();

                    projectSpecializedInfo.Name = item.Name;
                    projectSpecializedInfo.Id = item.Id;
                    projectSpecializedInfo.WordShowIdx = item.WordShowIdx;
                    if (row.ContainsKey(item.Name))
                    {
                        projectSpecializedInfo.Value = row[item.Name];
                    }
                    indexIdObjectDic.Add(item.Id, projectSpecializedInfo);
                }
                //TabRows - indexId - indexObj
                projectSpecializedRowInfo.TabRows = indexIdObjectDic;
                projectTable.TabRows.Add(projectSpecializedRowInfo);
            }
        }
        #endregion

        /// <summary>
        /// 检查
        /// </summary>
        /// <returns></returns>
        public override bool Check()
        {
            // For the first, second and fifth groups Check accepts without looking at the fields,
            // and their saves still return silently on missing selections. The third group and all
            // other tables are validated below, each failure showing one warning and returning
            // false.
            if (_pelterixTableIdArr1.Contains(_tableId) || _pelterixTableIdArr2.Contains(_tableId) || _pelterixTableIdArr5.Contains(_tableId))
            {
                // 修改的时候，检测单位可能不存在，不再此校验
                return true;
            }

            //参数验证是否合法
            if (QualificationsEngineersInfo == null)
            {
                MessageBoxService.Warning("请选择单位名称");
                return false;
            }
            if (QyTypeInfo == null)
            {
                // The prompt is built from TypeLabelText with every "：" and "=" removed, so a
                // label that ends in a colon appears as a bare name inside the message.
                MessageBoxService.Warning("请选择" + TypeLabelText.Replace("：", "").Replace("=", "") + "，如果无此项，请点击添加");
                return false;
            }

            // The free text is required only while its box is visible; a box locked to
            // CommonConst.NA_STR passes because that value is not empty.
            if (ZyInfoVisibility == Visibility.Visible && string.IsNullOrEmpty(ZyInfo))
            {
                MessageBoxService.Warning("请填写姓名");
                return false;
            }
            return true;
        }
    }
}
