/*
 * Base class for bindable objects: setters call SetProperty, which stores a changed value and
 * raises PropertyChanged under the calling property's name, so derived classes need no name
 * strings.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Pelranix.Components.Extensions.Classes
{
    public class BaseNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetProperty<T>(ref T property, T value, [CallerMemberName] string propertyName = null)
        {
            // An equal value returns false and raises no event, so setting a property to its
            // current value notifies nobody.
            if (Equals(property, value))
                return false;
            else
            {
                property = value;
                OnPropertyChanged(propertyName);
                return true;
            }
        }
    }
}
