using foxit.common;
using foxit.common.fxcrt;
using foxit.pdf;
using cyviRix.Framework.Memory;
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Foxit.Common
{
	public abstract class FoxitServiceBase
	{
		private static readonly ConditionalWeakTable<PDFDoc, UnmanagedBuffer> documentBuffers = new ConditionalWeakTable<PDFDoc, UnmanagedBuffer>();

		protected FoxitServiceBase()
		{
			if (!FoxitStatic.Initialized) { throw new Exception($"Foxit is NOT initialized"); }
		}

		/// <returns>
		/// <b>Item1</b> ( <see cref="ErrorCode"/> ): Returns ErrorCode.e_ErrSuccess upon successful load of the file.<br/>
		/// <b>Item2</b> ( <see cref="PDFDoc"/> ): PDF document object that has been created. Note that you need to call Dispose() to release this object after use.
		/// </returns>
		/// <param name="byte_buffer">Byte array containing the document data buffer.</param>
		/// <param name="password">Byte array used as user or owner password. If document requires a password, this parameter cannot not be NULL or empty. param is optional, default value is <see langword="null"/>.</param>
		public (ErrorCode, PDFDoc) TryLoad(byte[] byte_buffer, byte[] password = null)
		{
			// The unmanaged copy is kept alive for as long as the returned PDFDoc, which reads
			// from it afterwards.
			var unmanaged_buffer = new UnmanagedBuffer(byte_buffer);
			{
				PDFDoc pdfDoc = null;

				try
				{
					pdfDoc = new PDFDoc(unmanaged_buffer.Pointer, (uint)unmanaged_buffer.Length);
					documentBuffers.Add(pdfDoc, unmanaged_buffer);
					var errorCode = pdfDoc.Load(password);

					return (errorCode, pdfDoc);
				}
				catch (Exception)
				{
					// Dispose only on an exception; a non-success ErrorCode still returns the
					// document, and the caller owns it.
					pdfDoc?.Dispose();
					unmanaged_buffer.Dispose();
					throw;
				}
			}
		}

		public PDFDoc Load(byte[] byte_buffer, byte[] password = null)
		{
			var (errorCode, pdfDoc) = TryLoad(byte_buffer, password);
			if (errorCode != ErrorCode.e_ErrSuccess)
			{
				// The document was created even though Load failed, so release it before throwing.
				pdfDoc.Dispose();
				throw new Exception($"Foxit PDFDoc.Load() ErrorCode: {errorCode}");
			}

			return pdfDoc;
		}

		public int GetPageCount(byte[] byte_buffer, byte[] password = null)
		{
			using (var doc = Load(byte_buffer, password))
			{
				return doc.GetPageCount();
			}
		}

		public byte[] SaveToBytes(PDFDoc doc, PDFDoc.SaveFlags saveFlags)
		{
			using (var fileWriter = new FoxitFileWriter())
			using (var startSaveAsProgressive = doc.StartSaveAs(fileWriter, (int)saveFlags, null))
			{
				WaitForProgressive(startSaveAsProgressive, "StartSaveAs");
				return fileWriter.GetAllData();
			}
		}

		public void WaitForProgressive(Progressive progressive, string description)
		{
			// -1 means the operation already failed, and 100 means it finished with nothing left
			// to continue.
			var progressPct = progressive.GetRateOfProgress();

			if (progressPct == -1)
			{
				throw new Exception($"Foxit Error trying to complete '{description}'. Progress: {progressPct}%");
			}
			else if (progressPct == 100)
			{
				return;
			}

			Progressive.State currentState;
			do
			{
				// Blocks the calling thread, stepping the operation until it no longer reports
				// e_ToBeContinued.
				currentState = progressive.Continue();
			}
			while (currentState.HasFlag(Progressive.State.e_ToBeContinued));

			// Any end state other than e_Finished, such as an error state, is reported with the
			// last known progress.
			if (!currentState.HasFlag(Progressive.State.e_Finished))
			{
				throw new Exception($"Foxit Error trying to complete '{description}'. Progressive.State: {currentState}; Progress: {progressive.GetRateOfProgress()}%");
			}
		}
	}

	/// <summary>
	/// Collects everything the toolkit writes in memory so the saved document can be returned as
	/// one byte array.
	/// </summary>
	internal class FoxitFileWriter : FileWriterCallback
	{
		private MemoryStream memoryfilestream = new MemoryStream();

		public override long GetSize()
		{
			return memoryfilestream.Length;
		}

		public override bool WriteBlock(IntPtr pData, long offset, uint size)
		{
			// Each block is appended in arrival order and the offset is ignored, so this only
			// suits sequential writes.
			byte[] pByte = new byte[size];
			System.Runtime.InteropServices.Marshal.Copy(pData, pByte, 0, (int)size);
			memoryfilestream.Write(pByte, 0, (int)size);
			return true;
		}

		public override bool Flush()
		{
			return true;
		}

		public override void Release()
		{
		}

		public byte[] GetAllData()
		{
			// ToArray copies the whole stream, so the result stays valid after Dispose.
			return memoryfilestream.ToArray();
		}

		public override void Dispose()
		{
			memoryfilestream.Dispose();
			base.Dispose();
		}
	}
}
