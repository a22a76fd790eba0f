/*
 * Carries one hit from attacker to target: damage, crit, weapon, whether it came from a skill, an
 * optional per-target callback, and extra float attributes keyed by int ids. DamageInfo is the
 * damage and crit pair returned by calcReleaseDamage.
 */
using UnityEngine;
using System.Collections.Generic;
using ralderix;
using System;
namespace BraleVex 
{
public class AttackInfo
{
    public GameCharacterController killer;

    public BigNumberAlpha damage;
    public bool crit;

    public bool fromSkill;

    public AttackData weapon;
    public Action<GameCharacterController> hitTargetAction;

    /// <summary>
    /// Extra hit attributes keyed by ids such as the ATTR and ATTR_TAG constants. An absent id
    /// reads as 0.
    /// </summary>
    private Dictionary<int, float> atts;

    public static class ATTR
    {
        public const int STUN = AttributeType.STUN;
        public const int STUN_DURATION = AttributeType.STUN_DURATION;
    }

    public static class ATTR_TAG
    {
        public const int BLEED_PERCENT_PER_SECOND = IDs.ATT_SKILL_BLEEDING_CHANCE;
        public const int BLEED_DURATION = IDs.ATT_COMMON_EFFECT_DURATION;
    }
    public AttackInfo()
    {
        this.atts = new Dictionary<int, float>();
    }

    /// <summary>
    /// TryGetValue leaves result at 0 for an absent id, so missing attributes read as zero.
    /// </summary>
    public float GetAttribuleValue(int pId)
    {

        float result;
        this.atts.TryGetValue(pId, out result);
        return result;
    }

    /// <summary>
    /// Inserts or overwrites the value, and returns this for chaining.
    /// </summary>
    public AttackInfo SetAttribuleValue(int pId, float pValue)
    {

        float num;
        if (this.atts.TryGetValue(pId, out num))
        {
            this.atts[pId] = pValue;
        }
        else
        {
            this.atts.Add(pId, pValue);
        }
        return this;
    }

    /// <summary>
    /// Adds to the current value, which starts from 0 for an absent id: adding 2 and then 3 leaves
    /// 5.
    /// </summary>
    public AttackInfo AddAttribuleValue(int pId, float pAddition)
    {

        this.SetAttribuleValue(pId, this.GetAttribuleValue(pId) + pAddition);
        return this;
    }
}
public struct DamageInfo
{
    public BigNumberAlpha damage;
    public bool crit;

    public DamageInfo(BigNumberAlpha pDamage, bool pCrit)
    {
        this.damage = pDamage;
        this.crit = pCrit;
    }
}
}
