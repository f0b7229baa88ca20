using System.Collections.Generic;

/// <summary>
/// Two layers's Dictionary.
///     can dynamic add a Dictionary in Dictionary
/// </summary>
/// <typeparam name="T1">N0.1 key</typeparam>
/// <typeparam name="T2">N0.2 key</typeparam>
/// <typeparam name="T3">value</typeparam>
public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public MultiKeyDictionary()
    {
    }

    /// <summary>
    /// Hides the base indexer and has no setter. Reading a missing key adds an empty inner
    /// dictionary, so lookups grow the outer dictionary. Code that reaches this through a
    /// base-typed reference gets the base indexer, which throws on a missing key.
    /// </summary>
    public new Dictionary<T2, T3> this[T1 key]
    {
        get
        {
            if( !ContainsKey( key ) )
            {
                Add( key, new Dictionary<T2, T3>() );
            }
            Dictionary<T2, T3> val;
            TryGetValue( key, out val );
            return val;
        }
    }

    /// <summary>
    /// Unlike the indexer, this does not add an entry for a missing key1. A stored null inner
    /// dictionary also counts as absent.
    /// </summary>
    public bool ContainsKey( T1 key1, T2 key2 )
    {
        Dictionary<T2, T3> nestedDict;
        TryGetValue( key1, out nestedDict );
        if( null == nestedDict )
        {
            return false;
        }
        return nestedDict.ContainsKey( key2 );
    }
}
