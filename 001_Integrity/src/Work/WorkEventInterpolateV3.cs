/*
 * Moves a Vector3 linearly from StartValue toward EndValue by the fraction of Duration elapsed
 * since StartTime at GameTime, leaving the result in NewValue.
 */
using System;
using Microsoft.Xna.Framework;
using LibNoise.Xna;

namespace Integrity.Work
{
    public class WorkEventInterpolateV3 : WorkEvent
    {
        public TimeSpan StartTime;
        public TimeSpan GameTime;
        public Vector3 StartValue;
        public Vector3 EndValue;
        public Vector3 NewValue;
        public TimeSpan Duration;
        public override void Execute(LibNoise.Xna.Yield y)
        {
            float t = (float)GameTime.TotalSeconds;
            float s = (float)StartTime.TotalSeconds;
            float d = (float)Duration.TotalSeconds;
            float a = t - s;
            // 1 - (d - a) / d equals a / d. Starting at 2 s with a 4 s duration, a GameTime of 3 s
            // gives 0.25, so (0, 0, 0) to (8, 4, 0) yields (2, 1, 0). The cap holds NewValue at
            // EndValue once Duration has passed.
            float i = 1 - (d - a) / d;
            if (i > 1) i = 1;
            float temp = EndValue.X - StartValue.X;
            temp *= i;
            NewValue.X = StartValue.X + temp;

            temp = EndValue.Y - StartValue.Y;
            temp *= i;
            NewValue.Y = StartValue.Y + temp;

            temp = EndValue.Z - StartValue.Z;
            temp *= i;
            NewValue.Z = StartValue.Z + temp;

            base.Execute(y);
        }
    }
    
}
