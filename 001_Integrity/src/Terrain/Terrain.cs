/*
 * Draws a terrain mesh with the terrain effect, passing in sand, grass, rock and snow textures
 * together with the play screen's light and fog. Its work, update and draw descriptions are
 * separate TerrainDescription objects. Initialize takes the four textures from the work
 * description. Draw uses the draw description's world matrix and buffers along with the camera's
 * draw description. TerrainHeightMap reads the update description, and Dispose frees the draw
 * description's buffers.
 */
namespace Integrity.Terrain
{
    using Integrity.Camera;
    using Integrity.Component;
    using Integrity.Screen;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;

    public class Terrain : DrawComponent3D
    {
        private Effect effect;
        private Matrix world;
        private Texture2D sandMap;
        private Texture2D grassMap;
        private Texture2D rockMap;
        private Texture2D snowMap;

        public Terrain()
        {
            base.DescriptionContainer.WorkDescription = new TerrainDescription();
            base.DescriptionContainer.UpdateDescription = new TerrainDescription();
            base.DescriptionContainer.DrawDescription = new TerrainDescription();
            this.world = Matrix.CreateTranslation(Vector3.Zero);
            // ContentManager returns the same Effect instance for the same asset name, so every
            // terrain shares it and Draw sets all parameters again on each call.
            this.effect = base.Game.Content.Load<Effect>("Effects/terrainEffect");
            base.DrawOrder = 900;
        }

        public override void Dispose()
        {
            base.Dispose();
            // Only the draw description's vertex and index buffers are disposed here.
            this.drawDescription.TerrainData.TerrainVertexBuffer.Dispose();
            this.drawDescription.TerrainData.TerrainIndexBuffer.Dispose();
        }

        public override void Draw(string technique)
        {
            base.Draw(technique);
            GraphicsDevice graphicsDevice = base.Game.GraphicsDevice;
            TerrainDescription drawDescription = (TerrainDescription) base.DescriptionContainer.DrawDescription;
            CameraComponentDescription cameraDescription = base.cameraService.DrawDescription;
            // An ObjectDisposedException from a disposed buffer, texture or effect ends the draw
            // for this call without being rethrown.
            try
            {
                this.effect.CurrentTechnique = this.effect.Techniques[technique];
                this.effect.Parameters["World"].SetValue(drawDescription.World);
                this.effect.Parameters["View"].SetValue(cameraDescription.View);
                this.effect.Parameters["Projection"].SetValue(cameraDescription.Projection);
                this.effect.Parameters["LightDirection"].SetValue(base.playScreenService.LightDirection);
                this.effect.Parameters["LightColor"].SetValue(base.playScreenService.LightColor);
                this.effect.Parameters["AmbientColor"].SetValue(ScreenManager.Instance.GameDescription.AmbientColor);
                this.effect.Parameters["sandMap"].SetValue(this.sandMap);
                this.effect.Parameters["grassMap"].SetValue(this.grassMap);
                this.effect.Parameters["rockMap"].SetValue(this.rockMap);
                this.effect.Parameters["snowMap"].SetValue(this.snowMap);
                this.effect.Parameters["FogStart"].SetValue(base.playScreenService.FogStart);
                this.effect.Parameters["FogEnd"].SetValue(base.playScreenService.FogEnd);
                this.effect.Parameters["FogColor"].SetValue(base.playScreenService.FogColor);
                this.effect.Parameters["EyePosition"].SetValue(cameraDescription.Position);
                TerrainData terrainData = drawDescription.TerrainData;
                // The buffers are bound inside the loop, before each pass draws, so every pass in
                // the technique renders the whole mesh.
                foreach (EffectPass pass in this.effect.CurrentTechnique.Passes)
                {
                    pass.Apply();
                    graphicsDevice.Indices = terrainData.TerrainIndexBuffer;
                    graphicsDevice.SetVertexBuffer(terrainData.TerrainVertexBuffer);
                    // Draws PrimitiveCount triangles from the start of the index buffer, which
                    // must hold 3 × PrimitiveCount indices into the first NumberOfVertices
                    // vertices. For example, a 129 × 129 grid has 16641 vertices and 2 × 128 × 128
                    // = 32768 triangles.
                    graphicsDevice.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, terrainData.NumberOfVertices, 0, terrainData.PrimitiveCount);
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public override void Initialize(IntegrityDescription d)
        {
            base.Initialize(d);
            TerrainDescription workDescription = (TerrainDescription) base.DescriptionContainer.WorkDescription;
            // The textures are read only here, so later changes to the work description's textures
            // reach Draw only after Initialize runs again.
            this.sandMap = workDescription.SandTexture;
            this.grassMap = workDescription.GrassTexture;
            this.rockMap = workDescription.RockTexture;
            this.snowMap = workDescription.SnowTexture;
        }

        public TerrainHeightMap TerrainHeightMap
        {
            get
            {
                return this.updateDescription.TerrainData.HeightMap;
            }
        }

        private TerrainDescription updateDescription
        {
            get
            {
                return (TerrainDescription) base.DescriptionContainer.UpdateDescription;
            }
        }

        private TerrainDescription drawDescription
        {
            get
            {
                return (TerrainDescription) base.DescriptionContainer.DrawDescription;
            }
        }
    }
}
