/*
 * Hands a texture to a MipMapCreatorComponent and, once the component has rendered it, stores the
 * component's render target as the mip-map texture of a noise entry. Initialize gives the
 * component its source texture. AddChildren puts the component in the global screen's 3D draw
 * batch so that it gets drawn, and RemoveChildren takes it out again. Update polls the component
 * on each cycle. When the component reports ready, Update passes the render target to
 * NoiseContentManager under NoiseId and removes the behavior from the global screen.
 */
namespace Integrity.Noise
{
    using Integrity.AI;
    using Integrity.Screen;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;

    public class MipMapCreatorBehavior : Behavior
    {
        private MipMapCreatorComponent component;

        public MipMapCreatorBehavior()
        {
            base.Description = new MipMapCreatorBehaviorDescription();
            this.component = new MipMapCreatorComponent();
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            ScreenManager.Instance.GlobalScreen.DrawBatch3D.Add(this.component);
            base.UpdateFlag = true;
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            MipMapCreatorBehaviorDescription description = (MipMapCreatorBehaviorDescription) base.Description;
            MipMapCreatorComponentDescription componentDescription = new MipMapCreatorComponentDescription();
            componentDescription.Texture = description.Texture;
            this.component.Initialize(componentDescription);
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            ScreenManager.Instance.GlobalScreen.DrawBatch3D.Remove(this.component);
        }

        public override void Update()
        {
            base.Update();
            if (this.component.IsReady)
            {
                MipMapCreatorBehaviorDescription description = (MipMapCreatorBehaviorDescription) base.Description;
                NoiseContentManager.Instance.SetMipMapTexture(description.NoiseId, this.component.RenderTarget, this);
                ScreenManager.Instance.GlobalScreen.Remove(this);
            }
            // Set on every cycle, including the one that removes the behavior, so polling goes on
            // until the component is ready.
            base.UpdateFlag = true;
        }
    }
}
