/*
 * A 3D draw component for one tree's leaves, whose TreeLeavesDescription supplies the tree, a
 * world matrix and a visible distance. Initialize copies the tree's bounding sphere and transforms
 * it by the world matrix, so culling uses this instance's placement. IsVisible accepts leaves
 * inside the camera frustum, and outside it still accepts them when they are within the visible
 * distance. Draw sets the leaf effect's technique, light, fog and eye parameters from the play
 * screen and camera services before the tree draws its leaves.
 */
using Integrity.Component;
using Integrity.Camera;
using Integrity.Screen;
using Integrity.Utils;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using IntegrityModelBS;

namespace Integrity.Tree
{
    public class TreeLeaves : DrawComponent3D
    {
        #region Private Properties

        private TreeLeavesDescription drawDescription
        {
            get { return (TreeLeavesDescription)DescriptionContainer.DrawDescription; }
        }

        #endregion // Private Properties
        
        #region Public Properties

        public ModelBoundingSphere ModelBoundingSphere;

        #endregion // Public Properties

        #region Constructors

        public TreeLeaves()
            : base()
        {
            // Each description slot starts as a TreeLeavesDescription; drawDescription casts the
            // draw slot to that type.
            DescriptionContainer.DrawDescription = new TreeLeavesDescription();
            DescriptionContainer.UpdateDescription = new TreeLeavesDescription();
            DescriptionContainer.WorkDescription = new TreeLeavesDescription();
            ModelBoundingSphere = new ModelBoundingSphere();
        }

        #endregion // Constructors

        #region DrawComponent3D Implementation

        public override void Initialize(IntegrityDescription d)
        {
            base.Initialize(d);

            ModelBoundingSphere.Copy(drawDescription.Tree.ModelBoundingSphere);
            // The sphere is passed as both the target and the source, so it is transformed from
            // the values just copied.
            ModelBoundingSphere.Update(ModelBoundingSphere, ref drawDescription.World);
        }

        public override void AddedToScreen(IScreenService ss)
        {
            base.AddedToScreen(ss);
        }

        public override bool IsVisible()
        {
            bool isVisible = false;

            // A null cameraService gives false whatever the base check returns.
            if (base.IsVisible() && cameraService != null)
            {
                // Outside the frustum, leaves still count as visible when nearer than
                // VisibleDistance; for example, a distance of 40 with VisibleDistance 50 is
                // visible.
                if (!cameraService.DrawDescription.BoundingFrustrum.Intersects(ModelBoundingSphere.Bounds))
                {
                    Vector3 position = drawDescription.World.Translation;

                    float distance =
                        GeometryHelper.Distance(ref position,
                        ref cameraService.DrawDescription.Position);

                    if (distance < drawDescription.VisibleDistance)
                    {
                        isVisible = true;
                    }
                }
                else
                {
                    isVisible = true;
                }
            }
            return isVisible;
        }

        public override void Draw(string technique)
        {
            base.Draw(technique);

            Effect effect = drawDescription.Tree.LeafEffect;

            // The technique argument picks which of the leaf effect's techniques is used for this
            // draw.
            effect.CurrentTechnique = effect.Techniques[technique];

            effect.Parameters["LightDirection"].SetValue(playScreenService.LightDirection);
            effect.Parameters["LightColor"].SetValue(playScreenService.LightColor);
            effect.Parameters["AmbientColor"].SetValue(ScreenManager.Instance.GameDescription.AmbientColor);
            effect.Parameters["FogStart"].SetValue(playScreenService.FogStart);
            effect.Parameters["FogEnd"].SetValue(playScreenService.FogEnd);
            effect.Parameters["FogColor"].SetValue(playScreenService.FogColorTransparent);

            effect.Parameters["EyePosition"].SetValue(cameraService.DrawDescription.Position);

            // World places the leaves, and the view and projection come from the camera's draw
            // description.
            drawDescription.Tree.DrawLeaves(drawDescription.World,
                cameraService.DrawDescription.View, cameraService.DrawDescription.Projection);
        }

        #endregion // DrawComponent3D Implementation
    }
}
