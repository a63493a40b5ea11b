// Stand-in for the analytics service (GameAnalyticsSDK): keeps the events it was sent, in order,
// and logs them. Nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined, Start, Complete, Fail }

    public static class GameAnalytics
    {
        /// <summary>The events sent since the last Engine.Reset, in order.</summary>
        public static readonly List<string> events = new List<string>();

        public static void Initialize() => Send("Initialize");

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01) =>
            Send("Progression " + progressionStatus + " " + progression01);

        public static void NewDesignEvent(string eventName, float eventValue) => Send("Design " + eventName + " " + eventValue);

        static void Send(string e)
        {
            events.Add(e);
            Debug.Log("Analytics: " + e);
        }
    }
}
