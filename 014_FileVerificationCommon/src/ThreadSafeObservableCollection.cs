using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace FileVerification.Common
{
    /// <summary>
    /// ObservableCollection that may be changed from any thread: every change is made under one lock
    /// and on the thread (synchronization context) that created the collection, so bound views see
    /// their change notices on their own thread.
    /// </summary>
    public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
    {
        private readonly object _sync = new object();
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public ThreadSafeObservableCollection()
        {
        }

        public ThreadSafeObservableCollection(IEnumerable<T> collection) : base(collection ?? Enumerable.Empty<T>())
        {
        }

        /// <summary>
        /// Replaces all items with those of the given list (a copy is taken first, so the list may be
        /// this collection itself); null leaves the collection empty.
        /// </summary>
        public void ResetList(IEnumerable<T> items)
        {
            var copy = items == null ? new List<T>() : items.ToList();
            Run(() =>
            {
                Clear();
                foreach (var item in copy)
                {
                    Add(item);
                }
            });
        }

        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                return;
            }
            var copy = items.ToList();
            Run(() =>
            {
                foreach (var item in copy)
                {
                    Add(item);
                }
            });
        }

        /// <summary>
        /// Runs the action on each item of a copy taken first, so the action may change the list.
        /// </summary>
        public void ForEach(System.Action<T> action)
        {
            foreach (var item in this.ToList())
            {
                action(item);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            Run(() => base.InsertItem(index, item));
        }

        protected override void RemoveItem(int index)
        {
            Run(() => base.RemoveItem(index));
        }

        protected override void SetItem(int index, T item)
        {
            Run(() => base.SetItem(index, item));
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            Run(() => base.MoveItem(oldIndex, newIndex));
        }

        protected override void ClearItems()
        {
            Run(() => base.ClearItems());
        }

        private void Run(System.Action action)
        {
            if (_context == null || _context == SynchronizationContext.Current)
            {
                lock (_sync)
                {
                    action();
                }
                return;
            }
            _context.Send(_ =>
            {
                lock (_sync)
                {
                    action();
                }
            }, null);
        }
    }
}
