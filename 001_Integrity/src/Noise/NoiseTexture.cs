/*
 * Pairs a texture with a counter that callers raise and lower; changing the counter never disposes
 * or replaces the texture.
 */
namespace Integrity.Noise
{
   using Microsoft.Xna.Framework.Graphics;
   public class NoiseTexture
   {
      public Texture2D Texture;
      int referenceCount;
      public int ReferenceCount { get { return referenceCount; } }
      public void IncrementReferenceCount()
      {
         referenceCount++;
      }
      public void DecrementReferenceCount()
      {
         referenceCount--;
      }
   }
}
