using System.Xml;
using cyviRix.Prm.Client.UtilityLibrary;
using Xunit;

namespace cyviRix.Tests.UtilityLibrary
{
    public class ParsingTests
    {
        [Fact]
        public void CsvLineSplitsIntoFields()
        {
            Assert.Equal(new[] { "a", "b,c", "d \"q\"" }, CSVParser.Parse("a,\"b,c\",\"d \"\"q\"\"\""));
            // Unquoted fields keep their surrounding spaces.
            Assert.Equal(new[] { "a", "", " b " }, CSVParser.Parse("a,, b "));
        }

        [Fact]
        public void MalformedCsvLineGivesNoFields()
        {
            // A stray quote inside an unquoted field, or a quote left unclosed, makes the whole
            // line yield no fields rather than partial ones.
            Assert.Empty(CSVParser.Parse("a\"b,c"));
            Assert.Empty(CSVParser.Parse("\"open,c"));
        }

        [Fact]
        public void XmlSpecialCharactersAreEscapedAndRestored()
        {
            XmlHelper helper = new XmlHelper();
            string escaped = helper.ConvertCharsToSpecialXML("a<b & \"c\" 5%>");
            // Percent is escaped too, as a numeric reference.
            Assert.Equal("a&lt;b &amp; &quot;c&quot; 5&#37;&gt;", escaped);
            Assert.Equal("a<b & \"c\" 5%>", helper.ConvertSpecialXMLCharsToNormal(escaped));

            XmlDocument document = new XmlDocument();
            Assert.Equal("<note><![CDATA[x < y]]></note>", XmlHelper.CreateCDataNode(document, "note", "x < y").OuterXml);
        }

        [Fact]
        public void UriQueryParametersFollowTheQuery()
        {
            PrmUriBuilder builder = new PrmUriBuilder("http://host/page?a=1&b=x%20y");
            Assert.Equal("x y", builder.QueryParameters["b"]);

            // Assigning Query replaces the whole parameter set, so earlier keys such as "a" read
            // back as null.
            builder.Query = "c=3";
            Assert.Equal("3", builder.QueryParameters["c"]);
            Assert.Null(builder.QueryParameters["a"]);
            Assert.Equal("http://host/page?c=3", builder.Uri.ToString());
        }
    }
}
