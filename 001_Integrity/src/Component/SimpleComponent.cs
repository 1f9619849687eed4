/*
 * A map component drawn as one loaded model with a single shader. Initialize loads the model named
 * by the work description and the simpleModel effect, then puts that effect on every mesh part. It
 * then reads the bounding sphere stored in the model's Tag and writes the transformed sphere into
 * the work, update and draw descriptions. Draw sets the lighting, fog, camera and world parameters
 * on each mesh effect on every call, then draws each mesh. Initialize must run before Draw,
 * because Draw uses the loaded model.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.GameMap;	
using Integrity.Screen.Play;
using System.Collections.Generic;
using IntegrityModelBS;
using Integrity.Screen;

namespace Integrity.Component
{
	public class SimpleComponent : MapComponent
	{
		protected Model model;
		
		#region Properties
		
		private SimpleComponentDescription description
		{
			get {return (SimpleComponentDescription)this.DescriptionContainer.DrawDescription;}
		}
		
		#endregion Properties

		#region instance methods
		
		public SimpleComponent() 
		{
			this.DescriptionContainer.WorkDescription = new SimpleComponentDescription();
			this.DescriptionContainer.UpdateDescription = new SimpleComponentDescription();
			this.DescriptionContainer.DrawDescription = new SimpleComponentDescription();
		}
		
		public override void Initialize(IntegrityDescription description)
		{
			SimpleComponentDescription temp = (SimpleComponentDescription)this.DescriptionContainer.WorkDescription;
			base.Initialize(description);
			//***********
			// Load the model
			this.model = ScreenManager.Instance.TempContentManager.Load<Model>(temp.ModelName);
			
			// ContentManager returns the same cached instance for the same asset name. Every
			// component loaded through this manager therefore shares one effect, and Draw must
			// reset all per-object parameters each time.
			Effect effect = ScreenManager.Instance.TempContentManager.Load<Effect>("Effects/simpleModel");
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    // Copy the effect
                    meshPart.Effect = effect;
                }
            }

            // A null Tag casts to null and is handled below; a Tag of another type would throw
            // InvalidCastException here.
            Dictionary<string, object> boundingSphereList = (Dictionary<string, object>)this.model.Tag;
			if (boundingSphereList == null)
			{
				System.Console.WriteLine("WARNING:  Model.Tag is not set correctly. Make sure your model was built using the custom Integrity model processor.");
				// Returning early leaves the model loaded and drawable, but all bounding spheres
				// keep their previous values.
				return;
			}
			//***********
			// Get the component bounding sphere
			// Scale the bounding sphere to account for the size of the object, and then
			// update the bounding sphere and the native bounding sphere with the object
			ModelBoundingSphere componentSphere = (ModelBoundingSphere)boundingSphereList["BoundingSphere"];
			MapComponentDescription workDescription = (MapComponentDescription)this.DescriptionContainer.WorkDescription;
			// OriginBoundingSphere keeps the untransformed sphere. ModelBoundingSphere is then
			// rebuilt from it using World.
			workDescription.OriginBoundingSphere.Copy(componentSphere);
			workDescription.ModelBoundingSphere.Copy(componentSphere);
			
			
			workDescription.ModelBoundingSphere.Update(workDescription.OriginBoundingSphere, ref workDescription.World);
			MapComponentDescription updateDescription = (MapComponentDescription)this.DescriptionContainer.UpdateDescription;
			// The update and draw descriptions receive copies of the transformed sphere, so all
			// three descriptions agree after Initialize.
			updateDescription.ModelBoundingSphere.Copy(workDescription.ModelBoundingSphere);
			MapComponentDescription drawDescription = (MapComponentDescription)this.DescriptionContainer.DrawDescription;
			drawDescription.ModelBoundingSphere.Copy(workDescription.ModelBoundingSphere);
		}
		
		public override void Draw(String technique)
		{
			base.Draw(technique);
			foreach (ModelMesh mesh in this.model.Meshes) 
			{
				foreach (Effect e in mesh.Effects) 
				{
					e.CurrentTechnique = e.Techniques[technique];
					e.Parameters["LightDirection"].SetValue(
						playScreenService.LightDirection
					);
					e.Parameters["LightColor"].SetValue(
						playScreenService.LightColor
					);
					e.Parameters["AmbientColor"].SetValue(
						ScreenManager.Instance.GameDescription.AmbientColor
					);
					e.Parameters["Color"].SetValue(
						description.Color
					);
					e.Parameters["World"].SetValue(
						this.description.World
					); 
					e.Parameters["View"].SetValue(
						this.cameraService.DrawDescription.View
					); 
					e.Parameters["Projection"].SetValue(
						this.cameraService.DrawDescription.Projection
					);
					e.Parameters["FogStart"].SetValue(
						playScreenService.FogStart
					);
					e.Parameters["FogEnd"].SetValue(
						playScreenService.FogEnd
					);
					e.Parameters["FogColor"].SetValue(
						playScreenService.FogColorTransparent
					);
					e.Parameters["EyePosition"].SetValue(
						cameraService.DrawDescription.Position
					);
				}
				// The mesh is drawn only after all of its effects have their parameters set.
				mesh.Draw();
			}
		}
		#endregion Instance Methods
	}
}
