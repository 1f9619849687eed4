using Integrity.AI;
using Integrity.Work;
using Integrity.Noise;
using Microsoft.Xna.Framework;
using Integrity.Component;
using Integrity.GameMap;
using Integrity.Material;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Cluster;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;
using Integrity.Utils;
using Integrity.Tree;
using LibNoise.Xna;
using Integrity.Screen;

namespace Integrity.Terrain
{
    /// <summary>
    /// Settings for loading one terrain patch: the terrain and material noise keys, and the centre
    /// point.
    /// </summary>
    public class TerrainLoadBehaviorDescription : BehaviorDescription
    {
        public TerrainId TerrainId;
        public NoiseId SandId;
        public NoiseId GrassId;
        public NoiseId RockId;
        public NoiseId SnowId;
        public Vector3 Center;

        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            TerrainLoadBehaviorDescription ltbd = (TerrainLoadBehaviorDescription)bd;
            TerrainId = ltbd.TerrainId;
            SandId = ltbd.SandId;
            GrassId = ltbd.GrassId;
            RockId = ltbd.RockId;
            SnowId = ltbd.SnowId;
            Center = ltbd.Center;
        }
    
    }

    /// <summary>
    /// Pool of 20 TerrainData objects, all made with the same size, scale and bumpiness, and
    /// created up front.
    /// </summary>
    public class TerrainDataFactory : Factory<TerrainData>
    {
        int width;
        int height;
        float scale;
        float bumpiness;
        public TerrainDataFactory(int width, 
            int height, 
            float scale, 
            float bumpiness) : base(20)
        {
            this.width = width;
            this.height = height;
            this.scale = scale;
            this.bumpiness = bumpiness;
            // Runs after the fields are set, because Create reads them.
            PopulateCache();
        }
        protected override TerrainData Create()
        {
            return new TerrainData(ScreenManager.Instance.Game, width, height, scale, bumpiness);
        }
    }
}
