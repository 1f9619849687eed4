/*
 * Settings for drawing a terrain patch: its data, four ground textures and a patch dimension
 * defaulting to 32, carried on top of the 3D draw description.
 */
using Microsoft.Xna.Framework.Graphics;
using Integrity.Component;

namespace Integrity.Terrain
{
    public class TerrainDescription
        : DrawComponent3DDescription
    {
        public TerrainData TerrainData;
        public short Dimension = 32;
        public Texture2D SandTexture;
        public Texture2D GrassTexture;
        public Texture2D RockTexture;
        public Texture2D SnowTexture;

        public TerrainDescription()
            : base()
        {
        }

        public override void Copy(IntegrityDescription id)
        {
            base.Copy(id);
            // The cast throws if id is not a TerrainDescription, and the textures are assigned by
            // reference rather than duplicated.
            TerrainDescription td = (TerrainDescription)id;
            this.TerrainData = td.TerrainData;
            this.SandTexture = td.SandTexture;
            this.GrassTexture = td.GrassTexture;
            this.RockTexture = td.RockTexture;
            this.SnowTexture = td.SnowTexture;
            this.Dimension = td.Dimension;
        }
    }
}
