/*
 * A serializable enemy record: id, name, type number and parsed attributes.
 */
using System;
using System.Collections.Generic;

namespace BraleVex
{
    /// <summary>One row of Data/Enemies.</summary>
    [Serializable]
    public class EnemyDataHelper
    {
        public int ID;
        public string Name;
        public int Type;
        public List<AttributeParse> Attributes;
    }
}
