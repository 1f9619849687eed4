/*
 * A map component for an animated skinned model. Initialize loads the model named in the draw
 * description and gives every mesh part its own copy of the skinned-model effect. It then builds
 * bounding spheres from the mesh bounds and from the bone positions of a named clip. Those spheres
 * go into all three descriptions, with the model sphere also moved by the draw world matrix. Draw
 * sets lighting, fog, camera, texture and bone parameters on every effect, and Dispose releases
 * the cloned effects and the descriptions.
 */
using System;
using Integrity.Component;
using Microsoft.Xna.Framework.Graphics;
using SkinnedModel;
using Integrity.Screen;
using Integrity.GameMap;
using Microsoft.Xna.Framework;

namespace Integrity.Skinned
{
    public class SkinnedComponent : MapComponent
    {
        public Model Model;
        public SkinningData SkinningData;
        private SkinnedComponentDescription drawDescription
        {
            get { return (SkinnedComponentDescription)DescriptionContainer.DrawDescription; }
        }

        public SkinnedComponent()
        {
            // Replaces the descriptions the base constructor created with skinned ones, which
            // still cast to MapComponentDescription wherever the base class reads them.
            DescriptionContainer.WorkDescription = new SkinnedComponentDescription();
            DescriptionContainer.UpdateDescription = new SkinnedComponentDescription();
            DescriptionContainer.DrawDescription = new SkinnedComponentDescription();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Only the effects are disposed, because each part received its own clone in
            // Initialize; the model itself came from the content manager and is only dereferenced.
            foreach (ModelMesh mesh in Model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    part.Effect.Dispose();
                }
            }
            SkinningData = null;
            Model = null;

            SkinnedComponentDescription scd = (SkinnedComponentDescription)DescriptionContainer.WorkDescription;
            scd.Dispose();
            scd = (SkinnedComponentDescription)DescriptionContainer.UpdateDescription;
            scd.Dispose();
            scd = (SkinnedComponentDescription)DescriptionContainer.DrawDescription;
            scd.Dispose();
        }

        public override void Initialize(IntegrityDescription description)
        {
            base.Initialize(description);            

            Model = ScreenManager.Instance.TempContentManager.Load<Model>(drawDescription.ModelName);
            Effect effect = ScreenManager.Instance.TempContentManager.Load<Effect>("Effects/skinnedModel");
            foreach (ModelMesh mesh in Model.Meshes)
            {
                foreach (ModelMeshPart part in mesh.MeshParts)
                {
                    // Each part gets an independent clone, so parameter values set on one
                    // component's effects are not shared with other components using the same
                    // loaded effect.
                    part.Effect = effect.Clone();
                }
            }

            IntegrityModelBS.ModelBoundingSphere mbs = drawDescription.ModelBoundingSphere;
            foreach (ModelMesh mesh in Model.Meshes)
            {
                // Starts from whatever Bounds the description already holds and grows it until it
                // encloses every mesh's sphere.
                mbs.Bounds = BoundingSphere.CreateMerged(mbs.Bounds, mesh.BoundingSphere);
            }

            // A second sphere with the same center and radius as the merged model sphere, which
            // also collects one small sphere per bounding bone.
            IntegrityModelBS.MeshBoundingSphere subMbs = new IntegrityModelBS.MeshBoundingSphere();
            subMbs.Bounds.Center = mbs.Bounds.Center;
            subMbs.Bounds.Radius = mbs.Bounds.Radius;            
            SkinningData = Model.Tag as SkinningData;
            
            // Skinned drawing needs the SkinningData stored in the model's Tag, so a model without
            // it is rejected here.
            if (SkinningData == null)
                throw new InvalidOperationException
                    ("This model does not contain a SkinningData tag.");
                        
            AnimationPlayer player = new AnimationPlayer(SkinningData);

            // Bone positions come from the clip named "Take 001", so the model must contain a clip
            // by that name.
            AnimationClip clip = SkinningData.AnimationClips["Take 001"];

            player.StartClip(clip);

            Matrix[] boneTransforms = player.GetWorldTransforms();           
            BoundingSphere temp;

            foreach (int i in SkinningData.BoundingBones)
            {
                temp.Center = boneTransforms[i].Translation;
                // Each bounding bone gets a sphere of fixed radius 1.75 around the bone's
                // translation in the clip's starting pose.
                temp.Radius = 1.75f;
                subMbs.SubMeshBounds.Add(temp);
            }

            mbs.MeshBounds.Add(subMbs);
                        
            MapComponentDescription mapUd = (MapComponentDescription)DescriptionContainer.UpdateDescription;            
            MapComponentDescription mapWd = (MapComponentDescription)DescriptionContainer.WorkDescription;
            
            // The origin spheres keep the untransformed bounds in all three descriptions; only
            // afterwards is mbs moved by the world matrix, and the moved copy becomes each
            // ModelBoundingSphere, so this order must be kept.
            mapUd.OriginBoundingSphere.Copy(mbs);
            mapWd.OriginBoundingSphere.Copy(mbs);
            drawDescription.OriginBoundingSphere.Copy(mbs);
            mbs.Update(mbs, ref drawDescription.World);
            mapUd.ModelBoundingSphere.Copy(mbs);
            mapWd.ModelBoundingSphere.Copy(mbs);
            drawDescription.ModelBoundingSphere.Copy(mbs);
        }

        /// <summary>
        /// Returns a fixed 0.75 for any bone; subclasses may override it.
        /// </summary>
        protected virtual float GetBoneRadius(ModelBone mb)
        {
            return 0.75f;
        }

        public override void Draw(string technique)
        {
            base.Draw(technique);

            int meshNum = 0;
            foreach (ModelMesh mesh in Model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // The effect must define a technique with the given name and every parameter
                    // set below.
                    effect.CurrentTechnique = effect.Techniques[technique];
                    effect.Parameters["LightPosition"].SetValue(playScreenService.LightPosition);
                    effect.Parameters["LightProjection"].SetValue(playScreenService.LightProjection);
                    effect.Parameters["LightView"].SetValue(playScreenService.LightView);
                    effect.Parameters["LightColor"].SetValue(playScreenService.LightColor);
                    effect.Parameters["AmbientColor"].SetValue(ScreenManager.Instance.GameDescription.AmbientColor);
                    effect.Parameters["Texture"].SetValue(drawDescription.Textures[meshNum]);
                    effect.Parameters["World"].SetValue(drawDescription.World);
                    effect.Parameters["View"].SetValue(cameraService.DrawDescription.View);
                    effect.Parameters["Projection"].SetValue(cameraService.DrawDescription.Projection);
                    effect.Parameters["FogStart"].SetValue(playScreenService.FogStart);
                    effect.Parameters["FogEnd"].SetValue(playScreenService.FogEnd);
                    effect.Parameters["FogColor"].SetValue(playScreenService.FogColor);
                    effect.Parameters["EyePosition"].SetValue(cameraService.DrawDescription.Position);
                    effect.Parameters["Bones"].SetValue(drawDescription.BindPoseBones);
                    // meshNum counts effects across all meshes rather than meshes, so Textures
                    // needs one entry per effect in model order; for example, two meshes with one
                    // part each read Textures[0] and Textures[1].
                    meshNum++;
                }
                mesh.Draw();
            }
        }

        public override bool IsAcceptableCellCompanion(MapCell cell, MapComponent gmc)
        {
            MapComponentDescription mcd1 = (MapComponentDescription)DescriptionContainer.WorkDescription;
            MapComponentDescription mcd2 = (MapComponentDescription)gmc.DescriptionContainer.WorkDescription;
            // Unlike the base version, which calls the wrapper's own Intersects, this compares the
            // raw BoundingSphere values.
            return !mcd1.ModelBoundingSphere.Bounds.Intersects(mcd2.ModelBoundingSphere.Bounds);
        }

        public override bool IsVisible()
        {
            // Frustum culling is skipped, so a skinned component always reports itself as visible.
            return true;
        }
    }
}
