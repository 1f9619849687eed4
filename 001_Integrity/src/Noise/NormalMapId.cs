/*
 * Pairs a NoiseId, built from the constructor's size, bounds, type and flag arguments, with a
 * float Scale, and compares instances by both values.
 */
using System;
using LibNoise.Xna;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Integrity.Component;
using Integrity.Screen;
using Integrity.Utils;

namespace Integrity.Noise
{
    public class NormalMapId
    {
        public NoiseId NoiseId;
        public float Scale;

        public NormalMapId(int w,
                           int h,
                           double l,
                           double r,
                           double to,
                           double b,
                           Type t,
                           bool s,
                           float scale)
        {
            NoiseId = new NoiseId(w, h, l, r, to, b, t, s);
            Scale = scale;
        }

        public override bool Equals(object obj)
        {
            bool rv = false;
            NormalMapId nm = (NormalMapId)obj;
            if (NoiseId.Equals(nm.NoiseId) && Scale == nm.Scale)
            {
                rv = true;
            }

            return rv;
        }

        /// <summary>
        /// Only NoiseId feeds the hash, which keeps equal instances on equal hashes. Two ids that
        /// differ only in Scale hash alike and are told apart by Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return NoiseId.GetHashCode();
        }

    }
    
}
