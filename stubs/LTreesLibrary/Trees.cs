// Stand-in for the LTreesLibrary tree generator (not served by any registry; a full generator
// would outgrow its callers). Only the members the game calls. A profile makes a simple tree: a
// six-sided tapered trunk and a crown of leaf quads, their size and shape varied by the Random
// and the profile, drawn with the profile's trunk and leaf effects.
using System;
using System.Collections.Generic;
using IntegrityModelBS;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace LTreesLibrary.Trees
{
    /// <summary>
    /// The kind of tree: sizes in world units, how much they vary (0..1), and the effects to
    /// draw with. Loaded as content (TreeProfileReader).
    /// </summary>
    public class TreeProfile
    {
        public float TrunkHeight = 8;
        public float TrunkRadius = 0.4f;
        public float CrownRadius = 3;
        public int LeafCount = 24;
        public float Variation = 0.25f;
        public string TrunkEffectName;
        public string LeafEffectName;

        [ContentSerializerIgnore] public GraphicsDevice GraphicsDevice;
        [ContentSerializerIgnore] public Effect TrunkEffect;
        [ContentSerializerIgnore] public Effect LeafEffect;

        public SimpleTree GenerateSimpleTree(Random random)
        {
            Func<float, float> vary = v => v * (1 + Variation * (float)(random.NextDouble() * 2 - 1));
            float height = vary(TrunkHeight), radius = vary(TrunkRadius), crown = vary(CrownRadius);

            List<VertexPositionNormalTexture> trunk = new List<VertexPositionNormalTexture>();
            List<short> trunkIndices = new List<short>();
            const int sides = 6;
            for (int i = 0; i <= sides; i++)
            {
                float a = MathHelper.TwoPi * i / sides;
                Vector3 n = new Vector3((float)Math.Cos(a), 0, (float)Math.Sin(a));
                trunk.Add(new VertexPositionNormalTexture(n * radius, n, new Vector2((float)i / sides, 1)));
                trunk.Add(new VertexPositionNormalTexture(n * radius * 0.4f + Vector3.Up * height, n, new Vector2((float)i / sides, 0)));
            }
            for (short i = 0; i < sides; i++)
            {
                short b = (short)(i * 2);
                trunkIndices.AddRange(new short[] { b, (short)(b + 1), (short)(b + 2), (short)(b + 2), (short)(b + 1), (short)(b + 3) });
            }

            List<VertexPositionNormalTexture> leaves = new List<VertexPositionNormalTexture>();
            List<short> leafIndices = new List<short>();
            Vector3 crownCenter = Vector3.Up * (height * 0.8f + crown * 0.5f);
            for (int i = 0; i < LeafCount; i++)
            {
                Vector3 dir = Vector3.Normalize(new Vector3((float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1, (float)random.NextDouble() * 2 - 1) + new Vector3(0.001f));
                Vector3 center = crownCenter + dir * crown * (float)random.NextDouble();
                Vector3 side = Vector3.Normalize(Vector3.Cross(dir, Vector3.Up) + new Vector3(0.001f)) * crown * 0.5f;
                Vector3 up = Vector3.Normalize(Vector3.Cross(side, dir)) * crown * 0.5f;
                short b = (short)leaves.Count;
                leaves.Add(new VertexPositionNormalTexture(center - side - up, dir, new Vector2(0, 1)));
                leaves.Add(new VertexPositionNormalTexture(center - side + up, dir, new Vector2(0, 0)));
                leaves.Add(new VertexPositionNormalTexture(center + side - up, dir, new Vector2(1, 1)));
                leaves.Add(new VertexPositionNormalTexture(center + side + up, dir, new Vector2(1, 0)));
                leafIndices.AddRange(new short[] { b, (short)(b + 1), (short)(b + 2), (short)(b + 2), (short)(b + 1), (short)(b + 3) });
            }

            SimpleTree tree = new SimpleTree();
            tree.TrunkEffect = TrunkEffect;
            tree.LeafEffect = LeafEffect;
            tree.Trunk = new TreeMesh(GraphicsDevice, trunk, trunkIndices);
            tree.Leaves = new TreeMesh(GraphicsDevice, leaves, leafIndices);
            tree.Skeleton = new TreeSkeleton();
            // The skeleton has a single root bone spanning the trunk. In LTrees, the generator
            // grows branches and builds the skeleton's bones from them.
            tree.Skeleton.Bones.Add(new TreeBone { Length = height, ParentIndex = -1, Rotation = Matrix.Identity });

            MeshBoundingSphere trunkSphere = new MeshBoundingSphere { Bounds = new BoundingSphere(Vector3.Up * height * 0.5f, height * 0.5f) };
            MeshBoundingSphere crownSphere = new MeshBoundingSphere { Bounds = new BoundingSphere(crownCenter, crown * 1.5f) };
            tree.ModelBoundingSphere = new ModelBoundingSphere();
            tree.ModelBoundingSphere.Bounds = BoundingSphere.CreateMerged(trunkSphere.Bounds, crownSphere.Bounds);
            tree.ModelBoundingSphere.MeshBounds.Add(trunkSphere);
            tree.ModelBoundingSphere.MeshBounds.Add(crownSphere);
            return tree;
        }
    }

    /// <summary>Vertices and indices of one part of a tree, on the GPU.</summary>
    public class TreeMesh
    {
        readonly VertexBuffer vertices;
        readonly IndexBuffer indices;
        readonly int primitives;

        public TreeMesh(GraphicsDevice device, List<VertexPositionNormalTexture> v, List<short> i)
        {
            vertices = new VertexBuffer(device, typeof(VertexPositionNormalTexture), v.Count, BufferUsage.WriteOnly);
            vertices.SetData(v.ToArray());
            indices = new IndexBuffer(device, IndexElementSize.SixteenBits, i.Count, BufferUsage.WriteOnly);
            indices.SetData(i.ToArray());
            primitives = i.Count / 3;
        }

        public void Draw(Effect effect, Matrix world, Matrix view, Matrix projection)
        {
            GraphicsDevice device = vertices.GraphicsDevice;
            effect.Parameters["World"].SetValue(world);
            effect.Parameters["View"].SetValue(view);
            effect.Parameters["Projection"].SetValue(projection);
            device.SetVertexBuffer(vertices);
            device.Indices = indices;
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                pass.Apply();
                device.DrawIndexedPrimitives(PrimitiveType.TriangleList, 0, 0, primitives);
            }
        }
    }

    public class SimpleTree
    {
        public Effect TrunkEffect;
        public Effect LeafEffect;
        public TreeMesh Trunk;
        public TreeMesh Leaves;
        public TreeSkeleton Skeleton;
        public ModelBoundingSphere ModelBoundingSphere;

        public void DrawTrunk(Matrix world, Matrix view, Matrix projection)
        {
            Trunk.Draw(TrunkEffect, world, view, projection);
        }

        public void DrawLeaves(Matrix world, Matrix view, Matrix projection)
        {
            Leaves.Draw(LeafEffect, world, view, projection);
        }
    }

    /// <summary>A bone of the tree: its rotation from its parent and its length.</summary>
    public class TreeBone
    {
        public Matrix Rotation;
        public float Length;
        public int ParentIndex;
    }

    public class TreeSkeleton
    {
        public List<TreeBone> Bones = new List<TreeBone>();
    }

    /// <summary>Each bone's current rotation, as the wind leaves it.</summary>
    public class TreeAnimationState
    {
        public Matrix[] Rotations = new Matrix[0];
    }

    /// <summary>Reads a TreeProfile written by the content pipeline and loads its effects.</summary>
    public class TreeProfileReader : ContentTypeReader<TreeProfile>
    {
        protected override TreeProfile Read(ContentReader input, TreeProfile existing)
        {
            TreeProfile p = existing ?? new TreeProfile();
            p.TrunkHeight = input.ReadSingle();
            p.TrunkRadius = input.ReadSingle();
            p.CrownRadius = input.ReadSingle();
            p.LeafCount = input.ReadInt32();
            p.Variation = input.ReadSingle();
            p.TrunkEffectName = input.ReadString();
            p.LeafEffectName = input.ReadString();
            p.GraphicsDevice = ((IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService))).GraphicsDevice;
            p.TrunkEffect = input.ContentManager.Load<Effect>(p.TrunkEffectName);
            p.LeafEffect = input.ContentManager.Load<Effect>(p.LeafEffectName);
            return p;
        }
    }
}

namespace LTreesLibrary.Trees.Wind
{
    /// <summary>Wind strength that swells and falls as a sine of time.</summary>
    public class WindStrengthSin
    {
        public float Strength;

        public void Update(GameTime gameTime)
        {
            Strength = (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds) * 0.5f + 0.5f;
        }
    }

    /// <summary>Bends each bone of a skeleton with the wind into an animation state.</summary>
    public class TreeWindAnimator
    {
        readonly WindStrengthSin wind;

        public TreeWindAnimator(WindStrengthSin wind)
        {
            this.wind = wind;
        }

        public void Animate(TreeSkeleton skeleton, TreeAnimationState state, GameTime gameTime)
        {
            if (state.Rotations.Length != skeleton.Bones.Count) state.Rotations = new Matrix[skeleton.Bones.Count];
            float sway = wind.Strength * 0.05f * (float)Math.Sin(gameTime.TotalGameTime.TotalSeconds * 3);
            for (int i = 0; i < skeleton.Bones.Count; i++)
                state.Rotations[i] = skeleton.Bones[i].Rotation * Matrix.CreateRotationZ(sway);
        }
    }
}
