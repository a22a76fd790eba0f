/*
 * Plays pooled particle effects for currency and card rewards on the UI. Start registers this
 * instance as the shared instance and builds one pool per serialized effect prefab, keyed by the
 * prefab's instance ID. PlayFX spawns a copy at a target's position, plays it and returns it to
 * its pool when it hides. The two PlayCurrencyFX overloads map a currency ID to a full or minimal
 * effect. One returns the particle to the caller. The other hands it to UIControlHUD to fly toward
 * that currency's icon. Pools exist only after Start, so effects can't be played before it runs.
 */
using System.Collections.Generic;
using UnityEngine;
using ralderix;
using Utilities.Common;

namespace BraleVex.UI
{
    public class UIFXManager : MonoBehaviour
    {
        static UIFXManager mInstance;
        public static UIFXManager instance
        {
            get
            {
                return mInstance;
            }
        }

        [SerializeField]
        UIFXParticle mFXBrick;
        [SerializeField]
        UIFXParticle mFXBrickMini;

        [SerializeField]
        UIFXParticle mFXGold;
        [SerializeField]
        UIFXParticle mFXGoldMini;

        [SerializeField]
        UIFXParticle mFXGem;
        [SerializeField]
        UIFXParticle mFXGemMini;

        [SerializeField]
        UIFXParticle mFXFood;
        [SerializeField]
        UIFXParticle mFXFoodMini;

        [SerializeField]
        UIFXParticle mFXCrystal;
        [SerializeField]
        UIFXParticle mFXCrystalMini;

        [SerializeField]
        UIFXParticle mFXHolydrop;
        [SerializeField]
        UIFXParticle mFXHolydropMini;

        [SerializeField]
        UIFXParticle mFXStar;

        [SerializeField]
        UIFXParticle mFXEgg;
        [SerializeField]
        UIFXParticle mFXEggMini;

        /// <summary>
        /// Pools keyed by the prefab's GetInstanceID, so PlayFX can find a pool from the serialized
        /// prefab reference alone.
        /// </summary>
        Dictionary<int, CustomPool<UIFXParticle>> mParticlePools;

        Dictionary<int, int> mPreviousChange;

        /// <summary>
        /// The first instance to start becomes the shared instance; a later one destroys its own
        /// GameObject.
        /// </summary>
        void Start()
        {
            if (mInstance == null)
            {
                mInstance = this;
            }
            else if (mInstance != this)
            {
                Destroy(gameObject);
            }
            // Every serialized effect field must be assigned in the inspector, because each one is
            // read here to build its pool.
            mParticlePools = new Dictionary<int, CustomPool<UIFXParticle>>();
            mParticlePools.Add(mFXBrick.GetInstanceID(), new CustomPool<UIFXParticle>(mFXBrick, 0, transform, true));
            mParticlePools.Add(mFXBrickMini.GetInstanceID(), new CustomPool<UIFXParticle>(mFXBrickMini, 0, transform, true));

            mParticlePools.Add(mFXGold.GetInstanceID(), new CustomPool<UIFXParticle>(mFXGold, 0, transform, true));
            mParticlePools.Add(mFXGoldMini.GetInstanceID(), new CustomPool<UIFXParticle>(mFXGoldMini, 0, transform, true));

            mParticlePools.Add(mFXGem.GetInstanceID(), new CustomPool<UIFXParticle>(mFXGem, 0, transform, true));
            mParticlePools.Add(mFXGemMini.GetInstanceID(), new CustomPool<UIFXParticle>(mFXGemMini, 0, transform, true));

            mParticlePools.Add(mFXFood.GetInstanceID(), new CustomPool<UIFXParticle>(mFXFood, 0, transform, true));
            mParticlePools.Add(mFXFoodMini.GetInstanceID(), new CustomPool<UIFXParticle>(mFXFoodMini, 0, transform, true));

            mParticlePools.Add(mFXCrystal.GetInstanceID(), new CustomPool<UIFXParticle>(mFXCrystal, 0, transform, true));
            mParticlePools.Add(mFXCrystalMini.GetInstanceID(), new CustomPool<UIFXParticle>(mFXCrystalMini, 0, transform, true));

            mParticlePools.Add(mFXHolydrop.GetInstanceID(), new CustomPool<UIFXParticle>(mFXHolydrop, 0, transform, true));
            mParticlePools.Add(mFXHolydropMini.GetInstanceID(), new CustomPool<UIFXParticle>(mFXHolydropMini, 0, transform, true));

            mParticlePools.Add(mFXStar.GetInstanceID(), new CustomPool<UIFXParticle>(mFXStar, 0, transform, true));

            mParticlePools.Add(mFXEgg.GetInstanceID(), new CustomPool<UIFXParticle>(mFXEgg, 0, transform, true));
            mParticlePools.Add(mFXEggMini.GetInstanceID(), new CustomPool<UIFXParticle>(mFXEggMini, 0, transform, true));
        }

        /// <summary>
        /// Returns null when the target is null or the prefab has no pool, so callers must handle a
        /// null result.
        /// </summary>
        UIFXParticle PlayFX(UIFXParticle pFX, Transform pTarget)
        {
            if(pTarget == null)
            {
                return null;
            }
            if (mParticlePools.ContainsKey(pFX.GetInstanceID()))
            {
                int FXInstanceId = pFX.GetInstanceID();
                UIFXParticle fx = mParticlePools[FXInstanceId].Spawn(pTarget.transform.position);
                // onHidden is assigned rather than added to, so a reused pooled instance carries
                // only the release callback from its latest spawn. The lambda captures this
                // spawn's pool key and instance, so each copy goes back to the pool it came from.
                fx.fx.onHidden = () =>
                {
                    mParticlePools[FXInstanceId].Release(fx);
                };
                fx.fx.Play();
                return fx;
            }
            return null;
        }

        /// <summary>
        /// Returns the spawned particle, or null for an unmapped ID or a missing target. For
        /// example, CURRENCY_ID_GOLD with pMinimal true plays mFXGoldMini.
        /// </summary>
        public UIFXParticle PlayCurrencyFX(int pId, Transform pTarget, bool pMinimal = false)
        {
            UIFXParticle newFX = null;
            switch (pId)
            {
                case GameData.CURRENCY_ID_BRICK:
                    newFX = PlayFX(pMinimal ? mFXBrickMini : mFXBrick, pTarget);
                    break;
                case GameData.CURRENCY_ID_CRISTAL:
                    newFX = PlayFX(pMinimal ? mFXCrystalMini: mFXCrystal, pTarget);
                    break;
                case GameData.CURRENCY_ID_FOOD:
                    newFX = PlayFX(pMinimal ? mFXFoodMini : mFXFood, pTarget);
                    break;
                case GameData.CURRENCY_ID_GEM:
                    newFX = PlayFX(pMinimal ? mFXGemMini : mFXGem, pTarget);
                    break;
                case GameData.CURRENCY_ID_GOLD:
                    newFX = PlayFX(pMinimal ? mFXGoldMini: mFXGold, pTarget);
                    break;
                case GameData.CURRENCY_ID_HOLYDROP:
                    newFX = PlayFX(pMinimal ? mFXHolydropMini : mFXHolydrop, pTarget);
                    break;
                case GameData.CURRENCY_ID_EGG:
                    newFX = PlayFX(pMinimal ? mFXEggMini : mFXEgg, pTarget);
                    break;
                // All card IDs share the star effect, which has no minimal variant, so pMinimal is
                // ignored for them.
                case GameData.CURRENCY_ID_CARD_1_3:
                case GameData.CURRENCY_ID_CARD_2_4:
                case GameData.CURRENCY_ID_CARD_2_8:
                case GameData.CURRENCY_ID_CARD_3_7:
                    newFX = PlayStarFX(pTarget);
                    break;
                default:
                    return null;
            }

            return newFX;
        }

        /// <summary>
        /// Same mapping as the overload above, but the particle is passed with the offset value and
        /// callback to UIControlHUD.instance.MoveUIParticleToCurrencyIcon instead of being
        /// returned. A null particle from PlayFX is still passed on.
        /// </summary>
        public void PlayCurrencyFX(int pId, BigNumberAlpha pOffsetValue, Transform pTarget, System.Action pOnFinished = null, bool pMinimal = false)
        {
            UIFXParticle newFX = null;
            switch (pId)
            {
                case GameData.CURRENCY_ID_BRICK:
                    newFX = PlayFX(pMinimal ? mFXBrickMini : mFXBrick, pTarget);
                    break;
                case GameData.CURRENCY_ID_CRISTAL:
                    newFX = PlayFX(pMinimal ? mFXCrystalMini : mFXCrystal, pTarget);
                    break;
                case GameData.CURRENCY_ID_FOOD:
                    newFX = PlayFX(pMinimal ? mFXFoodMini : mFXFood, pTarget);
                    break;
                case GameData.CURRENCY_ID_GEM:
                    newFX = PlayFX(pMinimal ? mFXGemMini : mFXGem, pTarget);
                    break;
                case GameData.CURRENCY_ID_GOLD:
                    newFX = PlayFX(pMinimal ? mFXGoldMini : mFXGold, pTarget);
                    break;
                case GameData.CURRENCY_ID_HOLYDROP:
                    newFX = PlayFX(pMinimal ? mFXHolydropMini : mFXHolydrop, pTarget);
                    break;
                case GameData.CURRENCY_ID_EGG:
                    newFX = PlayFX(pMinimal ? mFXEggMini : mFXEgg, pTarget);
                    break;
                case GameData.CURRENCY_ID_CARD_1_3:
                case GameData.CURRENCY_ID_CARD_2_4:
                case GameData.CURRENCY_ID_CARD_2_8:
                case GameData.CURRENCY_ID_CARD_3_7:
                    newFX = PlayStarFX(pTarget);
                    break;
                // CURRENCY_ID_MIX and unmapped IDs return before the HUD call, so pOnFinished is
                // not invoked for them.
                case GameData.CURRENCY_ID_MIX:
                    return;
                default:
                    return;
            }

            UIControlHUD.instance.MoveUIParticleToCurrencyIcon(pId, newFX, pOnFinished, pOffsetValue);
        }

        public UIFXParticle PlayStarFX(Transform pTarget)
        {
            return PlayFX(mFXStar, pTarget);
        }
    }
}
