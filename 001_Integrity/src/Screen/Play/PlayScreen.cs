/*
 * Runs the gameplay screen. It owns the map and a transform batcher, and holds the light and fog
 * settings that other code reads through the play screen service it registers. Initialize disposes
 * the previous play screen held in a static field, resets noise and ray-intersection state and
 * forces a collection. It then takes the map from the description or makes a new one, and sets up
 * the light's projection, view and direction. Dispose releases the map and drops the batcher.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Integrity.GameMap;
using Integrity.Component;
using Integrity.Collision;
using Integrity.Camera;
using Integrity.Noise;
using Integrity.Work;

namespace Integrity.Screen.Play
{
    /// <summary>
    /// Play Screen
    /// </summary>
    public class PlayScreen : GameScreen, IPlayScreenService
    {
        /// <summary>
        /// The light starts at this position, and Initialize aims it at (64, 0, 256) to build its
        /// view matrix and direction.
        /// </summary>
        protected Vector3 lightPosition = new Vector3(50, 300, 200);
        protected Vector3 lightColor = Color.White.ToVector3();

        protected float fogStart = 30;
        protected float fogEnd = 55;
        protected Vector4 fogColor = Color.Wheat.ToVector4();

        private Map map;

        private TransformBatcher transformBatcher;

        protected Vector3 lightDirection;
        protected Matrix lightProjection;
        protected Matrix lightView;

        /// <summary>
        /// Copy of fogColor with alpha zero; the constructor and the FogColor setter both rebuild
        /// it, so it keeps the fog's RGB.
        /// </summary>
        protected Vector4 fogColorTransparent;

        /// <summary>
        /// The most recently initialized play screen, kept statically so that the next Initialize
        /// can dispose it before building a new map.
        /// </summary>
        private static PlayScreen prevPlayScreen;

        /// <summary>
        /// Construct a new play screen
        /// </summary>
        public PlayScreen()
            : base()
        {
            this.Description = new PlayScreenDescription();    

            // Keeps Wheat's RGB but sets W to 0, making the color fully transparent.
            fogColorTransparent = fogColor;
            fogColorTransparent.W = 0;

            SkyColor = Color.AliceBlue.ToVector4();
        }

        public Map Map
        {
            get { return map; }
        }

        public Vector3 LightPosition
        {
            get
            {
                return lightPosition;
            }
            set
            {
                lightPosition = value;
            }
        }

        public Vector3 LightDirection
        {
            get
            {
                return lightDirection;
            }
            set
            {
                lightDirection = value;
            }
        }

        public Vector3 LightColor
        {
            get
            {
                return lightColor;
            }
            set
            {
                lightColor = value;
            }
        }

        /// <summary>
        /// Has no setter; Initialize is the only place the projection is assigned.
        /// </summary>
        public Matrix LightProjection
        {
            get
            {
                return lightProjection;
            }
        }

        public Matrix LightView
        {
            get
            {
                return lightView;
            }
            set
            {
                lightView = value;
            }
        }

        public float FogStart
        {
            get
            {
                return fogStart;
            }
            set
            {
                fogStart = value;
            }
        }

        public float FogEnd
        {
            get
            {
                return fogEnd;
            }
            set
            {
                fogEnd = value;
            }
        }

        public Vector4 FogColor
        {
            get
            {
                return fogColor;
            }
            set
            {
                fogColor = value;
                fogColorTransparent = fogColor;
                fogColorTransparent.W = 0;
            }
        }

        public Vector4 FogColorTransparent
        {
            get
            {
                return fogColorTransparent;
            }
        }

        public Vector4 SkyColor { get; set; }


        /// <summary>
        /// Casts Description, which the constructor sets to a PlayScreenDescription; assigning a
        /// Description of another type would make this cast throw.
        /// </summary>
        private PlayScreenDescription playScreenDescription
        {
            get
            {
                return (PlayScreenDescription)this.Description;
            }
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="gsd">Description to initialize with</param>
        public override void Initialize(GameScreenDescription gsd)
        {
            base.Initialize(gsd);

            // IMPORTANT:  I know this - is terrible, but this is the quickest
            // way to make sure that we dispose all of our available resources
            // for noise both in native and managed so we dont overload the
            // xbox memory.  Since the collection for the asynchronous map is not
            // set until almost half way through the creation of the bumpy map
            // it is required to manualy set this static garbage to null
            if (prevPlayScreen != null)
            {
                prevPlayScreen.Dispose();
                NoiseContentManager.Reset();
                WorkEventRayIntersection.Reset();
                GC.Collect();
            }

            // Recorded only after the cleanup above, so the check never disposes the screen that
            // is being initialized.
            prevPlayScreen = this;

            IntegrityModelBS.ModelBoundingSphere.ResetFactory();

            // A description without a map gets a new Map; otherwise the supplied map is used, and
            // this screen's Dispose will dispose it later.
            if (playScreenDescription.Map == null)
            {
                map = new Map();
            }
            else
            {
                map = playScreenDescription.Map;
            }


            transformBatcher = new TransformBatcher();
            transformBatcher.AddToScreen(this);

            // 45 degree field of view at the viewport's aspect ratio, with a near plane of 1 and a
            // far plane of 1000.
            lightProjection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), Game.GraphicsDevice.Viewport.AspectRatio, 1.0f, 1000.0f);
            lightView = Matrix.CreateLookAt(lightPosition, new Vector3(64, 0, 256), Vector3.Up);
            // The light shines from its position toward the point its view looks at.
            lightDirection = Vector3.Normalize(new Vector3(64, 0, 256) - lightPosition);

            // Registers this screen as IPlayScreenService, so components can reach the map, light
            // and fog values through the services.
            Services.AddService(typeof(IPlayScreenService), this);
        }

        public override void Dispose()
        {
            base.Dispose();
            transformBatcher = null;

            // Disposes the map even when it came from the description, so a map passed in that way
            // must not be reused after this screen is disposed.
            if (map != null)
            {
                map.Dispose();
            }
            map = null;
        }


        /// <summary>
        /// Builds a 55 degree perspective projection from the viewport's aspect ratio, with a near
        /// plane of 0.01 and a far plane of 200; the result depends on the viewport alone.
        /// </summary>
        private static Matrix CalcLightProjection(Vector3 lightPos, BoundingSphere bounds, Viewport viewport)
        {
            return Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(55.0f),
                                                                 viewport.AspectRatio, 0.01f, 200f);
        }

        /// <summary>
        /// Returns the angle in radians as Acos of the dot product over the product of the lengths.
        /// For (1,0,0) and (0,1,0) the dot is 0, giving pi/2. A zero-length vector makes both terms
        /// 0, so the result is NaN.
        /// </summary>
        private static double AngleBetweenVectors(Vector3 first, Vector3 second)
        {
            float dot = Vector3.Dot(first, second);
            float mag = first.Length() * second.Length();

            return Math.Acos(dot / mag);
        }
    }
}
