/*
 * Carries the data a pause screen behavior is built from: menu background and label component
 * lists plus back, up-arrow and down-arrow components. Copy casts its argument to this type and
 * copies references, so the lists are shared, not cloned.
 */
namespace Integrity.Screen.Pause
{
   using Integrity.AI;
   using System.Collections.Generic;
   using Integrity.Component;

   public class PauseScreenBehaviorDescription : BehaviorDescription
   {
      public List<ComponentDescriptionContainer> MenuBackgrounds;
      public List<ComponentDescriptionContainer> MenuLabels;
      public ComponentDescriptionContainer BackButtonDescription;
      public ComponentDescriptionContainer UpArrow;
      public ComponentDescriptionContainer DownArrow;
      public override void Copy(BehaviorDescription bd)
      {
         base.Copy(bd);
         PauseScreenBehaviorDescription psbd = (PauseScreenBehaviorDescription)bd;
         MenuBackgrounds = psbd.MenuBackgrounds;
         MenuLabels = psbd.MenuLabels;
         BackButtonDescription = psbd.BackButtonDescription;
         UpArrow = psbd.UpArrow;
         DownArrow = psbd.DownArrow;
      }
   }
}
