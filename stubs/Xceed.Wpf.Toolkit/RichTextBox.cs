// Stand-in for the Xceed toolkit's RichTextBox: a WPF RichTextBox whose Text is read and written
// through its TextFormatter.
using System.Windows;
using System.Windows.Documents;

namespace Xceed.Wpf.Toolkit
{
    public interface ITextFormatter
    {
        string GetText(FlowDocument document);

        void SetText(FlowDocument document, string text);
    }

    /// <summary>Formats the document as its plain text.</summary>
    public class PlainTextFormatter : ITextFormatter
    {
        public string GetText(FlowDocument document) => new TextRange(document.ContentStart, document.ContentEnd).Text;

        public void SetText(FlowDocument document, string text) => new TextRange(document.ContentStart, document.ContentEnd).Text = text ?? string.Empty;
    }

    public class RichTextBox : System.Windows.Controls.RichTextBox
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(RichTextBox),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnTextChanged));

        /// <summary>
        /// Starts as plain text here, while the toolkit's box defaults to its RTF formatter.
        /// </summary>
        private ITextFormatter textFormatter = new PlainTextFormatter();
        private bool updating;

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        public ITextFormatter TextFormatter
        {
            get { return this.textFormatter; }
            set
            {
                this.textFormatter = value ?? new PlainTextFormatter();
                this.updating = true;
                this.textFormatter.SetText(this.Document, this.Text);
                this.updating = false;
            }
        }

        protected override void OnTextChanged(System.Windows.Controls.TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (this.updating)
            {
                return;
            }
            this.updating = true;
            this.SetCurrentValue(TextProperty, this.textFormatter.GetText(this.Document));
            this.updating = false;
        }

        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (RichTextBox)d;
            if (box.updating)
            {
                return;
            }
            box.updating = true;
            box.textFormatter.SetText(box.Document, (string)e.NewValue);
            box.updating = false;
        }
    }
}
