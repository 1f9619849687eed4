using System;

namespace Integrity.Screen {
    /// <summary>
    /// A new instance counts as a new game until NewGame is cleared.
    /// </summary>
    public class GameSave { 
        /// <summary>
        /// This variable defines wheither or not there is data on the hard drive or wether this 
        /// game is new.
        /// </summary>
        public Boolean NewGame = true;
    }
}
