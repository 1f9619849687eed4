/*
 * Groups several 3D audio play events into one work event, with an Index and a stop flag beside
 * the list; it has no logic of its own.
 */
using System;
using System.Collections.Generic;
using Integrity.AI;
using Integrity.Cluster;
using Integrity.Screen;
using Integrity.GameMap;
using Integrity.Tree;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Integrity.Debug;
using Integrity.Noise;
using Integrity.Work;
using Integrity.Utils;
using Integrity.Component;
using IntegrityModelBS;

namespace Integrity.Audio
{
    public class WorkEventAudioPlay3DList : WorkEvent
    {
        public int Index;
        public bool IsStopped;

        public List<WorkEventAudioPlay3D> AudioPlayEvents;
        /// <summary>
        /// Starts with an empty list so callers can add events right away.
        /// </summary>
        public WorkEventAudioPlay3DList()
        {
            AudioPlayEvents = new List<WorkEventAudioPlay3D>();
        }
    }
}
