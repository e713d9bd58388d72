using System.ComponentModel;

namespace RalnoVan.Infrastructure.ViewModels
{
    /// <summary>
    /// Base of the objects that tell bound views when a property changes
    /// </summary>
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
