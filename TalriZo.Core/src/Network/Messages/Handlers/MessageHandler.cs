/*
 * Contract: a handler takes a session message and returns an observable of Unit.
 */
using System;
using System.Reactive;

namespace TalriZo.Network.Messages.Handlers
{
    public abstract class MessageHandler
    {
        public abstract IObservable<Unit> Handle(SessionMessage sessionMessage);
    }
}
