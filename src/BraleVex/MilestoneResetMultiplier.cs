/*
 * One stage threshold and multiplier pair from the reset milestone table.
 */
using System;
using UnityEngine;

namespace BraleVex
{
    [Serializable]
    public class MilestoneResetMultiplier
    {
        public int Stage;
        public float Value;
    }
}
