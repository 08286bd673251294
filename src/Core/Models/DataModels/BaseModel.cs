using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// Base of the list items: raises PropertyChanged for the cells bound to them
    /// </summary>
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When called from a setter with no argument, CallerMemberName supplies the setter's
        /// property name. Derived properties must be raised by explicit name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
