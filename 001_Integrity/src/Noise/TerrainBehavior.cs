/*
 * Builds a height map for a terrain as background work, then hands the result on and takes the
 * behavior off the screen. The constructor creates one WorkEventCreateHeightMap and registers
 * HeightMapEventComplete as its completion callback. Initialize fills the event from the
 * description's Noise size, the TerrainId scale and the TerrainData field, and AddChildren queues
 * it. When the callback fires, DoneCheck acts only if the event reports IDLE_STATE: it passes
 * TerrainData to NoiseContentManager and removes this behavior from the global screen.
 * NormalMapBehaviorDescription is a separate description type that holds a normal-map id and a
 * noise source.
 */
using System.Collections.Generic;
using Integrity.AI;
using Integrity.Screen;
using Integrity.Work;
using Integrity.Utils;
namespace Integrity.Noise
{
    public class NormalMapBehaviorDescription : BehaviorDescription
    {
        public NormalMapId MapId;
        public LibNoise.Xna.Noise2D Noise;
        public override void Copy(BehaviorDescription bd)
        {
            base.Copy(bd);
            // The cast throws InvalidCastException when bd is any other BehaviorDescription type,
            // so Copy only works between two NormalMapBehaviorDescription objects.
            NormalMapBehaviorDescription behaviorDescription = (NormalMapBehaviorDescription)bd;
            MapId = behaviorDescription.MapId;
            Noise = behaviorDescription.Noise;
        }
    }
    public class TerrainBehavior : Behavior
    {
        private StateChange heightMapEventComplete;
        private WorkEventCreateHeightMap heightMapEvent;

        public Integrity.Terrain.TerrainData TerrainData;

        private TerrainBehaviorDescription description { get { return (TerrainBehaviorDescription)Description; } }
        public TerrainBehavior()
            : base()
        {
            Description = new TerrainBehaviorDescription();
            heightMapEvent = new WorkEventCreateHeightMap();
            heightMapEventComplete = new StateChange(HeightMapEventComplete);
            Register(heightMapEvent, heightMapEventComplete);
        }
        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            // Noise Event
            heightMapEvent.Width = description.Noise.Width;
            heightMapEvent.Height = description.Noise.Height;
            heightMapEvent.Parent = this;
            heightMapEvent.AddToWorkQueueMethod = Worker.AddLowest;
            heightMapEvent.Scale = description.TerrainId.Scale;
            // The event receives whatever TerrainData refers to when Initialize runs, so the field
            // must be set before this call.
            heightMapEvent.TerrainData = TerrainData;
            heightMapEvent.Noise = description.Noise;
        }
        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);
            // Noise Event
            heightMapEvent.AddToQueue();
        }
        private void HeightMapEventComplete(IBehaviorChild child)
        {
            DoneCheck();
        }
        private void DoneCheck()
        {
            if (heightMapEvent.StateEntity.State == WorkState.IDLE_STATE)
            {
                NoiseContentManager.Instance.SetTerrainData(description.TerrainId, TerrainData, this);
                ScreenManager.Instance.GlobalScreen.Remove(this);
            }
        }
    }
}
