/*
 * Base for screen descriptions, with an empty virtual Copy for subclasses.
 */
namespace Integrity.Screen
{
    public class GameScreenDescription
    {
        public virtual void Copy(GameScreenDescription gsd) { }
    }
}
