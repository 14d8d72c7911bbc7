// Working replacement for com.spacepuppy.Collections.SerializableDictionaryBase: a plain Dictionary that Unity-style serializers can carry.
using System;
using System.Collections.Generic;

namespace com.spacepuppy.Collections
{
    [Serializable]
    public class SerializableDictionaryBase<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
