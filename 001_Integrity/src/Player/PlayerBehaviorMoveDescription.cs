/*
 * Movement settings for the player: its map component, its model description and the name of the
 * looping move sound, "Motor_Loop" by default.
 */
using Microsoft.Xna.Framework.Graphics;
using Integrity.Component;
using Integrity.AI;
using Microsoft.Xna.Framework;
using Integrity.Work;
using Integrity.Screen;
using Integrity.Screen.Play;
using Integrity.Utils;
using Integrity.Cluster;
using Integrity.GameMap;

namespace Integrity.Player
{
	public class PlayerBehaviorMoveDescription : BehaviorDescription
	{
		public MapComponent Player;
		public MapComponentDescription ModelDescription;
		public string MoveSoundName = "Motor_Loop";
		public override void Copy(BehaviorDescription bd) 
		{
			base.Copy(bd);
			// Player and ModelDescription are shared references, not clones. A description of
			// another type makes this cast throw.
			PlayerBehaviorMoveDescription desc = (PlayerBehaviorMoveDescription)bd;
			this.Player = desc.Player;
			this.ModelDescription = desc.ModelDescription;
			this.MoveSoundName = desc.MoveSoundName;
		}
	}
}
