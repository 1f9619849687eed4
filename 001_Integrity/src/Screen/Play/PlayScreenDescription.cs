/*
 * Screen description that also carries the Map the play screen should use; Copy shares that same
 * Map object and throws for any other description type.
 */
using Integrity.GameMap;

namespace Integrity.Screen.Play
{
    public class PlayScreenDescription : GameScreenDescription
    {
        public Map Map;
        public override void Copy(GameScreenDescription gsd)
        {
            base.Copy(gsd);
            PlayScreenDescription playScreenDescription = (PlayScreenDescription)gsd;
            this.Map = playScreenDescription.Map;
        }
    }
}
