/*
 * Particle factory; Create supplies a new Particle whenever the base Factory needs one.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Integrity.Utils;
#endregion

namespace Integrity.ParticleSystem
{
    public class ParticleFactory : Factory<Particle>
    {
        protected override Particle Create()
        { return new Particle(); }
    }
}
