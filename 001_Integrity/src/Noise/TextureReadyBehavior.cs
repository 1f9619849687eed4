/*
 * A behavior that carries only a reference to a noise texture.
 */
using Integrity.AI;
namespace Integrity.Noise {
    public class TextureReadyBehavior : Behavior { 
        public NoiseTexture NoiseTexture;
    }
}
