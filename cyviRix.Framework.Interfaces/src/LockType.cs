/*
 * Hierarchical string-backed lock category: a child appends a dot and a segment, Parent strips the
 * last segment, and equality ignores letter case. Predefined kinds are static fields, and a
 * LockType converts implicitly to its string value.
 */
using System;

namespace cyviRix.Framework.Interfaces
{
    /// <summary>
    /// This is not meant to be exhaustive. Be conservative when adding new values.
    /// </summary>
    [Serializable]
    public class LockType
    {
        public LockType(string val)
        {
            Value = val;
        }

        public LockType ChildLockType(string childLockType)
        {
            return new LockType($"{Value}{Delimiter}{childLockType}");
        }

        public LockType Parent
        {
            get
            {
                // Example: "VisitNote.RX" has its last dot at 9 and yields "VisitNote";
                // "VisitNote" gives -1 and yields null, as does a value whose only dot is at index
                // 0.
                var lastIndex = Value.LastIndexOf(Delimiter);
                if (lastIndex <= 0)
                {
                    return null;
                }
                return new LockType(Value.Substring(0, lastIndex));
            }
        }

        private const char Delimiter = '.';

        public static LockType ExampleResourceSpecificLockType(Guid someId)
        {
            // A Guid prints with hyphens, not dots, so "VisitNote.Concept.<guid>" has Parent
            // "VisitNote.Concept".
            return VisitNote.ChildLockType("Concept").ChildLockType(someId.ToString());
        }

        public static implicit operator string(LockType lockType)
        {
            return lockType.ToString();
        }

        public string Value { get; private set; }
        public string LowerValue { get { return Value.ToLowerInvariant(); } }

        public static readonly LockType Undefined = new LockType("Undefined");
        public static readonly LockType Message = new LockType("Message");
        public static readonly LockType Superbill = new LockType("Superbill");
        public static readonly LockType VisitNote = new LockType("VisitNote");
        /// <summary>
        /// Static fields initialize in textual order, so this must stay below VisitNote; placed
        /// above it, VisitNote would still be null and type initialization would fail.
        /// </summary>
        public static readonly LockType VisitNote_RX = VisitNote.ChildLockType("RX");
        public static readonly LockType Deposit = new LockType("Deposit");
        public static readonly LockType ARBatch = new LockType("ARBatch");
        

        protected bool Equals(LockType other)
        {
            // Compares lower-invariant values, so "visitnote" equals "VisitNote"; GetHashCode
            // lowers the same way to stay consistent.
            return string.Equals(LowerValue, other.LowerValue);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Runtime types must match exactly, so a derived instance never equals a base one with
            // the same value.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((LockType)obj);
        }

        public override int GetHashCode()
        {
            if (Value == null)
                return 0;
            return LowerValue.GetHashCode();
        }
        public override string ToString()
        {
            return Value;
        }
    }

}
