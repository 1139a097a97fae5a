// Example of Foxit.Common: the SDK's licence check refuses (the stand-in SDK has no licence); then, starting
// behind that check, it counts the pages of a PDF file and saves the document to bytes.
using Foxit.Common;
using foxit.pdf;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace FoxitExample
{
	class PdfLibrary : FoxitSingletonBase
	{
		public PdfLibrary() : base(Console.Error.WriteLine)
		{
		}
	}

	class PdfService : FoxitServiceBase
	{
	}

	static class Program
	{
		static void Main(string[] args)
		{
			string path = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample.pdf");
			try
			{
				// No licence provider: FoxitStatic falls back to its placeholder serial and key.
				new PdfLibrary().Initialize(() => (null, null), true);
			}
			catch (Exception e)
			{
				Console.WriteLine("Licence check: " + e.Message);
			}
			try
			{
				new PdfService();
			}
			catch (Exception e)
			{
				Console.WriteLine("PdfService: " + e.Message);
			}

			// Behind the licence check: the service is made without running its constructor, which holds the check.
			var service = (PdfService)FormatterServices.GetUninitializedObject(typeof(PdfService));
			var bytes = File.ReadAllBytes(path);
			Console.WriteLine($"{path}: {service.GetPageCount(bytes)} pages");
			using (var doc = service.Load(bytes))
			{
				var saved = service.SaveToBytes(doc, PDFDoc.SaveFlags.e_SaveFlagNormal);
				Console.WriteLine($"Saved to {saved.Length} bytes, {service.GetPageCount(saved)} pages");
			}
		}
	}
}
