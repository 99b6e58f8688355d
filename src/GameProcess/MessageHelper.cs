/*
 * Named broadcast messages: AddListener chains listeners for each name into one multicast
 * delegate, and BroadcastMsg invokes that chain synchronously and does nothing for a name without
 * listeners.
 */
using System;
using System.Collections.Generic;

namespace GameProcess
{
    /// <summary>
    /// 消息广播
    /// </summary>
    public static class MessageHelper
    {
        static readonly Dictionary<string, Action> Listeners = new Dictionary<string, Action>();

        public static void AddListener(string name, Action listener)
        {
            Listeners.TryGetValue(name, out var listeners);
            // TryGetValue leaves null for a new name, and null plus a listener is that listener;
            // adding the same listener twice makes it run twice.
            Listeners[name] = listeners + listener;
        }

        public static void BroadcastMsg(string name)
        {
            Action listeners;
            if (Listeners.TryGetValue(name, out listeners))
            {
                listeners();
            }
        }
    }
}
