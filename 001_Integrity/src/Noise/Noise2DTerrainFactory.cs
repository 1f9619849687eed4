/*
 * Builds Noise2D objects through the Factory base, each sized width by height and sampled from the
 * same noise generator and graphics device given to the constructor; the factory keeps no other
 * state.
 */
namespace Integrity.Noise
{
   using Integrity.Utils;
   using LibNoise.Xna;
   using Microsoft.Xna.Framework.Graphics;
   
   public class Noise2DTerrainFactory : Factory<Noise2D>
   {
      int width;
      int height;
      ModuleBase generator;
      GraphicsDevice device;

      public Noise2DTerrainFactory(int width,
                                 int height,
                                 ModuleBase generator,
                                 GraphicsDevice device)
      {
         this.width = width;
         this.height = height;
         this.generator = generator;
         this.device = device;
      }
      protected override Noise2D Create()
      {
         return new Noise2D(width, height, generator, device);
      }
   }
}
