/*
 * Measures how long the game was away between sessions and keeps a running total of those offline
 * seconds, and also provides helpers for parsing text resources. OfflineGroup stores two persisted
 * stamps, uptime seconds and server seconds. onManagedUpdated refreshes both stamps about every
 * five seconds and saves them. postLoad and refreshOfflineSeconds measure the gap since the last
 * stamp and add it to a total, which getOfflineSeconds reads and can clear. ParserUtils loads a
 * text resource, optionally decrypts it, and splits it into numbers or parses it as a JSON array.
 */
using ralderix;
using System;
using UnityEngine;

namespace BraleVex
{
    public class OfflineGroup : DataGroup
    {
        /// <summary>
        /// Uptime stamp in whole seconds, held as a float. A stored value of zero or less makes
        /// calcOfflineSeconds skip the local measurement entirely.
        /// </summary>
        private FloatData mLastLocalSecondsUpdated;
        private LongData mLastServerSecondUpdated;
        private float mSecondsElapsed;

        /// <summary>
        /// Unconsumed offline total. It is not registered with addData, so it lives only in memory
        /// and starts at zero on each construction.
        /// </summary>
        private float mOfflineSeconds;

        public OfflineGroup(int pId) : base(pId)
        {
            mLastLocalSecondsUpdated = addData(FloatData.create(0));
            mLastServerSecondUpdated = addData(new LongData(1));
            mOfflineSeconds = 0;
        }

        public override void postLoad()
        {
            base.postLoad();
            mOfflineSeconds += calcOfflineSeconds();
        }

        public float getOfflineSeconds(bool pFlush)
        {
            float tmp = mOfflineSeconds;
            if (pFlush)
            {
                mOfflineSeconds = 0;
            }
            return tmp;
        }

        public void refreshOfflineSeconds()
        {
            mOfflineSeconds += calcOfflineSeconds();
        }

        /// <summary>
        /// Measures the local gap first, then replaces it with the server gap when both the stored
        /// and current server seconds are positive. Example: stored uptime 100 and current uptime
        /// 160 give 60, but stored server second 5000 and current 5200 return 200 instead. Only the
        /// server stamp is saved here; the new uptime stamp is set in memory and persists on the
        /// next save.
        /// </summary>
        private float calcOfflineSeconds()
        {
            var utils = RGame.getInstance().getTimeManager();
            float ret = 0;
            //local
            float prevLocalSeconds = mLastLocalSecondsUpdated.getValue();
            if (prevLocalSeconds > 0)
            {
                long currentLocalSeconds = utils.getMillisSinceBoot() / 1000;
                // If uptime has not grown past the stored stamp, the whole current uptime counts
                // as the gap: stored 500 and current 120 give 120.
                ret = currentLocalSeconds > prevLocalSeconds ? currentLocalSeconds - prevLocalSeconds : currentLocalSeconds;
                mLastLocalSecondsUpdated.setValue(currentLocalSeconds);
            }

            //server
            var prevServerSeconds = mLastServerSecondUpdated.getValue();
            if (prevServerSeconds > 0)
            {
                long currentServerSeconds = utils.getCurrentServerSeconds();
                if (currentServerSeconds > 0)
                {
                    float seconds = currentServerSeconds - prevServerSeconds;
                    mLastServerSecondUpdated.setValue(currentServerSeconds);
                    mLastServerSecondUpdated.save();
                    ret = seconds;
                }
            }

            return ret;
        }

        public void onManagedUpdated(float pSecondsElapsed)
        {
            this.mSecondsElapsed += pSecondsElapsed;
            // Triggers only when strictly more than five seconds have accumulated. The accumulator
            // is then reset to zero, and any excess is dropped rather than carried over.
            if (this.mSecondsElapsed > 5)//save every 5s
            {
                mSecondsElapsed = 0;
                var utils = RGame.getInstance().getTimeManager();
                var currentLocalSeconds = utils.getMillisSinceBoot() / 1000;
                var currentServerSeconds = utils.getCurrentServerSeconds();
                mLastLocalSecondsUpdated.setValue(currentLocalSeconds);
                // A non-positive server reading keeps the previous server stamp, so the next gap
                // is measured from the last valid reading.
                if (currentServerSeconds > 0)
                {
                    mLastServerSecondUpdated.setValue(currentServerSeconds);
                }
                save();
            }
        }
    }

    public class ParserUtils
    {
        public static string getTextContent(string pFilePath, bool pDecrypt = true)
        {
            TextAsset asset = Resources.Load<TextAsset>(pFilePath);
            if (asset != null)
            {
                string text = asset.text;
                // The text is read before the asset is unloaded. The asset is released whether or
                // not decryption follows.
                Resources.UnloadAsset(asset);
                if (pDecrypt)
                    return GameData.assetEncryption.decryptValue(text);
                else
                    return text;
            }
            Debug.LogWarning("Not Found file " + pFilePath);
            // A missing resource logs a warning and yields an empty string rather than null.
            return "";
        }

        public static int[] toIntArray(string pValue, char pSeparator)
        {
            string[] array = pValue.Split(pSeparator);
            int[] ret = new int[array.Length];
            for (int i = 0; i < array.Length; ++i)
            {
                // int.Parse uses the current culture and throws on an empty or non-numeric piece.
                // An empty input or a trailing separator therefore fails.
                ret[i] = int.Parse(array[i]);
            }
            return ret;
        }

        public static float[] toFloatArray(string pStr, char pSplash)
        {
            var strs = pStr.Split(pSplash);
            float[] array = new float[strs.Length];
            for (int i = 0; i < strs.Length; ++i)
            {
                // Invariant culture fixes '.' as the decimal point on any device locale: "1.5;2"
                // split on ';' gives [1.5, 2].
                array[i] = float.Parse(strs[i], System.Globalization.CultureInfo.InvariantCulture);
            }
            return array;
        }
        /** parse array content in a text file, call pParseAction for each item in the file*/
        public static void parser<T>(string pFilePath, Action<T> pParseAction)
        {
            // Decryption is on by default here, so the resource must be stored encrypted. Items
            // reach the action in array order.
            var defs = JsonHelper.getJsonArray<T>(getTextContent(pFilePath));
            for (int i = 0; i < defs.Length; ++i)
            {
                pParseAction(defs[i]);
            }
        }
    }
}
