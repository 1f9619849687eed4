#region Using Directives

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Component;
using Integrity.Screen;
#endregion

namespace Integrity.ParticleSystem
{
    /// <summary>
    /// Custom particle system class, encapsulating all the fiery goodness.
    /// </summary>
    public class ParticleSystemComponent : DrawComponent3D
    {
        /// <summary>
        /// GPU particle system: each particle is a quad of four vertices in a ring buffer, animated
        /// in the vertex shader from its spawn time.
        /// </summary>
        Effect particleEffect;
        DynamicVertexBuffer vertexBuffer;
        IndexBuffer indexBuffer;
        EffectParameter effectViewParameter;
        EffectParameter effectProjectionParameter;
        EffectParameter effectViewportScaleParameter;
        EffectParameter effectTimeParameter;

        /// <summary>
        /// Particle data and the active, new and free ring indices come from the draw description.
        /// </summary>
        public ParticleSystemComponentDescription DrawDescription { get { return (ParticleSystemComponentDescription)DescriptionContainer.DrawDescription; } }

        public ParticleSystemComponent()
            : base()
        {
            DescriptionContainer.DrawDescription = new ParticleSystemComponentDescription();
            DescriptionContainer.UpdateDescription = new ParticleSystemComponentDescription();
            DescriptionContainer.WorkDescription = new ParticleSystemComponentDescription();
            DrawOrder = 1000000;
        }

        /// <summary>
        /// Initialize component
        /// </summary>
        public override void Initialize(IntegrityDescription d)
        {
            base.Initialize(d);

            ParticleVertex [] particles = DrawDescription.Particles;

            // Corner offsets say which corner of the quad each vertex is; the shader grows it into
            // a camera-facing square. The Particles array must hold at least MaxParticles * 4
            // entries.
            for (int i = 0; i < DrawDescription.MaxParticles; i++)
            {
                particles[i * 4].Corner = new Microsoft.Xna.Framework.Graphics.PackedVector.Short2(-1, -1);
                particles[i * 4 + 1].Corner = new Microsoft.Xna.Framework.Graphics.PackedVector.Short2(1, -1);
                particles[i * 4 + 2].Corner = new Microsoft.Xna.Framework.Graphics.PackedVector.Short2(1, 1);
                particles[i * 4 + 3].Corner = new Microsoft.Xna.Framework.Graphics.PackedVector.Short2(-1, 1);
            }

            // Load the particle effect.
            LoadParticleEffect();

            // Create a dynamic vertex buffer.

            vertexBuffer = new DynamicVertexBuffer(GraphicsDevice,
                                                          ParticleVertex.VertexDeclaration,
                                                          DrawDescription.MaxParticles * 4,
                                                          BufferUsage.WriteOnly);

            // Create and populate the index buffer.
            ushort[] indices = new ushort[DrawDescription.MaxParticles * 6];

            for (int i = 0; i < DrawDescription.MaxParticles; i++)
            {
                indices[i * 6 + 0] = (ushort)(i * 4 + 0);
                indices[i * 6 + 1] = (ushort)(i * 4 + 1);
                indices[i * 6 + 2] = (ushort)(i * 4 + 2);

                indices[i * 6 + 3] = (ushort)(i * 4 + 0);
                indices[i * 6 + 4] = (ushort)(i * 4 + 2);
                indices[i * 6 + 5] = (ushort)(i * 4 + 3);
            }

            indexBuffer = new IndexBuffer(GraphicsDevice, typeof(ushort),
                                          indices.Length, BufferUsage.WriteOnly);

            indexBuffer.SetData(indices);
        }

        /// <summary>
        /// Helper for loading and initializing the particle effect.
        /// </summary>
        private void LoadParticleEffect()
        {
            Effect effect = Game.Content.Load<Effect>("Effects/Particles/ParticleEffect");

            // If we have several particle systems, the content manager will return
            // a single shared effect instance to them all. But we want to preconfigure
            // the effect with parameters that are specific to this particular
            // particle system. By cloning the effect, we prevent one particle system
            // from stomping over the parameter settings of another.

            particleEffect = effect.Clone();

            EffectParameterCollection parameters = particleEffect.Parameters;

            // Look up shortcuts for parameters that change every frame.
            effectViewParameter = parameters["View"];
            effectProjectionParameter = parameters["Projection"];
            effectViewportScaleParameter = parameters["ViewportScale"];
            effectTimeParameter = parameters["CurrentTime"];

            // Set the values of parameters that do not change.
            parameters["Duration"].SetValue((float)DrawDescription.Duration.TotalSeconds);
            parameters["DurationRandomness"].SetValue(DrawDescription.DurationRandomness);
            parameters["Gravity"].SetValue(DrawDescription.Gravity);
            parameters["EndVelocity"].SetValue(DrawDescription.EndVelocity);
            parameters["MinColor"].SetValue(DrawDescription.MinColor.ToVector4());
            parameters["MaxColor"].SetValue(DrawDescription.MaxColor.ToVector4());

            parameters["RotateSpeed"].SetValue(new Vector2(DrawDescription.MinRotateSpeed, DrawDescription.MaxRotateSpeed));
            parameters["StartSize"].SetValue(new Vector2(DrawDescription.MinStartSize, DrawDescription.MaxStartSize));
            parameters["EndSize"].SetValue(new Vector2(DrawDescription.MinEndSize, DrawDescription.MaxEndSize));

            // Load the particle texture, and set it to be the currently
            // active texture for this particle system.

            Texture2D texture = Game.Content.Load<Texture2D>(DrawDescription.TextureName);

            parameters["Texture"].SetValue(texture);
        }
        /// <summary>
        /// Draws the particle system.
        /// </summary>
        public override void Draw(string technique)
        {
            base.Draw(technique);
            // Particles draw only in the basic 3D pass and add nothing to other techniques.
            if (technique != DrawBatch3DDescription.DRAW3D_BASIC)
                return;
            GraphicsDevice device = Game.GraphicsDevice;

            // Restore the vertex buffer contents if the graphics device was lost.
            if (vertexBuffer.IsContentLost)
            {
                vertexBuffer.SetData(DrawDescription.Particles);
            }

            // If there are any particles waiting in the newly added queue,
            // we'd better upload them to the GPU ready for drawing.
            int firstFreeParticle = DrawDescription.FirstFreeParticle;
            int firstNewParticle = DrawDescription.FirstNewParticle;

            if (firstNewParticle != firstFreeParticle)
            {
                AddNewParticlesToVertexBuffer();
            }

            // If there are any active particles, draw them now!
            int firstActiveParticle = DrawDescription.FirstActiveParticle;

            // The ring is empty when the active and free indices are equal.
            if (firstActiveParticle != firstFreeParticle)
            {
                device.BlendState = DrawDescription.BlendState;
                // DepthRead tests against depth without writing it, so blended particles hide
                // behind scenery but do not hide one another.
                device.DepthStencilState = DepthStencilState.DepthRead;

                // Set the camera matrices, the viewport size needed to convert
                // particle sizes into screen space point sizes, and the current
                // time that all the vertex shader particle animation is keyed off.
                effectViewParameter.SetValue(cameraService.DrawDescription.View);
                effectProjectionParameter.SetValue(cameraService.DrawDescription.Projection);
                // X is scaled by the aspect ratio and Y is negated to turn projected positions
                // into screen-space sizes.
                effectViewportScaleParameter.SetValue(new Vector2(0.5f / device.Viewport.AspectRatio, -0.5f));
                effectTimeParameter.SetValue(DrawDescription.CurrentTime);

                // Set the particle vertex and index buffer.
                device.SetVertexBuffer(vertexBuffer);
                device.Indices = indexBuffer;

                // Draw the particles. Each particle uses up 4 vertices.
                foreach (EffectPass pass in particleEffect.CurrentTechnique.Passes)
                {
                    pass.Apply();

                    // Active particles in one run take one draw; when the run wraps past the end
                    // of the ring it takes two, the tail and then the head. For example, with 100
                    // particles, active 90 and free 5, it draws 90 to 99 and then 0 to 4.
                    if (firstActiveParticle < firstFreeParticle)
                    {
                        device.DrawIndexedPrimitives(PrimitiveType.TriangleList,
                                                      0, firstActiveParticle * 4, (firstFreeParticle - firstActiveParticle) * 4,
                                                      firstActiveParticle * 6, (firstFreeParticle - firstActiveParticle) * 2);
                    }
                    else
                    {
                        device.DrawIndexedPrimitives(PrimitiveType.TriangleList,
                                                      0, firstActiveParticle * 4, (DrawDescription.MaxParticles - firstActiveParticle) * 4,
                                                      firstActiveParticle * 6, (DrawDescription.MaxParticles - firstActiveParticle) * 2);
                        if (firstFreeParticle > 0)
                        {
                            device.DrawIndexedPrimitives(PrimitiveType.TriangleList,
                                                          0, 0, firstFreeParticle * 4,
                                                          0, firstFreeParticle * 2);
                        }
                    }
                }

                // Restores the states this draw changed so that later drawing is not affected.
                device.DepthStencilState = DepthStencilState.Default;
                device.BlendState = BlendState.AlphaBlend;
            }
        }
        public override bool IsVisible()
        {
            return true;
        }

        /// <summary>
        /// Helper for uploading new particles from our managed
        /// array to the GPU vertex buffer.
        /// </summary>
        void AddNewParticlesToVertexBuffer()
        {
            // 36 bytes per vertex; this must equal the size of ParticleVertex.VertexDeclaration or
            // the uploads will be misaligned.
            int stride = 36;
            
            int firstFreeParticle = DrawDescription.FirstFreeParticle;
            int firstNewParticle = DrawDescription.FirstNewParticle;

            if (firstNewParticle < firstFreeParticle)
            {
                // If the new particles are all in one consecutive range,
                // we can upload them all in a single call.
                vertexBuffer.SetData(firstNewParticle * stride * 4, DrawDescription.Particles,
                                     firstNewParticle * 4, (firstFreeParticle - firstNewParticle) * 4, stride,
                                     SetDataOptions.NoOverwrite);
            }
            else
            {
                // If the new particle range wraps past the end of the queue
                // back to the start, we must split them over two upload calls.
                vertexBuffer.SetData(firstNewParticle * stride * 4, DrawDescription.Particles,
                                     firstNewParticle * 4, (DrawDescription.MaxParticles - firstNewParticle) * 4, stride,
                                     SetDataOptions.NoOverwrite);
                if (firstFreeParticle > 0)
                {
                    vertexBuffer.SetData(0, DrawDescription.Particles,
                                          0, firstFreeParticle * 4, stride,
                                          SetDataOptions.NoOverwrite);
                }
            }
            // Everything up to the free index is now on the GPU, so nothing new remains.
            DrawDescription.FirstNewParticle = firstFreeParticle;
        }
    }
}
