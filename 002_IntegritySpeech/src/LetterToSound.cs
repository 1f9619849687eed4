/*
 * Builds a letter-to-phone decision tree once, in the static constructor, from a text table, then
 * walks that tree for each letter of a word to produce a space-separated phone string. Each letter
 * is looked up in dicIndex to find its root state. Each decision state compares one character of
 * an eight-character window around the letter and branches by index into lstState until a phone
 * leaf is reached. Decision and leaf nodes share one list, so every branch index in the table is a
 * position in lstState in file order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace IntegritySpeech
{
    public class LetterToSound
    {
        /// <summary>
        /// The window holds this many characters before and this many after the current letter; the
        /// "000#" and "#000" padding is the same length, so the window never runs off the word.
        /// </summary>
        const int windowSize = 4;
        static Dictionary<char, int> dicIndex;
        static List<State> lstState;

        static LetterToSound()
        {
            string path = Path.Combine(Utterance.GetAppPath(), "IntegritySpeechContent", "cmulex_lts.txt");
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            StreamReader sr = new StreamReader(fs);
            string fileData = sr.ReadToEnd();
            sr.Close();
            fs.Close();

            char[] delimeters = { '\n' };
            // One entry per line; each line is then split on single spaces into a keyword and its
            // fields.
            string[] array = fileData.Split(delimeters);

            delimeters = new char[] { ' ' };

            int totalStates = -1;
            dicIndex = new Dictionary<char, int>();
            lstState = new List<State>();
            List<string> lstPhones = new List<string>();

            foreach (string s in array)
            {
                string[] dataArray = s.Split(delimeters);

                if (dataArray.Length == 0) continue;

                string stateData = dataArray[0];
                switch (stateData)
                {
                    case "TOTAL":
                        // TOTAL is not used while loading; it is checked at the end against the
                        // number of STATE and PHONE entries.
                        totalStates = int.Parse(dataArray[1]);
                        break;
                    case "INDEX":
                        int charCode = int.Parse(dataArray[1]);
                        char c = dataArray[2][0];
                        // Maps a letter to the index of its root state in lstState. A repeated
                        // letter makes Add throw.
                        dicIndex.Add(c, charCode);
                        break;
                    case "STATE":
                        // Fields are the window position to test, the character to compare, the
                        // next state if it matches and the next state if not.
                        int decisionIndex = int.Parse(dataArray[1]);
                        char matchChar = dataArray[2][0];
                        int trueIndex = int.Parse(dataArray[3]);
                        int falseIndex = int.Parse(dataArray[4]);
                        State nstate = new State(decisionIndex, matchChar, trueIndex, falseIndex);
                        lstState.Add(nstate);
                        break;
                    case "PHONE":
                        // A leaf; its position in lstState is what STATE branch indices refer to.
                        State pstate = new State(dataArray[1]);
                        lstState.Add(pstate);
                        lstPhones.Add(dataArray[1]);
                        break;
                    default:
                        // Lines with any other keyword are printed and otherwise ignored.
                        Console.WriteLine(s);
                        break;
                }
            }

            if (totalStates != lstState.Count)
            {
                // Thrown from a static constructor, so the first use of the class fails with
                // TypeInitializationException.
                throw new Exception("invalid letter-to-sound state count");
            }
        }

        public static string GetPhonemes(string word)
        {
            // For "at" this gives "000#at#000", length 10; the loop covers i = 4 and 5, the two
            // letters, and never the '#' borders.
            string paddedWord = "000#" + word.ToLower().Trim() + "#000";

            string p = string.Empty;

            for (int i = windowSize; i < paddedWord.Length - windowSize; i++)
            {
                char c = paddedWord[i];
                // For 'a' in "000#at#000" the window is "000#" + "t#00"; positions 0-3 precede the
                // letter and 4-7 follow it, and the letter itself is left out.
                string before = paddedWord.Substring(i - windowSize, windowSize);
                string after = paddedWord.Substring(i + 1, windowSize);
                string window = before + after;

                int charIndex = 0;
                try
                {
                    charIndex = dicIndex[c];
                }
                catch (Exception )
                {
                    // A character with no INDEX entry throws KeyNotFoundException here and is
                    // skipped, so it adds no phone.
                    continue;
                }

                State state = lstState[charIndex];
                // Ends only when the table's branches reach a PHONE leaf, and each DecisionIndex
                // must lie in 0-7 to index the window.
                while (state.StateType != StateTypeEnum.Phone)
                {
                    char matchChar = window[state.DecisionIndex];
                    if (state.MatchChar == matchChar)
                    {
                        state = lstState[state.TrueIndex];
                    }
                    else
                    {
                        state = lstState[state.FalseIndex];
                    }
                }

                // An "epsilon" leaf means the letter adds no phone.
                if (state.Phone != "epsilon")
                {
                    string split = "-";
                    // A leaf such as "a-b" holds several phones joined by '-'; each is appended as
                    // a separate phone.
                    if (state.Phone.IndexOf(split) != -1)
                    {
                        string[] splitPhoneArray =
                                        state.Phone.Split(split.ToCharArray());
                        foreach (string spp in splitPhoneArray)
                        {
                            p = p + spp + " ";
                        }
                    }
                    else
                    {
                        p = p + state.Phone + " ";
                    }
                }
            }

            // Removes the trailing space; a word with no known letters gives an empty string.
            return p.Trim();
        }

        public enum StateTypeEnum { State, Phone }
        /// <summary>
        /// One class for both node kinds; the fields the other kind uses keep their default values.
        /// </summary>
        public class State
        {
            public StateTypeEnum  StateType;
            public int DecisionIndex;
            public char MatchChar;
            public int TrueIndex;
            public int FalseIndex;
            public string Phone;

            public State(int decisionIndex, char matchChar, int trueIndex, int falseIndex)
            {
                StateType = StateTypeEnum.State;
                DecisionIndex = decisionIndex;
                MatchChar = matchChar;
                TrueIndex = trueIndex;
                FalseIndex = falseIndex;
            }

            public State(string phone)
            {
                StateType = StateTypeEnum.Phone;
                Phone = phone;
            }
        }
    }
}
