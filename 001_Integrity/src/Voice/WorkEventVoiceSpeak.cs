/*
 * Work event carrying text to speak and two sound bank names. Its Execute only runs the base
 * WorkEvent behaviour and reads none of these fields.
 */
using Microsoft.Xna.Framework;
using Integrity.Utils;
using Integrity.Work;
using LibNoise.Xna;

namespace Integrity.Voice
{
    public class WorkEventVoiceSpeak : WorkEvent
    {
        public string TextToSpeak;
        public string PhonemesSoundBankName;
        public string DiphonesSoundBankName;

        public override void Execute(Yield yield)
        {
            base.Execute(yield);
        }
    }
}
