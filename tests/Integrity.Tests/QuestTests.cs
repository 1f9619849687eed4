/*
 * Checks the quest registry that GameDriver.Start sets up, reached through the global screen's
 * services: the quest list, lookups by map position, successor chains, states, registration, and
 * active and current quest notifications. Each test runs inside GameDriver.Run and calls Quests,
 * so the game is started before the service is looked up. A Listener records every callback as a
 * short string. One assertion can then compare the whole sequence of notifications, including
 * their order.
 */
using System.Collections.Generic;
using Integrity.QuestSystem;
using Integrity.Screen;
using IntegrityQuest;
using IntegrityQuestReference;
using Microsoft.Xna.Framework;
using Xunit;

namespace Integrity.Tests
{
    /// <summary>The quest registry the start creates from Quests/QuestFileNames.</summary>
    public class QuestTests
    {
        /// <summary>
        /// The quest list is expected to hold these three names in this order. Well names Water as
        /// its successor, and Hill is linked to neither.
        /// </summary>
        const string Well = "Quests/FindTheWell", Water = "Quests/CarryTheWater", Hill = "Quests/ClimbTheHill";

        /// <summary>
        /// Records activations as "+name", unactivations as "-name" and state changes as
        /// "name=state", in the order they arrive.
        /// </summary>
        class Listener : IActiveQuestListener, IQuestStateListener
        {
            public List<string> Heard = new List<string>();
            public void QuestActivated(string questName) { Heard.Add("+" + questName); }
            public void QuestUnactivated(string questName) { Heard.Add("-" + questName); }
            public void QuestStateChange(QuestReference q, short state) { Heard.Add(q.FileName + "=" + state); }
        }

        static IQuestService Quests()
        {
            GameDriver.Start();
            // The registry is fetched as an IQuestService from the global screen's service
            // container once Start has run.
            return (IQuestService)ScreenManager.Instance.GlobalScreen.Services.GetService(typeof(IQuestService));
        }

        [Fact]
        public void AfterStartTheRegistryAnswersFromTheQuestList()
        {
            GameDriver.Run(() =>
            {
                IQuestService quests = Quests();
                Assert.Equal(new[] { Well, Water, Hill }, quests.GetAllQuestFileNames());
                // Position (70, 95) yields both Well and Water, in list order. Position (130, 140)
                // yields an empty list. Position (900, 900) yields null, so callers must tell null
                // apart from empty.
                Assert.Equal(new List<string> { Well, Water }, quests.GetQuestFileNames(new Vector2(70, 95)));
                Assert.Empty(quests.GetQuestFileNames(new Vector2(130, 140)));   // a place with no named quest
                Assert.Null(quests.GetQuestFileNames(new Vector2(900, 900)));
            });
        }

        [Fact]
        public void APredecessorPointsToItsSuccessorAndLeadsToTheRoot()
        {
            GameDriver.Run(() =>
            {
                IQuestService quests = Quests();
                Assert.Equal(Water, quests.GetQuest(Well).SuccessorFileName);
                // GetRootQuest follows predecessors back to the start of a chain. Water's root is
                // Well, the quest that names Water as its successor, and the same instance is
                // returned. Hill has no predecessor, so it is its own root.
                Assert.Same(quests.GetQuest(Well), quests.GetRootQuest(quests.GetQuest(Water)));
                Assert.Same(quests.GetQuest(Hill), quests.GetRootQuest(quests.GetQuest(Hill)));
            });
        }

        [Fact]
        public void StatesStartNotStartedAndChangesReachTheListenersAndOpenQuests()
        {
            GameDriver.Run(() =>
            {
                IQuestService quests = Quests();
                Listener listener = new Listener();
                quests.AddQuestStateListener(listener);
                Assert.Equal(QuestState.NOT_STARTED, quests.GetQuestState(Hill));
                // A single change gives exactly one "name=state" notification. STARTED puts the
                // quest among the open quests, and COMPLETED takes it out again.
                quests.SetQuestState(Hill, QuestState.STARTED);
                Assert.Equal(new[] { Hill + "=" + QuestState.STARTED }, listener.Heard);
                Assert.Equal(new[] { quests.GetQuest(Hill) }, quests.GetOpenQuests());
                quests.SetQuestState(Hill, QuestState.COMPLETED);
                Assert.Empty(quests.GetOpenQuests());
            });
        }

        [Fact]
        public void AQuestIsRegisteredOnceUntilUnregistered()
        {
            GameDriver.Run(() =>
            {
                IQuestService quests = Quests();
                Assert.True(quests.RegisterQuest(Well));
                // A second registration of the same name returns false. After UnRegisterQuest the
                // name can be registered again.
                Assert.False(quests.RegisterQuest(Well));
                quests.UnRegisterQuest(Well);
                Assert.True(quests.RegisterQuest(Well));
            });
        }

        [Fact]
        public void ActiveAndCurrentQuestsTellTheirListeners()
        {
            GameDriver.Run(() =>
            {
                IQuestService quests = Quests();
                Listener listener = new Listener();
                quests.AddActiveQuestListener(listener);

                quests.SetCurrentQuest(Well);             // nothing active: the current becomes active
                Assert.Same(quests.GetQuest(Well), quests.ActiveQuest);
                quests.SetActiveQuest(Hill);
                quests.SetActiveQuest(Hill);              // the same again tells nobody
                quests.SetCurrentQuest(Water);            // something active: only the current changes
                Assert.True(quests.IsQuestActive(Hill));
                Assert.Same(quests.GetQuest(Water), quests.CurrentQuest);
                quests.SetActiveQuest(null);
                Assert.Null(quests.ActiveQuest);
                // Trace: SetCurrentQuest(Well) with nothing active adds "+Well".
                // SetActiveQuest(Hill) adds "-Well" and then "+Hill", and the repeat adds nothing.
                // SetCurrentQuest(Water) adds nothing. SetActiveQuest(null) adds "-Hill" and then
                // "+", because "+" concatenated with a null name is just "+".
                Assert.Equal(new[] { "+" + Well, "-" + Well, "+" + Hill, "-" + Hill, "+" }, listener.Heard);
            });
        }
    }
}
