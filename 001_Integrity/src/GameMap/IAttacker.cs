/*
 * Exposes an amount of damage and the map component it belongs to.
 */
using Integrity.AI;
using Integrity.Player;
using Integrity.GameMap;
using Integrity.Collision;

namespace Integrity.GameMap
{
    public interface IAttacker
    {
        int Damage { get; }
        MapComponent Component { get; }
    }
}
