/*
 * Drives the list of skill behaviors equipped on one character. It keeps them in equip order and
 * passes each frame update, combat hook and subscribed game event on to the skills that report
 * themselves enabled. It also runs a casting countdown that ends with a cast-finished notice to
 * those skills, and shows a skill aura during a cast. init sets the animation controller and
 * subscribes four event handlers, which OnDestroy removes. equipSkill sets up each skill with
 * whatever character and animation controller are stored at that moment, so setCharacter and init
 * come before equipping. Subclasses supply refreshEquip.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

using ralderix;

namespace BraleVex
{
    /// <summary>
    /// attach to character
    /// take care all skills of character
    /// </summary>
    public abstract class SkillController : MonoBehaviour
    {
        /// <summary>
        /// Invoked by doSkillManual just before a manually triggered skill acts, and only when that
        /// skill reports it can be done.
        /// </summary>
        public UnityEngine.Events.UnityAction onJustActived;

        private GameCharacterController   mCharacter;
        private AnimationController       mAnimationController;
        /// <summary>
        /// Null until the first equipSkill call, and every method checks for null, so an unequipped
        /// controller behaves as if it had zero skills. List order is equip order, which is the
        /// index used by getSkillByIndex and doSkillManual and the order in which hooks are tried.
        /// </summary>
        private List<SkillBehavior>       mSkillList;
        /// <summary>
        /// Called with the fill percentage of each enabled active-type skill on every update, so
        /// with several such skills it fires once per skill per frame and the last one in list
        /// order is the final value.
        /// </summary>
        private Action<float>             mSkillProgressUpdate;
        /// <summary>
        /// May stay null until onDoSkill asks the character info for one.
        /// </summary>
        private SkillAura                 mSkillAura;
        /// <summary>
        /// Seconds left in the current cast, counted down in onManagedUpdate; zero or below means
        /// no cast is being timed.
        /// </summary>
        private float                     mCastingSkillSecondRemain;

        /// <summary>
        /// Returns this so it can be chained with setSkillAura.
        /// </summary>
        public SkillController setCharacter(GameCharacterController pCharacter)
        {
            mCharacter = pCharacter;
            return this;
        }

        public GameCharacterController getCharacter()
        {
            return mCharacter;
        }

        public void setSkillProgressUpdate(Action<float> pSkillProgressUpdate)
        {
            mSkillProgressUpdate = pSkillProgressUpdate;
        }

        public SkillController setSkillAura(SkillAura pSkillAura)
        {
            mSkillAura = pSkillAura;
            return this;
        }


        /// <summary>
        /// Returns the first skill in equip order that is T or derives from T, so asking for a base
        /// type can match a derived skill; gives null when nothing matches or nothing is equipped.
        /// </summary>
        public T getSkill<T>() where T : SkillBehavior
        {
            if (mSkillList != null)
            {
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior t = mSkillList[j];
                    if (t is T)
                    {
                        T tt = t as T;
                        return tt;
                    }
                }
            }

            return default(T);
        }

        /// <summary>
        /// A negative or too large index gives null instead of throwing.
        /// </summary>
        public SkillBehavior getSkillByIndex(int pIndex)
        {
            if (mSkillList != null && pIndex >= 0 && pIndex < mSkillList.Count)
            {
                return mSkillList[pIndex];
            }

            return null;
        }

        /// <summary>
        /// Unlike getSkill, this matches the exact runtime type only, so a subclass of pType is not
        /// returned.
        /// </summary>
        public SkillBehavior getSkillByType(Type pType)
        {
            if (mSkillList != null)
            {
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior skill = mSkillList[j];
                    if (skill.GetType() == pType)
                    {
                        return skill;
                    }
                }
            }

            return null;
        }

        public abstract void refreshEquip(CharacterData pCharacterData);

        /// <summary>
        /// Disabled skills add nothing, and the result is zero with no skills. Example: two enabled
        /// skills giving 0.1 and 0.25 for the same id sum to 0.35.
        /// </summary>
        public float getEffectValue(int pId)
        {
            float value = 0f;

            if (mSkillList != null)
            {
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior skill = mSkillList[j];
                    if (skill.isEnable())
                    {
                        value += skill.getEffectValue(pId);
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Hides the aura and resets every skill, whether active-type or not.
        /// </summary>
        public void resetGame()
        {
            UIHelper.setVisible(mSkillAura, false);
            resetAllSkills(false);
        }

        /// <summary>
        /// With pActiveOnly true only active-type skills are reset and the others keep their state;
        /// with false every skill is reset.
        /// </summary>
        public void resetAllSkills(bool pActiveOnly)
        {
            if (mSkillList != null)
            {
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior skill = mSkillList[j];
                    if (pActiveOnly == true)
                    {
                        if (skill.isActiveType())
                        {
                            skill.resetSkill();
                        }
                    }
                    else
                    {
                        skill.resetSkill();
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same filter as resetAllSkills, but only clears cooldowns.
        /// </summary>
        public void resetSkillCooldown(bool pActiveOnly)
        {
            if (mSkillList != null)
            {
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior skill = mSkillList[j];
                    if (pActiveOnly == true)
                    {
                        if (skill.isActiveType())
                        {
                            skill.resetSkillCooldown();
                        }
                    }
                    else
                    {
                        skill.resetSkillCooldown();
                    }
                }
            }
        }

        public int getTotalSkill()
        {
            return mSkillList == null ? 0 : mSkillList.Count;
        }

        /// <summary>
        /// Removes the handlers added in init; this is skipped when no game instance exists
        /// anymore.
        /// </summary>
        void OnDestroy()
        {
            RGame game = RGame.getInstance();
            if (game != null)
            {
                EventDispatcher ed = game.getEventDispatcher();
                ed.removeListener<GameCharacterDeath>(onAnCharacterDeath);
                ed.removeListener<GameCharacterSpawn>(onAnCharacterSpawn);
                ed.removeListener<CharacterSkillUpgrade>(onAnCharacterSkillUpgraded);
                ed.removeListener<GameCharacterGetHit>(onAnCharacterGetHit);
            }
        }

        /// <summary>
        /// Skills update before the cast timer, so in the frame a cast ends each skill's own update
        /// runs before onSkillCastFinished. The countdown only runs when skills are equipped, while
        /// the aura updates either way.
        /// </summary>
        public virtual void onManagedUpdate(float pSecondsElapsed)
        {
            if (mSkillList != null)
            {
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior skill = mSkillList[j];

                    if (skill.isEnable())
                    {
                        skill.onManagedUpdate(pSecondsElapsed);
                        if (skill.isActiveType())
                        {
                            updateSkillProgress(skill.getFillPercentage());
                        }
                    }
                }

                // Example: a 0.5 second cast with 0.2 second frames goes to 0.3, 0.1 and then
                // -0.1, so the finish notice fires in the third frame; the negative value then
                // stops the countdown until the next onDoSkill.
                if (mCastingSkillSecondRemain > 0)
                {
                    mCastingSkillSecondRemain -= pSecondsElapsed;
                    if (mCastingSkillSecondRemain <= 0)
                    {
                        //skill casting done
                        onSkillCastFinished();
                    }
                }
            }

            // Uses Unity's object truth test, so a destroyed aura counts as missing.
            if (mSkillAura)
            {
                mSkillAura.onManagedUpdate(pSecondsElapsed);
            }
        }

        public void equipSkill(SkillBehavior pSkill)
        {
            if (mSkillList == null)
            {
                mSkillList = new List<SkillBehavior>();
            }

            // The value stored is whatever setUp returns, set up with the character and animation
            // controller held right now.
            mSkillList.Add(pSkill.setUp(mCharacter, mAnimationController));
        }

        /// <summary>
        /// Returns true only for a valid index whose skill agreed it can run; otherwise nothing is
        /// invoked and false is returned.
        /// </summary>
        public bool doSkillManual(int pSkillIndex)
        {
            if (mSkillList != null)
            {
                int c = mSkillList.Count;
                if (pSkillIndex >= 0 && pSkillIndex < c)
                {
                    SkillBehavior skill = mSkillList[pSkillIndex];

                    if (skill.canDoSkill() == true)
                    {
                        onJustActived?.Invoke();
                        skill.doSkillManual();
                        return true;
                    }
                }
            }

            return false;
        }

        private void updateSkillProgress(float pFillPercentage)
        {
            if (mSkillProgressUpdate != null)
            {
                mSkillProgressUpdate(pFillPercentage);
            }
        }

        /// <summary>
        /// Enabled skills are told first, then the aura is made to disappear.
        /// </summary>
        public void onDeath()
        {
            if (mSkillList != null)
            {
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior skill = mSkillList[j];
                    if (skill.isEnable())
                    {
                        skill.onDeath();
                    }
                }
            }

            if (mSkillAura)
            {
                mSkillAura.disappear();
            }
        }

        /// <summary>
        /// Every enabled skill, including the one being cast, gets onDoskill with the skill that
        /// was just done.
        /// </summary>
        public void onDoSkill(SkillBehavior pSkill, float pCastSkillSeconds)
        {
            if (mSkillList != null)
            {
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior skill = mSkillList[j];
                    if (skill.isEnable())
                    {
                        skill.onDoskill(pSkill);
                    }
                }
            }

            // With no aura set, one is asked from the character's info for its character type;
            // this needs mCharacter to be set.
            if (mSkillAura == null)
            {
                mSkillAura = mCharacter.getGameCharacterInfo().activeSkillAura(mCharacter.getCharacterType());
            }

            if (mSkillAura)
            {
                mSkillAura.appear(pSkill);
                // When the cast time is zero or less, the aura's hide delay is taken from the
                // skill's attribute with id 25 instead.
                mSkillAura.disappearDelay(pCastSkillSeconds <= 0 ? pSkill.GetAttributeValue(25) : pCastSkillSeconds);
            }

            // A cast time of zero or less finishes the cast at once, inside this same call, rather
            // than waiting for the next update.
            mCastingSkillSecondRemain = pCastSkillSeconds;
            if (mCastingSkillSecondRemain <= 0)
            {
                //skill casting done
                onSkillCastFinished();
            }
        }

        /// <summary>
        /// Must run before equipSkill so skills receive the animation controller; it also
        /// subscribes the four handlers that OnDestroy removes.
        /// </summary>
        public virtual void init(GameManager pGameManager, AnimationController pAnimationController)
        {
            mAnimationController = pAnimationController;
            EventDispatcher ed   = RGame.getInstance().getEventDispatcher();
            ed.addListener<GameCharacterDeath>(onAnCharacterDeath);
            ed.addListener<GameCharacterSpawn>(onAnCharacterSpawn);
            ed.addListener<CharacterSkillUpgrade>(onAnCharacterSkillUpgraded);
            ed.addListener<GameCharacterGetHit>(onAnCharacterGetHit);
        }

        /// <summary>
        /// Each handler ignores its event unless this controller has a character that is alive;
        /// which character the event is about is not checked here, so every enabled skill sees
        /// every such event.
        /// </summary>
        private void onAnCharacterDeath(GameCharacterDeath pEvent)
        {
            if (!checkCharacter())
            {
                return;
            }

            if (mSkillList != null)
            {
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior skill = mSkillList[j];
                    if (skill.isEnable())
                    {
                        skill.onGameCharacterDeathListener(pEvent);
                    }
                }
            }
        }

        private void onAnCharacterSpawn(GameCharacterSpawn pEvent)
        {
            if (!checkCharacter())
            {
                return;
            }

            if (mSkillList != null)
            {
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior skill = mSkillList[j];
                    if (skill.isEnable())
                    {
                        skill.onGameCharacterSpawnListener(pEvent);
                    }
                }
            }
        }

        private void onAnCharacterSkillUpgraded(CharacterSkillUpgrade pEvent)
        {
            if (!checkCharacter())
            {
                return;
            }

            if (mSkillList != null)
            {
                // Only enabled skills whose data compares equal to the upgraded skill's data are
                // told about the upgrade.
                SkillData skillData = pEvent.skill;
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior skill = mSkillList[j];
                    if (skill.isEnable() && skill.getSkillData() == skillData)
                    {
                        skill.onSkillUpgraded();
                    }
                }
            }
        }

        private void onAnCharacterGetHit(GameCharacterGetHit pEvent)
        {
            if (!checkCharacter())
            {
                return;
            }

            if (mSkillList != null)
            {
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior skill = mSkillList[j];
                    if (skill.isEnable())
                    {
                        skill.onGameCharacterGetHitListener(pEvent);
                    }
                }
            }
        }

        /// <summary>
        /// Stops at the first enabled skill that handles the attack and returns true, so later
        /// skills are not asked; false means no skill took it.
        /// </summary>
        public bool onAttack(AttackTactics pAttackTactics)
        {
            if (mSkillList != null)
            {
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior skill = mSkillList[j];
                    if (skill.isEnable())
                    {
                        if (skill.onAttack(pAttackTactics))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public void onGetHit(AttackInfo pInfo, bool pBlocked)
        {
            if (mSkillList != null)
            {
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior skill = mSkillList[j];
                    if (skill.isEnable())
                    {
                        skill.onGetHit(pInfo, pBlocked);
                    }
                }
            }
        }

        /// <summary>
        /// pDamage passes by ref through the enabled skills in equip order, so each sees the value
        /// left by the ones before. Example: a skill that doubles and then one that adds 10 turn
        /// 100 into 210, while the reverse order gives 220.
        /// </summary>
        public void onCalcReleaseDamage(AttackTactics pAttackTactics, bool pCrit, ref BigNumberAlpha pDamage)
        {
            if (mSkillList != null)
            {
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior skill = mSkillList[j];
                    if (skill.isEnable())
                    {
                        skill.onCalcReleaseDamage(pAttackTactics, pCrit, ref pDamage);
                    }
                }
            }
        }


        /// <summary>
        /// Short-circuits like onAttack, and pInfo carries any changes made by the skills asked
        /// before the one that returned true.
        /// </summary>
        public bool onReleaseDamage(ref AttackInfo pInfo, AttackTactics pAttackTactics)
        {
            if (mSkillList != null)
            {
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior skill = mSkillList[j];
                    if (skill.isEnable())
                    {
                        if (skill.onReleaseDamage(ref pInfo, pAttackTactics))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reached when the countdown crosses zero in onManagedUpdate, or straight from onDoSkill
        /// when the cast time is zero or less.
        /// </summary>
        private void onSkillCastFinished()
        {
            if (mSkillList != null)
            {
                for (int i = mSkillList.Count, j = 0; j < i; j++)
                {
                    SkillBehavior skill = mSkillList[j];
                    if (skill.isEnable())
                    {
                        skill.onSkillCastFinished();
                    }
                }
            }
        }

        /// <summary>
        /// Needs both a character and a state that reports it alive.
        /// </summary>
        private bool checkCharacter()
        {
            return mCharacter != null && mCharacter.getCharacterState().isAlive();
        }
    }
}
