/*
 * Keeps one character's list of timed effects and routes every change through it. startEffect
 * first asks findEffect for an active effect with the same cast source and id; it restarts that
 * one, or else creates a new one with EffectFactory.create, adds it to the list and starts it.
 * onManagedUpdate ticks each effect. It drops those whose update returns false and tells the
 * character which id changed. reset swaps the list out before stopping each old effect.
 */
using System.Collections.Generic;

namespace BraleVex
{
    /// <summary>
    /// The timed effects on one character: started and removed by source and id, ticked by the character's
    /// battle update; a value by id is the sum of the effects of that id and the character's passive skills.
    /// </summary>
    public class DurationEffectManager
    {
        private GameCharacterController mCharacter;
        private List<DurationEffect> mEffects = new List<DurationEffect>();

        public DurationEffectManager(GameCharacterController pCharacter)
        {
            mCharacter = pCharacter;
        }

        /// <summary>
        /// Starts an effect, or restarts the one the same source cast with that id.
        /// </summary>
        public DurationEffect startEffect(object pCastSource, int pId, float pDuration, float pPower)
        {
            // Only an active effect counts as a match. An ended one with the same source and id is
            // not reused, and a new effect is created beside it.
            DurationEffect lEffect = findEffect(pCastSource, pId);
            if (lEffect != null)
            {
                lEffect.restart(pDuration, pPower);
                return lEffect;
            }
            lEffect = EffectFactory.create(pId);
            // The effect is added before start, so it is already in the list while start runs.
            mEffects.Add(lEffect);
            lEffect.start(mCharacter, pCastSource, pId, pDuration, pPower);
            return lEffect;
        }

        public bool removeEffect(object pCastSource, int pId)
        {
            DurationEffect lEffect = findEffect(pCastSource, pId);
            if (lEffect != null)
            {
                mEffects.Remove(lEffect);
                lEffect.stopEffect();
                return true;
            }
            return false;
        }

        public void onManagedUpdate(float pSecondsElapsed)
        {
            // Walking backwards lets the effect at i be removed without skipping the one before
            // it.
            for (int i = mEffects.Count - 1; i >= 0; --i)
            {
                // an effect's tick may kill the character, which clears the list
                if (i >= mEffects.Count)
                {
                    continue;
                }
                DurationEffect lEffect = mEffects[i];
                if (!lEffect.onManagedUpdate(pSecondsElapsed))
                {
                    // The effect is removed before the character is told. getEffectValue for that
                    // id no longer counts it when onEffectChange runs.
                    mEffects.Remove(lEffect);
                    lEffect.stopEffect();
                    mCharacter.onEffectChange(lEffect.getId());
                }
            }
        }

        public void reset()
        {
            // The list is swapped for a new one first, so anything stopEffect does to this manager
            // touches the empty list, not the one being looped over.
            List<DurationEffect> lEffects = mEffects;
            mEffects = new List<DurationEffect>();
            for (int i = 0; i < lEffects.Count; i++)
            {
                lEffects[i].stopEffect();
            }
        }

        public float getEffectValue(int pId)
        {
            // Example: two active effects of the id worth 3 and 2, plus skills giving 5, return
            // 10.
            float lValue = 0;
            foreach (DurationEffect lEffect in getActiveEffects(pId))
            {
                lValue += lEffect.getEffectValue();
            }
            // A character without a skill controller gets only the timed effects' sum.
            SkillController lSkills = mCharacter.getSkillController();
            if (lSkills != null)
            {
                lValue += lSkills.getEffectValue(pId);
            }
            return lValue;
        }

        public bool hasActiveEffect(int pId)
        {
            return getActiveEffects(pId).Count > 0;
        }

        public List<DurationEffect> getActiveEffects(int pId)
        {
            // Builds a new list on every call, so callers can keep or change it without touching
            // mEffects; inactive effects still in the list are skipped.
            List<DurationEffect> lEffects = new List<DurationEffect>();
            for (int i = 0; i < mEffects.Count; i++)
            {
                if (mEffects[i].isActive() && mEffects[i].getId() == pId)
                {
                    lEffects.Add(mEffects[i]);
                }
            }
            return lEffects;
        }

        public List<DurationEffect> getEffectList()
        {
            // Returns the live list, not a copy. After reset swaps in a new list, a reference
            // taken earlier no longer follows the manager.
            return mEffects;
        }

        private DurationEffect findEffect(object pCastSource, int pId)
        {
            for (int i = 0; i < mEffects.Count; i++)
            {
                if (mEffects[i].isActive() && mEffects[i].isCastBy(pCastSource, pId))
                {
                    return mEffects[i];
                }
            }
            return null;
        }
    }
}
