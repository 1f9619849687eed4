namespace Integrity
{
    /// <summary>
    /// Shared constants: the worker priority levels (the cases Worker's switch reads) and the
    /// processor indices the workers are spread over (indices into Worker's activity flags).
    /// </summary>
    public static class Header
    {
        public const int THREAD_PRORITY_HIGHEST = 0;
        public const int THREAD_PRORITY_ABOVE_NORMAL = 1;
        public const int THREAD_PRORITY_NORMAL = 2;
        public const int THREAD_PRORITY_BELOW_NORMAL = 3;
        public const int THREAD_PRORITY_LOWEST = 4;

        public const int THREAD_INDEX_3 = 3;
        public const int THREAD_INDEX_4 = 4;
        public const int THREAD_INDEX_5 = 5;
    }
}
