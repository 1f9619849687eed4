/*
 * Finds a walking track for a map component toward DestinationPosition, using a best-first search
 * over map cells in the X/Z plane. Each candidate's cost is its summed step weights plus an
 * approximate straight-line distance to the destination. Candidates stay sorted by that cost, and
 * the cheapest one is expanded into its four neighbours. A step's weight counts the cells that a
 * component-sized box would cover at the neighbour, plus the weight of cells occupied by others.
 * Candidates and cells come from pooled factories borrowed for each Execute, and the track is
 * stored from the destination back toward the start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Integrity.GameMap;

namespace Integrity.Work
{
    public class WorkEventTrackFinder : WorkEvent
    {
        #region Local classes and objects

        /// <summary>
        /// A search node holding its cell, the node it was reached from, the accumulated step
        /// weight and the heuristic distance to the destination; nodes compare by the sum of the
        /// last two.
        /// </summary>
        private class PathCandidate : IComparable<PathCandidate>
        {
            public MapCell Cell;
            private PathCandidate previousPathCandidate;
            public float WeightSum;
            public float Distance;

            public PathCandidate() { }

            /// <summary>
            /// Clears a reused node; a null previous link marks the start node when the track is
            /// rebuilt.
            /// </summary>
            public void Initialize()
            {
              this.Cell = null;
              this.previousPathCandidate = null;
              this.WeightSum = 0;
              this.Distance = 0;
            }

            public PathCandidate PreviousPathCandidate
            {
                get
                {
                    return previousPathCandidate;
                }
                set
                {
                    previousPathCandidate = value;
                }
            }

            #region IComparable<PathCandidate> Members

            /// <summary>
            /// Example: WeightSum 9 and Distance 7 cost 16, so this node sorts before one costing
            /// 18.
            /// </summary>
            public int CompareTo(PathCandidate pc)
            {
                float minDistance = this.WeightSum + this.Distance;
                float targetDistance = pc.WeightSum + pc.Distance;
                if (minDistance < targetDistance) return -1;
                else if (minDistance > targetDistance) return 1;
                return 0;
            }

            #endregion
        }

        /// <summary>
        /// A static queue of reusable factories, each holding CACHE_SIZE preallocated candidates
        /// and a cell factory of the same size. Each Execute borrows one under the lock and returns
        /// it afterwards, so concurrent searches work on separate candidates and cells.
        /// </summary>
        private class PathCandidateFactory
        {
          private const int CACHE_SIZE = 8000;
          private static int FACTORY_COUNT = 3;
          private static Queue<PathCandidateFactory> freeFactories = new Queue<PathCandidateFactory>(FACTORY_COUNT);
          public static bool Initialized = false;
          public static PathCandidateFactory NewFactory()
          {
            PathCandidateFactory pdf = null;
            lock (freeFactories)
            {
              // When the queue is empty a fresh batch of FACTORY_COUNT factories is built, so
              // concurrent searches never block waiting for one. Each factory preallocates
              // CACHE_SIZE candidates and cells. The batch goes into the same queue, the one
              // every thread locks.
              if (freeFactories.Count == 0)
              {
                for (int i = 0; i < FACTORY_COUNT; i++)
                  freeFactories.Enqueue(new PathCandidateFactory());
                Initialized = true;
              }
              pdf = freeFactories.Dequeue();
              return pdf;
            }
          }
          /// <summary>
          /// All candidates and their cells go back to this factory's pools before it is requeued,
          /// so the next borrower starts with nothing allocated.
          /// </summary>
          public static void FreeFactory(PathCandidateFactory pcf)
          {
            pcf.FreeAllPathCandidates();
            lock (freeFactories)
              freeFactories.Enqueue(pcf);
          }

          private Queue<PathCandidate> freeCandidates;
          private Queue<PathCandidate> allocatedCandidates;
          public MapCellFactory CellFactory;

          private PathCandidateFactory()
          {
            freeCandidates = new Queue<PathCandidate>(CACHE_SIZE);
            allocatedCandidates = new Queue<PathCandidate>(CACHE_SIZE);
            for (int i = 0; i < CACHE_SIZE; i++)
              freeCandidates.Enqueue(new PathCandidate());
            CellFactory = new MapCellFactory(CACHE_SIZE);
            CellFactory.PopulateCache();
          }
          /// <summary>
          /// When the free queue is empty a new node is created. It is still tracked, so
          /// FreeAllPathCandidates adds it to the free pool and the pool grows beyond CACHE_SIZE.
          /// </summary>
          public PathCandidate NewPathCandidate()
          {
            PathCandidate pc = null;
            if (freeCandidates.Count > 0)
            {
              pc = freeCandidates.Dequeue();
              pc.Initialize();
              allocatedCandidates.Enqueue(pc);
            }
            else
            {
              pc = new PathCandidate();
              allocatedCandidates.Enqueue(pc);
            }
            return pc;
          }
          private void FreeAllPathCandidates()
          {
            while (allocatedCandidates.Count > 0)
            {
              PathCandidate pc = allocatedCandidates.Dequeue();
              // Every candidate must have been given a cell, because that cell is returned to
              // CellFactory here.
              if (pc.Cell == null) throw new Exception("What is this?");
              CellFactory.Free(pc.Cell);
              freeCandidates.Enqueue(pc);
            }
          }
        }

        #endregion

        public WorkEventTrackFinder()
        {
          AddToWorkQueueMethod = Worker.AddBelowNormal;
          // Borrowing and returning one factory once builds the whole batch of factories up front,
          // so the first search does not pay for the preallocation.
          if (!PathCandidateFactory.Initialized)
          {
            pathCandidateFactory = PathCandidateFactory.NewFactory();
            PathCandidateFactory.FreeFactory(pathCandidateFactory);
          }
        }

        /// <summary>
        /// Search radius, measured from the component's current world position, beyond which the
        /// cheapest cell is accepted as a partial goal.
        /// </summary>
        private static float MAX_HOME_DISTANCE = 30.0f;

        /// <summary>
        /// Cells already turned into candidates. MapCell equality is the packed index, so a
        /// different instance at the same index counts as visited.
        /// </summary>
        Dictionary<MapCell, MapCell> visitedCells = new Dictionary<MapCell, MapCell>(2500);
        /// <summary>
        /// The cells the component occupies when the search starts. Their occupancy is not charged,
        /// so the component does not block itself.
        /// </summary>
        Dictionary<MapCell, MapCell> originFootPrintCells = new Dictionary<MapCell, MapCell>(20);
        /// <summary>
        /// Cells holding any of these components cost 1, like a free cell, however much weight they
        /// carry.
        /// </summary>
        public List<MapComponent> WeightlessComponents = new List<MapComponent>(10);
        public MapComponent Component; //For footprint and height
        List<MapCell> tempCellListOccuppied = new List<MapCell>(50);
        List<MapCell> tempCellListUnoccuppied = new List<MapCell>(50);
        public Map Map; //For weight

        List<Vector3> track = new List<Vector3>(100);
        public List<Vector3> Track { get { return track; } }

        private Utils.FactoryVector3 factoryVector3 = new Utils.FactoryVector3(200);
        private List<PathCandidate> pathCandidates = new List<PathCandidate>(100);
        private List<PathCandidate> newPathCandidates = new List<PathCandidate>(100);
        private PathCandidateFactory pathCandidateFactory;
        private BoundingBox bb = new BoundingBox();
        private MapCell tempCell = new MapCell();
        private Vector3 tempPos;

        public override void Dispose()
        {
            base.Dispose();
            this.visitedCells.Clear();
            this.visitedCells = null;
            this.originFootPrintCells.Clear();
            this.originFootPrintCells = null;
            this.tempCellListOccuppied.Clear();
            this.tempCellListOccuppied = null;
            this.pathCandidates.Clear();
            this.pathCandidates = null;
            this.newPathCandidates.Clear();
            this.newPathCandidates = null;
            this.factoryVector3 = null;
            this.tempCell = null;
        }

        public override void Execute(LibNoise.Xna.Yield yield)
        {
            pathCandidateFactory = PathCandidateFactory.NewFactory();
            
            MapComponentDescription mcd = (MapComponentDescription)Component.DescriptionContainer.WorkDescription;
            Vector3 startingPos = mcd.World.Translation;
            // The start cell is looked up at height 0, while the destination cell uses
            // DestinationPosition exactly as given.
            startingPos.Y = 0;
            MapCell startCell = pathCandidateFactory.CellFactory.New();
            Map.GetCell(startingPos, startCell);

            MapCell destinationCell = pathCandidateFactory.CellFactory.New();
            Map.GetCell(DestinationPosition, destinationCell);
            
            // Vectors from the previous run go back to the pool before the track is rebuilt.
            factoryVector3.FreeListItems(track);
            track.Clear(); 
            ////If we already are in the destination cell, just move towards the destination
            if (startCell.Equals(destinationCell))
            {
              Vector3 dest = factoryVector3.New(); dest = DestinationPosition;
              track.Add(dest);
              Vector3 commute = factoryVector3.New(); commute = startingPos;
              track.Add(commute);
            }
            else
            {
              //If the destination is unavailable (occupied by just one non weightless component!), then
              //we want to try to build a track to an adjacent available cell, and move our destination to
              //that neighbor
              if (destinationCell.Weight > 1)
              {
                 bool found = false;
                 // Scans a 10 by 10 block, with X and Z running from 5 below to 4 above the
                 // destination, and takes the first cell of weight 1. For destination (100, 0,
                 // 100) that means 95 to 104. If none is found, the destination stays as it was.
                 for (int x = destinationCell.X - 5; x < destinationCell.X + 5; x++)
                 {
                   for (int z = destinationCell.Z - 5; z < destinationCell.Z + 5; z++)
                   {
                     tempPos.X = x; tempPos.Y = GetYPos(x, z); tempPos.Z = z;
                     Map.GetCell(tempPos, tempCell);
                     if (tempCell.Weight == 1) //We've found a cell that is unnoccupied
                     {
                       tempCell.CopyTo(destinationCell);
                       // The Y stored here is the ground height from GetYPos, which is 0 in the
                       // base class.
                       this.DestinationPosition = tempPos;
                       found = true;
                       break;
                     }
                   }
                   if (found)
                     break;
                 }
              }
              // Relocating the destination can land it on the start cell, which then takes the
              // same two-point shortcut.
              if (startCell.Equals(destinationCell))
              {
                Vector3 dest = factoryVector3.New(); dest = DestinationPosition;
                track.Add(dest);
                Vector3 commute = factoryVector3.New(); commute = startingPos;
                track.Add(commute);
              }
              else
              {
                try
                {
                    // Any exception from the search, not only the no-track case, leads to the
                    // turn-around track below.
                    CalculateTrack(startCell, destinationCell, yield);
                }
                catch (Exception) 
                {
                    //No track available. Turn around:
                    Vector3 dest = factoryVector3.New(); dest = DestinationPosition;
                    track.Add(dest);
                    Vector3 commute = factoryVector3.New(); commute = startingPos;
                    track.Add(commute);
                }
              }
            }

            // These cells and the temporary lists belong to this factory's CellFactory. They are
            // freed before the factory goes back to the shared queue, where another search may
            // take it.
            pathCandidateFactory.CellFactory.Free(destinationCell);
            pathCandidateFactory.CellFactory.Free(startCell);
            ClearTempCellLists();
            PathCandidateFactory.FreeFactory(pathCandidateFactory);
            pathCandidates.Clear();
            newPathCandidates.Clear();
            base.Execute(yield);
        }
        /// <summary>
        /// Ground height for a point; in every call here the second argument receives the Z
        /// coordinate. The base map is flat.
        /// </summary>
        protected virtual float GetYPos(float x, float y)
        {
          return 0;
        }

        /// <summary>
        /// Returns the cells produced by the latest CalculateWeight call to the current factory.
        /// </summary>
        private void ClearTempCellLists()
        {
          for (int i = 0; i < tempCellListOccuppied.Count; i++)
            pathCandidateFactory.CellFactory.Free(tempCellListOccuppied[i]);
          tempCellListOccuppied.Clear();
          for (int i = 0; i < tempCellListUnoccuppied.Count; i++)
            pathCandidateFactory.CellFactory.Free(tempCellListUnoccuppied[i]);
          tempCellListUnoccuppied.Clear();
        }

        protected virtual float CalculateWeight(MapCell fromCell,  MapCell toCell)
        {
          // Only the latest step's cells are kept; freeing here recycles the ones from the
          // previous call.
          ClearTempCellLists();

          MapComponentDescription mcd = (MapComponentDescription)Component.DescriptionContainer.WorkDescription;

          // The box is the model's bounding sphere, centred horizontally on the cell centre and
          // resting on the ground height. A sphere of radius 1 at cell X 10 spans X 9.5 to 11.5.
          BoundingBox bsBB = BoundingBox.CreateFromSphere(mcd.ModelBoundingSphere.Bounds);
          float w = bsBB.Max.X - bsBB.Min.X;
          float h = bsBB.Max.Y - bsBB.Min.Y;
          float d = bsBB.Max.Z - bsBB.Min.Z;
          bb.Min.X = toCell.X + 0.5f - w * 0.5f;
          bb.Max.X = bb.Min.X + w;
          bb.Min.Y = GetYPos(toCell.X, toCell.Z);
          bb.Max.Y = bb.Min.Y + h;
          bb.Min.Z = toCell.Z + 0.5f - d * 0.5f;
          bb.Max.Z = bb.Min.Z + d;
          
          Map.GetNewCells(ref bb, pathCandidateFactory.CellFactory, tempCellListOccuppied, tempCellListUnoccuppied);
          
          // Free cells in the footprint cost 1 each, the same as an empty cell's weight. Example:
          // 3 free cells plus one foreign cell of weight 4 give 7.
          float weight = tempCellListUnoccuppied.Count; //size of footprint

          //Only add weight to occuppied cells that are
          //not part of the component's own footprint
          for (int i = 0; i < tempCellListOccuppied.Count; i++)
          {
            MapCell occuppiedCell = tempCellListOccuppied[i];
            if (this.originFootPrintCells.ContainsKey(occuppiedCell))
              continue;
            bool isWeightless = false;
            for (int j = 0; j < WeightlessComponents.Count; j++)
              if (occuppiedCell.IsRegistered(WeightlessComponents[j]))
              {
                isWeightless = true;
                break;
              }
            if (!isWeightless)
              weight += occuppiedCell.Weight;
            else
              weight++;
          }
          
		  return weight;
        }

        private void CalculateTrack(MapCell startCell, MapCell destinationCell,LibNoise.Xna.Yield yield)
        {
          //Create originFootPrintCells, and destinationCells. Weigh along the way.
          List<MapCell> fp = Component.FootPrint;
          // Add throws if two footprint cells share an index, and Execute treats that as no track.
          int cs = fp.Count;
          this.originFootPrintCells.Clear();
          for (int i = 0; i < cs; i++)
          {
            MapCell temp = fp[i];
            originFootPrintCells.Add(temp, temp);
          }

          visitedCells.Clear();
          visitedCells.Add(startCell, startCell);
          // The start node gets a copy of startCell with weight 0 and no predecessor. It is never
          // placed in pathCandidates itself; only its four neighbours are.
          PathCandidate pc = pathCandidateFactory.NewPathCandidate();
          MapCell c = pathCandidateFactory.CellFactory.New();
          startCell.CopyTo(c);
          pc.Cell = c;
          pc.PreviousPathCandidate = null;
          AddAdjacentCell(pc, 1, 0, 0);
          AddAdjacentCell(pc, -1, 0, 0);
          AddAdjacentCell(pc, 0, 0, 1);
          AddAdjacentCell(pc, 0, 0, -1);
          this.pathCandidates.Sort();
          CalculateTrack(destinationCell, yield);
        }

        /// <summary>
        /// Repeatedly expands the cheapest candidate at index 0. The search stops when a freshly
        /// added candidate is the destination, or when the cheapest cell is farther than
        /// MAX_HOME_DISTANCE from the component. In the second case the partial route to that cell
        /// is used. With every candidate used up there is no track, and Execute turns around.
        /// </summary>
        private void CalculateTrack(MapCell destinationCell, LibNoise.Xna.Yield yield)
        {
            while (pathCandidates.Count > 0)
            {
              // Hands control back to the worker once per expansion, so a long search can be
              // interleaved with other work.
              yield();

                //If the destination is found among the addedCells, or no cells are available then stop
                for (int i = 0; i < newPathCandidates.Count; i++)
                {
                    PathCandidate pc = newPathCandidates[i];
                    if (pc.Cell.Equals(destinationCell))
                    {
                        BuildTrack(pc);
                        return;
                    }
                }
                this.newPathCandidates.Clear();
                PathCandidate pathCandidateZero = pathCandidates[0];
                MapCell cellZero = pathCandidateZero.Cell;

                Vector3 cellPos = factoryVector3.New();
                cellPos.X = cellZero.X + 0.5f; cellPos.Y = cellZero.Y; cellPos.Z = cellZero.Z + 0.5f;

                MapComponentDescription mcd = (MapComponentDescription)Component.DescriptionContainer.WorkDescription;
                Vector3 startingPos = mcd.World.Translation;
                // The limit uses the component's world position and the approximate square root,
                // so 30 is not an exact cutoff.
                float targetMapDistance = Utils.GeometryHelper.Distance(ref cellPos, ref startingPos);
                factoryVector3.Free(cellPos);
                if (targetMapDistance > WorkEventTrackFinder.MAX_HOME_DISTANCE)
                {
                    BuildTrack(pathCandidateZero);
                    return;
                }

                AddAdjacentCell(pathCandidateZero, 1, 0, 0);
                AddAdjacentCell(pathCandidateZero, -1, 0, 0);
                AddAdjacentCell(pathCandidateZero, 0, 0, 1);
                AddAdjacentCell(pathCandidateZero, 0, 0, -1);
                // Removed only after expansion. New candidates were inserted in sorted order and
                // may have landed at index 0, so the expanded candidate is removed by reference.
                pathCandidates.Remove(pathCandidateZero);
            }
            throw new InvalidOperationException("No track available");
        }

        /// <summary>
        /// Walks back from pc and adds cell centres, with terrain height, until it reaches the
        /// start candidate, which itself is not added.
        /// </summary>
        private void BuildTrack(PathCandidate pc)
        {
            while (pc.PreviousPathCandidate != null)
            {
                Vector3 position = factoryVector3.New();
                position.X = pc.Cell.X + 0.5f;
                position.Z = pc.Cell.Z + 0.5f;
                position.Y = GetHeight(pc.Cell);
                track.Add(position);
                pc = pc.PreviousPathCandidate;
            }
        }

        /// <summary>
        /// Supplies the Y index used to look up neighbours and the Y of track points; the base
        /// class keeps the cell's own Y.
        /// </summary>
        protected virtual float GetHeight(MapCell cell)
        {
            return cell.Y;
        }

        private void AddAdjacentCell(PathCandidate parentPathCandidate, int xOffset, int yOffset, int zOffset)
        {
            MapCell parentCell = parentPathCandidate.Cell;
            int x = parentCell.X + xOffset;
            // Neighbours sit at the parent's height plus yOffset, which is 0 in every call here.
            int y = (int)GetHeight(parentCell) + yOffset;
            int z = parentCell.Z + zOffset;
            // Out-of-range neighbours, such as X -1 at the map edge, are dropped without a
            // candidate.
            if (MapCell.IsValidCellIndex(x, y, z))
            {
                MapCell newCell= pathCandidateFactory.CellFactory.New(); //this is freed while freeing top level path candidates
                Map.GetCell(x, y, z, newCell);
                if (newCell.X < 0)
                {
                    int dd = -2048;
                    System.Console.WriteLine(dd);
                    System.Console.WriteLine("Got here");
                }
                if (!visitedCells.ContainsKey(newCell))
                {
                    visitedCells.Add(newCell, newCell);

                    PathCandidate pc = pathCandidateFactory.NewPathCandidate(); 
                    pc.Cell = newCell;
                    pc.PreviousPathCandidate = parentPathCandidate;
                    // Cost so far: a parent WeightSum of 5 plus a step weight of 4 gives 9.
                    pc.WeightSum = this.CalculateWeight(parentPathCandidate.Cell, newCell) + parentPathCandidate.WeightSum;

                    Vector3 cellPos = factoryVector3.New();
                    cellPos.X = newCell.X + 0.5f; cellPos.Y = newCell.Y; cellPos.Z = newCell.Z + 0.5f;
                    // The heuristic runs from the cell centre to DestinationPosition, which
                    // Execute may have moved to a free cell nearby.
                    pc.Distance = Utils.GeometryHelper.Distance(ref cellPos, ref DestinationPosition);
                    factoryVector3.Free(cellPos);

                    AddToSortedList(pc, this.pathCandidates);
                    this.newPathCandidates.Add(pc);
                }
                else //This is not freed elsewhere
                    pathCandidateFactory.CellFactory.Free(newCell);
            }
        }

        /// <summary>
        /// Binary insert keeping pathCandidates ascending by CompareTo, over the insert positions 0
        /// to Count: a candidate costlier than all goes at the end.
        /// </summary>
        private void AddToSortedList(PathCandidate pc, List<PathCandidate> pathCandidates)
        {
          bool inserted = false;
          // Example: for costs [2, 5, 9] and a new cost of 6, mid 1 gives low 2, then mid 2 gives
          // high 2, so the node is inserted at 2. A cost of 10 ends with low and high both at 3
          // and is appended. An equal cost is inserted at the matching element's index, ahead of
          // it.
          int low = 0, high = pathCandidates.Count, mid = 0;
          // An empty list leaves mid at 0.
          if (high > 0)
          {
            while (!inserted)
            {
              mid = ((low + high) / 2);
              int comp = pc.CompareTo(pathCandidates[mid]);
              if (comp > 0)
                low = mid + 1;
              else if (comp < 0)
                high = mid;
              else if (comp == 0)
                inserted = true;
              if (low == high)
              {
                mid = low; inserted = true;
              }
              else if (low > high)
              {
                mid = low; inserted = true;
              }
            }
          }
          pathCandidates.Insert(mid, pc);
        }

        /// <summary>
        /// Target of the search; Execute may overwrite it with a free cell near the original.
        /// </summary>
        public Vector3 DestinationPosition;
    }
}
