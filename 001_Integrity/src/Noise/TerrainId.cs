/*
 * Identifies a terrain by its noise id, scale and bumpiness, with hash and equality defined for
 * use as a key.
 */
using System;
namespace Integrity.Noise {
    public class TerrainId {
        public NoiseId NoiseId;
        public float Scale;
        public float Bumpiness;
        public TerrainBehavior TerrainBehavior;
        public TerrainId() {
            NoiseId = new NoiseId();
        }
        public TerrainId(int w, int h, double l, double r, double to, double b, Type t, bool s, float scale, float bumpiness) {
            NoiseId = new NoiseId(w, h, l, r, to, b, t, s);
            Scale = scale;
            Bumpiness = bumpiness;
        }


        public override int GetHashCode() {
            // Hashes only the noise id; ids that differ only in scale or bumpiness share a hash
            // and are told apart by Equals.
            return NoiseId.GetHashCode();
        }

        public override bool Equals(object obj) {
            bool retValue = false;
            TerrainId tiObj = (TerrainId)obj;
            if (NoiseId.Equals(tiObj.NoiseId) && Scale == tiObj.Scale && Bumpiness == tiObj.Bumpiness) {
                retValue = true;
            }
            return retValue;
        }
    }
}
