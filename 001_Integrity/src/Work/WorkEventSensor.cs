using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Integrity.GameMap;
using LibNoise.Xna;
using Integrity.Utils;

namespace Integrity.Work
{
    /// <summary>
    /// This event calculates the list of visible objects for a particular
    /// MapComponent and which game components are within the radius of
    /// the sensor
    /// </summary>
    public class WorkEventSensor
        : WorkEvent
    {
        /// <summary>
        /// The radius of the sensor.  This value will typically be less than
        /// the value of VisibleComponents
        /// </summary>
        public float Radius;
        public Map Map;
        public List<MapComponent> SensedComponents;
        public List<MapComponent> VisibleComponents;
        public MapComponent Component;

        public WorkEventSensor()
            : base()
        {
            // The list is reused across runs and cleared at the start of each Execute.
            SensedComponents = new List<MapComponent>(10);
        }

        public override void Execute(Yield yield)
        {
            SensedComponents.Clear();

            MapComponentDescription mcd = (MapComponentDescription)Component.DescriptionContainer.WorkDescription;
            // Distances are measured between world origins taken from the work descriptions, not
            // between bounds.
            Vector3 p1 = mcd.World.Translation;

            // With no visible list, SensedComponents stays empty.
            if (VisibleComponents != null)
            {
                for (int i = 0; i < VisibleComponents.Count; i++)
                {
                    MapComponent mc = VisibleComponents[i];
                    // Skips empty slots and the sensing component itself.
                    if (mc == null || mc == Component)
                    {
                        continue;
                    }
                    mcd = (MapComponentDescription)mc.DescriptionContainer.WorkDescription;
                    Vector3 p2 = mcd.World.Translation;
                    float distance = GeometryHelper.Distance(ref p1, ref p2);
                    // Strictly less than, so a component exactly at Radius is not sensed.
                    if (distance < Radius)
                    {
                        SensedComponents.Add(mc);
                    }
                }
            }
            base.Execute(yield);
        }
    }    
}
