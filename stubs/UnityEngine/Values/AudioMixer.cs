// Stand-in for UnityEngine.Audio.AudioMixer (Unity engine, not rebuilt): keeps the values set with SetFloat.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        /// <summary>True, with the value, when it was set.</summary>
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
