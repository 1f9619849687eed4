/*
 * Places a tree trunk on the map. It sets up bounding spheres from the tree model, draws the trunk
 * with light and fog settings from the play screen service, and treats the trunk as visible within
 * a set distance of the camera.
 */
using Integrity.AI;
using Integrity.Cluster;
using Integrity.Screen;
using Integrity.GameMap;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Integrity.Debug;
using Integrity.Noise;
using Integrity.Component;
using IntegrityModelBS;
using Integrity.Utils;
using LTreesLibrary.Trees;

namespace Integrity.Tree
{
    public class TreeTrunk : MapComponent
    {
        TreeTrunkDescription drawDescription
        {
            get { return (TreeTrunkDescription)DescriptionContainer.DrawDescription; }
        }

        public TreeTrunk()
        {
            // Draw, update and work each get their own description instance, so the bounding data
            // set in Initialize is held three times.
            this.DescriptionContainer.DrawDescription = new TreeTrunkDescription();
            this.DescriptionContainer.UpdateDescription = new TreeTrunkDescription();
            this.DescriptionContainer.WorkDescription = new TreeTrunkDescription();            
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override void Initialize(IntegrityDescription d)
        {
            base.Initialize(d);
            ModelBoundingSphere mbs = drawDescription.Tree.ModelBoundingSphere;
            MapComponentDescription mcd = (MapComponentDescription)DescriptionContainer.UpdateDescription;
            MapComponentDescription mcdw = (MapComponentDescription)DescriptionContainer.WorkDescription;
            // The work description keeps the model's untransformed sphere as its origin.
            mcdw.OriginBoundingSphere.Copy(mbs);

            drawDescription.ModelBoundingSphere.Copy(mbs);
            // The draw copy is moved into place by World and only then copied to the update and
            // work descriptions, so all three hold the placed sphere.
            drawDescription.ModelBoundingSphere.Update(mbs, ref drawDescription.World);

            mcd.ModelBoundingSphere.Copy(drawDescription.ModelBoundingSphere);
            mcdw.ModelBoundingSphere.Copy(drawDescription.ModelBoundingSphere);
        }

        public override void Draw(string technique)
        {
            base.Draw(technique);
            Effect effect = drawDescription.Tree.TrunkEffect;
            // The technique is picked by name on every draw, so the caller chooses it each time.
            effect.CurrentTechnique = effect.Techniques[technique];

            // Every parameter name here must exist in the trunk effect.
            effect.Parameters["LightDirection"].SetValue(playScreenService.LightDirection);
            effect.Parameters["LightProjection"].SetValue(playScreenService.LightProjection);
            effect.Parameters["LightView"].SetValue(playScreenService.LightView);
            effect.Parameters["LightColor"].SetValue(playScreenService.LightColor);
            effect.Parameters["AmbientColor"].SetValue(ScreenManager.Instance.GameDescription.AmbientColor);
            effect.Parameters["FogStart"].SetValue(playScreenService.FogStart);
            effect.Parameters["FogEnd"].SetValue(playScreenService.FogEnd);
            effect.Parameters["FogColor"].SetValue(playScreenService.FogColorTransparent);
            effect.Parameters["EyePosition"].SetValue(cameraService.DrawDescription.Position);

            drawDescription.Tree.DrawTrunk(drawDescription.World, cameraService.DrawDescription.View, cameraService.DrawDescription.Projection);
        }

        public override bool IsVisible()
        {
            bool visible = false;
            // Falls back to distance when the base check says no: with a VisibleDistance of 500, a
            // trunk 320 units from the camera is visible.
            if (!base.IsVisible())
            {
                Vector3 pos = drawDescription.World.Translation;
                float dist = GeometryHelper.Distance(ref pos, ref cameraService.DrawDescription.Position);
                if (dist < drawDescription.VisibleDistance)
                {
                    visible = true;
                }
            }
            else
            {
                visible = true;
            }
            return visible;
        }

        protected virtual float GetBoneRadius(TreeBone mb)
        {                       
            // Every bone gets the same radius of 4; subclasses can override this.
            return 4.0f;
        }
    }
}
