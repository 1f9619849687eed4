/*
 * Player behavior that owns a movement behavior and the player's map component and adds and
 * removes both along with itself. It publishes itself as IPlayerService, through which other code
 * can reach the component, the move behavior's transform batch and the player name.
 */
using System.Collections.Generic;
using Integrity.Screen;
using Integrity.AI;
using Integrity.Utils;
using Integrity.Collision;
using Integrity.Component;
using Integrity.GameMap;
using Microsoft.Xna.Framework.Audio;
using Integrity.Camera;
using Microsoft.Xna.Framework.Input;
using Integrity.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Stone;
using Integrity.Screen.Play;
using Integrity.Work;
using IntegritySpeech;

namespace Integrity.Player
{
    public class PlayerBehavior : Behavior, IPlayerService
    {
        protected PlayerBehaviorMove moveBehavior;
        private SpeechContent playerName;

        private PlayerBehaviorDescription description
        {
            get { return (PlayerBehaviorDescription)this.Description; }
        }

        public PlayerBehavior()
        {
            moveBehavior = new PlayerBehaviorMove();
            Description = new PlayerBehaviorDescription();
        }

        public override void Initialize(BehaviorDescription bd)
        {
            base.Initialize(bd);

            // The move behavior gets the same MapComponent as this player and a fresh, empty
            // MapComponentDescription, which ModelDescription later returns.
            PlayerBehaviorMoveDescription moveDescription = new PlayerBehaviorMoveDescription();
            moveDescription.Player = description.MapComponent;
            moveDescription.ModelDescription = new MapComponentDescription();
            moveBehavior.Initialize(moveDescription);

            // Registers on the ScreenManager's current update screen, so that screen must exist
            // when Initialize runs; XNA's GameServiceContainer throws if an IPlayerService is
            // already registered there.
            ScreenManager.Instance.UpdateScreen.Services.AddService(typeof(IPlayerService), this);
        }

        public override void AddChildren(IScreenService screenService)
        {
            base.AddChildren(screenService);

            // The move behavior is added before the map component, and RemoveChildren removes them
            // in the same order.
            screenService.Add(moveBehavior);
            screenService.Add(description.MapComponent);
        }

        public override void RemoveChildren(IScreenService screenService)
        {
            base.RemoveChildren(screenService);


            screenService.Remove(moveBehavior);
            screenService.Remove(description.MapComponent);
        }

        public MapComponent Component
        {
            get { return description.MapComponent; }
        }

        public MapComponentDescription ModelDescription
        {
            get { return ((PlayerBehaviorMoveDescription)moveBehavior.Description).ModelDescription; }
        }

        public WorkEventBatch TransformBatch
        {
            get { return this.moveBehavior.TranslationBatchEvent; }
        }

        public SpeechContent PlayerName
        {
            get { return this.playerName; }
            set { this.playerName = value; }
        }

        /// <summary>
        /// Does nothing here; subclasses may override it to handle messages.
        /// </summary>
        public virtual void SendMessage(List<string> message)
        {
        }
    }
}
