// Stands in for the Foxit PDF SDK's foxit.common.Progressive (and PauseCallback): a save that writes its
// output through a FileWriterCallback one block per Continue().
using foxit.common.fxcrt;
using System;
using System.Runtime.InteropServices;

namespace foxit.common
{
	public abstract class PauseCallback
	{
	}

	public class Progressive : IDisposable
	{
		public enum State
		{
			e_Error = 0,
			e_ToBeContinued = 1,
			e_Finished = 2
		}

		private const int BlockSize = 16 * 1024;

		private readonly FileWriterCallback writer;
		private readonly byte[] data;
		private int written;
		private bool failed;

		internal Progressive(FileWriterCallback writer, byte[] data)
		{
			this.writer = writer;
			this.data = data;
		}

		public int GetRateOfProgress()
		{
			if (failed)
			{
				return -1;
			}
			return data.Length == 0 ? 100 : (int)(written * 100L / data.Length);
		}

		public State Continue()
		{
			if (failed)
			{
				return State.e_Error;
			}
			if (written < data.Length)
			{
				int size = Math.Min(BlockSize, data.Length - written);
				var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
				try
				{
					failed = !writer.WriteBlock(handle.AddrOfPinnedObject() + written, written, (uint)size);
				}
				finally
				{
					handle.Free();
				}
				if (failed)
				{
					return State.e_Error;
				}
				written += size;
				if (written < data.Length)
				{
					return State.e_ToBeContinued;
				}
			}
			failed = !writer.Flush();
			return failed ? State.e_Error : State.e_Finished;
		}

		/// <summary>
		/// Releases nothing; the SDK's Progressive frees its native object here.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
