/*
 * Runs callbacks after a delay counted in GameMain logic frames rather than in real time. Schedule
 * converts seconds to a frame count with TimeHelper and stores an end frame. OnLogicLoop fires and
 * removes every unit whose end frame has been reached. A non-empty key makes a unit replaceable:
 * scheduling again with the same key reuses that unit, moving its end frame and callback, and
 * UnSchedule removes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace LanteVik
{
    public class LogicScheduler
    {
        private class ScheduleUnit
        {
            public int endFrameIndex;
            public Action callback;
            public string key;
        }

        private int currLogicLoopIndex;
        private List<ScheduleUnit> mScheduleList = new List<ScheduleUnit>();
        private ScheduleUnit tempScheduleUnit;
        GameMain gameMain = GameMain.instance;
        public void OnLogicLoop(int logicFrameIndex = 0)
        {
            if (gameMain == null)
            {
                gameMain = GameMain.instance;
            }
            currLogicLoopIndex = gameMain.logicLoopIndex;
            // The index only advances when a unit stays, because Remove shifts the next unit into
            // slot i.
            for (int i = 0; i < mScheduleList.Count;)
            {
                tempScheduleUnit = mScheduleList[i];
                if (currLogicLoopIndex >= tempScheduleUnit.endFrameIndex)
                {
                    // The unit leaves the list before its callback runs, so a callback that
                    // schedules again with its own key gets a unit of its own.
                    mScheduleList.Remove(tempScheduleUnit);
                    if (tempScheduleUnit.callback != null)
                    {
                        // The loop rereads Count on each pass, so a unit that a callback schedules
                        // is also checked in this same pass and fires now if it is already due.
                        tempScheduleUnit.callback();
                    }
                }
                else
                {
                    i++;
                }
            }
        }

        public void Schedule(Action callback, float delay, string key)
        {
            if (callback == null)
            {
                return;
            }
            ScheduleUnit unit = null;
            // Only keyed units are looked up. An empty key always adds a new unit, so repeated
            // schedules with empty keys accumulate.
            if (key != string.Empty)
            {
                foreach (ScheduleUnit item in mScheduleList)
                {
                    if (item.key == key)
                    {
                        unit = item;
                        break;
                    }
                }
            }
            if (unit == null)
            {
                unit = new ScheduleUnit();
                mScheduleList.Add(unit);
            }
            // The delay counts from the current logic loop index; for example, index 100 with a
            // delay worth 30 frames ends at 130.
            unit.endFrameIndex = GameMain.instance.logicLoopIndex + TimeHelper.TotalCaculateLogicFrameCount(delay);
            unit.callback = callback;
            unit.key = key;
        }

        public void UnSchedule(string key)
        {
            // Units with an empty key cannot be removed by key, and only the first matching unit
            // is removed.
            if (key == string.Empty)
            {
                return;
            }
            for (int i = 0, length = mScheduleList.Count; i < length; i++)
            {
                ScheduleUnit unit = mScheduleList[i];
                if (unit.key == key)
                {
                    mScheduleList.RemoveAt(i);
                    break;
                }
            }
        }
    }
}
