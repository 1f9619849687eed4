using System;
using System.Collections.Generic;
using System.IO;

namespace IntegritySpeech
{
    /// <summary>
    /// The pronouncing dictionary: words whose phonemes are known, looked up before the
    /// letter-to-sound rules. Each line of the file is a word followed by its phonemes.
    /// </summary>
    public class Word
    {
        static Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();

        /// <summary>
        /// Loads the dictionary file; with useDictionary false it is left empty, so only the
        /// letter-to-sound rules are used.
        /// </summary>
        public static void LoadDictionary(bool useDictionary)
        {
            Dictionary<string, List<string>> d = new Dictionary<string, List<string>>();
            if (useDictionary)
            {
                string path = Path.Combine(Utterance.GetAppPath(), "IntegritySpeechContent", "cmudict.txt");
                foreach (string line in File.ReadAllLines(path))
                {
                    List<string> parts = StringToStringList.Convert(line.Trim().ToLower());
                    if (parts.Count < 2 || parts[0].Length == 0) continue;
                    d[parts[0]] = parts.GetRange(1, parts.Count - 1);
                }
            }
            dictionary = d;
        }

        /// <summary>
        /// The phonemes of a word: from the dictionary when it holds the word, else from the
        /// letter-to-sound rules.
        /// </summary>
        public static List<string> GetPhonemes(string word)
        {
            List<string> phonemes;
            if (dictionary.TryGetValue(word.ToLower(), out phonemes)) return new List<string>(phonemes);

            phonemes = new List<string>();
            foreach (string p in LetterToSound.GetPhonemes(word).Split(' '))
            {
                if (p.Length > 0) phonemes.Add(p);
            }
            return phonemes;
        }
    }
}
