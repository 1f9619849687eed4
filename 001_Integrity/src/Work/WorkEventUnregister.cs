/*
 * Removes a map component from its map on the worker. First the component's model bounding sphere
 * is rebuilt from its origin sphere and the current world matrix in the work description. Then
 * Map.UnRegister runs, followed by the base execution.
 */
namespace Integrity.Work
{
    using Integrity.GameMap;
    using LibNoise.Xna;
    using Microsoft.Xna.Framework;

    public class WorkEventUnregister : WorkEvent
    {
        public Map Map;
        public MapComponent Component;

        public override void Execute(Yield yield)
        {
            MapComponentDescription workDescription = (MapComponentDescription) this.Component.DescriptionContainer.WorkDescription;
            workDescription.ModelBoundingSphere.Update(workDescription.OriginBoundingSphere, ref workDescription.World);
            this.Map.UnRegister(this.Component);
            base.Execute(yield);
        }
    }
}
