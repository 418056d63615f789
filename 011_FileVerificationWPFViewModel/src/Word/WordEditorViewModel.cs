/*
 * A view model for one editable field of a Word document. It holds the field's validation rule,
 * the project-number record being edited, a date format and, when options are supplied, the data
 * for a multi-select combo box built from those options and the record's stored value. Each
 * bindable property raises PropertyChanged only when its value really changes. The view calls the
 * two change handlers after an edit. They invoke the optional callback, and when the record's
 * value differs from the value captured at construction they copy it into the entry with the same
 * Id in the ProjectInfoViewModel's project-number list.
 */
using FileVerification.Common;
using FileVerification.Model;
using FileVerification.WPF.ViewModelBase;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace FileVerification.WPF.ViewModel.Word
{
    public class WordEditorViewModel: INotifyPropertyChanged
    {
        private ValidateInfo _Validate;

        public ValidateInfo Validate
        {
            get { return _Validate; }
            set { 
                // Returning early when the same value is assigned again stops redundant
                // notifications and binding loops.
                if (Equals(_Validate, value))
                {
                    return;
                }
                _Validate = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Validate)));
            }
        }


        private ProjectNumberInfo _Model;

        public ProjectNumberInfo Model
        {
            get { return _Model; }
            set
            {
                if (Equals(_Model, value))
                {
                    return;
                }
                _Model = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Model)));
            }
        }

        private string _DateEditorFormatString;

        public string DateEditorFormatString
        {
            get { return _DateEditorFormatString; }
            set
            {
                // Ordinal comparison, so a null is equal only to another null and case differences
                // count as changes.
                if (string.Equals(_DateEditorFormatString, value, StringComparison.Ordinal))
                {
                    return;
                }
                _DateEditorFormatString = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(DateEditorFormatString)));
            }
        }
        private List<string> _SelectInfo;
        public List<string> SelectInfo
        {
            get { return _SelectInfo; }
            set
            {
                // Lists are compared by reference, so editing the existing list in place raises no
                // notification.
                if (Equals(_SelectInfo, value))
                {
                    return;
                }
                _SelectInfo = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectInfo)));
            }
        }

        private CheckComboBoxData _CheckCmbData;

        public CheckComboBoxData CheckCmbData
        {
            get { return _CheckCmbData; }
            set
            {
                if (Equals(_CheckCmbData, value))
                {
                    return;
                }
                _CheckCmbData = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(CheckCmbData)));
            }
        }
        private string _ModelValue;

        public string ModelValue
        {
            get { return _ModelValue; }
            set
            {
                if (string.Equals(_ModelValue, value, StringComparison.Ordinal))
                {
                    return;
                }
                _ModelValue = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ModelValue)));
            }
        }

        /// <summary>
        /// Called with the rule and the record when an edit is committed while the control is
        /// visible; null when the constructor got no action.
        /// </summary>
        private Action<ValidateInfo, ProjectNumberInfo> HasChanged;

        /// <summary>
        /// Holds the record's value from construction and is never updated, so once the value has
        /// moved away from it every later handler call writes back to the shared list.
        /// </summary>
        private string OriginValue;
        public WordEditorViewModel(ValidateInfo validate, ProjectNumberInfo model, SelectInfo select = null, Action<ValidateInfo, ProjectNumberInfo> valueChanageAction = null)
        {
            // Starts as an empty string rather than null; only ModalValueChangedForComboBox fills
            // it.
            _ModelValue = "";
            this.Validate = validate;
            this.Model = model;
            // model and validate are dereferenced here and below, so neither may be null.
            this.OriginValue = model.Value;
            this.HasChanged = valueChanageAction;

            // A rule of type "WordComboBoxWithDateFormat" gets an ISO-style pattern; every other
            // type gets the Chinese year-month-day pattern.
            _DateEditorFormatString = validate.Type == "WordComboBoxWithDateFormat" ? "yyyy-MM-dd" : "yyyy年M月d日";
            if (select != null)
            {
                _SelectInfo = select.OptionList.Select(x => x.Value).ToList();
                ObservableCollection<string> itemsInSelect = new ObservableCollection<string>();
                foreach (var item in select.OptionList)
                {
                    itemsInSelect.Add(item.Value);
                }
                // The stored value is a semicolon-separated list: "A;;B;" gives ["A","B"], and a
                // null value gives no selections.
                var SelectItems = (model.Value ?? "").Split(';').Where(x => !string.IsNullOrEmpty(x)).ToArray();
                var dataSource = new CheckComboBoxData();//生成的checkComboBox绑定类型
                dataSource.Items = itemsInSelect;
                dataSource.SelectItems = new ObservableCollection<string>(SelectItems);
                // Assigned through the property, unlike SelectInfo above, so a change notification
                // is raised.
                this.CheckCmbData = dataSource;
            }
        }

        public void ModalValueChanged(WordEditorViewModel vm, bool controlVisible)
        {
            if (vm.HasChanged != null && controlVisible)
            {
                // The callback is skipped while the control is hidden, but the write-back below
                // still runs.
                vm.HasChanged(vm.Validate, vm.Model);
            }
            if (vm.OriginValue != vm.Model.Value)
            {
                // The record is matched by Id; if no entry matches, nothing is written.
                var projectNumber = ViewModelExtensions.GetVM<ProjectInfoViewModel>(false).ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == vm.Model.Id);
                if (projectNumber != null)
                {
                    projectNumber.Value = vm.Model.Value;
                }
            }
            if (vm.Model.WordFieldName.Contains("PN地址"))//将“检查地址编号”多选框的选中内容同步到工程项面板
            {
                if (vm.Model.Name.Contains("检查地址编号"))
                {
                    // The checked items are turned into the value string by
                    // Helper.GetFieldNodeContent; this overwrites whatever the record held before.
                    var selectedContent = Helper.GetFieldNodeContent(vm.CheckCmbData.SelectItems);
                    var CheckAddressItem = ViewModelExtensions.GetVM<ProjectInfoViewModel>(false).ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == vm.Model.Id);
                    if (CheckAddressItem != null)
                    {
                        CheckAddressItem.Value = selectedContent;
                        // Keeps this view model's record equal to the list entry, so both carry
                        // the check-box selection.
                        this.Model.Value = selectedContent;
                    }
                }
            }
        }

        public void ModalValueChangedForComboBox(WordEditorViewModel vm, SelectionChangedEventArgs e, bool controlVisible)
        {
            // Comparing Source with OriginalSource ignores selection events that bubble up from
            // nested controls.
            if (vm.HasChanged != null && controlVisible && e.Source == e.OriginalSource)
            {
                vm.HasChanged(vm.Validate, vm.Model);
                // Copies the record's value after the callback has run, so bindings on ModelValue
                // see any change the callback made.
                ModelValue = vm.Model.Value;
            }
            // Unlike ModalValueChanged, this handler does no check-address syncing.
            if (vm.OriginValue != vm.Model.Value)
            {
                var projectNumber = ViewModelExtensions.GetVM<ProjectInfoViewModel>(false).ProjectEditInfo.AllProjectNumberList.FirstOrDefault(x => x.Id == vm.Model.Id);
                if (projectNumber != null)
                {
                    projectNumber.Value = vm.Model.Value;
                }
            }
        }



        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copying the delegate to a local first means a handler removed between the null check
            // and the call cannot cause a null invocation.
            var eventHandler = PropertyChanged;
            eventHandler?.Invoke(this, eventArgs);
        }
    }
}
