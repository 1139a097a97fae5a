/*
 * Contract for a publish/subscribe hub: handlers are added and removed per IEventMessage type, and
 * clearing can be told which message types to spare.
 */
using System;

namespace cyviRix.Framework.Interfaces
{
    public interface IEventAggregator : IDisposable
    {
        void Publish<TMessage>(TMessage message) where TMessage : IEventMessage;
        void Subscribe<TMessage>(Action<TMessage> action) where TMessage : IEventMessage;
        void UnSubscribe<TMessage>(Action<TMessage> subscription) where TMessage : IEventMessage;
        void ClearAllSubscriptions();
        void ClearAllSubscriptions(Type[] exceptMessages);
    }
}
