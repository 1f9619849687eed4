/*
 * Screen description with a background image name and a text string. Copy takes both from another
 * TrialOverDescription after the base copy and throws InvalidCastException for any other type.
 */
namespace Integrity.Screen.TrialOver
{
    public class TrialOverDescription : GameScreenDescription
    {
        public string BackgroundImageName;
        public string Text;

        public override void Copy(GameScreenDescription gsd)
        {
            base.Copy(gsd);
            TrialOverDescription tod = (TrialOverDescription)gsd;
            this.BackgroundImageName = tod.BackgroundImageName;
            this.Text = tod.Text;
        }
    }
}
