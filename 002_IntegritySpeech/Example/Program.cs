using System;
using System.Collections.Generic;
using System.Threading;
using IntegritySpeech;

namespace SpeechExample
{
    /// <summary>
    /// Speaks a sentence word by word, one after another, and prints each word's phonemes and the
    /// cues played for it: its diphones where the bank has them all, else its phonemes.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string sentence = args.Length > 0 ? string.Join(" ", args) : "hello brave new world";
            SpeechSynthesizer synthesizer = new SpeechSynthesizer();
            List<SpeechSynthesizer.SynthesizedText> spoken = new List<SpeechSynthesizer.SynthesizedText>();
            foreach (string word in sentence.Split(' '))
            {
                Utterance utterance = new Utterance(word);
                List<string> diphones = utterance.GetDiphones(false);
                List<string> cues = synthesizer.AreDiphonesAvailable(diphones) ? diphones : utterance.GetPhonemes(false);
                Console.WriteLine(word + ": " + string.Join(" ", utterance.GetPhonemes(false)) + " -> " + string.Join(" ", cues));
                spoken.Add(synthesizer.SynthesizeText(word, true, false));
            }
            while (!spoken.TrueForAll(s => s.Done))
            {
                synthesizer.Update();
                Thread.Sleep(10);
            }
            Console.WriteLine("done");
        }
    }
}
