namespace Integrity.Work
{
    using LibNoise.Xna;
    using Microsoft.Xna.Framework;
    using System;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Sets a Vector2 by linear interpolation between StartValue and EndValue at GameTime.
    /// </summary>
    public class WorkEventInterpolateV2 : WorkEvent
    {
        public TimeSpan StartTime;
        public TimeSpan GameTime;
        public Vector2 StartValue;
        public Vector2 EndValue;
        public SetV2 SetNewValue;
        public TimeSpan Duration;

        public override void Execute(Yield yield)
        {
            float totalSeconds = (float) this.GameTime.TotalSeconds;
            float num2 = (float) this.StartTime.TotalSeconds;
            float num3 = (float) this.Duration.TotalSeconds;
            float num4 = totalSeconds - num2;
            // The progress works out to (GameTime - StartTime) / Duration; for example 0.5 s into
            // a 2 s duration gives 0.25. It is only clamped at the top, so a GameTime before
            // StartTime gives a negative value, and a zero Duration gives NaN or infinity.
            float num5 = 1f - ((num3 - num4) / num3);
            if (num5 > 1f)
            {
                num5 = 1f;
            }
            Vector2 zero = Vector2.Zero;
            float num6 = this.EndValue.X - this.StartValue.X;
            num6 *= num5;
            zero.X = this.StartValue.X + num6;
            float num7 = this.EndValue.Y - this.StartValue.Y;
            num7 *= num5;
            zero.Y = this.StartValue.Y + num7;
            this.SetNewValue(ref zero);
            base.Execute(yield);
        }
    }
}
