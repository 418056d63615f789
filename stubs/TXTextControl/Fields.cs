// Stand-in for TX Text Control (document engine, not served): fields, links and bookmarks.
// Members hold values only.
using System.Collections;
using System.Collections.Generic;

namespace TXTextControl
{
    public class TextField
    {
        public TextField() { }
        public TextField(string text) { Text = text; }
        public int ID { get; set; }
        public string Name { get; set; }
        public string Text { get; set; } = "";
        public int Start { get; set; }
        public int Length => Text?.Length ?? 0;
        public bool Deleteable { get; set; } = true;
        public bool Editable { get; set; } = true;
        public bool DoubledInputPosition { get; set; }
        public object Tag { get; set; }
        public System.Drawing.Rectangle Bounds { get; set; }
        public void ScrollTo() { }
    }

    public class ApplicationField : TextField
    {
        public ApplicationField(ApplicationFieldFormat format, string typeName, string text, string[] parameters)
            : base(text) { Format = format; TypeName = typeName; Parameters = parameters; }
        public ApplicationFieldFormat Format { get; }
        public string TypeName { get; set; }
        public string[] Parameters { get; set; }
        public ApplicationFieldFormat Type => Format;
        public string FieldName { get => Name; set => Name = value; }
    }

    public class DocumentTarget : TextField
    {
        public DocumentTarget(string targetName) : base("") { Name = targetName; }
        public string TargetName { get => Name; set => Name = value; }
        public string Target { get => Name; set => Name = value; }
        public string ReferenceName { get => Name; set => Name = value; }
    }

    public class DocumentLink : TextField
    {
        public DocumentLink(string text, DocumentTarget target) : base(text) { DocumentTarget = target; }
        public DocumentTarget DocumentTarget { get; set; }
    }

    public class HypertextLink : TextField
    {
        public HypertextLink(string text, string target) : base(text) { Target = target; }
        public string Target { get; set; }
    }

    public class FieldCollection<T> : IEnumerable<T>
    {
        protected readonly List<T> Items = new List<T>();
        public int Count => Items.Count;
        public bool CanAdd => true;
        public T this[int number] => number >= 1 && number <= Items.Count ? Items[number - 1] : default(T);
        public bool Add(T item) { Items.Add(item); return true; }
        public bool Remove(T item) => Items.Remove(item);
        public bool Remove(T item, bool keepText) => Items.Remove(item);
        public void Clear() => Items.Clear();
        public T GetItem() => default(T);
        public T GetItem(int id) => default(T);
        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
    }

    public class TextFieldCollection : FieldCollection<TextField> { }
    public class ApplicationFieldCollection : FieldCollection<ApplicationField> { }
    public class DocumentTargetCollection : FieldCollection<DocumentTarget> { }
    public class DocumentLinkCollection : FieldCollection<DocumentLink> { }
    public class HypertextLinkCollection : FieldCollection<HypertextLink> { }

    public class TrackedChange
    {
        public ChangeKind ChangeKind { get; set; }
        public int Start { get; set; }
        public int Length { get; set; }
        public string Text { get; set; } = "";
        public string UserName { get; set; }
        public int Number { get; set; }
        public System.Drawing.Color HighlightColor { get; set; }
        public void ScrollTo() { }
        public void Select() { }
    }

    public class TrackedChangeCollection : FieldCollection<TrackedChange>
    {
        public TrackedChange GetItem() => null;
        public TrackedChange GetItem(bool next) => null;
    }
}
