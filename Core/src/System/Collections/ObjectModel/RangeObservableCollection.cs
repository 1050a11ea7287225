/*
 * Adds many items to an observable collection while raising one Reset change notification instead
 * of one per item, by blocking notifications until the batch ends.
 */
using System.Collections.Generic;

namespace System.Collections.ObjectModel
{
    public class RangeObservableCollection<T> : ObservableCollection<T>
    {
        private bool _suppressNotification;
        protected override void OnCollectionChanged(Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (!_suppressNotification) {
                base.OnCollectionChanged(e);
            }
        }
        public void AddRange(IEnumerable<T> list)
        {
            if (list == null)
                throw new ArgumentNullException("list");

            _suppressNotification = true;

            foreach (T item in list) {
                Add(item);
            }
            _suppressNotification = false;
            // Listeners saw no per-item Add events, so Reset makes them re-read the whole
            // collection; it is raised even when the list was empty.
            OnCollectionChanged(new Collections.Specialized.NotifyCollectionChangedEventArgs(Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }
    }
}
