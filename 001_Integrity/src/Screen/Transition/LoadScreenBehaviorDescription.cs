/*
 * Settings for a loading-screen behavior: the behavior and description to load with, a spinner,
 * the next screen's name and two sound names. Copy takes every field by reference from another
 * description of this type, and the cast throws for any other type.
 */
using Microsoft.Xna.Framework;
using Integrity.AI;
using Integrity.Component;

namespace Integrity.Screen.Transition
{
    public class LoadScreenBehaviorDescription : BehaviorDescription
    {
        public Behavior LoadBehavior;
        public BehaviorDescription LoadBehaviorDescription;

        public ComponentDescriptionContainer Spinner;
        public string NextScreen;

        public string BackgroundSound;
        public string LoadSound;

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            LoadScreenBehaviorDescription lsbd =
                (LoadScreenBehaviorDescription)bd;
            LoadBehavior = lsbd.LoadBehavior;
            LoadBehaviorDescription = lsbd.LoadBehaviorDescription;
            Spinner = lsbd.Spinner;
            NextScreen = lsbd.NextScreen;
            BackgroundSound = lsbd.BackgroundSound;
            LoadSound = lsbd.LoadSound;
        }
    }
}
