/*
 * Checks the speech library from text to sound. Utterance gives phonemes and diphones, Word's
 * dictionary can be switched on or off, SpeechSynthesizer plays texts as cues, and
 * SpeechTextToContent splits text into word content and bracketed references. Playback is watched
 * by reading each SynthesizedText's private curCue field through reflection while updating frame
 * by frame. Word.LoadDictionary changes shared state, so each test that depends on it first sets
 * the mode it needs.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using IntegritySpeech;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace Integrity.Tests
{
    /// <summary>The speech library: letter-to-sound, dictionary, diphones, playback, content.</summary>
    public class SpeechTests
    {
        /// <summary>
        /// Calling GetValue on a SynthesizedText with this field returns the cue that text is
        /// currently on.
        /// </summary>
        static readonly FieldInfo currentCue = typeof(SpeechSynthesizer.SynthesizedText).GetField("curCue", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Updates the synthesizer until the texts are done, noting each cue they start.</summary>
        static List<string> Play(SpeechSynthesizer synthesizer, params SpeechSynthesizer.SynthesizedText[] texts)
        {
            List<string> played = new List<string>();
            HashSet<Cue> started = new HashSet<Cue>();
            // At most 2000 frames with a 5 ms pause each; the loop stops as soon as every text
            // reports Done.
            for (int frame = 0; frame < 2000 && !System.Array.TrueForAll(texts, t => t.Done); frame++)
            {
                synthesizer.Update();
                for (int i = 0; i < texts.Length; i++)
                {
                    Cue cue = (Cue)currentCue.GetValue(texts[i]);
                    // A cue counts as started once it is no longer prepared. The set keeps a cue
                    // from being recorded twice while it stays current over several frames, so the
                    // list holds names in the order they started.
                    if (!cue.IsPrepared && started.Add(cue)) played.Add(cue.Name);
                }
                Thread.Sleep(5);
            }
            Assert.True(System.Array.TrueForAll(texts, t => t.Done), "the speech did not end");
            return played;
        }

        static string Phonemes(string text, bool spellItOut = false)
        {
            // Phonemes are joined with single spaces, so a text with no phonemes gives "".
            return string.Join(" ", new Utterance(text).GetPhonemes(spellItOut));
        }

        [Fact]
        public void QueuedTextsPlayTheirCuesInOrderWithDiphonesOnlyWhereAllExist()
        {
            SpeechSynthesizer synthesizer = new SpeechSynthesizer();
            SpeechSynthesizer.SynthesizedText hello = synthesizer.SynthesizeText("hello", true, false);
            SpeechSynthesizer.SynthesizedText brave = synthesizer.SynthesizeText("brave", true, false);
            // With the first flag true, brave starts only after hello ends, so the cues come
            // strictly in that order. Hello plays as diphones bounded by "pau", while brave plays
            // as single phones.
            Assert.Equal(new[] { "pau-hh", "hh-ah", "ah-l", "l-ow", "ow-pau", "b", "r", "ae", "v" }, Play(synthesizer, hello, brave));
        }

        [Fact]
        public void TextsNotQueuedPlayAtOnce()
        {
            SpeechSynthesizer synthesizer = new SpeechSynthesizer();
            SpeechSynthesizer.SynthesizedText first = synthesizer.SynthesizeText("cat", false, false);
            SpeechSynthesizer.SynthesizedText second = synthesizer.SynthesizeText("dog", false, false);
            synthesizer.Update();
            Assert.True(((Cue)currentCue.GetValue(first)).IsPlaying);
            // With the first flag false, both texts are playing after a single Update. Their cues
            // may interleave in any order, so the played names are sorted before the comparison.
            Assert.True(((Cue)currentCue.GetValue(second)).IsPlaying);
            List<string> played = Play(synthesizer, first, second);
            played.Sort();
            Assert.Equal(new[] { "ae", "d", "g", "k", "ow", "t" }, played);
        }

        [Fact]
        public void LetterToSoundFollowsItsRules()
        {
            Word.LoadDictionary(false);
            Assert.Equal("k ae t", Phonemes("cat"));
            Assert.Equal("ch ae t", Phonemes("chat"));          // h after c: silent ("epsilon")
            Assert.Equal("b ow k s", Phonemes("box"));          // x: "k-s" gives two phones
            Assert.Equal("b r ae v", Phonemes("brave"));        // a final e is silent
            // Digits produce no phonemes at all.
            Assert.Equal("", Phonemes("42"));
        }

        [Fact]
        public void TheDictionaryComesBeforeTheRulesAndSpellingOutSaysEachLetter()
        {
            Word.LoadDictionary(true);
            Assert.Equal("hh ah l ow", Phonemes("hello"));
            // Spelled out, "ch" reads letter by letter. Read as a word it gives one phone.
            Assert.Equal("k hh", Phonemes("ch", true));
            Assert.Equal("ch", Phonemes("ch"));
            Word.LoadDictionary(false);
            Assert.Equal("hh eh l l ow", Phonemes("hello"));
            // Without the dictionary, the rules keep both l's as separate phones. The diphones add
            // "pau" at each end, so 5 phones give 6 diphones, each joining two neighbours.
            Assert.Equal(new[] { "pau-hh", "hh-eh", "eh-l", "l-l", "l-ow", "ow-pau" }, new Utterance("hello").GetDiphones(false));
        }

        [Fact]
        public void TextBecomesContentAndReferences()
        {
            Word.LoadDictionary(true);
            SpeechContent content = SpeechTextToContent.Convert(new SpeechText { Text = "hello brave" });
            Assert.Equal(new[] { "hello", "brave" }, content.Words);
            // WordSounds lines up with Words by index, one phone list per word.
            Assert.Equal(new[] { "hh", "ah", "l", "ow" }, content.WordSounds[0]);
            Assert.Equal(new[] { "b", "r", "ae", "v" }, content.WordSounds[1]);

            List<ISpeechContent> parts = new List<ISpeechContent>();
            SpeechTextToContent.Convert("go a[home]b now", parts);
            Assert.Equal(5, parts.Count);
            Assert.False(parts[0].Reference);
            Assert.Equal("home", ((SpeechContentReference)parts[2]).ReferencePointer);
            // The bracketed name becomes the third part, a SpeechContentReference. The text right
            // after the closing bracket starts the fourth part.
            Assert.Equal("b", ((SpeechContent)parts[3]).Words[0]);
            // A bracket with no partner is plain text.
            parts.Clear();
            SpeechTextToContent.Convert("go a[home b]c[d", parts);
            // An unmatched bracket splits nothing into a reference, leaving three plain parts.
            Assert.Equal(3, parts.Count);
            Assert.DoesNotContain(parts, p => p.Reference);

            StringBuilder text = new StringBuilder();
            // Converting the content back writes its words separated by single spaces.
            SpeechContent.Convert(content, text);
            Assert.Equal("hello brave", text.ToString());
        }

        [Fact]
        public void ContentsAreEqualWhenTheirWordsAre()
        {
            SpeechContent a = new SpeechContent { Words = new List<string> { "go", "home" } };
            SpeechContent b = new SpeechContent { Words = new List<string> { "go", "home" } };
            SpeechContent c = new SpeechContent { Words = new List<string> { "go", "away" } };
            SpeechContent empty = new SpeechContent { Words = new List<string>() };
            Assert.Equal(a, b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.NotEqual(a, c);
            // Equality compares the word lists. By these assertions, content with no words equals
            // nothing, not even itself, and neither a reference nor null equals a content.
            Assert.False(empty.Equals(empty));
            Assert.False(a.Equals(new SpeechContentReference { ReferencePointer = "go" }));
            Assert.False(a.Equals(null));
        }
    }
}
