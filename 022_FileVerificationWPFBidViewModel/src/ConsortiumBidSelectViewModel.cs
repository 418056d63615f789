/*
 * Dialog for picking a unit from one project table and writing rows into another table of the same
 * ProjectEditInfo. Init must run first: it stores the project, the target table id and the mode,
 * fills OptionList from the source table's rows that have a non-empty unit value, and preselects
 * the first option. ConfirmSave then either adds one row filled from the chosen option or opens a
 * text editor and adds one row per non-blank line typed there. The option's unit and code values
 * fill the matching columns in both modes.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.WPF.ViewModelBase;
using FileVerification.Model;
using System.Collections.Generic;

namespace FileVerification.WPF.Bid.ViewModel
{
    /// <summary>
    /// 联合体投标人
    /// </summary>
    public class ConsortiumBidSelectViewModel : BaseViewModel
    {
        /// <summary>
        /// Set by Init and read by ConfirmSave.
        /// </summary>
        private ProjectEditInfo _projectEditInfo;

        private string _tabId;

        private string _unitId;

        /// <summary>
        /// 组织机构id
        /// </summary>
        public const string ZjjgdmId = "20160913141203";

        private bool _isAddBulk;

        public ConsortiumBidSelectViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        // 初始化
        public void Init(ProjectEditInfo projectEditInfo, string tableId, bool isAddBulk)
        {
            _projectEditInfo = projectEditInfo;
            _tabId = tableId;
            _isAddBulk = isAddBulk;
            // UnitId is the key read from each source row and is also matched against target
            // columns' LinkColId.
            UnitId = "20100803110250";
            // If the source table or its rows are missing, OptionList and OptionInfo stay unset
            // and ConfirmSave later does nothing.
            var tar = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == "20100803110246");
            if (tar != null && tar.TabRows != null)
            {
                OptionList = new List<OptionInfo>();
                foreach (var x in tar.TabRows)
                {
                    // Source rows without a unit value are skipped and never offered.
                    if (x.TabRows[UnitId] != null && !string.IsNullOrEmpty(x.TabRows[UnitId].Value))
                    {
                        var op = new OptionInfo();
                        op.UnitName = x.TabRows[UnitId].Name;
                        op.Value = x.TabRows[UnitId].Value;
                        op.ZjjgdmName = x.TabRows[ZjjgdmId].Name;
                        op.ZjjgdmValue = x.TabRows[ZjjgdmId].Value;
                        OptionList.Add(op);
                    }

                }
                // This is null when no source row qualified.
                OptionInfo = OptionList.FirstOrDefault();
            }
        }

        public string UnitId
        {
            get { return _unitId; }
            set
            {
                if (string.Equals(_unitId, value, StringComparison.Ordinal))
                {
                    return;
                }
                _unitId = value;
                OnPropertyChanged();
            }
        }


        private OptionInfo _optionInfo;

        public OptionInfo OptionInfo
        {
            get { return _optionInfo; }
            set
            {
                if (Equals(_optionInfo, value))
                {
                    return;
                }
                _optionInfo = value;
                OnPropertyChanged();
            }
        }

        private List<OptionInfo> _optionList;

        public List<OptionInfo> OptionList
        {
            get { return _optionList; }
            set
            {
                if (Equals(_optionList, value))
                {
                    return;
                }
                _optionList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        public void ConfirmSave()
        {
            // Without a selected option, nothing is written.
            if (OptionInfo == null)
            {
                return;
            }
            var tar = _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tabId);
            if (tar == null)
            {
                return;
            }
            // An empty collection is created so that rows can be added to a table that has none
            // yet.
            if (tar.TabRows == null)
            {
                tar.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            if (_isAddBulk)
            {
                BulkAddRow(tar);
            }
            else
            {
                SingleAddRow(tar);
            }
        }

        /// <summary>
        /// Builds one row with a new GUID, holding one cell per column in TabColumns order. A cell
        /// gets the unit value when its name matches the option's unit name or its LinkColId equals
        /// UnitId, and the code value by the same rule. If both rules match, the code value wins
        /// because it is assigned second.
        /// </summary>
        private void SingleAddRow(ProjectTable tar)
        {
            var newRow = new ProjectSpecializedRowInfo();
            newRow.RowId = Guid.NewGuid().ToString();
            var dictionary = new ObservableDictionary<string, ProjectSpecializedInfo>();
            foreach (var cx in tar.TabColumns)
            {
                var model = new ProjectSpecializedInfo();
                model.Id = cx.Id;
                model.Name = cx.Name;
                model.WordShowIdx = cx.WordShowIdx;
                if (model.Name == OptionInfo.UnitName || cx.LinkColId == UnitId)
                {
                    model.Value = OptionInfo.Value;
                }
                if (model.Name == OptionInfo.ZjjgdmName || cx.LinkColId == ZjjgdmId)
                {
                    model.Value = OptionInfo.ZjjgdmValue;
                }
                dictionary.Add(cx.Id, model);
            }
            newRow.TabRows = dictionary;
            tar.TabRows.Add(newRow);
        }

        private void BulkAddRow(ProjectTable tar)
        {
            // The editor opens prefilled with sample lines. Any of them left in place are parsed
            // as rows too.
            var tvm = ViewModelExtensions.GetNewVM<TextEditViewModel>(true);
            var txt = "投标文件列表\r\n" +
                      "投标文件文件夹: .\\投标文件_A\r\n" +
                      "常规投资评审软件: .\\常规投资评审软件_A.exe\r\n" +
                      "投标文件密码:\r\n";
            tvm.Init(tar.Name, txt);
            var re = WindowManager.ShowDialog(tvm);
            // A cancelled or closed editor leaves the table untouched.
            if (re != true)
            {
                return;
            }
            var data = tvm.TextContent;
            //允许重复识别,重新覆盖
            if (tar.TabRows.Count() != 0)
            {
                // Answering No keeps the existing rows and appends the new ones after them.
                if (MessageBoxService.YesNo("是否清除已有数据?"))
                {
                    tar.TabRows.Clear();
                }
            }            
            // The text is split on CR and LF separately, so "\r\n" leaves empty pieces. The
            // whitespace filter removes them, which turns each non-blank line into one row.
            foreach (var item in data.Split(Environment.NewLine.ToCharArray()).Where(x => !string.IsNullOrWhiteSpace(x)))// 一行
            {
                var newRow = new ProjectSpecializedRowInfo();
                newRow.RowId = Guid.NewGuid().ToString();
                var dictionary = new ObservableDictionary<string, ProjectSpecializedInfo>();
                // Tokens are split on single spaces, so two spaces in a row produce an empty token
                // that still uses up a column.
                var str = item.Split(' ');
                var i = 0;
                // Columns are taken in numeric Idx order. Only enabled, visible, non-identity
                // columns take tokens, and i advances only for those.
                foreach (var cx in tar.TabColumns.OrderBy(x => x.Idx.ToInt()).ToList())
                {
                    var model = new ProjectSpecializedInfo();
                    model.Name = cx.Name;
                    model.Id = cx.Id;
                    model.WordShowIdx = cx.WordShowIdx;
                    if (model.Name == OptionInfo.UnitName || cx.LinkColId == UnitId)
                    {
                        model.Value = OptionInfo.Value;
                    }
                    if (model.Name == OptionInfo.ZjjgdmName || cx.LinkColId == ZjjgdmId)
                    {
                        model.Value = OptionInfo.ZjjgdmValue;
                    }
                    dictionary.Add(cx.Id, model);
                    if (!cx.Identity && cx.IsEnabled && !cx.IsHide && !cx.IsHideInEditView && i < str.Length)
                    {
                        // A token overrides any value copied from the option. For example, "X Y"
                        // over an identity column followed by three editable columns gives X and Y
                        // to the first two editable columns. The third keeps its option value or
                        // null, and extra tokens are ignored.
                        model.Value = str[i++];
                    }
                }
                newRow.TabRows = dictionary;
                tar.TabRows.Add(newRow);
            }
        }
    }
}
