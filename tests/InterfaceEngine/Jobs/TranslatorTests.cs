using System;
using System.IO;
using ApplicationServer.Interfaces;
using cyviRix.Framework.InterfaceEngine;
using cyviRix.Prm.BusinessObject;
using cyviRix.Tests.JobEngine;
using Framework.Activation;
using Neo.Core;
using Xunit;

namespace cyviRix.Tests.InterfaceEngine.Jobs
{
	/// <summary>Translators as the transmitters make them: from a partner's TranslatorAQN.</summary>
	[Collection("Database")]
	public class TranslatorTests
	{
		private static IInterfaceTranslator Translator(string name)
		{
			// Created by type name, as the transmitters do; "as" gives null if the type is not a
			// translator.
			return TypeResolver.CreateInstance("cyviRix.Framework.InterfaceEngine." + name + ", InterfaceEngine") as IInterfaceTranslator;
		}

		[Fact]
		public void CcdAndCallPointeDocumentsPassThroughWithTheirTypeAndEvent()
		{
			string parseError = null;
			TranslatorMessage ccd = Translator("CCDTranslator").Encode(null, "<ClinicalDocument/>", ref parseError);
			TranslatorMessage results = Translator("CallPointeTranslator").Encode(null, "<DralanoMUResults><r/></DralanoMUResults>", ref parseError);
			TranslatorMessage other = Translator("CallPointeTranslator").Encode(null, "<Other/>", ref parseError);

			// Each result holds the output, message type and message event; a CCD passes through
			// unchanged.
			Assert.Equal(new[] { "<ClinicalDocument/>", "CCD", "Generation" }, new[] { ccd.Output, ccd.MessageType, ccd.MessageEvent });
			Assert.Equal(new[] { "CP", "MU" }, new[] { results.MessageType, results.MessageEvent });
			// An unknown root still passes through, with "CP" as both type and event.
			Assert.Equal(new[] { "<Other/>", "CP", "CP" }, new[] { other.Output, other.MessageType, other.MessageEvent });
			// This string is the start that marks a CallPointe message.
			Assert.Equal("<DralanoMUResults>", ((ICustomTranslator)Translator("CallPointeTranslator")).GetStartOfMessageString());
			Assert.Null(parseError);
		}

		[Fact]
		public void CcrDecodesTheMessageWithItsStylesheetAndNamesTheViewer()
		{
			Guid message = Guid.NewGuid();
			// Status 0 and no partner message; the message is removed again in finally.
			Engine.Sql("INSERT INTO HL7Message (HL7MessageUid, Status, XmlMessage) VALUES (@p0, 0, @p1)", message, "<ContinuityOfCareRecord><Body>C:\\notes</Body></ContinuityOfCareRecord>");
			// The translator reads CCR.xslt from the working directory.
			File.WriteAllText("CCR.xslt", "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">" +
				"<xsl:template match=\"/\"><CCR><xsl:value-of select=\"//Body\"/></CCR></xsl:template></xsl:stylesheet>");
			try
			{
				using (ObjectContext objectContext = Engine.Database().GetObjectContext("test"))
				{
					MessagesToSend toSend = new MessagesToSendFactory(objectContext).FindObject(message);

					string ccr = Translator("CCRTranslator").Decode(null, toSend, 1);

					// The output names the viewer stylesheet CCR.xsl, not the CCR.xslt used to
					// decode.
					Assert.StartsWith("<?xml-stylesheet type=\"text/xsl\" href=\"CCR.xsl\"?>", ccr);
					// The backslash is gone from the output: "C:\notes" becomes "C:notes".
					Assert.EndsWith("<CCR>C:notes</CCR>", ccr);
				}
			}
			finally
			{
				File.Delete("CCR.xslt");
				Engine.Sql("DELETE FROM HL7Message WHERE HL7MessageUid = @p0", message);
			}
		}
	}
}
