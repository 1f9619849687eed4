/*
 * Keeps a single shared registry that maps screen names to the factories that build those screens.
 */
using System.Collections.Generic;

namespace Integrity.Screen
{
    /// <summary>
    /// This class holds factory methods for screens.
    /// </summary>
    public class ScreenFactoryMgr
    {
        /// <summary>
        /// This stays null until Initialize runs, so Instance returns null before then.
        /// </summary>
        private static ScreenFactoryMgr instance;
        private Dictionary<string, ScreenFactory> screens;

        public ScreenFactoryMgr()
        {
            screens = new Dictionary<string, ScreenFactory>();
        }

        public static ScreenFactoryMgr Instance
        {
            get
            {
                return(instance);
            }
        }

        /// <summary>
        /// Calling this more than once keeps the first instance.
        /// </summary>
        public static void Initialize()
        {
            if (instance == null)
            {
                instance = new ScreenFactoryMgr();
            }
        }

        /// <summary>
        /// Registering an existing name replaces the earlier factory instead of throwing.
        /// </summary>
        public void Register(string name, ScreenFactory factory)
        {
            if (screens.ContainsKey(name))
            {
                screens.Remove(name);
            }
            screens.Add(name, factory);
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name that was never registered. Use Contains first
        /// when unsure.
        /// </summary>
        public ScreenFactory Get(string name)
        {
            return (screens[name]);
        }

        public bool Contains(string name)
        {
            return (screens.ContainsKey(name));
        }
    }
}
