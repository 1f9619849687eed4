/*
 * Declares the quest contracts. A service finds quest file names, all of them or by 2D location,
 * and registers quests by file name. It reads and sets a short state per quest and tracks one
 * active and one current quest. Two listener interfaces receive active-quest and state changes.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Integrity.QuestSystem
{
    public interface IActiveQuestListener
    {
        void QuestActivated(string questName);
        void QuestUnactivated(string questName);
    }

    public interface IQuestService
    {
        List<string> GetAllQuestFileNames();
        List<string> GetQuestFileNames(Vector2 location);

        /// <summary>
        /// Returns a bool, so registration can report to the caller whether it took effect.
        /// </summary>
        bool RegisterQuest(string fileName);
        void UnRegisterQuest(string fileName);

        void SetQuestState(string fileName, short state);
        short GetQuestState(string fileName);
        bool IsQuestActive(string fileName);

        /// <summary>
        /// Active and current quests are set by file name but read back as QuestReference objects.
        /// </summary>
        void SetActiveQuest(string fileName);
        IntegrityQuestReference.QuestReference ActiveQuest { get; }

        void SetCurrentQuest(string fileName);
        IntegrityQuestReference.QuestReference CurrentQuest { get; }

        IntegrityQuestReference.QuestReference GetQuest(string fileName);
        /// <summary>
        /// Maps a quest reference to its root quest reference.
        /// </summary>
        IntegrityQuestReference.QuestReference GetRootQuest(
            IntegrityQuestReference.QuestReference qr);
        List<IntegrityQuestReference.QuestReference> GetOpenQuests();

        void AddActiveQuestListener(IActiveQuestListener listener);
        void RemoveActiveQuestListener(IActiveQuestListener listener);
        void AddQuestStateListener(IQuestStateListener listener);
        void RemoveQuestStateListener(IQuestStateListener listener);
    }

    public interface IQuestStateListener
    {
        /// <summary>
        /// Receives the quest reference together with its new short state value.
        /// </summary>
        void QuestStateChange(IntegrityQuestReference.QuestReference questReference, short questState);
    }
}
