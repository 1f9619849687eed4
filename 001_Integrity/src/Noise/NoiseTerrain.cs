/*
 * Holds terrain data with a reference count that callers raise and lower by hand. The count starts
 * at zero, changes by one per call, and nothing here acts on its value.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Integrity.Utils;
using Integrity.Terrain;

namespace Integrity.Noise
{
	public class NoiseTerrain
	{
		#region Exported Variables
		
		public TerrainData TerrainData;
		
		#endregion
		
		#region Properties

		private int referenceCount;
		public int ReferenceCount
		{
			get { return this.referenceCount; }
		}
		
		#endregion

		#region Methods

		public void IncrementReferenceCount()
		{
			this.referenceCount++;
		}
		
		public void DecrementReferenceCount()
		{
			this.referenceCount--;
		}

		#endregion
	}
}
