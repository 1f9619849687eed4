/*
 * Holds player behavior settings; Copy takes the base fields and then the MapComponent from
 * another PlayerBehaviorDescription.
 */
#region Using Statements
using Integrity.AI;
using Integrity.GameMap;
#endregion

namespace Integrity.Player
{
    public class PlayerBehaviorDescription : BehaviorDescription
    {
        public MapComponent MapComponent;

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            PlayerBehaviorDescription d = (PlayerBehaviorDescription)bd;
            MapComponent = d.MapComponent;
        }
    }
}
