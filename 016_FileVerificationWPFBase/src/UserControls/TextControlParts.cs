using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FileVerification.WPFBase.UserControls
{
    /// <summary>
    /// The font-size box of BaseTextControl's ribbon.
    /// </summary>
    public class ComBoxControl : ComboBox
    {
    }

    /// <summary>
    /// The text control BaseTextControl hosts. It tells listeners through PropertyChanged that
    /// CanUndo and CanRedo may have changed, after each change of the text and each key press.
    /// </summary>
    public class CustTxTextControl : TXTextControl.TextControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            RaiseUndoRedoChanged();
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            RaiseUndoRedoChanged();
        }

        private void RaiseUndoRedoChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CanUndo)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CanRedo)));
        }
    }
}
