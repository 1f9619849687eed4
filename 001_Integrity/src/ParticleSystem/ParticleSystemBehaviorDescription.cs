/*
 * Behavior description naming the component description container of a particle system. Copy casts
 * its argument and assigns the container rather than copying it.
 */
namespace Integrity.ParticleSystem
{
    using Component;
    using AI;

    public class ParticleSystemBehaviorDescription : BehaviorDescription
    {
        public ComponentDescriptionContainer ParticleSystemDescription;

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            ParticleSystemBehaviorDescription psbd = (ParticleSystemBehaviorDescription)bd;
            this.ParticleSystemDescription = psbd.ParticleSystemDescription;
        }
    }
}
