// Tests of Foxit.Common over the Foxit SDK stand-in. The stand-in has no licence, so the first test shows the
// refusal; the others start behind the licence check, with a service made without its constructor (which holds it).
using Foxit.Common;
using foxit.common;
using foxit.pdf;
using PdfSharp.Pdf;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Xunit;

namespace cyviRix.Tests.Foxit
{
	public class FoxitServiceTests
	{
		class TestLibrary : FoxitSingletonBase
		{
			public TestLibrary() : base(message => { }) { }
		}

		class TestService : FoxitServiceBase
		{
		}

		static readonly TestService Service = (TestService)FormatterServices.GetUninitializedObject(typeof(TestService));

		static byte[] MakePdf(int pages, string userPassword = null)
		{
			var doc = new PdfDocument();
			for (int i = 0; i < pages; i++)
			{
				doc.AddPage();
			}
			if (userPassword != null)
			{
				doc.SecuritySettings.UserPassword = userPassword;
				doc.SecuritySettings.OwnerPassword = userPassword + "-owner";
			}
			var stream = new MemoryStream();
			doc.Save(stream, false);
			return stream.ToArray();
		}

		[Fact]
		public void Initialize_RefusesThePlaceholderLicence_AndTheServiceStaysClosed()
		{
			var e = Assert.Throws<Exception>(() => new TestLibrary().Initialize(() => (null, null), true));
			Assert.Contains(nameof(ErrorCode.e_ErrInvalidLicense), e.Message);
			Assert.Contains("NOT initialized", Assert.Throws<Exception>(() => new TestService()).Message);
		}

		[Fact]
		public void GetPageCount_CountsEveryPage()
		{
			Assert.Equal(3, Service.GetPageCount(MakePdf(3)));
		}

		[Fact]
		public void Load_ReportsNonPdfAndMissingPassword()
		{
			var (code, doc) = Service.TryLoad(Encoding.ASCII.GetBytes("not a PDF"));
			doc.Dispose();
			Assert.Equal(ErrorCode.e_ErrFormat, code);

			var encrypted = MakePdf(2, "secret");
			Assert.Contains(nameof(ErrorCode.e_ErrPassword), Assert.Throws<Exception>(() => Service.Load(encrypted)).Message);
			Assert.Equal(2, Service.GetPageCount(encrypted, Encoding.ASCII.GetBytes("secret")));
		}

		[Fact]
		public void SaveToBytes_WritesADocumentThatLoadsAgain()
		{
			// 300 pages take several blocks through FoxitFileWriter.
			using (var doc = Service.Load(MakePdf(300)))
			{
				var saved = Service.SaveToBytes(doc, PDFDoc.SaveFlags.e_SaveFlagNormal);
				Assert.True(saved.Length > 32 * 1024);
				Assert.Equal(300, Service.GetPageCount(saved));
			}
		}
	}
}
