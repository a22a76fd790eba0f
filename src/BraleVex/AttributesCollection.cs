/*
 * Provides attribute definitions (id, name, short description) from a singleton asset loaded from
 * Resources/Collection/AttributesCollection. The first read of instance loads the asset and fills
 * its array by parsing the JSON text at Data/Attributes, so parsing runs once for each cached
 * instance.
 */
using System;
using UnityEngine;

namespace BraleVex
{
    [Serializable]
    public class AttributeDefinition
    {
        public int id;
        public string name;
        public string shortDesc;
    }

    [CreateAssetMenu(fileName = "AttributesCollection", menuName = "Assets/Scriptable Objects/Create Attributes Collection")]
    public class AttributesCollection : ScriptableObject
    {
        private static AttributesCollection mInstance;
        public static AttributesCollection instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = Resources.Load<AttributesCollection>("Collection/AttributesCollection");
                    mInstance.ParseFromData();
                }
                return mInstance;
            }
        }
        public AttributeDefinition[] attributes;
        public void ParseFromData()
        {
            string _json = ParserUtils.getTextContent("Data/Attributes");
            attributes = JsonHelper.getJsonArray<AttributeDefinition>(_json);
        }

        /// <summary>
        /// Scans the singleton's array, not this object's own, in order and returns the first entry
        /// with a matching id, or null when none matches.
        /// </summary>
        public AttributeDefinition Get(int pId)
        {
            foreach (AttributeDefinition _att in instance.attributes)
            {
                if (_att.id == pId)
                {
                    return _att;
                }
            }
            return null;
        }
    }
}
