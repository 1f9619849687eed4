/*
 * Builds a noise texture on the worker queue and hands it to the noise content manager. The
 * constructor registers the texture job as a child with a completion callback. Initialize copies
 * the gradient and noise from the description and queues the job. When the job finishes, the
 * texture is stored under the description's NoiseId and the behavior removes itself from the
 * global screen.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.AI;
using Integrity.Utils;
using Integrity.Work;
using Integrity.Screen;
#endregion

namespace Integrity.Noise
{
    public class TextureBehavior : Behavior
    {
        StateChange textureEventComplete;
        WorkEventCreateTexture textureEvent;

        TextureBehaviorDescription description
        { get { return (TextureBehaviorDescription)Description; } }

        public TextureBehavior()
        {
            textureEventComplete = new StateChange(TextureEventComplete);
            textureEvent = new WorkEventCreateTexture();
            textureEvent.Parent = this;
            // The job is queued at lowest priority.
            textureEvent.AddToWorkQueueMethod = Worker.AddLowest;
            Register(textureEvent, textureEventComplete);
            Description = new TextureBehaviorDescription();
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            textureEvent.Gradient = description.Gradient;
            textureEvent.Noise = description.Noise;
            textureEvent.AddToQueue();
        }

        void TextureEventComplete(IBehaviorChild child)
        {
            NoiseContentManager.Instance.
                SetTexture(description.NoiseId, textureEvent.Texture, this);
            ScreenManager.Instance.GlobalScreen.Remove(this);
        }
    }
}
