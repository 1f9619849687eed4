/*
 * Screen description that adds a background image name and copies it together with the base
 * fields.
 */
namespace Integrity.Screen.MainMenu
{
    public class MainMenuDescription : GameScreenDescription
    {
        public string BackgroundImageName;

        public override void Copy(GameScreenDescription gsd)
        {
	        base.Copy (gsd);
	        var md = (MainMenuDescription) gsd;
	        this.BackgroundImageName = md.BackgroundImageName;
        }
    }
}
