using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Build.Common.PropertyClasses.Base
{
    /// <summary>
    /// Base of the property classes. Every property that a page binds or sets raises
    /// PropertyChanged through OnPropertyChanged, so the bound controls follow the model.
    /// </summary>
    public class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
