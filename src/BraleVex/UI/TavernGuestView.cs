/*
 * Shows one hero as a tavern guest, using a Spine skeleton that plays weighted random animations.
 * Init binds a HeroData, loads its animation asset, re-initializes the skeleton and applies the
 * equipped skin. While the object is enabled, the data's skin and rarity events re-apply that
 * skin. Active freezes or unfreezes the skeleton; when switching on an active object, it restarts
 * a coroutine that keeps picking an animation and a facing.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;
using Utilities.Common;

namespace BraleVex.UI
{
    public class TavernGuestView : MonoBehaviour
    {
        [SerializeField] MySkeletonGraphic mAnimModel;

        Coroutine mCoroutine;
        HeroData mData;
        bool mActive;

        /// <summary>
        /// Parallel to mAnimationsRate and mBehaviourTime: one chosen index selects the name, its
        /// weight and its duration.
        /// </summary>
        string[] mAnimations = new string[]
        {
            "idle1",
            "idle2",
            "victory",
        };

        float[] mAnimationsRate = new float[]
        {
            70,
            20,
            10,
        };

        /// <summary>
        /// Seconds to wait after starting each animation.
        /// </summary>
        float[] mBehaviourTime = new float[]
        {
            12,
            12,
            4,
        };

        void OnEnable()
        {
            if (mData != null)
            {
                // Removing before adding keeps each handler subscribed once, even after Init or
                // repeated enables.
                mData.onRarityChanged -= OnRarityChanged;
                mData.onSkinChanged -= OnSkinChanged;
                mData.onRarityChanged += OnRarityChanged;
                mData.onSkinChanged += OnSkinChanged;
            }
        }

        void OnDisable()
        {
            if(mData != null)
            {
                mData.onRarityChanged -= OnRarityChanged;
                mData.onSkinChanged -= OnSkinChanged;
            }
        }

        public void Init(HeroData pData)
        {
            // The same data is ignored. pData is dereferenced, so it must not be null.
            if (mData == pData) return;

            if (mData != null)
            {
                mData.onRarityChanged -= OnRarityChanged;
                mData.onSkinChanged -= OnSkinChanged;
            }

            mData = pData;

            mData.onRarityChanged += OnRarityChanged;
            mData.onSkinChanged += OnSkinChanged;

            var currentAsset = GeneralSetting.instance.GetHeroAnimationAsset(mData.getId());
            mAnimModel.skeletonDataAsset = currentAsset;

            // Rebuilds the skeleton with the new asset before the skin check.
            mAnimModel.Initialize(true);
            RefreshSkin();
        }

        public void Active(bool pActive)
        {
            mActive = pActive;
            mAnimModel.Freeze(!pActive);
            if (mCoroutine != null)
            {
                StopCoroutine(mCoroutine);
                mCoroutine = null;
            }

            // Unity does not start coroutines on an inactive GameObject.
            if (this.gameObject.activeSelf && pActive)
            {
                mCoroutine = StartCoroutine(IEChangeBehaviour());
            }
        }

        IEnumerator IEChangeBehaviour()
        {
            WaitForSeconds defaultWait = new WaitForSeconds(1);
            while (true)
            {
                if (mData == null)
                {
                    yield return defaultWait;
                    continue;
                }

                // Random.Range(1, 10) gives 1 to 9, of which four are even, so the facing is -1
                // four times in nine.
                var randomDir = UnityEngine.Random.Range(1, 10) % 2 == 0;
                var index = LogicGeneral.CalcRandomWithChances(mAnimationsRate);
                var name = mAnimations[index];

                mAnimModel.Play(name);
                if (randomDir)
                {
                    transform.FlipX(-1);
                }
                else
                {
                    transform.FlipX(1);
                }

                // For example, victory waits 4 seconds before the next pick, while idle1 and idle2
                // wait 12.
                yield return new WaitForSeconds(mBehaviourTime[index]);
            }
        }

        void OnSkinChanged()
        {
            RefreshSkin();
        }

        void RefreshSkin()
        {
            // Only a skin the skeleton contains is applied. It is also set as the initial skin
            // before re-initializing. With no equipped skin, the current skin stays.
            var equipSkin = mData.GetEquipedSkin();
            if (equipSkin != null && mAnimModel.ContainSkin(equipSkin.baseData.skinId))
            {
                mAnimModel.initialSkinName = equipSkin.baseData.skinId;
                mAnimModel.Initialize(true);
                mAnimModel.SetSkin(equipSkin.baseData.skinId);
            }
        }

        void OnRarityChanged()
        {
            RefreshSkin();
        }
    }
}
