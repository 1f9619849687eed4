using System;

namespace IntegritySpeech
{
    /// <summary>
    /// A piece of text to be spoken.
    /// </summary>
    public class SpeechText
    {
        public string Text;
    }
}
