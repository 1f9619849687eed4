/*
 * Adds a texture name and a normal map name to the 2D draw settings; Copy copies both after the
 * base fields.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Integrity.Component
{
	public class ImageNormalComponentDescription : DrawComponent2DDescription 
	{
		public String ImageName;
		public String NormalMapName;
		
		public override void Copy(IntegrityDescription id) 
		{
			base.Copy(id);
			ImageNormalComponentDescription desc = (ImageNormalComponentDescription)id;
			this.ImageName = desc.ImageName;
			this.NormalMapName = desc.NormalMapName;
		}
	}
}
