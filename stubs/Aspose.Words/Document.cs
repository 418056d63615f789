// Plain stand-in for Aspose.Words (paid engine, not to use): documents hold no content; loading,
// comparing and saving do nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aspose.Words.Comparing;

namespace Aspose.Words
{
    public enum NodeType
    {
        Any,
        Document,
        Run,
        SpecialChar,
        Comment,
    }

    public enum SaveFormat
    {
        Unknown,
        Doc,
        Docx,
        Pdf,
    }

    public static class ControlChar
    {
        public const string NonBreakingSpace = "\u00a0";
    }

    public class Range
    {
        public string Text { get; set; } = string.Empty;

        public int Replace(string pattern, string replacement)
        {
            return 0;
        }
    }

    public abstract class Node
    {
        public Range Range { get; } = new Range();

        public CompositeNode ParentNode { get; internal set; }

        public void Remove()
        {
            ParentNode?.Children.Remove(this);
            ParentNode = null;
        }
    }

    public abstract class CompositeNode : Node
    {
        internal List<Node> Children { get; } = new List<Node>();

        public T InsertBefore<T>(T newChild, Node refChild) where T : Node
        {
            int index = refChild == null ? -1 : Children.IndexOf(refChild);
            Children.Insert(index < 0 ? Children.Count : index, newChild);
            newChild.ParentNode = this;
            return newChild;
        }

        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep)
        {
            return new NodeCollection(Children);
        }
    }

    public class NodeCollection : IEnumerable<Node>
    {
        private readonly List<Node> _nodes;

        internal NodeCollection(IEnumerable<Node> nodes)
        {
            _nodes = nodes.ToList();
        }

        public int Count => _nodes.Count;

        public Node[] ToArray()
        {
            return _nodes.ToArray();
        }

        public void Clear()
        {
            foreach (var node in _nodes.ToArray())
            {
                node.Remove();
            }
            _nodes.Clear();
        }

        public IEnumerator<Node> GetEnumerator()
        {
            return _nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Run : Node
    {
        public Run(Document doc)
        {
        }

        public string Text { get; set; }
    }

    public class RevisionGroup
    {
        public string Text { get; set; }
    }

    public class Revision
    {
        public RevisionGroup Group { get; set; }

        public void Accept()
        {
        }
    }

    public class RevisionCollection : IEnumerable<Revision>
    {
        private readonly List<Revision> _revisions = new List<Revision>();

        public int Count => _revisions.Count;

        public void AcceptAll()
        {
            _revisions.Clear();
        }

        public void RejectAll()
        {
            _revisions.Clear();
        }

        public IEnumerator<Revision> GetEnumerator()
        {
            return _revisions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Document : CompositeNode
    {
        public Document(string fileName)
        {
        }

        public RevisionCollection Revisions { get; } = new RevisionCollection();

        public void Compare(Document document, string author, DateTime dateTime, CompareOptions options)
        {
        }

        public void Save(string fileName, SaveFormat saveFormat)
        {
        }
    }
}

namespace Aspose.Words.Comparing
{
    public enum Granularity
    {
        CharLevel,
        WordLevel,
    }

    public class CompareOptions
    {
        public bool IgnoreFormatting { get; set; }
        public bool IgnoreDmlUniqueId { get; set; }
        public bool CompareMoves { get; set; }
        public bool IgnoreTextboxes { get; set; }
        public bool IgnoreCaseChanges { get; set; }
        public bool IgnoreFields { get; set; }
        public Granularity Granularity { get; set; }
    }
}
