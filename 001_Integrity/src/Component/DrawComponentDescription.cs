/*
 * Description base for draw components; adds nothing to IntegrityDescription.
 */
using Integrity.Utils;
using Microsoft.Xna.Framework;

namespace Integrity.Component
{
    public class DrawComponentDescription : IntegrityDescription
    {
        public DrawComponentDescription() { }
    }
}
