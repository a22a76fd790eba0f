using System.Collections.Generic;
using BraleVex.UI;
using UnityEngine;
using Xunit;

namespace BraleVex.Tests
{
    // A hero's skills as the battle gives them: GameManager spawns the heroes of the line-up from their prefabs
    // (a GameCharacterInfo with its BaseSkillController, as PrefabCollection lists them by hero id), and
    // BaseSkillController equips the hero's eleven skills with the hero's SkillTree data; a passive puts its
    // bonus on when its hero comes on the field.
    public class SkillTests : GameTest
    {
        [Theory]
        [InlineData(IDs.HERO_WITCH, 10, 12, 7f)] // Prophecy: the allies' evasion, 5 +1 a level
        [InlineData(IDs.HERO_KNIGHT, 3, 13, 14f)] // Shield Mastery: block chance, 10 +2 a level
        [InlineData(IDs.HERO_LION, 4, EffectType.RECEIVE_DAMAGE, 7f)] // Thick Fur: less damage taken, 5 +1 a level
        public void AHeroGetsItsElevenSkillsAndAPassiveAtLevel3GivesThatLevelsBonus(int pHeroId, int pSlot, int pEffect, float pBonus)
        {
            GameData data = StartGame();
            // Rank 5 is also what the knight's Shield Mastery needs in the second case.
            Equip(data, pHeroId).SetCurrentRank(5); // as a save holds it: the top rank, the passive at level 3
            List<SkillData> tree = data.skillTreeGroup.GetSkills(pHeroId);
            // Set straight on the tree's own data, which the battle's skill reads (checked with
            // Assert.Same below).
            tree[pSlot].setLevel(3);

            // The hero is fetched only after the battle starts, once its skill controller has been
            // equipped.
            GameCharacterController hero = StartBattle().getHero(pHeroId);

            SkillController skills = hero.getSkillController();
            Assert.Equal(11, skills.getTotalSkill());
            for (int i = 0; i < 11; i++)
            {
                // The class name is the hero id plus one and the slot plus one, two digits: slot
                // 10 of hero id 2 must be A3Skill11_.
                Assert.StartsWith(string.Format("A{0}Skill{1:00}_", pHeroId + 1, i + 1), skills.getSkillByIndex(i).GetType().Name);
                // This is the same SkillData object as the tree's, not a copy, so a level set on
                // the tree is the level the battle uses.
                Assert.Same(tree[i], skills.getSkillByIndex(i).getSkillData());
            }
            // Level 3 is the base plus two steps: the witch's 5 + 2×1 = 7, and the knight's 10 +
            // 2×2 = 14.
            Assert.Equal(pBonus, hero.getDurationEffectManager().getEffectValue(pEffect));
        }

        // The rank rule is the skill tree's, alike for every hero: the witch's Prophecy (slot 10, the allies' evasion).
        [Fact]
        public void APassiveAboveTheHerosRankCannotBeLearnedAndStaysOff()
        {
            GameData data = StartGame();
            HeroData heroData = Equip(data, IDs.HERO_WITCH); // just unlocked: rank 1
            heroData.levelUpTo(11); // a skill point
            SkillData skill = data.skillTreeGroup.GetSkills(IDs.HERO_WITCH)[10];
            data.skillTreeGroup.GetSkill(IDs.HERO_WITCH, skill.baseData.skillRequirement).setLevel(1); // the skill before it learned

            // The required skill and the skill point are both there, so only the rank refuses it:
            // the level stays 0 and the point is kept.
            Assert.False(skill.levelUp());
            Assert.Equal(0, skill.getLevel());
            Assert.Equal(1, heroData.skillPoint);

            GameCharacterController hero = StartBattle().getHero(IDs.HERO_WITCH);
            // The unlearned passive is disabled and adds no evasion (effect 12, as in Prophecy's
            // case above).
            Assert.False(hero.getSkillController().getSkillByIndex(10).isEnable());
            Assert.Equal(0f, hero.getDurationEffectManager().getEffectValue(12));
        }

        // An ally aura reaches every ally of the line-up, those spawned before its hero too: the knight's Protect
        // The Ladies (slot 6) covers the witch ahead of him in the line-up.
        [Fact]
        public void AnAllyAuraReachesTheAlliesSpawnedBeforeItsHero()
        {
            GameData data = StartGame();
            Equip(data, IDs.HERO_WITCH);
            Equip(data, IDs.HERO_KNIGHT).SetCurrentRank(5);
            // Level 2 is 10 + 2 = 12, the witch's damage reduction below.
            data.skillTreeGroup.GetSkills(IDs.HERO_KNIGHT)[5].setLevel(2); // 10 +2 a level

            GameManager battle = StartBattle();
            // The witch is equipped, and so spawned, before the knight, and still gets his aura.
            Assert.Equal(12f, battle.getHero(IDs.HERO_WITCH).getDurationEffectManager().getEffectValue(EffectType.RECEIVE_DAMAGE));
        }

        /// <summary>
        /// The line-up follows the order of the calls. The HeroData is returned so the caller can
        /// set its rank or level.
        /// </summary>
        private static HeroData Equip(GameData pData, int pHeroId)
        {
            HeroData hero = pData.heroesGroup.getHero(pHeroId);
            hero.unlock();
            pData.gamePlayGroup.GameModeManager.NormalGame.equipHero(pHeroId);
            return hero;
        }

        // The battle of the normal game as the start begins it: the home scene's main panel switches to the battle
        // UI and starts it; the battle scene holds its GameManager, its camera and its fx manager; the heroes'
        // prefabs are in the collection.
        private static GameManager StartBattle()
        {
            // The prefabs must be in the collection before GameManager spawns the heroes from it.
            AddLineUpPrefabs();
            Build<MainPanel>(6).gameObject.SetActive(true);
            GameObject scene = new GameObject("Game");
            // The scene is kept inactive so Unity defers the components' Awake until the camera
            // follower and fx manager are wired.
            scene.SetActive(false);
            GameManager battle = scene.AddComponent<GameManager>();
            battle.cameraFollower = scene.AddComponent<CameraFollower>();
            battle.cameraFollower.viewCamera = new GameObject("Camera").AddComponent<Camera>();
            AddFxManager(scene);
            scene.SetActive(true);
            Player.Step(0.1f);
            // the battle starts on the next frame (GameBattleInit, as after a scene load), its heroes start on the one after
            Player.Step(0.1f);
            Player.Step(0.1f);
            return battle;
        }
    }
}
