// Plain stand-in for Aspose.Words (paid engine, not to use): the document builder and bookmarks
// hold values only; moving to a bookmark does nothing.
using System.Collections.Generic;

namespace Aspose.Words
{
    public class DocumentBuilder
    {
        public DocumentBuilder(Document doc)
        {
            Document = doc;
        }

        public Document Document { get; }

        public bool MoveToBookmark(string bookmarkName)
        {
            return Document?.Range.Bookmarks[bookmarkName] != null;
        }
    }

    public class Bookmark
    {
        public string Name { get; set; }
        public string Text { get; set; } = string.Empty;
    }

    /// <summary>
    /// A name that no bookmark holds gives null, as the callers test.
    /// </summary>
    public class BookmarkCollection
    {
        private readonly Dictionary<string, Bookmark> _bookmarks = new Dictionary<string, Bookmark>();

        public Bookmark this[string bookmarkName] => bookmarkName != null && _bookmarks.TryGetValue(bookmarkName, out var b) ? b : null;

        public int Count => _bookmarks.Count;
    }
}
