/*
 * Holds public, inspector-visible fields for one character, grouped under Stats, Effect and Battle
 * headers. The stats are kept as display strings rather than numbers. None of the methods here
 * write to the public fields.
 */
using System.Collections.Generic;
using UnityEngine;
namespace BraleVex
{
    public class CharacterDebugController : MonoBehaviour
    {
        public bool showDebug;
        public bool debugEffect;
        [Header ("*Stats*")]
        public string characterState;
        public GameCharacterType characterType;
        public int level;
        /// <summary>
        /// Values are kept as display strings, so anything filling them must format the numbers
        /// first.
        /// </summary>
        public string hp;
        public string maxhp;
        public string meleeWeapon;
        public string rangeWeapon;
        public string moveSpeed;
        public string armor;
        public string resistance;


        [Header ("*Effect*")]
        public float evasion;
        public float blockPercentage;
        public float stunChance;

        string[] states = new string[] { "IDLE", "MOVE", "ATTACK", "DIE", "BLOCK", "STORE", "SKILL", "RETREAT", "WIN" };
        [Header ("*Battle*")]
        public Vector2 velocity;
        public Vector2 standingPoint;

        public string counter;
        public bool canBeTarget;
        GameCharacterController mTarget;

        public bool insideGameView;

        public string currentWeaponType;

        public int currentZOrder;

        public List<string> effect;
        public List<string> skills;

        System.Text.StringBuilder mEffectBuilder;
        System.Text.StringBuilder mSkillBuilder;
        /// <summary>
        /// Unity's Destroy removes the component only after the current update, so the assignment
        /// to mTarget below still runs on this instance.
        /// </summary>
        public void init (GameCharacterController pTarget)
        {
            Destroy (this);
            mTarget = pTarget;
        }

        /// <summary>
        /// Empty per-frame hook; the debug fields are never refreshed from mTarget here.
        /// </summary>
        public void onManagedUpdate (float pSecondsElapsed)
        {
        }
    }
}
