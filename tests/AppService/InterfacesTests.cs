using System;
using cyviRix.Framework.Interfaces;
using Xunit;

namespace cyviRix.Tests.AppService
{
    public class InterfacesTests
    {
        [Fact]
        public void LockTypesNestAndCompareWithoutCase()
        {
            var id = Guid.NewGuid();
            var concept = LockType.ExampleResourceSpecificLockType(id);
            // The name is the parent name plus the id. Equality ignores case, so
            // "VISITNOTE.concept" equals the parent.
            Assert.Equal($"VisitNote.Concept.{id}", (string)concept);
            Assert.Equal(new LockType("VISITNOTE.concept"), concept.Parent);
            Assert.Equal(LockType.VisitNote, LockType.VisitNote_RX.Parent);
            Assert.Null(LockType.VisitNote.Parent);
            Assert.NotEqual(LockType.Message, LockType.Deposit);
            Assert.Equal(new LockType("message").GetHashCode(), LockType.Message.GetHashCode());
        }
    }
}
