/*
 * Work events that place a map component into a map. The base event refreshes the component's
 * bounding sphere from its world matrix and registers it, recording the result in Success. The
 * terrain variant first moves the component to the ground height at its position.
 */
using Integrity.GameMap;
using Microsoft.Xna.Framework;
using Integrity.Cluster;
using LibNoise.Xna;

namespace Integrity.Work
{ 
    public class WorkEventRegister : WorkEvent
    {
        public Map Map;
        public bool Success;
        public MapComponent Component;
        public override void Execute(LibNoise.Xna.Yield y)
        {
            Success = false;
            MapComponentDescription mcd = (MapComponentDescription)Component.DescriptionContainer.WorkDescription;

            mcd.ModelBoundingSphere.Update(mcd.OriginBoundingSphere, ref mcd.World);
            Success = Map.Register(Component);
            
            base.Execute(y);
        }
    }
    public class WorkEventRegisterTerrain : WorkEventRegister
    {
        public float Offset;
        public IClusterManagerService ClusterManagerService;
        public override void Execute(LibNoise.Xna.Yield y)
        {
            MapComponentDescription mcd = (MapComponentDescription)Component.DescriptionContainer.WorkDescription;
            Vector3 pos = mcd.World.Translation;
            float height = ClusterManagerService.GetHeight(pos);
            pos.Y = height + Offset;

            // The adjusted World is written back before base.Execute, so the bounding sphere is
            // computed from the new height. For example, a ground height of 12 and an Offset of
            // 0.5 give a Y of 12.5.
            mcd.World.Translation = pos;
            
            base.Execute(y);
        }
    }
}
