using LibNoise.Xna;
using Integrity.Utils;
using Integrity.Utils.Xml;
using Integrity.Work.Pool;
using Integrity.Utils.Noise;

namespace Integrity.Noise
{
	public class NoisePlanarBehaviorFactory : Factory<NoisePlanarBehavior>
	{
		/// <summary>
		/// Called by the base Factory whenever it needs a new instance.
		/// </summary>
		protected override NoisePlanarBehavior Create ()
		{
			return new NoisePlanarBehavior();
		}
	}
}
