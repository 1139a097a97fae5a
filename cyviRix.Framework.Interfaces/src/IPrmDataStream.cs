/*
 * Disposable byte stream read in sized chunks through GetData, which also reports the bytes left;
 * it is written through PutData.
 */
using System;

namespace cyviRix.Framework.Interfaces
{
	public interface IPrmDataStream : IDisposable
	{
		byte[] GetData(int size, out int bytesLeftToRead);

		void PutData(byte[] by);

		object GetObject();

		long Length{get;}
	}

}
