/*
 * Linearly interpolates a Vector2 from StartValue to EndValue by the share of Duration that has
 * passed between StartTime and GameTime. It passes the result to SetNewValue and then runs the
 * base execution.
 */
namespace Integrity.Work
{
    using LibNoise.Xna;
    using Microsoft.Xna.Framework;
    using System;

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
            float gameTime = (float) this.GameTime.TotalSeconds;
            float startTime = (float) this.StartTime.TotalSeconds;
            float duration = (float) this.Duration.TotalSeconds;
            float elapsedTime = gameTime - startTime;
            // This equals elapsed / duration. With a start of 2 s, a game time of 3 s and a
            // duration of 4 s it is 0.25, so (0, 10) to (8, 20) gives (2, 12.5). Past the end it
            // is clamped to 1.
            float percentComplete = 1f - ((duration - elapsedTime) / duration);
            if (percentComplete > 1f)
            {
                percentComplete = 1f;
            }
            Vector2 newValue = Vector2.Zero;
            float x = this.EndValue.X - this.StartValue.X;
            x *= percentComplete;
            newValue.X = this.StartValue.X + x;
            float y = this.EndValue.Y - this.StartValue.Y;
            y *= percentComplete;
            newValue.Y = this.StartValue.Y + y;
            this.SetNewValue(ref newValue);
            base.Execute(yield);
        }
    }
}
