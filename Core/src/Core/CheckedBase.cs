/*
 * Holds a single checked flag and raises PropertyChanged naming IsChecked on every assignment,
 * including assignments of an unchanged value.
 */
using System;
using System.ComponentModel;
using Core.Common;

namespace Core
{
    public class CheckedBase : INotifyPropertyChanged
    {
        [JSON.Ignore]
        private Boolean _IsChecked = false;
        public Boolean IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
