/*
 * Lets the user pick a unit from the rows of a fixed source table and writes that choice into rows
 * of a target table. Init must run first: it stores the project, target table id and mode, then
 * builds OptionList from source rows that have a unit value and preselects the first. ConfirmSave
 * then either adds one row with only the option-linked cells filled, or, in bulk mode, asks for
 * text and turns each non-blank line into a row. The option values go into columns matched by name
 * or by LinkColId, and in bulk mode the space-separated values of the line go into the editable
 * columns.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPF.ViewModelBase.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
namespace FileVerification.WPF.Bid.ViewModel
{
    public class ZjlgcsdbSelectViewModel : BaseViewModel
    {
        private ProjectEditInfo _projectEditInfo;
        private string _tableId;
        private string _zbdwText;
        private bool _isAddBulk;
        public const string IdNoId = "20171019135706";
        
        private string _unitId;
        private OptionInfo _optionInfo;
        private List<OptionInfo> _optionList;
        public ZjlgcsdbSelectViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }
        /// <summary>
        /// Records the target table and mode for ConfirmSave and rebuilds the option list from the
        /// source table with the fixed id 20170918092205.
        /// </summary>
        public void Init(ProjectEditInfo projectEditInfo, string tableId, bool isAddBulk)
        {
            _projectEditInfo = projectEditInfo;
            _tableId = tableId;
            _isAddBulk = isAddBulk;
            // Fixed column key of the unit cell in each source row; ConfirmSave also compares it
            // against each target column's LinkColId.
            UnitId = "20170921170806";
            var table =
                projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == "20170918092205");
            // When the source table or its rows are missing, OptionList and OptionInfo keep
            // whatever values they had.
            if (table != null && table.TabRows != null)
            {
                OptionList = new List<OptionInfo>();
                foreach (var tabRow in table.TabRows)
                {
                    // Only rows with a non-null, non-empty unit cell become options, and such a
                    // row must also carry a cell under 20160615114527, which is read without a
                    // check.
                    if (tabRow.TabRows[UnitId] != null && !String.IsNullOrEmpty(tabRow.TabRows[UnitId].Value))
                    {
                        var optionInfo = new OptionInfo();
                        optionInfo.UnitName = tabRow.TabRows[UnitId].Name;
                        optionInfo.Value = tabRow.TabRows[UnitId].Value;
                        optionInfo.ZjjgdmName = tabRow.TabRows["20160615114527"].Name;
                        optionInfo.ZjjgdmValue = tabRow.TabRows["20160615114527"].Value;
                        OptionList.Add(optionInfo);
                    }
                }
                // Preselects the first option, or null when no row qualified, and then ConfirmSave
                // does nothing.
                OptionInfo = OptionList.FirstOrDefault();
            }
        }
        public string UnitId
        {
            get { return _unitId; }
            set
            {
                if (string.Equals(_unitId, value, StringComparison.Ordinal)) return;
                _unitId = value;
                OnPropertyChanged("UnitId");
            }
        }
        public OptionInfo OptionInfo
        {
            get { return _optionInfo; }
            set
            {
                if (Equals(_optionInfo, value)) return;
                _optionInfo = value;
                OnPropertyChanged("OptionInfo");
            }
        }
        public List<OptionInfo> OptionList
        {
            get { return _optionList; }
            set
            {
                if (Equals(_optionList, value)) return;
                _optionList = value;
                OnPropertyChanged("OptionList");
            }
        }
        /// <summary>
        /// Returns without a message when no option is selected or the target table id is not
        /// found, and creates the row collection if the table has none yet.
        /// </summary>
        public void ConfirmSave()
        {
            if (OptionInfo == null)
            {
                return;
            }
            var table =
                _projectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == _tableId);
            if (table == null)
            {
                return;
            }
            if (table.TabRows == null)
            {
                table.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }
            if (_isAddBulk)
            {
                // Bulk mode needs the user to enter text in a dialog; any result other than true
                // aborts before rows are touched.
                var vm = ViewModelExtensions.GetNewVM<TextEditViewModel>(true);
                var titleStr = "项目名称";
                vm.Init(table.Name, titleStr);
                var executionResult = WindowManager.ShowDialog(vm);
                if (executionResult != true)
                {
                    return;
                }
                var text = vm.TextContent;
                // Clearing is optional: answering No appends the new rows after the existing ones.
                if (table.TabRows.Count() != 0)
                {
                    if (MessageBoxService.YesNo("是否清空当前行？"))
                    {
                        table.TabRows.Clear();
                    }
                }
                // Splitting on each newline character leaves empty pieces between \r and \n, e.g.
                // "A\r\nB" gives "A", "", "B"; the whitespace filter drops them, so only real
                // lines become rows.
                foreach (var xzfg in text.Split(Environment.NewLine.ToCharArray()).Where(x=> !string.IsNullOrWhiteSpace(x)))
                {
                    var projectSpecializedRowInfo = new ProjectSpecializedRowInfo();
                    projectSpecializedRowInfo.RowId = Guid.NewGuid().ToString();
                    var observableDictionary = new ObservableDictionary<string, ProjectSpecializedInfo>();
                    // Values are split on single spaces, so "A  B" yields "A", "", "B" and the
                    // second editable column receives an empty string.
                    var splitArray = xzfg.Split(' ');
                    int splitIdx = 0;
                    // Columns are walked in ascending Idx converted with ToInt, so values map to
                    // columns in that order, not in storage order.
                    foreach (var tbCol in table.TabColumns.OrderBy(x =>x.Idx.ToInt()).ToList())
                    {
                        var info = new ProjectSpecializedInfo();
                        info.Name = tbCol.Name;
                        info.Id = tbCol.Id;
                        info.WordShowIdx = tbCol.WordShowIdx;
                        // A column takes the option's value when its name or LinkColId matches;
                        // the 20160615114527 check runs second, so its value wins when both match.
                        if (info.Name == _optionInfo.UnitName || tbCol.LinkColId == _unitId)
                        {
                            info.Value = _optionInfo.Value;
                        }
                        if (info.Name == _optionInfo.ZjjgdmName || tbCol.LinkColId == "20160615114527")
                        {
                            info.Value = _optionInfo.ZjjgdmValue;
                        }
                        observableDictionary.Add(tbCol.Id, info);
                        // Only non-identity, enabled, visible columns take values from the line,
                        // and they overwrite any option value set above. With two such columns and
                        // the line "A B C", they get "A" and "B" and "C" is dropped; with just
                        // "A", the second keeps what it had.
                        if (!tbCol.Identity && tbCol.IsEnabled && !tbCol.IsHide && !tbCol.IsHideInEditView)
                        {
                            if (splitIdx < splitArray.Length)
                            {
                                info.Value = splitArray[splitIdx++];
                            }
                        }
                    }
                    projectSpecializedRowInfo.TabRows = observableDictionary;
                    table.TabRows.Add(projectSpecializedRowInfo);
                }
            }
            else
            {
                // Single-row mode walks TabColumns in stored order and fills only the
                // option-linked columns; the other cells get no Value assigned here.
                var projectSpecializedRowInfo = new ProjectSpecializedRowInfo();
                projectSpecializedRowInfo.RowId = Guid.NewGuid().ToString();
                var observableDictionary = new ObservableDictionary<string, ProjectSpecializedInfo>();
                foreach (var tbCol in table.TabColumns)
                {
                    var info = new ProjectSpecializedInfo();
                    info.Id = tbCol.Id;
                    info.Name = tbCol.Name;
                    info.WordShowIdx = tbCol.WordShowIdx;
                    if (info.Name == _optionInfo.UnitName || tbCol.LinkColId == _unitId)
                    {
                        info.Value = _optionInfo.Value;
                    }
                    if (info.Name == _optionInfo.ZjjgdmName || tbCol.LinkColId == "20160615114527")
                    {
                        info.Value = _optionInfo.ZjjgdmValue;
                    }
                    observableDictionary.Add(tbCol.Id, info);
                }
                projectSpecializedRowInfo.TabRows = observableDictionary;
                table.TabRows.Add(projectSpecializedRowInfo);
            }

        }
    }
}
