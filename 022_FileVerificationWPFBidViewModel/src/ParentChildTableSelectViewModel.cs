/*
 * Lets the user pick one parent-table value when a project links to several, then adds rows to a
 * child table with that value filled in. Init must run first. It builds the option list from
 * parent rows that have a non-empty value in the association column, preselects the first option,
 * and stores the project, child table id and bulk flag. ConfirmSave finds the child table in the
 * same project. It then appends one row, or in bulk mode one row per line the user types into a
 * text-edit dialog. In a new row, a cell gets the selected value when its column name equals the
 * option's UnitName or its column links to AssociationId.
 */
using Caliburn.Micro;
using FileVerification.Business.Interface;
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FileVerification.WPF.Bid.ViewModel
{
    public class ParentChildTableSelectViewModel : BaseViewModel
    {
        public ParentChildTableSelectViewModel(IWindowManager windowManager, IMessageBoxService messageBoxService) : base(windowManager, messageBoxService)
        {
        }

        private string _title;

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;
                _title = value;
                OnPropertyChanged(() => Title);
            }
        }

        private string _SelectInfo;

        public string SelectInfo
        {
            get { return _SelectInfo; }
            set
            {
                if (string.Equals(_SelectInfo, value, StringComparison.Ordinal))
                    return;
                _SelectInfo = value;
                OnPropertyChanged(() => SelectInfo);
            }
        }

        /// <summary>
        /// These fields are filled by Init and read by ConfirmSave, so ConfirmSave depends on Init
        /// having been called on the same instance.
        /// </summary>
        private ProjectEditInfo ProjectEditInfo;
        private string TableId;
        private bool IsAddBulk;

        public const string ZjjgdmId = "20160913141203";

        /// <summary>
        /// 初始化界面显示参数
        /// </summary>
        /// <param name="projectEditInfo"></param>
        /// <param name="tableId"></param>
        /// <param name="isAddBulk"></param>
        /// <param name="parentTableId"></param>
        /// <param name="associationId"></param>
        /// <param name="selectInfo"></param>
        public void Init(ProjectEditInfo projectEditInfo, string tableId,
            bool isAddBulk, string parentTableId, string associationId, string selectInfo)
        {
            // Both the title and the prompt text are built from the selectInfo label.
            Title = "请选择" + selectInfo;

            SelectInfo = "这个工程关联了多个" + selectInfo + "，请选择一个" + selectInfo + "完成当前操作";

            //部分属性处理
            ProjectEditInfo = projectEditInfo;
            TableId = tableId;
            IsAddBulk = isAddBulk;
            AssociationId = associationId;

            // If the parent table is not found or has no rows, OptionList and OptionInfo keep
            // their earlier values, which are null on a fresh instance.
            ProjectTable projectTable = ProjectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == parentTableId);
            if (projectTable != null && projectTable.TabRows != null)
            {
                OptionList = new List<OptionInfo>();
                foreach (var projectSpecializedRowInfo in projectTable.TabRows)
                {
                    // Parent rows whose association cell is null or has an empty value are
                    // skipped. If every row is skipped, OptionList ends up empty.
                    if (projectSpecializedRowInfo.TabRows[AssociationId] != null &&
                        !String.IsNullOrEmpty(projectSpecializedRowInfo.TabRows[AssociationId].Value))
                    {
                        OptionInfo optionInfo = new OptionInfo
                        {
                            UnitName = projectSpecializedRowInfo.TabRows[AssociationId].Name,
                            Value = projectSpecializedRowInfo.TabRows[AssociationId].Value
                        };
                        OptionList.Add(optionInfo);
                    }
                }
                // The first option is preselected. It is null when no parent row qualified, and
                // ConfirmSave then does nothing.
                OptionInfo = OptionList.FirstOrDefault();
            }
        }
        private string _AssociationId;

        public string AssociationId
        {
            get { return _AssociationId; }
            set
            {
                if (String.Equals(_AssociationId, value, StringComparison.Ordinal))
                    return;
                _AssociationId = value;
                OnPropertyChanged(() => AssociationId);
            }
        }

        /// <summary>
        /// 选中项
        /// </summary>
        private OptionInfo _OptionInfo;

        public OptionInfo OptionInfo
        {
            get { return _OptionInfo; }
            set
            {
                if (Object.Equals(_OptionInfo, value))
                    return;
                _OptionInfo = value;
                OnPropertyChanged(() => OptionInfo);
            }
        }

        /// <summary>
        /// 下拉选项列表
        /// </summary>
        private List<OptionInfo> _OptionList;

        public List<OptionInfo> OptionList
        {
            get
            {
                return _OptionList;
            }
            set
            {
                if (object.Equals(_OptionList, value))
                    return;
                _OptionList = value;
                OnPropertyChanged(() => OptionList);
            }
        }

        public void ConfirmSave()
        {
            // Nothing is added until an option is chosen, because every new row copies values from
            // OptionInfo.
            if (OptionInfo is null)
            {
                return;
            }
            var projectTable = ProjectEditInfo.AllProjectTableList.FirstOrDefault(a => a.Id == TableId);

            if (projectTable is null)
            {
                return;
            }

            // The collection is created here so that the Add calls below work on a table that has
            // never had rows.
            if (projectTable.TabRows is null)
            {
                projectTable.TabRows = new ThreadSafeObservableCollection<ProjectSpecializedRowInfo>();
            }

            if (IsAddBulk)
            {
                var textEditViewModel = ViewModelExtensions.GetNewVM<TextEditViewModel>(true);
                // This sample text is the initial content of the editor. Each non-blank line
                // becomes one row, and its space-separated tokens fill the editable columns in
                // order.
                var content = $@"A1 
A2
主变间隔 1 7
线路间隔
1 8
间隔
1 8
间隔
1 8
添加底码";
                textEditViewModel.Init(projectTable.Name, content);
                var result = WindowManager.ShowDialog(textEditViewModel);
                // If the dialog is cancelled or closed, the table is left untouched.
                if (result != true)
                {
                    return;
                }

                var txt = textEditViewModel.TextContent;
                // The overwrite question is asked only when rows already exist. Answering no
                // appends the new rows after the existing ones.
                if (projectTable.TabRows.Count != 0)
                {
                    if (MessageBoxService.YesNo("是否覆盖原有数据"))
                    {
                        projectTable.TabRows.Clear();
                    }
                }
                // Splitting on each character of NewLine turns "\r\n" into an empty piece between
                // the two characters. The whitespace filter drops those pieces along with blank
                // lines.
                foreach (var s in txt.Split(Environment.NewLine.ToCharArray()).Where(x => !string.IsNullOrWhiteSpace(x)))
                {
                    var rowInfo = new ProjectSpecializedRowInfo();

                    rowInfo.RowId = Guid.NewGuid().ToString();
                    ObservableDictionary<string, ProjectSpecializedInfo> tabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();

                    // Two spaces in a row produce an empty token, and that empty token still takes
                    // up one column.
                    var arr = s.Split(' ');
                    var index = 0;
                    // Columns are walked in numeric Idx order, so tokens map to columns by that
                    // order and not by the order of TabColumns.
                    foreach (var item in projectTable.TabColumns.OrderBy(x => x.Idx.ToInt()).ToList())
                    {
                        var tmp = new ProjectSpecializedInfo();
                        tmp.Name = item.Name; tmp.Id = item.Id; tmp.WordShowIdx = item.WordShowIdx;
                        // The association value is set first, and an editable column can then
                        // overwrite it with a token. For the line "X 1 8" with editable columns A,
                        // B, C and D, the result is A=X, B=1, C=8, and D keeps the association
                        // value or stays unset. If the linked column is itself editable, it uses
                        // up a token.
                        if (tmp.Name == OptionInfo.UnitName || item.LinkColId == AssociationId)
                        {
                            tmp.Value = OptionInfo.Value;
                        }
                        tabRows.Add(item.Id, tmp);
                        if (!item.Identity && item.IsEnabled && !item.IsHide && !item.IsHideInEditView)
                        {
                            // Tokens beyond the number of editable columns are ignored. Columns
                            // left without a token keep whatever value was set above.
                            if (index < arr.Length)
                            {
                                tmp.Value = arr[index++];
                            }
                        }
                    }

                    rowInfo.TabRows = tabRows;
                    projectTable.TabRows.Add(rowInfo);
                }
            }
            else
            {
                // Single-row mode takes columns in TabColumns order and fills only the cells tied
                // to the selected option. All other cells are left empty.
                var rowInfo = new ProjectSpecializedRowInfo();
                rowInfo.RowId = Guid.NewGuid().ToString();
                ObservableDictionary<string, ProjectSpecializedInfo> tabRows = new ObservableDictionary<string, ProjectSpecializedInfo>();
                foreach (var item in projectTable.TabColumns)
                {
                    ProjectSpecializedInfo tmp = new ProjectSpecializedInfo();

                    tmp.Id = item.Id;
                    tmp.Name = item.Name;
                    tmp.WordShowIdx = item.WordShowIdx;
                    if (tmp.Name == OptionInfo.UnitName || item.LinkColId == AssociationId)
                    {
                        tmp.Value = OptionInfo.Value;
                    }
                    tabRows.Add(item.Id, tmp);
                }
                rowInfo.TabRows = tabRows;
                projectTable.TabRows.Add(rowInfo);
            }
        }
    }
}
