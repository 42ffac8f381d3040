using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace DidYouLikeIt.ViewModels
{
    /// <summary>
    /// Base for view models that raise change notifications for data binding.
    /// </summary>
    [DataContract]
    public class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when property change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Provides subscribers for PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void NotifyPropertyChanged(String propertyName)
        {
            // Copied to a local so a subscriber removed between the check and the call cannot
            // cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
