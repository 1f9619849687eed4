/*
 * Describes the main menu creator behavior, which has no settings of its own. Copy only runs the
 * base copy, and its cast throws InvalidCastException for any other description type.
 */
namespace Integrity.Screen.MainMenu
{
    using Integrity.AI;
    using Integrity.Audio;
    using IntegrityQuest;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;
    using Microsoft.Xna.Framework.Graphics;

    public class MainMenuCreatorBehaviorDescription : BehaviorDescription
    {
        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            MainMenuCreatorBehaviorDescription description = (MainMenuCreatorBehaviorDescription) bd;
        }
    }
}
