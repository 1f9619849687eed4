using System;
using System.Collections.Generic;
using Integrity.Camera;
using Integrity.Utils;
using Microsoft.Xna.Framework;

namespace Integrity.Work
{ 
    /// <summary>
    /// Thread class to execute all ICameraEvents
    /// </summary>
    public class WorkEventCameraDistance : WorkEvent
    {
        /// <summary>
        /// The camera service from the camera running the events
        /// </summary>
        public ICameraService CameraService;

        /// <summary>
        /// List of camera events to execute
        /// </summary>
        List<CameraDistanceEvent> cameraEvents;

        /// <summary>
        /// Default constructor
        /// </summary>
        public WorkEventCameraDistance()
        {
            cameraEvents = new List<CameraDistanceEvent>();
        }

        /// <summary>
        /// Execute all events, calculated wheather the event has crossed a 
        /// distance threshold
        /// </summary>
        /// <param name="yield">Yield Object</param>
        public override void Execute(LibNoise.Xna.Yield yield)
        {
            // Each event fires only on the frame its distance crosses its threshold, compared with
            // the distance from the previous run.
            for (int i = 0; i < cameraEvents.Count; i++)
            {
                CameraDistanceEvent cde = cameraEvents[i];
                Vector3 ep = cde.Position;
                Vector3 cp = CameraService.DrawDescription.Position;

                if (cde.IgnoreYAxis)
                {
                    // Zeroing Y on both points makes the distance horizontal only.
                    ep.Y = 0;
                    cp.Y = 0;
                }

                float thisPosCameraDistance = GeometryHelper.Distance(ref cp, ref ep);

                // The comparisons are strict. A distance exactly equal to the threshold fires
                // nothing, and a previous distance equal to the threshold blocks the next
                // crossing.
                if (thisPosCameraDistance > cde.DistanceThreshold &&
                    cde.PreviousDistance < cde.DistanceThreshold)
                {
                    // The cross has changed, preform the greater than
                    // actions
                    cde.CrossGreaterThan.Execute(yield);
                    cde.CrossGreaterThan.Complete();
                }
                else if (thisPosCameraDistance < cde.DistanceThreshold &&
                    cde.PreviousDistance > cde.DistanceThreshold)
                {
                    // Perfrom the less than actions
                    cde.CrossLessThan.Execute(yield);
                    cde.CrossLessThan.Complete();
                }

                // Remember the distance for the next check
                cameraEvents[i].PreviousDistance = thisPosCameraDistance;
            }

            base.Execute(yield);
        }

        /// <summary>
        /// Register a camera event
        /// </summary>
        /// <param name="cde">Camera Event</param>
        public void Register(CameraDistanceEvent cde)
        {
            cameraEvents.Add(cde);
        }

        /// <summary>
        /// Remove a camera event
        /// </summary>
        /// <param name="cde">Camera Event</param>
        public void UnRegister(CameraDistanceEvent cde)
        {
            // Register and UnRegister edit the list that Execute walks; doing so while Execute
            // runs can skip or repeat events.
            cameraEvents.Remove(cde);
        }
    }
}
