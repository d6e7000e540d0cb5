/*
 * Keeps the game clock as seconds into the current day plus a count of whole days, both settable
 * from a save. ManualUpdate advances the seconds and rolls a full cycle into the day count, while
 * hours, minutes and the month are worked out from these two values on every read. Constructing it
 * loads its settings and makes it the static Instance.
 */
using System;
using System.Collections.Generic;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Controllers.World
{
    /// <summary>
    /// The game clock from Data/game_time.json: a game day lasts the full cycle time in real
    /// seconds; days make months of the calendar. A new day fires OnNewDayStartAction.
    /// </summary>
    public class GameTimeController
    {
        private readonly float _fullCycleTime;
        private readonly int _daysInMonth;
        private readonly List<MonthData> _months = new List<MonthData>();

        private float _cycleTime;
        private int _gameDay;

        public Action OnNewDayStartAction;

        public static GameTimeController Instance { get; private set; }

        public GameTimeController()
        {
            var data = new JSONObject(Resources.Load<TextAsset>("Data/game_time").text);
            _fullCycleTime = data.GetFloatField("full_cycle_time");
            _cycleTime = data.GetFloatField("start_cycle_time");
            _daysInMonth = data.GetIntField("days_in_month");
            foreach (var month in data["months"].list)
            {
                _months.Add(new MonthData(month));
            }

            // Instance is set only after every field is loaded, and each new controller replaces
            // the one before.
            Instance = this;
        }

        public int Hours
        {
            get { return (int)(GetDayNightCycleSmoothPercent() * 24f); }
        }

        public int Minutes
        {
            // Example: with a full cycle of 1200 and a cycle time of 650, the share is about
            // 0.5417, so Hours is 13 and Minutes is (int)780 % 60 = 0.
            get { return (int)(GetDayNightCycleSmoothPercent() * 24f * 60f) % 60; }
        }

        public string MonthName
        {
            get { return GetCurrentMonthData().Name; }
        }

        public MonthData GetCurrentMonthData()
        {
            // Days map to months and wrap around the year: with 30 days a month and 12 months, day
            // 365 gives 365 / 30 = 12, and 12 % 12 = 0, the first month.
            return _months[_gameDay / _daysInMonth % _months.Count];
        }

        public float GetCurrentCycleTime()
        {
            return _cycleTime;
        }

        public void SetCurrentCycleTime(float cycleTime)
        {
            // No range check is made here; a value at or past the full cycle is rolled over, once,
            // at the next ManualUpdate.
            _cycleTime = cycleTime;
        }

        public int GetCurrentGameDay()
        {
            return _gameDay;
        }

        public void SetCurrentGameDay(int gameDay)
        {
            _gameDay = gameDay;
        }

        public float GetFullCycleTime()
        {
            return _fullCycleTime;
        }

        /// <summary>
        /// The share of the day gone, from 0 at midnight to 1.
        /// </summary>
        public float GetDayNightCycleSmoothPercent()
        {
            return _cycleTime / _fullCycleTime;
        }

        public void ManualUpdate(float deltaTime)
        {
            _cycleTime += deltaTime;
            if (_cycleTime >= _fullCycleTime)
            {
                // Subtracting keeps the overshoot, so a tick that crosses midnight lands a little
                // past 0 rather than at 0.
                _cycleTime -= _fullCycleTime;
                _gameDay++;
                if (OnNewDayStartAction != null)
                {
                    OnNewDayStartAction();
                }
            }
        }
    }
}
