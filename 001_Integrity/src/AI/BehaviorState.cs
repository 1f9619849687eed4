/*
 * Declares a state entity type whose static byte fields name the idle, processing, complete and
 * flush states, with values 0, 2, 3 and 4.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Integrity.Utils;

namespace Integrity.AI
{
    public class BehaviorState : StateEntity
    {
        public BehaviorState() : base()
        {
        }

        public static byte IDLE_STATE = 0;
        public static byte PROCESSING_STATE = 2;
        public static byte COMPLETE_STATE = 3;
        public static byte FLUSH_STATE = 4;
    }
}
