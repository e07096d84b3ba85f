// Stand-in for UniRx's CompositeDisposable, handing on to System.Reactive's.
using System;

namespace UniRx
{
    /// <summary>
    /// Only Add and Clear. UniRx's class is also IDisposable, with Dispose and Remove.
    /// </summary>
    public class CompositeDisposable
    {
        private readonly System.Reactive.Disposables.CompositeDisposable _inner = new System.Reactive.Disposables.CompositeDisposable();

        public void Add(IDisposable item)
        {
            _inner.Add(item);
        }

        public void Clear()
        {
            _inner.Clear();
        }
    }
}
