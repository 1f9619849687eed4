using System;
using System.Collections.Generic;
using System.Linq;
using LibNoise.Xna;
using Integrity.Work;
using Integrity.Screen;
using Microsoft.Xna.Framework;

namespace Integrity.ParticleSystem
{
    /// <summary>
    /// Upkeep of a circular particle buffer with four indices: FirstActive, FirstNew, FirstFree and
    /// FirstRetired. Each index wraps at MaxParticles, and every particle owns four consecutive
    /// vertices.
    /// </summary>
    public class WorkEventUpdateParticles : WorkEvent
    {
        #region Public Properties

        public ParticleSystemComponentDescription Description;

        public List<Particle> NewParticles;

        #endregion //Public Properties

        #region Private Methods

        /// <summary>
        /// Simulates the particle system.
        /// </summary>
        /// <param name="yield"></param>
        public override void Execute(Yield yield)
        {
            //add new particles
            foreach (Particle p in NewParticles)
            {
                // Queued particles are added first, so they are stamped with CurrentTime before it
                // advances.
                AddParticle(p.Position, p.Velocity);
            }

            // Update the engine time.
            Description.CurrentTime += (float)ScreenManager.Instance.UpdateTime.ElapsedGameTime.TotalSeconds;

            // Retire any particles that have reached the end of their lifespan.
            RetireActiveParticles();

            // Move any retired particles to the free queue.
            FreeRetiredParticles();

            // We may have hit the current time offset if no active particles are
            // present.  We will need to reset the time offset to prevent long
            // lived particle systems from overflowing the size of a float.
            if (Description.FirstActiveParticle == Description.FirstFreeParticle)
                Description.CurrentTime = 0;

            base.Execute(yield);

        }

        private void RetireActiveParticles()
        {
            float particleDuration = (float)Description.Duration.TotalSeconds;

            ParticleVertex[] particles = Description.Particles;

            // Ages rise in queue order, so retiring stops at the first particle still too young.
            // Particle 3 starts at vertex 12.
            while (Description.FirstActiveParticle != Description.FirstNewParticle)
            {
                // Is this particle old enough to retire?
                // We multiply the active particle index by four, because each
                // particle consists of a quad that is made up of four vertices.
                float particleAge = Description.CurrentTime - particles[Description.FirstActiveParticle * 4].Time;

                if (particleAge < particleDuration)
                    break;

                // Move the particle from the active to the retired queue.
                Description.FirstActiveParticle++;

                if (Description.FirstActiveParticle >= Description.MaxParticles)
                    Description.FirstActiveParticle = 0;
            }
        }

        private void FreeRetiredParticles()
        {
            ParticleVertex[] particles = Description.Particles;

            // Every retired particle becomes free on the same run.
            while (Description.FirstRetiredParticle != Description.FirstActiveParticle)
            {
                // Move the particle from the retired to the free queue.
                Description.FirstRetiredParticle++;

                if (Description.FirstRetiredParticle >= Description.MaxParticles)
                    Description.FirstRetiredParticle = 0;
            }
        }

        /// <summary>
        /// Allocates a free particle and then sets it's position and velocity.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="velocity"></param>
        private void AddParticle(Vector3 position, Vector3 velocity)
        {
            // Figure out where in the circular queue to allocate the new particle.
            int nextFreeParticle = Description.FirstFreeParticle + 1;

            // One slot always stays empty, so full and empty states differ. With MaxParticles 100,
            // at most 99 particles are live.
            if (nextFreeParticle >= Description.MaxParticles)
                nextFreeParticle = 0;

            // If there are no free particles, we just have to give up.
            if (nextFreeParticle == Description.FirstRetiredParticle)
                return;

            // Adjust the input velocity based on how much
            // this particle system wants to be affected by it.
            velocity *= Description.EmitterVelocitySensitivity;

            // Add in some random amount of horizontal velocity.
            float horizontalVelocity = MathHelper.Lerp(Description.MinHorizontalVelocity,
                                                       Description.MaxHorizontalVelocity,
                                                       (float)random.NextDouble());

            double horizontalAngle = random.NextDouble() * MathHelper.TwoPi;

            velocity.X += horizontalVelocity * (float)Math.Cos(horizontalAngle);
            velocity.Z += horizontalVelocity * (float)Math.Sin(horizontalAngle);

            // Add in some random amount of vertical velocity.
            velocity.Y += MathHelper.Lerp(Description.MinVerticalVelocity, Description.MaxVerticalVelocity,
                                                                (float)random.NextDouble());

            // Choose four random control values. These will be used by the vertex
            // shader to give each particle a different size, rotation, and color.
            Color randomValues = Color.White;
            // Next(255) returns 0 to 254, so each channel stays in that range.
            randomValues.R = (byte)random.Next(255);
            randomValues.G = (byte)random.Next(255);
            randomValues.B = (byte)random.Next(255);
            randomValues.A = (byte)random.Next(255);

            // Fill in the particle vertex structure.
            for (int i = 0; i < 4; i++)
            {
                Description.Particles[Description.FirstFreeParticle * 4 + i].Position = position;
                Description.Particles[Description.FirstFreeParticle * 4 + i].Velocity = velocity;
                Description.Particles[Description.FirstFreeParticle * 4 + i].Random = randomValues;
                Description.Particles[Description.FirstFreeParticle * 4 + i].Time = Description.CurrentTime;
            }

            // The index moves only after all four vertices are written.
            Description.FirstFreeParticle = nextFreeParticle;
        }

        /// <summary>
        /// One Random per instance is reused for every particle instead of creating one per call.
        /// </summary>
        private Random random = new Random();

        #endregion

        #region Constructors

        public WorkEventUpdateParticles()
        {
        }

        #endregion //Constructors
    }
}
