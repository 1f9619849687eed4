/*
 * Holds one texture. Copy copies the base fields and then the Texture reference, so both
 * descriptions point at the same Texture2D.
 */
using Integrity.Component;
using Integrity.GameMap;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Noise;

namespace Integrity.Noise
{
	public class MipMapCreatorComponentDescription : IntegrityDescription 
	{
		public Texture2D Texture;
		
		#region Methods
		
		public override void Copy(IntegrityDescription id) 
		{
			base.Copy(id);
			MipMapCreatorComponentDescription desc = (MipMapCreatorComponentDescription)id;
			this.Texture = desc.Texture;
		}
		#endregion	
	}
}
