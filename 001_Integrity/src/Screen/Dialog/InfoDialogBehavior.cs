/*
 * Runs an information dialog that waits for one A-button press, plays a select-button press with
 * its sound, then completes and fades to the next screen. The constructor registers the A-button
 * event and the press behavior as children with their completion callbacks. AddChildren wires the
 * event to the input service and adds the press behavior to the screen. Completion of each step
 * starts the next.
 */
namespace Integrity.Screen.Dialog
{
   using Integrity.AI;
   using Integrity.AI.Menu;
   using Integrity.Input;
   using Integrity.Utils;
   using Integrity.Work;
   using Integrity.Screen.Transition;

   public class InfoDialogBehavior : Behavior
   {
      WorkEvent aButtonEvent;
      StateChange aButtonComplete;
      ButtonPressBehavior buttonPressBehavior;
      StateChange buttonPressComplete;
      protected InfoDialogBehaviorDescription InfoDialogBehaviorDescription
      {
         get { return (InfoDialogBehaviorDescription)Description; }
      }
      public InfoDialogBehavior()
      {
         aButtonEvent = new WorkEvent();
         aButtonEvent.Parent = this;
         aButtonComplete = new StateChange(AButtonComplete);
         Register(aButtonEvent, aButtonComplete);

         buttonPressBehavior = new ButtonPressBehavior();
         buttonPressBehavior.Parent = this;
         buttonPressComplete = new StateChange(ButtonPressComplete);
         Register(buttonPressBehavior, buttonPressComplete);

         Description = new InfoDialogBehaviorDescription();
      }
      public override void Initialize(BehaviorDescription bd)
      {
         base.Initialize(bd);
      }

      public override void AddChildren(IScreenService screenService)
      {
         base.AddChildren(screenService);
         // The input service must already be registered in this screen's services, since the cast
         // and the queue hook both rely on it.
         IInputService inputService = (IInputService)screenService.Services.GetService(typeof(IInputService));
         // Set before AddToQueue so the event goes to the A-button queue.
         aButtonEvent.AddToWorkQueueMethod = inputService.AButtonPressQueue;
         aButtonEvent.AddToQueue();
         screenService.Add(buttonPressBehavior);
      }
      public override void RemoveChildren(IScreenService screenService)
      {
         base.RemoveChildren(screenService);
         screenService.Remove(buttonPressBehavior);
      }
      void AButtonComplete(IBehaviorChild child)
      {
         // A fresh press description is built on every A press, using the dialog's select-button
         // image and the Select sound.
         ButtonPressBehaviorDescription bpbd = new ButtonPressBehaviorDescription();
         bpbd.ImageDescriptionContainer = InfoDialogBehaviorDescription.SelectButtonDescription;
         bpbd.SoundName = "Select";
         buttonPressBehavior.Initialize(bpbd);
      }
      void ButtonPressComplete(IBehaviorChild child)
      {
         // The dialog completes before the fade to NextScreen starts.
         Complete();
         FadeBehavior.ApplyFadeBehavior(
            InfoDialogBehaviorDescription.NextScreen);
      }
   }
}
