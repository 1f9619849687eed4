namespace IntegrityQuest
{
    /// <summary>
    /// The states a quest goes through.
    /// </summary>
    public static class QuestState
    {
        public const short NOT_STARTED = 0;
        public const short STARTED = 1;
        public const short COMPLETED = 2;
    }
}
