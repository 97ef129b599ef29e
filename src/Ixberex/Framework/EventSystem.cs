/*
 * Integer-keyed events are routed to registered OnEvent handlers. Any IConvertible key, usually a
 * value of CreditEventID, EngineEventID or SDKEventID, is converted to an int. All enums therefore
 * share one key space and are kept apart by their starting values 1000, 2000 and 3000. A handler
 * is listed at most once per key. Send calls the handlers in the order they were registered,
 * passing the numeric id and the params array.
 */
using System;
using System.Collections.Generic;

namespace Ixberex
{
    public delegate void OnEvent(int key, params object[] param);

    public enum EngineEventID
    {
        BackKeyDown = 1000,
    }

    public enum SDKEventID
    {
        OnMixViewViewClicked = 2000,
    }

    public class EventSystem : TSingleton<EventSystem>
    {
        private readonly Dictionary<int, List<OnEvent>> m_Listeners = new Dictionary<int, List<OnEvent>>();

        public void Register<T>(T key, OnEvent fun) where T : IConvertible
        {
            if (fun == null)
            {
                return;
            }
            // For an enum this gives its underlying number. CreditEventID.OnCreditMissionVerified
            // counts up from 3000 to 3003.
            int id = key.ToInt32(null);
            List<OnEvent> list;
            if (!m_Listeners.TryGetValue(id, out list))
            {
                list = new List<OnEvent>();
                m_Listeners.Add(id, list);
            }
            // Delegate equality compares target and method, so registering the same handler twice
            // keeps one entry.
            if (!list.Contains(fun))
            {
                list.Add(fun);
            }
        }

        public void UnRegister<T>(T key, OnEvent fun) where T : IConvertible
        {
            List<OnEvent> list;
            if (m_Listeners.TryGetValue(key.ToInt32(null), out list))
            {
                // Removing a handler that was never added, or under a key with no list, does
                // nothing.
                list.Remove(fun);
            }
        }

        public void Send<T>(T key, params object[] param) where T : IConvertible
        {
            int id = key.ToInt32(null);
            List<OnEvent> list;
            if (!m_Listeners.TryGetValue(id, out list) || list.Count == 0)
            {
                return;
            }
            // Handlers may register or unregister while the event is being sent; one removed
            // meanwhile is not called.
            OnEvent[] snapshot = list.ToArray();
            for (int i = 0; i < snapshot.Length; i++)
            {
                if (list.Contains(snapshot[i]))
                {
                    // Handlers get the int id, not the enum value they were sent with.
                    snapshot[i](id, param);
                }
            }
        }
    }
}
