using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BraleVex.UI;
using ralderix;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Pattern.UI;
using Xunit;

namespace BraleVex.Tests
{
    // A tutorial as the game runs it: TutorialsManager hears the event that opens a feature, queues the
    // tutorial, the tutorial points at the buttons the player presses, and TutFlowsGroup keeps it finished.
    [Collection("PlayerPrefs")]
    public class TutorialTests : IDisposable
    {
        // The panels this path opens; the other panels of the scene are left out.
        private static readonly string[] sPanels = { "mHintWidget", "mBattleGatePanel", "mBattleModePanel" };
        private const int DEPTH = 6;

        private readonly string mDataDir;

        public TutorialTests()
        {
            mDataDir = Path.Combine(Path.GetTempPath(), "bralevex-tutorials-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(mDataDir);
            Environment.SetEnvironmentVariable(Application.DATA_DIR_VARIABLE, mDataDir);
            Player.Reset();
        }

        public void Dispose()
        {
            Player.Reset();
            Environment.SetEnvironmentVariable(Application.DATA_DIR_VARIABLE, null);
            Directory.Delete(mDataDir, true);
        }

        [Fact]
        public void DungeonTutorialRunsToItsEndAndIsNotShownAgainAfterAReload()
        {
            GameData data = StartGame();
            List<int> shown = new List<int>();
            TutorialsManager tutorials = BuildScene();
            tutorials.onTutorialRun += shown.Add;

            data.UnlockFeature(IDs.FEATURE_DUNGEON_MODE);
            Player.Run(2f);
            Assert.Equal(new[] { TutFlowsGroup.TUT_12_DUNGEON }, shown);

            // the player presses what the tutorial points at: the battle gate, then the dungeon's entry
            UIControlHUD.instance.BtnBattleGate.onClick.Invoke();
            Player.Run(1f);
            BattleGatePanel gate = MainPanel.instance.BattleGatePanel;
            Assert.Same(gate, MainPanel.instance.topPanel);
            Assert.False(data.tutFlowsGroup.IsFinished(TutFlowsGroup.TUT_12_DUNGEON));
            gate.DungeonMode.BtnEnter.onClick.Invoke();
            Player.Run(2f);

            Assert.True(data.tutFlowsGroup.IsFinished(TutFlowsGroup.TUT_12_DUNGEON));
            Assert.False(tutorials.IsShowing);
            data.saveGame();
            PlayerPrefs.Save();

            // a new run of the game, the save read again from the disk
            Player.Reset();
            Environment.SetEnvironmentVariable(Application.DATA_DIR_VARIABLE, mDataDir + "-elsewhere");
            PlayerPrefs.GetInt("any", 0);
            Environment.SetEnvironmentVariable(Application.DATA_DIR_VARIABLE, mDataDir);
            data = StartGame();
            shown.Clear();
            tutorials = BuildScene();
            tutorials.onTutorialRun += shown.Add;

            RGame.raiseEvent(new FeatureUnlockedEvent { feature = Feature.DungeonMode });
            Player.Run(2f);

            Assert.True(data.tutFlowsGroup.IsFinished(TutFlowsGroup.TUT_12_DUNGEON));
            Assert.Empty(shown);
            Assert.False(tutorials.IsShowing);
        }

        private static GameData StartGame()
        {
            new RGame();
            return new GameData();
        }

        // What the scene gives the start: the tutorials, the focus overlay, the HUD and the main panel, each with
        // the references its prefab would hold; then the Init chain the start runs.
        private static TutorialsManager BuildScene()
        {
            TutorialsManager tutorials = (TutorialsManager)Build(typeof(TutorialsManager), null, DEPTH);
            TransitionFXController fx = (TransitionFXController)Build(typeof(TransitionFXController), null, DEPTH);
            fx.imgFadeBg.gameObject.SetActive(false);
            fx.loadingLayer.SetActive(false);
            UIControlHUD hud = (UIControlHUD)Build(typeof(UIControlHUD), null, DEPTH);
            MainPanel main = (MainPanel)Build(typeof(MainPanel), null, DEPTH);
            foreach (Component root in new Component[] { tutorials, fx, hud, main })
            {
                root.gameObject.SetActive(true);
            }

            typeof(MainPanel).GetMethod("Init", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, null);
            tutorials.Init();
            Player.Step(0.1f);
            return tutorials;
        }

        // A component on an object of its own under pParent (a root is built switched off, a panel stays off until
        // it is pushed), the unset serialized references of its game classes (and of its PanelController part)
        // filled with new objects pDepth levels down.
        private static Component Build(Type pType, Transform pParent, int pDepth)
        {
            GameObject tObject = new GameObject(pType.Name, typeof(RectTransform));
            tObject.SetActive(pParent != null && !typeof(PanelController).IsAssignableFrom(pType));
            if (pParent != null)
            {
                tObject.transform.SetParent(pParent, false);
            }
            if (typeof(Selectable).IsAssignableFrom(pType))
            {
                tObject.AddComponent<Image>(); // a button made in the editor comes with its image
            }
            Component tComponent = tObject.AddComponent(pType);
            for (Type tType = pType; tType != null && (tType.Assembly == typeof(GameData).Assembly || tType == typeof(PanelController)); tType = tType.BaseType)
            {
                foreach (FieldInfo tField in tType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool tSerialized = tField.IsPublic || tField.IsDefined(typeof(SerializeField), true);
                    bool tOtherPanel = typeof(PanelController).IsAssignableFrom(tField.FieldType) && Array.IndexOf(sPanels, tField.Name) < 0;
                    if (!tSerialized || tOtherPanel || tField.GetValue(tComponent) != null)
                    {
                        continue;
                    }
                    object tValue = Make(tField.FieldType, tObject.transform, pDepth - 1);
                    if (tValue != null)
                    {
                        tField.SetValue(tComponent, tValue);
                    }
                }
            }
            return tComponent;
        }

        private static object Make(Type pType, Transform pParent, int pDepth)
        {
            if (pDepth < 0)
            {
                return null;
            }
            if (pType == typeof(GameObject) || pType == typeof(Transform) || pType == typeof(RectTransform))
            {
                GameObject tObject = new GameObject(pType.Name, typeof(RectTransform));
                tObject.transform.SetParent(pParent, false);
                return pType == typeof(GameObject) ? (object)tObject : tObject.transform;
            }
            if (typeof(Component).IsAssignableFrom(pType))
            {
                return pType.IsAbstract ? null : Build(pType, pParent, pDepth);
            }
            Type tItem = pType.IsArray ? pType.GetElementType()
                : pType.IsGenericType && pType.GetGenericTypeDefinition() == typeof(List<>) ? pType.GetGenericArguments()[0] : null;
            if (tItem != null && (typeof(Component).IsAssignableFrom(tItem) || tItem == typeof(GameObject)))
            {
                object tFirst = Make(tItem, pParent, pDepth);
                IList tList = pType.IsArray ? (IList)Array.CreateInstance(tItem, 1) : (IList)Activator.CreateInstance(pType);
                if (pType.IsArray)
                {
                    tList[0] = tFirst;
                }
                else
                {
                    tList.Add(tFirst);
                }
                return tList;
            }
            ConstructorInfo tOnObject = pType.GetConstructor(new[] { typeof(GameObject) });
            if (tOnObject != null)
            {
                GameObject tObject = new GameObject(pType.Name, typeof(RectTransform));
                tObject.transform.SetParent(pParent, false);
                return tOnObject.Invoke(new object[] { tObject });
            }
            return null;
        }
    }
}
