/*
 * Moves the player model using stick input, through a chain of work events. The constructor
 * registers each event with its completion handler. AddChildren wires their queues to the input,
 * transform-batcher and cluster services and queues the terrain registration. When registration
 * completes, the world matrix is copied into the update description, the follow camera starts
 * tracking, and the stick events and a first movement batch are queued. Each stick completion
 * starts a new translation batch only if the previous batch is idle. Each successful transform
 * copies the new world matrix and bounding sphere into the player's update description and flags
 * the change.
 */
namespace Integrity.Player
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using AI;
    using Input;
    using Screen;
    using Utils;
    using Screen.Play;
    using Collision;
    using Work;
    using Cluster;
    using Camera;

    public class PlayerBehaviorMove : Behavior
    {
        /// <summary>
        /// One handler is shared by both stick events.
        /// </summary>
        StateChange stickMoveComplete;
        WorkEvent leftStickMove;
        WorkEvent rightStickMove;        
        StateChange registerComplete;
        WorkEventRegisterTerrain registerEvent;
        public StateChange transformComplete;
        public WorkEventPlayerTransform TransformEvent;
        StateChange translationBatchComplete;
        public WorkEventBatch TranslationBatchEvent;
        IInputService inputService;
        IPlayScreenService playScreenService;        
        CameraFollowBehavior cameraFollowBehavior;
        public bool IgnoreStick;
        /// <summary>
        /// Lets the first batch completion start one more batch; see TranslationBatchComplete.
        /// </summary>
        bool firstMove = true;

        PlayerBehaviorMoveDescription description
        {
            get
            {
                return (PlayerBehaviorMoveDescription)Description;
            }
        }

        /// <summary>
        /// The player's container, not this behavior's, so every matrix read or written here
        /// belongs to the player component.
        /// </summary>
        Component.ComponentDescriptionContainer descriptionContainer
        {
            get
            {
                return description.Player.DescriptionContainer;
            }
        }

        GameMap.MapComponentDescription workDescription
        {
            get
            {
                return (GameMap.MapComponentDescription)descriptionContainer.WorkDescription;
            }
        }
        GameMap.MapComponentDescription updateDescription
        {
            get
            {
                return (GameMap.MapComponentDescription)descriptionContainer.UpdateDescription;
            }
        }
        GameMap.MapComponentDescription drawDescription
        {
            get
            {
                return (GameMap.MapComponentDescription)descriptionContainer.DrawDescription;
            }
        }

        public PlayerBehaviorMove()
        {
            registerComplete = new StateChange(RegisterComplete);
            registerEvent = new WorkEventRegisterTerrain();
            // Registration uses offset 0, while the movement transform uses 1.5.
            registerEvent.Offset = 0f;
            registerEvent.Parent = this;
            Register(registerEvent, registerComplete);

            translationBatchComplete = new StateChange(TranslationBatchComplete);
            TranslationBatchEvent = new WorkEventBatch();
            TranslationBatchEvent.Parent = this;
            Register(TranslationBatchEvent, translationBatchComplete);

            stickMoveComplete = new StateChange(StickMoveComplete);
            leftStickMove = new WorkEvent();
            leftStickMove.Parent = this;
            Register(leftStickMove, stickMoveComplete);
            rightStickMove = new WorkEvent();
            rightStickMove.Parent = this;
            Register(rightStickMove, stickMoveComplete);

            transformComplete = new StateChange(TransformComplete); 
            TransformEvent = new WorkEventPlayerTransform();
            TransformEvent.Parent = this;            
            Register(TransformEvent, transformComplete);
            
            // Set last; the description getter casts this instance.
            Description = new PlayerBehaviorMoveDescription();
        }    
        
        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);
            // Created and initialized here, but added to the screen only at the end of
            // AddChildren.
            CameraFollowBehaviorDescription cameraFollowBehaviorDescription = new CameraFollowBehaviorDescription();
            cameraFollowBehavior = new CameraFollowBehavior();
            cameraFollowBehavior.Initialize(cameraFollowBehaviorDescription);
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);            
            inputService = (IInputService)screenService.Services.GetService(typeof(IInputService));
            leftStickMove.AddToWorkQueueMethod = inputService.LeftStickQueue;
            rightStickMove.AddToWorkQueueMethod = inputService.RightStickQueue;
            playScreenService = (IPlayScreenService)screenService.Services.GetService(typeof(IPlayScreenService));

            ITransformBatcherService transformBatcherService = (ITransformBatcherService)screenService.Services.GetService(typeof(ITransformBatcherService));
            registerEvent.Component = description.Player;
            // Terrain registration goes straight to the transform batcher.
            registerEvent.AddToWorkQueueMethod = transformBatcherService.TransformBatch.AddWorkRequest;
            registerEvent.ClusterManagerService = (IClusterManagerService)screenService.Services.GetService(typeof(IClusterManagerService));
            registerEvent.Map = playScreenService.Map;
            registerEvent.AddToQueue();

            TranslationBatchEvent.AddToWorkQueueMethod = transformBatcherService.TransformBatch.AddWorkRequest;
            // Queuing the transform adds it into the translation batch, and the batch itself is
            // queued to the transform batcher.
            TransformEvent.AddToWorkQueueMethod = TranslationBatchEvent.AddWorkRequest;
            TransformEvent.ClusterManagerService = registerEvent.ClusterManagerService;            
            TransformEvent.Map = playScreenService.Map;
            TransformEvent.Component = description.Player;
            TransformEvent.Offset = 1.5f;
            TransformEvent.ModelDescription = description.ModelDescription;
            // Puts the transform into the batch before any batch has been submitted.
            TransformEvent.AddToQueue();
            screenService.Add(cameraFollowBehavior);
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);
            // The follow camera added at the end of AddChildren leaves with the player.
            screenService.Remove(cameraFollowBehavior);
        }

        void StickMoveComplete(IBehaviorChild child)
        {
            // If a batch is still in flight, this completion does nothing, so no second batch is
            // queued over a pending one.
            if (TranslationBatchEvent.StateEntity.State == WorkState.IDLE_STATE)
            {
                TransformEvent.LeftStick = inputService.LeftStick;
                TransformEvent.RightStick = inputService.RightStick;
                // The sticks are read first and then zeroed, so a batch still runs but carries no
                // movement.
                if (IgnoreStick)
                {
                    TransformEvent.LeftStick = Vector2.Zero;
                    TransformEvent.RightStick = Vector2.Zero;
                }
                TranslationBatchEvent.AddToQueue();
            }
        }

        void RegisterComplete(IBehaviorChild child)
        {
            updateDescription.World = workDescription.World;
            // The flag marks the update copy as changed after the world matrix is written.
            descriptionContainer.UpdateChange = true;
            cameraFollowBehavior.Follow(TranslationBatchEvent,TransformEvent);
            // The transform starts from the registered world matrix.
            TransformEvent.NewMatrix = updateDescription.World;
            leftStickMove.AddToQueue();
            rightStickMove.AddToQueue();
            // Called directly so that the first batch does not wait for stick input.
            StickMoveComplete(null);
        }

        void TransformComplete(IBehaviorChild child)
        {
            // A failed transform leaves the update world and bounding sphere unchanged.
            if (TransformEvent.Success)
            {
                updateDescription.World = workDescription.World;
                // The bounding sphere is the origin sphere transformed by the new world matrix.
                updateDescription.ModelBoundingSphere.Update(workDescription.OriginBoundingSphere, ref updateDescription.World);
                descriptionContainer.UpdateChange = true;
            }
        }

        void TranslationBatchComplete(IBehaviorChild child)
        {
            // Trace: RegisterComplete queues batch 1, its completion sees firstMove true and
            // queues batch 2, then clears the flag; later completions only submit batches through
            // stick events.
            if (firstMove)
            {
                StickMoveComplete(null);                
                firstMove = false;
            }            
        }
    }
}
