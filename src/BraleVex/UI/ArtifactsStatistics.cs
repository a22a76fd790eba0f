/*
 * Lists artifact bonuses on the statistics tab. Each enable rebuilds the list from the artifact
 * group: one pooled group per normal bonus entry, keyed by its dictionary key, then a single group
 * for mythical bonuses if there are any. After that, a coroutine resets the layout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class ArtifactsStatistics : MonoBehaviour
    {
        [SerializeField] private ScrollRect mGroupScrollView;
        [SerializeField] private Color mDarkColor;
        [SerializeField] private Color mLightColor;
        [SerializeField] private AttributeGroupDisplay mAttributesGroup;
        [SerializeField] private VerticalLayoutGroup mVerticalLayout;

        private CustomPool<AttributeGroupDisplay> mGroupPool;

        private GameData mGameData => GameData.getInstance();
        private ArtifactGroup mArtifactGroup => mGameData.artifactGroup;

        private void OnEnable()
        {
            RefreshStatistics();
            StartCoroutine(IE_RefreshLayout());
        }

        /// <summary>
        /// Resets the position and waits a frame. The layout group is then turned off for one frame
        /// and back on, so it lays out the newly spawned groups again.
        /// </summary>
        IEnumerator IE_RefreshLayout()
        {
            mVerticalLayout.transform.localPosition = Vector3.zero;
            yield return null;
            mVerticalLayout.enabled = false;
            yield return null;
            mVerticalLayout.enabled = true;
        }

        void Start()
        {

        }

        private void RefreshStatistics()
        {
            if (mGroupPool == null)
            {
                mGroupPool = new CustomPool<AttributeGroupDisplay>(mAttributesGroup, 3, mGroupScrollView.content);
            }
            // Releasing first keeps groups from piling up across enables.
            mGroupPool.ReleaseAll();

            foreach (KeyValuePair<int, List<string>> bonus in mArtifactGroup.GetNorBonusesDescription())
            {
                mGroupPool.Spawn().Init(bonus.Value, bonus.Key);
            }

            List<string> mythicalBonuses = mArtifactGroup.GetMythBonusesDescription();
            if (mythicalBonuses.Count > 0)
            {
                // Mythical bonuses share one group, created only when the list is non-empty, and 7
                // is passed as its key.
                mGroupPool.Spawn().Init(mythicalBonuses, 7);
            }
        }
    }
}
