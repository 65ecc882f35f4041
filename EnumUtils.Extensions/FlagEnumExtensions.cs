using System.Diagnostics.Contracts;

namespace EnumUtils.Extensions {

	#region Using Directives

	using System;
	using System.Collections.Generic;

	#endregion

	/// <summary>
	///     Contains extension methods that enable easy use of
	///     Flags enumerations.
	/// </summary>
	public static class FlagEnumExtensions {

		/// <summary>
		///     Extracts the underlying values in a Flags enumeration as an
		///     enumerable set of enumerations.
		/// </summary>
		/// <param name="flagEnum">
		///     The Flags enum to convert.
		/// </param>
		/// <typeparam name="TEnum">
		///     The Enum type the underlying enum type represents.
		///     This type is not contravariant, so please pass in a concrete
		///     Enum type.
		/// </typeparam>
		/// <returns>
		///     An IEnumerable sequence of Enum values which represent the
		///     underlying values of the enumeration.
		/// </returns>
		public static IEnumerable<TEnum> AsEnumerable<TEnum>(this Enum flagEnum)
			where TEnum : IConvertible {

			// Requires<TException> throws the named exception type only when the contract rewriter
			// is enabled for this assembly; without it these checks do not run as written.
			Contract.Requires<ArgumentNullException>(!Equals(flagEnum, null));
			Contract.Requires<ArgumentException>(flagEnum != null);
			Contract.Requires<ArgumentException>(
				!flagEnum.GetType().IsAbstract,
				"This method is not contravariant. Please pass in a concrete " +
					"enum type.");
			// Non-flags enums are rejected here; AsEnumerable splits the value into individual
			// flags, which only has meaning for a Flags enumeration.
			Contract.Requires<ArgumentException>(
				EnumFlagsUtilities.DoesEnumHaveFlagsAttribute(flagEnum),
				"Passed enum is not a flags enumeration.");


			// The dynamic cast binds the call to the runtime enum type of flagEnum; this is why an
			// abstract static type is rejected above, since only a concrete enum can be
			// dispatched.
			return
				EnumFlagsUtilities.
					ConvertFlagEnumToIEnumerable<TEnum>((dynamic)flagEnum);
		}

		/// <summary>
		///     This shifts each value in the underlying enum of a Flags
		///     enumeration to the left.
		/// </summary>
		/// <param name="flagEnum">
		///     The Flags enumeration to shift.
		/// </param>
		/// <param name="timesToShift">
		///     The number of times to shift.
		/// </param>
		/// <typeparam name="TEnum">
		///     This is the type the Flags enumeration represents.
		///     This type is not contravariant, so please pass in a concrete
		///     Enum type.
		/// </typeparam>
		/// <returns>
		///     A Flags enumeration, shifted the specified number of times
		///     to the left.
		/// </returns>
		public static TEnum BitShiftLeft<TEnum>(
			this Enum flagEnum,
			int timesToShift)
			where TEnum : IConvertible {

			// Only null is checked here; unlike AsEnumerable, this method does not require a Flags
			// enumeration or a concrete type.
			Contract.Requires<ArgumentNullException>(!Equals(flagEnum, null));

			// The (dynamic) cast defers overload choice to run time, so EnumFlagsUtilities receives
			// the concrete enum type of flagEnum rather than System.Enum.
			return
				EnumFlagsUtilities.
					BitShiftLeft<TEnum>(
						(dynamic)flagEnum,
						timesToShift);
		}

		/// <summary>
		///     This shifts each value in the underlying enum of a Flags
		///     enumeration to the Right, moving lower values into a higher
		///     spot.
		/// </summary>
		/// <param name="flagEnum">
		///     The Flags enumeration to shift.
		/// </param>
		/// <param name="timesToShift">
		///     The number of times to shift.
		/// </param>
		/// <typeparam name="TEnum">
		///     This is the type the Flags enumeration represents.
		///     This type is not contravariant, so please pass in a concrete
		///     Enum type.
		/// </typeparam>
		/// <returns>
		///     A Flags enumeration, shifted the specified number of times
		///     to the Right.
		/// </returns>
		public static TEnum BitShiftRight<TEnum>(
			this Enum flagEnum,
			int timesToShift)
			where TEnum : IConvertible {

			Contract.Requires<ArgumentNullException>(!Equals(flagEnum, null));

			return
				EnumFlagsUtilities.
					BitShiftRight<TEnum>(
						(dynamic)flagEnum,
						timesToShift);
		}
	}
}
