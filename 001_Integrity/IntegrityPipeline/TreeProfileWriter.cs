/*
 * Serializes a TreeProfile into compiled content (its three sizes, leaf count, variation and two
 * effect names) and names TreeProfileReader as the type that reads it back at run time.
 */
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using LTreesLibrary.Trees;

namespace IntegrityPipeline
{
    /// <summary>
    /// Writes a tree profile for TreeProfileReader, which loads the effects it names.
    /// </summary>
    [ContentTypeWriter]
    public class TreeProfileWriter : ContentTypeWriter<TreeProfile>
    {
        protected override void Write(ContentWriter output, TreeProfile value)
        {
            // The reader takes these back by position and type, so the writer and the reader must
            // change together.
            output.Write(value.TrunkHeight);
            output.Write(value.TrunkRadius);
            output.Write(value.CrownRadius);
            output.Write(value.LeafCount);
            output.Write(value.Variation);
            output.Write(value.TrunkEffectName);
            output.Write(value.LeafEffectName);
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            return typeof(TreeProfileReader).AssemblyQualifiedName;
        }
    }
}
