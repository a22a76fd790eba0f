/*
 * Builds a SettingPanel by hand and sets its private switch and dropdown fields through
 * reflection. It then runs the panel's non-public Init and pushes the panel onto a
 * PanelController. Each test presses the switches' Buttons or sets the dropdown, then calls
 * Player.Reset or Restart to check that the FreeData flags, the audio and
 * Localization.currentLanguage keep the chosen values. Dispose puts the static language back to
 * the default so that later tests start in it.
 */
using System;
using System.IO;
using System.Reflection;
using BraleVex.UI;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Components;
using Utilities.Pattern.UI;
using Xunit;

namespace BraleVex.Tests
{
    // The settings panel as MainPanel opens it (Init, then pushed), its switches pressed as the player presses
    // them; a new run (Player.Reset) reads the settings again from the PlayerPrefs file.
    public class SettingsTests : GameTest
    {
        private readonly Dropdown mLanguage;
        private readonly Button mMusic;
        private readonly Button mSound;
        private readonly Button mNotification;

        public SettingsTests()
        {
            // The panel's prefab: its switches and language list, wired as the inspector would.
            SettingPanel panel = new GameObject("SettingPanel").AddComponent<SettingPanel>();
            // Each toggle object carries both a Button and a CustomToggle. The panel's field holds
            // the CustomToggle, while the test presses the Button.
            mMusic = wire(panel, "mToggleMusic");
            mSound = wire(panel, "mToggleSound");
            mNotification = wire(panel, "mToggleNotification");
            mLanguage = new GameObject("Language", typeof(Dropdown)).GetComponent<Dropdown>();
            setField(panel, "mDropdownLanguage", mLanguage);
            // Init is non-public on PanelController, so it is invoked by reflection before the
            // push.
            typeof(PanelController).GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, null);
            new GameObject("MainPanel").AddComponent<PanelController>().PushPanelToTop(panel);
        }

        public override void Dispose()
        {
            // currentLanguage is static, so without this reset the Spanish chosen in one test
            // would carry over into the next.
            Localization.currentLanguage = Localization.defaultLanguage;
            base.Dispose();
        }

        private static Button wire(SettingPanel pPanel, string pField)
        {
            GameObject toggle = new GameObject(pField, typeof(Button), typeof(CustomToggle));
            setField(pPanel, pField, toggle.GetComponent<CustomToggle>());
            return toggle.GetComponent<Button>();
        }

        private static void setField(SettingPanel pPanel, string pField, object pValue)
        {
            // A misspelled field name makes GetField return null. SetValue then throws, and the
            // test fails while it is being built.
            typeof(SettingPanel).GetField(pField, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pPanel, pValue);
        }

        [Fact]
        public void SwitchesPressedInThePanelAreThereAfterARestart()
        {
            // Music starts switched on.
            Assert.True(FreeData.EnableMusic);
            mMusic.onClick.Invoke();
            // Notification is pressed twice, so it ends on. Music and sound are pressed once each,
            // so they end off.
            mNotification.onClick.Invoke();
            mNotification.onClick.Invoke();
            mSound.onClick.Invoke();

            Player.Reset();

            Assert.False(FreeData.EnableMusic);
            Assert.False(FreeData.EnableSFX);
            Assert.True(FreeData.EnableNotification);
        }

        [Fact]
        public void MusicAndSoundStopWhenSwitchedOffAndStayOffAfterARestart()
        {
            SoundManager.instance.PlayMusic(SoundIDs.MUSIC_BG_CASTLE, true);
            SoundManager.instance.PlaySFX(SoundIDs.SOUND_BATTLE_GENERAL_SLASH, true, true);
            AudioSource music = Field<AudioSource>(SoundManager.instance, "mMusic");
            Assert.True(music.isPlaying);
            // The looping sound effect plays on another AudioSource on the same GameObject as
            // mMusic.
            Assert.Contains(music.GetComponents<AudioSource>(), pSource => pSource != music && pSource.isPlaying);

            // The looping battle sound is stopped first, so that switching music off leaves no
            // source on the object playing.
            SoundManager.instance.StopAllBattleSFXs();
            mMusic.onClick.Invoke();
            Assert.DoesNotContain(music.GetComponents<AudioSource>(), pSource => pSource.isPlaying);
            mSound.onClick.Invoke();
            // With sound switched off, this new effect must not start.
            SoundManager.instance.PlaySFX(SoundIDs.SOUND_BUILDING_UNDER_CONSTRUCTION, false, true);
            Assert.DoesNotContain(music.GetComponents<AudioSource>(), pSource => pSource.isPlaying);

            // Music was saved as off, so after the restart PlayMusic stays silent.
            Restart();
            SoundManager.instance.PlayMusic(SoundIDs.MUSIC_BG_CASTLE, true);
            Assert.False(Field<AudioSource>(SoundManager.instance, "mMusic").isPlaying);
        }

        [Fact]
        public void ALanguageChosenInThePanelChangesTheTextsAndStays()
        {
            string english = Localization.Get(Localization.P_TITLE_SETTINGS);

            // Setting Dropdown.value raises its onValueChanged event, which is how the panel
            // learns the choice.
            mLanguage.value = mLanguage.options.FindIndex(pOption => pOption.text == "spanish");

            string spanish = Localization.Get(Localization.P_TITLE_SETTINGS);
            Assert.NotEqual(english, spanish);
            Assert.Equal("Ajustes", spanish);
            Player.Reset();
            // The chosen language is read back after the reset.
            Assert.Equal("spanish", Localization.currentLanguage);
        }
    }
}
