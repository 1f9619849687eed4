using System;
using System.Linq;
using System.Text;

namespace Integrity.Utils
{
    /// <summary>
    /// Appends numbers to a StringBuilder without creating intermediate strings, so text that is
    /// rebuilt every frame allocates no garbage.
    /// </summary>
    public static class StringBuilderExtNumeric
    {

        /// <summary>
        /// Digit table for bases up to 16. base_val must be in [2, 16]: a larger base indexes past
        /// this table, 1 never ends the counting loop, and 0 divides by zero.
        /// </summary>
        static readonly char[] ms_digits = new char[]{
            '0','1','2', '3', '4', '5', '6', '7', '8', '9',
            'A','B','C', 'D', 'E', 'F'
        };
        static readonly uint ms_default_decimal_places = 5;
        static readonly char ms_default_pad_char = '0';

        /// <summary>
        /// Concatenate a string to the end of a StringBuilder
        /// </summary>    
        /// <param name="uint_val">Value to concatenate</param>
        /// <param name="base_val">Base [2-16] used to represent number, e.g. 2 for binary, 10 for decimal</param>
        /// <returns>StringBuilder containing resulting string</returns>    
        public static StringBuilder Concat(
            this StringBuilder string_builder,
            uint uint_val,
            uint pad_amount,
            char pad_char,
            uint base_val)
        {
            // Counts digits first. The do-while gives zero exactly one digit.
            uint num_digits = 0;
            {
                uint value = uint_val;
                do
                {
                    value /= base_val;
                    ++num_digits;
                } while (value > 0);
            }

            // Reserves max(pad_amount, num_digits) pad characters, then overwrites the rightmost
            // ones with digits. Example: 42 with pad 5 and '0' gives "00000", then "00042". For
            // 12345 with pad 2, all five characters are overwritten.
            string_builder.Append(pad_char, (int)Math.Max(pad_amount, num_digits));

            int i = string_builder.Length;

            while (num_digits > 0)
            {
                --i;
                string_builder[i] = ms_digits[uint_val % base_val];
                uint_val /= base_val;
                --num_digits;
            }

            return string_builder;
        }

        /// <summary>
        /// Returns a StringBuilder containing a string concatenated with this object. 
        /// Any padding arguments that are not supplied will not be applied to output.
        /// </summary>
        /// <param name="string_builder">The StringBuilder that is to be concatenated to</param>
        /// <param name="uint_val">Value to convert to string and concatenate</param>
        /// <returns>StringBuilder containing resulting string</returns>
        public static StringBuilder Concat(this StringBuilder string_builder, uint uint_val)
        {
            Concat(string_builder, uint_val, 0, ms_default_pad_char, 10);
            return string_builder;
        }

        /// <summary>
        /// Returns a StringBuilder containing a string concatenated with this object. 
        /// Uses default values for any padding arguments not supplied. No default pad amount is set for radix 2.
        /// </summary>
        /// <param name="string_builder">The StringBuilder that is to be concatenated to</param>
        /// <param name="uint_val">Value to convert to string and concatenate</param>
        /// <param name="pad_amount">Minimum desired length of output string. If string is shorter than this it will be filled from the left hand side using the character supplied by the pad char argument, or by default '0'</param>
        /// <returns>StringBuilder containing resulting string</returns>
        public static StringBuilder Concat(this StringBuilder string_builder, uint uint_val, uint pad_amount)
        {
            Concat(string_builder, uint_val, pad_amount, ms_default_pad_char, 10);
            return string_builder;
        }

        /// <summary>
        /// Returns a StringBuilder containing a string concatenated with this object. 
        /// Uses default value for any padding arguments not supplied.
        /// </summary>
        /// <param name="string_builder">The StringBuilder that is to be concatenated to</param>
        /// <param name="uint_val">Value to convert to string and concatenate</param>
        /// <param name="pad_amount">Minimum desired length of output string. If string is shorter than this it will be filled from the left hand side using the character supplied by the pad char argument, or by default '0'</param>
        /// <param name="pad_char">Character to use when filling up string to minimum length</param>
        /// <returns>StringBuilder containing resulting string</returns>
        public static StringBuilder Concat(this StringBuilder string_builder, uint uint_val, uint pad_amount, char pad_char)
        {
            Concat(string_builder, uint_val, pad_amount, pad_char, 10);
            return string_builder;
        }

        /// <summary>
        /// Concatenate a string to the end of a StringBuilder
        /// </summary>    
        /// <param name="int_val">Value to concatenate</param>
        /// <param name="base_val">Base [2-16] used to represent number, e.g. 2 for binary, 10 for decimal</param>
        /// <returns>StringBuilder containing resulting string</returns>    
        public static StringBuilder Concat(
            this StringBuilder string_builder,
            int int_val,
            uint pad_amount,
            char pad_char,
            uint base_val)
        {
            // The sign is appended before padding, so padding falls between the sign and the
            // digits: -42 with pad 5 gives "-00042".
            if (int_val < 0)
            {
                string_builder.Append('-');
                // Negating int.MinValue overflows. In the default unchecked context this
                // expression wraps to int.MinValue, whose uint cast is 2147483648, the correct
                // magnitude. For -5 it gives 5.
                uint uint_val = (uint)(-1 - int_val + 1); // Handle min int
                Concat(string_builder, uint_val, pad_amount, pad_char, base_val);
            }
            else
            {
                Concat(string_builder, (uint)int_val, pad_amount, pad_char, base_val);
            }

            return string_builder;
        }

        /// <summary>
        /// Returns a StringBuilder containing a string concatenated with this object. 
        /// Any padding arguments that are not supplied will not be applied to output.
        /// </summary>
        /// <param name="string_builder">The StringBuilder that is to be concatenated to</param>
        /// <param name="int_val">Value to convert to string and concatenate</param>
        /// <returns>StringBuilder containing resulting string</returns>
        public static StringBuilder Concat(this StringBuilder string_builder, int int_val)
        {
            Concat(string_builder, int_val, 0, ms_default_pad_char, 10);
            return string_builder;
        }

        /// <summary>
        /// Returns a StringBuilder containing a string concatenated with this object. 
        /// Uses default values for any padding arguments not supplied. No default pad amount is set for radix 2.
        /// </summary>
        /// <param name="string_builder">The StringBuilder that is to be concatenated to</param>
        /// <param name="int_val">Value to convert to string and concatenate</param>
        /// <param name="pad_amount">Minimum desired length of output string. If string is shorter than this it will be filled from the left hand side using the character supplied by the pad char argument, or by default '0'</param>
        /// <returns>StringBuilder containing resulting string</returns>
        public static StringBuilder Concat(this StringBuilder string_builder, int int_val, uint pad_amount)
        {
            Concat(string_builder, int_val, pad_amount, ms_default_pad_char, 10);
            return string_builder;

        }

        /// <summary>
        /// Returns a StringBuilder containing a string concatenated with this object. 
        /// Uses default value for any padding arguments not supplied.
        /// </summary>
        /// <param name="string_builder">The StringBuilder that is to be concatenated to</param>
        /// <param name="int_val">Value to convert to string and concatenate</param>
        /// <param name="pad_amount">Minimum desired length of output string. If string is shorter than this it will be filled from the left hand side using the character supplied by the pad char argument, or by default '0'</param>
        /// <param name="pad_char">Character to use when filling up string to minimum length</param>
        /// <returns>StringBuilder containing resulting string</returns>
        public static StringBuilder Concat(this StringBuilder string_builder, int int_val, uint pad_amount, char pad_char)
        {
            Concat(string_builder, int_val, pad_amount, pad_char, 10);
            return string_builder;
        }

        /// <summary>
        /// Concatenate a string to the end of a StringBuilder
        /// </summary>  
        /// <param name="float_val">Value to concatenate</param>
        /// <param name="decimal_places">Number of decimal places to use</param>
        /// <param name="pad_amount">Amount of padding to use on left hand side of the integer part, e.g. statement Concat(4.57, 2, 5, '0') would result in 00004.57</param>
        /// <param name="pad_char">Character to use as padding</param>
        /// <returns>StringBuilder containing resulting string</returns> 
        public static StringBuilder Concat(
            this StringBuilder string_builder,
            float float_val,
            uint decimal_places,
            uint pad_amount,
            char pad_char)
        {
            // With no decimal places, values round half away from zero: 2.5 gives 3 and -2.5 gives
            // -3.
            if (decimal_places == 0)
            {
                int round_value;
                if (float_val >= 0.0f)
                {
                    round_value = (int)(float_val + 0.5f);
                }
                else
                {
                    round_value = (int)(float_val - 0.5f);
                }

                Concat(string_builder, round_value, pad_amount, pad_char, 10);
            }
            else
            {
                uint places = decimal_places;
                // Rounded to the places first, so a fraction that rounds up carries into the
                // integer part: 1.999 with 2 places gives 2.00.
                float_val = (float)Math.Round(float_val, (int)places, MidpointRounding.AwayFromZero);
                // The cast truncates toward zero, so for -0.5 the integer part is 0 and the sign
                // would be lost. The explicit '-' restores it.
                int int_part = (int)float_val;
                if (float_val < 0.0f && int_part == 0)
                {
                    string_builder.Append('-');
                }
                // pad_amount applies only to the integer part. Example: 4.57 with pad 5 gives
                // "00004".
                Concat(string_builder, int_part, pad_amount, pad_char, 10);

                string_builder.Append('.');

                // The fraction is scaled by 10^places and rounded. Example: 4.57 with 2 places
                // gives about 0.57, then 57.0, then 57.5 after adding 0.5, which truncates to 57.
                float value = Math.Abs(float_val - int_part);
                do
                {
                    value *= 10.0f;
                    --decimal_places;
                } while (decimal_places > 0);

                value += 0.5f;

                // Padding to `places` with '0' keeps leading zeros in the fraction, so 4.05 prints
                // ".05" rather than ".5".
                Concat(string_builder, (uint)value, places, '0', 10);
            }

            return string_builder;
        }

        /// <summary>
        /// Returns a StringBuilder containing a string concatenated with this object. 
        /// Uses default values for any padding arguments not supplied.
        /// </summary>
        /// <param name="string_builder">The StringBuilder that is to be concatenated to</param>
        /// <param name="float_val">Value to convert to string</param>   
        /// <returns>StringBuilder containing resulting string</returns>
        public static StringBuilder Concat(
            this StringBuilder string_builder,
            float float_val)
        {
            // Defaults to 5 decimal places with no integer padding.
            Concat(string_builder, float_val, ms_default_decimal_places, 0, ms_default_pad_char);
            return string_builder;
        }

        /// <summary>
        /// Returns a StringBuilder containing a string concatenated with this object. 
        /// Uses default values for any padding arguments not supplied.
        /// </summary>
        /// <param name="float_val">Value to convert to string</param>
        /// <param name="decimal_places">Number of decimal places used when representing floating point number in text</param>
        /// <returns>StringBuilder containing resulting string</returns>
        public static StringBuilder Concat(
            this StringBuilder string_builder,
            float float_val,
            uint decimal_places)
        {
            Concat(string_builder, float_val, decimal_places, 0, ms_default_pad_char);
            return string_builder;

        }

        /// <summary>
        /// Returns a StringBuilder containing a string concatenated with this object. 
        /// Uses default values for any padding arguments not supplied.
        /// </summary>
        /// <param name="float_val">Value to convert to string</param>
        /// <param name="decimal_places">Number of decimal places used when representing floating point number in text</param>
        /// <param name="pad_amount">Amount of padding to put on left hand side of number if it is below a certain length, can be 0</param>
        /// <returns>StringBuilder containing resulting string</returns>
        public static StringBuilder Concat(
            this StringBuilder string_builder,
            float float_val,
            uint decimal_places,
            uint pad_amount)
        {
            Concat(string_builder, float_val, decimal_places, pad_amount, ms_default_pad_char);
            return string_builder;
        }

    }
}
