/*
 * Token-keyed messaging contract: callbacks register and unregister per string token, and
 * notifications go out by token, optionally with an argument.
 */
using System;

namespace PrinoTia.ViewModel.Mediator.Interfaces
{
    public interface IMediator
    {
        void Register(string token, Action<object> callback);
        void Unregister(string token, Action<object> callback);
        void NotifyColleagues(string token);
        void NotifyColleagues(string token, object args);
    }
}
