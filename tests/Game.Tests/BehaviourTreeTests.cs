/*
 * Unit tests of the behaviour tree nodes, ticked directly with no game running. Lambdas in the
 * leaf nodes record which children ran, so each test checks both the returned status and the path
 * taken. The first two tests cover the composite nodes (selector, sequence) and the decorators
 * (inverter, repeats, force success). The third test uses CountingState to count Enter and Exit
 * calls. It checks that BehaviourTreeBase.HardResetTree exits only the top-level node with the
 * given name, or every node when no name is given.
 */
using System.Collections.Generic;
using Ai;
using Ai.BehaviorTree.Nodes;
using Xunit;

namespace Game.Tests
{
    public class BehaviourTreeTests
    {
        [Fact]
        public void SelectorResumesItsRunningChildAndSequenceStopsAtFirstNonSuccess()
        {
            var ticks = new List<string>();
            var runningTicks = 0;
            // On tick one, "fails" fails and "runs" returns Running because runningTicks is 1. On
            // tick two the selector goes straight back to "runs", which now succeeds with
            // runningTicks at 2. That is why "fails" appears only once in the log.
            var selector = new SelectorNode("select",
                new SimpleActionNode("fails", () => { ticks.Add("fails"); return BehaviourTreeStatus.Failure; }),
                new SimpleActionNode("runs", () => { ticks.Add("runs"); return ++runningTicks < 2 ? BehaviourTreeStatus.Running : BehaviourTreeStatus.Success; }));

            Assert.Equal(BehaviourTreeStatus.Running, selector.Tick(0.1f));
            Assert.Equal(BehaviourTreeStatus.Success, selector.Tick(0.1f));
            Assert.Equal(new[] { "fails", "runs", "runs" }, ticks);

            var reached = false;
            var sequence = new SequenceNode("sequence",
                new ConditionNode("true", () => true),
                new InverterNode("not", new ConditionNode("false", () => false)),
                new ConditionNode("stop", () => false),
                new SimpleActionNode("never", () => { reached = true; return BehaviourTreeStatus.Success; }));

            // "true" succeeds and the inverted false also succeeds, but "stop" fails. The sequence
            // therefore fails there and never ticks the last child.
            Assert.Equal(BehaviourTreeStatus.Failure, sequence.Tick(0.1f));
            Assert.False(reached);
        }

        [Fact]
        public void RepeatAndForceSuccessNodesMapTheirChildResults()
        {
            // The queue holds exactly two results, so a third tick of the body would throw on
            // Dequeue.
            var results = new Queue<BehaviourTreeStatus>(new[] { BehaviourTreeStatus.Success, BehaviourTreeStatus.Failure });
            var untilFail = new RepeatUntilFail("until fail", new SimpleActionNode("body", () => results.Dequeue()));
            // A successful body makes RepeatUntilFail keep running; the failure on the next tick
            // then ends it with Success.
            Assert.Equal(BehaviourTreeStatus.Running, untilFail.Tick(0.1f));
            Assert.Equal(BehaviourTreeStatus.Success, untilFail.Tick(0.1f));

            var untilSuccess = new RepeatUntilSuccess("until success", new ConditionNode("false", () => false));
            // A child that always fails keeps RepeatUntilSuccess in Running.
            Assert.Equal(BehaviourTreeStatus.Running, untilSuccess.Tick(0.1f));

            var forced = new ForceSuccessNode("force", new ConditionNode("false", () => false));
            Assert.Equal(BehaviourTreeStatus.Success, forced.Tick(0.1f));

            var breakNow = false;
            // The child succeeds every time, so only the break predicate decides the outcome:
            // Running while it is false, Success once it is true.
            var repeatUntil = new RepeatUntilNode("until", new ConditionNode("true", () => true), () => breakNow);
            Assert.Equal(BehaviourTreeStatus.Running, repeatUntil.Tick(0.1f));
            breakNow = true;
            Assert.Equal(BehaviourTreeStatus.Success, repeatUntil.Tick(0.1f));
        }

        [Fact]
        public void TreeResetsOnlyTheNamedTopLevelNode()
        {
            var tree = new BehaviourTreeBase();
            var chase = new CountingState();
            tree.AddToRoot(new ActionStateNode("chase", chase));

            tree.ManualUpdate(0.1f);
            // The first update enters the chase state once.
            Assert.Equal(1, chase.Entered);

            // No top-level node is named "idle", so this reset leaves chase active and its Exit is
            // not called.
            tree.HardResetTree("idle");
            Assert.Equal(0, chase.Exited);
            tree.HardResetTree("chase");
            Assert.Equal(1, chase.Exited);

            tree.ManualUpdate(0.1f);
            // Chase is re-entered after the named reset, which makes two entries. A reset with no
            // name then exits it a second time.
            tree.HardResetTree();
            Assert.Equal(2, chase.Entered);
            Assert.Equal(2, chase.Exited);

            // A reset condition selector weighs its condition afresh instead of resuming its branch.
            var hasZone = true;
            var backToZone = new CountingState();
            var runAway = new CountingState();
            var flee = new BehaviourTreeBase();
            flee.AddToRoot(new ConditionSelectorStateNode("flee", () => hasZone, new ActionStateNode("back", backToZone), new ActionStateNode("away", runAway)));
            // This first update runs while hasZone is true, so it takes the "back" branch.
            flee.ManualUpdate(0.1f);
            hasZone = false;
            flee.HardResetTree();
            flee.ManualUpdate(0.1f);
            // After the reset the selector re-checks the now false condition and enters "away"
            // exactly once.
            Assert.Equal(1, runAway.Entered);
        }

        /// <summary>
        /// Update always returns Running, so the state stays active until a reset calls Exit; the
        /// two counters record each call.
        /// </summary>
        private class CountingState : Ai.BehaviorTree.State.BaseBehaviorState
        {
            public int Entered;
            public int Exited;

            public override void Enter() { Entered++; }
            public override BehaviourTreeStatus Update(float deltaTime) { return BehaviourTreeStatus.Running; }
            public override void Exit() { Exited++; }
        }
    }
}
