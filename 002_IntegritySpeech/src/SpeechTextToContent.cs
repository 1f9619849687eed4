/*
 * Splits text on spaces into words, either as one SpeechContent or, for the list-output form, as a
 * sequence of ISpeechContent items. In that sequence, text inside brackets becomes a
 * SpeechContentReference and other text becomes a SpeechContent. SpeechContent pairs each word
 * with its sound list from SynthesizeText. Reference lets callers tell the two kinds apart without
 * casting.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace IntegritySpeech
{
    public class SpeechTextToContent
    {
        public static SpeechContent Convert(SpeechText st)
        {
            return Convert(st.Text);
        }

        public static SpeechContent Convert(string s)
        {
            // Repeated spaces give empty words, and each one is still added with its own sound
            // list.
            SpeechContent speechContent = new SpeechContent();
            speechContent.Words = new List<string>();
            speechContent.WordSounds = new List<List<string>>();

            char[] delimiters = {' '};
            foreach (string iss in s.Split(delimiters))
            {
                string ss = iss.Trim();
                speechContent.Words.Add(ss);

                SynthesizeText st = new SynthesizeText(ss);
                speechContent.WordSounds.Add(st.SoundList);
            }

            return speechContent;
        }

        public static void Convert(string input, List<ISpeechContent> output)
        {
            char[] delimiters = { ' ' };
            // Each space-separated piece is handled alone, so "[a b]" becomes the two plain pieces
            // "[a" and "b]", with no reference.
            foreach (string iss in input.Split(delimiters))
            {
                ConvertWord(iss, output);
            }
        }

        public static void ConvertWord(string input, List<ISpeechContent> output)
        {
            // Text before the first '[' is handled first, then the reference, then the rest
            // recursively. For "a[x]b" this gives a, ref "x", b. A '[' with no ']' after it
            // is plain text.
            if (input.Contains("[") && input.IndexOf(']', input.IndexOf('[')) > 0)
            {
                int startTag = input.IndexOf('[');
                string before = input.Substring(0, startTag);
                if (before.Length > 0)
                {
                    ConvertWord(before, output);
                }

                int endTag = input.IndexOf(']', startTag);

                SpeechContentReference scr = new SpeechContentReference();
                // "[]" gives an empty ReferencePointer.
                scr.ReferencePointer = input.Substring(startTag+1, endTag-startTag-1);
                output.Add(scr);

                if (endTag + 1 < input.Length)
                {
                    string after = input.Substring(endTag+1);
                    ConvertWord(after, output);
                }
            }
            else
            {
                // The piece has no space left, so this yields a SpeechContent with one word.
                output.Add(Convert(input));
            }

        }
    }

    public class SpeechContentReference : ISpeechContent
    {
        public string ReferencePointer;

        public bool Reference { get { return true; } }
    }

    public class SpeechContent : ISpeechContent
    {
        public List<string> Words;
        public List<List<string>> WordSounds;

        /// <summary>
        /// Explicit implementation, so Reference is reachable on a SpeechContent only through
        /// ISpeechContent.
        /// </summary>
        bool ISpeechContent.Reference { get { return false; } }

        public override bool Equals(object obj)
        {
	        bool r = false;

            // Anything that is not a SpeechContent, a reference or null included, is not equal.
            SpeechContent sc = obj as SpeechContent;
	        // A SpeechContent with no words is never equal to anything, itself included.
	        if (sc != null && sc.Words.Count > 0 && sc.Words.Count == Words.Count)
	        {
		        r = true;
		        for (int i=0; i<Words.Count;i++)
		        {
			        if (!( sc.Words[i].Equals(Words[i])))
			        {
				        r = false;
				        break;
			        }
		        }
	        }

	        return r;
        }

        public override int GetHashCode()
        {
	        // Uses only the first word; objects that are equal share every word, so their hashes
	        // match.
	        if (Words.Count > 0)
	        {
		        return Words[0].GetHashCode();
	        }
	        else return 0;
        }

        public static void Convert(SpeechContent input, StringBuilder output)
        {
	        foreach(string s in input.Words)
	        {
		        output.Append(s);
		        output.Append(" ");
	        }

	        // Removes the space appended after the last word.
	        output.Length -= 1;
        }
    }

    public interface ISpeechContent
    {
        bool Reference { get; }
    }
}
