using System.Collections.Generic;
using IntegrityModelBS;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Camera;
using Integrity.Screen;
using Integrity.GameMap;

namespace Integrity.Component
{
    /// <summary>
    /// Can display models without having Animation Data.
    /// </summary>
    public class TexturedComponent : MapComponent
    {
        private TexturedComponentDescription drawDescription
        {
            get { return (TexturedComponentDescription)DescriptionContainer.DrawDescription; }
        }

        private Model model;

        /// <summary>
        /// Each of the three descriptions gets its own instance. Bounding sphere values are later
        /// copied between them, not shared.
        /// </summary>
        public TexturedComponent()
        {
            DescriptionContainer.WorkDescription = new TexturedComponentDescription();
            DescriptionContainer.UpdateDescription = new TexturedComponentDescription();
            DescriptionContainer.DrawDescription = new TexturedComponentDescription();
        }

        public override void Initialize(IntegrityDescription description)
        {
            base.Initialize(description);
            TexturedComponentDescription workDescription = (TexturedComponentDescription)DescriptionContainer.WorkDescription;

            // The model is requested from Work so we need to use the temporary content manager.
            this.model = ScreenManager.Instance.TempContentManager.Load<Model>(workDescription.ModelName);

            // The custom effect needs to be temporary as well.
            Effect effect = ScreenManager.Instance.TempContentManager.Load<Effect>("Effects/texturedModel");

            // Set the custom effect for each mesh.
            foreach (ModelMesh mesh in this.model.Meshes)
            {
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    // Every mesh part gets the same effect instance, so a parameter set on it is
                    // seen by all parts.
                    meshPart.Effect = effect;
                }
            }

            // Look up our custom model information using the Tag property.
            Dictionary<string, object> tag = (Dictionary<string, object>)this.model.Tag;
            // Without the tag the method returns early. The model and effect stay assigned, but
            // the bounding spheres keep their default values.
            if (tag == null)
            {
                System.Console.WriteLine("WARNING:  Model.Tag is not set correctly. Make sure your model was built using the custom Integrity model processor.");
                return;
            }
            else
            {
                // The tag must hold a "BoundingSphere" entry; a missing key throws.
                ModelBoundingSphere modelBoundingSphere = (ModelBoundingSphere)tag["BoundingSphere"];
                MapComponentDescription cd = (MapComponentDescription)DescriptionContainer.WorkDescription;
                // OriginBoundingSphere keeps the untransformed sphere, so ModelBoundingSphere can
                // be recomputed from it whenever the world matrix changes.
                cd.OriginBoundingSphere.Copy(modelBoundingSphere);
                cd.ModelBoundingSphere.Copy(modelBoundingSphere);
                // We need to update the bounding sphere since we might have already set the world matrix.
                cd.ModelBoundingSphere.Update(cd.OriginBoundingSphere, ref cd.World);

                MapComponentDescription ud = (MapComponentDescription)DescriptionContainer.UpdateDescription;
                // The update and draw descriptions receive the already transformed sphere, so all
                // three agree after initialization.
                ud.ModelBoundingSphere.Copy(cd.ModelBoundingSphere);

                MapComponentDescription dd = (MapComponentDescription)DescriptionContainer.DrawDescription;
                dd.ModelBoundingSphere.Copy(cd.ModelBoundingSphere);
            }
        }

        public override void Draw(string technique)
        {
            base.Draw(technique);
            // i counts mesh effects across all meshes in order. drawDescription.Textures therefore
            // needs at least that many entries, or the indexing throws.
            int i = 0;

            // Draw the custom model.
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    // technique must name a technique of Effects/texturedModel. Each parameter
                    // name below must exist in that effect, or the lookup yields null and SetValue
                    // throws.
                    effect.CurrentTechnique = effect.Techniques[technique];
                    effect.Parameters["LightDirection"].SetValue(playScreenService.LightDirection);
                    effect.Parameters["LightView"].SetValue(playScreenService.LightView);
                    effect.Parameters["LightColor"].SetValue(playScreenService.LightColor);
                    effect.Parameters["AmbientColor"].SetValue(ScreenManager.Instance.GameDescription.AmbientColor);
                    effect.Parameters["Texture"].SetValue(drawDescription.Textures[i]);
                    
                    // Set the world matrix as the world matrix of the TextureComponent.
                    effect.Parameters["World"].SetValue(drawDescription.World);

                    // Set the view matrix as the lookat of the camera service.
                    effect.Parameters["View"].SetValue(cameraService.DrawDescription.View);

                    // Set the projection of the camera.
                    effect.Parameters["Projection"].SetValue(cameraService.DrawDescription.Projection);

                    // Fog
                    effect.Parameters["FogStart"].SetValue(playScreenService.FogStart);
                    effect.Parameters["FogEnd"].SetValue(playScreenService.FogEnd);
                    effect.Parameters["FogColor"].SetValue(playScreenService.FogColorTransparent);

                    //  The position of the camera.
                    effect.Parameters["EyePosition"].SetValue(cameraService.DrawDescription.Position);
                    ++i;
                }
                // The mesh is drawn only after every effect on it has its parameters set for this
                // frame.
                mesh.Draw();
            }
        }
    }
}
