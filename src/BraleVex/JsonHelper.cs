using System;
using System.Collections.Generic;
using UnityEngine;

namespace BraleVex
{
    // Reads the data files, each a top-level JSON array of definitions, through JsonUtility (which reads an
    // object only): the array is wrapped as the one field of an object.
    public static class JsonHelper
    {
        [Serializable]
        private class Wrapper<T>
        {
            public List<T> items;
        }

        public static List<T> getJsonList<T>(string pJson)
        {
            // Null or empty text gives an empty list, never null.
            if (string.IsNullOrEmpty(pJson))
            {
                return new List<T>();
            }
            // For example, [1,2] becomes {"items":[1,2]}, the shape Wrapper<T> reads.
            Wrapper<T> tWrapper = JsonUtility.FromJson<Wrapper<T>>("{\"items\":" + pJson + "}");
            // A parse that yields no items also gives an empty list.
            return tWrapper != null && tWrapper.items != null ? tWrapper.items : new List<T>();
        }

        public static T[] getJsonArray<T>(string pJson)
        {
            return getJsonList<T>(pJson).ToArray();
        }
    }
}
