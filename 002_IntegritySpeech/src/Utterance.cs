using System;
using System.Collections.Generic;

namespace IntegritySpeech
{
    /// <summary>
    /// A text split into words, turned into phonemes and diphones. Diphones are named by the two
    /// phonemes they join, "a-b", with "pau" (silence) before the first and after the last.
    /// </summary>
    public class Utterance
    {
        public const string Silence = "pau";

        List<string> words = new List<string>();

        public Utterance(string text)
        {
            foreach (string w in text.Split(' ', '\t', '\r', '\n'))
            {
                if (w.Length > 0) words.Add(w);
            }
        }

        /// <summary>
        /// Each word's phonemes in order; spelling it out says each letter on its own.
        /// </summary>
        public List<string> GetPhonemes(bool spellItOut)
        {
            List<string> phonemes = new List<string>();
            foreach (string w in words)
            {
                if (spellItOut)
                {
                    foreach (char c in w) phonemes.AddRange(Word.GetPhonemes(c.ToString()));
                }
                else
                {
                    phonemes.AddRange(Word.GetPhonemes(w));
                }
            }
            return phonemes;
        }

        public List<string> GetDiphones(bool spellItOut)
        {
            return GetDiphones(GetPhonemes(spellItOut));
        }

        public static List<string> GetDiphones(List<string> phonemes)
        {
            List<string> diphones = new List<string>();
            string previous = Silence;
            foreach (string p in phonemes)
            {
                diphones.Add(previous + "-" + p);
                previous = p;
            }
            diphones.Add(previous + "-" + Silence);
            return diphones;
        }

        public static string GetAppPath()
        {
            return AppContext.BaseDirectory;
        }
    }
}
