/*
 * Plays a one-shot press animation on one image: its scale grows by a fifth, a shader parameter
 * sweeps from -1 to 1, and then the scale returns to where it started. After that the behavior
 * completes. Initialize reads the durations, the sound name and the starting X scale from the
 * description, then queues the first scale event at once. Each interpolation event calls back into
 * ButtonOut, ButtonHighlight or ButtonIn. Each callback copies the interpolated value from the
 * work description into the update description, then either re-queues the same event or starts the
 * next stage. The press sound is queued when the scale-up stage ends.
 */
using Microsoft.Xna.Framework;
using Integrity.Component;
using Integrity.Work;
using Integrity.Utils;
using LibNoise.Xna;
using Integrity.Audio;
using Integrity.Screen;

namespace Integrity.AI.Menu
{
    public class ButtonPressBehavior : Behavior
    {
        WorkEventInterpolate buttonOutEvent;
        StateChange buttonOut;

        WorkEventInterpolate buttonHighlightEvent;
        StateChange buttonHighlight;

        WorkEventInterpolate buttonInEvent;
        StateChange buttonIn;

        WorkEventAudioPlayAndForget soundPlayEvent;

        public ButtonPressBehavior()
            : base()
        {
            buttonOut = ButtonOut;
            buttonOutEvent = new WorkEventInterpolate();
            buttonOutEvent.Parent = this;
            buttonOutEvent.AddToWorkQueueMethod=Worker.AddNormal;
            Register(buttonOutEvent, buttonOut);

            buttonHighlight = ButtonHighlight;
            buttonHighlightEvent = new WorkEventInterpolate();
            buttonHighlightEvent.Parent = this;
            buttonHighlightEvent.AddToWorkQueueMethod = Worker.AddNormal;
            // The highlight range is fixed here. The two scale events get their endpoints in
            // Initialize, because those depend on the image's current scale.
            buttonHighlightEvent.StartValue = -1f;
            buttonHighlightEvent.EndValue = 1f;
            Register(buttonHighlightEvent, buttonHighlight);

            // The sound event is neither parented nor registered, so its end calls nothing back.
            // ButtonOut queues it and does not wait for it.
            soundPlayEvent = new WorkEventAudioPlayAndForget();
            soundPlayEvent.AddToWorkQueueMethod = Worker.AddNormal;

            buttonIn = ButtonIn;
            buttonInEvent = new WorkEventInterpolate();
            buttonInEvent.Parent = this;
            buttonInEvent.AddToWorkQueueMethod = Worker.AddNormal;
            Register(buttonInEvent, buttonIn);

            
            
            Description = new ButtonPressBehaviorDescription();
        }

        protected ButtonPressBehaviorDescription ButtonPressBehaviorDescription
        {
            get
            {
                return (ButtonPressBehaviorDescription)Description;
            }
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            // The scale-up and scale-down stages share one duration, so the press is symmetric in
            // time.
            buttonOutEvent.Duration=this.ButtonPressBehaviorDescription.ButtonScaleDuration;
            buttonInEvent.Duration = this.ButtonPressBehaviorDescription.ButtonScaleDuration;
            buttonHighlightEvent.Duration = this.ButtonPressBehaviorDescription.ButtonHighlightDuration;

            soundPlayEvent.SoundBankName=ScreenManager.Instance.FoundationSoundBankName;
            soundPlayEvent.SoundName = this.ButtonPressBehaviorDescription.SoundName;

            ComponentDescriptionContainer cdc = this.ButtonPressBehaviorDescription.ImageDescriptionContainer;
            ImageDescription id=(ImageDescription)cdc.WorkDescription;
            // Only the X component of the work scale is read. For example, a scale X of 0.5 gives
            // an out range of 0.5 to 0.6 and an in range of 0.6 to 0.5.
            buttonOutEvent.StartValue = id.Scale.X;
            buttonOutEvent.EndValue = id.Scale.X * 1.2f;
            buttonOutEvent.SetNewValue = id.SetScale;

            // The in stage starts from the out stage's end value, so these assignments must come
            // after the out values above.
            buttonInEvent.StartValue = buttonOutEvent.EndValue;
            buttonInEvent.EndValue = id.Scale.X;
            buttonInEvent.SetNewValue = id.SetScale;

            buttonHighlightEvent.SetNewValue = id.SetEffectParameterX;

            // Queuing here means that calling Initialize starts the press. Every endpoint and
            // setter must already be assigned by this point.
            buttonOutEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
            buttonOutEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
            buttonOutEvent.AddToQueue();
        }

        public void ButtonOut(IBehaviorChild child)
        {
            ComponentDescriptionContainer cdc = this.ButtonPressBehaviorDescription.ImageDescriptionContainer;
            ImageDescription drawId = (ImageDescription)cdc.UpdateDescription;
            ImageDescription workId = (ImageDescription)cdc.WorkDescription;
            // The interpolated scale lives in the work description. Copying it into the update
            // description and raising UpdateChange is what makes each step visible.
            drawId.Scale = workId.Scale;
            cdc.UpdateChange = true;
            // The stage keeps re-queuing itself until the copied X scale equals EndValue exactly.
            // Only then does the chain move on.
            if (drawId.Scale.X != this.buttonOutEvent.EndValue)
            {
                // Update the UpDescription .
                this.buttonOutEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                this.buttonOutEvent.AddToQueue();
            }
            else
            {
                // Play sound
                if (soundPlayEvent.SoundName != null) { soundPlayEvent.AddToQueue(); }

                this.buttonHighlightEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                this.buttonHighlightEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                this.buttonHighlightEvent.AddToQueue();
            }
        }

        public void ButtonHighlight(IBehaviorChild child)
        {
            ComponentDescriptionContainer cdc = this.ButtonPressBehaviorDescription.ImageDescriptionContainer;
            ImageDescription drawId = (ImageDescription)cdc.UpdateDescription;
            ImageDescription workId = (ImageDescription)cdc.WorkDescription;

            // Only the X component of the first effect vector is animated. Its other components
            // are left as they are.
            drawId.EffectParameterV2_1.X = workId.EffectParameterV2_1.X;

            if (drawId.EffectParameterV2_1.X != this.buttonHighlightEvent.EndValue)
            {
                // The effect is switched on for every step of the sweep and switched off once the
                // sweep reaches its end value.
                drawId.UseEffect = true;
                this.buttonHighlightEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                this.buttonHighlightEvent.AddToQueue();
            }
            else
            {
                // We need to stop using the effect here.
                drawId.UseEffect = false;

                // When the highlight finishes, the scale-down stage starts from the current update
                // time.
                this.buttonInEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                this.buttonInEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                this.buttonInEvent.AddToQueue();
            }
            cdc.UpdateChange = true;
        }

        public void ButtonIn(IBehaviorChild child)
        {
            ComponentDescriptionContainer cdc = this.ButtonPressBehaviorDescription.ImageDescriptionContainer;
            ImageDescription drawId = (ImageDescription)cdc.UpdateDescription;
            ImageDescription workId = (ImageDescription)cdc.WorkDescription;
            drawId.Scale = workId.Scale;
            cdc.UpdateChange = true;
            if (drawId.Scale.X != this.buttonInEvent.EndValue)
            {
                this.buttonInEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                this.buttonInEvent.AddToQueue();
            }
            else
            {
                // Complete is reached only after all three stages have run in order.
                Complete();
            }

        }
    }
}
