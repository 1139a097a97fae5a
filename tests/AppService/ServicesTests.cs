using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using AppService.Frameworks.Core;
using AppService.Frameworks.Core.Dependencies;
using AppService.Frameworks.Core.Extensions;
using AppService.Frameworks.Core.Mappers;
using AppService.Frameworks.Core.Native;
using AppService.Frameworks.Core.Wrappers;
using StructureMap;
using Xunit;

namespace cyviRix.Tests.AppService
{
    public class ServicesTests
    {
        // Maps to a string naming the source type and value, with any extra parameters after it.
        private sealed class DescribingMappingService : IMappingService
        {
            public void Map<TSource, TTarget>(TSource source, out TTarget target)
            {
                target = Map<TSource, TTarget>(source);
            }

            public TTarget Map<TSource, TTarget>(TSource source)
            {
                // The cast goes through object so it compiles for any TTarget. It only works when
                // TTarget is string.
                return (TTarget)(object)(typeof(TSource).Name + ":" + source);
            }

            public TTarget Map<TTarget>(params MappingParam[] parameters)
            {
                return (TTarget)(object)string.Join(",", parameters.Select(p => p.Type.Name + ":" + p.Value));
            }
        }

        [Fact]
        public void MappingGoesThroughTheContainerUntilItIsDeleted()
        {
            // The container is static, so finally must delete it or later tests would resolve this
            // fake.
            DependencyService.IoCContainer = new Container(c => c.For<IMappingService>().Use<DescribingMappingService>());
            try
            {
                Assert.Equal("Int32:5", 5.Map<string, int>());
                // The source object comes first, followed by any extra parameters.
                Assert.Equal("Int32:5,String:x", ((object)5).Map<string>("x".Param()));
                Assert.Equal(new[] { "Int32:1", "Int32:2" }, new List<int> { 1, 2 }.MapType<string, int>());
                Assert.Equal(new[] { "Int32:1" }, ((System.Collections.IList)new[] { 1 }).MapType<string>().ToList());
                var target = new List<string>();
                target.MapAndAdd(7);
                Assert.Equal("Int32:7", target.Single());
                // A null list maps to an empty result.
                Assert.Empty(((List<int>)null).MapType<string, int>());
            }
            finally
            {
                DependencyService.DeleteContainer();
            }
            // Deleting an already deleted container does not throw. Mapping with no container
            // fails with NullReferenceException.
            DependencyService.DeleteContainer();
            Assert.Throws<NullReferenceException>(() => 5.Map<string, int>());
        }

        [Fact]
        public void QueryStringsAreAppendedAndEscaped()
        {
            Assert.Equal("http://h/p?a=1", HttpUtilities.AddQueryString("http://h/p", "a=1"));
            Assert.Equal("http://h/p?a=1&b=2", HttpUtilities.AddQueryString("http://h/p?a=1", "b=2"));
            // An empty query leaves the URL without a '?'.
            Assert.Equal("http://h/p", HttpUtilities.AddQueryString("http://h/p", ""));
            // The value is escaped: a space becomes %20 and & becomes %26.
            Assert.Equal("http://h/p?q=a%20b%26c", HttpUtilities.AddQueryString("http://h/p", "q", "a b&c"));
            // An existing query is kept, and the new pairs follow after '&'.
            Assert.Equal("http://h/p?x=0&a=1&b=2", HttpUtilities.AddQueryString("http://h/p?x=0", new Dictionary<string, string> { { "a", "1" }, { "b", "2" } }));
            Assert.Throws<ArgumentNullException>(() => HttpUtilities.AddQueryString(null, "a=1"));
            Assert.Throws<ArgumentNullException>(() => HttpUtilities.AddQueryString("http://h/p", "q", null));
            Assert.Throws<ArgumentNullException>(() => HttpUtilities.AddQueryString("http://h/p", (IDictionary<string, string>)null));
        }

        [Fact]
        public void ConditionalDisposableDisposesOnlyWhenOwned()
        {
            var borrowed = new MemoryStream();
            // A stream that is not owned survives Dispose. An owned one is disposed, and a null
            // value is tolerated.
            new ConditionalDisposable<MemoryStream>(borrowed, false).Dispose();
            Assert.True(borrowed.CanRead);
            new ConditionalDisposable<MemoryStream>(borrowed, true).Dispose();
            Assert.False(borrowed.CanRead);
            new ConditionalDisposable<MemoryStream>(null, true).Dispose();
        }

        [Fact]
        public void NativeValidationRefusesAWrongLogon()
        {
            SecurityIdentifier sid;
            string error;
            // A rejected logon returns false with no SID and a non-null error text.
            Assert.False(NativeAuthentication.Validate("nobody", "wrong", "DOMAIN", out sid, out error));
            Assert.Null(sid);
            Assert.NotNull(error);
        }
    }
}
