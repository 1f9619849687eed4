namespace Integrity.Screen.Title
{
    using Microsoft.Xna.Framework;

    /// <summary>
    /// Names of the background and title images for the title screen.
    /// </summary>
    public class TitleScreenDescription : GameScreenDescription
    {
        public string BackgroundImageName;
        public string TitleImageName;

        public override void Copy(GameScreenDescription gsd)
        {
            base.Copy(gsd);
            TitleScreenDescription description = (TitleScreenDescription) gsd;
            this.BackgroundImageName = description.BackgroundImageName;
            this.TitleImageName = description.TitleImageName;
        }
    }
}
