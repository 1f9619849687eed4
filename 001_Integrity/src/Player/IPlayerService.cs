using System.Collections.Generic;
using Integrity.GameMap;
using Integrity.Work;

namespace Integrity.Player
{
    /// <summary>
    /// Gives access to the player's map component and messages.
    /// </summary>
    public interface IPlayerService
    {
        MapComponent Component { get; }
        MapComponentDescription ModelDescription { get; }
        WorkEventBatch TransformBatch { get; }

        /// <summary>
        /// Each string in the list is one message.
        /// </summary>
        void SendMessage(List<string> message);
    }
}
