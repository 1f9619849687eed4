namespace Integrity.Utils
{
    /// <summary>
    /// Untyped access to a factory that hands out and takes back objects.
    /// </summary>
    public interface IFactory
    {
        /// <summary>
        /// Returns an object the caller must later hand back to FreeObject.
        /// </summary>
        object NewObject();
        void FreeObject(object obj);
    }
}
