// Stands in for the Foxit PDF SDK's foxit.pdf.PDFDoc: a PDF held in memory, read and saved through PDFsharp.
using foxit.common;
using foxit.common.fxcrt;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace foxit.pdf
{
	public class PDFDoc : IDisposable
	{
		public enum SaveFlags
		{
			e_SaveFlagNormal = 0
		}

		private readonly IntPtr buffer;
		private readonly uint length;
		private byte[] bytes;
		private string pwd;
		private PdfDocument document;

		public PDFDoc(IntPtr buffer, uint length)
		{
			this.buffer = buffer;
			this.length = length;
		}

		/// <summary>Copies the document from the buffer and reads it; one that is encrypted opens only with its password.</summary>
		public ErrorCode Load(byte[] password)
		{
			bytes = new byte[length];
			Marshal.Copy(buffer, bytes, 0, bytes.Length);
			// PDF passwords are bytes; Latin-1 carries each byte over as one char.
			pwd = password == null ? null : Encoding.GetEncoding(28591).GetString(password);
			bool wrongPassword = false;
			try
			{
				document = PdfReader.Open(new MemoryStream(bytes), pwd, PdfDocumentOpenMode.Import,
					args => { wrongPassword = true; args.Abort = true; });
				return document == null ? ErrorCode.e_ErrPassword : ErrorCode.e_ErrSuccess;
			}
			catch (Exception)
			{
				return wrongPassword ? ErrorCode.e_ErrPassword : ErrorCode.e_ErrFormat;
			}
		}

		public int GetPageCount()
		{
			return document.PageCount;
		}

		/// <summary>Writes the document anew (PDFsharp saves a document only once, so from a fresh copy); an encrypted
		/// one needs its owner password for this.</summary>
		public Progressive StartSaveAs(FileWriterCallback file, int save_flags, PauseCallback pause = null)
		{
			var output = new MemoryStream();
			using (var copy = PdfReader.Open(new MemoryStream(bytes), pwd, PdfDocumentOpenMode.Modify))
			{
				copy.Save(output, false);
			}
			return new Progressive(file, output.ToArray());
		}

		public void Dispose()
		{
			document?.Dispose();
			document = null;
		}
	}
}
