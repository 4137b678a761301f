/*
 * Tracks one cell through a shuffle: the element it held, the element assigned to it (null until
 * assigned) and the keys it may still take. AddAvailyableKey refuses duplicates and reports false
 * when a key is already present.
 */
using System.Collections.Generic;

public class ShuffleInfo
{
    public ElementModel oldElement;
    public ElementModel newElement;
    public List<string> availyableKey = new List<string>();

    public ShuffleInfo(ElementModel oldElement_)
    {
        oldElement = oldElement_;
    }

    public bool AddAvailyableKey(string key)
    {
        if(availyableKey.Exists(x=>x.CompareTo(key)==0))
        {
            return false;
        }

        availyableKey.Add(key);
        return true;
    }

    /// <summary>
    /// Removes only the first equal key and returns false when the key is absent.
    /// </summary>
    public bool RemoveAvailyableKey(string key)
    {
        for(int c=0;c < availyableKey.Count;++c)
        {
            if(availyableKey[c].CompareTo(key) == 0)
            {
                availyableKey.RemoveAt(c);
                return true;
            }
        }

        return false;
    }
}
