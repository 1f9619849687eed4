/*
 * Draws a sky dome that follows the camera. Initialize loads the dome model and sky effect, puts
 * the effect on the first mesh part, and replaces the constructor's 17.58 scale with the
 * description's scale. Draw acts only for the basic 3D technique: it turns culling off, centres
 * the dome 50 units below the camera, sets view, projection, sky color, horizon (fog) color and
 * saturation on each mesh effect, draws the meshes, then sets counter-clockwise culling back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Camera;
using Integrity.Component;

namespace Integrity.Sky {
    public class SkySphere : DrawComponent3D {
        private Model dome;
        private Matrix[] modelTransforms;
        private Effect domeEffect;
        private Matrix scaleMatrix;
        private Matrix tempMatrix;
        private Vector3 tempPos;
        private SkySphereDescription drawDescription {
            get { return (SkySphereDescription)DescriptionContainer.DrawDescription; }

        }
        public SkySphere() {
            DescriptionContainer.WorkDescription = new SkySphereDescription();
            DescriptionContainer.UpdateDescription = new SkySphereDescription();
            DescriptionContainer.DrawDescription = new SkySphereDescription();
            scaleMatrix = Matrix.CreateScale(17.58f);
            DrawOrder = 100;
        }

        public override void Initialize(IntegrityDescription d) {
            base.Initialize(d);
            dome = Game.Content.Load<Model>("Models/SkySphere"); 
            modelTransforms = new Matrix[dome.Bones.Count];
            domeEffect = Game.Content.Load<Effect>("Effects/skySphereEffect");
            dome.Meshes[0].MeshParts[0].Effect = domeEffect;
            scaleMatrix = Matrix.CreateScale(drawDescription.Scale);
        }

       
        public override void Draw(string technique) {
            if (technique != DrawBatch3DDescription.DRAW3D_BASIC) {
                return;
            }
            base.Draw(technique);
            // With culling off, faces draw whatever their winding, including those seen from
            // inside the dome.
            Game.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
            CameraComponentDescription ccd = cameraService.DrawDescription;
            tempPos = ccd.Position;
            // A camera at Y = 120 puts the dome centre at Y = 70.
            tempPos.Y -= 50;
            Matrix.CreateTranslation(ref tempPos, out tempMatrix);
            foreach (ModelMesh mesh in dome.Meshes) {
                foreach (Effect effect in mesh.Effects) {
                    // Scale comes before translation in XNA's row-vector order, so the dome is
                    // scaled around its own origin and the offset is not scaled.
                    effect.Parameters["World"].SetValue(
                        scaleMatrix * tempMatrix
                    );
                    effect.Parameters["View"].SetValue(ccd.View);
                    effect.Parameters["Projection"].SetValue(ccd.Projection);
                    effect.Parameters["Color"].SetValue(playScreenService.SkyColor);
                    effect.Parameters["HorizonColor"].SetValue(playScreenService.FogColor);
                    effect.Parameters["Saturation"].SetValue(drawDescription.Saturation);
                }
                mesh.Draw();
            }
            Game.GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
        }
    }
}
