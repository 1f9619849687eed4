/*
 * Builds one normal map as low-priority background work and then removes itself. The work event is
 * created and registered in the constructor. Initialize copies the scale and noise from the
 * description into the event and queues it. When the event completes, the behavior removes itself
 * from the global screen.
 */
using System.Collections.Generic;
using System.Linq;
using Integrity.AI;
using Integrity.Utils;
using Integrity.Work;
using Integrity.Screen;

namespace Integrity.Noise
{
    public class NormalMapBehavior : Behavior
    {
        private NormalMapBehaviorDescription description
        {
            get { return (NormalMapBehaviorDescription)Description; }
        }

        private StateChange normalMapEventComplete;
        private WorkEventCreateNormalMap normalMapEvent;

        public NormalMapBehavior()
        {
            this.normalMapEventComplete = new StateChange(NormalMapEventComplete);

            this.normalMapEvent = new WorkEventCreateNormalMap();
            this.normalMapEvent.Parent = this;
            this.normalMapEvent.GraphicsDevice = Game.GraphicsDevice;
            // Queued through Worker.AddLowest, so this work waits behind higher-priority items.
            this.normalMapEvent.AddToWorkQueueMethod = Worker.AddLowest;
            Register(this.normalMapEvent, this.normalMapEventComplete);
            
            Description = new NormalMapBehaviorDescription();
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);

            // We need to assign the scale and the noise model at this point because we have a description.
            this.normalMapEvent.Scale = description.MapId.Scale;
            this.normalMapEvent.Noise = description.Noise;

            // Queuing must follow the two assignments above, since the event reads Scale and Noise
            // only from what is set here.
            this.normalMapEvent.AddToQueue();
        }

        /// <summary>
        /// Removal targets the global screen whichever screen added the behavior.
        /// </summary>
        private void NormalMapEventComplete(IBehaviorChild child)
        {
            // We remove ourselves from the screen.
            global::Integrity.Screen.ScreenManager.Instance.GlobalScreen.Remove(this);
        }
    }
}
