/*
 * Ray picking against map components and terrain, run as queued work. Execute copies the ray,
 * distance, map, cluster service and ignore list into a worker from a shared, locked pool, runs
 * it, copies back the closest component, whether terrain was nearer and the impact point, and
 * returns the worker. The worker walks the ray's segment in unit steps, collects the cells around
 * each step, tests each component once against its bounding sphere and each cell's terrain, and
 * keeps the nearest hit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integrity.GameMap;
using Microsoft.Xna.Framework;
using Integrity.Cluster;
using Integrity.Utils;
using LibNoise.Xna;

namespace Integrity.Work
{
    public class WorkEventRayIntersection : WorkEvent
    {
        /// <summary>
        /// ClosestIntersection, TerrainClosest and ImpactPoint are outputs that Execute overwrites;
        /// the other public fields are inputs handed to the worker.
        /// </summary>
        public Map Map;

        public Ray Ray;
        public float Distance;
        public IClusterManagerService ClusterManagerService;
        public MapComponent ClosestIntersection;
        public bool TerrainClosest;
        public Vector3 ImpactPoint;
        /// <summary>
        /// Read for each component found, so a null list throws as soon as any component is met.
        /// </summary>
        public List<MapComponent> IgnoreList;

        /// <summary>
        /// Empties the worker pool; Initialized stays true, and the next NewWorker builds a fresh
        /// batch because the queue is empty.
        /// </summary>
        public static void Reset()
        {
            RayIntersectionWorker.Reset();
        }

        /// <summary>
        /// Until a worker has been built, taking one and returning it fills the pool with its first
        /// batch before any Execute runs.
        /// </summary>
        public WorkEventRayIntersection()
        {
            if (!RayIntersectionWorker.Initialized)
            {
                RayIntersectionWorker rayIntersectionWorker = RayIntersectionWorker.NewWorker();
                RayIntersectionWorker.FreeWorker(rayIntersectionWorker);
            }
        }

        public override void Execute(Yield yield)
        {
            // The worker is held only for this call; its results are copied out before FreeWorker
            // hands it back for other events to overwrite.
            RayIntersectionWorker rayIntersectionWorker = RayIntersectionWorker.NewWorker();
            rayIntersectionWorker.Map = Map;
            rayIntersectionWorker.Ray = Ray;
            rayIntersectionWorker.Distance = Distance;
            rayIntersectionWorker.ClusterManagerService = ClusterManagerService;
            rayIntersectionWorker.IgnoreList = IgnoreList;
            rayIntersectionWorker.Execute(yield);

            TerrainClosest = rayIntersectionWorker.TerrainClosest;
            ImpactPoint = rayIntersectionWorker.ImpactPoint;
            ClosestIntersection = rayIntersectionWorker.ClosestIntersection;
            RayIntersectionWorker.FreeWorker(rayIntersectionWorker);

            base.Execute(yield);
        }

        private class RayIntersectionWorker
        {
            private static int WORKER_COUNT = 4;
            private static Queue<RayIntersectionWorker> freeWorkers = new Queue<RayIntersectionWorker>(WORKER_COUNT);
            public static bool Initialized = false;

            public Map Map;

            public Ray Ray;
            public float Distance;
            public IClusterManagerService ClusterManagerService;
            public MapComponent ClosestIntersection;
            public bool TerrainClosest;
            public Vector3 ImpactPoint;
            public List<MapComponent> IgnoreList;

            /// <summary>
            /// Per-worker scratch: the cell table drops duplicate cells, the list keeps cells in
            /// first-seen order, the factory recycles cell objects, and the component table makes
            /// sure each component is tested once. Each worker has its own set, so events running
            /// on different workers don't share them.
            /// </summary>
            private Dictionary<MapCell, MapCell> cellTable;
            private List<MapCell> cellsOnSegment;
            private MapCellFactory cellFactory;
            private Dictionary<MapComponent, MapComponent> componentTable;

            public static RayIntersectionWorker NewWorker()
            {
                RayIntersectionWorker worker = null;
                lock (freeWorkers)
                {
                    if (freeWorkers.Count == 0)
                    {
                        // When every worker is out, a fresh batch of WORKER_COUNT is built.
                        // Workers still out are later enqueued on top of it, so the pool can grow
                        // past WORKER_COUNT. The batch goes into the same queue, the one every
                        // thread locks.
                        for (int i = 0; i < WORKER_COUNT; i++)
                        {
                            freeWorkers.Enqueue(new RayIntersectionWorker());
                        }
                        Initialized = true;
                    }
                    worker = freeWorkers.Dequeue();
                }
                return worker;
            }

            public static void FreeWorker(RayIntersectionWorker pcf)
            {
                lock (freeWorkers)
                {
                    freeWorkers.Enqueue(pcf);
                }
            }

            public static void Reset()
            {
                lock (freeWorkers)
                {
                    freeWorkers.Clear();
                }
            }

            public RayIntersectionWorker()
            {
                cellTable = new Dictionary<MapCell, MapCell>(2000);
                cellFactory = new MapCellFactory(2000);
                componentTable = new Dictionary<MapComponent, MapComponent>(100);
                cellsOnSegment = new List<MapCell>(200);
                ImpactPoint = new Vector3();
            }

            public void Execute(Yield yield)
            {
                cellTable.Clear();
                cellsOnSegment.Clear();

                // end becomes start plus Direction stretched to Distance: Direction (0, 0, 2) with
                // Distance 10 gives scale 5 and end = start + (0, 0, 10). A zero Direction makes
                // scale infinite or NaN.
                Vector3 start = Ray.Position;
                Vector3 end = start + Ray.Direction;
                float directionLength = GeometryHelper.Distance(ref start, ref end);
                float scale = Distance / directionLength;
                end.X = start.X + scale * (end.X - start.X);
                end.Y = start.Y + scale * (end.Y - start.Y);
                end.Z = start.Z + scale * (end.Z - start.Z);

                Vector3 segmentStart = start;
                Vector3 segmentEnd = end;
                Vector3 current = segmentStart;
                // length equals Distance up to rounding, and step = 1 / length makes each advance
                // one unit long: with length 10, step is 0.1 and current moves by 0.1 × (end −
                // start), a vector of length 1.
                float length = GeometryHelper.Distance(ref segmentStart, ref segmentEnd);
                float step = 1f / length;
                float travelled = 0f;

                // current moves before the check and the sample that reaches length is dropped, so
                // with length 10 the samples lie about 1 to 9 units out and the start point itself
                // is not one.
                while (length > travelled)
                {
                    current.X = current.X + step * (segmentEnd.X - segmentStart.X);
                    current.Y = current.Y + step * (segmentEnd.Y - segmentStart.Y);
                    current.Z = current.Z + step * (segmentEnd.Z - segmentStart.Z);
                    travelled = GeometryHelper.Distance(ref segmentStart, ref current);

                    if (length > travelled)
                    {
                        // Each sample covers the 3×3×3 block of 27 cells around it, so cells next
                        // to the line are collected too.
                        for (int dx = -1; dx < 2; dx++)
                        {
                            for (int dy = -1; dy < 2; dy++)
                            {
                                for (int dz = -1; dz < 2; dz++)
                                {
                                    // The supplied yield delegate runs before every lookup here
                                    // and before every cell tested below.
                                    yield();
                                    // The int cast truncates toward zero, so −0.5 and 0.5 both
                                    // land in cell 0.
                                    int x = (int)current.X + dx;
                                    int y = (int)current.Y + dy;
                                    int z = (int)current.Z + dz;
                                    // Every lookup takes a fresh cell from the factory; one
                                    // already in the table by MapCell's own equality goes straight
                                    // back, so the list holds each cell once.
                                    MapCell cell = cellFactory.New();
                                    Map.GetCell(x, y, z, cell);
                                    if (!cellTable.ContainsKey(cell))
                                    {
                                        cellTable.Add(cell, cell);
                                        cellsOnSegment.Add(cell);
                                    }
                                    else
                                    {
                                        cellFactory.Free(cell);
                                    }
                                }
                            }
                        }
                    }
                }

                componentTable.Clear();
                ClosestIntersection = null;
                float? closest = float.MaxValue;
                float? terrainClosest = float.MaxValue;

                foreach (MapCell cell in cellsOnSegment)
                {
                    yield();
                    foreach (MapComponent component in cell.RegisteredComponents)
                    {
                        // A null entry ends the scan of this cell's components; entries after it
                        // are not tested.
                        if (component == null)
                        {
                            break;
                        }

                        // componentTable keeps a component registered in several cells from being
                        // tested more than once.
                        if (!IgnoreList.Contains(component) && !componentTable.ContainsKey(component))
                        {
                            MapComponentDescription description = (MapComponentDescription)component.DescriptionContainer.UpdateDescription;
                            float? hit = null;
                            description.ModelBoundingSphere.Intersect(ref Ray, ref hit);
                            // Only a strictly smaller hit replaces the current one, so on equal
                            // distance the component met first stays.
                            if (hit.HasValue && hit < closest)
                            {
                                ClosestIntersection = component;
                                closest = hit;
                            }
                            componentTable.Add(component, component);
                        }
                    }

                    // Terrain is tested once per distinct cell through the cluster service.
                    float? terrainHit = ClusterManagerService.Collide(Ray, cell);
                    if (terrainHit.HasValue && terrainHit < terrainClosest)
                    {
                        terrainClosest = terrainHit;
                    }
                }

                cellFactory.FreeListItems(cellsOnSegment);

                // On a tie the component wins: TerrainClosest is set only when terrain is strictly
                // nearer.
                TerrainClosest = false;
                if (terrainClosest < closest)
                {
                    TerrainClosest = true;
                    closest = terrainClosest;
                }

                // The nearest distance becomes a fraction of the segment: with length 10 and
                // closest 4 the fraction is 0.4, putting ImpactPoint 4 units from start toward
                // end. With no hit, closest is still float.MaxValue and the point lands far past
                // end, possibly at infinity, while ClosestIntersection stays null and
                // TerrainClosest false.
                closest = closest / length;
                ImpactPoint.X = start.X + closest.Value * (end.X - start.X);
                ImpactPoint.Y = start.Y + closest.Value * (end.Y - start.Y);
                ImpactPoint.Z = start.Z + closest.Value * (end.Z - start.Z);
            }
        }
    }
}
