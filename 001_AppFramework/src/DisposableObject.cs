namespace AppFramework
{
    using System;

    /// <summary>
    /// An object that can be disposed of, and tells whether it has been.
    /// </summary>
    public interface IDisposableObject : IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the object has been disposed of.
        /// </summary>
        bool IsDisposed { get; }
    }

    /// <summary>
    /// The base class of the disposable objects: Dispose runs the release of the managed
    /// resources once; the finalizer releases only the unmanaged ones.
    /// </summary>
    public abstract class DisposableObject : IDisposableObject
    {
        ~DisposableObject()
        {
            Dispose(false);
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;

            if (disposing)
                OnDisposeManagedResource();

            OnDisposeUnmanagedResource();
            IsDisposed = true;
        }

        /// <summary>
        /// Throws <see cref="ObjectDisposedException"/> once the object has been disposed of.
        /// </summary>
        protected void ThrowExceptionIfDisposed()
        {
            if (IsDisposed)
                throw new ObjectDisposedException(GetType().FullName);
        }

        protected virtual void OnDisposeManagedResource() { }

        protected virtual void OnDisposeUnmanagedResource() { }
    }
}
