// Stand-in for TX Text Control (document engine, not served): fields, links and bookmarks. A field or bookmark
// in a text holder's collection is a part of its text: it is put in at the selection when added (or read with a
// loaded .docx, see DocumentContent), setting its Text replaces that part, removing it takes its text out unless
// kept, and it moves with the edits before it; GetItem() gives the one at the input position. A table cell is such
// a part too, but keeps what is put in at its start or end. Links and fields outside a text holder hold values only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TXTextControl
{
    public class TextField
    {
        public TextField() { }
        public TextField(string text) { Text = text; }
        public int ID { get; set; }
        public string Name { get; set; }
        string text = "";
        internal ITextOwner Owner;
        internal int length;
        public string Text
        {
            get => Owner == null ? text : TextEdit.Part(Owner.Text, Start - 1, length);
            set { if (Owner == null) text = value; else TextEdit.Replace(Owner, Start - 1, length, value, this); }
        }
        public int Start { get; set; }
        public int Length => Owner == null ? text?.Length ?? 0 : length;
        internal void Detach() { text = Text; Owner = null; }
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
        protected internal readonly List<T> Items = new List<T>();
        internal ITextOwner Owner;
        public int Count => Items.Count;
        public bool CanAdd => true;
        public T this[int number] => number >= 1 && number <= Items.Count ? Items[number - 1] : default(T);
        public bool Add(T item)
        {
            Items.Add(item);
            if (Owner == null || !(item is TextField field)) return true;
            // An application field added to the text fields is one of the application fields too, as in the engine.
            if (field is ApplicationField applicationField && !(this is ApplicationFieldCollection)) Owner.ApplicationFields.Items.Add(applicationField);
            TextEdit.Insert(Owner, field);
            return true;
        }
        public bool Remove(T item) => Remove(item, false);
        public bool Remove(T item, bool keepText)
        {
            if (!Items.Remove(item)) return false;
            if (item is TextField field && field.Owner != null) TextEdit.Remove(field.Owner, field, keepText);
            return true;
        }
        public void Clear() => Items.Clear();
        public T GetItem() => Owner == null ? default(T) : Items.LastOrDefault(i => i is TextField f && f.Start - 1 <= Owner.Selection.Start && Owner.Selection.Start <= f.Start - 1 + f.Length);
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

    /// <summary>A text holder whose text its selection, fields and bookmarks are parts of.</summary>
    internal interface ITextOwner : IFormattedText
    {
        string Text { get; set; }
    }

    /// <summary>Edits of a text holder's text (places are 0-based here; a field's Start is 1-based, as in the engine).</summary>
    internal static class TextEdit
    {
        public static void Own(ITextOwner owner)
        {
            owner.TextFields.Owner = owner.ApplicationFields.Owner = owner.DocumentTargets.Owner = owner;
            owner.Paragraphs.Owner = owner.Tables.Owner = owner;
        }

        static IEnumerable<TextField> Fields(ITextOwner owner) =>
            owner.TextFields.Concat<TextField>(owner.ApplicationFields).Concat(owner.DocumentTargets).Distinct().ToList();

        public static string Part(string text, int start, int length)
        {
            text = text ?? "";
            start = Math.Max(0, Math.Min(start, text.Length));
            return text.Substring(start, Math.Max(0, Math.Min(length, text.Length - start)));
        }

        /// <summary>Replaces length characters from start with value and returns where the new text ends. Fields and
        /// bookmarks after the edit move with their text, a field holding it grows or shrinks, one inside removed text goes.</summary>
        public static int Replace(ITextOwner owner, int start, int length, string value, TextField edited = null)
        {
            var text = owner.Text ?? "";
            value = value ?? "";
            start = Math.Max(0, Math.Min(start, text.Length));
            length = Math.Max(0, Math.Min(length, text.Length - start));
            owner.Text = text.Substring(0, start) + value + text.Substring(start + length);
            foreach (var field in Fields(owner))
            {
                int s = field.Start - 1, e = s + field.length;
                if (field == edited) field.length = value.Length;
                else if (s >= start + length) field.Start += value.Length - length;
                else if (s <= start && start + length <= e && start < e) field.length += value.Length - length;
                else if (s >= start && e <= start + length && (s > start || e > s)) Remove(owner, field, true);
            }
            // A cell keeps what is put in at its start or end; one inside removed text is left empty at its place.
            foreach (var cell in owner.Tables.SelectMany(t => t.Cells))
            {
                int s = cell.Start - 1, e = s + cell.length;
                int newStart = s <= start ? s : s >= start + length ? s + value.Length - length : start;
                int newEnd = e < start ? e : e >= start + length ? e + value.Length - length : start;
                cell.Start = newStart + 1;
                cell.length = Math.Max(0, newEnd - newStart);
            }
            return start + value.Length;
        }

        /// <summary>Puts a field's text in at the selection; the selection then stands after it.</summary>
        public static void Insert(ITextOwner owner, TextField field)
        {
            var value = field.Text;
            field.Owner = owner;
            field.Start = Math.Max(0, Math.Min(owner.Selection.Start, (owner.Text ?? "").Length)) + 1;
            owner.Selection.Start = Replace(owner, field.Start - 1, 0, value, field);
            owner.Selection.Length = 0;
        }

        public static void Remove(ITextOwner owner, TextField field, bool keepText)
        {
            int start = field.Start - 1, length = field.length;
            field.Detach();
            owner.TextFields.Items.Remove(field);
            owner.ApplicationFields.Items.Remove(field as ApplicationField);
            owner.DocumentTargets.Items.Remove(field as DocumentTarget);
            if (!keepText) Replace(owner, start, length, "");
        }

        public static void Select(ITextOwner owner, int start, int length)
        {
            var textLength = (owner.Text ?? "").Length;
            owner.Selection.Start = Math.Max(0, Math.Min(start, textLength));
            owner.Selection.Length = Math.Max(0, Math.Min(length, textLength - owner.Selection.Start));
        }

        /// <summary>A loaded document: its text, its bookmarks, its application fields and its tables at their places.</summary>
        public static void Load(ITextOwner owner, string text, IEnumerable<KeyValuePair<string, int>> targets, IEnumerable<ApplicationField> fields, IEnumerable<Table> tables)
        {
            owner.Text = text;
            owner.TextFields.Items.Clear();
            owner.ApplicationFields.Items.Clear();
            owner.DocumentTargets.Items.Clear();
            owner.Tables.items.Clear();
            owner.Tables.items.AddRange(tables);
            foreach (var cell in owner.Tables.SelectMany(t => t.Cells)) cell.Owner = owner;
            owner.Selection = new Selection();
            foreach (var target in targets)
                owner.DocumentTargets.Items.Add(new DocumentTarget(target.Key) { Start = target.Value + 1, Owner = owner });
            foreach (var field in fields)
            {
                field.length = field.Length;
                field.Owner = owner;
                owner.ApplicationFields.Items.Add(field);
            }
        }
    }
}
