/*
 * A drawable 3D map object that keeps three map descriptions (work, update and draw), a list of
 * the cells it covers and two optional event sinks. Visibility tests the draw copy's model sphere
 * against the camera frustum, while the cell companion test compares the work copies of two
 * components. Collisions and hits are only recorded, without duplicates, into their events when
 * callers have assigned those events.
 */
using System.Collections.Generic;
using Integrity.Component;
using Integrity.Work;
using Microsoft.Xna.Framework;

namespace Integrity.GameMap
{
    public class MapComponent : DrawComponent3D
    {
        private List<MapCell> footPrint;
        public List<MapCell> FootPrint
        {
            get { return footPrint; }
        }

        public WorkEventUniqueObjects<MapComponent> CollisionEvent;
        public WorkEventUniqueObjects<IAttacker> HitEvent;

        public MapComponent()
        {
            footPrint = new List<MapCell>();
            footPrint.Capacity = 10;            
            DescriptionContainer.WorkDescription = new MapComponentDescription();
            DescriptionContainer.UpdateDescription = new MapComponentDescription();
            DescriptionContainer.DrawDescription = new MapComponentDescription();
        }

        public override void Dispose()
        {
            base.Dispose();
            if (footPrint != null)
            {
                footPrint.Clear();
            }
            footPrint = null;
            // Each of the three descriptions owns its own pair of bounding spheres, so all six are
            // disposed; the casts expect subclasses to store MapComponentDescription-derived
            // objects, as SkinnedComponent does.
            MapComponentDescription mcd = (MapComponentDescription)DescriptionContainer.WorkDescription;
            mcd.ModelBoundingSphere.Dispose();
            mcd.OriginBoundingSphere.Dispose();
            mcd = (MapComponentDescription)DescriptionContainer.UpdateDescription;
            mcd.ModelBoundingSphere.Dispose();
            mcd.OriginBoundingSphere.Dispose();
            mcd = (MapComponentDescription)DescriptionContainer.DrawDescription;
            mcd.ModelBoundingSphere.Dispose();
            mcd.OriginBoundingSphere.Dispose();
        }

        public override void Initialize(IntegrityDescription description)
        {
            base.Initialize(description);
            // Clearing instead of reallocating lets the same instance be initialized again;
            // setting Capacity to 10 on the empty list shrinks any growth from earlier use back to
            // the constructor's size.
            footPrint.Clear();
            footPrint.Capacity = 10;
        }

        public override bool IsVisible()
        {
            if (base.IsVisible())
            {
                MapComponentDescription mcd = (MapComponentDescription)DescriptionContainer.DrawDescription;
                // Reached only after the base visibility check passes, and it reads the draw copy
                // of the description.
                return cameraService.DrawDescription.BoundingFrustrum.Intersects(mcd.ModelBoundingSphere.Bounds);
            }
            else
            {
                return false;
            }
        }

        public virtual bool IsAcceptableCellCompanion(MapCell cell, MapComponent gmc)
        {
            MapComponentDescription mcd1 = (MapComponentDescription)DescriptionContainer.WorkDescription;
            MapComponentDescription mcd2 = (MapComponentDescription)gmc.DescriptionContainer.WorkDescription;
            // Two components may share a cell only when their model spheres do not overlap;
            // subclasses may override this rule.
            bool value = !mcd1.ModelBoundingSphere.Intersects(mcd2.ModelBoundingSphere.Bounds);
            return value;
        }

        public virtual void CollideMap(MapComponent mc)
        {
            if (CollisionEvent != null)
            {
                // AddUnique records the same component once even if it collides repeatedly, and
                // when no event is assigned the collision is simply ignored.
                CollisionEvent.AddUnique(mc);
            }
        }

        public virtual void Hit(IAttacker mc)
        {
            if (HitEvent != null)
            {
                HitEvent.AddUnique(mc);
            }
        }
    }
}
