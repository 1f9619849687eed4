/*
 * Converts between a space-separated string and a list of words, in both directions. Splitting
 * keeps the empty entries that repeated spaces produce, and joining puts one space between
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Serialization;

namespace IntegritySpeech
{
    public class StringToStringList
    {
        public static List<string> Convert(string s)
        {
            List<string> l = new List<string>();

            char[] delimiters = {' '};
            // "a  b" gives "a", "" and "b"; the empty entry is kept.
            foreach (string iss in s.Split(delimiters))
            {
                string ss = iss.Trim();
                l.Add(ss);
            }


            return l;
        }

        public static void Convert(List<string> input, StringBuilder output)
        {
            foreach (string s in input)
            {
                output.Append(s);
                output.Append(" ");
            }

            // Drops the trailing space, which an empty input did not add.
            if (input.Count > 0)
            {
                output.Length -= 1;
            }
        }
    }
}
