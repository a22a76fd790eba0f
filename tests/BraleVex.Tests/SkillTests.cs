using System.Collections.Generic;
using BraleVex.UI;
using Spine.Unity;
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
        private readonly List<GameCharacterInfo> mPrefabs = PrefabCollection.instance.allies;

        public override void Dispose()
        {
            PrefabCollection.instance.allies = mPrefabs;
            base.Dispose();
        }

        [Theory]
        [InlineData(IDs.HERO_WITCH, 10, 12, 7f)] // Prophecy: the allies' evasion, 5 +1 a level
        [InlineData(IDs.HERO_KNIGHT, 3, 13, 14f)] // Shield Mastery: block chance, 10 +2 a level
        [InlineData(IDs.HERO_LION, 4, EffectType.RECEIVE_DAMAGE, 7f)] // Thick Fur: less damage taken, 5 +1 a level
        public void AHeroGetsItsElevenSkillsAndAPassiveAtLevel3GivesThatLevelsBonus(int pHeroId, int pSlot, int pEffect, float pBonus)
        {
            GameData data = StartGame();
            Equip(data, pHeroId).SetCurrentRank(5); // as a save holds it: the top rank, the passive at level 3
            List<SkillData> tree = data.skillTreeGroup.GetSkills(pHeroId);
            tree[pSlot].setLevel(3);

            GameCharacterController hero = StartBattle().getHero(pHeroId);

            SkillController skills = hero.getSkillController();
            Assert.Equal(11, skills.getTotalSkill());
            for (int i = 0; i < 11; i++)
            {
                Assert.StartsWith(string.Format("A{0}Skill{1:00}_", pHeroId + 1, i + 1), skills.getSkillByIndex(i).GetType().Name);
                Assert.Same(tree[i], skills.getSkillByIndex(i).getSkillData());
            }
            Assert.Equal(pBonus, hero.getDurationEffectManager().getEffectValue(pEffect));
        }

        [Theory]
        [InlineData(IDs.HERO_WITCH, 10, 12)]
        [InlineData(IDs.HERO_KNIGHT, 3, 13)]
        [InlineData(IDs.HERO_LION, 4, EffectType.RECEIVE_DAMAGE)]
        public void APassiveAboveTheHerosRankCannotBeLearnedAndStaysOff(int pHeroId, int pSlot, int pEffect)
        {
            GameData data = StartGame();
            HeroData heroData = Equip(data, pHeroId); // just unlocked: rank 1
            heroData.levelUpTo(11); // a skill point
            SkillData skill = data.skillTreeGroup.GetSkills(pHeroId)[pSlot];
            data.skillTreeGroup.GetSkill(pHeroId, skill.baseData.skillRequirement).setLevel(1); // the skill before it learned

            Assert.False(skill.levelUp());
            Assert.Equal(0, skill.getLevel());
            Assert.Equal(1, heroData.skillPoint);

            GameCharacterController hero = StartBattle().getHero(pHeroId);
            Assert.False(hero.getSkillController().getSkillByIndex(pSlot).isEnable());
            Assert.Equal(0f, hero.getDurationEffectManager().getEffectValue(pEffect));
        }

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
            PrefabCollection.instance.allies = new List<GameCharacterInfo>();
            for (int i = 0; i <= IDs.HERO_LION; i++)
            {
                PrefabCollection.instance.allies.Add(BuildHeroPrefab("A" + (i + 1)));
            }
            Build<MainPanel>(6).gameObject.SetActive(true);
            GameObject scene = new GameObject("Game");
            scene.SetActive(false);
            GameManager battle = scene.AddComponent<GameManager>();
            battle.cameraFollower = scene.AddComponent<CameraFollower>();
            battle.cameraFollower.viewCamera = new GameObject("Camera").AddComponent<Camera>();
            InGameFxManager fx = scene.AddComponent<InGameFxManager>();
            fx.canvasLayer = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).GetComponent<RectTransform>();
            fx.fxs = new List<InGameFx>();
            fx.canvasFxs = new List<InGameFx>();
            scene.SetActive(true);
            Player.Step(0.1f);
            return battle;
        }

        private static GameCharacterInfo BuildHeroPrefab(string pName)
        {
            GameObject prefab = new GameObject(pName);
            prefab.SetActive(false);
            GameCharacterInfo info = prefab.AddComponent<GameCharacterInfo>();
            GameObject view = new GameObject("view");
            view.transform.SetParent(prefab.transform, false);
            info.characterView = view.AddComponent<MeshRenderer>();
            view.AddComponent<SkeletonAnimation>();
            prefab.AddComponent<BaseSkillController>();
            return info;
        }
    }
}
