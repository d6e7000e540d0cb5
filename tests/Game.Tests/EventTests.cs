/*
 * Checks three event mechanisms on their own: topic subscriptions on the shared EventBus instance,
 * delivery over a ModelViewEventLink, and the timing of an InGameEventBase driven by
 * EngineLoop.Step and ManualUpdate. Recorder implements both subscriber interfaces and keeps what
 * it receives, and can remove itself from a link while a message is being delivered. TimedEvent
 * counts its start and stop callbacks so the timing can be read as a log.
 */
using System;
using System.Collections.Generic;
using Controllers.MainManagers.EventBus;
using Controllers.MainManagers.EventBus.Messages;
using Controllers.MainManagers.EventManager;
using Controllers.MainManagers.ModelViewEvent;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EventTests
    {
        [Fact]
        public void BusDeliversATopicOnlyToItsSubscribersUntilTheyUnsubscribe()
        {
            var levels = new Recorder();
            var kills = new Recorder();
            EventBus.Instance.Subscribe(Topic.PlayerLevelUpdate, levels);
            EventBus.Instance.Subscribe(Topic.KilledByPlayer, kills);

            EventBus.Instance.Publish(Topic.PlayerLevelUpdate, new PlayerLevelUpdateMessage(3));
            Assert.Single(levels.Received);
            Assert.Equal(3, ((PlayerLevelUpdateMessage)levels.Received[0]).CurrentLevel);
            Assert.Empty(kills.Received);

            // Both recorders unsubscribe, and the shared bus stops delivering to them: the level
            // count stays at one after the next publish.
            EventBus.Instance.Unsubscribe(Topic.PlayerLevelUpdate, levels);
            EventBus.Instance.Unsubscribe(Topic.KilledByPlayer, kills);
            EventBus.Instance.Publish(Topic.PlayerLevelUpdate, new PlayerLevelUpdateMessage(4));
            Assert.Single(levels.Received);
        }

        [Fact]
        public void ModelViewLinkDeliversEachMessageToItsViews()
        {
            var link = new ModelViewEventLink();
            var view = new Recorder();
            // This recorder removes itself inside its first OnNewMessage, so it sees only the
            // first message while the other view keeps receiving both.
            var leaving = new Recorder { UnsubscribeFrom = link };
            link.Subscribe(view);
            link.Subscribe(leaving);

            link.Publish("on_manual_update", 1);
            link.Publish("on_player_respawn", null);

            Assert.Equal(new[] { "on_manual_update", "on_player_respawn" }, view.Types);
            Assert.Equal(new[] { "on_manual_update" }, leaving.Types);
        }

        [Fact]
        public void RepeatingEventStartsAfterItsDelayRunsItsTimeAndRepeats()
        {
            // Start after 2 seconds, run 1 second, repeat every 3: it starts at second 2 and stops
            // at 3, starts again at 5 and stops at 6, giving the log below.
            var inGameEvent = new TimedEvent(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(3));
            inGameEvent.StartEvent();
            var log = new List<string>();
            for (int second = 1; second <= 6; second++)
            {
                // The engine clock is stepped before ManualUpdate so each update sees one more
                // second passed.
                EngineLoop.Step(1f);
                inGameEvent.ManualUpdate();
                log.Add(inGameEvent.Starts + "/" + inGameEvent.Stops);
            }

            Assert.Equal(new[] { "0/0", "1/0", "1/1", "1/1", "2/1", "2/2" }, log);
        }

        private class Recorder : ISubscriber, IModelViewSubscriber
        {
            public readonly List<BaseEventBusMessage> Received = new List<BaseEventBusMessage>();
            public readonly List<string> Types = new List<string>();
            public ModelViewEventLink UnsubscribeFrom;

            public void ReceiveMessage(BaseEventBusMessage baseMessage)
            {
                Received.Add(baseMessage);
            }

            public void OnNewMessage(string type, object body = null)
            {
                Types.Add(type);
                if (UnsubscribeFrom != null)
                {
                    UnsubscribeFrom.Unsubscribe(this);
                }
            }
        }

        private class TimedEvent : InGameEventBase
        {
            public int Starts;
            public int Stops;

            public TimedEvent(TimeSpan start, TimeSpan duration, TimeSpan repeat) : base(start, duration, repeat)
            {
                StartEventAction = () => Starts++;
                StopEventAction = () => Stops++;
            }
        }
    }
}
