using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using IntegrityModelBS;

namespace IntegrityPipeline
{
    /// <summary>
    /// A model whose Tag is a dictionary holding, under "BoundingSphere", the bounding sphere of
    /// the whole model and of each of its meshes (what TexturedComponent reads).
    /// </summary>
    [ContentProcessor(DisplayName = "Integrity Model")]
    public class IntegrityModelProcessor : ModelProcessor
    {
        public override ModelContent Process(NodeContent input, ContentProcessorContext context)
        {
            ModelContent model = base.Process(input, context);
            ModelBoundingSphere spheres = new ModelBoundingSphere();
            bool first = true;
            foreach (ModelMeshContent mesh in model.Meshes)
            {
                spheres.MeshBounds.Add(new MeshBoundingSphere { Bounds = mesh.BoundingSphere });
                spheres.Bounds = first ? mesh.BoundingSphere : BoundingSphere.CreateMerged(spheres.Bounds, mesh.BoundingSphere);
                first = false;
            }
            model.Tag = new Dictionary<string, object> { { "BoundingSphere", spheres } };
            return model;
        }
    }
}
