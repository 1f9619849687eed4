/*
 * Work event that fills Noise with a planar map spanning the NoiseId bounds, seamless or not. It
 * passes the yield callback through, then runs the base Execute.
 */
#region Using Statements
using LibNoise.Xna;
#endregion

namespace Integrity.Noise
{
    public class WorkEventCreateNoisePlanar : Work.WorkEvent
    {
        public NoiseId NoiseId;
        public ModuleBase NoiseDefinition;
        public Noise2D Noise;

        public override void Execute(LibNoise.Xna.Yield yield)
        {
            Noise.GeneratePlanar(NoiseId.Left, NoiseId.Right,
                NoiseId.Top, NoiseId.Bottom, NoiseId.Seamless, @yield);
            base.Execute(yield);
        }
    }
}
