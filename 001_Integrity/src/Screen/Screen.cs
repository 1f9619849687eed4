using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Integrity.Component;
using Integrity.Collision;
using Integrity.Work;
using Integrity.AI;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.GamerServices;
using Integrity.Camera;
using Integrity.Input;
using System.Threading;
using System.Reflection;
using LibNoise.Xna;

namespace Integrity.Screen
{
    /// <summary>
    /// A screen owns a 3D batch drawn before a 2D batch, plus one update event that runs its
    /// behaviors on the above-normal worker queue.
    /// </summary>
    public class Screen : IScreenService
    {
        //Drawable & updatable components
        private DrawBatch batch;
        private DrawBatch3D batch3D;
        private DrawBatch2D batch2D;

        //Event
        private WorkEventUpdate update;

        // MonoGame runs graphics calls made on worker threads on the main thread, from this queue.
        public static readonly System.Action RunQueuedGraphicsWork = (System.Action)System.Delegate.CreateDelegate(typeof(System.Action),
            typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic));

        private bool disposeFlag;

        //Screen area
        protected Rectangle screenRec;
        private GameServiceContainer services;
        protected ScreenManager screenManager;

        public Game Game
        {
            get
            {
                return ScreenManager.Instance.Game;
            }
        }

        public DrawBatch DrawBatch
        {
            get
            {
                return batch;
            }
        }

        public DrawBatch3D DrawBatch3D
        {
            get
            {
                return batch3D;
            }
        }

        public DrawBatch2D DrawBatch2D
        {
            get
            {
                return batch2D;
            }
        }

        public GameServiceContainer Services
        {
            get
            {
                return services;
            }
        }

        //Constructor
        public Screen()
        {
            //Create draw batches
            batch3D = new DrawBatch3D();
            // DrawOrder 1000 for 3D and 2000 for 2D makes the 2D overlay draw after the 3D scene.
            batch3D.DrawOrder = 1000;
            
            batch2D = new DrawBatch2D();
            batch2D.DrawOrder = 2000;

            batch = new DrawBatch();
            batch.Add(batch3D);
            batch.Add(batch2D);
            // The batch is attached before services are created, so components in it that look up
            // services at this point find none.
            batch.AddedToScreen(this);

            //Create screen update event
            update = new WorkEventUpdate();
            // Screen updates run on the above-normal worker queue, so only highest-priority work
            // delays them.
            update.AddToWorkQueueMethod = Worker.AddAboveNormal;
            update.ScreenService = this;
            update.DrawBatch = batch;

            //Init Screen Area
            screenRec.X = Game.GraphicsDevice.Viewport.X;
            screenRec.Y = Game.GraphicsDevice.Viewport.Y;
            screenRec.Width = Game.GraphicsDevice.Viewport.Width;
            screenRec.Height = Game.GraphicsDevice.Viewport.Height;

            //Add game-specific screen services
            services = new GameServiceContainer();
            Services.AddService(typeof(IScreenService), this);

            //Reference the screen manager
            screenManager = ScreenManager.Instance;

            //Begin update event in completed state, so that the first update wait will pass through
            update.StateEntity.State = BehaviorState.COMPLETE_STATE;
        }

        public void SetDisposeFlag()
        {
            disposeFlag = true;
        }

        public virtual void Dispose()
        {
            //Dispose Components
            batch.Dispose();
            batch3D.Dispose();
            batch2D.Dispose();
            update.Dispose();

            services = null;
        }

        //Adding Components
        public void Add(Behavior b)
        {
            update.Add(b);
        }

        public void Remove(Behavior b)
        {
            update.Remove(b);
        }

        public void Add(DrawComponent dc)
        {
            batch.Add(dc);
        }

        public void Remove(DrawComponent dc)
        {
            batch.Remove(dc);
        }

        public void Add(DrawComponent2D dc)
        {
            batch2D.Add(dc);
        }

        public void Remove(DrawComponent2D dc)
        {
            batch2D.Remove(dc);
        }

        public void Add(DrawComponent3D dc)
        {
            batch3D.Add(dc);
        }

        public void Remove(DrawComponent3D dc)
        {
            batch3D.Remove(dc);
        }

        public bool IsOnScreen(Rectangle rec)
        {
            return screenRec.Intersects(rec);
        }

        /// <summary>
        /// Blocks the calling thread, polling every 1 ms, until the last queued update is complete,
        /// then updates the batch and swaps its visibility lists. While it waits it runs the
        /// graphics work the workers queued for the main thread, which they may be waiting on. If dispose was requested, it
        /// disposes the screen instead.
        /// </summary>
        public virtual void UpdateWait()
        {
            if (!disposeFlag)
            {
                bool go = false;
                while (!go)
                {
                    if (update.StateEntity.State == WorkState.COMPLETE_STATE)
                    {
                        go = true;
                        batch.Update();
                        batch.SwapVisibilityList();
                    }
                    else
                    {
                        RunQueuedGraphicsWork();
                        Thread.Sleep(1);
                    }
                }
            }
            else
            {
                this.Dispose();
            }
        }

        /// <summary>
        /// Must be called only after UpdateWait has seen the previous update complete, so the same
        /// event is not queued twice.
        /// </summary>
        public virtual void UpdateAdd()
        {
            update.AddToQueue();
        }

        public virtual void Draw()
        {
            batch.Draw();
        }
    }
}
