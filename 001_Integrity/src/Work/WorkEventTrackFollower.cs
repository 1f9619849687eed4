using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using LibNoise.Xna;
using Integrity.Utils;

namespace Integrity.Work
{
    /// <summary>
    /// This class models the work of moving a model along a given
    /// track using a userspecified speed.  When it reaches the
    /// last way point the event remains active.  All way points
    /// should be in World coordinates. .
    /// </summary>
    public class WorkEventTrackFollower : WorkEvent
    {
        /// <summary>
        /// Units used is units per second.
        /// </summary>
        public float Speed;

        /// <summary>
        /// The current position.  Note, this position should be up
        /// to the developer to enforce.  Which means the Y component
        /// may not accurately reflect reality.
        /// </summary>
        public Vector3 CurrentPosition;

        /// <summary>
        /// The current scale (if applicable) that will be applied as
        /// well to it's world space matrix.
        /// </summary>
        public float Scale;

        /// <summary>
        /// The new world space matrix given the currentPosition and
        /// time delta and speed.
        /// </summary>
        public Matrix NewWorld;

        /// <summary>
        /// The remaining distance before hitting the last waypoint.
        /// </summary>
        public float RemainingDistance;

        /// <summary>
        /// The angle around the Y axis given the previous way point and the current position.
        /// </summary>
        public float AngleY;

        /// <summary>
        /// The value to apply the angle from the previous way point and
        /// the current position.  This capability is in place so that
        /// derived classes can provide additional rotations to their
        /// matrix world, without violating the current position.
        /// </summary>
        protected Vector3 newPosition;

        /// <summary>
        /// Index of the way point the object is either at or is
        /// moving towards.
        /// </summary>
        private int previousWayPointIndex;

        /// <summary>
        /// The track indicating the path through the world space based
        /// upon way points.
        /// </summary>
        private List<Vector3> track;

        /// <summary>
        /// A public property of the track.  The set method of this
        /// property will automatically adjust previousWayPointIndex.
        /// </summary>
        public List<Vector3> Track
        {
            // The getter hands back the live list, so edits made through it change the track
            // without resetting previousWayPointIndex.
            get
            {
                return track;
            }
            set
            {
                track = value;
                // Movement runs from the end of the list toward index 0, so the index starts one
                // past the last element; a three-point track starts at 3 and first heads for
                // track[2]. A null value throws here before anything else is read.
                previousWayPointIndex = track.Count;
                if (track.Count == 0)
                {
                    // An empty track is still stored, and Execute then leaves the object where
                    // it is.
                    Console.WriteLine("What??");
                }
            }
        }

        /// <summary>
        /// Indicates whether in the update method the AngleY value is
        /// set according to the current position and the new position.
        /// If derived classes want to implement an additional rotation
        /// without affecting the position, this value should be set to
        /// false.
        /// </summary>
        public bool AngleTowardsDirection = true;

        /// <summary>
        /// Default constructor.  We make it public so that the work event
        /// can be built by the factory and behaviors can just define all
        /// the public data fields they are interested in.
        /// </summary>
        public WorkEventTrackFollower()
        {
        }

        /// <summary>
        /// Execute moves the current position along the track based
        /// upon the elapsed time and the speed, updates the world
        /// matrix and the remaining distance and then calls the
        /// inherited base method.
        /// </summary>
        /// <param name="yield">Work yield information.</param>
        public override void  Execute(Yield yield)
        {
            // The step length comes from the screen manager's update time, not from the yield, so
            // every track follower moves by the same frame delta.
            GameTime gameTime = Screen.ScreenManager.Instance.UpdateTime;

            Vector3 point1, point2;

            // With no way point (no route was found) there is nowhere to go.
            if (track.Count == 0)
            {
                base.Execute(yield);
                return;
            }

            //If the elapsed time of the simulation is 0 utilize the
            //previously computed world space matrix.
            if (gameTime.ElapsedGameTime.TotalSeconds == 0)
            {
                // With no elapsed time, newPosition is just the current position and no way point
                // is consumed; UpdateWorld then computes the angle from two equal points.
                newPosition = GetPosition(CurrentPosition);
            }

            // Simulate the movement of the object using the
            // elapsed time.
            else
            {
                // Example: Speed 4 and a 0.25 s frame give 1 unit of travel this step.
                float distanceToTravel = Speed * (float)gameTime.ElapsedGameTime.TotalSeconds;

                //Identify the new previous way point location based on how
                //far the model can travel during this time.  Returns the
                //remaining distance to travel.
                Vector3 segmentStart = CurrentPosition;
                float remainingDistance = IdentifyNewPreviousWayPoint(ref segmentStart, distanceToTravel);

                //Define the points to compare, the previous way point
                //and the start of the segment reached.
                point1 = GetPosition(track[previousWayPointIndex - 1]);
                // The ref arguments are swapped on purpose: FindNewPosition measures from its
                // first argument, so the distance is measured from the start of the segment
                // reached (the current position, or the last way point passed) toward the way
                // point.
                point2 = GetPosition(segmentStart);

                //Find the new position for the model in world space.
                FindNewPosition(ref point2, ref point1, remainingDistance);
            }

            //Save the last way point for up-the remaining distance calculation.
            Vector3 lastWaypoint = track[0];

            //Update the world based on the newPosition.
            UpdateWorld();

            //Compute the remaining distance to the last way point.
            Vector3 newPointInSpace = GetPosition(newPosition);
            Vector3 lastPointInSpace = GetPosition(lastWaypoint);

            // This is the straight-line distance to track[0], the end of the path, not the
            // distance along the remaining way points.
            RemainingDistance = GeometryHelper.Distance(ref newPointInSpace, ref lastPointInSpace);

            //Do the inherited work.
            base.Execute(yield);
        }

        /// <summary>
        /// Access the position value stored in the derived class.
        /// This allows for seperation of terrain calculation and
        /// track following.
        /// </summary>
        /// <param name="pos">The position to access.</param>
        /// <returns>The position to associate with this
        /// world translation.</returns>
        protected virtual Vector3 GetPosition(Vector3 pos)
        {
            // The base class returns the position unchanged; derived classes can override this,
            // for example to put it on terrain, so every distance and angle in this class goes
            // through here.
            return pos;
        }

        /// <summary>
        /// Create the new world matrix based on the AngleY, Scale
        /// and new translation.
        /// </summary>
        protected virtual void UpdateWorld()
        {
            //Compute the angle of the current position against the new position.
            if (AngleTowardsDirection)
                AngleY = (float)Math.Atan2((CurrentPosition.Z - newPosition.Z), newPosition.X - CurrentPosition.X);

            //Creat the new world space matrix.
            NewWorld = Matrix.CreateScale(Scale)
                * Matrix.CreateRotationY(AngleY)
                * Matrix.CreateTranslation(GetPosition(newPosition));
        }

        /// <summary>
        /// Identifies a new point along the ray created from point1 and
        /// point2 based on the distance to travel.  The new point is placed
        /// into the newPosition.
        /// </summary>
        /// <param name="point1">The current position of the object.</param>
        /// <param name="point2">The way point to move towards.</param>
        /// <param name="distance">The distance, from point1, to travel along
        /// the ray going from point1 through point2.</param>
        private void FindNewPosition(ref Vector3 point1, ref Vector3 point2, float distance)
        {
            // The distance is computed from the points as given, so any Y that GetPosition
            // supplies counts toward it.
            float pointDistance = GeometryHelper.Distance(ref point1, ref point2);

            // With coincident points the ratio would divide by zero; newPosition keeps its last
            // value instead.
            if (pointDistance == 0)
                return;

            // Example: moving 1 unit along a 4-unit segment gives 0.25, a quarter of the way from
            // point1 to point2.
            float percentage = distance / pointDistance;
            newPosition.X = point1.X + (percentage * (point2.X - point1.X));
            newPosition.Y = point1.Y + (percentage * (point2.Y - point1.Y));
            newPosition.Z = point1.Z + (percentage * (point2.Z - point1.Z));
        }

        /// <summary>
        /// Identify the new previous way point index based on the distance
        /// the entity can travel in a given time at the current speed.  By
        /// design the previousWayPointIndex will always be index 1 higher than
        /// the value of the actual index of the previous way point (I know, kind of weird).
        /// </summary>
        /// <param name="currentPosition">The current position of the entity in world space; on
        /// return, the start of the segment reached.</param>
        /// <param name="distanceToTravel">The distance the entity can travel in the given amount of time.</param>
        /// <returns>The new distance to travel since the previous way point was
        /// not at the remaining distance to travel distance.</returns>
        private float IdentifyNewPreviousWayPoint(ref Vector3 currentPosition, float distanceToTravel)
        {
            //Compute the distance between the current position and the
            //previous way point.

            Vector3 point1 = GetPosition(currentPosition);
            // The index is kept one above the target way point, so track[index - 1] is the way
            // point being approached.
            Vector3 point2 = GetPosition(track[previousWayPointIndex - 1]);

            //Keeps track of how far we need to "move towards the last
            //way point".
            float remainingDistance = distanceToTravel;

            //When we have identified a way point that is further away from
            //the current position than what we can travel, we are triviailly
            //guaranteed the interpolation is between the current position and
            //the current way point.
            bool found = false;

            // Each pass either uses up a whole segment and moves the target one way point closer
            // to index 0, or stops inside the current segment. Example: 5 units to travel with 2
            // units left to the next way point leaves 3 for the following segment.
            while (!found)
            {
                float distance = GeometryHelper.Distance(ref point1, ref point2);

                //Found the new way point.
                if (remainingDistance > distance)
                {
                    //Determine the remaining distance to travel along since
                    //the new way point is not the same as the remaining
                    //distance to travel.
                    remainingDistance -= distance;

                    //If we've reached the last way point, we can decrement the
                    //way point anymore.  However, we must be careful to set the
                    //index to use the second to the last way point for computation
                    //as the remaining code logic uses the value of the
                    //previousWayPoint to determine the two points to compare abouve.
                    previousWayPointIndex--;

                    //We have not reached the last way point yet.  Prepare for the next iteration.
                    if (previousWayPointIndex != 0)
                    {
                        //Point 1 now represents the previous way point.
                        //We decremented the previousWayPointIndex so
                        //we technically need to index 1 further.
                        point1 = point2;

                        //Compute point 2 as the new way point for the next
                        //set of comparisons.
                        point2 = GetPosition(track[previousWayPointIndex - 1]);
                    }

                    //Our remaining travel distance happened to be the last way point.
                    else
                    {
                        //Tracking the value of the previousWayPoint is extremely crucial to this
                        //code's logic so we set it properly here.
                        previousWayPointIndex = 1;

                        //Just need to use the current waypoint, we can exit the
                        //while loop.
                        remainingDistance = distance;
                        // At track[0] the returned distance is the last segment's full length, so
                        // the caller's interpolation lands on the end point instead of passing it.
                        found = true;
                    }
                }

                //This value is smaller than the remaining distance to travel.
                else
                {
                    //We have found our half of our ray to travel along, exit
                    //the while loop and use both of the points to determine the
                    //new position.
                    found = true;
                }
            }

            // This is the distance still to cover beyond the last way point passed.
            currentPosition = point1;
            return remainingDistance;
        }
    }
}
