using Microsoft.Xna.Framework;

namespace IntegrityQuestReference
{
    /// <summary>
    /// One entry of the quest list: where the quest is (in 32-unit grid cells), its file name,
    /// and the quests before and after it.
    /// </summary>
    public class QuestReference
    {
        public Vector2 Location;
        public string FileName;
        public string PredecessorFileName;
        public string SuccessorFileName;
    }
}
