/*
 * Turns text, or a ready phone string, into a list of XACT cue names and plays those cues one
 * after another as Update is called. Text passes through Utterance to get phones and diphones. If
 * every diphone has a cue in the diphone sound bank, the diphones are played; otherwise the phones
 * are played from the phoneme bank. Each result is a SynthesizedText that tracks its own position.
 * Entries in the queued list play one at a time in order, while entries in the other list all
 * advance together. The owner must call Update repeatedly for playback to progress and for
 * finished entries to be removed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;

namespace IntegritySpeech
{
    public class SpeechSynthesizer
    {
        /// <summary>
        /// Drives both wave and sound bank pairs; its Update is called from Update on this class.
        /// </summary>
        AudioEngine audioEngine;

        WaveBank waveBankPhonemes;
        SoundBank soundBankPhonemes;

        WaveBank waveBankDiphones;
        SoundBank soundBankDiphones;

        /// <summary>
        /// Only the first entry of this list plays; the rest wait their turn.
        /// </summary>
        List<SynthesizedText> lstSynthesizedTextSync;
        List<SynthesizedText> lstSynthesizedTextAsync;

        public SpeechSynthesizer()
        {
            lstSynthesizedTextSync = new List<SynthesizedText>();
            lstSynthesizedTextAsync = new List<SynthesizedText>();

            // Relative paths, so they resolve against the process's current directory.
            audioEngine = new AudioEngine("Content/Win/voicetest.xgs");
            waveBankPhonemes = new WaveBank(audioEngine, "Content/Win/MV1 Phonemes Wave Bank.xwb");
            soundBankPhonemes = new SoundBank(audioEngine, "Content/Win/MV1 Phonemes Sound Bank.xsb");

            waveBankDiphones = new WaveBank(audioEngine, "Content/Win/MV1 Diphones Wave Bank.xwb");
            soundBankDiphones = new SoundBank(audioEngine, "Content/Win/MV1 Diphones Sound Bank.xsb");

            Word.LoadDictionary(true);
        }

        public void SynthesizeText(string text)
        {
            // Defaults: queued behind earlier text and not spelled out.
            bool addToQueue = true;
            bool spellItOut = false;

            SynthesizeText(text, addToQueue, spellItOut);
        }

        public SynthesizedText SynthesizeText(string text, bool addToQueue, bool spellItOut)
        {
            Utterance u = new Utterance(text);
            // The same spellItOut value reaches GetDiphones through u, so phones and diphones come
            // from the same reading of the text.
            List<string> lstPhonemes = u.GetPhonemes(spellItOut);
            return SynthesizePhonemes(text, lstPhonemes, addToQueue, u, spellItOut);
        }

        public bool AreDiphonesAvailable(List<string> lstDiphones)
        {
            // An empty list leaves the loop unrun and counts as available.
            bool ret = false;
            string diph = string.Empty;

            try
            {
                for (int i = 0; i < lstDiphones.Count; i++)
                {
                    diph = lstDiphones[i];
                    // GetCue throws for an unknown cue name, and that throw is the only test used
                    // here; the cue itself is not kept.
                    soundBankDiphones.GetCue(diph).Dispose();
                }

                ret = true;
            }
            catch (Exception )
            {
                ret = false;
                // diph is set before each GetCue, so it names the first diphone that failed.
                Console.WriteLine("missing diphone : " + diph);
            }

            return ret;
        }

        /// <summary>
        /// Phones are separated by spaces. Repeated spaces give empty pieces, which are dropped,
        /// and each phone is lowercased, so "HH AH  L OW" becomes hh, ah, l, ow.
        /// </summary>
        public void SynthesizePhonemes(string text, string phonemes, bool addToQueue)
        {
            List<string> lstPhonemes = new List<string>();

            phonemes = phonemes.Trim();
            string delimSpace = " ";
            string[] splitArray = phonemes.Split(delimSpace.ToCharArray());
            foreach (string s in splitArray)
            {
                if (!string.IsNullOrEmpty(s)) lstPhonemes.Add(s.ToLower());
            }

            bool spellItOut = false;
            // With no Utterance, SynthesizePhonemes derives the diphones from the phone list
            // instead.
            SynthesizePhonemes(text, lstPhonemes, addToQueue, null, spellItOut);
        }

        SynthesizedText SynthesizePhonemes(string text, List<string> lstPhonemes, bool addToQueue, Utterance u, bool spellItOut)
        {
            List<string> lstDiphones = null;

            if (u != null)
            {
                lstDiphones = u.GetDiphones(spellItOut);
            }
            else
            {
                lstDiphones = Utterance.GetDiphones(lstPhonemes);
            }

            // All or nothing: one missing diphone makes the whole text fall back to single phones.
            bool diphonesAvailable = AreDiphonesAvailable(lstDiphones);

            SynthesizedText st = null;
            if (diphonesAvailable)
            {
                st = new SynthesizedText(text, lstDiphones, soundBankDiphones);
            }
            else
            {
                st = new SynthesizedText(text, lstPhonemes, soundBankPhonemes);
            }

            // Queued text waits for earlier queued text; the other list starts playing on the next
            // Update, alongside everything else.
            if (addToQueue)
            {
                lstSynthesizedTextSync.Add(st);
            }
            else
            {
                lstSynthesizedTextAsync.Add(st);
            }

            return st;
        }

        public void Update()
        {
            if (lstSynthesizedTextSync.Count > 0)
            {
                // Only the head advances; once it is Done, ClearDone removes it and the next entry
                // starts on the following Update.
                SynthesizedText s = lstSynthesizedTextSync[0];
                s.Update();
            }

            foreach (SynthesizedText s in lstSynthesizedTextAsync)
            {
                s.Update();
            }

            // Called after the cues have been started or checked, so the engine processes this
            // frame's changes.
            audioEngine.Update();

            ClearDone(lstSynthesizedTextSync);
            ClearDone(lstSynthesizedTextAsync);
        }

        void ClearDone(List<SynthesizedText> lstSt)
        {
            // Walks backwards so that removing an entry does not skip the one after it.
            for (int i = lstSt.Count-1; i >= 0; i--)
            {
                SynthesizedText st = lstSt[i];
                if (st.Done)
                {
                    lstSt.Remove(st);
                }
            }
        }

        public void Clear()
        {
            // Only empties the lists; a cue already playing is not stopped here.
            lstSynthesizedTextSync.Clear();
            lstSynthesizedTextAsync.Clear();
        }

        public class SynthesizedText
        {
            /// <summary>
            /// Index of the next entry to play; 0 means nothing has played yet.
            /// </summary>
            int curPhonemeIndex;
            List<string> curPhonemes;
            Cue curCue;
            SoundBank soundBank;

            string text;
            bool done;

            public SynthesizedText(string text, List<string> phonemes, SoundBank soundBank)
            {
                this.text = text;
                this.soundBank = soundBank;
                curPhonemes = phonemes;
                curPhonemeIndex = 0;
                // The first cue is fetched now, so the list must be non-empty or the indexing
                // throws.
                string phoneme = curPhonemes[curPhonemeIndex];
                curCue = soundBank.GetCue(phoneme);
            }


            public bool Done
            {
                get { return done; }
                set { done = value; }
            }

            public void Update()
            {
                // The first Update plays entry 0 and moves the index to 1.
                if (curPhonemeIndex == 0)
                {
                    curCue.Play();
                    curPhonemeIndex++;
                }
                else
                {
                    if (curCue != null)
                    {
                        // The next entry starts as soon as the current cue is stopping, not only
                        // once it has fully stopped.
                        if (curCue.IsStopped || curCue.IsStopping)
                        {
                            // With 3 entries, the index reaches 3 after the last cue starts, and
                            // Done is set on the first Update after that cue stops.
                            if (curPhonemeIndex >= curPhonemes.Count)
                            {
                                curPhonemes = null;
                                done = true;
                            }
                            else
                            {
                                string ph = curPhonemes[curPhonemeIndex];
                                curCue = soundBank.GetCue(ph);
                                curCue.Play();
                                curPhonemeIndex++;
                            }
                        }
                    }
                }
            }
        }
    }
}
