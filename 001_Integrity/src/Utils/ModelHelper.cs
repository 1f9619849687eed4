/*
 * Computes axis-aligned bounding boxes for model meshes by reading vertex positions straight from
 * the vertex buffers. The model overload fills bones with absolute bone transforms and then boxes
 * each mesh in order. The mesh overload transforms every vertex of every part by the mesh's parent
 * bone and tracks the minimum and maximum on each axis.
 */
namespace Integrity.Utils
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;
    using System.Collections.Generic;

    public class ModelHelper
    {
        public static BoundingBox CalcBB(ModelMesh mesh, Matrix[] bones)
        {
            // bones must already hold absolute transforms, as the model overload provides, so the
            // boxes come out in model space.
            Matrix transform = bones[mesh.ParentBone.Index];
            Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            foreach (ModelMeshPart part in mesh.MeshParts)
            {
                int vertexStride = part.VertexBuffer.VertexDeclaration.VertexStride;
                int numVertices = part.NumVertices;
                // Reads the part's vertices, from its offset in the shared vertex buffer, as raw
                // bytes and steps through them one vertex stride at a time.
                byte[] data = new byte[vertexStride * numVertices];
                // Starts at VertexOffset × stride bytes. With a 32-byte stride, an offset of 10
                // and 100 vertices, it reads 3200 bytes starting at byte 320.
                part.VertexBuffer.GetData<byte>(part.VertexOffset * vertexStride, data, 0, data.Length, 1);
                for (int i = 0; i < data.Length; i += vertexStride)
                {
                    // Takes the first 12 bytes of each vertex to be the position, stored as three
                    // floats.
                    float x = BitConverter.ToSingle(data, i);
                    float y = BitConverter.ToSingle(data, i + 4);
                    float z = BitConverter.ToSingle(data, i + 8);
                    Vector3 position = new Vector3(x, y, z);
                    Vector3 transformed = Vector3.Transform(position, transform);
                    if (transformed.X < min.X)
                    {
                        min.X = transformed.X;
                    }
                    if (transformed.X > max.X)
                    {
                        max.X = transformed.X;
                    }
                    if (transformed.Y < min.Y)
                    {
                        min.Y = transformed.Y;
                    }
                    if (transformed.Y > max.Y)
                    {
                        max.Y = transformed.Y;
                    }
                    if (transformed.Z < min.Z)
                    {
                        min.Z = transformed.Z;
                    }
                    if (transformed.Z > max.Z)
                    {
                        max.Z = transformed.Z;
                    }
                }
            }
            // A mesh with no vertices returns Min at float.MaxValue and Max at float.MinValue.
            return new BoundingBox(min, max);
        }

        public static List<BoundingBox> CalcBB(Model model, Matrix[] bones, string name)
        {
            List<BoundingBox> list = new List<BoundingBox>();
            // bones needs at least one entry per model bone.
            model.CopyAbsoluteBoneTransformsTo(bones);
            foreach (ModelMesh mesh in model.Meshes)
            {
                list.Add(CalcBB(mesh, bones));
            }
            return list;
        }
    }
}
