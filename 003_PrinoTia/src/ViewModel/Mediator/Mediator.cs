using System;
using System.Collections.Generic;
using PrinoTia.ViewModel.Mediator.Interfaces;

namespace PrinoTia.ViewModel.Mediator
{
    /// <summary>
    /// A simple token-based message hub. It is not thread-safe, and callbacks run synchronously on
    /// the caller's thread.
    /// </summary>
    public sealed class Mediator : IMediator
    {
        private readonly IDictionary<string, List<Action<Object>>> _callbacks =
           new Dictionary<string, List<Action<Object>>>();

        /// <summary>
        ///     Register a colleague with the given token and callback. Duplicate registrations are allowed and all
        ///     Callbacks for any given token will be called on a notification. However, the exact same
        ///     token-callback pair (same method on the same instance) cannot be registered more than once.
        /// </summary>
        public void Register(string token, Action<object> callback)
        {
            if (!_callbacks.ContainsKey(token))
            {
                var list = new List<Action<object>>();
                list.Add(callback);
                _callbacks.Add(token, list);
            }
            else
            {
                bool duplicate = false;
                foreach (Action<object> item in _callbacks[token])
                {
                    // Delegate equality compares method and target, so a second instance of the same
                    // class still registers its own handler.
                    if (item.Equals(callback))
                    {
                        duplicate = true;
                    }
                }
                if (!duplicate)
                {
                    _callbacks[token].Add(callback);
                }
            }
        }

        /// <summary>
        ///     Unregister a colleague with the given token and callback.
        /// </summary>
        public void Unregister(string token, Action<object> callback)
        {
            if (_callbacks.ContainsKey(token))
            {
                _callbacks[token].Remove(callback);
            }
        }

        public void NotifyColleagues(string token)
        {
            NotifyColleagues(token, null);
        }

        /// <summary>
        ///     Notify all the colleagues that a message of the given token is going to be send.
        ///     Callbacks will be called for each registered colleague.
        /// </summary>
        public void NotifyColleagues(string token, object args)
        {
            if (_callbacks.ContainsKey(token))
            {
                // If a callback changes this token's list while it runs, the enumeration throws
                // InvalidOperationException.
                foreach (Action<object> callback in _callbacks[token])
                {
                    callback(args);
                }
            }
        }

    }
}
