/*
 * Lets the base Factory build a new NoisePlanarBehavior each time Create is called.
 */
using LibNoise.Xna;
using Integrity.Utils;

namespace Integrity.Noise
{
	public class NoisePlanarBehaviorFactory : Factory<NoisePlanarBehavior>
	{
		protected override NoisePlanarBehavior Create ()
		{
			return new NoisePlanarBehavior();
		}
	}
}
