using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms.Integration;
using FileVerification.Model;
using FileVerification.WPFBase.CustomControls;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// Asks the text control to close the inline editor.
    /// </summary>
    public delegate void HideWordEditEvent();

    /// <summary>
    /// Tells the text control's owner that a file was inserted, updated, reloaded or deleted.
    /// </summary>
    public delegate void AfterFileOperate(WordFilePara para);

    /// <summary>
    /// Tells the text control's owner which bookmark the caret now stands in (null for none).
    /// </summary>
    public delegate void LocationBookmark(TXTextControl.DocumentTarget bookmark);

    /// <summary>
    /// The inline field editors that CusTextControl lays over the document: a text box, a time
    /// picker, a date picker, a list and a multi-select list, each bound to its data context's
    /// Model.Value. All start collapsed; the text control shows the one it needs. A choice in the
    /// list, or leaving any other editor, commits the value through the data context's
    /// ModalValueChangedForComboBox / ModalValueChanged, which hand it to the region's callback
    /// that writes it into the document; leaving an editor asks the text control to hide it.
    /// </summary>
    public class CusEditor : ElementHost
    {
        public TextBox txtWordEdit;

        public CustTimePicker timeWordEdit;

        public Xceed.Wpf.Toolkit.DateTimePicker dateTimeWordEdit;

        public ComboBox cbWordEdit;

        public Xceed.Wpf.Toolkit.CheckComboBox checkCbWordEdit;

        public HideWordEditEvent HideWordEditEvent { get; set; }

        public CusEditor()
        {
            txtWordEdit = new TextBox();
            txtWordEdit.SetBinding(TextBox.TextProperty, new Binding("Model.Value") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            timeWordEdit = new CustTimePicker();
            timeWordEdit.SetBinding(CustTimePicker.TimeValueProperty, new Binding("Model.Value") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            dateTimeWordEdit = new Xceed.Wpf.Toolkit.DateTimePicker();
            dateTimeWordEdit.SetBinding(Xceed.Wpf.Toolkit.DateTimeUpDown.FormatStringProperty, new Binding("DateEditorFormatString"));
            dateTimeWordEdit.SetBinding(Xceed.Wpf.Toolkit.DateTimeUpDown.ValueProperty, new Binding("Model.Value") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            cbWordEdit = new ComboBox();
            cbWordEdit.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("SelectInfo"));
            cbWordEdit.SetBinding(ComboBox.TextProperty, new Binding("Model.Value") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            cbWordEdit.SelectionChanged += (s, e) => Caliburn.Micro.Action.Invoke(cbWordEdit.DataContext, "ModalValueChangedForComboBox", null, null, null, cbWordEdit.DataContext, e, true);

            checkCbWordEdit = new Xceed.Wpf.Toolkit.CheckComboBox();
            checkCbWordEdit.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("CheckCmbData.Items"));
            checkCbWordEdit.SetBinding(Xceed.Wpf.Toolkit.CheckComboBox.TextProperty, new Binding("Model.Value") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

            var panel = new Grid();
            foreach (FrameworkElement editor in new FrameworkElement[] { txtWordEdit, timeWordEdit, dateTimeWordEdit, cbWordEdit, checkCbWordEdit })
            {
                editor.Visibility = Visibility.Collapsed;
                editor.IsEnabled = false;
                editor.LostFocus += (s, e) =>
                {
                    if (editor != cbWordEdit && editor.IsEnabled && e.OriginalSource == editor)
                    {
                        Caliburn.Micro.Action.Invoke(editor.DataContext, "ModalValueChanged", null, null, null, editor.DataContext, true);
                    }
                    HideWordEditEvent?.Invoke();
                };
                panel.Children.Add(editor);
            }

            Child = panel;
        }
    }
}
