/*
 * Makes the track search follow the terrain. Ground and cell heights come from
 * ClusterManagerService at each cell's X/Z corner. A step between cells whose ground heights
 * differ by more than MaxHeightVariance costs an extra 1000. ClusterManagerService must be set
 * before the search runs.
 */
using System;
using Microsoft.Xna.Framework;
using Integrity.Cluster;
using Integrity.GameMap;

namespace Integrity.Work
{
    public class WorkEventTrackFinderTerrain : WorkEventTrackFinder
    {
        public float MaxHeightVariance = 1000.0f;
        public IClusterManagerService ClusterManagerService;
        private Vector3 temp;

        protected override float GetYPos(float x, float z)
        {
          temp.X = x;
          temp.Z = z;
          return ClusterManagerService.GetHeight(temp);
        }
        protected override float CalculateWeight(MapCell fromCell, MapCell toCell)
        {
          float weight = base.CalculateWeight(fromCell, toCell);
          temp.X = fromCell.X; temp.Z = fromCell.Z;
          float fromHeight = ClusterManagerService.GetHeight(temp);
          temp.X = toCell.X; temp.Z = toCell.Z;
          float toHeight = ClusterManagerService.GetHeight(temp);
          // Example: with MaxHeightVariance 2, heights 3 and 6 differ by 3, so the step costs its
          // base weight plus 1000.
          if (Math.Abs(fromHeight - toHeight) > MaxHeightVariance)
            weight += 1000.0f; //arbitrary, but cmon.
          return weight;
        }
        protected override float GetHeight(MapCell cell)
        {
          temp.X = cell.X; temp.Z = cell.Z;
          return ClusterManagerService.GetHeight(temp);
        }
    }
}
