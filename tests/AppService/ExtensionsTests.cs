using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using AppService.Frameworks.Core.Extensions;
using cyviRix.Framework.Interfaces;
using Neo.Core;
using Xunit;

namespace cyviRix.Tests.AppService
{
    public class ExtensionsTests
    {
        [Fact]
        public void StringsArePartitionedParsedAndEncoded()
        {
            // The split happens at the last separator, so "a.b.c" gives "a.b", "." and "c".
            var parts = "a.b.c".PartitionByLastIndex(".");
            Assert.Equal(new[] { "a.b", ".", "c" }, new[] { parts.Section1, parts.Separator, parts.Section2 });
            // With no separator, Section1 and WholeString both hold the whole input and Section2
            // is empty.
            var none = "abc".PartitionByLastIndex(".");
            Assert.Equal(new[] { "abc", "", "abc" }, new[] { none.Section1, none.Section2, none.WholeString });
            Assert.Equal(new[] { "key", "value" }, new[] { " key : value ".PartitionByLastIndexAndTrim(":").Section1, " key : value ".PartitionByLastIndexAndTrim(":").Section2 });

            Assert.Equal(12, "12".ParseToInt());
            // A trailing non-digit gives null, not a partial number or an exception.
            Assert.Null("12x".ParseToInt());
            Assert.Equal("aGk=", "hi".ToBase64Http());
            Assert.Equal("hi", "aGk=".FromBase64Http());
            // Input that is not Base64 throws FormatException instead of returning null.
            Assert.Throws<FormatException>(() => "not base64!".FromBase64());
            Assert.Equal("lastName", "LastName".SingleCamelCase());
        }

        [Fact]
        public void DictionaryLookupsFallBackOrThrowOnWrongTypes()
        {
            IDictionary<string, object> values = new Dictionary<string, object> { { "name", "Ann" }, { "count", 3 }, { "big", 3L }, { "flag", "true" } };
            // A null dictionary gives back the supplied default instead of throwing.
            Assert.Equal(5, ((IDictionary<string, int>)null).TryGetValueOrDefault("x", 5));
            Assert.Equal("Ann", values.TryGetStringOrDefault("name"));
            Assert.Equal("none", values.TryGetStringOrDefault("missing", "none"));
            Assert.Equal(3, values.GetIntOrDefault("count"));
            // The typed getters do not convert: a boxed long read as int, or the string "true"
            // read as bool, throws InvalidCastException.
            Assert.Throws<InvalidCastException>(() => values.GetIntOrDefault("big"));
            Assert.Throws<InvalidCastException>(() => values.GetBoolOrDefault("flag"));

            // TryGetValue<T> does convert: the string "true" becomes true and the long 3 becomes
            // the int 3.
            Assert.True(values.TryGetValue("flag", out bool flag) && flag);
            Assert.True(values.TryGetValue("big", out int big) && big == 3);
            Assert.False(values.TryGetValue("missing", out int missing));
            Assert.Empty(((IReadOnlyDictionary<string, int>)null).GetEmptyIfNull());
        }

        [Fact]
        public void MinByReturnsAnElementOfTheList()
        {
            Assert.Equal(1, new[] { 3, 1, 2 }.MinBy(x => x));
            // An empty sequence gives default(T), here 0, instead of throwing.
            Assert.Equal(0, new int[0].MinBy(x => x));
            // The null element is never passed to the selector, since s.Length would throw. "bb"
            // and "aa" tie at length 2 and the earlier one wins.
            Assert.Equal("bb", new[] { null, "ccc", "bb", "aa" }.MinBy(s => s.Length));
        }

        [Fact]
        public void SequencesAreCompletedWithoutNulls()
        {
            IList<string> list = new List<string> { "a" };
            list.AddRange(new[] { "b", null });
            // AddRange adds the null as well; only ExceptNulls removes it.
            Assert.Equal(new[] { "a", "b" }, list.ExceptNulls());
            Assert.Empty(((IEnumerable<int>)null).GetEmptyIfNull());
            Assert.Equal(new[] { 1, 2 }, ((System.Collections.IEnumerable)new object[] { 1, 2 }).GetEmptyIfNull<int>());
            Assert.Empty(((HashSet<int>)null).GetEmptyIfNull());
        }

        [Fact]
        public void IsDefinedFlagAcceptsOnlyDefinedBitsOfAnyEnum()
        {
            // A value passes only when all of its bits are defined: 3 passes for AuditModes and 4
            // does not.
            Assert.True(EnumExtensions.IsDefinedFlag(typeof(AuditModes), 3));
            Assert.False(EnumExtensions.IsDefinedFlag(typeof(AuditModes), 4));
            Assert.True(EnumExtensions.IsDefinedFlag(typeof(AttributeTargets), (int)(AttributeTargets.Class | AttributeTargets.Method)));
            // A type that is not an enum throws ArgumentException instead of returning false.
            Assert.Throws<ArgumentException>(() => EnumExtensions.IsDefinedFlag(typeof(int), 0));
        }

        [Fact]
        public void XmlValuesAreFunnelledIntoTypes()
        {
            var id = Guid.NewGuid();
            var element = XElement.Parse($"<p id='{id}' n='7' ok='true' empty=''><name>Ann</name></p>");
            Assert.Equal(id, element.FunnelGuid("id"));
            Assert.Equal(7, element.FunnelInt("n"));
            Assert.True(element.FunnelBool("ok"));
            // An empty attribute reads as false, not as a parse error.
            Assert.False(element.FunnelBool("empty"));
            // A missing attribute reads as an empty string, but an empty element in an XmlDocument
            // reads as null.
            Assert.Equal("", element.FunnelString("missing"));
            Assert.Equal("Ann", element.Element("name").FunnelString());
            // A missing element is null, so FunnelValue has to accept a null receiver.
            Assert.Null(element.Element("missing").FunnelValue());

            var doc = new XmlDocument();
            doc.LoadXml($"<p><id>{id}</id><n>7</n><d>1/1/1900</d><empty/></p>");
            Assert.Equal(id, doc.FunnelGuid("/p/id"));
            Assert.Equal(7, doc.FunnelInt("/p/n"));
            Assert.Null(doc.FunnelString("/p/empty"));
            // 1/1/1900 is read back as DateTime.MinValue, not as that date.
            Assert.Equal(DateTime.MinValue, doc.FunnelDateTime("/p/d"));
            // Unlike the XElement reader, the XmlDocument reader throws on an empty element.
            Assert.Throws<FormatException>(() => doc.FunnelBool("/p/empty"));

            var other = new XmlDocument();
            other.LoadXml("<child a='1'/>");
            // The other document's root is added under this root, so it is reachable at /p/child.
            doc.DocumentElement.AppendDocument(other);
            Assert.Equal("1", doc.FunnelString("/p/child/@a"));
        }

        [Fact]
        public void NullableDatesAndGuidsConvert()
        {
            var day = new DateTime(2024, 2, 29);
            // A leap day checks that the round trip through the Neo date keeps the exact day.
            Assert.Equal(day, ((DateTime?)day).AsNeoDate().AsNullable());
            Assert.Null(((DateTime?)null).AsNeoDate().AsNullable());
            // Default values become null: DateTime.MinValue here and Guid.Empty below.
            Assert.Null(default(DateTime).AsNullable());
            Assert.Equal("none", ((DateTime?)null).AsShortDateOrDefault("none"));

            // The decimal digits are padded into the last group, so 42 gives ...000000000042 and
            // not its hex form.
            Assert.Equal(new Guid("00000000-0000-0000-0000-000000000042"), 42.ToGuid());
            // A negative number throws, while a string that is not a Guid gives null.
            Assert.Throws<FormatException>(() => (-1).ToGuid());
            Assert.Null("x".ToGuid());
            Assert.Null(Guid.Empty.AsNullable());
            Assert.Equal(Guid.Empty, ((Guid?)null).AsNonNullable());
        }

        [Fact]
        public async Task TimeSpansTasksAndLaziesAreHelped()
        {
            Assert.Equal(TimeSpan.FromMinutes(3), TimeSpan.FromMinutes(1).Multiply(3));
            Assert.Equal(TimeSpan.FromSeconds(90), TimeSpan.FromMinutes(1).Multiply(1.5));
            // A result equal to default(T) is replaced by the factory's value. Any other result is
            // kept.
            Assert.Equal(9, await Task.FromResult(0).WithDefault(() => 9));
            Assert.Equal(4, await Task.FromResult(4).WithDefault(() => 9));

            var stream = new MemoryStream();
            Assert.Same(stream, stream.ToStaticLazy().Value);
            // Disposing the lazy also disposes the stream it wraps, so the later ReadByte throws.
            using (var lazy = stream.ToStaticDisposableLazy())
                Assert.Same(stream, lazy.Value);
            Assert.Throws<ObjectDisposedException>(() => stream.ReadByte());
        }

        [AttributeUsage(AttributeTargets.Class)]
        private sealed class MarkedAttribute : Attribute
        {
            public string Name { get; set; }
        }

        [Marked(Name = "one")]
        private sealed class MarkedOne
        {
        }

        [Fact]
        public void TypesAreFoundByAttribute()
        {
            var assembly = typeof(ExtensionsTests).Assembly;
            Assert.Equal(typeof(MarkedOne), assembly.GetTypeWithAttribute<MarkedAttribute>(a => a.Name == "one", false));
            Assert.Null(assembly.GetTypeWithAttribute<MarkedAttribute>(a => a.Name == "two", false));
            // This overload takes no assembly and still finds the private nested type.
            Assert.Equal(new[] { typeof(MarkedOne) }, AssemblyExtensions.GetTypesWithAttribute<MarkedAttribute>(false));
            Assert.Equal("one", assembly.GetTypesWithAttributeDetail<MarkedAttribute>(false).Single().attributes.Single().Name);
            // A null assembly yields an empty sequence, not an exception.
            Assert.Empty(((System.Reflection.Assembly)null).GetTypesWithAttribute<MarkedAttribute>(false));
            Assert.Equal(Path.GetDirectoryName(assembly.Location), assembly.GetDirectory());
        }
    }
}
