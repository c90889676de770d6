// Host side of the Unity Gaming Services stand-ins (not part of Unity): what the player and the tests read or seed.
using System.Collections.Generic;
using Unity.Services.Analytics;

namespace UnityStandIn
{
    public static class OnlineServices
    {
        /// <summary>Every CustomEvent recorded while data collection ran, in order.</summary>
        public static IReadOnlyList<CustomEvent> AnalyticsEvents
        {
            get { return AnalyticsService.Local.events; }
        }
    }
}
