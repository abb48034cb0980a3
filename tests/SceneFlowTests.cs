/*
 * Checks which state the scene state machine's permanent state moves to for an event, and how a
 * scene's name maps to a default SceneName. Permanent and Target read non-public fields by
 * reflection, so renaming permanentState or stateArgsContainer breaks these tests at run time
 * rather than at compile time.
 */
using System.Linq;
using StateMachine;
using Xunit;

namespace Program.Tests
{
    public class SceneFlowTests
    {
        public SceneFlowTests()
        {
            InProcess.Use();
        }

        private static SceneState Permanent => (SceneState)SceneStateMachineObject.Instance.StateMachine.Implementation.GetType()
            .GetField("permanentState", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
            .GetValue(SceneStateMachineObject.Instance.StateMachine.Implementation);

        /// <summary>The state that the permanent state's first satisfied transition leads to.</summary>
        private static string Target(IStateMachineEvent stateMachineEvent)
        {
            // Transitions are tried in order, and the first whose required event type equals the
            // event's runtime type and whose condition is absent or satisfied wins. The condition
            // gets a fresh switcher and the transition's own args container. First throws if none
            // matches.
            var switcher = new HistoryStateSwither(null, Permanent);
            Transition transition = Permanent.Transitions.First(t => t.requiredEvent.Type == stateMachineEvent.GetType()
                && (t.condition == null || t.condition.IsSatisfied(switcher, stateMachineEvent, Permanent,
                    (IStateArgsProvider)typeof(Transition).GetField("stateArgsContainer", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(t))));
            return transition.positiveState.name;
        }

        [Fact]
        public void SceneRequestsLeadToTheStateOfTheLongestMatchingName()
        {
            // Both LevelSelection and Level start with "Level", and each request must still reach
            // its own state.
            Assert.Equal("LevelSelection", Target(new RequestLoadSceneEvent(SceneName.LevelSelection)));
            Assert.Equal("Level", Target(new RequestLoadSceneEvent(SceneName.Level)));
            Assert.Equal("PopupGameplayMenu", Target(new RequestLoadSceneEvent(SceneName.PopupGameplayMenu)));
            Assert.Equal("MainMenu", Target(new ResetEvent()));
        }

        [Fact]
        public void LevelScenesAreKnownByTheirDefaultName()
        {
            // A numbered name such as "Level_12" still maps to Level, and an unknown name gives
            // Undefined instead of throwing.
            Assert.Equal(SceneName.Level, SceneStateExtensions.GetDefaultSceneName("Level_12"));
            Assert.Equal(SceneName.MainMenu, SceneStateExtensions.GetDefaultSceneName("MainMenu"));
            Assert.Equal(SceneName.Undefined, SceneStateExtensions.GetDefaultSceneName("Bootstrap"));
        }
    }
}
