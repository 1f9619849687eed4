using Integrity.AI;

namespace Integrity.Utils
{
    /// <summary>
    /// This is the delegate type given to behaviors so they can register
    /// to be notified of a state change of one of its children.
    /// </summary>
    public delegate void StateChange(IBehaviorChild child);
}
