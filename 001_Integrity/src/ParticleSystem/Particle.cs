/*
 * A bare particle with a position and a velocity vector. Both fields are public, and the
 * constructor leaves them at Vector3.Zero.
 */
using Microsoft.Xna.Framework;
using Integrity.Player;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;
using Microsoft.Xna.Framework.Content;
using Integrity.Component;
using Integrity.GameMap;
using Integrity.Utils;
using Integrity.Collision;
using Integrity.Cluster;
using Integrity.Work;
using LibNoise.Xna;
using Microsoft.Xna.Framework.Input;
using Integrity.Input;

namespace Integrity.ParticleSystem
{
    public class Particle
    {
        public Vector3 Position;
        public Vector3 Velocity;

        public Particle()
        {            
        }
    }
}
