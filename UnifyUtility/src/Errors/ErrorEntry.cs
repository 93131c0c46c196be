/*
 * Immutable value pairing an error number, a unique id and a message, set only by the constructor.
 * Equality and hashing both use all three fields, so entries built from the same values are equal
 * and hash alike.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace UnifyUtility.Errors
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    public struct ErrorEntry
    {
        /// <summary>
        /// Chaining to this() zero-initialises every field first, so the auto-properties can be
        /// assigned inside a struct constructor.
        /// </summary>
        public ErrorEntry(int errorNumber, int idNo, string message) : this()
        {
            ErrorNumber = errorNumber;
            UniqueId = idNo;
            Message = message;
        }

        public int ErrorNumber { get; private set; }

        public int UniqueId { get; private set; }

        public string Message { get; private set; }

        public override int GetHashCode()
        {
            // Int hash codes equal their values, so for example 3 ^ 5 gives 6.
            var hashCode = ErrorNumber.GetHashCode() ^ UniqueId.GetHashCode();

            // A null message adds nothing to the hash, which agrees with Equals treating two null
            // messages as equal.
            if (Message != null)
            {
                hashCode = hashCode ^ Message.GetHashCode();
            }

            return hashCode;
        }

        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object", Justification = "This is the .NET framework overridable method.")]
        public override bool Equals(object obj)
        {
            // Only a boxed ErrorEntry can match; null and any other type give false.
            if (!(obj is ErrorEntry))
            {
                return false;
            }

            return Equals((ErrorEntry)obj);
        }

        public bool Equals(ErrorEntry other)
        {
            if (UniqueId != other.UniqueId)
            {
                return false;
            }

            if (ErrorNumber != other.ErrorNumber)
            {
                return false;
            }

            // The static string.Equals accepts null on either side and compares ordinally,
            // case-sensitive.
            return string.Equals(Message, other.Message);
        }

        public static bool operator ==(ErrorEntry leftHandSide, ErrorEntry rightHandSide)
        {
            return leftHandSide.Equals(rightHandSide);
        }

        public static bool operator !=(ErrorEntry leftHandSide, ErrorEntry rightHandSide)
        {
            return !(leftHandSide.Equals(rightHandSide));
        }
    }
}
