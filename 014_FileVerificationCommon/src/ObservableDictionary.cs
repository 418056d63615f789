/*
 * Adds change notifications to a standard dictionary so that bindings can observe it. Add, Clear,
 * Remove and the two indexers call the base dictionary and then raise CollectionChanged and
 * PropertyChanged. Positions reported in collection events are found by walking the dictionary in
 * enumeration order. GetByKey leaves that position in the shared indexFounded field, so each event
 * must be built straight after the GetByKey call it relies on. The members hide the base ones
 * rather than override them, so code that holds this object as a plain Dictionary or IDictionary
 * writes without raising any event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;

namespace FileVerification.Common
{
    /// <summary>
    /// Represents a dictionary which can notifies/informs its changes
    /// </summary>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class ObservableDictionary<TKey, TValue>
                : Dictionary<TKey, TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        #region Events

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public Properties

        public KeyCollection Keys
        {
            get
            {
                return base.Keys;
            }
        }

        public ValueCollection Values
        {
            get
            {
                return base.Values;
            }
        }

        public int Count
        {
            get
            {
                return base.Count;
            }
        }

        /// <summary>
        /// Unlike the base indexer, reading a missing key returns default(TValue) instead of
        /// throwing. Writing a missing key adds it and raises Add rather than Replace.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                return GetValue(key);

            }
            set
            {
                SetValue(key, value);
            }
        }
        /// <summary>
        /// Allows items to be retrieved using zero-based index.
        /// Of course performance will be O(n) since internally we are enumarting
        /// the dictionary to access element at index specified..
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public TValue this[int index]
        {
            get
            {
                return GetValueAt(index);
            }
            set
            {
                SetValueAt(index, value);
            }
        }

        #endregion

        /// <summary>
        /// Written by GetByKey: the zero-based enumeration position of the last key searched for,
        /// or the entry count when the key was not found.
        /// </summary>
        int indexFounded;

        #region Public Methods

        public new void Add(TKey key, TValue value)
        {
            // The base Add throws on a duplicate key before any event is raised. GetByKey runs
            // after the insert so that indexFounded holds the new entry's position.
            base.Add(key, value);
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, GetByKey(key), indexFounded));
            OnPropertyChanged("Item[]");
            OnPropertyChanged("Keys");
            OnPropertyChanged("Values");
        }

        public new void Clear()
        {
            base.Clear();
            // Reset carries no items or index, so listeners must re-read the whole dictionary.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            OnPropertyChanged("Item[]");
            OnPropertyChanged("Keys");
            OnPropertyChanged("Values");
        }

        public new bool Remove(TKey key)
        {


            // The pair and its position must be captured before removal, because afterwards the
            // key can no longer be found. For a missing key, base.Remove returns false and no
            // event is raised.
            var keyvalue = GetByKey(key);
            if (base.Remove(key))
            {
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, keyvalue, indexFounded));
                OnPropertyChanged("Item[]");
                OnPropertyChanged("Keys");
                OnPropertyChanged("Values");
                return true;
            }
            return false;
        }


        #endregion

        #region Protected methods

        /// <summary>
        /// Raises CollectionChanged event to any listeners.
        /// Properties/methods modifying this ObservableDictionary will raise
        /// a collection changed event through this method.
        /// </summary>
        /// <param name="e"></param>
        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // With no subscribers the event field is null and the call does nothing.
            if (CollectionChanged != null)
            {
                CollectionChanged(this, e);
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        #endregion

        #region Implementation

        /// <summary>
        /// Walks positions 0 to Count-1 and returns the value at the matching one. A negative index
        /// or one at or past Count falls through to default(TValue); with 3 entries, index 5
        /// returns default.
        /// </summary>
        TValue GetValueAt(int index)
        {
            for (int i = 0; i < Count; i++)
            {
                if (i == index)
                {
                    return this.ElementAt(i).Value;
                }
            }
            return default(TValue);
        }

        /// <summary>
        /// ElementAtOrDefault gives a default pair for an out-of-range index, and its key is passed
        /// on to SetValue. Any exception from that path is swallowed, so the setter never throws.
        /// </summary>
        void SetValueAt(int index, TValue value)
        {
            try
            {
                var item = this.ElementAtOrDefault(index);
                SetValue(item.Key, value);
            }
            catch (Exception)
            {
            }
        }
        TValue GetValue(TKey key)
        {
            if (ContainsKey(key))
            {
                return base[key];
            }
            return default(TValue);
        }

        void SetValue(TKey key, TValue value)
        {
            if (ContainsKey(key))
            {
                // Old pair and position are read before the write and the new pair after it, so
                // the Replace event carries both. Keys is not notified because the key set does
                // not change.
                var KeyValue = GetByKey(key);
                var index = indexFounded;
                base[key] = value;
                var KeyValueNew = GetByKey(key);
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, KeyValueNew, KeyValue, index));
                OnPropertyChanged("Values");
                OnPropertyChanged("Item[]");
            }
            else
            {
                Add(key, value);
            }
        }



        /// <summary>
        /// Linear scan using Equals on each key, so a null key throws NullReferenceException here.
        /// When nothing matches, it returns a default pair and indexFounded ends equal to the
        /// number of entries.
        /// </summary>
        KeyValuePair<TKey, TValue> GetByKey(TKey key)
        {
            indexFounded = 0;
            foreach (var item in this)
            {
                if (item.Key.Equals(key)) return item;

                indexFounded++;
            }
            return default(KeyValuePair<TKey, TValue>);
        }

        /// <summary>
        /// Same scan as GetByKey, but it returns the position directly (-1 if absent) and leaves
        /// indexFounded untouched.
        /// </summary>
        int IndexOfKey(TKey key)
        {
            var index = 0;
            foreach (var item in this)
            {
                if (item.Key.Equals(key)) return index;
                index++;
            }
            return -1;
        }

        #endregion
    }


}
