/*
 * Drives a loading screen: it runs a supplied load behavior as a child, spins a spinner image
 * while that child works, and fades to the named next screen when the child reports completion.
 * Initialize wires up the child, and AddChildren adds it to the screen service. AddChildren also
 * starts optional background and one-shot sounds from the foundation sound bank and lowers the
 * preferred refresh rate to REFRESH_RATE_5. RemoveChildren takes the child off again, and Update
 * turns the spinner on each call.
 */
using Microsoft.Xna.Framework;
using Integrity.AI;
using Integrity.Audio;
using Integrity.Component;
using Integrity.Utils;
namespace Integrity.Screen.Transition
{
    public class LoadScreenBehavior : Behavior
    {
        private StateChange loadEventComplete;
        private LoadScreenBehaviorDescription loadScreenBehaviorDescription { get { return (LoadScreenBehaviorDescription)Description; } }
        private WorkEventAudioPlayBackground backgroundSoundEvent;
        private WorkEventAudioPlayAndForget loadSoundEvent;
        public LoadScreenBehavior()
            : base()
        {
            loadEventComplete = new StateChange(LoadEventComplete);
            Description = new LoadScreenBehaviorDescription();
            backgroundSoundEvent = new WorkEventAudioPlayBackground();
            backgroundSoundEvent.SoundBankName = ScreenManager.Instance.FoundationSoundBankName;
            loadSoundEvent = new WorkEventAudioPlayAndForget();
            loadSoundEvent.SoundBankName = ScreenManager.Instance.FoundationSoundBankName;
        }
        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            Behavior loadBehavior = loadScreenBehaviorDescription.LoadBehavior;
            // Parent is set and the completion callback is registered before the child's own
            // Initialize runs, so the child is already linked to this behavior while it
            // initializes.
            loadBehavior.Parent = this;
            Register(loadBehavior, loadEventComplete);
            loadBehavior.Initialize(loadScreenBehaviorDescription.LoadBehaviorDescription);
            UpdateFlag = true;
        }
        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            screenService.Add(loadScreenBehaviorDescription.LoadBehavior);
            // A null sound name skips that sound, so either or both may be left unset in the
            // description.
            if (loadScreenBehaviorDescription.BackgroundSound != null)
            {
                backgroundSoundEvent.SoundName = loadScreenBehaviorDescription.BackgroundSound;
                backgroundSoundEvent.AddToQueue();
            }
            if (loadScreenBehaviorDescription.LoadSound != null)
            {
                loadSoundEvent.SoundName = loadScreenBehaviorDescription.LoadSound;
                loadSoundEvent.AddToQueue();
            }
            ScreenManager.Instance.PreferredRefreshRate = ScreenManager.REFRESH_RATE_5;
        }
        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            screenService.Remove(loadScreenBehaviorDescription.LoadBehavior);
        }
        public override void Update()
        {
            base.Update();
            ComponentDescriptionContainer spinner = loadScreenBehaviorDescription.Spinner;
            ImageDescription spinnerDescription = (ImageDescription)spinner.UpdateDescription;
            // The spinner turns 0.1 radians per update and wraps to 0 once it passes 360 degrees,
            // about 6.283 radians, which takes about 63 updates.
            spinnerDescription.Rotation += 0.1f;
            if (spinnerDescription.Rotation > MathHelper.ToRadians(360))
                spinnerDescription.Rotation = 0;
            spinner.UpdateChange = true;
            UpdateFlag = true;
        }
        private void LoadEventComplete(IBehaviorChild child)
        {
            // The cast expects the current update screen to be a GameScreen and throws otherwise;
            // the fade runs from that screen to NextScreen.
            FadeBehavior.ApplyFadeBehavior(loadScreenBehaviorDescription.NextScreen, (GameScreen)ScreenManager.Instance.UpdateScreen);
        }
    }
}
