// Stand-in for AYellowpaper.SerializedCollections.SerializedDictionary (Serialized Dictionary package, not rebuilt):
// a Dictionary that Unity could serialise.
using System;
using System.Collections.Generic;

namespace AYellowpaper.SerializedCollections
{
    [Serializable]
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public SerializedDictionary()
        {
        }
    }
}
