/*
 * Owns a COM object reference and releases it with Marshal.ReleaseComObject when disposed. After
 * that, Value returns null.
 */
using System;
using System.Runtime.InteropServices;

namespace AppService.Frameworks.Core.Wrappers
{
    public class ComWrapper<T> : IDisposable where T: class
    {
        private T _comObject;
        public ComWrapper(T comObject)
        {
            _comObject = comObject;
        }

        public T Value
        {
            get
            {
                return _comObject;
            }
        }

        public void Dispose()
        {
            // There is no finalizer here, so the COM object is released only through an explicit
            // Dispose.
            GC.SuppressFinalize(this);
            if (_comObject!=null)
            {
                Marshal.ReleaseComObject(_comObject);
                // Clearing the field turns a second Dispose into a no-op and stops a released
                // object from being handed out again.
                _comObject = null;
            }
        }
    }
}
