using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EnumUtils
{
    public static class EnumFlagsUtilities
    {
		/// <summary>
		/// Provides the ability to iterate over each enumeration flag defined in an enumeration flag enumeration.
		/// </summary>
		/// <param name="enumerationFlagsToProcess">The flag enumeration to iterator over.</param>
		/// <param name="operation">The delegate that should be defined to perform an operation on each flag in the enumeration.</param>
        public static void ForeachEnumFlag(Enum enumerationFlagsToProcess, Action<Enum> operation)
        {
            BitArray bits = ConvertEnumToBitArray(enumerationFlagsToProcess);

            // Walks from the highest bit down, so the operation sees flags in descending order,
            // unlike GetGenericEnumerator.
            for (int bitIndex = bits.Count - 1; bitIndex >= 0; bitIndex--)
            {
                // An unset bit shifts to 0; a set bit gives its flag value, e.g. bit 3 gives 8.
                ulong bitValue = Convert.ToUInt64(bits[bitIndex]) << bitIndex;
                // Enum.ToObject keeps the bit pattern, so the sign bit of a signed type stays in
                // range, and does not require the value to be a named member.
                Enum enumFlag = (Enum)Enum.ToObject(enumerationFlagsToProcess.GetType(), bitValue);

                // Skips the zero values produced by unset bits.
                if (IsFlagDefined(enumFlag))
                    operation(enumFlag);
            }

		}
		
		/// <summary>
		/// Converts the enumeration flag enumeration into a C# BitArray.
		/// </summary>
		/// <param name="enumerationFlagsToProcess">The enumeration of flags to convert to a BitArray.</param>
		/// <returns>The BitArray representation of the enumeration.</returns>
        public static BitArray ConvertEnumToBitArray(Enum enumerationFlagsToProcess)
        {
            Type enumFlagType = Enum.GetUnderlyingType(enumerationFlagsToProcess.GetType());
            object enumFlagValue = Convert.ChangeType(enumerationFlagsToProcess, enumFlagType);
            // The dynamic cast picks the BitConverter.GetBytes overload that matches the
            // underlying type, so the array has 8 bits per byte of that type, e.g. 32 bits for an
            // int-based enumeration. BitConverter has no overload for a one-byte type, so a byte or
            // sbyte value is read as a one-byte array.
            if (enumFlagValue is byte || enumFlagValue is sbyte)
                return new BitArray(new[] { (byte)Convert.ToInt64(enumFlagValue) });
            return new BitArray(BitConverter.GetBytes((dynamic)enumFlagValue));
		}
		
		/// <summary>
		/// Determines whether or not the enumeration flag is defined or not.
		/// </summary>
		/// <param name="flagToTest">The flag to test.</param>
		/// <returns><c>true</c> if the flag is defined; otherwise, <c>false</c>.</returns>
		public static bool IsFlagDefined(Enum flagToTest)
        {
            // Rejects a zero value, named or not.
            return !flagToTest.Equals(Enum.ToObject(flagToTest.GetType(), 0));
        }

		/// <summary>
		/// Gets an enumerator for the enumeration of enumerations.
		/// </summary>
		/// <param name="enumFlags">The enum flags to process.</param>
		/// <returns>The enumerator that allows you to iterate over each enumeration flag.</returns>
		public static IEnumerator<Enum> GetGenericEnumerator(Enum enumFlags)
        {
            BitArray bits = EnumFlagsUtilities.ConvertEnumToBitArray(enumFlags);
            int bitIndex = 0;
            foreach (bool bit in bits)
            {
                // Ascending order: bitIndex counts up from the least significant bit.
                ulong bitValue = Convert.ToUInt64(bit) << bitIndex;
                bitIndex++;
                var enumFlag = (Enum)Enum.ToObject(enumFlags.GetType(), bitValue);
                if (EnumFlagsUtilities.IsFlagDefined(enumFlag))
                {
                    yield return enumFlag;
                }
            }
        }

        /// <summary>
        /// Yields one bool per bit, not enumeration values.
        /// </summary>
        public static IEnumerator GetEnumerator(Enum enumFlags)
        {
            return EnumFlagsUtilities.ConvertEnumToBitArray(enumFlags).GetEnumerator();
        }

		/// <summary>
		/// Determines whether the specified enumeration has a Flags attribute.
		/// </summary>
		/// <param name="enumerationToTest">The enumeration to test.</param>
		/// <returns><c>true</c> if it has the attribute; otherwise, <c>false</c>.</returns>
		public static bool DoesEnumHaveFlagsAttribute(Enum enumerationToTest)
        {
            return enumerationToTest.GetType()
                  .GetCustomAttributes(false)
                  .OfType<FlagsAttribute>()
                  .Any();
        }

		/// <summary>
		/// Converts the enumeration flag enumeration into the sequence of its set flags, lowest first.
		/// </summary>
		/// <param name="flagEnum">The enumeration of flags to convert.</param>
		/// <returns>The set flags of the enumeration, each as its own enumeration value.</returns>
		public static IEnumerable<TEnum> ConvertFlagEnumToIEnumerable<TEnum>(TEnum flagEnum) where TEnum : IConvertible
        {
            IEnumerator<Enum> enumFlags = GetGenericEnumerator((Enum)(object)flagEnum);
            while (enumFlags.MoveNext())
                yield return (TEnum)(object)enumFlags.Current;
        }

		/// <summary>
		/// Shifts the underlying value of the enumeration flag enumeration to the left; bits shifted past its width are dropped.
		/// </summary>
		/// <param name="flagEnum">The enumeration of flags to shift.</param>
		/// <param name="timesToShift">The number of bits to shift by.</param>
		/// <returns>The shifted enumeration.</returns>
		public static TEnum BitShiftLeft<TEnum>(TEnum flagEnum, int timesToShift) where TEnum : IConvertible
        {
            dynamic enumFlagValue = Convert.ChangeType(flagEnum, Enum.GetUnderlyingType(flagEnum.GetType()));
            return (TEnum)Enum.ToObject(flagEnum.GetType(), enumFlagValue << timesToShift);
        }

		/// <summary>
		/// Shifts the underlying value of the enumeration flag enumeration to the right; the top bits are filled with zeros.
		/// </summary>
		/// <param name="flagEnum">The enumeration of flags to shift.</param>
		/// <param name="timesToShift">The number of bits to shift by.</param>
		/// <returns>The shifted enumeration.</returns>
		public static TEnum BitShiftRight<TEnum>(TEnum flagEnum, int timesToShift) where TEnum : IConvertible
        {
            dynamic enumFlagValue = Convert.ChangeType(flagEnum, Enum.GetUnderlyingType(flagEnum.GetType()));
            // Shifts the unsigned bit pattern of the same width, so a set sign bit moves down like any
            // other flag and is not copied into the bits below it.
            ulong bitPattern = unchecked((ulong)(long)enumFlagValue)
                & (ulong.MaxValue >> (64 - ConvertEnumToBitArray((Enum)(object)flagEnum).Count));
            return (TEnum)Enum.ToObject(flagEnum.GetType(), bitPattern >> timesToShift);
        }
    }
}
