/*
 * Holds the option list and the current selection for a check combo box as two string collections,
 * raising a change notification whenever either collection reference is replaced.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Caliburn.Micro;

using FileVerification.Common;

using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;

namespace FileVerification.Model
{
    public class CheckComboBoxData : ValidModelBase
    {
        private ObservableCollection<string> _items;
        public ObservableCollection<string> Items
        {
            get { return _items; }
            set
            {
                // These collections compare by reference, so assigning the same instance does
                // nothing and notifies nobody; items added or removed inside a collection are
                // reported by that collection, not by this setter.
                if (Equals(_items, value)) return;
                _items = value;
                this.NotifyOfPropertyChange(() => Items);
            }
        }

        private ObservableCollection<string> _selectItems;

        /// <summary>
        /// Nothing here checks these entries against Items.
        /// </summary>
        public ObservableCollection<string> SelectItems
        {
            get { return _selectItems; }
            set
            {
                if (Equals(_selectItems, value)) return;
                _selectItems = value;
                this.NotifyOfPropertyChange(() => SelectItems);
            }
        }
    }
}
