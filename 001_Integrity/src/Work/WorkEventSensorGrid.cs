/*
 * Senses map components around Component by scanning every grid cell in a cube reaching Radius
 * from its drawn position. Components registered in those cells go to SensedComponents once each
 * when IsIncluded accepts them, and Component itself is skipped. The event yields before each
 * cell, and any exception ends the scan but keeps what was gathered.
 */
namespace Integrity.Work
{
   using Integrity.Component;
   using Integrity.GameMap;
   using LibNoise.Xna;
   using System;
   using System.Collections.Generic;
   using Microsoft.Xna.Framework;
   using Microsoft.Xna.Framework.Graphics;
   public class WorkEventSensorGrid : WorkEvent
   {
      public float Radius;
      public Map Map;
      public List<MapComponent> SensedComponents;
      public MapComponent Component;
      public List<Type> IncludedTypes;
      public List<Type> ExcludedTypes;
      public List<MapComponent> IncludedComponents;
      MapCell tempCell;
      List<MapComponent> tempList;
      public WorkEventSensorGrid()
      {
         tempCell = new MapCell();
         tempList = new List<MapComponent>();
         SensedComponents = new List<MapComponent>();
      }
      public override void Execute(Yield yield)
      {
         tempList.Clear();
         SensedComponents.Clear();
         try
         {
            MapComponent mc = Component;
            MapComponentDescription mcd = (MapComponentDescription)mc.DescriptionContainer.DrawDescription;
            Vector3 tv = mcd.World.Translation;
            // Bounds are cast to int, which truncates toward zero: X 10.7 with Radius 2 gives
            // cells 8 to 12, five per axis.
            int minX = (int)(tv.X - Radius);
            int maxX = (int)(tv.X + Radius);
            int minY = (int)(tv.Y - Radius);
            int maxY = (int)(tv.Y + Radius);
            int minZ = (int)(tv.Z - Radius);
            int maxZ = (int)(tv.Z + Radius);
            for (int x = minX; x <= maxX; x++)
            {
               for (int y = minY; y <= maxY; y++)
               {
                  for (int z = minZ; z <= maxZ; z++)
                  {
                     yield();
                     // tempCell is refilled by each lookup, and cells where GetCell returns false
                     // are skipped.
                     if (Map.GetCell(x, y, z, tempCell))
                     {
                        List<MapComponent> components = tempCell.RegisteredComponents;
                        for (int j = 0; j < components.Count; j++)
                        {
                           MapComponent nmc = components[j];
                           // tempList mirrors SensedComponents and serves only to reject a
                           // component already found in another cell.
                           if (IsIncluded(nmc) && !tempList.Contains(nmc) && nmc != Component)
                           {
                              tempList.Add(nmc);
                              SensedComponents.Add(nmc);
                           }
                        }
                     }
                  }
               }
            }
         }
         catch (Exception)
         {
         }
         base.Execute(yield);
      }
      bool IsIncluded(MapComponent mc)
      {
         bool toReturn = false;
         // All three filter lists must be set, or nothing is included. An excluded type wins over
         // inclusion; otherwise a component passes if its exact runtime type is listed or the
         // component itself is listed.
         if (mc != null && ExcludedTypes != null && IncludedTypes != null && IncludedComponents != null)
         {
            Type t = mc.GetType();
            if (!ExcludedTypes.Contains(t))
            {
               if (IncludedTypes.Contains(t) || IncludedComponents.Contains(mc))
               {
                  toReturn = true;
               }
            }
         }
         return toReturn;
      }
   }
}
