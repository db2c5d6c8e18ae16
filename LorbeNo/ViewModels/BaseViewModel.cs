/*
 * Base for view models that raise PropertyChanged for data binding; derived setters call
 * SetProperty, which stores the value and notifies in one step.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LorbeNo.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Sets the field and tells the bindings, only when the value changes.</summary>
        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // EqualityComparer<T>.Default uses the type's own Equals, so setting an equal value,
            // null over null included, raises no event; the bool result lets callers run follow-up
            // work only on a real change.
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            // The field is assigned before the event fires, so handlers that read the property see
            // the new value.
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
