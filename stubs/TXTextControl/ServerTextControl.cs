// Stands in for TXTextControl.ServerTextControl (TX Text Control's window-less document engine): holds the document's
// plain text and saves it as a PDF of Helvetica lines (wrapped at 90 characters, 60 lines a page).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TXTextControl
{
	public class ServerTextControl : IDisposable
	{
		private const int LineWidth = 90;
		private const int LinesPerPage = 60;

		public string Text { get; set; } = string.Empty;

		public void Create()
		{
			Text = string.Empty;
		}

		/// <summary>
		/// streamType is ignored: this stub always writes a PDF, while TX Text Control saves in the
		/// format that streamType names.
		/// </summary>
		public void Save(out byte[] data, BinaryStreamType streamType)
		{
			List<string> lines = new List<string>();
			foreach (string line in Text.Replace("\r\n", "\n").Split('\n'))
			{
				for (int start = 0; start == 0 || start < line.Length; start += LineWidth)
					lines.Add(line.Length <= start ? string.Empty : line.Substring(start, Math.Min(LineWidth, line.Length - start)));
			}
			int pages = (lines.Count + LinesPerPage - 1) / LinesPerPage;

			// objects: 1 catalog, 2 pages, 3 font, then a page and its content stream for each page
			List<string> objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>" };
			StringBuilder kids = new StringBuilder();
			for (int page = 0; page < pages; page++)
			{
				StringBuilder content = new StringBuilder("BT /F1 10 Tf 12 TL 50 770 Td\n");
				foreach (string line in lines.GetRange(page * LinesPerPage, Math.Min(LinesPerPage, lines.Count - page * LinesPerPage)))
					content.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
				content.Append("ET");
				kids.Append(objects.Count + 1).Append(" 0 R ");
				objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (objects.Count + 2) + " 0 R >>");
				objects.Add("<< /Length " + Latin1.GetByteCount(content.ToString()) + " >>\nstream\n" + content + "\nendstream");
			}
			objects[1] = "<< /Type /Pages /Kids [" + kids + "] /Count " + pages + " >>";

			using (MemoryStream pdf = new MemoryStream())
			{
				List<long> offsets = new List<long>();
				Write(pdf, "%PDF-1.4\n");
				for (int i = 0; i < objects.Count; i++)
				{
					offsets.Add(pdf.Position);
					Write(pdf, (i + 1) + " 0 obj\n" + objects[i] + "\nendobj\n");
				}
				long xref = pdf.Position;
				StringBuilder trailer = new StringBuilder("xref\n0 " + (objects.Count + 1) + "\n0000000000 65535 f \n");
				foreach (long offset in offsets)
					trailer.Append(offset.ToString("0000000000")).Append(" 00000 n \n");
				trailer.Append("trailer\n<< /Size " + (objects.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
				Write(pdf, trailer.ToString());
				data = pdf.ToArray();
			}
		}

		public void Dispose()
		{
		}

		private static readonly Encoding Latin1 = Encoding.GetEncoding(1252);

		private static void Write(Stream stream, string text)
		{
			byte[] bytes = Latin1.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
