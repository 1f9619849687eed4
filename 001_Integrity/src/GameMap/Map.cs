/*
 * A sparse 3D grid of map cells, keyed by integer cell index, that records which components occupy
 * which cells. Register turns a component's bounding sphere into a box and walks every integer
 * index the box covers, clamped to the MapCell limits. It registers the component in cells that
 * already exist and creates new cells for the rest from a pooled MapCellFactory. Each component's
 * FootPrint lists its cells, so UnRegister can release them and return empty cells to the factory.
 * GetCell and GetNewCells give callers copies instead of stored cells. The three temp lists are
 * shared state, cleared at the start of each Register.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Integrity.GameMap
{
	public class Map 
	{
		
		#region Instance Variables
		
		private AddCellDelegate addCellMethod;
		private AddCellDelegate addCellCopyMethod;
		/// <summary>
		/// Key and value are the same cell object. Lookups pass a scratch cell with its index set,
		/// so matching relies on MapCell's own equality.
		/// </summary>
		private Dictionary<MapCell, MapCell> map;
		private List<MapCell> tempOccuppiedCells;
		private List<MapCell> tempUnoccuppiedCells;
		private List<MapCell> tempRegisteredCells;
		private MapCellFactory cellFactory;
		#endregion
		
		#region Constructor
		
		public Map()
		{
			this.map = new Dictionary<MapCell, MapCell>(500);
			this.tempOccuppiedCells = new List<MapCell>();
			this.tempOccuppiedCells.Capacity = 10;
			this.tempUnoccuppiedCells = new List<MapCell>();
			this.tempUnoccuppiedCells.Capacity = 10;
			this.tempRegisteredCells = new List<MapCell>();
			this.tempRegisteredCells.Capacity = 10;
			this.cellFactory = new MapCellFactory(800);
			this.cellFactory.PopulateCache();
			// The delegates are built once here, so the cell walks do not create a new delegate on
			// each call.
			this.addCellMethod = new AddCellDelegate(this.AddCell);
			this.addCellCopyMethod = new AddCellDelegate(this.AddCellCopy);
		}
		#endregion
		
		#region Methods
		
		public void Dispose()
		{
			this.map.Clear();
			// After Dispose, GetCell returns false through its null check.
			this.map = null;
			this.cellFactory = null;
			this.tempOccuppiedCells.Clear();
			this.tempOccuppiedCells = null;
			this.tempUnoccuppiedCells.Clear();
			this.tempUnoccuppiedCells = null;
			this.tempRegisteredCells.Clear();
			this.tempRegisteredCells = null;
			this.addCellCopyMethod = null;
			this.addCellMethod = null;
		}
		
		public bool Register(MapComponent component)
		{
			// Unregistering first lets a moved component be registered again from a clean
			// footprint.
			this.UnRegister(component);	

			this.tempOccuppiedCells.Clear();
			this.tempUnoccuppiedCells.Clear();
			this.tempRegisteredCells.Clear();
			
			MapComponentDescription description = (MapComponentDescription)component.DescriptionContainer.WorkDescription;
			BoundingBox bb = BoundingBox.CreateFromSphere(description.ModelBoundingSphere.Bounds);
			if (bb.Min.Y < 0.0f) 
			{
				// Cells below y 0 are never used. For example, a sphere at (5,1,5) with radius 2
				// gives a box from (3,-1,3) to (7,3,7). Min.Y becomes 0, so x 3..7, y 0..3 and z
				// 3..7 cover 5*4*5 = 100 cells.
				bb.Min.Y = 0.0f;
			}
			this.GetCells(ref bb,
						this.tempOccuppiedCells,
						this.tempUnoccuppiedCells,
						this.cellFactory,
						this.addCellMethod
						);
			List<MapCell> footPrint = component.FootPrint;
			for (int i = 0; i < this.tempOccuppiedCells.Count; i++)
			{
				MapCell cell = this.tempOccuppiedCells[i];
				// A cell may refuse the component, which triggers the all-or-nothing rollback
				// below. That rollback runs before any new cell enters the map.
				if (cell.Register(component) == true) 
				{
					footPrint.Add(cell);
					this.tempRegisteredCells.Add(cell);
				}
			}
			//**************************************
			// If we were unable to register the component in all the cells that it occupied, then
			// unregister it from the cells where it was registered
			// and return the cells back to the cell factory
			if (this.tempRegisteredCells.Count != this.tempOccuppiedCells.Count)
			{
				for (int i = 0; i < this.tempRegisteredCells.Count; i++)
			 	{
			 		this.tempRegisteredCells[i].Unregister(component);
			 	}
			 
			 	footPrint.Clear();
				for (int i = 0; i < this.tempUnoccuppiedCells.Count; i++)
			 	{
			 		MapCell cell = this.tempUnoccuppiedCells[i];
			 		this.cellFactory.Free(cell);
			 	}
				return false;
 			}
			
			// Each index is visited once per walk, so the new cells never collide in map.Add.
			for (int i = 0; i < this.tempUnoccuppiedCells.Count; i++)
			{
				MapCell cell = this.tempUnoccuppiedCells[i];
				cell.Register(component);
				this.map.Add(cell, cell);
				footPrint.Add(cell);
			}
			// The cell walk clamps to the map limits, so a component that is partly outside still
			// got cells for its inside part. This float check rejects it and undoes the whole
			// registration.
			if (this.IsInBounds(component) == false) 
			{
				this.UnRegister(component);
				return false;
			}
			return true;
		}
		
		public bool GetCell(int x, int y, int z, MapCell cell)
		{
			// The passed cell is both key and result. On success it takes the stored cell's
			// contents; on false it only has the index set.
			cell.SetCellIndex(x, y, z);
			return this.GetCell(cell, cell);
		}

		public bool GetCell(Vector3 position, MapCell cell)
		{
			// The casts truncate toward zero, so positions -0.5 and 0.5 both map to cell 0, the
			// same as in GetCells.
			cell.SetCellIndex((int)position.X, (int)position.Y, (int)position.Z);
			return this.GetCell(cell, cell);
		}

		private bool GetCell(MapCell cellIndex, MapCell cell)
		{
			bool returnValue = false;
			if (this.map != null && this.map.ContainsKey(cellIndex) == true)
			{
				// Any error while copying is swallowed and reported as false.
				try 
				{
					MapCell mkTemp = this.map[cellIndex];
					mkTemp.CopyTo(cell);
					// The index is set again so the result carries the requested index, whatever
					// CopyTo wrote.
					cell.SetCellIndex(cellIndex.X, cellIndex.Y, cellIndex.Z);
					returnValue = true;
				}
				catch 
				{
				}
			}
			return returnValue;
		}
		
		private bool IsInBounds(MapComponent component) 
		{
			MapComponentDescription description = (MapComponentDescription)component.DescriptionContainer.WorkDescription;
			BoundingBox bb = BoundingBox.CreateFromSphere(description.ModelBoundingSphere.Bounds);
			if (bb.Min.Y < 0.0f) 
			{
				bb.Min.Y = 0.0f;
			}
			Vector3 min = bb.Min;
			Vector3 max = bb.Max;
			if (min.X < MapCell.MIN_X || max.X > MapCell.MAX_X) 
			{
				return false;
			}
			if (min.Y < MapCell.MIN_Y || max.Y > MapCell.MAX_Y) 
			{
				return false;
			}
			if (min.Z < MapCell.MIN_Z || max.Z > MapCell.MAX_Z) 
			{
				return false;
			}
			return true;
		}		
				
		public void UnRegister(MapComponent component)
		{
			List<MapCell> footPrint = component.FootPrint;
			for (int i = 0; i < footPrint.Count; i++)
			{
				MapCell cell = footPrint[i];
				cell.Unregister(component);
				// A cell left with no components leaves the map and goes back to the pool.
				if (cell.RegisterCount == 0) 
				{
					this.map.Remove(cell);
					this.cellFactory.Free(cell);
				}
			}
			footPrint.Clear();
		}		
			
		/// <summary>
		/// Every cell placed in the two lists comes from factory.New and is a copy. Unlike
		/// Register, this does not clamp the box's Y at 0.
		/// </summary>
		public void GetNewCells(ref BoundingSphere bs,
						   MapCellFactory factory,
						   List<MapCell> occuppiedCells,
						   List<MapCell> unoccuppiedCells)
		{
			BoundingBox bb = BoundingBox.CreateFromSphere(bs);
			this.GetCells(ref bb, occuppiedCells, unoccuppiedCells, factory, this.addCellCopyMethod);
		}

		public void GetNewCells(ref BoundingBox bb,
						   MapCellFactory factory,
						   List<MapCell> occuppiedCells,
						   List<MapCell> unoccuppiedCells)
		{
			this.GetCells(ref bb, occuppiedCells, unoccuppiedCells, factory, this.addCellCopyMethod);
		}
		
		private void GetCells(ref BoundingBox bb,
						   List<MapCell> occuppiedCells,
						   List<MapCell> unoccuppiedCells,
						   MapCellFactory factory,
						   AddCellDelegate addCellMethod)
		{
			int startX, endX, startY, endY, startZ, endZ;
			
			// The casts truncate, and the loops below include both ends. A box from 3.2 to 7.9
			// therefore covers cells 3 through 7.
			startX = (int)bb.Min.X;
			endX = (int)bb.Max.X;
			
			startY = (int)bb.Min.Y;
			endY = (int)bb.Max.Y;
			
			startZ = (int)bb.Min.Z;
			endZ = (int)bb.Max.Z;
			
			//**********************
			// Check to make sure there are no cells we are getting that
			// aren't within the bounds of our map area
			// and correct them if the are
			
			if (startX < MapCell.MIN_X) 
			{
				startX = MapCell.MIN_X;
			}
			if (endX > MapCell.MAX_X) 
			{
				endX = MapCell.MAX_X;
			}
			
			if (startY < MapCell.MIN_Y) 
			{
				startY = MapCell.MIN_Y;
			}
			if (endY > MapCell.MAX_Y) 
			{
				endY = MapCell.MAX_Y;
			}
			
			if (startZ < MapCell.MIN_Z) 
			{
				startZ = MapCell.MIN_Z;
			}
			if (endZ > MapCell.MAX_Z) 
			{
				endZ = MapCell.MAX_Z;
			}
			
			// One scratch cell is reused for every index. Both add methods store new cells instead
			// of this one, so freeing it afterwards is allowed.
			MapCell mkTemp = factory.New();
			for (int x = startX; x <= endX; x++)
			{
				for (int y = startY; y <= endY; y++)
				{
					for (int z = startZ; z <= endZ; z++)
					{
						mkTemp.SetCellIndex(x, y, z);
						addCellMethod.Invoke(mkTemp, occuppiedCells, unoccuppiedCells, factory);
					}
				}
			}
			factory.Free(mkTemp);
		}
		
		private void AddCell(MapCell gmk,
						   List<MapCell> occuppiedCells,
						   List<MapCell> unoccuppiedCells,
						   MapCellFactory factory)
		{
			if (this.map.ContainsKey(gmk)) 
			{
				try 
				{
					// The stored cell itself goes into the occupied list, so Register works on the
					// live map cells.
					occuppiedCells.Add(this.map[gmk]);
				}
				catch 
				{
					MapCell mkTemp = factory.New();	
					mkTemp.SetHashCode(gmk.GetHashCode());
					unoccuppiedCells.Add(mkTemp);
				}
			}
			else
			{
				MapCell mkTemp = factory.New();
				// The new cell takes the scratch cell's hash code rather than its index.
				mkTemp.SetHashCode(gmk.GetHashCode());
				unoccuppiedCells.Add(mkTemp);
			}
		}

		private void AddCellCopy(MapCell gmk,
						   List<MapCell> occuppiedCells,
						   List<MapCell> unoccuppiedCells,
						   MapCellFactory factory)
		{
			MapCell mkTemp = factory.New();	
			// Occupied cells are returned as copies, so callers cannot change map state through
			// them.
			if (this.GetCell(gmk, mkTemp) == true)
			{
				occuppiedCells.Add(mkTemp);
			}
			else
			{
				gmk.CopyTo(mkTemp);
				unoccuppiedCells.Add(mkTemp);
			}
		}
		
		#endregion
		
		/// <summary>
		/// Shared signature that lets GetCells switch between Register's live-cell lookup and
		/// GetNewCells' copying lookup.
		/// </summary>
		private delegate void AddCellDelegate(MapCell gmk,
						   List<MapCell> occuppiedCells,
						   List<MapCell> unoccuppiedCells,
						   MapCellFactory factory);
	}
}
