/*
 * Holds one map grid cell as a packed 32-bit index, together with the components registered in it
 * and their combined weight. SetCellIndex packs X, Y and Z into one uint that also serves as the
 * hash code. Equals compares only that value, so two instances at the same index are
 * interchangeable as dictionary keys. Register lets each component already present refuse a
 * newcomer, which makes both sides collide; on success it adds the newcomer's description weight,
 * and Unregister subtracts it. Reset and CopyTo let pooled instances be recycled and duplicated.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Integrity.Utils;

namespace Integrity.GameMap
{
    public class MapCell
    { 
      /// <summary>
      /// The bounds match the packed layout: 12 bits for X and Z (0 to 4095) and 8 bits for Y (0 to
      /// 255).
      /// </summary>
      public static int MIN_X = 0, MAX_X = 4095, 
                        MIN_Y = 0, MAX_Y = 255, 
                        MIN_Z = 0, MAX_Z = 4095;
      public static bool IsValidCellIndex(int x, int y, int z)
      {
        if (x < MIN_X || x > MAX_X ||
            y < MIN_Y || y > MAX_Y ||
            z < MIN_Z || z > MAX_Z)
          return false;
        return true;
      }
      
      /// <summary>
      /// Starts at 1 for an empty cell, so a weight of exactly 1 is what the track finder treats as
      /// unoccupied.
      /// </summary>
      private int weight;
      private uint hashCode;
      private List<MapComponent> registeredComponents;
      
      public int Weight
      {
        get { return weight; }
      }
      public int X
      {
        // The shift is done on the unsigned value, so an X above 2047, which sets the top bit,
        // still comes back positive.
        get { return (int)(hashCode >> 20); }
      }
      public int Y
      {
        get { return (int)(hashCode >> 12) & 255; }
      }
      public int Z
      {
        get { return ((int)hashCode) & 4095; }
      }
      public List<MapComponent> RegisteredComponents
      {
        get { return registeredComponents; }
      }

      public MapCell() 
      {
        registeredComponents = new List<MapComponent>(10);
        weight = 1;
      }
      public void Reset()
      {
        registeredComponents.Clear();
        weight = 1;
        hashCode = 0;
      }
      public void CopyTo(MapCell c)
      {
        // Components are shared by reference with the source cell, not cloned.
        c.hashCode = this.hashCode;
        c.weight = this.weight;
        c.registeredComponents.Clear();
        for (int i = 0; i < this.registeredComponents.Count; i++)
        try {
          c.registeredComponents.Add(this.registeredComponents[i]);
        }
        catch(System.Exception) { break; }
      }
      public void SetCellIndex(int x, int y, int z)
      {
        // X sits in the top 12 bits, Y in bits 12 to 19 (masked by 0xFF000), and Z in
        // the low 12 bits. For example, (1, 2, 3) packs to 0x00102003.
        this.hashCode = (uint)(x << 20);
        uint u = (uint)(y << 12);
        u &= 0xFF000;
        this.hashCode |= u;
        u = (uint)(z);
        u &= 0xFFF;
        this.hashCode |= u;
      }
      public void SetHashCode(int hc)
      {
        this.hashCode = (uint)hc;
      }
      public void SetHashCode(uint hc)
      {
        this.hashCode = hc;
      }
      public override int GetHashCode()
      {
        return (int)this.hashCode;
      }
      public override bool Equals(object obj)
      {
        // Weight and components are ignored; only the packed index decides equality.
        return this.hashCode == ((MapCell)obj).hashCode ;
      }

      public bool Register(MapComponent gmc)
      {
        bool registrationOK = true;
        
        // The loop does not stop at the first refusal, so every objecting component and the
        // newcomer collide with each other. A component already in the list skips the check and,
        // when registration succeeds, is added again along with its weight.
        for (int i = 0; i < this.registeredComponents.Count; i++)
        {
          MapComponent registered = this.registeredComponents[i];
          if (registered != gmc)
          {
            if (!registered.IsAcceptableCellCompanion(this, gmc))
            {
              registrationOK = false;
              registered.CollideMap(gmc);
              gmc.CollideMap(registered);
			}
          }
        }
        if (registrationOK)
        {
          //Weighting 
          MapComponentDescription mcd = (MapComponentDescription)gmc.DescriptionContainer.WorkDescription;
          this.weight += mcd.Weight;
          this.registeredComponents.Add(gmc);
        }
        return registrationOK;
      }
      public void Unregister(MapComponent gmc)
      {
        // A component that is not in the list throws instead of changing the weight.
        if (this.registeredComponents.Remove(gmc))
        {
          //Weighting 
          MapComponentDescription mcd = (MapComponentDescription)gmc.DescriptionContainer.WorkDescription;
          this.weight -= mcd.Weight;
        }
        else
        {
          throw new System.Exception("Trying to unregister a component for a cell that is not registered");
        }
      }
      public int RegisterCount
      {
        get { return this.registeredComponents.Count; }
      }
      public bool IsRegistered(MapComponent gmc)
      {
        bool registered = false;
        for (int i = 0; i < this.registeredComponents.Count; i++)
          if (this.registeredComponents[i].Equals(gmc))
            registered = true;
        return registered;
      }
    }
}
