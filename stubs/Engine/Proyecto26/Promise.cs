// Stand-in for the RSG promise library (namespace RSG) used by RestClient: promises are settled when made, handlers run at once.
using System;

namespace RSG
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Then(Action onResolved, Action<Exception> onRejected);
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<T>
    {
        IPromise Then(Action<T> onResolved);
        IPromise Then(Action<T> onResolved, Action<Exception> onRejected);
        IPromise<T> Catch(Action<Exception> onRejected);
    }

    /// <summary>
    /// No public constructor, Resolve or Reject, so a promise here is settled when made and every
    /// handler runs inside the Then or Catch call itself; in RSG a pending promise can be created
    /// and settled later, running handlers then.
    /// </summary>
    public class Promise : IPromise
    {
        private readonly Exception m_Error;

        private Promise(Exception error)
        {
            m_Error = error;
        }

        public static IPromise Resolved() => new Promise(null);

        public static IPromise Rejected(Exception error) => new Promise(error);

        internal static IPromise Run(Action handler)
        {
            try
            {
                handler?.Invoke();
                return Resolved();
            }
            catch (Exception e)
            {
                return Rejected(e);
            }
        }

        internal static IPromise Settle(Exception error, Action onResolved, Action<Exception> onRejected)
        {
            if (error == null)
            {
                return Run(onResolved);
            }
            return onRejected == null ? Rejected(error) : Run(() => onRejected(error));
        }

        public IPromise Then(Action onResolved) => Then(onResolved, null);

        public IPromise Then(Action onResolved, Action<Exception> onRejected) => Settle(m_Error, onResolved, onRejected);

        public IPromise Catch(Action<Exception> onRejected) => Settle(m_Error, null, onRejected);
    }

    public class Promise<T> : IPromise<T>
    {
        private readonly T m_Value;
        private readonly Exception m_Error;

        private Promise(T value, Exception error)
        {
            m_Value = value;
            m_Error = error;
        }

        public static IPromise<T> Resolved(T value) => new Promise<T>(value, null);

        public static IPromise<T> Rejected(Exception error) => new Promise<T>(default(T), error);

        public IPromise Then(Action<T> onResolved) => Then(onResolved, null);

        public IPromise Then(Action<T> onResolved, Action<Exception> onRejected)
        {
            return Promise.Settle(m_Error, onResolved == null ? null : () => onResolved(m_Value), onRejected);
        }

        public IPromise<T> Catch(Action<Exception> onRejected)
        {
            if (m_Error == null)
            {
                return this;
            }
            try
            {
                onRejected?.Invoke(m_Error);
                return Resolved(default(T));
            }
            catch (Exception e)
            {
                return Rejected(e);
            }
        }
    }
}
