/*
 * Screen transition that fades a black full-screen image in over the current screen, then fades it
 * away on the target screen. An interpolation work event drives the image alpha from 0 to 255 over
 * 750 ms. ColorChange, bound to that event through Register, copies each new alpha into the
 * image's update description and requeues the event until the end value is reached. At full black
 * it swaps the interpolation to run from 255 to 0, leaves the current screen and moves to the
 * target screen, either through a FadeScreen or by adding itself to the newly created screen. When
 * the fade back reaches 0 it removes itself, and ApplyFadeBehavior starts all this for a named
 * screen.
 */
namespace Integrity.Screen.Transition
{
    using System;
    using Microsoft.Xna.Framework;
    using Integrity.Utils;
    using Integrity.AI;
    using Integrity.Component;
    using Integrity.Work;

    public class FadeBehavior : Behavior
    {
        private StateChange colorChange;
        private WorkEventInterpolate colorEvent;
        private MonotoneImageComponent image;
        private MonotoneImageDescription imageDescription;
        private Boolean fadingIn;

        private FadeBehaviorDescription behaviorDescription
        {
            get { return (FadeBehaviorDescription)this.Description; }
        }

        public FadeBehavior()
            : base()
        {
            this.colorChange = new StateChange(this.ColorChange);

            this.colorEvent = new WorkEventInterpolate();
            this.colorEvent.Parent = this;
            this.colorEvent.AddToWorkQueueMethod = Worker.AddNormal;
            this.colorEvent.StartValue = 0.0f;
            this.colorEvent.EndValue = 255.0f;
            this.colorEvent.Duration = new TimeSpan(750 * TimeSpan.TicksPerMillisecond);
            this.Register(this.colorEvent, this.colorChange);

            this.imageDescription = new MonotoneImageDescription();
            this.imageDescription.Width = 1280;
            this.imageDescription.Height = 720;
            this.imageDescription.Color = Color.Black;
            // Alpha starts at 0, the interpolation's StartValue, so the screen starts uncovered.
            this.imageDescription.Color.A = 0;

            this.image = new MonotoneImageComponent();
            this.image.DrawOrder = 100000000;

            // Assigned here because the base Initialize copies the passed description into this
            // object.
            this.Description = new FadeBehaviorDescription();
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            // The DrawOrder from the description replaces the constructor's value. The
            // interpolation then writes its values through SetAlpha on the image's work
            // description.
            this.image.DrawOrder = this.behaviorDescription.DrawOrder;
            this.image.Initialize(imageDescription);
            
            DrawComponent2DDescription dcd = (DrawComponent2DDescription)this.image.DescriptionContainer.WorkDescription;
            this.colorEvent.SetNewValue = dcd.SetAlpha;
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            // Both times are set to the current total game time, so the interpolation starts from
            // this moment.
            this.colorEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
            this.colorEvent.StartTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
            this.colorEvent.AddToQueue();
            screenService.Add(this.image);

        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            screenService.Remove(this.image);
        }

        private void ColorChange(IBehaviorChild child)
        {
            Integrity.Component.ComponentDescriptionContainer cdc = this.image.DescriptionContainer;
            DrawComponent2DDescription workDescription = (DrawComponent2DDescription)cdc.WorkDescription;
            // EndValue is 255 during the first phase and 0 during the second, so the cast gives
            // the alpha byte that ends the current phase.
            if (workDescription.Color.A != (Byte) this.colorEvent.EndValue)
            {

                MonotoneImageDescription updateDescription = (MonotoneImageDescription)cdc.UpdateDescription;
                updateDescription.Color.A = workDescription.Color.A;
                cdc.UpdateChange = true;
                this.colorEvent.GameTime = ScreenManager.Instance.UpdateTime.TotalGameTime;
                this.colorEvent.AddToQueue();

                // The screen passed to ApplyFadeBehavior is disposed on the first step of the fade
                // back, and the field is then cleared so it is disposed only once.
                if (this.fadingIn && this.behaviorDescription.DisposeScreen != null)
                {
                    this.behaviorDescription.DisposeScreen.Dispose();
                    this.behaviorDescription.DisposeScreen = null;
                }
            }
            else
            {
                if (!this.fadingIn)
                {
                    // Swapping the values reuses the same event for the fade back. fadingIn is
                    // never reset, so one instance runs a single out-and-back cycle.
                    this.colorEvent.EndValue = 0.0f;
                    this.colorEvent.StartValue = 255.0f;
                    ScreenManager.Instance.UpdateScreen.Remove(this);

                    ScreenFactory sf = ScreenFactoryMgr.Instance.Get(this.behaviorDescription.ToScreen);
                    // Dialog boxes and the target named "New" get their screen from the factory
                    // directly, with this behavior added to it. Other targets go through a
                    // FadeScreen that is handed this behavior.
                    if (!sf.IsDialogBox && !this.behaviorDescription.ToScreen.Equals("New"))
                    {
                        FadeScreen fs = new FadeScreen();
                        fs.FadeBehavior = this;
                        fs.ToScreen = this.behaviorDescription.ToScreen;
                        ScreenManager.Instance.NextUpdateScreen = fs;
                    }
                    else
                    {
                        ScreenManager.Instance.NextUpdateScreen = sf.CreateScreen();
                        ScreenManager.Instance.NextUpdateScreen.Add(this);
                    }
                    this.fadingIn = true;
                }
                else
                {
                    ScreenManager.Instance.UpdateScreen.Remove(this);
                }
            }
        }

        public static void ApplyFadeBehavior(String screenName)
        {
            // Names not registered with ScreenFactoryMgr are ignored, and dialog boxes are opened
            // at once with no fade.
            if (ScreenFactoryMgr.Instance.Contains(screenName))
            {
                ScreenFactory sf = ScreenFactoryMgr.Instance.Get(screenName);
                if (!sf.IsDialogBox)
                {
                    FadeBehaviorDescription fbd = new FadeBehaviorDescription();
                    fbd.ToScreen = screenName;
                    FadeBehavior fd = new FadeBehavior();
                    fd.Initialize(fbd);
                    ScreenManager.Instance.UpdateScreen.Add(fd);
                }
                else
                {
                    ScreenManager.Instance.NextUpdateScreen = sf.CreateScreen();
                }
            }
        }

        public static void ApplyFadeBehavior(String screenName, GameScreen disposeScreen)
        {
            if (ScreenFactoryMgr.Instance.Contains(screenName))
            {
                ScreenFactory sf = ScreenFactoryMgr.Instance.Get(screenName);
                if (!sf.IsDialogBox)
                {
                    FadeBehaviorDescription fbd = new FadeBehaviorDescription();
                    // Same as the other overload, but also records a screen to be disposed once
                    // the fade back has begun.
                    fbd.DisposeScreen = disposeScreen;
                    fbd.ToScreen = screenName;
                    FadeBehavior fd = new FadeBehavior();
                    fd.Initialize(fbd);
                    ScreenManager.Instance.UpdateScreen.Add(fd);
                }
                else
                {
                    ScreenManager.Instance.NextUpdateScreen = sf.CreateScreen();
                }
            }
        }
    }
}
