using Microsoft.Xna.Framework;

namespace Integrity.Utils
{
    /// <summary>
    /// An object that can be followed, e.g. by the camera.
    /// </summary>
    public interface IFollowable
    {
        /// <summary>
        /// Ray of the followed object, giving its position and facing.
        /// </summary>
        Ray Ray { get; }
        Matrix Rotation { get; }
        float LookAtAngleX { get; }
        float LookAtAngleY { get; }
    }
}
