/*
 * Builds a small edit window for one validate entry of the current project, then writes the chosen
 * values back to the project data and to the Word field text. On load, the entry comes from
 * WordEditComboxViewModel and is matched by Id in ValidateList. For two particular Ids the window
 * shows a linked combo box (changeBox) above a value row; otherwise it shows a single combo row.
 * In the linked case, ChangeBoxControl swaps the value editor between a combo box and a
 * FieldTextBox as the linked selection changes. The fields valueBoxPanel, width and controlElement
 * are set during load and then reused by ChangeBoxControl and Button_Click. Confirming calls Save,
 * which updates ProjectInfoList entries, pushes text through UpdateWordFieldText and closes the
 * window.
 */
using FileVerification.Model;
using FileVerification.WPF.Bid.ViewModel;
using FileVerification.WPF.Bid.ViewModel.Word;
using FileVerification.WPF.ViewModelBase;
using FileVerification.WPFBase.CustomControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace FileVerification.WPF.Bid.Views.Word
{
    /// <summary>
    /// WordEditComboxView.xaml 的交互逻辑
    /// </summary>
    public partial class WordEditComboxView : WPFBase.CustomControls.WindowBase
    {
        /// <summary>
        /// Resolved in WindowBase_Loaded; every project lookup here goes through its
        /// CurrentProjectInfo.
        /// </summary>
        MainViewModel mainViewModel;
        /// <summary>
        /// Combo box for the edited entry's value; ChangeBoxControl replaces it with a new instance
        /// whenever it builds an option list.
        /// </summary>
        NoMouseWheelCombox valueBox = null;
        /// <summary>
        /// Only created for the two linked Ids; Save uses a non-null value to decide whether to
        /// write the linked entry.
        /// </summary>
        NoMouseWheelCombox changeBox = null;
        /// <summary>
        /// Whichever editor currently sits in valueBoxPanel; ChangeBoxControl removes it before
        /// adding a replacement, and Button_Click reads the saved value from it.
        /// </summary>
        UIElement controlElement = null;
        /// <summary>
        /// Horizontal row holding the entry's name label followed by the current editor.
        /// </summary>
        StackPanel valueBoxPanel = null;
        /// <summary>
        /// Editor width kept from load so replacement editors match; e.g. a 500-wide window gives a
        /// 140 label (28%) and 500 - 140 - 30 = 330.
        /// </summary>
        double width;
        /// <summary>
        /// Set by the caller; Save looks up the validate entry by the part before the first '-' and
        /// passes the whole string as the Word field code.
        /// </summary>
        public string ProfessionFieldCodeRange { get; set; }
        public ValidateInfo ProfessionValidateInfo { get; set; }


        /// <summary>
        /// The ProjectInfoList entry linked to the edited Id; Save stores changeBox's selection in
        /// it.
        /// </summary>
        ProjectNumberInfo projectNumber;
        /// <summary>
        /// ValidateList entry matching the edited Id; when null no rows are built and Save skips
        /// its first update.
        /// </summary>
        ValidateInfo otype;

        public WordEditComboxView()
        {
            InitializeComponent();
            // 设置启动位置
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        /// <summary>
        /// Rebuilds the form from the view models each time the window loads, choosing the linked
        /// two-row layout or the single-row layout by Id.
        /// </summary>
        private void WindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            mainViewModel = ViewModelExtensions.GetVM<MainViewModel>() as MainViewModel;
            // Clearing first keeps a repeated load from stacking duplicate rows.
            spWordEditCombox.Children.Clear();
            var vm = ViewModelExtensions.GetVM<WordEditComboxViewModel>() as WordEditComboxViewModel;
            ProfessionValidateInfo = vm.ProfessionValidateInfo;
            if (ProfessionValidateInfo != null)
            {
                this.Title = ProfessionValidateInfo.Name; //窗口显示多行色块名称
                otype = mainViewModel.CurrentProjectInfo.ValidateList.Where(p => (p.Id == ProfessionValidateInfo.Id)).FirstOrDefault();
                if (otype != null)
                {
                    // Each of these two Ids maps to its own linked entry Id on the next line;
                    // every other Id takes the single-row branch.
                    if (ProfessionValidateInfo.Id == "ebd93bdc-c34c-4747-b3f9-431eabf44059" || ProfessionValidateInfo.Id == "46c50130-3dd1-41a6-980b-799f4d33d1a4")
                    {
                        var linkId = ProfessionValidateInfo.Id == "ebd93bdc-c34c-4747-b3f9-431eabf44059" ? "310e47ed-a86c-4127-95bb-3d67a7935f24" : "60c5b060-65d9-4f0f-b29d-a989124fce38";
                        projectNumber = mainViewModel.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(p => p.Id == linkId);

                        // The linked combo's options come from the SelectList entry whose Type
                        // equals the linked entry's Type.
                        SelectInfo select = mainViewModel.CurrentProjectInfo.SelectList.Where(s => s.Type == projectNumber.Type).FirstOrDefault();
                        IList<string> items = new List<string>();

                        if (select != null && select.OptionList != null)
                        {
                            foreach (OptionInfo option in select.OptionList)
                            {
                                items.Add(option.Value);
                            }
                        }


                        StackPanel sp = new StackPanel();
                        sp.Height = 30;
                        sp.Orientation = Orientation.Vertical;
                        StackPanel spChild = new StackPanel();
                        spChild.Orientation = Orientation.Horizontal;
                        TextBlock txbName = new TextBlock();
                        txbName.Text = projectNumber.Name;
                        // Label takes 28% of the window width; the combo fills the rest minus a 30
                        // margin.
                        txbName.Width = this.Width * 0.28;
                        spChild.Children.Add(txbName);

                        changeBox = new NoMouseWheelCombox();

                        if (select != null && select.OptionList != null)
                        {
                            foreach (OptionInfo item in select.OptionList)
                            {
                                changeBox.Items.Add(item.Value);
                            }
                        }
                        // The selection is set before the handler is attached below, so this
                        // initial value does not trigger ChangeBoxControl.
                        changeBox.SelectedItem = projectNumber.Value;
                        changeBox.Width = this.Width - txbName.Width - 30;
                        changeBox.SelectionChanged += ChangeBox_SelectionChanged;
                        spChild.Children.Add(changeBox);

                        sp.Children.Add(spChild);


                        spWordEditCombox.Children.Add(sp);





                        // When the linked value is one of the two special options, the value
                        // editor is a combo box filled from a mapped option list; for any other
                        // value, ChangeBoxControl builds a text box.
                        string currValue = projectNumber.Value;
                        if (currValue == "实际" || currValue == "信息价")
                        {
                            // Same mapping ChangeBoxControl uses, so load and later selection
                            // changes offer the same option lists.
                            string typeName = projectNumber.Value == "实际" ? "计辅-计税值选项" : "计辅-计信选项";
                            select = mainViewModel.CurrentProjectInfo.SelectList.Where(v => v.Type == typeName).FirstOrDefault();
                            items = new List<string>();

                            if (select != null && select.OptionList != null)
                            {
                                foreach (OptionInfo option in select.OptionList)
                                {
                                    items.Add(option.Value);
                                }
                            }


                            //输入框外层布局
                            StackPanel parentSp = new StackPanel();
                            parentSp.Height = 30;
                            parentSp.Orientation = Orientation.Vertical;

                            //文本编辑布局
                            valueBoxPanel = new StackPanel();
                            valueBoxPanel.Orientation = Orientation.Horizontal;

                            //显示原始区域名称
                            TextBlock txbTitle = new TextBlock();
                            txbTitle.Text = ProfessionValidateInfo.Name;
                            txbTitle.Width = this.Width * 0.28;
                            valueBoxPanel.Children.Add(txbTitle);

                            // Stored so editors built later by ChangeBoxControl get the same width
                            // as this one.
                            width = this.Width - txbTitle.Width - 30;


                            //编辑控件
                            valueBox = new NoMouseWheelCombox();
                            // Registered as controlElement so Button_Click reads this combo and
                            // ChangeBoxControl can remove it when the linked selection changes.
                            controlElement = valueBox;
                            if (select != null && select.OptionList != null)
                            {
                                foreach (OptionInfo item in select.OptionList)
                                {
                                    valueBox.Items.Add(item.Value);
                                }
                            }
                            // Preselects the stored value of the edited entry, looked up by the
                            // edited Id rather than the linked one.
                            ProjectNumberInfo projectNumberInfo = mainViewModel.CurrentProjectInfo.ProjectInfoList.Where(p => (p.Id == ProfessionValidateInfo.Id)).FirstOrDefault();
                            if (projectNumberInfo != null)
                            {
                                valueBox.SelectedItem = projectNumberInfo.Value;
                            }
                            valueBox.Width = this.Width - txbTitle.Width - 30;
                            valueBoxPanel.Children.Add(valueBox);
                            parentSp.Children.Add(valueBoxPanel);
                            spWordEditCombox.Children.Add(parentSp);
                        }
                        else
                        {
                            //输入框外层布局
                            StackPanel sp1 = new StackPanel();
                            sp1.Height = 30;
                            sp1.Orientation = Orientation.Vertical;

                            //文本编辑布局
                            valueBoxPanel = new StackPanel();
                            valueBoxPanel.Orientation = Orientation.Horizontal;

                            //显示原始区域名称
                            TextBlock txbTitle1 = new TextBlock();
                            txbTitle1.Text = ProfessionValidateInfo.Name;
                            txbTitle1.Width = this.Width * 0.28;
                            valueBoxPanel.Children.Add(txbTitle1);
                            // Must be set before ChangeBoxControl runs below, because that method
                            // sizes its editor from width.
                            width = this.Width - txbTitle1.Width - 30;
                            string value = string.Empty;
                            ProjectNumberInfo projectNumberInfo = mainViewModel.CurrentProjectInfo.ProjectInfoList.Where(p => (p.Id == ProfessionValidateInfo.Id)).FirstOrDefault();
                            if (projectNumberInfo != null)
                            {
                                value = projectNumberInfo.Value;
                            }


                            //编辑控件
                            if (changeBox != null)
                            {
                                ChangeBoxControl(changeBox, value);
                            }
                            sp1.Children.Add(valueBoxPanel);
                            spWordEditCombox.Children.Add(sp1);
                        }
                    }
                    else
                    {
                        // Single-row layout: one combo filled from the SelectList entry matching
                        // otype.Type and preselected from the ProjectInfoList entry with otype.Id.
                        StackPanel sp = new StackPanel();
                        sp.Height = 30;
                        sp.Orientation = Orientation.Vertical;
                        StackPanel spChild = new StackPanel();
                        spChild.Orientation = Orientation.Horizontal;
                        TextBlock txbName = new TextBlock();
                        txbName.Text = otype.Name;
                        txbName.Width = this.Width * 0.28;
                        spChild.Children.Add(txbName);

                        valueBox = new NoMouseWheelCombox();
                        SelectInfo select = mainViewModel.CurrentProjectInfo.SelectList.Where(s => s.Type == otype.Type).FirstOrDefault();
                        if (select != null && select.OptionList != null)
                        {
                            foreach (OptionInfo item in select.OptionList)
                            {
                                valueBox.Items.Add(item.Value);
                            }
                        }
                        ProjectNumberInfo projectNumberInfo = mainViewModel.CurrentProjectInfo.ProjectInfoList.Where(p => (p.Id == otype.Id)).FirstOrDefault();
                        if (projectNumberInfo != null)
                        {
                            valueBox.SelectedItem = projectNumberInfo.Value;
                        }
                        valueBox.Width = this.Width - txbName.Width - 30;
                        spChild.Children.Add(valueBox);

                        sp.Children.Add(spChild);

                        spWordEditCombox.Children.Add(sp);
                    }
                }


            }

        }
        /// <summary>
        /// Passes an empty value, so an editor rebuilt after the user changes the linked option
        /// starts blank or unselected.
        /// </summary>
        void ChangeBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            ChangeBoxControl((ComboBox)sender, "");
        }
        //修改编辑控件,编辑控件可能是单行文本也有可能是下拉框
        private void ChangeBoxControl(ComboBox cb, string value)
        {
            // A null selection becomes "", which takes the text-box case.
            string typeName = cb.SelectedItem != null ? cb.SelectedItem.ToString() : "";
            switch (typeName)
            {
                case "实际":
                case "信息价":
                    typeName = typeName == "实际" ? "计辅-计税值选项" : "计辅-计信选项";
                    SelectInfo select = mainViewModel.CurrentProjectInfo.SelectList.Where(v => v.Type == typeName).FirstOrDefault();
                    if (controlElement != null)
                    {
                        valueBoxPanel.Children.Remove(controlElement);
                    }
                    //编辑控件
                    valueBox = new NoMouseWheelCombox();
                    valueBox.Width = width;
                    if (select != null && select.OptionList != null)
                    {
                        foreach (OptionInfo item in select.OptionList)
                        {
                            valueBox.Items.Add(item.Value);
                        }
                    }
                    // During load this preselects the stored value; from the selection handler the
                    // value is "", so nothing is selected.
                    valueBox.SelectedItem = value;
                    controlElement = valueBox;
                    valueBoxPanel.Children.Add(controlElement);
                    break;
                // The empty and default cases build the same width-matched FieldTextBox holding
                // value.
                case "":
                    if (controlElement != null)
                    {
                        valueBoxPanel.Children.Remove(controlElement);
                    }

                    FieldTextBox inBox = new FieldTextBox();
                    inBox.Text = value;
                    inBox.Width = width;

                    controlElement = inBox;
                    valueBoxPanel.Children.Add(controlElement);
                    break;
                default:
                    if (controlElement != null)
                    {
                        valueBoxPanel.Children.Remove(controlElement);
                    }

                    FieldTextBox otherBox = new FieldTextBox();
                    otherBox.Text = value;
                    otherBox.Width = width;

                    controlElement = otherBox;
                    valueBoxPanel.Children.Add(controlElement);
                    break;
            }

        }


        /// <summary>
        /// Takes the value from whatever controlElement currently is: a combo with no selection, or
        /// no editor at all, yields an empty string.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {

            string fieldChange = string.Empty;
            if (controlElement is ComboBox)
            {
                if (((ComboBox)controlElement).SelectedItem != null)
                {
                    fieldChange = ((ComboBox)controlElement).SelectedItem.ToString();
                }
            }
            else if (controlElement is FieldTextBox)
            {
                fieldChange = ((FieldTextBox)controlElement).Text;
            }


            // Save runs before Close so every model and Word update happens while the window still
            // exists.
            Save(ProfessionFieldCodeRange, fieldChange); //编辑框父类型

            this.Close();
        }
        /// <summary>
        /// Writes fieldvalue to the entry with the edited Id, then the linked entry and its Word
        /// field, then the entry of the validate item whose WordFieldName equals the part of
        /// fieldCode before the first '-' (e.g. "Abc-1" looks up "Abc"), and finally sends
        /// fieldvalue to the Word field fieldCode.
        /// </summary>
        private void Save(string fieldCode, string fieldvalue)
        {
            if (otype != null && controlElement != null)
            {

                // This local otype is a ProjectNumberInfo and hides the ValidateInfo field of the
                // same name inside this block.
                ProjectNumberInfo otype = mainViewModel.CurrentProjectInfo.ProjectInfoList.Where(p => (p.Id == ProfessionValidateInfo.Id)).FirstOrDefault();
                if (otype != null && controlElement != null)
                {
                    otype.Value = fieldvalue;

                }

            }
            var vm = ViewModelExtensions.GetVM<WordEditComboxViewModel>() as WordEditComboxViewModel;

            // Both are only set for the two linked Ids, so single-row edits skip this update.
            if (projectNumber != null && changeBox != null)
            {
                projectNumber.Value = changeBox.SelectedItem != null ? changeBox.SelectedItem.ToString() : string.Empty;
                vm.UpdateWordFieldText(projectNumber.WordFieldName, projectNumber.Value);
            }

            var validate = mainViewModel.CurrentProjectInfo.ValidateList.FirstOrDefault(v => (v.WordFieldName == fieldCode.Split('-')[0]));

            mainViewModel.CurrentProjectInfo.ProjectInfoList.FirstOrDefault(p => (p.Id == validate.Id)).Value = fieldvalue;
            // The stored Value has already been set to the empty string; only the text sent to
            // Word gets this placeholder.
            if (string.IsNullOrEmpty(fieldvalue))
            {
                fieldvalue = "〉 〈";
            }
            vm.UpdateWordFieldText(fieldCode, fieldvalue);
        }
        /// <summary>
        /// Closes without calling Save; nothing in the model is written before Save, so all edits
        /// are discarded.
        /// </summary>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
