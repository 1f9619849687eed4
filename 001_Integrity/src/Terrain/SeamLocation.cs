namespace Integrity.Terrain
{
    /// <summary>
    /// The side of a terrain patch where a seam lies.
    /// </summary>
    public enum SeamLocation
    {
        /// <summary>
        /// The numeric values 0 to 3 are fixed, so the enum can index arrays of the four sides.
        /// </summary>
        LEFT = 0,
        RIGHT = 1,
        TOP = 2,
        BOTTOM = 3
    }
}
