// Stand-in for Unity.Services.Analytics (Unity Gaming Services, not rebuilt): events are kept in memory
// (UnityStandIn.OnlineServices.AnalyticsEvents) and logged, not sent.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Unity.Services.Analytics
{
    public interface IAnalyticsService
    {
        void StartDataCollection();

        void RecordEvent(CustomEvent e);

        void Flush();
    }

    public static class AnalyticsService
    {
        public static IAnalyticsService Instance => Local;

        internal static LocalAnalyticsService Local { get; } = new LocalAnalyticsService();
    }

    /// <summary>A custom event: a name and its parameters (a collection initialiser adds them).</summary>
    public class CustomEvent : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

        public CustomEvent(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public object this[string key]
        {
            get { return m_Parameters[key]; }
        }

        public void Add(string key, object value)
        {
            m_Parameters[key] = value;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return m_Parameters.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return Name + " {" + string.Join(", ", m_Parameters.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }

    internal sealed class LocalAnalyticsService : IAnalyticsService
    {
        internal readonly List<CustomEvent> events = new List<CustomEvent>();

        internal bool collecting;

        public void StartDataCollection()
        {
            collecting = true;
        }

        /// <summary>Recorded and logged while data collection runs; dropped before StartDataCollection, as Unity does.</summary>
        public void RecordEvent(CustomEvent e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }
            if (!collecting)
            {
                return;
            }
            events.Add(e);
            UnityEngine.Debug.Log("[Analytics] " + e);
        }

        /// <summary>
        /// Flush does nothing in this stub, while Unity Analytics sends the buffered events to the
        /// service at once; here recorded events only stay in the events list.
        /// </summary>
        public void Flush()
        {
        }
    }
}
