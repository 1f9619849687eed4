using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Work;
using Integrity.Screen;
using Integrity.Component;
using Integrity.Camera;
using Integrity.Utils;
using Integrity.Audio;
using Integrity.Sleep;
using Integrity.Player;
using Integrity.Collision;

namespace Integrity.AI
{
    /// <summary>
    /// A child notifies its parent through the StateChange delegate that the parent registered.
    /// </summary>
    public interface IBehaviorChild
    {
        /// <summary>
        /// The parent of this child.
        /// </summary>
        Behavior Parent { get; set; }

        /// <summary>
        /// The state entity assigned to the event registered by its parent.
        /// </summary>
        StateEntity StateEntity { get; set; }
    }
}
