/*
 * Fills the tavern building's guest slots with randomly chosen unlocked heroes who are not
 * equipped. The guests are rebuilt on enable (after initialization), on Init and when an upgrade
 * completes. While the building is upgrading, every guest stays hidden. Show and Hide call Active
 * on all guest slots, and SetActive is what controls which slots are in use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utilities.Common;
using Utilities.Inspector;

namespace BraleVex.UI
{
    public class TavernView : BuildingView
    {
        [Separator("Guest")]
        [SerializeField]
        private TavernGuestView[] mGuests;

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!mInitialized)
                return;

            RefreshGuests();
        }

        public override void Init(BuildingData pData, BuildingPanel pPanel)
        {
            base.Init(pData, pPanel);
            RefreshGuests();
        }

        protected override void Refresh()
        {
            base.Refresh();
            // An upgrade that starts while the view is open hides the guests at once. They come
            // back through OnUpgradeCompleted.
            if (data.isUpgrading)
            {
                for (int indx = 0; indx < mGuests.Length; indx++)
                {
                    mGuests[indx].SetActive(false);
                }
            }
        }

        private void RefreshGuests()
        {
            for (int indx = 0; indx < mGuests.Length; indx++)
            {
                mGuests[indx].SetActive(false);
            }

            // All slots are already hidden at this point, so an upgrading tavern shows no guests.
            if (data.isUpgrading)
                return;

            int guestIndex = 0;

            //Get equipped heroes
            List<int> tequipIds = new List<int>();
            {
                var tcount = gameData.CurrentGameMode().getTotalEquippedHeroes();
                for (int indx = 0; indx < tcount; indx++)
                {
                    var tEquippedHeroId = gameData.CurrentGameMode().getEquippedHeroIdAt(indx);
                    tequipIds.Add(tEquippedHeroId);
                }
            }

            List<HeroData> heroes = new List<HeroData>();
            foreach (var data in gameData.heroesGroup.GetHeroes(false, false))
            {
                heroes.Add(data);
            }

            // The shuffle makes each rebuild seat a different random selection and order.
            new System.Random().Shuffle(heroes);

            for (int indx = 0; indx < heroes.Count; indx++)
            {
                // Only unlocked heroes who are not among the equipped ids are seated. Slots fill
                // in order and filling stops once every slot is used, so any leftover slots stay
                // hidden.
                if (heroes[indx].isUnlocked() && !tequipIds.Contains(heroes[indx].getId()))
                {
                    mGuests[guestIndex].SetActive(true);
                    mGuests[guestIndex].Init(heroes[indx]);
                    guestIndex++;
                    if (guestIndex >= mGuests.Length)
                        break;
                }
            }
        }

        protected override void OnUpgradeCompleted()
        {
            base.OnUpgradeCompleted();
            RefreshGuests();
        }

        public override void Hide()
        {
            base.Hide();
            foreach (var guest in mGuests)
            {
                guest.Active(false);
            }
        }

        public override void Show()
        {
            base.Show();
            foreach (var guest in mGuests)
            {
                guest.Active(true);
            }
        }
    }
}
