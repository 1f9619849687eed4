// Replacement for the LibNoise.Xna library (not served by any registry): noise modules.
// Written from the game's calls: a module gives a value for a point; Perlin is fractal
// gradient noise (octaves of improved Perlin noise), values about -1..1.
using System;

namespace LibNoise.Xna
{
    public abstract class ModuleBase
    {
        public abstract double GetValue(double x, double y, double z);
    }

    public class Perlin : ModuleBase
    {
        public double Frequency = 1.0;
        public double Lacunarity = 2.0;
        public double Persistence = 0.5;
        public int OctaveCount = 6;

        readonly int[] perm = new int[512];

        public Perlin(int seed)
        {
            int[] p = new int[256];
            for (int i = 0; i < 256; i++) p[i] = i;
            Random r = new Random(seed);
            for (int i = 255; i > 0; i--)
            {
                int j = r.Next(i + 1);
                int t = p[i]; p[i] = p[j]; p[j] = t;
            }
            for (int i = 0; i < 512; i++) perm[i] = p[i & 255];
        }

        public override double GetValue(double x, double y, double z)
        {
            double value = 0, amplitude = 1;
            x *= Frequency; y *= Frequency; z *= Frequency;
            for (int o = 0; o < OctaveCount; o++)
            {
                // Every octave hashes with the same permutation table. LibNoise adds the octave
                // number to the seed for each octave, so its values differ from these for the same
                // seed.
                value += Gradient(x, y, z) * amplitude;
                x *= Lacunarity; y *= Lacunarity; z *= Lacunarity;
                amplitude *= Persistence;
            }
            return value;
        }

        static double Fade(double t) { return t * t * t * (t * (t * 6 - 15) + 10); }
        static double Lerp(double t, double a, double b) { return a + t * (b - a); }

        static double Grad(int hash, double x, double y, double z)
        {
            int h = hash & 15;
            double u = h < 8 ? x : y;
            double v = h < 4 ? y : (h == 12 || h == 14 ? x : z);
            return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
        }

        double Gradient(double x, double y, double z)
        {
            double fx = Math.Floor(x), fy = Math.Floor(y), fz = Math.Floor(z);
            int X = (int)fx & 255, Y = (int)fy & 255, Z = (int)fz & 255;
            x -= fx; y -= fy; z -= fz;
            // Fade is the quintic curve, whereas LibNoise's default quality uses a cubic one.
            double u = Fade(x), v = Fade(y), w = Fade(z);
            int A = perm[X] + Y, AA = perm[A] + Z, AB = perm[A + 1] + Z;
            int B = perm[X + 1] + Y, BA = perm[B] + Z, BB = perm[B + 1] + Z;
            return Lerp(w, Lerp(v, Lerp(u, Grad(perm[AA], x, y, z), Grad(perm[BA], x - 1, y, z)),
                                   Lerp(u, Grad(perm[AB], x, y - 1, z), Grad(perm[BB], x - 1, y - 1, z))),
                           Lerp(v, Lerp(u, Grad(perm[AA + 1], x, y, z - 1), Grad(perm[BA + 1], x - 1, y, z - 1)),
                                   Lerp(u, Grad(perm[AB + 1], x, y - 1, z - 1), Grad(perm[BB + 1], x - 1, y - 1, z - 1))));
        }
    }
}
