/*
 * Declares two screen contracts. IScreenService adds and removes 2D, 3D and plain draw components
 * and behaviors, tests whether a rectangle is on screen and exposes the game service container.
 * IPlayScreenService exposes the play map with its light, fog and sky settings.
 */
using Integrity.Component;
using Integrity.AI;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Integrity.Utils;
using Integrity.Cluster;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Input;
using Integrity.Terrain;
using Integrity.Player;
using Integrity.Screen.Play;
using Integrity.GameMap;

namespace Integrity.Screen
{
    public interface IScreenService
    {
        void Add(DrawComponent dc);
        void Remove(DrawComponent dc);
        void Add(DrawComponent2D dc);
        void Remove(DrawComponent2D dc);
        void Add(DrawComponent3D dc);
        void Remove(DrawComponent3D dc);

        void Add(Behavior b);
        void Remove(Behavior b);

        bool IsOnScreen(Rectangle rec);
        /// <summary>
        /// Behaviors find other services here; ClusterBehaviorLoad fetches the cluster manager
        /// through it.
        /// </summary>
        GameServiceContainer Services { get; }
    }
}

namespace Integrity.Screen.Play
{
    public interface IPlayScreenService
    {
        Map Map { get; }    

        // Lighting interface
        Vector3 LightPosition { get; set; }
        Vector3 LightDirection { get; set; }
        /// <summary>
        /// Read-only, unlike the light position, direction, view and color around it.
        /// </summary>
        Matrix LightProjection { get; }
        Matrix LightView { get; set; }
        Vector3 LightColor { get; set; }

        // Fog Interface
        float FogStart { get; set; }
        float FogEnd { get; set; }
        Vector4 FogColor { get; set; }
        /// <summary>
        /// Read-only, unlike FogColor, which can also be set.
        /// </summary>
        Vector4 FogColorTransparent { get; }

        // Sky Interface
        Vector4 SkyColor { get; set; }
    }
}
