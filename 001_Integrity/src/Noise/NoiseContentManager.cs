/*
 * Caches noise planars, noise textures and terrain data per id and shares them with requesting
 * behaviors through reference counts. A Load call either hands over a finished item, queues the
 * requester behind one in progress, or starts generation by adding worker behaviors to the global
 * screen. The matching Set call later stores the result, completes every queued requester and
 * returns the worker to its pool. A texture runs through planar, texture and mip-map steps
 * (SetNoise, SetTexture, SetMipMapTexture), while a terrain runs through a pooled planar and then
 * a terrain behavior (SetNoise, SetTerrainData). Unload calls release references and drop items
 * whose count reaches zero, and the shared instance exists only after Initialize.
 */
using System;
using System.Collections.Generic;
using Integrity.Screen;
using Microsoft.Xna.Framework.Graphics;
using Integrity.AI;
using System.Reflection;
using System.Runtime.CompilerServices;
using LibNoise.Xna;
using Integrity.Terrain;
using Integrity.Utils;

namespace Integrity.Noise 
{
    public class NoiseContentManager
    {
        /// <summary>
        /// Pool whose Free also empties the dictionary, so one handed out again by New starts with
        /// no entries; the list pool below does the same for notify lists.
        /// </summary>
        private class TerrainDictionaryFactory : Factory<Dictionary<TerrainId, NoiseTerrain>>
        {
            public override void Free(Dictionary<TerrainId, NoiseTerrain> ic)
            {
                base.Free(ic);
                ic.Clear();
            }

            protected override Dictionary<TerrainId, NoiseTerrain> Create()
            {
                return new Dictionary<TerrainId, NoiseTerrain>();
            }
        }

        private class TerrainNotifyListFactory : Factory<List<TerrainReadyBehavior>>
        {
            public override void Free(List<TerrainReadyBehavior> ic)
            {
                base.Free(ic);
                ic.Clear();
            }

            protected override List<TerrainReadyBehavior> Create()
            {
                return new List<TerrainReadyBehavior>();
            }
        }

        /// <summary>
        /// Null until Initialize runs and again after Reset; Instance returns it as is.
        /// </summary>
        private static          NoiseContentManager                         instance = null;
        /// <summary>
        /// A null value marks a texture planar still being made; SetNoise stores the finished
        /// planar over it.
        /// </summary>
        private                 Dictionary<NoiseId, Noise2D>                noisePlanars;
        /// <summary>
        /// A null value marks a texture whose generation has started but whose mip-mapped result
        /// has not arrived yet.
        /// </summary>
        private                 Dictionary<NoiseId, NoiseTexture>           textures;
        /// <summary>
        /// Requesters waiting for a texture, completed and cleared by SetMipMapTexture.
        /// </summary>
        private                 Dictionary<NoiseId, List<TextureReadyBehavior>> textureNotifiers;

        /// <summary>
        /// Terrain items grouped first by the noise they are built from, then by terrain id; a
        /// NoiseTerrain with null TerrainData is still being made.
        /// </summary>
        private                 Dictionary<NoiseId, Dictionary<TerrainId, NoiseTerrain>>    terrainData;
        private                 TerrainDictionaryFactory                    terrainDictionaryFactory;
        /// <summary>
        /// Requesters waiting for a terrain; SetTerrainData completes them, returns the list to
        /// notifyListFactory and removes the entry.
        /// </summary>
        private                 Dictionary<TerrainId, List<TerrainReadyBehavior>> terrainNotifiers;
        private                 Noise2DTerrainFactory                       terrainFactory;
        private                 TerrainBehaviorDescription                  terrainBehaviorDescription = new TerrainBehaviorDescription();
        private                 TerrainBehaviorFactory                      terrainBehaviorFactory;
        private                 NoiseTerrainFactory                         noiseTerrainFactory;
        private                 TerrainNotifyListFactory                    notifyListFactory;
        
        private                 NoisePlanarBehaviorFactory                  noisePlanarBehaviorFactory = new NoisePlanarBehaviorFactory();

        private                 NoiseBehaviorDescription                    noiseBehaviorDescription = new NoiseBehaviorDescription();
        private                 TerrainDataFactory                          terrainDataFactory = new TerrainDataFactory(32, 32, 1.0f, 250.0f);

        /// <summary>
        /// Noise definitions built once per id by LoadNoisePlanar; nothing in this class removes
        /// them.
        /// </summary>
        private                 Dictionary<NoiseId, LibNoise.Xna.ModuleBase> moduleBases;

        private                 MipMapFinalDraw                             mipMapFinalDraw;

        public NoiseContentManager()
        {
            noisePlanars = new Dictionary<NoiseId, Noise2D>();
            textures = new Dictionary<NoiseId, NoiseTexture>();
            textureNotifiers = new Dictionary<NoiseId, List<TextureReadyBehavior>>();
            terrainData = new Dictionary<NoiseId, Dictionary<TerrainId, NoiseTerrain>>();
            terrainDictionaryFactory = new TerrainDictionaryFactory();
            terrainNotifiers = new Dictionary<TerrainId, List<TerrainReadyBehavior>>();
            LibNoise.Xna.Samples.PerlinSample ps = new LibNoise.Xna.Samples.PerlinSample();
            // All terrain planars come from this pool, which is built on one Perlin definition at
            // 32 by 32.
            terrainFactory = new Noise2DTerrainFactory(32, 32, ps.CreateNoise(), null);
            terrainBehaviorFactory = new TerrainBehaviorFactory();
            noiseTerrainFactory = new NoiseTerrainFactory();
            notifyListFactory = new TerrainNotifyListFactory();
            moduleBases = new Dictionary<NoiseId,LibNoise.Xna.ModuleBase>();
        }

        /// <summary>
        /// Creates the instance only on the first call; later calls keep the existing one until
        /// Reset.
        /// </summary>
        public static void Initialize()
        {
            if (instance == null)
            {
                instance = new NoiseContentManager();
                instance.mipMapFinalDraw = new MipMapFinalDraw();
            }
        }

        public static NoiseContentManager Instance
        {
            get
            {
                return instance;
            }
        }

        public static void Reset()
        {
            instance = null;
        }

        /// <summary>
        /// Makes sure a planar exists or is being made for the id, and returns the new one only
        /// when this call started it; otherwise it returns null.
        /// </summary>
        private Noise2D LoadNoisePlanar(NoiseId noiseId, bool createTexture) 
        {
            Noise2D noisePlanar = null;

            if (!moduleBases.ContainsKey(noiseId))
            {
                // The id's Type is built through its public parameterless constructor and must be
                // a NoiseSample; GetConstructor returns null when there is no such constructor,
                // and the cast throws for any other type.
                Type[] types = new Type[0];
                ConstructorInfo ci = noiseId.Type.GetConstructor(types);
                LibNoise.Xna.Samples.NoiseSample ns = (LibNoise.Xna.Samples.NoiseSample)ci.Invoke(null);
                LibNoise.Xna.ModuleBase mb = ns.CreateNoise();
                moduleBases.Add(noiseId, mb);
            }

            LibNoise.Xna.ModuleBase moduleBase = moduleBases[noiseId];

            if (!noisePlanars.ContainsKey(noiseId))
            {
                noiseBehaviorDescription.NoiseId = noiseId;
                noiseBehaviorDescription.NoiseDefinition = moduleBase;

                // A texture planar is created directly on the graphics device, its entry is left
                // null, and a mip-map creator for its result texture is prepared on the id for
                // SetTexture to start.
                if (createTexture)
                {
                    noiseBehaviorDescription.Noise = new Noise2D(noiseId.Width, noiseId.Height, moduleBase, ScreenManager.Instance.Game.GraphicsDevice);
                    noisePlanar = noiseBehaviorDescription.Noise;
                    noisePlanars.Add(noiseId, null);
                    noiseId.CreatorBehavior = new MipMapCreatorBehavior();
                    MipMapCreatorBehaviorDescription mipMapDescription = new MipMapCreatorBehaviorDescription();
                    mipMapDescription.Texture = noiseBehaviorDescription.Noise.Result;
                    mipMapDescription.NoiseId = noiseId;
                    noiseId.CreatorBehavior.Initialize(mipMapDescription);
                }
                else
                {
                    // A terrain planar is taken from the pool and recorded at once, so later
                    // terrain requests for the same noise skip this branch.
                    noiseBehaviorDescription.Noise = terrainFactory.New();
                    noisePlanar = noiseBehaviorDescription.Noise;
                    noisePlanars.Add(noiseId, noiseBehaviorDescription.Noise);
                }
                
                // The worker that fills the planar is pooled and added to the global screen;
                // SetNoise returns it to the pool.
                NoisePlanarBehavior npb = noisePlanarBehaviorFactory.New();
                npb.Initialize(noiseBehaviorDescription);
                ScreenManager.Instance.GlobalScreen.Add(npb);
            }
            return noisePlanar;
        }

        /// <summary>
        /// Starts, joins or completes a texture request; the requester ends in PROCESSING_STATE
        /// until SetMipMapTexture runs, or in COMPLETE_STATE holding one reference to a finished
        /// texture.
        /// </summary>
        public void LoadTexturePlanar(NoiseId noiseId, TextureReadyBehavior readyBehavior)
        {
            LoadNoisePlanar(noiseId, true);

            if(!textures.ContainsKey(noiseId))
            {
                // First request: a null entry marks the texture as in progress before the
                // requester is queued.
                textures.Add(noiseId, null);
                List<TextureReadyBehavior> noiseTriggers = null;
                if (!textureNotifiers.ContainsKey(noiseId))
                {
                    noiseTriggers = new List<TextureReadyBehavior>();
                }
                else
                {
                    noiseTriggers = textureNotifiers[noiseId];
                }

                readyBehavior.StateEntity.State = BehaviorState.PROCESSING_STATE;
                noiseTriggers.Add(readyBehavior);
                textureNotifiers[noiseId] = noiseTriggers;
            }
            else if( textures[noiseId] != null)
            {
                // Finished texture: shared with one more reference, and the parent is flagged to
                // update at once.
                readyBehavior.NoiseTexture = textures[noiseId];
                readyBehavior.NoiseTexture.IncrementReferenceCount();
                readyBehavior.StateEntity.State = BehaviorState.COMPLETE_STATE;
                readyBehavior.Parent.UpdateFlag = true;
            }
            else
            {
                List<TextureReadyBehavior> noiseTriggers = null;
                if (!textureNotifiers.ContainsKey(noiseId))
                {
                    noiseTriggers = new List<TextureReadyBehavior>();
                } 
                else
                {
                    noiseTriggers = textureNotifiers[noiseId];
                }

                readyBehavior.StateEntity.State = BehaviorState.PROCESSING_STATE;
                noiseTriggers.Add(readyBehavior);
            }
        }

        /// <summary>
        /// The texture is disposed only when its last reference is released, and its planar is
        /// dropped so a later load makes it again. A texture still in progress holds no reference:
        /// its waiters are dropped and SetMipMapTexture disposes it. Throws KeyNotFoundException
        /// for an id that is not loaded.
        /// </summary>
        public void UnloadTexturePlanar(NoiseId id)
        {
            NoiseTexture nt = textures[id];
            if (nt != null)
            {
                nt.DecrementReferenceCount();
                if (nt.ReferenceCount == 0)
                {
                    nt.Texture.Dispose();
                    nt.Texture = null;
                    textures.Remove(id);
                    noisePlanars.Remove(id);
                }
            }
            if (textureNotifiers.ContainsKey(id))
            {
                textureNotifiers[id].Clear();
            }

        }

        /// <summary>
        /// Same three-case pattern as LoadTexturePlanar, with TerrainData null on the NoiseTerrain
        /// marking a load in progress. The loads and their completions run on different workers,
        /// so they take turns: the planar started here may finish (SetNoise) before the terrain
        /// that waits for it is registered below.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void LoadTerrainData(TerrainId id, TerrainReadyBehavior readyBehavior)
        {
            // Non-null only when this call started the planar; it becomes the noise of a new
            // terrain behavior in the first-request branch.
            Noise2D noise = LoadNoisePlanar(id.NoiseId, false);

            if (!terrainData.ContainsKey(id.NoiseId))
            {
                Dictionary<TerrainId, NoiseTerrain> dict = terrainDictionaryFactory.New();
                terrainBehaviorDescription.Noise = noise;
                terrainBehaviorDescription.TerrainId = id;
                // The terrain behavior is kept on the id and is not added to the screen here;
                // SetNoise adds it once the planar is ready.
                id.TerrainBehavior = terrainBehaviorFactory.New();
                id.TerrainBehavior.TerrainData = terrainDataFactory.New();
                id.TerrainBehavior.Initialize(terrainBehaviorDescription);
                NoiseTerrain nt = noiseTerrainFactory.New();
                dict.Add(id, nt);
                terrainData.Add(id.NoiseId, dict);
                List<TerrainReadyBehavior> notifyList = null;
                if (!terrainNotifiers.ContainsKey(id))
                {
                    notifyList = notifyListFactory.New();
                }
                else
                {
                    notifyList = terrainNotifiers[id];
                }

                readyBehavior.StateEntity.State = BehaviorState.PROCESSING_STATE;
                notifyList.Add(readyBehavior);
                terrainNotifiers.Add(id, notifyList);
            }
            else if( terrainData[id.NoiseId][id].TerrainData != null)
            {
                Dictionary<TerrainId, NoiseTerrain> dict = terrainData[id.NoiseId];
                readyBehavior.NoiseTerrain = dict[id];
                readyBehavior.NoiseTerrain.IncrementReferenceCount();
                readyBehavior.StateEntity.State = BehaviorState.COMPLETE_STATE;
                readyBehavior.Parent.UpdateFlag = true;
            }
            else
            {
                // In progress: the requester joins the list that SetTerrainData will complete.
                List<TerrainReadyBehavior> notifyList = terrainNotifiers[id];
                readyBehavior.StateEntity.State = BehaviorState.PROCESSING_STATE;
                notifyList.Add(readyBehavior);
            }
        }

        /// <summary>
        /// On the last release the terrain data, dictionary, planar and NoiseTerrain all go back to
        /// their pools, and the planar entry is dropped so a later load regenerates it. A terrain
        /// still in progress holds no reference: its waiters are dropped and SetTerrainData
        /// releases it.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void UnloadTerrainData(TerrainId id)
        {
            Dictionary<TerrainId, NoiseTerrain> nps = terrainData[id.NoiseId];
            NoiseTerrain nt = nps[id];
            if (nt.TerrainData != null)
            {
                nt.DecrementReferenceCount();
                if (nt.ReferenceCount == 0)
                {
                    terrainDataFactory.Free(nt.TerrainData);
                    nt.TerrainData = null;
                    terrainDictionaryFactory.Free(nps);
                    terrainData.Remove(id.NoiseId);
                    terrainFactory.Free(noisePlanars[id.NoiseId]);
                    noiseTerrainFactory.Free(nt);
                    noisePlanars.Remove(id.NoiseId);
                }
            }
            if (terrainNotifiers.ContainsKey(id))
            {
                terrainNotifiers[id].Clear();
            }

        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void SetNoise(NoiseId id, Noise2D noise, NoisePlanarBehavior sourceBehavior)
        {
            // Runs when a planar worker finishes: records the planar, then starts whichever
            // consumers are waiting on it before returning the worker to its pool.
            noisePlanars[id] = noise;
            // A texture entry exists only for texture requests, so only those get a texture
            // behavior, with the gradient taken from a fresh instance of the id's noise sample.
            if (textures.ContainsKey(id))
            {
                Type[] types = new Type[0];
                ConstructorInfo ci = id.Type.GetConstructor(types);
                LibNoise.Xna.Samples.NoiseSample ns = (LibNoise.Xna.Samples.NoiseSample)ci.Invoke(null);
                LibNoise.Xna.Gradient grad = ns.CreateGradient();
                TextureBehaviorDescription tbd = new TextureBehaviorDescription();
                tbd.Gradient = grad;
                tbd.Noise = noise;
                tbd.NoiseId = id;
                TextureBehavior tb = new TextureBehavior();
                tb.Initialize(tbd);
                ScreenManager.Instance.GlobalScreen.Add(tb);
            }


            // Each terrain behavior prepared in LoadTerrainData for this noise is now added to the
            // global screen to build its data.
            if (terrainData.ContainsKey(id))
            {
                Dictionary<TerrainId, NoiseTerrain> nds = terrainData[id];
                foreach (TerrainId ti in nds.Keys)
                {
                    ScreenManager.Instance.GlobalScreen.Add(ti.TerrainBehavior);
                }
            }

            noisePlanarBehaviorFactory.Free(sourceBehavior);
        }

        public void SetTexture(NoiseId id, Texture2D texture, Behavior sourceBehavior)
        {
            // Starts the mip-map creator prepared in LoadNoisePlanar for this id.
            MipMapCreatorBehavior mmc = id.CreatorBehavior; 
            ScreenManager.Instance.GlobalScreen.Add(mmc);
        }

        public void SetMipMapTexture(NoiseId id, Texture2D texture, Behavior sourceBehavior)
        {
            // The full-size texture made for the planar is disposed here, leaving only the
            // mip-mapped texture passed in.
            MipMapCreatorBehavior mmc = (MipMapCreatorBehavior)sourceBehavior;
            MipMapCreatorBehaviorDescription mmd = (MipMapCreatorBehaviorDescription)mmc.Description;
            mmd.Texture.Dispose();
            mmd.Texture = null;

            NoiseTexture nt = new NoiseTexture();
            nt.Texture = texture;
            // Replaces the null in-progress marker; each queued requester then takes one
            // reference.
            textures[id] = nt;

            List<TextureReadyBehavior> notifyList = textureNotifiers[id];
            foreach (TextureReadyBehavior readyBehavior in notifyList)
            {
                nt.IncrementReferenceCount();
                readyBehavior.NoiseTexture = nt;
                readyBehavior.StateEntity.State = BehaviorState.COMPLETE_STATE;
                if (readyBehavior.Parent != null)
                {
                    readyBehavior.Parent.UpdateFlag = true;
                }
            }

            notifyList.Clear();


            // No requester was left waiting because all unloaded while it was being made, so the
            // texture is disposed and both entries are removed for a later load to regenerate.
            if (nt.ReferenceCount == 0)
            {
                nt.Texture.Dispose();
                nt.Texture = null;
                textures.Remove(id);
                noisePlanars.Remove(id);
            }

        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void SetTerrainData(TerrainId id, TerrainData td, TerrainBehavior sourceBehavior)
        {
            // Stores the finished data, completes every queued requester with one reference each,
            // and returns the worker behavior to its pool.
            Dictionary<TerrainId, NoiseTerrain> nds = terrainData[id.NoiseId];
            nds[id].TerrainData = td;
            NoiseTerrain nt = nds[id];

            List<TerrainReadyBehavior> notifyList = terrainNotifiers[id];
            foreach (TerrainReadyBehavior readyBehavior in notifyList)
            {
                nt.IncrementReferenceCount();
                readyBehavior.NoiseTerrain = nt;
                readyBehavior.StateEntity.State = BehaviorState.COMPLETE_STATE;
                readyBehavior.Parent.UpdateFlag = true;
            }

            notifyListFactory.Free(notifyList);
            terrainNotifiers.Remove(id);

            // Released while it was being made: nobody holds it, and its planar goes too so a
            // later load makes it again.
            if (nt.ReferenceCount == 0)
            {
                nt.TerrainData = null;
                terrainData.Remove(id.NoiseId);
                terrainFactory.Free(noisePlanars[id.NoiseId]);
                noisePlanars.Remove(id.NoiseId);
            }
            terrainBehaviorFactory.Free(sourceBehavior);
        }
    }
}
