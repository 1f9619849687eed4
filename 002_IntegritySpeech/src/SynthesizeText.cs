using System;
using System.Collections.Generic;

namespace IntegritySpeech
{
    /// <summary>
    /// The sounds (phonemes) of one word.
    /// </summary>
    public class SynthesizeText
    {
        public List<string> SoundList;

        public SynthesizeText(string word)
        {
            SoundList = new Utterance(word).GetPhonemes(false);
        }
    }
}
