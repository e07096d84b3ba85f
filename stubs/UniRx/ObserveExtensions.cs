// Stand-in for UniRx's observable operators, handing on to System.Reactive.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using UnityEngine;

namespace UniRx
{
    public static class ObserveExtensions
    {
        private sealed class FrameContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                FrameLoop.Post(() => d(state));
            }
        }

        private static readonly FrameContext MainThread = new FrameContext();

        /// <summary>
        /// Each notification is delivered at the start of the next frame, on the frame loop's thread.
        /// </summary>
        public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source)
        {
            return System.Reactive.Linq.Observable.ObserveOn(source, MainThread);
        }

        /// <summary>
        /// Polls once a frame; sends the first value and every change, and completes when a
        /// UnityEngine.Object source is destroyed.
        /// </summary>
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> selector)
            where TSource : class
        {
            return System.Reactive.Linq.Observable.Create<TProperty>(observer =>
            {
                var first = true;
                var last = default(TProperty);
                Action poll = null;
                poll = () =>
                {
                    if (source is UnityEngine.Object o && o == null)
                    {
                        FrameLoop.BeforeUpdate -= poll;
                        observer.OnCompleted();
                        return;
                    }

                    var value = selector(source);
                    if (first || !EqualityComparer<TProperty>.Default.Equals(value, last))
                    {
                        first = false;
                        last = value;
                        observer.OnNext(value);
                    }
                };
                FrameLoop.BeforeUpdate += poll;
                return () => FrameLoop.BeforeUpdate -= poll;
            });
        }

        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector)
        {
            return System.Reactive.Linq.Observable.Select(source, selector);
        }

        /// <summary>
        /// The trailing optional parameter makes System.ObservableExtensions.Subscribe the better
        /// overload wherever a file also has `using System;`, so the two never clash.
        /// </summary>
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError = null, Action onCompleted = null)
        {
            return System.ObservableExtensions.Subscribe(source, onNext, onError ?? ExceptionDispatchInfo.Throw, onCompleted ?? (() => { }));
        }

        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }
    }
}
