/*
 * Presents one building on the building panel and keeps its labels, lock, dark cover and animated
 * pieces in step with a BuildingData. Init runs once: it subscribes to the data's upgrade start,
 * cancel and completion events, finds the BuildingStuffView children and initializes them. Show
 * and Hide switch the building on and off, unfreeze or freeze its animation, and start or stop
 * sound 6 while an upgrade is in progress. Each upgrade event re-runs Show when the view is active
 * and saves the game. Refresh and RefreshAnimation derive the texts, skins and synchronized idles
 * from the data's rank and state.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;
using Utilities.Inspector;

namespace BraleVex.UI
{
    public class BuildingView : MonoBehaviour
    {
        /// <summary>
        /// Covers the building when it is neither unlocked nor upgrading, and always while it is
        /// hidden.
        /// </summary>
        [SerializeField] Image mImgDarkCover;
        [SerializeField]
        protected Image mImgLock;
        [SerializeField]
        protected TextMeshProUGUI mTxtBuildingName;
        [SerializeField]
        protected TextMeshProUGUI mTxtBuildingRank;
        [SerializeField]
        protected Canvas mCanvas;
        /// <summary>
        /// Turned on by Show and off by Hide.
        /// </summary>
        [Separator("FXs")]
        [SerializeField]
        protected GameObject[] mTransitedObjs;
        /// <summary>
        /// Per-rank lists of highlight point ids, resolved against highlighPoints by
        /// GetHightlightStuffs.
        /// </summary>
        [SerializeField] public List<UpgradeHighlight> upgradesHighlight;
        [SerializeField] public List<HighLight> highlighPoints;

        /// <summary>
        /// Assigned by Init. OnDestroy and OnDisable dereference it, so Init is expected to have
        /// run before the view is disabled or destroyed.
        /// </summary>
        public BuildingData data { get; private set; }
        /// <summary>
        /// True between Show and Hide. The upgrade handlers clear it briefly so that Show runs in
        /// full again.
        /// </summary>
        public bool isActive { get; private set; }

        protected bool mInitialized;

        /// <summary>
        /// Filled by whichever of Start or Init runs first; null means the children have not been
        /// searched yet.
        /// </summary>
        BuildingStuffView[] mBuildingAssets;

        [Serializable]
        public class UpgradeHighlight
        {
            public int rank;
            public List<string> highLightPoints;
        }

        [Serializable]
        public class HighLight
        {
            public string idString;
            public Vector2 position;
            public BuildingStuffView stuff;
            /// <summary>
            /// The point with id "bg" counts as background and is never returned as a highlight.
            /// </summary>
            public bool IsBG() { return idString == "bg"; }
        }

        protected virtual void OnDestroy()
        {
            data.onUpgradeCompleted -= OnUpgradeCompleted;
            data.onStartUpgrade -= OnStartUpgrade;
            data.onCancelUpgrade -= OnCancelUpgrade;
        }

        protected virtual void OnEnable()
        {
        }

        private void Start()
        {
            if (mBuildingAssets == null)
            {
                mBuildingAssets = gameObject.FindComponentsInChildren<BuildingStuffView>().ToArray();
            }
        }

        private void OnDisable()
        {
            // Stops the upgrade sound when the view is deactivated mid-upgrade.
            if (data.isUpgrading)
            {
                SoundManager.instance.StopSFX(6, false);
            }
        }

        public GameData gameData { get { return GameData.getInstance(); } }

        public virtual void Init(BuildingData pData, BuildingPanel pPanel)
        {
            // Later calls are ignored, so the data events are subscribed only once.
            if (mInitialized) return;
            data = pData;
            data.onUpgradeCompleted += OnUpgradeCompleted;
            data.onStartUpgrade += OnStartUpgrade;
            data.onCancelUpgrade += OnCancelUpgrade;

            if (mBuildingAssets == null)
            {
                mBuildingAssets = gameObject.FindComponentsInChildren<BuildingStuffView>().ToArray();
            }
            for (int i = 0; i < mBuildingAssets.Length; ++i)
            {
                mBuildingAssets[i].Init(this);
                // Each piece starts its first idle right away, before any skin has been chosen by
                // RefreshAnimation.
                mBuildingAssets[i].IdleLoop();
            }
            mInitialized = true;
        }

        public virtual void Show()
        {
            // The isActive guard makes repeated Show calls no-ops; the upgrade handlers clear
            // isActive first to force a full pass.
            if (!mInitialized || isActive) return;
            isActive = true;

            for (int i = 0; i < mBuildingAssets.Length; ++i)
            {
                // Pieces marked canCompletelyHide are switched on only when the UI optimization
                // flag is set; Hide mirrors this.
                if (MainPanel.instance.needOptimizeUI && mBuildingAssets[i].canCompletelyHide)
                {
                    mBuildingAssets[i].SetActive(true);
                }
                mBuildingAssets[i].Show();
            }

            for (int i = 0; i < mTransitedObjs.Length; ++i)
            {
                mTransitedObjs[i].SetActive(true);
            }

            // Locked, non-upgrading buildings are frozen through a 0.1-second countdown keyed by
            // this object's instance id rather than immediately.
            if (data.IsUnlocked() || data.isUpgrading)
            {
                EnableAnimation(true);
            }
            else
            {
                WaitUtil.Start(new WaitUtil.CountdownEvent()
                {
                    id = gameObject.GetInstanceID(),
                    waitTime = 0.1f,
                    doSomething = (s) => { EnableAnimation(false); },
                });
            }

            Refresh();
            RefreshAnimation();
            // The cover shows only for locked buildings that are not upgrading.
            mImgDarkCover.SetActive(!data.IsUnlocked() && !data.isUpgrading);

            if (data.isUpgrading)
            {
                SoundManager.instance.PlaySFX(6, false, true);
            }
        }

        public virtual void Hide()
        {
            // Unlike Show, there is no isActive guard, so Hide may run repeatedly.
            if (!mInitialized) return;
            isActive = false;

            for (int i = 0; i < mBuildingAssets.Length; ++i)
            {
                if (MainPanel.instance.needOptimizeUI && mBuildingAssets[i].canCompletelyHide)
                {
                    mBuildingAssets[i].SetActive(false);
                }
            }

            for (int i = 0; i < mTransitedObjs.Length; ++i)
            {
                mTransitedObjs[i].SetActive(false);
            }
            // A hidden building is always darkened.
            mImgDarkCover.SetActive(true);

            WaitUtil.Start(new WaitUtil.CountdownEvent()
            {
                id = gameObject.GetInstanceID(),
                waitTime = 0.1f,
                doSomething = (s) => { EnableAnimation(false); },
            });

            if (data.isUpgrading)
            {
                SoundManager.instance.StopSFX(6, false);
            }
        }

        public void Upgrade()
        {
            data.Upgrade();
        }

        public void CancelUpgrade()
        {
            data.CancelUpgrading();
            SoundManager.instance.StopSFX(6, false);
        }

        public void SpeedUp(bool pFree)
        {
            // Refreshes only when the data reports that the speed-up took effect.
            if (data.SpeedUpgrade(pFree))
            {
                Refresh();
            }
        }

        public void InstantFinish()
        {
            // Refreshes only when the data reports that the instant finish succeeded.
            if (data.InstantFinish())
            {
                Refresh();
            }
        }

        public void ForceRefresh()
        {
            Refresh();
        }

        public void RefreshOtherOnes()
        {
            var panel = MainPanel.instance.buildingPanel;
            for (int i = 0; i < panel.buildingViews.Count; ++i)
            {
                // Refreshes every other view on the panel, skipping this one.
                if (panel.buildingViews[i] != this)
                {
                    panel.buildingViews[i].Refresh();
                }
            }
        }

        public BuildingStuffView[] GetBuildingAssets()
        {
            return mBuildingAssets;
        }

        public int GetSortingOrder()
        {
            return mCanvas.sortingOrder;
        }

        /// <summary>
        /// Uses the first upgradesHighlight entry for pRank and maps each of its ids to the first
        /// non-background point with that id. Unmatched ids are skipped, and a rank with no entry
        /// gives an empty list. For example, ids [door, bg] return only the door point.
        /// </summary>
        public List<HighLight> GetHightlightStuffs(int pRank)
        {
            var hightLightStuffs = new List<HighLight>();

            foreach (var uph in upgradesHighlight)
            {
                if (uph.rank == pRank)
                {
                    foreach (var stuffName in uph.highLightPoints)
                    {
                        foreach (var hp in highlighPoints)
                        {
                            if (!hp.IsBG() && hp.idString == stuffName)
                            {
                                hightLightStuffs.Add(hp);
                                break;
                            }
                        }
                    }
                    break;
                }
            }

            return hightLightStuffs;
        }

        protected virtual void Refresh()
        {
            var buildingName = data.GetName();
            data.GetUpgradeCost();
            data.GetUpgradeTime();

            // The name is shown for unlocked or upgrading buildings, but the level only for
            // unlocked ones, so an upgrading building that is not unlocked shows no level.
            if (data.IsUnlocked() || data.isUpgrading)
            {
                mTxtBuildingName.text = buildingName.ToUpper();

                if (data.IsUnlocked())
                {
                    // For example, rank 4 becomes "LEVEL 4" after ToUpper.
                    mTxtBuildingRank.text = string.Format("Level {0}", data.rank).ToUpper();
                }
                else
                {
                    mTxtBuildingRank.text = "";
                }

                mImgLock.SetActive(false);
            }
            else
            {
                mTxtBuildingName.text = string.Format("{0} (Locked)", buildingName).ToUpper();
                mTxtBuildingRank.text = "";
                mImgLock.SetActive(true);
            }

            // While upgrading, the construction FX plays and the dark cover moves to the end of
            // its sibling list, so it is drawn above its siblings.
            if (data.isUpgrading)
            {
                MainPanel.instance.buildingPanel.PlayConstructionFX(this);
                mImgDarkCover.transform.SetAsLastSibling();
            }
        }

        protected virtual void OnUpgradeCompleted()
        {
            // Re-shows the view when visible. The text and animation refresh waits for the
            // completion FX callback, but the save happens immediately.
            if (isActive)
            {
                isActive = false;
                Show();
            }
            MainPanel.instance.buildingPanel.PlayCompleteFX(this, () =>
            {
                Refresh();
                RefreshAnimation();
            });
            GameData.getInstance().saveGame();
        }

        /// <summary>
        /// For each piece, picks the highest rank-numbered skin the piece contains, counting down
        /// from the current rank.
        /// </summary>
        void RefreshAnimation()
        {
            foreach (var asset in mBuildingAssets)
            {
                if (data.rank > 0)
                {
                    var rank = data.rank;
                    var skinName = rank.ToString();
                    // With rank 5 and skins "1" and "3", the loop tries 5, 4 and 3, then sets "3".
                    // With only "1", it stops at rank 1. If the rank is 1 and "1" is missing, it
                    // stops at "0".
                    while (!asset.ContainSkin(skinName))
                    {
                        rank--;
                        skinName = rank.ToString();
                        if (rank <= 1)
                        {
                            break;
                        }
                    }
                    asset.SetSkin(skinName);
                }
                else
                {
                    asset.SetSkin("1");
                }

                // Pieces flagged disableZeroRankOrBuilding hide during an upgrade; in every other
                // case the piece is reactivated.
                if (data.isUpgrading && asset.disableZeroRankOrBuilding)
                {
                    asset.SetActive(false);
                }
                else
                {
                    asset.SetActive(true);
                }
            }

            PlayIdle();
        }

        /// <summary>
        /// Plays idles on active pieces whose rank range covers the current rank. Single-idle
        /// pieces loop index 0. All multi-idle pieces share one weighted random index, and only the
        /// first of them carries a callback that calls PlayIdle again, so the group picks a new
        /// shared idle each time that animation ends. The shared index must be valid for every
        /// multi-idle piece.
        /// </summary>
        void PlayIdle()
        {
            var rank = data.rank;
            bool manualSynchronized = false;
            int randomIndex = 0;
            for (int i = 0; i < mBuildingAssets.Length; ++i)
            {
                var asset = mBuildingAssets[i];
                if (asset.gameObject.activeSelf && rank >= asset.fromRank && rank <= asset.toRank)
                {
                    if (!asset.NeedSynchronized())
                    {
                        asset.IdleLoop();
                    }
                    else if (!manualSynchronized)
                    {
                        randomIndex = LogicGeneral.CalcRandomWithChances(asset.animIdleChances);
                        asset.IdleManually(randomIndex, () => {
                            PlayIdle();
                        });
                        manualSynchronized = true;
                    }
                    else
                    {
                        asset.IdleManually(randomIndex, null);
                    }
                }
            }
        }

        void EnableAnimation(bool pValue)
        {
            for (int i = 0; i < mBuildingAssets.Length; ++i)
            {
                mBuildingAssets[i].EnableAnimation(pValue);
            }
        }

        void OnCancelUpgrade()
        {
            // Besides re-showing and saving, a cancel also stops the construction FX that Refresh
            // started.
            if (isActive)
            {
                isActive = false;
                Show();
            }
            MainPanel.instance.buildingPanel.StopConstructionFX(this);
            GameData.getInstance().saveGame();
        }

        void OnStartUpgrade()
        {
            if (isActive)
            {
                isActive = false;
                Show();
            }
            GameData.getInstance().saveGame();
        }
    }
}
