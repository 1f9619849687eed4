namespace Integrity.Screen.Pause
{
    using Microsoft.Xna.Framework;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Names the background image of the pause screen.
    /// </summary>
    public class PauseScreenDescription : GameScreenDescription
    {
        public string BackgroundImageName;

        public override void Copy(GameScreenDescription gsd)
        {
            base.Copy(gsd);
            PauseScreenDescription description = (PauseScreenDescription) gsd;
            this.BackgroundImageName = description.BackgroundImageName;
        }
    }
}
