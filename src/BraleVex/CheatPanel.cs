/*
 * Provides an in-game test panel: a hero tab for picking the heroes in five equip slots and their
 * skill levels, and an enemy tab for choosing per-enemy counts and a race. Each time the cheat
 * button opens the panel, updateEquip copies the current equipped heroes and skill levels into
 * mEquippedHeroes. Slot edits only change that copy until Confirm runs refreshEquip, which writes
 * skills and heroes back to the game data and publishes the enemy choices through the static
 * CHEAT_ENEMY_WAVE and CHEAT_ENEMY_RACE fields. Other buttons skip waves or stages, force the
 * courier, and toggle auto tap or double game speed. Listeners are attached once, on the first
 * OnEnable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using ralderix;

namespace BraleVex
{
	/// <summary>
	/// This class provides cheat features to test game.
	/// </summary>
	public class CheatPanel : MonoBehaviour
	{
		/// <summary>
		/// Binds one row under heroSkillsHub: child 0 is the name, child 1 the level slider and
		/// child 2 the level text.
		/// </summary>
		private class SkillInfoView
		{
			public Transform				transform;
			public Text						skillName;
			public Slider					skillSlider;
			public Text						skilLValue;
			public SkillData				data;

		}

		/// <summary>
		/// Working copy of one equip slot; heroId -1 or an id with no hero data both count as
		/// empty.
		/// </summary>
		private class HeroInfo
		{
			public int						heroId = -1;
			public List<int>				skillLevels = new List<int>();

			public bool hasHero()
			{
				return GameData.getInstance().heroesGroup.getHero(heroId) != null;
			}
		}

		private const int					TAB_HERO = 0;
		private const int					TAB_ENEMY = 1;

		public	Button						bHero;
		public	Button						bEnemy;
		public	Button						bActiveCourier;

		public	Transform					heroPanel;
		public	Transform					enemyPanel;

		public	Transform					enemySelector;
		public	Transform					enemyRaceSelector;

		public	Button						bConfirm;
		public	Button						bCancel;

		public	Button						bCheat;
		public	Button						bSkipWave;
		public	Button						bSkipStage;
		public	Button						bSkip10Stage;

		public	Toggle						bAutoTap;
		public	Toggle						bSpeedUp;

		public	Transform					contentLayer;
		
		// Heroes //
		[Header("*HERO*")]
		public	Transform					heroEquipHub;
		public	Transform					heroStatsHub;
		public	Dropdown					heroSelector;
		public	Transform					heroSkillsHub;
		public	Button						bConfirmEquip;
		public	Button						bCancelEquip;

		// enemies //
		private	List<Dropdown>				enemySelect;
		private List<Toggle>				enemyRaceSelect;

		/// <summary>
		/// Read elsewhere as the enemy cheat settings; they are static, so they outlive this panel
		/// and are shown again the next time the panel opens.
		/// </summary>
		public static WaveData				CHEAT_ENEMY_WAVE = null;
		/// <summary>
		/// Index of the first race toggle that is on, or -1 when none is on.
		/// </summary>
		public static int					CHEAT_ENEMY_RACE = -1;

		// Heroes //
		private List<Button>				heroEquipViewList;
		/// <summary>
		/// Always five entries once updateEquip has run; slot buttons and Confirm need it to have
		/// run first.
		/// </summary>
		private HeroInfo[]					mEquippedHeroes;
		private List<SkillInfoView>			heroSkillInfo;

		private	bool						mInit;
		private int							mCurrentTab;
		/// <summary>
		/// Slot whose details are open in heroStatsHub; Confirm Equip writes into this slot.
		/// </summary>
		private int							mCurrentSelectSlot;
		/// <summary>
		/// Set when an enemy dropdown changes, so Confirm only rebuilds CHEAT_ENEMY_WAVE after the
		/// user has edited a count.
		/// </summary>
		private bool						mEnemyChange;

		/// <summary>
		/// Builds every listener and dropdown once; the mInit guard keeps repeated OnEnable calls
		/// from adding the same listeners again.
		/// </summary>
		private void init()
		{
			if (!mInit)
			{
				mInit = true;

				// init UI //
				bHero.onClick.AddListener(() => { setCurrentTab(0); });
				bEnemy.onClick.AddListener(() => { setCurrentTab(1); });
				bActiveCourier.onClick.AddListener(() => { GiftManager.instance.Courier.ActiveCourierForcefully(null); });

				// init heroes //

				heroEquipViewList = new List<Button>();
				for (int i = 0; i < heroEquipHub.childCount; i++)
				{
					Button bSlot = heroEquipHub.GetChild(i).GetComponent<Button>();
					heroEquipViewList.Add(bSlot);

					// Copies the loop variable so each slot's listener opens its own index and not
					// the final value of i.
					int index = i;
					bSlot.onClick.AddListener(() =>
					{
						showSlot(index);
					});
				}

				var list = GameData.getInstance().heroesGroup.GetHeroes(false, false);
				heroSelector.ClearOptions();
				for (int i = 0; i < list.Count; i++)
				{
					Dropdown.OptionData op = new Dropdown.OptionData();
					op.text = list[i].getName();
					heroSelector.options.Add(op);
				}

				// NONE is always the last option, so index Count - 1 means an empty slot
				// everywhere below.
				Dropdown.OptionData opNone = new Dropdown.OptionData();
				opNone.text = "NONE";
				heroSelector.options.Add(opNone);

				heroSelector.onValueChanged.AddListener((int index) =>
				{
					showHeroStats();
				});

				heroSkillInfo = new List<SkillInfoView>();

				for (int i = 0; i < heroSkillsHub.childCount; i++)
				{
					Transform panel = heroSkillsHub.GetChild(i);
					SkillInfoView info = new SkillInfoView();
					info.transform = panel;

					info.skillName = panel.GetChild(0).GetComponent<Text>();
					info.skillSlider = panel.GetChild(1).GetComponent<Slider>();
					info.skillSlider.onValueChanged.AddListener((float v) =>
					{
						// The slider label reads info.skilLValue when the slider moves, so it uses
						// the field assigned just below.
						UIHelper.setText(info.skilLValue, ((int)v).ToString());
					});
					info.skilLValue = panel.GetChild(2).GetComponent<Text>();

					heroSkillInfo.Add(info);
				}

				bConfirmEquip.onClick.AddListener(() =>
				{
					// The dropdown index is used directly as the hero id.
					int heroId = heroSelector.value;
					// A real hero that already sits in a different slot is rejected and the
					// details stay open; picking NONE is always allowed.
					if (heroId < heroSelector.options.Count - 1)
					{
						for (int i = 0; i < mEquippedHeroes.Length; i++)
						{
							if (mEquippedHeroes[i].heroId == heroId && i != mCurrentSelectSlot)
							{
								return;
							}
						}
					}

					mEquippedHeroes[mCurrentSelectSlot].heroId = heroId;
					mEquippedHeroes[mCurrentSelectSlot].skillLevels.Clear();
					for (int i = 0; i < heroSkillInfo.Count; i++)
					{						
						// Stores one level per skill row, including hidden rows; refreshEquip only
						// applies as many as the hero has skills.
						mEquippedHeroes[mCurrentSelectSlot].skillLevels.Add((int)heroSkillInfo[i].skillSlider.value);
					}

					UIHelper.setVisible(heroStatsHub, false);
				});

				bCancelEquip.onClick.AddListener(() =>
				{
					UIHelper.setVisible(heroStatsHub, false);
				});

				bConfirm.onClick.AddListener(() =>
				{
					// apply settings //
					refreshEquip();
				});

				bCancel.onClick.AddListener(() =>
				{
					UIHelper.setVisible(contentLayer, false);
					UI.UIControlHUD.instance.displayControls = true;
				});

				bCheat.onClick.AddListener(() =>
				{
					updateEquip();
					UIHelper.setVisible(contentLayer, true);
					UI.UIControlHUD.instance.displayControls = false;
				});

				bSkipWave.onClick.AddListener(() =>
				{
					// Ends the current wave by returning every live enemy to its pool.
					GameManager.instance.getPoolsManager().freeAllEnemies();
				});

				bSkipStage.onClick.AddListener(() =>
				{
					// update battle data to the next stage //
					GameManager.instance.getPoolsManager().freeAllEnemies();
					GameModeData mode = GameData.getInstance().CurrentGameMode();
					int wave = mode.getCurrentWave();
					// Jumps to the next multiple of ten: wave 23 gives 23 / 10 = 2, then (2 + 1) *
					// 10 = 30.
					mode.setCurrentWave((MathUtils.floorToInt(wave / 10) + 1) * 10);

				});

				bSkip10Stage.onClick.AddListener(() =>
				{
					// update battle data to the next stage //
					GameManager.instance.getPoolsManager().freeAllEnemies();
					GameModeData mode = GameData.getInstance().CurrentGameMode();
					int wave = mode.getCurrentWave();
					// Same rounding plus 99: wave 23 gives 30 + 99 = 129.
					mode.setCurrentWave((MathUtils.floorToInt(wave / 10) + 1) * 10 + 99);

				});

				bAutoTap.onValueChanged.AddListener((bool b) =>
				{
					GameProperties.getInstance().setAutoTap(bAutoTap.isOn);
					// Auto tap runs at ratio 0.5 while on and is reset to 1 when off.
					GameProperties.getInstance().setAutoTapRatio(bAutoTap.isOn ? 0.5f : 1);
				});

				bSpeedUp.onValueChanged.AddListener((bool b) =>
				{
					Time.timeScale = bSpeedUp.isOn ? 2 : 1;
				});

				// setup monster select //
				enemySelect = new List<Dropdown>();
				for (int i = 0; i < enemySelector.childCount; i++)
				{
					Dropdown select = enemySelector.GetChild(i).GetComponent<Dropdown>();
					select.ClearOptions();
					// Each enemy dropdown offers counts 0 to 9, so a dropdown's value is the count
					// itself.
					for (int j = 0; j < 10; j++)
					{
						Dropdown.OptionData op = new Dropdown.OptionData();
						op.text = j.ToString();
						select.options.Add(op);

						select.onValueChanged.AddListener((int val) =>
						{
							mEnemyChange = true;
						});
					}

					enemySelect.Add(select);
				}

				// enemy races... //
				enemyRaceSelect = new List<Toggle>();
				for (int i = 0; i < enemyRaceSelector.childCount; i++)
				{
					Toggle op = enemyRaceSelector.GetChild(i).GetComponent<Toggle>();
					enemyRaceSelect.Add(op);
				}
			}
		}

		/// <summary>
		/// Applies the working copy: it sets skill levels first, then equips heroes, refreshes the
		/// battle, and finally publishes the enemy cheats and closes the panel.
		/// </summary>
		private void refreshEquip()
		{
			// update status & skills //
			for (int i = 0; i < mEquippedHeroes.Length; i++)
			{
				if (mEquippedHeroes[i].hasHero())
				{
					List<int> skillLevel = mEquippedHeroes[i].skillLevels;
					List<SkillData> skills = GameData.getInstance().heroesGroup.getHero(mEquippedHeroes[i].heroId).GetSkills();
					// Stops at whichever list is shorter, so a hero whose skill list differs from
					// the stored levels never goes out of range.
					for (int j = 0; j < skills.Count && j < skillLevel.Count; j++)
					{
						skills[j].setLevel(skillLevel[j]);
						// dispatch an event to refresh UI //
						RGame.getInstance().getEventDispatcher().raise(new CharacterSkillUpgrade(skills[j]));
					}
				}
			}

			// update hero data to was also update the battle status // 

			for (int i = 0; i < mEquippedHeroes.Length; i++)
			{
				// Slots with no valid hero are written back as -1.
				int heroId = mEquippedHeroes[i].hasHero() ? mEquippedHeroes[i].heroId : -1;
				GameData.getInstance().CurrentGameMode().equipHero(i, heroId);
			}

			GameManager.instance.refreshEquip(false);



			// enemy wave cheat here! //
			if (mEnemyChange)
			{				
				int[] enemyNo = new int[enemySelect.Count];
				for (int i = 0; i < enemySelect.Count; i++)
				{
					enemyNo[i] = enemySelect[i].value;
				}

				// Dropdown i becomes the count for enemy i: values [3, 0, 2] ask for three of
				// enemy 0 and two of enemy 2.
				CHEAT_ENEMY_WAVE = WaveData.create(enemyNo);				
			}

			CHEAT_ENEMY_RACE = -1;
			// Only the first race toggle that is on counts; later toggles are ignored.
			for (int i = 0; i < enemyRaceSelect.Count; i++)
			{
				if (enemyRaceSelect[i].isOn)
				{
					CHEAT_ENEMY_RACE = i;
					break;
				}
			}

			UIHelper.setVisible(contentLayer, false);
			UI.UIControlHUD.instance.displayControls = true;
		}

		private void setCurrentTab(int pTab)
		{
			mCurrentTab = pTab;
			UIHelper.setVisible(heroPanel, mCurrentTab == 0);
			UIHelper.setVisible(enemyPanel, mCurrentTab == 1);
			UIHelper.setVisible(heroStatsHub, false);
		}

		/// <summary>
		/// Opens the detail view for a slot and selects its hero, or NONE when the slot is empty.
		/// </summary>
		private void showSlot(int pIndex)
		{
			mCurrentSelectSlot = pIndex;
			UIHelper.setVisible(heroStatsHub, true);
			heroSelector.value = mEquippedHeroes[pIndex].hasHero() ? mEquippedHeroes[pIndex].heroId : heroSelector.options.Count - 1;
			showHeroStats();
		}

		/// <summary>
		/// Fills one skill row per skill of the selected hero; i carries over so the loop at the
		/// end hides every row left unused.
		/// </summary>
		private void showHeroStats()
		{
			int heroId = heroSelector.value;

			int i = 0;
			// With NONE selected, i stays 0 and every skill row is hidden.
			if (heroId < heroSelector.options.Count - 1)
			{
				List<SkillData> skills = GameData.getInstance().heroesGroup.getHero(heroId).GetSkills();
				for (i = 0; i < skills.Count; i++)
				{
					// find view //
					SkillInfoView view = i < heroSkillInfo.Count ? heroSkillInfo[i] : null;
					if (view != null)
					{
						UIHelper.setVisible(view.transform, true);
						SkillData skill = skills[i];
						UIHelper.setText(view.skillName, skill.GetName());
						UIHelper.setText(view.skilLValue, skill.getLevel() + "");
						view.skillSlider.maxValue = skill.getMaxLevel();
						view.skillSlider.value = skill.getLevel();
					}
				}
			}


			// If the hero has more skills than there are rows, i is already past the row count and
			// nothing is hidden.
			for (; i < heroSkillInfo.Count; i++)
			{
				UIHelper.setVisible(heroSkillInfo[i].transform, false);
			}
		}

		private void OnEnable()
		{
			init();

			// Puts the panel on the main camera in the UI layer at order 10000, drawing it above
			// the usual canvases.
			Canvas canvas = GetComponent<Canvas>();
			canvas.worldCamera = Camera.main;
			canvas.sortingLayerName = "UI";
			canvas.sortingOrder = 10000;
		}

		/// <summary>
		/// Copies the five equipped slots and their current skill levels from the game data.
		/// </summary>
		private void updateEquip()
		{
			// get current data //
			// Hero //
			mEquippedHeroes = new HeroInfo[5];
			for (int i = 0; i < mEquippedHeroes.Length; i++)
			{
				int heroId = GameData.getInstance().CurrentGameMode().getEquippedHeroIdAt(i);
				mEquippedHeroes[i] = new HeroInfo();
				mEquippedHeroes[i].heroId = heroId;
				mEquippedHeroes[i].skillLevels = new List<int>();

				// Only ids of 0 or more are looked up here; an id with no hero data would be
				// passed to getHero as it is.
				if (heroId >= 0)
				{
					List<SkillData> skills = GameData.getInstance().heroesGroup.getHero(heroId).GetSkills();
					for (int j = 0; j < skills.Count; j++)
					{
						mEquippedHeroes[i].skillLevels.Add(skills[j].getLevel());
					}
				}
			}

			refreshUI();
		}

		/// <summary>
		/// Always opens on the hero tab and clears mEnemyChange, so Confirm without edits keeps the
		/// previous enemy wave.
		/// </summary>
		private void refreshUI()
		{
			setCurrentTab(0);

			for (int i = 0; i < mEquippedHeroes.Length; i++)
			{
				UIHelper.setText(heroEquipViewList[i].GetComponentInChildren<Text>(),
					mEquippedHeroes[i].hasHero() ? GameData.getInstance().heroesGroup.getHero(mEquippedHeroes[i].heroId).getName() : "NONE");
			}

			mEnemyChange = false;
			// Shows the previous cheat wave: each dropdown gets the quantity of the matching enemy
			// id, or 0 if that id is not in the wave.
			if (CHEAT_ENEMY_WAVE != null)
			{
				List<EnemyWaveInfo> list = CHEAT_ENEMY_WAVE.getSpawnsData();
				for (int i = 0; i < enemySelect.Count; i++)
				{
					int val = 0;
					for (int j = 0; j < list.Count; j++)
					{
						if (list[j].enemyId == i)
						{
							val = list[j].quantity;
							break;
						}
					}

					enemySelect[i].value = val;
				}
			}
		}
	}
}
