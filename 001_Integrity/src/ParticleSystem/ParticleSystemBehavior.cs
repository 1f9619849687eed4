/*
 * Behavior that runs a particle update on the work queue in a loop and hands it new particles in
 * batches. AddParticle fills newParticles. Each time the update finishes, ParticleUpdateComplete
 * publishes the work-side counters to the update description, frees the particles the finished
 * pass was given, and swaps the two lists so the particles added meanwhile go to the next pass. A
 * particle added during pass N is thus processed in pass N+1 and freed when that pass completes.
 */
using System.Collections.Generic;
using Integrity.AI;
using Integrity.Utils;
using Integrity.Work;
using Integrity.Screen.Play;
using Microsoft.Xna.Framework;
using Integrity.Component;

namespace Integrity.ParticleSystem
{
    public class ParticleSystemBehavior : Behavior
    {
        //State change
        private StateChange particleUpdateComplete;
        private WorkEventUpdateParticles particleUpdateEvent;
        private ParticleFactory factory;
        private List<Particle> newParticles;
        private List<Particle> workParticles;

        private ParticleSystemBehaviorDescription description
        {
            get { return (ParticleSystemBehaviorDescription)this.Description; }
        }

        public ParticleSystemBehavior()
        {
            factory = new ParticleFactory();
            newParticles = new List<Particle>();
            workParticles = new List<Particle>();

            particleUpdateComplete = ParticleUpdateComplete;

            particleUpdateEvent = new WorkEventUpdateParticles();
            particleUpdateEvent.Parent = this;
            // The event holds the list it processes, so it must be repointed after every swap.
            particleUpdateEvent.NewParticles = workParticles;

            Register(particleUpdateEvent, particleUpdateComplete);

            Description = new ParticleSystemBehaviorDescription();

            UpdateOrder = 10000;
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);

            // The update event works on the WorkDescription copy; the Update and Draw copies are
            // only synchronized with it in ParticleUpdateComplete.
            particleUpdateEvent.Description = (ParticleSystemComponentDescription)description.ParticleSystemDescription.WorkDescription;

            // Starts the loop; ParticleUpdateComplete re-queues the event after each pass.
            particleUpdateEvent.AddToQueue();
        }

        void ParticleUpdateComplete(IBehaviorChild child)
        {
            ParticleSystemComponentDescription workPSCD = (ParticleSystemComponentDescription)description.ParticleSystemDescription.WorkDescription;
            ParticleSystemComponentDescription updatePSCD = (ParticleSystemComponentDescription)description.ParticleSystemDescription.UpdateDescription;
            ParticleSystemComponentDescription drawPSCD = (ParticleSystemComponentDescription)description.ParticleSystemDescription.DrawDescription;

            // Only these counters flow from the work copy to the update copy, while
            // FirstNewParticle flows back from the draw copy into the work copy.
            updatePSCD.CurrentTime = workPSCD.CurrentTime;

            updatePSCD.FirstActiveParticle = workPSCD.FirstActiveParticle;
            updatePSCD.FirstRetiredParticle = workPSCD.FirstRetiredParticle;
            updatePSCD.FirstFreeParticle = workPSCD.FirstFreeParticle;

            workPSCD.FirstNewParticle = drawPSCD.FirstNewParticle;

            description.ParticleSystemDescription.UpdateChange = true;

            //Free processed particles

            for (int i = 0; i < workParticles.Count; i++)
            {
                factory.Free(workParticles[i]);
            }

            //Clear old work queue
            workParticles.Clear();

            //Swap new and work queues
            List<Particle> temp = workParticles;

            workParticles = newParticles;
            newParticles = temp;

            particleUpdateEvent.NewParticles = workParticles;

            particleUpdateEvent.AddToQueue();
        }

        public void AddParticle(Vector3 pos, Vector3 vel)
        {
            Particle p = factory.New();
            p.Position = pos;
            p.Velocity = vel;

            newParticles.Add(p);
        }
    }
}
