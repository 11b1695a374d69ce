/*
 * Base class for view models that report property changes, offering SetProperty to store a value
 * and raise PropertyChanged only when the value changed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ZalvoNia.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Static Equals handles null on either side, and CallerMemberName supplies the calling
        /// setter's property name.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
