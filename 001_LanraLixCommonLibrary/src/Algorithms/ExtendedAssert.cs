/*
 * Extension methods that check a value and hand it back unchanged, so a check can sit inline in an
 * expression or assignment; any failed check throws ArgumentException carrying the caller's
 * message. The range overloads accept the bounds themselves, while the list overload rejects
 * listed values. The second namespace declares the extension attribute so the `this` parameters
 * compile where the framework does not supply it.
 */
using System;
using System.Collections.Generic;
namespace LanraLix.CommonLibrary.Algorithms {
public static class ExtendedAssert {
        /// <summary>
        /// The predicate returns true for a bad value, the opposite sense of a validity test.
        /// </summary>
        public static T GetAssertObject<T>( this T value, Predicate<T> isNotValid, string errorMessage ) {
            if ( isNotValid( value ) ) throw new ArgumentException( errorMessage );
            return value;
        }
        public static T GetAssertValue<T>( this T value, T NotValidValue, string errorMessage ) where T: struct{
	        // Wraps the single rejected value in a one-element array and defers to the list
	        // overload below.
	        return GetAssertValue<T>(value, new T[]{NotValidValue}, errorMessage);
        }
	
        public static long GetAssertValue( this long value, Range<long> validRange, string errorMessage ) {
	        // Both bounds are inclusive: with Min 1 and Max 10, 10 is returned and 11 throws.
	        if ( validRange.Max >= value && validRange.Min <= value ) return value;
	        throw new ArgumentException ( string.Format( "the input value {0} is out of range: from {1} to {2};{3}", value, validRange.Min, validRange.Max, errorMessage ) );
        }
        public static double GetAssertValue( this double value, Range<double> validRange, string errorMessage ) {
	        // A NaN value fails both comparisons, so it always throws.
	        if ( validRange.Max >= value && validRange.Min <= value ) return value;
	        throw new ArgumentException ( string.Format( "the input value {0} is out of range: from {1} to {2};{3}", value, validRange.Min, validRange.Max, errorMessage ) );
        }
        public static decimal GetAssertValue( this decimal value, Range<decimal> validRange, string errorMessage ) {
	        if ( validRange.Max >= value && validRange.Min <= value ) return value;
	        throw new ArgumentException ( string.Format( "the input value {0} is out of range: from {1} to {2};{3}", value, validRange.Min, validRange.Max, errorMessage ) );
        }
        public static DateTime GetAssertValue( this DateTime value, Range<DateTime> validRange, string errorMessage ) {
	        if ( validRange.Max >= value && validRange.Min <= value ) return value;
	        throw new ArgumentException ( string.Format( "the input value {0} is out of range: from {1} to {2};{3}", value, validRange.Min, validRange.Max, errorMessage ) );
        }
        public static T GetAssertValue<T>( this T value, IEnumerable<T> invalidValues, string errorMessage ) where T: struct{
            // A null list means nothing is rejected, so the value passes.
            if(invalidValues == null) return value;
            var invalidEnumerator = invalidValues.GetEnumerator();
            while(invalidEnumerator.MoveNext()){
		        // The first listed value equal to the input throws; the message is the value, then
		        // ";invalid value", then errorMessage with no space between.
		        if(invalidEnumerator.Current.Equals(value))
			        throw new ArgumentException(string.Format("{0};invalid value{1}",value.ToString(), errorMessage));
	        }
	        return value;
        }
        public static string GetAssertString( this string value, string valueName ) {
            // Only null and "" are rejected; a whitespace-only string passes.
            if ( string.IsNullOrEmpty(value) )
                throw new ArgumentException( string.Format( "null or empty string. value name:{0}", valueName ) );
            return value;
        }
    }
}
namespace System.Runtime.CompilerServices {
    [AttributeUsage( AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method )]
    sealed class ExtensionAttribute : Attribute { }
}
