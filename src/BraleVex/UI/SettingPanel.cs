/*
 * Init runs once: it hooks the three toggles and builds the language options. BeforeShowing runs
 * on each showing and sets every control from the stored values. Each handler then writes its
 * control's change straight back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Components;

namespace BraleVex.UI
{
    // The settings: the music, sound and notification switches (kept by FreeData) and the language of the texts
    // (Localization.currentLanguage, which reloads them).
    public class SettingPanel : BraleVexBasePanel
    {
        [SerializeField]
        private CustomToggle mToggleMusic = null;
        [SerializeField]
        private CustomToggle mToggleSound = null;
        [SerializeField]
        private CustomToggle mToggleNotification = null;
        [SerializeField]
        private Dropdown mDropdownLanguage = null;

        /// <summary>
        /// Language names in the key order of Localization.languageDict; a dropdown index is an
        /// index into this list, so the options are added in the same order.
        /// </summary>
        private List<string> mLanguages;

        internal override void Init()
        {
            base.Init();

            mToggleMusic.onValueChanged = OnToggleMusic_Changed;
            mToggleSound.onValueChanged = OnToggleSound_Changed;
            mToggleNotification.onValueChanged = OnToggleNotification_Changed;

            // The list is built before the options so that option i and mLanguages[i] are the same
            // language.
            mLanguages = new List<string>(Localization.languageDict.Keys);
            mDropdownLanguage.ClearOptions();
            foreach (string language in mLanguages)
            {
                mDropdownLanguage.options.Add(new Dropdown.OptionData() { text = language });
            }
            mDropdownLanguage.onValueChanged.AddListener(OnDropdownLanguage_Changed);
        }

        protected override void BeforeShowing()
        {
            base.BeforeShowing();

            mToggleMusic.SetValue(FreeData.EnableMusic, false);
            mToggleSound.SetValue(FreeData.EnableSFX, false);
            mToggleNotification.SetValue(FreeData.EnableNotification, false);
            // List.IndexOf returns -1 when the current language is not one of the dictionary's
            // keys.
            mDropdownLanguage.value = mLanguages.IndexOf(Localization.currentLanguage);
        }

        private void OnToggleMusic_Changed(bool pIsOn)
        {
            FreeData.EnableMusic = pIsOn;
        }

        private void OnToggleSound_Changed(bool pIsOn)
        {
            FreeData.EnableSFX = pIsOn;
        }

        private void OnToggleNotification_Changed(bool pIsOn)
        {
            FreeData.EnableNotification = pIsOn;
        }

        private void OnDropdownLanguage_Changed(int pIndex)
        {
            Localization.currentLanguage = mLanguages[pIndex];
            // PlayerPrefs.Save writes the stored preferences to disk at once instead of waiting
            // for the application to quit.
            PlayerPrefs.Save();
        }
    }
}
