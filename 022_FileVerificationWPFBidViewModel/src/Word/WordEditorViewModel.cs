/*
 * Holds one editable Word field for editing: its ValidateInfo, the ProjectNumberInfo whose Value
 * is being edited, and for option fields the list of values and the chosen ones. The three
 * handlers share one order of steps. They run the linked-field action first, so any value it
 * writes into Model is what gets synced. If Model.Value then differs from modelBack, they write
 * that value into the entry with the same Id in ProjectInfoViewModel's AllProjectNumberList. They
 * then recount the required fields through ProjectInfoTextViewModel and store the value as
 * modelBack. Because of that last step, repeating an unchanged value costs no second sync.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;

namespace FileVerification.WPF.Bid.ViewModel.Word
{
    public class WordEditorViewModel : INotifyPropertyChanged
    {
        private FileVerification.Model.ValidateInfo _validate;

        public FileVerification.Model.ValidateInfo Validate
        {
            get { return _validate; }
            set
            {
                if (Equals(_validate, value)) return;
                _validate = value;
                OnPropertyChanged(CmNotify.Validate);
            }
        }

        private FileVerification.Model.ProjectNumberInfo _model;

        public FileVerification.Model.ProjectNumberInfo Model
        {
            get { return _model; }
            set
            {
                if (Equals(_model, value)) return;
                _model = value;
                OnPropertyChanged(CmNotify.Model);
            }
        }

        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot leave it null when it is invoked.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, eventArgs);
        }

        private string _dateEditorFormatString;

        public string DateEditorFormatString
        {
            get { return _dateEditorFormatString; }
            set
            {
                // Uses an ordinal comparison, so two nulls count as equal and raise nothing, while
                // values that differ only in case do raise a notification.
                if (string.Equals(_dateEditorFormatString, value, StringComparison.Ordinal)) return;
                _dateEditorFormatString = value;
                OnPropertyChanged(CmNotify.DateEditorFormatString);
            }
        }

        /// <summary>
        /// Holds the option values in OptionList order, with duplicates kept; it stays null when no
        /// SelectInfo is passed to the constructor.
        /// </summary>
        private List<string> _selectInfo;

        public List<string> SelectInfo
        {
            get { return _selectInfo; }
            set
            {
                if (Equals(_selectInfo, value)) return;
                _selectInfo = value;
                OnPropertyChanged(CmNotify.SelectInfo);
            }
        }

        /// <summary>
        /// Items holds every option value, and SelectItems holds those parsed from Model.Value at
        /// construction; it stays null when no SelectInfo is given.
        /// </summary>
        private CheckComboBoxData _checkCmbData;

        public CheckComboBoxData CheckCmbData
        {
            get { return _checkCmbData; }
            set
            {
                if (Equals(_checkCmbData, value)) return;
                _checkCmbData = value;
                OnPropertyChanged(CmNotify.CheckCmbData);
            }
        }


        private string _modalValue;

        private string modelBack;

        /// <summary>
        /// Receives Validate and Model, and may change Model.Value; every handler re-reads
        /// Model.Value after calling it.
        /// </summary>
        private Action<ValidateInfo, ProjectNumberInfo> _valueChanageAction;

        /// <summary>
        /// Starts as an empty string, not as the model's value, and only gets Model.Value when a
        /// combo box handler runs.
        /// </summary>
        public string ModelValue
        {
            get { return _modalValue; }
            set
            {
                if (string.Equals(_modalValue, value, StringComparison.Ordinal)) return;
                _modalValue = value;
                OnPropertyChanged(CmNotify.ModelValue);
            }
        }


        public WordEditorViewModel(ValidateInfo validate, ProjectNumberInfo model, SelectInfo @select,
            Action<ValidateInfo, ProjectNumberInfo> valueChanageAction)
        {
            // Set on the field, not through the setter, so no ModelValue notification is raised
            // here.
            _modalValue = "";
            Validate = validate;
            Model = model;
            // modelBack starts with the value from construction and is moved to each value once it
            // is synced, so later comparisons are against the last synced one.
            modelBack = model.Value;
            _valueChanageAction = valueChanageAction;
            // Both validate and model are dereferenced without null checks, so both must be
            // non-null. Type "date" gives the standard short date format "d", and any other Type,
            // including null, gives the long date format "D".
            DateEditorFormatString = validate.Type == "date" ? "d" : "D";

            // A null select leaves SelectInfo and CheckCmbData null.
            if (select != null)
            {
                SelectInfo = @select.OptionList.Select(x => x.Value).ToList();
                ObservableCollection<string> items = new ObservableCollection<string>();
                foreach (OptionInfo info in @select.OptionList)
                {
                    items.Add(info.Value);
                }
                // Example: "A;;B" splits into "A", "", "B", and removing the empty entry leaves
                // "A" and "B"; a null Value gives no selected items.
                string[] selectedItems =
                    (model.Value ?? "")
                        .Split(';')
                        .Where(x => !string.IsNullOrEmpty(x)).ToArray();
                CheckCmbData = new CheckComboBoxData()
                {
                    Items = items,
                    SelectItems = new ObservableCollection<string>(selectedItems)
                };
            }
        }
        /// <summary>
        /// ModalValueChanged is the event that will update the related field
        /// </summary>
        /// <param name="vm"></param>
        /// <param name="controlVisible">bool value that decide the value changed event is attached on the textbox or the text chaged is attached in the ui.inputtext</param>
        public void ModalValueChanged(WordEditorViewModel vm, bool controlVisible)
        {
            if (vm != null)
            {
                // When controlVisible is false the linked update is skipped, but the sync check
                // below still runs.
                if (vm._valueChanageAction != null && controlVisible)
                {
                    // 联动字段
                    vm._valueChanageAction(vm.Validate, vm.Model);
                }
                // The property list and required count are synced only when the value differs from
                // the last synced one; Model.Value must be set before this runs, since the
                // linked update above may be skipped.
                if (vm.modelBack != vm.Model.Value)
                {
                    //属性信息列表同步
                    var baseInfoVm = ViewModelExtensions.GetVM<ProjectInfoViewModel>(false); 
                    // Only the first entry with a matching Id is updated. When none matches, the
                    // required count is still recomputed and modelBack still moves forward.
                    var projectNumber = baseInfoVm.ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == vm.Model.Id);
                    if (projectNumber != null)
                    {
                        //添加项目修改信息中是否必填数据，用于更新页面显示。
                        projectNumber.Value = vm.Model.Value;                       
                    }
                    var disNaviInfoVM = ViewModelExtensions.GetVM<ProjectInfoTextViewModel>(false);
                    // Recounted over the whole ProjectEditInfo, not just this field, so the count
                    // reflects every entry's current value.
                    baseInfoVm.isRequiredCount = disNaviInfoVM.GetisRequiredFieldsCount(baseInfoVm.ProjectEditInfo).Count();
                    vm.modelBack = vm.Model.Value;

                }
            }
        }

        /// <summary>
        /// Handles two cases: a selection change raised by the UI control itself, and a call with a
        /// null e when focus is lost. Any other non-null event does nothing at all.
        /// </summary>
        public void ModalValueChangedForComboBox(WordEditorViewModel vm, RoutedEventArgs e, bool controlVisible)
        {
            if (vm != null)
            {
                // Requiring e.Source to equal e.OriginalSource drops selection events bubbled up
                // from elements nested inside the combo box.
                if (e is SelectionChangedEventArgs && vm._valueChanageAction != null &&
                    controlVisible && //确认是UI事件
                    e.Source == e.OriginalSource   //避免选项下拉间，其他修改值发生影响
                    )
                {
                    // 这句必须放在前，完成编辑域赋值后才发数据校验
                    vm._valueChanageAction(vm.Validate, vm.Model);
                    // Copied after the linked update, so it holds the value that the update may
                    // have rewritten.
                    ModelValue = vm.Model.Value;
                    if (vm.modelBack != vm.Model.Value)
                    {
                        //属性信息列表同步
                        var baseInfoVm = ViewModelExtensions.GetVM<ProjectInfoViewModel>(false);
                        var projectNumber = baseInfoVm.ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == vm.Model.Id);
                        if (projectNumber != null)
                        {
                            projectNumber.Value = vm.Model.Value;                 
                        }
                        var disNaviInfoVM = ViewModelExtensions.GetVM<ProjectInfoTextViewModel>(false);
                        baseInfoVm.isRequiredCount = disNaviInfoVM.GetisRequiredFieldsCount(baseInfoVm.ProjectEditInfo).Count();
                        vm.modelBack = vm.Model.Value;
                    }
                }
                else if (e == null && vm.modelBack != vm.Model.Value)
                {//选项选定后失去焦点不会触发UI的selectchanged，所以，需要监听失去焦点做判断
                    // 这句必须放在前，完成编辑域赋值后才发数据校验
                    vm._valueChanageAction(vm.Validate, vm.Model);
                    ModelValue = vm.Model.Value;
                    // Checked again because the linked update may have set the value back to the
                    // last synced one.
                    if (vm.modelBack != vm.Model.Value)
                    {
                        //属性信息列表同步
                        var baseInfoVm = ViewModelExtensions.GetVM<ProjectInfoViewModel>(false); 
                        var projectNumber = baseInfoVm.ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == vm.Model.Id);
                        if (projectNumber != null)
                        {
                            projectNumber.Value = vm.Model.Value;
                        }
                        var disNaviInfoVM = ViewModelExtensions.GetVM<ProjectInfoTextViewModel>(false);
                        baseInfoVm.isRequiredCount = disNaviInfoVM.GetisRequiredFieldsCount(baseInfoVm.ProjectEditInfo).Count();
                        vm.modelBack = vm.Model.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the typed text into Model.Value, runs the linked update, and then syncs. For
        /// example, with modelBack "A" and text "B", Model.Value becomes "B". If the update leaves
        /// it as "B", the list entry gets "B" and modelBack becomes "B", so a second "B" does
        /// nothing.
        /// </summary>
        public void TextChangedForComboBox(WordEditorViewModel vm, string text)
        {
            if (vm != null)
            {
                // Text equal to the last synced value changes nothing and runs no update.
                if (vm.modelBack != text)
                {
                    //many checks may cause problem.we do not know which property the input string is for
                    vm.Model.Value = text;
                    // 这句必须放在前，完成编辑域赋值后才发数据校验
                    vm._valueChanageAction(vm.Validate, vm.Model);
                    ModelValue = vm.Model.Value;
                    if (vm.modelBack != vm.Model.Value)
                    {
                        //属性信息列表同步
                        var baseInfoVm = ViewModelExtensions.GetVM<ProjectInfoViewModel>(false);
                        var projectNumber = baseInfoVm.ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == vm.Model.Id);
                        if (projectNumber != null)
                        {
                            projectNumber.Value = vm.Model.Value;
                        }
                        var disNaviInfoVM = ViewModelExtensions.GetVM<ProjectInfoTextViewModel>(false);
                        baseInfoVm.isRequiredCount = disNaviInfoVM.GetisRequiredFieldsCount(baseInfoVm.ProjectEditInfo).Count();
                        vm.modelBack = vm.Model.Value;
                    }
                }
            }
        }
        /// <summary>
        /// Marks the event's backing delegate field as not serialized, so subscribers are left out
        /// when an instance is serialized.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
