// Stand-in for UniRx: Observable.EveryUpdate pushed once per frame by UnityEngine.EngineLoop.EveryUpdateStep; Where, Subscribe.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        static readonly List<Action> frameHandlers = new List<Action>();

        static Observable()
        {
            EngineLoop.EveryUpdateStep += () => { foreach (Action a in frameHandlers.ToArray()) a(); };
        }

        public static IObservable<long> EveryUpdate() { return new EveryUpdateObservable(); }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return new WhereObservable<T>(source, predicate);
        }

        public static void Clear() { frameHandlers.Clear(); }

        class EveryUpdateObservable : IObservable<long>
        {
            public IDisposable Subscribe(IObserver<long> observer)
            {
                long frame = 0;
                Action a = () => observer.OnNext(frame++);
                frameHandlers.Add(a);
                return new Unsubscriber(() => frameHandlers.Remove(a));
            }
        }

        class WhereObservable<T> : IObservable<T>
        {
            readonly IObservable<T> source;
            readonly Func<T, bool> predicate;
            public WhereObservable(IObservable<T> source, Func<T, bool> predicate) { this.source = source; this.predicate = predicate; }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                // Only values pass on; unlike UniRx's Where, errors are thrown by the inner
                // observer and completion never reaches the subscriber.
                return source.Subscribe(new ActionObserver<T>(x => { if (predicate(x)) observer.OnNext(x); }));
            }
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new ActionObserver<T>(onNext));
        }
    }

    class ActionObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext;
        public ActionObserver(Action<T> onNext) { this.onNext = onNext; }
        public void OnNext(T value) { onNext(value); }
        public void OnError(Exception error) { throw error; }
        public void OnCompleted() { }
    }

    class Unsubscriber : IDisposable
    {
        Action dispose;
        public Unsubscriber(Action dispose) { this.dispose = dispose; }
        public void Dispose() { if (dispose != null) dispose(); dispose = null; }
    }
}
