/*
 * Loads one terrain patch. Its description names a terrain data id, up to four noise ids for the
 * sand, grass, rock and snow textures, and a center. Initialize chooses, for each texture, either
 * a generated noise texture or a stock texture from content, and sets up a load item that waits on
 * the terrain data and each generated texture. AddChildren starts those loads through
 * NoiseContentManager. When the load item reports back, TerrainLoadComplete gathers the results,
 * initializes the Terrain and marks the behavior complete. A pooled factory for fixed-size
 * TerrainData objects also lives here.
 */
using Integrity.AI;
using Integrity.Work;
using Integrity.Noise;
using Microsoft.Xna.Framework;
using Integrity.Component;
using Integrity.GameMap;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Cluster;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;
using Integrity.Utils;
using Integrity.Tree;
using LibNoise.Xna;
using Integrity.Screen;
using System.Collections.Generic;

namespace Integrity.Terrain
{
    public class TerrainLoadBehaviorDescription : BehaviorDescription
    {
        public TerrainId TerrainId;
        public NoiseId SandId;
        public NoiseId GrassId;
        public NoiseId RockId;
        public NoiseId SnowId;
        public Vector3 Center;

        /// <summary>
        /// Ids and Center are assigned, not cloned; the cast throws InvalidCastException for any
        /// other description type.
        /// </summary>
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

    public class TerrainDataFactory : Factory<TerrainData>
    {
        int width;
        int height;
        float scale;
        float bumpiness;
        /// <summary>
        /// The base constructor is given 20. PopulateCache runs only after the fields are set, so
        /// any object it creates through Create already uses the given width, height, scale and
        /// bumpiness.
        /// </summary>
        public TerrainDataFactory(int width, 
            int height, 
            float scale, 
            float bumpiness) : base(20)
        {
            this.width = width;
            this.height = height;
            this.scale = scale;
            this.bumpiness = bumpiness;
            PopulateCache();
        }
        protected override TerrainData Create()
        {
            // Each TerrainData is built against the game held by ScreenManager, using this
            // factory's fixed settings.
            return new TerrainData(ScreenManager.Instance.Game, width, height, scale, bumpiness);
        }
    }
}

namespace Integrity.Terrain
{
    public class TerrainLoadBehavior : Behavior
    {
        #region Public Properties

        public TerrainDescription TerrainDescription;

        public Terrain Terrain;

        private TerrainLoadBehaviorDescription description
        {
            get { return (TerrainLoadBehaviorDescription)Description; }
        }

        #endregion //Public Properties

        #region Private Properties

        private TerrainReadyBehavior terrainReady;

        private TextureReadyBehavior sandReady;

        private TextureReadyBehavior grassReady;

        private TextureReadyBehavior rockReady;

        private TextureReadyBehavior snowReady;

        private StateChange terrainLoadComplete;

        private BehaviorLoadItem terrainLoad;

        #endregion //Private Properties

        #region Constructors

        public TerrainLoadBehavior()
        {
            TerrainDescription = new TerrainDescription();
            // The offset applied to Center in Initialize is half this value on X and Z.
            TerrainDescription.Dimension = 32;

            Terrain = new Terrain();

            terrainLoadComplete = new StateChange(TerrainLoadComplete);
            terrainLoad = new BehaviorLoadItem();

            // TerrainLoadComplete is registered as the state-change handler for terrainLoad; it is
            // the step that finishes this behavior's loading.
            Register(terrainLoad, terrainLoadComplete);

            // Ready behaviors are created for all four textures, but only those whose id is set
            // are waited on or used.
            terrainReady = new TerrainReadyBehavior();
            sandReady = new TextureReadyBehavior();
            grassReady = new TextureReadyBehavior();
            rockReady = new TextureReadyBehavior();
            snowReady = new TextureReadyBehavior();

            Description = new TerrainLoadBehaviorDescription();
        }

        #endregion //Constructors

        #region Public Methods

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);

            // For example, a Center of (100, 0, 200) gives a translation of (84, 0, 216).
            TerrainDescription.World = 
                Matrix.CreateTranslation(description.Center +
                new Vector3(-16, 0, 16));

            BehaviorLoadItemDescription bld = new BehaviorLoadItemDescription();
            List<Behavior> bList = new List<Behavior>();
            bList.Add(terrainReady);

            // The same null checks on the four ids appear in Initialize, AddChildren and
            // TerrainLoadComplete, and they must stay in step. A set id adds a ready behavior to
            // wait on, starts its load and later supplies the texture; a null id loads the stock
            // texture here instead.
            if (description.SandId != null)
            {
                bList.Add(sandReady);
            }
            else
            {
                TerrainDescription.SandTexture = Game.Content.Load<Texture2D>
                    ("Textures/SandTerrain");
            }

            if (description.GrassId != null)
            {
                bList.Add(grassReady);
            }
            else
            {
                TerrainDescription.GrassTexture = Game.Content.Load<Texture2D>
                    ("Textures/GrassTerrain");
            }

            if (description.RockId != null)
            {
                bList.Add(rockReady);
            }
            else
            {
                TerrainDescription.RockTexture = Game.Content.Load<Texture2D>
                    ("Textures/RockTerrain");
            }

            if (description.SnowId != null)
            {
                bList.Add(snowReady);
            }
            else
            {
                TerrainDescription.SnowTexture = Game.Content.Load<Texture2D>
                    ("Textures/SnowTerrain");
            }

            bld.Serial = false;
            bld.LoadBehaviors = bList;
            bld.AddBehaviors = false;
            // terrainLoad is initialized here, before AddChildren adds it to the screen service.
            terrainLoad.Initialize(bld);
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            // The load item goes into the screen service first; then each load is requested with
            // the ready behavior that receives its result.
            screenService.Add(terrainLoad);

            if (description.SandId != null)
            {
                NoiseContentManager.Instance.LoadTexturePlanar(description.SandId, sandReady);
            }

            if (description.GrassId != null)
            {
                NoiseContentManager.Instance.LoadTexturePlanar(description.GrassId, grassReady);
            }

            if (description.RockId != null)
            {
                NoiseContentManager.Instance.LoadTexturePlanar(description.RockId, rockReady);
            }

            if (description.SnowId != null)
            {
                NoiseContentManager.Instance.LoadTexturePlanar(description.SnowId, snowReady);
            }
   
            // Terrain data is always requested, unlike the textures.
            NoiseContentManager.Instance.LoadTerrainData(description.TerrainId, terrainReady); 
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            screenService.Remove(terrainLoad);
        }

        #endregion //Public Methods

        #region Private Methods

        /// <summary>
        /// Copies each generated texture and the terrain data out of the ready behaviors, so it
        /// relies on every load listed in Initialize having finished. Setting Parent.UpdateFlag
        /// makes the parent's Update run on a later pass, and the state is then set to
        /// COMPLETE_STATE.
        /// </summary>
        private void TerrainLoadComplete(IBehaviorChild child)
        {
            if (description.SandId != null)
            {
                TerrainDescription.SandTexture = sandReady.NoiseTexture.Texture;
            }

            if (description.GrassId != null)
            {
                TerrainDescription.GrassTexture = grassReady.NoiseTexture.Texture;
            }

            if (description.RockId != null)
            {
                TerrainDescription.RockTexture = rockReady.NoiseTexture.Texture;
            }

            if (description.SnowId != null)
            {
                TerrainDescription.SnowTexture = snowReady.NoiseTexture.Texture;
            }

            TerrainDescription.TerrainData = terrainReady.NoiseTerrain.TerrainData;

            Terrain.Initialize(TerrainDescription);

            Parent.UpdateFlag = true;
            StateEntity.State = BehaviorState.COMPLETE_STATE;
        }

        #endregion //Private Methods
    }
}
