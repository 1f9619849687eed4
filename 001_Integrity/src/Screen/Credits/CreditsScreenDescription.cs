/*
 * Credits screen description that adds a background image name; Copy throws InvalidCastException
 * when given another description type.
 */
namespace Integrity.Screen.Credits
{
    public class CreditsScreenDescription : GameScreenDescription
    {
        public string BackgroundImageName;

        public override void Copy(GameScreenDescription gsd)
        {
            base.Copy(gsd);
            CreditsScreenDescription csd = (CreditsScreenDescription)gsd;
            BackgroundImageName = csd.BackgroundImageName;
        }
    }
}
