using System;
using System.Runtime.InteropServices;

namespace cyviRix.Framework.Memory
{
    /// <summary>
    /// An unmanaged copy of a byte array, for native APIs that take a pointer and a length; freed on Dispose or when collected
    /// (missing framework class, written from its callers).
    /// </summary>
    public sealed class UnmanagedBuffer : IDisposable
    {
        public IntPtr Pointer { get; private set; }

        public int Length { get; }

        public UnmanagedBuffer(byte[] data)
        {
            Length = data.Length;
            Pointer = Marshal.AllocHGlobal(Length);
            Marshal.Copy(data, 0, Pointer, Length);
        }

        ~UnmanagedBuffer()
        {
            Dispose();
        }

        public void Dispose()
        {
            if (Pointer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(Pointer);
                Pointer = IntPtr.Zero;
            }
        }
    }
}
