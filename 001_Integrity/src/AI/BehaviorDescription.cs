/*
 * Empty base for behavior settings; subclasses override Copy to take over their fields.
 */
namespace Integrity.AI
{
    public class BehaviorDescription
    {
        public virtual void Copy(BehaviorDescription bd) { }
    }
}
