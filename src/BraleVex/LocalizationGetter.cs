/*
 * Wraps a localization key with a fallback string and resolves the key's index once per instance;
 * it also offers a static per-key index cache for one-off lookups.
 */
using System.Collections.Generic;

namespace BraleVex
{
    public class LocalizationGetter
    {
        public string key;
        public string defaultStr;

        private bool mCheckKey = false;
        private int mIndex = -1;

        public LocalizationGetter(string pKey, string pDefault)
        {
            key = pKey;
            defaultStr = pDefault;
        }

        public string Get()
        {
            if (!mCheckKey)
            {
                // The index is resolved only on the first call, so a key left at -1 returns
                // defaultStr on every later call.
                Localization.Get(key, ref mIndex);
                mCheckKey = true;
            }

            if (mIndex == -1)
            {
                return defaultStr;
            }

            // Turns literal backslash-n sequences in the stored text into real line breaks;
            // GetCached does not do this.
            return Localization.Get(mIndex).Replace("\\n", "\n");
        }

        /// <summary>
        /// Shared by all callers; a cached index of -1 makes later calls for that key return the
        /// key itself.
        /// </summary>
        static Dictionary<string, int> cachedTexts = new Dictionary<string, int>();

        public static string GetCached(string pKey)
        {
            if (cachedTexts.ContainsKey(pKey))
            {
                var id = cachedTexts[pKey];
                if (id != -1)
                {
                    return Localization.Get(id);
                }
                return pKey;
            }

            var index = -1;
            var text = Localization.Get(pKey, ref index);
            cachedTexts.Add(pKey, index);
            return text;
        }
    }
}
