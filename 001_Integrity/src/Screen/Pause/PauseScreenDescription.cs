/*
 * Pause screen settings that extend the general screen description with a background image name,
 * copied along with the base fields.
 */
namespace Integrity.Screen.Pause
{
    public class PauseScreenDescription
        : GameScreenDescription
    {
        public string BackgroundImageName;

        public override void Copy(GameScreenDescription gsd)
        {
            base.Copy(gsd);
            PauseScreenDescription psd = (PauseScreenDescription)gsd;
            this.BackgroundImageName = psd.BackgroundImageName;
        }
    }
}
