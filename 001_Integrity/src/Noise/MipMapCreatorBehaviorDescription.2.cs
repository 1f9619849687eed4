namespace Integrity.Noise
{
    using Integrity.AI;
    using Integrity.Component;
    using Integrity.Screen;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// The source texture to build mip-maps from and the noise id the result is stored under.
    /// </summary>
    public class MipMapCreatorBehaviorDescription : BehaviorDescription
    {
        public string NoiseId;
        public Texture2D Texture;

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            MipMapCreatorBehaviorDescription description = (MipMapCreatorBehaviorDescription) bd;
            this.NoiseId = description.NoiseId;
            this.Texture = description.Texture;
        }
    }
}
