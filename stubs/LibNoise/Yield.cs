// Replacement for the LibNoise.Xna library (not served by any registry): the yield delegate that
// long noise work calls between steps so higher-priority work can run.
namespace LibNoise.Xna
{
    public delegate void Yield();
}
