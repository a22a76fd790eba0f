/*
 * Shows one hero as a roster button and keeps it current by listening to the hero's rarity, rank,
 * skin and equipment change events. Init binds the HeroData, draws it and subscribes. While a hero
 * is bound, OnEnable subscribes and OnDisable unsubscribes, and mCreatedEvent stops a second
 * subscription. Refresh draws either the unlocked hero with an optional notification dot or a
 * locked placeholder. CompareTo sorts slots by their heroes' own ordering.
 */
using BraleVex.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Common;

namespace BraleVex.UI
{
    public class HeroSlotDisplay : MonoBehaviour, IComparable<HeroSlotDisplay>
    {
        [SerializeField]
        private ExtButton mBtnSelect;

        [SerializeField]
        private Image mImgRarityBox;

        [SerializeField]
        private Image mImgIcon;

        [SerializeField]
        private Image mImgHightlight;

        [SerializeField]
        private Image mImgLockIcon;

        [SerializeField]
        private Image mImgNotification;

        private HeroData mHeroData;

        /// <summary>
        /// True while OnInfoChanged is attached to the four change events of mHeroData.
        /// </summary>
        private bool mCreatedEvent;

        public HeroData HeroData
        {
            get { return mHeroData; }
        }



        private void OnEnable()
        {
            if (mHeroData == null) return;
            CreateEvent();
        }

        private void OnDisable()
        {
            if (mHeroData == null) return;
            DestroyEvent();
        }

        /// <summary>
        /// Refresh reads mHeroData, so the field is assigned before the draw and before
        /// subscribing.
        /// </summary>
        public void Init(HeroData pData)
        {
            mHeroData = pData;
            Refresh();
            CreateEvent();
        }

        private void OnInfoChanged()
        {
            Refresh();
        }

        public ExtButton GetButton()
        {
            return mBtnSelect;
        }

        /// <summary>
        /// The dot is cleared first. It is then set when the hero can rank up or evolve, or when
        /// any of its gears can move to the next rarity or craft at least one. A locked hero never
        /// shows it.
        /// </summary>
        public void Refresh()
        {
            mImgNotification.SetActive(false);
            //check notifications here
            if (mHeroData.isUnlocked())
            {
                mImgIcon.sprite = mHeroData.GetIcon();
                mImgRarityBox.sprite = GeneralSetting.instance.GetRarityBoxBg(mHeroData.rarity);
                mImgIcon.SetActive(true);
                mImgLockIcon.SetActive(false);

                if (mHeroData.CanRankUp())
                {
                    mImgNotification.SetActive(true);
                } else
                if (mHeroData.CanEvolve())
                {
                    mImgNotification.SetActive(true);
                } else
                {
                    List<EquipmentData> equips = mHeroData.GetAllGears();
                    for(int i = 0; i < equips.Count; i++)
                    {
                        EquipmentData data = equips[i];
                        if (data.CanUpToNextRarity())
                        {
                            mImgNotification.SetActive(true);
                        }
                        else
                        if (data.CanCraftAtleastOne())
                        {
                            mImgNotification.SetActive(true);
                        }
                    }
                }
            } else
            {
                mImgRarityBox.sprite = GeneralSetting.instance.GetRarityBoxBg(-1);
                mImgIcon.SetActive(false);
                mImgLockIcon.SetActive(true);
            }
        }

        public void Hightlight(int pId)
        {
            // Turns the highlight on only for the slot whose hero id equals pId; an unbound slot
            // is always off.
            mImgHightlight.SetActive(mHeroData != null && mHeroData.getId() == pId);
        }

        /// <summary>
        /// Needs both slots bound, since it calls CompareTo on mHeroData.
        /// </summary>
        public int CompareTo(HeroSlotDisplay other)
        {
            return mHeroData.CompareTo(other.mHeroData);
        }

        private void CreateEvent()
        {
            if (mCreatedEvent) return;
            mCreatedEvent = true;
            mHeroData.onRarityChanged += OnInfoChanged;
            mHeroData.onRankChanged += OnInfoChanged;
            mHeroData.onSkinChanged += OnInfoChanged;
            mHeroData.onEquipmentChanged += OnInfoChanged;
        }

        private void DestroyEvent()
        {
            // The flag is cleared before removal so a later OnEnable can subscribe again.
            mCreatedEvent = false;
            mHeroData.onRarityChanged -= OnInfoChanged;
            mHeroData.onRankChanged -= OnInfoChanged;
            mHeroData.onSkinChanged -= OnInfoChanged;
            mHeroData.onEquipmentChanged -= OnInfoChanged;
        }
    }
}
