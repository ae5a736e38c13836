/*
 * Two-level dictionary that stores values under a pair of keys, an outer key leading to an inner
 * dictionary.
 */
using System.Collections.Generic;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    
    /// <summary>
    /// Reading a missing outer key creates and stores an empty inner dictionary instead of
    /// throwing.
    /// </summary>
    public new Dictionary<T2, T3> this[T1 key] 
    {
        get
        {
            if(!base.ContainsKey(key))
                base.Add(key, new Dictionary<T2, T3>());
            Dictionary<T2,T3> dictT2T3;
            TryGetValue(key, out dictT2T3);
            return dictT2T3;
        }
    }

    /// <summary>
    /// Checks both keys without adding anything, unlike the indexer.
    /// </summary>
    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2,T3> dictT2T3;
        TryGetValue(key1, out dictT2T3);
        if (dictT2T3 == null)
        {
            return false;
        }

        return dictT2T3.ContainsKey(key2);
    }
}
