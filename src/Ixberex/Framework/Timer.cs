/*
 * Runs callbacks at fixed intervals on scaled or unscaled game time, driven by this singleton's
 * per-frame Update. Post2Really and Post2Scale queue an item due one interval after now and return
 * its id, and Cancel uses that id. Each frame, Update walks a copy of the list and delivers every
 * tick that has come due. An item is removed as soon as its last counted tick is reached, before
 * that tick's callback runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// Calls back every interval seconds with the tick number 1, 2, ...; count -1 (or 0) repeats
    /// for ever. Ticks missed by a long frame are all delivered in that frame.
    /// </summary>
    public class Timer : TMonoSingleton<Timer>
    {
        /// <summary>
        /// Per-timer state: tick counts delivered calls, next is the absolute due time on the
        /// chosen clock, and dead stops delivery even from a snapshot taken before removal.
        /// </summary>
        private class TimerItem
        {
            public int id;
            public Action<int> callback;
            public float interval;
            public int count;
            public int tick;
            public float next;
            public bool unscaled;
            public bool dead;
        }

        /// <summary>
        /// Static, so ids stay unique across the process and start at 1.
        /// </summary>
        private static int s_NextId = 1;
        private readonly List<TimerItem> m_Items = new List<TimerItem>();

        public int Post2Really(Action<int> callback, float interval, int count)
        {
            return Post(callback, interval, count, true);
        }

        public int Post2Scale(Action<int> callback, float interval, int count)
        {
            return Post(callback, interval, count, false);
        }

        /// <summary>
        /// Marks the item dead as well as removing it, so cancelling from inside a callback also
        /// stops the catch-up loop of the Update in progress. An unknown id does nothing.
        /// </summary>
        public void Cancel(int id)
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                if (m_Items[i].id == id)
                {
                    m_Items[i].dead = true;
                    m_Items.RemoveAt(i);
                }
            }
        }

        private int Post(Action<int> callback, float interval, int count, bool unscaled)
        {
            TimerItem item = new TimerItem();
            item.id = s_NextId++;
            item.callback = callback;
            item.interval = interval;
            item.count = count;
            item.unscaled = unscaled;
            // The first tick falls one interval after posting, never immediately.
            item.next = Now(unscaled) + interval;
            m_Items.Add(item);
            return item.id;
        }

        private static float Now(bool unscaled)
        {
            return unscaled ? Time.unscaledTime : Time.time;
        }

        private void Update()
        {
            // Iterates over a copy, so callbacks may post or cancel timers safely, and timers
            // posted during this frame wait for the next one.
            TimerItem[] items = m_Items.ToArray();
            for (int i = 0; i < items.Length; i++)
            {
                TimerItem item = items[i];
                // A small margin keeps float sums of frame times from missing a due tick.
                float now = Now(item.unscaled) + 0.0001f;
                // Catches up missed ticks. For example, with interval 0.5 posted at 10, a frame at
                // 11.6 delivers ticks 1, 2 and 3 (due 10.5, 11.0 and 11.5), leaving next at 12.0.
                while (!item.dead && now >= item.next)
                {
                    item.tick++;
                    item.next += item.interval;
                    // A count of 0 or less never ends the timer.
                    if (item.count > 0 && item.tick >= item.count)
                    {
                        item.dead = true;
                        m_Items.Remove(item);
                    }
                    if (item.callback != null)
                    {
                        item.callback(item.tick);
                    }
                    // A zero or negative interval would never advance next, so at most one tick
                    // per frame is delivered.
                    if (item.interval <= 0)
                    {
                        break;
                    }
                }
            }
        }
    }
}
