/*
 * Loads the quest list from content and indexes it by file name and by map cell. It keeps each
 * quest's state together with one active and one current quest. Callers change these through
 * SetQuestState, SetActiveQuest and SetCurrentQuest, which tell the registered listeners, while
 * separate registration calls track which quests are claimed. The constructor registers the
 * instance as the IQuestService of the global screen, and Reset swaps it for a freshly loaded one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Integrity.Screen;
using IntegrityQuest;
using IntegrityQuestReference;

namespace Integrity.QuestSystem
{
    public class QuestService : IQuestService
    {
        /// <summary>
        /// Quests keyed by FileName; only entries with a non-empty FileName appear here and in
        /// questStates.
        /// </summary>
        Dictionary<string, QuestReference> quests;
        /// <summary>
        /// Maps a cell to the file names of the quests placed there; a cell can hold an empty list
        /// when its only entries lack a FileName.
        /// </summary>
        Dictionary<Vector2, List<string>> questsFileNamesByPosition;
        Dictionary<string, short> questStates;
        Dictionary<String, String> registeredQuests;
        List<IQuestStateListener> questStateListeners;

        QuestReference activeQuest;

        public QuestReference ActiveQuest
        {
            get { return activeQuest; }
        }

        List<IActiveQuestListener> activeQuestListeners;

        QuestReference currentQuest;

        public QuestReference CurrentQuest
        {
            get { return currentQuest; }
        }

        public QuestService(String questFileName)
        {
            this.quests = new Dictionary<String, QuestReference>();
            questsFileNamesByPosition = new Dictionary<Vector2, List<string>>();
            questStates = new Dictionary<String, short>();
            registeredQuests = new Dictionary<string, string>();
            QuestReference[] quests = ScreenManager.Instance.Game.Content.Load<QuestReference[]>(questFileName);
            List<string> l;
            foreach(QuestReference qr in quests){
                if(!questsFileNamesByPosition.ContainsKey(qr.Location)) {
                    l = new List<string>();
                    questsFileNamesByPosition.Add(qr.Location, l);
                }
                if(!string.IsNullOrEmpty(qr.FileName))
                {
                    questsFileNamesByPosition[qr.Location].Add(qr.FileName);
                    // Dictionary.Add throws on a repeated FileName, so each quest file name must
                    // appear only once in the content.
                    this.quests.Add(qr.FileName, qr);
                    questStates.Add(qr.FileName, QuestState.NOT_STARTED);
                }
            }
            // This second pass runs after every quest is indexed, so a predecessor listed later in
            // the array can still be found. Each quest writes its name into its predecessor's
            // SuccessorFileName; if two quests name the same predecessor, the later one wins.
            foreach (QuestReference qr in quests)
            {
                QuestReference predecessorQuestReference;
                if (!string.IsNullOrEmpty(qr.PredecessorFileName))
                {
                    predecessorQuestReference = this.quests[qr.PredecessorFileName];
                    predecessorQuestReference.SuccessorFileName = qr.FileName;

                }
            }
            activeQuestListeners = new List<IActiveQuestListener>();
            questStateListeners = new List<IQuestStateListener>();
            // Registers only after loading and linking are done, so the service is complete once
            // it can be found.
            ScreenManager.Instance.GlobalScreen.Services.AddService(typeof(IQuestService),this);
        }

        public static void Reset()
        {
            IQuestService questService = (IQuestService)ScreenManager.Instance.GlobalScreen.Services.GetService(typeof(IQuestService));
            ScreenManager.Instance.GlobalScreen.Services.RemoveService(typeof(IQuestService));
            // The new instance registers itself in its constructor, taking the place of the
            // removed one.
            questService = new QuestService("Quests/QuestFileNames");          
        }

        public List<String> GetAllQuestFileNames()
        {
            return quests.Keys.ToList<string>();
        }

        public List<String> GetQuestFileNames(Vector2 location)
        {
            // Converts a world position to a cell: each axis is divided by 32 and truncated, so
            // (70, 100) becomes (2, 3). The lookup then matches quests whose Location holds those
            // cell values.
            location.X = (int)(location.X / 32.0f);
            location.Y = (int)(location.Y / 32.0f);
            if (questsFileNamesByPosition.ContainsKey(location))
            {
                // Returns the stored list itself, so changes the caller makes show up here; null
                // means no quest is in that cell.
                return questsFileNamesByPosition[location];
            }
            return null;
        }

        public bool RegisterQuest(String fileName)
        {
            bool result = true;
            // The first registration of a name returns true; repeating it returns false until
            // UnRegisterQuest removes it.
            if (registeredQuests.ContainsKey(fileName))
            {
                result = false;
            }
            else
            {
                registeredQuests.Add(fileName, fileName);
            }

            return result;
        }

        public void UnRegisterQuest(String fileName)
        {
            registeredQuests.Remove(fileName);
        }

        public void SetQuestState(String fileName, short state)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                // The indexer adds or overwrites, then every state listener gets the quest and its
                // new state. The name must be a loaded quest whenever listeners exist, since
                // quests[fileName] is read for them.
                questStates[fileName] = state;
                foreach (IQuestStateListener l in questStateListeners)
                {
                    l.QuestStateChange(quests[fileName], questStates[fileName]);
                }
            }
        }

        public short GetQuestState(String fileName)
        {
            return questStates[fileName];
        }

        public bool IsQuestActive(String fileName)
        {
            bool result = false;
            if (ActiveQuest != null && ActiveQuest.FileName.Equals(fileName))
            {
                result = true;
            }
            return result;
        }

        public QuestReference GetQuest(string fileName)
        {
            if (fileName != null)
            {
                return this.quests[fileName];
            }

            return null;
        }

        public QuestReference GetRootQuest(QuestReference qr)
        {
            // Walks predecessors recursively: for A before B before C, GetRootQuest(C) goes to B,
            // then to A, and returns A.
            if (!string.IsNullOrEmpty(qr.PredecessorFileName))
            {
                return GetRootQuest(GetQuest(qr.PredecessorFileName));
            }
            return qr;
        }

        public void SetActiveQuest(String fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                QuestReference newQuestReference = this.quests[fileName];
                QuestReference oldQuestReference = activeQuest;
                activeQuest = newQuestReference;

                // Listeners hear nothing when the same quest is activated again. Otherwise each
                // gets QuestUnactivated for the old quest, if there is one, then QuestActivated
                // for the new.
                if (oldQuestReference != activeQuest)
                {
                    foreach (IActiveQuestListener l in activeQuestListeners)
                    {
                        if (oldQuestReference != null)
                        {
                            l.QuestUnactivated(oldQuestReference.FileName);
                        }
                        l.QuestActivated(ActiveQuest.FileName);
                    }
                }
            }
            else if(activeQuest != null){
                // An empty or null name clears the active quest: each listener gets
                // QuestUnactivated for it, then QuestActivated(null).
                foreach (IActiveQuestListener l in activeQuestListeners)
                {
                    if (activeQuest != null)
                    {
                        l.QuestUnactivated(activeQuest.FileName);
                    }
                    l.QuestActivated(null);
                }

                // Cleared only after the loop, so listeners still see the old quest through
                // ActiveQuest while they are notified.
                activeQuest = null;
            }
        }

        public void SetCurrentQuest(String fileName)
        {
            QuestReference newQuestReference = this.quests[fileName];                        
            currentQuest = newQuestReference;            
            // The current quest becomes active only when none is active and it is not completed;
            // since nothing was active, listeners get QuestActivated alone.
            if(activeQuest == null && GetQuestState(fileName) != QuestState.COMPLETED)
            {
                activeQuest = currentQuest;
                foreach (IActiveQuestListener l in activeQuestListeners)
                {                    
                    l.QuestActivated(activeQuest.FileName);
                }
            }
        }

        public List<QuestReference> GetOpenQuests()
        {
            List<QuestReference> openQuests = new List<QuestReference>();
            short questState;
            foreach (QuestReference qr in quests.Values)
            {
                questState = GetQuestState(qr.FileName);
                // Open means STARTED only; every other state is left out.
                if (questState == QuestState.STARTED)
                {
                    openQuests.Add(qr);
                }
            }
            return openQuests;
        }

        public void AddActiveQuestListener(IActiveQuestListener listener)
        {
            this.activeQuestListeners.Add(listener);
        }

        public void RemoveActiveQuestListener(IActiveQuestListener listener)
        {
            activeQuestListeners.Remove(listener);
        }

        public void AddQuestStateListener(IQuestStateListener listener)
        {
            this.questStateListeners.Add(listener);
        }

        public void RemoveQuestStateListener(IQuestStateListener listener)
        {
            this.questStateListeners.Remove(listener);
        }
    }
}
