/*
 * Creates a planar noise on the worker and publishes it. Initialize copies the noise, its id and
 * its definition into one reusable work event and queues it through Worker.AddLowest. When the
 * event completes, CreateNoiseComplete stores the event's Noise in NoiseContentManager under
 * NoiseId and removes this behavior from the global screen. Each Initialize call queues the event
 * once.
 */
namespace Integrity.Noise
{
    using Integrity.AI;
    using Integrity.Screen;
    using Integrity.Utils;
    using Integrity.Work;
    using Microsoft.Xna.Framework.Content;

    public class NoisePlanarBehavior : Behavior
    {
        private StateChange createNoiseComplete;
        private WorkEventCreateNoisePlanar createNoiseEvent;

        public NoisePlanarBehavior()
        {
            this.createNoiseComplete = new StateChange(this.CreateNoiseComplete);
            this.createNoiseEvent = new WorkEventCreateNoisePlanar();
            this.createNoiseEvent.Parent = this;
            this.createNoiseEvent.AddToWorkQueueMethod = Worker.AddLowest;
            // Register ties the event to CreateNoiseComplete, which runs when the event completes.
            base.Register(this.createNoiseEvent, this.createNoiseComplete);
            base.Description = new NoiseBehaviorDescription();
        }

        private void CreateNoiseComplete(IBehaviorChild child)
        {
            NoiseContentManager.Instance.SetNoise(this.description.NoiseId, this.createNoiseEvent.Noise, this);
            ScreenManager.Instance.GlobalScreen.Remove(this);
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            this.createNoiseEvent.Noise = this.description.Noise;
            this.createNoiseEvent.NoiseId = this.description.NoiseId;
            this.createNoiseEvent.NoiseDefinition = this.description.NoiseDefinition;
            this.createNoiseEvent.AddToQueue();
        }

        private NoiseBehaviorDescription description
        {
            get
            {
                return (NoiseBehaviorDescription) base.Description;
            }
        }
    }
}
