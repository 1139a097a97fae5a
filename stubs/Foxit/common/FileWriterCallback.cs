// Stands in for the Foxit PDF SDK's foxit.common.fxcrt.FileWriterCallback: the sink a save writes through.
using System;

namespace foxit.common.fxcrt
{
	public abstract class FileWriterCallback : IDisposable
	{
		public abstract long GetSize();

		public abstract bool WriteBlock(IntPtr pData, long offset, uint size);

		public abstract bool Flush();

		public abstract void Release();

		public virtual void Dispose()
		{
		}
	}
}
