/*
 * A timed, repeating in-game event driven by a ManualUpdate state machine that must be called each
 * frame. After StartEvent, the Starting state waits StartTime seconds and then calls
 * StartEventAction. InProgress lasts EventTime seconds, then calls StopEventAction and moves to
 * Wait. RepeatTimer keeps counting through InProgress and Wait and restarts the event every
 * RepeatTime seconds. StartEventAction and StopEventAction must be assigned before the first timer
 * fires.
 */
using System;

namespace Controllers.MainManagers.EventManager
{
  public class InGameEventBase
  {
    protected TimeSpan StartDurationTime;
    protected TimeSpan EventDurationTime;
    protected TimeSpan RepeatDurationTime;

    protected float StartTimer;
    protected float RepeatTimer;
    protected float EventTimer;

    protected float StartTime;
    protected float RepeatTime;
    protected float EventTime;

    protected Action StartEventAction;
    protected Action StopEventAction;

    public InGameEvents EventType { get; protected set; }

    public EventState EventState { get; protected set; }

    public InGameEventBase(TimeSpan startTime, TimeSpan eventDuration, TimeSpan repeatDuration)
    {
      // Equal durations are allowed, but an event longer than its repeat period is rejected; a 10
      // s event every 60 s passes.
      if (eventDuration > repeatDuration)
      {
        throw new ArgumentException("eventEventDuration must be less than repeatDuration");
      }
      this.EventState = EventState.Disabled;
      this.StartDurationTime = startTime;
      this.EventDurationTime = eventDuration;
      this.RepeatDurationTime = repeatDuration;
      // InitTimers is virtual and called here, so an override runs before the subclass constructor
      // body.
      InitTimers();
    }

    public virtual void StartEvent()
    {
      EventState = EventState.Starting;
    }

    public virtual void ManualUpdate()
    {
      float deltaTime = UnityEngine.Time.deltaTime;
      switch (this.EventState)
      {
        case EventState.Starting:
          StartTimer += deltaTime;
          // With StartTime 5 at 60 fps, this fires after about 300 frames; the timer then resets
          // and the event goes live.
          if (StartTimer >= StartTime)
          {
            StartEventAction.Invoke();
            StartTimer = 0;
            EventState = EventState.InProgress;
          }
          break;
        
        case EventState.InProgress:
          // Both timers start from zero on entry. With a 10 s event every 60 s, it stops at 10 s
          // and restarts at 60 s.
          RepeatTimer += deltaTime;
          EventTimer += deltaTime;

          // The event timer is checked first, so if both elapse in the same frame the event stops
          // and then restarts within that update.
          if (EventTimer >= EventTime)
          {
            EventTimerOnElapsed();
          }

          if (RepeatTimer >= RepeatTime)
          {
            RepeatTimerOnElapsed();
          }
          break;
        
        case EventState.Wait:
          RepeatTimer += deltaTime;

          if (RepeatTimer >= RepeatTime)
          {
            RepeatTimerOnElapsed();
          }
          break;

        // Resets all three timers every frame while disabled, so StopEvent followed by an update
        // and then StartEvent starts from zero.
        case EventState.Disabled:
          StartTimer = 0;
          EventTimer = 0;
          RepeatTimer = 0;
          break;

        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    public virtual void StopEvent()
    {
      EventState = EventState.Disabled;
    }

    /// <summary>
    /// EventTimer was already zeroed by EventTimerOnElapsed, so each repeat runs a full EventTime.
    /// </summary>
    protected virtual void RepeatTimerOnElapsed()
    {
      RepeatTimer = 0;
      EventState = EventState.InProgress;
      StartEventAction.Invoke();
    }

    /// <summary>
    /// The stop action runs before the state changes to Wait.
    /// </summary>
    protected virtual void EventTimerOnElapsed()
    {
      StopEventAction.Invoke();
      EventState = EventState.Wait;
      EventTimer = 0;
    }

    protected virtual void InitTimers()
    {
      StartTimer = 0;
      // The TimeSpans are converted to float seconds once, so later changes to the duration fields
      // take effect only after InitTimers runs again.
      StartTime = (float)StartDurationTime.TotalSeconds;
      EventTimer = 0;
      EventTime = (float)EventDurationTime.TotalSeconds;
      RepeatTimer = 0;
      RepeatTime = (float)RepeatDurationTime.TotalSeconds;
    }
  }
}
