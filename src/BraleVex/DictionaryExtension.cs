/*
 * Keeps integer tallies in a Dictionary with keys of any type. Plus adds to a key, creating it if
 * missing. Minus subtracts from a key. An optional removeZero flag drops an entry whose count
 * lands on exactly zero. Every call logs the whole dictionary through Unity's Debug.Log.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BraleVex
{
    public static class DictionaryExtension
    {
        public static void Plus<T>(this Dictionary<T, int> dict, T key, int value, bool removeZero = false)
        {
            if (dict.ContainsKey(key))
            {
                dict[key] += value;
                // Zero is checked only for a key that already existed, so a new key added with
                // value 0 stays in the dictionary.
                if (removeZero && dict[key] == 0)
                {
                    dict.Remove(key);
                }
            }
            else
            {
                dict.Add(key, value);
            }

            Debug.Log("dict: " + string.Join(", ", dict));
        }

        public static void Plus<T>(this Dictionary<T, int> dict, Dictionary<T, int> dict2, bool removeZero = false)
        {
            foreach (KeyValuePair<T, int> entry in dict2)
            {
                if (dict.ContainsKey(entry.Key))
                {
                    dict[entry.Key] += entry.Value;
                }
                else
                {
                    dict.Add(entry.Key, entry.Value);
                }

                // The zero check here runs after both branches, unlike the single-key overload. An
                // unmatched dict2 entry with value 0 is added and then removed straight away.
                if (removeZero && dict[entry.Key] == 0)
                {
                    dict.Remove(entry.Key);
                }
            }
            Debug.Log("dict: " + string.Join(", ", dict));
        }

        public static void Minus<T>(this Dictionary<T, int> dict, T key, int value, bool removeZero = false)
        {
            if (dict.ContainsKey(key))
            {
                dict[key] -= value;
                if (removeZero && dict[key] == 0)
                {
                    dict.Remove(key);
                }
            }
            else
            {
                // A missing key is only logged, so Minus never creates keys or negative entries.
                Debug.Log("Key " + key + " not found");
            }

            Debug.Log("dict: " + string.Join(", ", dict));
        }

        public static void Plus<T>(this Dictionary<T, List<int>> dict, T key, int value)
        {
        }
    }
}
