// Stand-in for RotaryHeart's SerializableDictionary: a [Serializable] Dictionary, so Instantiate
// (Cloner.cs) copies it by entries as Unity serializes it.
using System;
using System.Collections.Generic;

namespace RotaryHeart.Lib.SerializableDictionary
{
    [Serializable]
    public class SerializableDictionaryBase<TKey, TValue> : Dictionary<TKey, TValue> { }
}
