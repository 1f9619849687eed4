using System.Collections.Generic;
using System.Linq;
using LTreesLibrary.Trees;
using Microsoft.Xna.Framework;
using Integrity.AI.Menu;
using Integrity.AI;

namespace Integrity.Tree
{
    /// <summary>
    /// Manage the loading of trees from tree profiles.
    /// </summary>
    public class TreeContentManager
    {
        private static TreeContentManager instance;
        private Dictionary<string, List<SimpleTree>> treeCollections;

        /// <summary>
        /// This tells us how many behaviors are still working on our request.
        /// </summary>
        private Dictionary<string, int> treeLoadCount;

        /// <summary>
        /// This guy is fired off when all trees have been loaded.
        /// </summary>
        private Integrity.Work.WorkEventBatch doneBatch;

        /// <summary>
        /// Game to load up content.
        /// </summary>
        private Game game;

        /// <summary>
        /// Behaviors that were added during tree creation.
        /// </summary>
        private List<Behavior> behaviors;

        /// <summary>
        /// How many trees do we construct per tree profile?
        /// </summary>
        private int countPerProfile;
        public int CountPerProfile
        {
            get
            {
                return countPerProfile;
            }
        }


        /// <summary>
        /// The constructor is private: Initialize must run before Instance is used, otherwise
        /// Instance is null.
        /// </summary>
        private TreeContentManager(Game g)
        {
            treeCollections = new Dictionary<string, List<SimpleTree>>();
            treeLoadCount = new Dictionary<string, int>();
            doneBatch = new Integrity.Work.WorkEventBatch();
            game = g;
            behaviors = new List<Behavior>();
        }

        /// <summary>
        /// Iniitialize the TreeContentManager
        /// </summary>
        /// <param name="g">Main game</param>
        /// <param name="countPerProfile">How many trees per profile?</param>
        public static void Initialize(Game g, int countPerProfile)
        {
            // Calling Initialize again replaces the instance, dropping all loaded trees, pending
            // behaviors and done events.
            instance = new TreeContentManager(g);
            instance.countPerProfile = countPerProfile;
        }
        
        /// <summary>
        /// Access this singleton class.
        /// </summary>
        public static TreeContentManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Clear all content.
        /// </summary>
        public void Clear()
        {
            treeCollections.Clear();
            treeLoadCount.Clear();
        }

        /// <summary>
        /// Load up all the trees specified by profile name.
        /// </summary>
        /// <param name="profileName">Name of tree profile</param>
        public void LoadTree(string profileName)
        {
            // A profile that was already requested is ignored, so repeated requests never create
            // duplicate trees.
            if (!treeCollections.ContainsKey(profileName))
            {

                // Add the tree collection.
                treeCollections.Add(profileName, new List<SimpleTree>());

                // Add the load marker.
                treeLoadCount.Add(profileName, countPerProfile);


                // Load up the trees for this profile.
                for (int i = 0; i < countPerProfile; ++i)
                {
                    var treeCreatorBehaviorDescription = new TreeCreatorBehaviorDescription();
                    treeCreatorBehaviorDescription.ProfileName = profileName;
                    // The same TreeProfile asset is loaded on every iteration. ContentManager
                    // returns its cached copy after the first load.
                    treeCreatorBehaviorDescription.TreeProfile = game.Content.Load <TreeProfile>(string.Format("Trees/{0}", profileName));
                    var treeCreatorBehavior = new TreeCreatorBehavior();
                    treeCreatorBehavior.Initialize(treeCreatorBehaviorDescription);

                    // Add to globalScreen but add to separate list so we know when we are done.
                    Integrity.Screen.ScreenManager.Instance.GlobalScreen.Add(treeCreatorBehavior);
                    // Each creator behavior stays in this list until SetTree removes it. The done
                    // batch fires when the list is empty.
                    behaviors.Add(treeCreatorBehavior);
                }
            }
        }

        /// <summary>
        /// Query for tree.
        /// </summary>
        /// <param name="profileName">What profile?</param>
        /// <param name="index">Tree number.</param>
        /// <returns>Loaded tree</returns>
        public SimpleTree GetTree(string profileName, int index)
        {
            SimpleTree st = null;
            if (treeCollections.ContainsKey(profileName))
            {
                var treeList = treeCollections[profileName];
                // Trees are appended in the order their creators finish, and until loading is done
                // the list can be shorter than CountPerProfile. An index past the current count
                // throws; an unknown profile returns null.
                st = treeList[index];
            }
            return st;
        }

        /// <summary>
        /// WorkEvent to fire off when we are complete.
        /// </summary>
        public void AddDoneEvent(Integrity.Work.WorkEvent done)
        {
            // Checks immediately, so if no trees are pending the event runs at once.
            doneBatch.AddWork(done);
            DoneCheck();
        }

        /// <summary>
        /// Populate tree collection.
        /// </summary>
        public void SetTree(string profileName, SimpleTree tree, Behavior b)
        {
            // The profile must already have been requested through LoadTree, otherwise the
            // dictionary lookup throws.
            var treeList = treeCollections[profileName];
            treeList.Add(tree);
            behaviors.Remove(b);
            DoneCheck();
        }

        /// <summary>
        /// Check to see if all trees have been created.
        /// </summary>
        private void DoneCheck()
        {
            bool noMoreTrees = behaviors.Count == 0;
            if (noMoreTrees)
            {
                // The batch is reset after running, so each done event fires once. A later
                // LoadTree needs a new done event.
                doneBatch.Execute(null);
                doneBatch.Reset();
            }
        }




    }
}
