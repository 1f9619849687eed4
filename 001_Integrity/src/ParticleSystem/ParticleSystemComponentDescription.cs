using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Integrity.AI;
using Integrity.Component;
using Integrity.GameMap;
using Integrity.Work;
using Integrity.Utils;
using Integrity.Screen;
using Integrity.Screen.Play;

namespace Integrity.ParticleSystem
{
    /// <summary>
    /// A description of the particle system
    /// </summary>
    public class ParticleSystemComponentDescription : DrawComponent3DDescription
    {
        /// <summary>
        /// Name of the texture to use
        /// </summary>
        public string TextureName;

        /// <summary>
        /// Maximum number of particles
        /// </summary>
        public int MaxParticles = 100;
        /// <summary>
        /// Time until particles are disposed
        /// </summary>
        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Random randomness
        /// </summary>
        public float DurationRandomness = 0;
        /// <summary>
        /// Scale factor for emitter velocity
        /// </summary>
        public float EmitterVelocitySensitivity = 1;
        /// <summary>
        /// Minimum horizontal velocity
        /// </summary>
        public float MinHorizontalVelocity = 5;
        /// <summary>
        /// Maximum horizontal velocity
        /// </summary>
        public float MaxHorizontalVelocity = 5;
        /// <summary>
        /// Minimum vertical velocity
        /// </summary>
        public float MinVerticalVelocity = 5;
        /// <summary>
        /// Maximum vertical velocity
        /// </summary>
        public float MaxVerticalVelocity = 5;
        /// <summary>
        /// Downward gravity
        /// </summary>
        public Vector3 Gravity = Vector3.Zero;
        /// <summary>
        /// Velocity at the end of the particle's life
        /// </summary>
        public float EndVelocity = 1f;
        /// <summary>
        /// Minimal color for the particle, not including alpha
        /// </summary>
        public Color MinColor = Color.White;
        /// <summary>
        /// Maximal color for the particle, not including alpha
        /// </summary>
        public Color MaxColor = Color.White;
        /// <summary>
        /// Minimal rotation speed
        /// </summary>
        public float MinRotateSpeed = 0f;
        /// <summary>
        /// Maximum rotation speed
        /// </summary>
        public float MaxRotateSpeed = 0f;
        /// <summary>
        /// Minimum start size of the particle
        /// </summary>
        public float MinStartSize = 100f;
        /// <summary>
        /// Maximum start size of the particle
        /// </summary>
        public float MaxStartSize = 100f;
        /// <summary>
        /// Minimum end size of the particle
        /// </summary>
        public float MinEndSize = 100f;
        /// <summary>
        /// Maximum end size of the particle
        /// </summary>
        public float MaxEndSize = 100f;
        /// <summary>
        /// Blending State
        /// </summary>
        public BlendState BlendState = BlendState.NonPremultiplied;

        // These are only here to serialize the contents of the
        // ParticleMaster.
        public int FirstFreeParticle;
        /// <summary>
        /// Like the other fields, these four particle indices and the current time are copied
        /// straight across in Copy, so a copy resumes the same ring-buffer state as its source.
        /// </summary>
        public int FirstActiveParticle;
        public int FirstRetiredParticle;
        public int FirstNewParticle;
        public float CurrentTime;
        /// <summary>
        /// The array reference is shared, not cloned, so the copy and its source read and write the
        /// same particle vertices.
        /// </summary>
        public ParticleVertex[] Particles;

        /// <summary>
        /// Perform a copy on the description
        /// </summary>
        /// <param name="id">Description to copy data from</param>
        public override void Copy(IntegrityDescription id)
        {
            base.Copy(id);
            // The cast throws if id is not a ParticleSystemComponentDescription, so both sides of
            // a copy must be this type.
            ParticleSystemComponentDescription desc = (ParticleSystemComponentDescription)id;
            this.TextureName = desc.TextureName;
            this.MaxParticles = desc.MaxParticles;
            this.Duration = desc.Duration;
            this.DurationRandomness = desc.DurationRandomness;
            this.EmitterVelocitySensitivity = desc.EmitterVelocitySensitivity;
            this.MinHorizontalVelocity = desc.MinHorizontalVelocity;
            this.MaxHorizontalVelocity = desc.MaxHorizontalVelocity;
            this.MinVerticalVelocity = desc.MinVerticalVelocity;
            this.MaxVerticalVelocity = desc.MaxVerticalVelocity;
            this.Gravity = desc.Gravity;
            this.EndVelocity = desc.EndVelocity;
            this.MinColor = desc.MinColor;
            this.MaxColor = desc.MaxColor;
            this.MinRotateSpeed = desc.MinRotateSpeed;
            this.MaxRotateSpeed = desc.MaxRotateSpeed;
            this.MinStartSize = desc.MinStartSize;
            this.MaxStartSize = desc.MaxStartSize;
            this.MinEndSize = desc.MinEndSize;
            this.MaxEndSize = desc.MaxEndSize;
            // The BlendState reference is shared between the copy and its source.
            this.BlendState = desc.BlendState;
            
            this.FirstFreeParticle = desc.FirstFreeParticle;
            this.FirstActiveParticle = desc.FirstActiveParticle;
            this.FirstRetiredParticle = desc.FirstRetiredParticle;
            this.FirstNewParticle = desc.FirstNewParticle;
            this.CurrentTime = desc.CurrentTime;
            // Only the reference is copied, so both descriptions point at one array.
            this.Particles = desc.Particles;
        }
    }
}
