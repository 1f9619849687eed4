/*
 * Keeps a track follower on the terrain. GetPosition replaces Y with the cluster manager's height
 * at that point plus YOffset, and Execute zeroes the current Y before the base step.
 */
using Microsoft.Xna.Framework;
using Integrity.Cluster;
using LibNoise.Xna;

namespace Integrity.Work
{
	/// <summary>
	/// Work event for following a track
	/// </summary>
	public class WorkEventTrackFollowerTerrain : WorkEventTrackFollower
	{
		#region instance variables
		
		public IClusterManagerService ClusterManagerService;
		
		public float YOffset;

		#endregion

		#region Methods
		
		public override void Execute(LibNoise.Xna.Yield yield)
		{
			this.CurrentPosition.Y = 0;
			base.Execute(yield);
		}
		
		protected override Microsoft.Xna.Framework.Vector3 GetPosition (Microsoft.Xna.Framework.Vector3 pos)
		{
			pos.Y = this.ClusterManagerService.GetHeight(pos)+this.YOffset;
			return pos;
		}

		#endregion
	}
}
