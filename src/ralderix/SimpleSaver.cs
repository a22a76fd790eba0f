/*
 * Reads and writes named settings through Unity's PlayerPrefs with one shared static instance. Set
 * changes the stored values, and Save writes them out with PlayerPrefs.Save.
 */
using UnityEngine;

namespace ralderix
{
    /// <summary>Settings kept by name (music, sound, notifications, synced user id) through PlayerPrefs.</summary>
    public class SimpleSaver
    {
        public static SimpleSaver instance = new SimpleSaver();

        public string Get(string pKey, string pDefault)
        {
            return PlayerPrefs.GetString(pKey, pDefault);
        }

        public bool GetBool(string pKey, bool pDefault)
        {
            // Bools are stored as 1 or 0; any non-zero int reads as true, and a missing key gives
            // pDefault.
            return PlayerPrefs.GetInt(pKey, pDefault ? 1 : 0) != 0;
        }

        public void Set(string pKey, string pValue)
        {
            PlayerPrefs.SetString(pKey, pValue);
        }

        public void Set(string pKey, bool pValue)
        {
            PlayerPrefs.SetInt(pKey, pValue ? 1 : 0);
        }

        public void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
