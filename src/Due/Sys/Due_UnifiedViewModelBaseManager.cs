using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using log4net;

namespace Due.Sys
{
    [ComVisible(true)]
    public class Due_UnifiedViewModelBaseManager : Due_BaseManager, INotifyPropertyChanged
    {
        /// <summary>
        /// One event args object is cached per property name, so repeated notifications allocate
        /// nothing.
        /// </summary>
        private readonly Dictionary<string, PropertyChangedEventArgs> _eventArgsCache;

        protected Due_UnifiedViewModelBaseManager()
        {
            this._eventArgsCache = new Dictionary<string, PropertyChangedEventArgs>();
        }

        #region Implementation of INotifyPropertyChanged

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event for the given property name, reusing cached event arguments.
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventArgs args;
            // A null propertyName makes the dictionary throw ArgumentNullException.
            if (!this._eventArgsCache.TryGetValue(propertyName, out args))
            {
                args = new PropertyChangedEventArgs(propertyName);
                this._eventArgsCache.Add(propertyName, args);
            }

            OnPropertyChanged(args);
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="args">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            // The handler is copied first so that an unsubscribe between the check and the call
            // cannot cause a null call.
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, args);
        }

        #endregion Implementation of INotifyPropertyChanged

        private static readonly ILog _log = LogManager.GetLogger(typeof(Due_UnifiedViewModelBaseManager));
    }
}
