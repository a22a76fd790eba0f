/*
 * Draws the selected hero's skill tree slots and opens a detail popup for an unlocked skill.
 * Refresh takes the hero's skills from the game data's skill tree. Each skill's unlock state shows
 * either its icon button, joint and border, or its lock icon. The popup is cloned from its prefab
 * on the first tap and reused after that.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using ralderix;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Utilities.Common;
using Spine;
using Utilities.Inspector;


namespace BraleVex.UI {
	public class TavernHeroSkill : MonoBehaviour {
		[Header("UI")]
		public ExtButton[] btnSkillsIcon;
		public Image[] imgLockIcons;
		public Image[] imgSkillBorders;
		public SkillDetailPopup skillDetailPopup;
		public Image[] imgJoints;

		public void Refresh() {
			var selectedHero = MainPanel.instance.TavernPanel.selectedHero;
			var tree = BraleVex.GameData.getInstance().skillTreeGroup;
			// Skill i drives slot i in all four arrays, so each array needs at least as many
			// entries as there are skills. A null list leaves every slot as it was.
			var skills = tree.GetSkills(selectedHero.getId());
			if (skills != null) {
				for (int i = 0; i < skills.Count; i++) {
					bool isUnlock = skills[i].IsUnlock();
					btnSkillsIcon[i].SetActive(isUnlock);
					imgLockIcons[i].SetActive(!isUnlock);
					imgJoints[i].SetActive(isUnlock);
					imgSkillBorders[i].SetActive(isUnlock);
					if (isUnlock) {
						btnSkillsIcon[i].img.sprite = skills[i].GetIcon();
						int temp = i; // Always use closure temp instead of i in callback.
						// Old listeners are removed so repeated Refresh calls do not stack
						// handlers; one tap opens the popup once.
						btnSkillsIcon[i].onClick.RemoveAllListeners();
						btnSkillsIcon[i].onClick.AddListener(() => ShowSkillInfo(skills[temp]));
					}
				}
			}
		}
		public void UpgradeSkill(int pSkillId) {
			var selectedHero = MainPanel.instance.TavernPanel.selectedHero;
			var skillData = BraleVex.GameData.getInstance().skillTreeGroup.GetSkill(selectedHero.getId(), pSkillId);
			// Refresh runs whether or not the level-up happened.
			if (skillData.CanUpgrade()) {
				skillData.levelUp();
			}
			Refresh();
		}

		public void OnCurrencyChanged(CurrencyChangeEvent e) {

		}

		void ShowSkillInfo(SkillData pSkillData) {
			// On the first call the field still points at the prefab. It is replaced by an
			// instance under the tavern panel that is initialised and hidden, so later calls skip
			// this block and reuse that instance.
			if (skillDetailPopup.gameObject.IsPrefab()) {
				skillDetailPopup = Instantiate(skillDetailPopup, MainPanel.instance.TavernPanel.transform);
				skillDetailPopup.Init();
				skillDetailPopup.SetActive(false);
			}
			skillDetailPopup.Init(pSkillData);
			MainPanel.instance.TavernPanel.PushPanel(skillDetailPopup);
		}
	}
}
