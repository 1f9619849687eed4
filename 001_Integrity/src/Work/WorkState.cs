/*
 * Byte codes for a work item's state: idle 0, in queue 1, processing 2, complete 3.
 */
using Integrity.Utils;
namespace Integrity.Work {
    public class WorkState : StateEntity {
        public static byte IDLE_STATE = 0;
        public static byte IN_QUEUE_STATE = 1;
        public static byte PROCESSING_STATE = 2;
        public static byte COMPLETE_STATE = 3;


    }
}
