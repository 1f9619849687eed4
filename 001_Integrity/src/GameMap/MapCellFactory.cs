/*
 * Pools MapCell instances (3000 by default) and resets each one on Free, so a reused cell starts
 * empty with weight 1 and index 0.
 */
using Microsoft.Xna.Framework;
using Integrity.Utils;

namespace Integrity.GameMap
{
    public class MapCellFactory : Factory<MapCell>
    {
        public MapCellFactory() : base(3000) { }
        public MapCellFactory(int cc) : base(cc) { }
        protected override MapCell Create()
        {
            return new MapCell();
        }

        public override void Free(MapCell c)
        {
            c.Reset();
            base.Free(c);
        }
    }
}
