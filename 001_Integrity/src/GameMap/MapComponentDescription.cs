/*
 * Map component description with a weight and two bounding spheres. OriginBoundingSphere is the
 * untransformed shape, and ModelBoundingSphere is recomputed from it with a world matrix, as
 * WorkEventTransform does. Copy fills the existing spheres through their own Copy instead of
 * sharing the source's instances, and Dispose releases both.
 */
namespace Integrity.GameMap
{
    using Integrity.Component;
    using Microsoft.Xna.Framework.Graphics;
    using IntegrityModelBS;

    public class MapComponentDescription : DrawComponent3DDescription
    {
        public ModelBoundingSphere ModelBoundingSphere;
        public ModelBoundingSphere OriginBoundingSphere;
        public int Weight;

        public MapComponentDescription()
            : base()
        {
            this.ModelBoundingSphere = new ModelBoundingSphere();
            this.OriginBoundingSphere = new ModelBoundingSphere();
        }

        public override void Dispose()
        {
            this.ModelBoundingSphere.Dispose();
            this.OriginBoundingSphere.Dispose();
        }

        public override void Copy(IntegrityDescription id)
        {
            base.Copy(id);
            MapComponentDescription mapCD = (MapComponentDescription)id;
            this.Weight = mapCD.Weight;
            this.ModelBoundingSphere.Copy(mapCD.ModelBoundingSphere);
            this.OriginBoundingSphere.Copy(mapCD.OriginBoundingSphere);
        }
    }
}
