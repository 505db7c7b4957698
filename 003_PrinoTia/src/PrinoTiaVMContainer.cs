using System;
using System.Collections.Generic;

// ReSharper disable ForCanBeConvertedToForeach

namespace PrinoTia
{
    public static class PrinoTiaVMContainer
    {
        /// <summary>
        /// Dictionary for the ViewModel. Key is type of ViewModel.
        /// </summary>
        private static Dictionary<string, object> _viewModels = new Dictionary<string, object>();

        /// <summary>
        /// Dictionary for NotificationReceiver i.e. the callback which is invoked if a new ViewModel Instance is added.
        /// Key is ViewModelType.
        /// </summary>
        private static Dictionary<string, List<Action<ViewModelEventEnum, object>>> _notificationReceiver = new Dictionary<string, List<Action<ViewModelEventEnum, object>>>();

        /// <summary>
        /// Add a ViewModel Instance.
        /// </summary>
        public static void Add<T>(T instance)
        {
            // Entries are keyed by the type argument's full name, so Add<IErrorViewModel>(x) and
            // Add<ErrorViewModel>(x) land under different keys even for the same instance.
            var key = typeof(T).ToString();
            // Dictionary.Add throws on a duplicate key, so each type can be added only once until
            // Remove<T> or Clear runs.
            _viewModels.Add(key, instance);

            // Receivers registered before the instance existed are told here; ones registered
            // later get nothing and must call Get<T> themselves.
            if (_notificationReceiver.ContainsKey(key))
                foreach (var receiver in _notificationReceiver[key])
                    receiver.Invoke(ViewModelEventEnum.Added, instance);
        }

        public static T Get<T>() where T : class
        {
            // Returns null when nothing was added for T, so callers must handle a missing view
            // model.
            if (!_viewModels.ContainsKey(typeof(T).ToString()))
                return null;

            return (T)_viewModels[typeof(T).ToString()];
        }

        public static void Remove<T>()
        {
            _viewModels.Remove(typeof(T).ToString());
        }

        /// <summary>
        /// Register for changes. Callback send the ViewModelEvent (enum) and the viewmodel instance.
        /// </summary>
        public static void RegisterForChanges<T>(Action<ViewModelEventEnum, object> callback)
        {
            List<Action<ViewModelEventEnum, object>> callbacks;
            var type = typeof(T).ToString();

            // The first receiver for a type creates its list.
            if (!_notificationReceiver.ContainsKey(type))
            {
                callbacks = new List<Action<ViewModelEventEnum, object>>();
                callbacks.Add(callback);
                _notificationReceiver.Add(type, callbacks);
                return;
            }

            // A callback counts as a duplicate when it is the same method on the same instance, so
            // a second instance of the same view class adds its own entry.
            var exists = false;

            // We can have multiple ViewModels for one Notification Receiver (ex. Error). 
            foreach (var existingCallback in _notificationReceiver[type])
                if (existingCallback.Equals(callback))
                    exists = true;

            if (!exists)
                _notificationReceiver[type].Add(callback);
        }

        /// <summary>
        /// Only view models are cleared; registered receivers stay and fire again on the next Add.
        /// </summary>
        public static void Clear()
        {
            _viewModels.Clear();
        }
    }
}
