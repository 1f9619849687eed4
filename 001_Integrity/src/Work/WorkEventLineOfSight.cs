/*
 * Finds which target components can be seen from StartPosition on the ground plane. For each
 * target, the segment from StartPosition to the target's world translation, both reduced to X and
 * Z, is tested against the four edges of every blocker's box. A target goes to OutputComponents
 * only if no edge is crossed. Heights are ignored, a target never blocks itself, and base.Execute
 * runs after the scan.
 */
namespace Integrity.Work
{
   using Integrity.GameMap;
   using LibNoise.Xna;
   using System.Collections.Generic;
   using Microsoft.Xna.Framework;
   public class WorkEventLineOfSight : WorkEvent
   {
      public List<MapComponent> TargetComponents;
      public List<MapComponent> BlockingComponents;
      public List<MapComponent> OutputComponents;
      public Vector3 StartPosition { get; set; }
      public WorkEventLineOfSight()
      {
         TargetComponents = new List<MapComponent>();
         BlockingComponents = new List<MapComponent>();
         OutputComponents = new List<MapComponent>();
      }
      public override void Execute(Yield yield)
      {
         // Drops results from an earlier run, so OutputComponents holds only this run's visible
         // targets.
         OutputComponents.Clear();
         Vector2 cp1 = Vector2.Zero;
         cp1.X = StartPosition.X;
         cp1.Y = StartPosition.Z;

         Vector2 cp2 = Vector2.Zero;
         Vector2 cp3 = Vector2.Zero;
         for (int i = 0; i < TargetComponents.Count; i++)
         {
            MapComponent target = TargetComponents[i];
            MapComponentDescription td = (MapComponentDescription)target.DescriptionContainer.WorkDescription;
            Vector2 p2 = Vector2.Zero;
            p2.X = td.World.Translation.X;
            p2.Y = td.World.Translation.Z;
            bool hit = false;
            for (int j = 0; j < BlockingComponents.Count; j++)
            {
               MapComponent bc = BlockingComponents[j];
               MapComponentDescription bcd = (MapComponentDescription)bc.DescriptionContainer.WorkDescription;
               if (target != bc)
               {
                  Vector2 s = Vector2.Zero;
                  // Turns the blocker's bounding sphere into a square on X and Z whose side equals
                  // the sphere's diameter.
                  BoundingBox bb = BoundingBox.CreateFromSphere(bcd.ModelBoundingSphere.Bounds);
                  s.X = bb.Max.X - bb.Min.X;
                  s.Y = bb.Max.Z - bb.Min.Z;
                  // Walks the square's edges in turn: with min (0,0) and side 4 they are
                  // (0,0)-(4,0), (4,0)-(4,4), (4,4)-(0,4) and (0,4)-(0,0). A segment lying fully
                  // inside a square crosses none of them.
                  cp2.X = bb.Min.X;
                  cp2.Y = bb.Min.Z;
                  cp3.X = cp2.X + s.X;
                  cp3.Y = cp2.Y;
                  if (intersects(cp1, p2, cp2, cp3))
                  {
                     hit = true;
                     // One crossing is enough to hide the target, so the remaining blockers are
                     // skipped.
                     break;
                  }
                  cp2.X = cp3.X;
                  cp2.Y = cp3.Y;
                  cp3.Y = cp3.Y + s.Y;
                  if (intersects(cp1, p2, cp2, cp3))
                  {
                     hit = true;
                     break;
                  }
                  cp2.X = cp3.X;
                  cp2.Y = cp3.Y;
                  cp3.X = cp3.X - s.X;
                  if (intersects(cp1, p2, cp2, cp3))
                  {
                     hit = true;
                     break;
                  }
                  cp2.X = cp3.X;
                  cp2.Y = cp3.Y;
                  cp3.Y = cp3.Y - s.Y;
                  if (intersects(cp1, p2, cp2, cp3))
                  {
                     hit = true;
                     break;
                  }
               }
            }
            if (!hit)
            {
               OutputComponents.Add(target);
            }
         }
         base.Execute(yield);
      }
      /// <summary>
      /// Solves both segments in parametric form: a is how far along b1 to e1 the crossing lies and
      /// b how far along b2 to e2, and both must lie in 0 to 1, ends included. Example: (0,0)-(2,2)
      /// against (0,2)-(2,0) gives denom -8, a and b of 0.5, and a hit at (1,1). Parallel or
      /// collinear segments give no hit.
      /// </summary>
      bool intersects(Vector2 b1, Vector2 e1, Vector2 b2, Vector2 e2)
      {
         // b1 = line 1 begin point
         // e1 = line 1 end point
         // b2 = line 2 begin point
         // e2 = line 2 end point
         float bx1 = b1.X;
         float by1 = b1.Y;
         float ex1 = e1.X;
         float ey1 = e1.Y;
         float bx2 = b2.X;
         float by2 = b2.Y;
         float ex2 = e2.X;
         float ey2 = e2.Y;
         // check to see if the lines are not parallel
         if (((ey1 - by1) / (ex1 - bx1)) != ((ey2 - by2) / (ex2 - bx2)))
         {
            // this is the part that does the "computing"
            float denom = (ex1 - bx1) * (ey2 - by2) - (ey1 - by1) *
               (ex2 - bx2);
            // make sure we don't divide by zero
            if (denom != 0) {
               float aNumer = (by1 - by2) * (ex2 - bx2) - (bx1 - bx2) *
               (ey2 - by2);
               // do the rest of the math computing part
               float a = aNumer / denom;
               float bNumer = (by1 - by2) * (ex1 - bx1) - (bx1 - bx2) *
                  (ey1 - by1);
               float b = bNumer / denom;
               // following convention, if a and b are both between 0..1 
               // then the lines intersect and are considered “hit”
               if ((a >= 0) && (a <= 1) && (b >= 0) && (b <= 1)) {
                  return true;
               }
            }
         }
         // make sure to return a value if they do not hit
         return false;
      }
   }
}
