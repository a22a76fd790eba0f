/*
 * Defines power-up definitions and the per-player data that unlocks, buys and runs a timed in-game
 * buff. A claim goes through the base Claim, whose ClamRewards adds the duration to a stored
 * countdown and calls OnStart. OnStart switches the buff on for the item id through GameProperties
 * flags, effects on allied troops and the tower, or one-off actions. onManagedUpdated counts the
 * timer down by game-time delta, reapplies effects for a timer restored from save, and calls
 * OnStop to undo them when time runs out. stopRunning ends a buff early.
 */
using System.Collections.Generic;
using ralderix;
using UnityEngine;
using Utilities.Common;

namespace BraleVex
{
    /// <summary>
    /// Adds a game mode to a consumable definition and keeps the base ordering by currency, price
    /// and id.
    /// </summary>
    [System.Serializable]
    public class PowerUpDefinition : ConsumableItemDefinition, System.IComparable<PowerUpDefinition>
    {
        public int gameMode;

        public int CompareTo(PowerUpDefinition other)
        {
            return base.CompareTo(other);
        }
    }

    public class PowerUpData : ConsumableItemData, System.IComparable<PowerUpData>
    {
        /// <summary>
        /// onUnlocked is raised only by the first Unlock call; onUsed is raised on every successful
        /// claim.
        /// </summary>
        public System.Action onUnlocked;
        public System.Action onUsed;

        /// <summary>
        /// Stored with the numbers 11 and 12. The remaining seconds persist, so a buff that was
        /// running at save time resumes after loading.
        /// </summary>
        private BoolData mUnlocked;
        private FloatData mSecondsRemain;
        private List<Attribute> mAttributes;
        /// <summary>
        /// In-memory only, and true while OnStart's effects are applied. A running timer with this
        /// flag false means the effects have to be reapplied, which onManagedUpdated does.
        /// </summary>
        private bool mTimerIsRuning;

        public float SecondsRemain => mSecondsRemain.getValue();
        public bool Unlocked => mUnlocked.getValue();
        public new PowerUpDefinition baseData { get; private set; }

        /// <summary>
        /// Reads attribute 146 from the copy made in the constructor and returns 0 when there is
        /// none; GetDuration reads the same value.
        /// </summary>
        public float duration {
            get {
                for (var a = 0; a < mAttributes.Count; a++) {
                    if (mAttributes[a].id == 146) {
                        return mAttributes[a].value;
                    }
                }

                return 0;
            }
        }

        private LocalizationGetter mLocalizedName;
        private LocalizationGetter mLocalizedDesc;

        public PowerUpData(int pId, PowerUpDefinition pBaseData) : base(pId, pBaseData)
        {
            baseData = pBaseData;
            mUnlocked = addData(new BoolData(11));
            mSecondsRemain = addData(new FloatData(12));
            // Copies each definition attribute into this instance's own list, which every
            // attribute lookup below reads.
            mAttributes = new List<Attribute>();
            for (var a = 0; a < pBaseData.Attributes.Count; a++) {
                mAttributes.Add(new Attribute(pBaseData.Attributes[a].id, pBaseData.Attributes[a].value));
            }

            mLocalizedName = new LocalizationGetter("POWER_UP_NAME_" + pId, baseData.defaultName);
            // The description falls back to an empty string when no localization exists.
            mLocalizedDesc = new LocalizationGetter("POWER_UP_DESCRIPTION_" + pId, "");
        }

        public int CompareTo(PowerUpData other)
        {
            return baseData.CompareTo(other.baseData);
        }

        public Sprite GetIcon()
        {
            return GeneralSetting.instance.GetPowerUpIcon(baseData.id);
        }

        /// <summary>
        /// Adds the requirement that the power-up is unlocked to the base buy-or-use check.
        /// </summary>
        public override bool CanBuyOrUse()
        {
            return base.CanBuyOrUse() && Unlocked;
        }

        /// <summary>
        /// Only the first call changes anything; later calls raise neither onUnlocked nor the
        /// event. Passing false unlocks without raising UnlockPowerUpEvent.
        /// </summary>
        public void Unlock(bool pSentEvent)
        {
            if (!Unlocked) {
                mUnlocked.setValue(true);
                onUnlocked.Raise();
                if (pSentEvent) {
                    RGame.raiseEvent(new UnlockPowerUpEvent(this));
                }
            }
        }

        /// <summary>
        /// Running means time left above zero, so a negative remainder after the last tick counts
        /// as stopped.
        /// </summary>
        public bool IsRunning()
        {
            return mSecondsRemain.getValue() > 0;
        }

        public void AddDuration(int pAmount)
        {
            mSecondsRemain.addValue(duration);
        }

        /// <summary>
        /// Returns the value of the first attribute with that id, or 0 when none matches.
        /// </summary>
        public float GetAttributeValue(int pId)
        {
            for (int i = 0; i < mAttributes.Count; i++) {
                if (mAttributes[i].id == pId) {
                    return mAttributes[i].value;
                }
            }

            return 0;
        }

        public string GetName()
        {
            return mLocalizedName.Get();
        }

        public string GetDescription()
        {
            return mLocalizedDesc.Get();
        }

        public float GetDuration()
        {
            return GetAttributeValue(146);
        }

        /// <summary>
        /// Returns the strength value for each item id, mostly from the same attributes OnStart
        /// uses. InforceTower adds 100 to attribute 176, so 20 gives 120. Strengthening scales
        /// attribute 145 by 100 and truncates, so 0.25 gives 25. TrainingSpeedUp and unmatched ids
        /// give 0.
        /// </summary>
        public float GetBuffPower()
        {
            var gameData = GameData.getInstance();
            var gameManager = GameManager.instance;

            switch (getId()) {
                case ItemType.SpeedUp:
                    return GetAttributeValue(142);
                case ItemType.Assistant:
                    return GetAttributeValue(143);
                case ItemType.Bomb:
                    return GetAttributeValue(144);
                case ItemType.TowerBlocker:
                    return LogicGeneral.calcPercentage(
                        gameData.CurrentGameMode().getGameModeDuration(), GetAttributeValue(175));
                case ItemType.InforceTower:
                    return GetAttributeValue(176) + 100;
                case ItemType.UltimateSkill:
                    return GetAttributeValue(177);
                case ItemType.LuckBoost:
                    var gameModeData = gameData.CurrentGameMode();

                    // The attribute and the game mode's artifact value are summed, and only a
                    // nonzero sum changes the base of 100 through calcBuffValue. With both at 0
                    // the result stays 100.
                    float value = GetAttributeValue(141) + gameModeData.getArtifactValue(128);
                    float resultReturn = 100;
                    if (value != 0) {
                        resultReturn = LogicGeneral.calcBuffValue(resultReturn, value);
                    }

                    return (resultReturn);
                case ItemType.Strengthening:
                    return ((int)(GetAttributeValue(145) * 100));
                case ItemType.TrainingSpeedUp:
                    break;

                case ItemType.EconomyBoost:
                    var result = GetAttributeValue(140) + gameData.CurrentGameMode().getArtifactValue(126);
                    var resultBoost = 100.0f;
                    if (result != 0) {
                        resultBoost = LogicGeneral.calcBuffValue(resultBoost, result);
                    }

                    return (resultBoost);
            }

            return 0;
        }

        /// <summary>
        /// Adds the full duration to whatever time is left, so using the power-up again while it
        /// runs extends it. OnStart sets the running flag, so the next update does not start the
        /// buff a second time. The analytics name lowercases the definition name and swaps spaces
        /// for underscores, so "Speed Up" logs as use_power_up_speed_up. The returned reward
        /// carries the duration truncated to int.
        /// </summary>
        protected override List<RewardInfo> ClamRewards()
        {
            mSecondsRemain.addValue(duration);

            OnStart();
            onUsed.Raise();
            FirebaseManager.LogEvent($"use_power_up_{baseData.defaultName.ToLower().Replace(" ", "_")}", true);
            return new List<RewardInfo>() { new RewardInfo(RewardType.POWER_UP, getId(), (int)duration) };
        }

        /// <summary>
        /// Applies the buff for this item id, then raises ActivePowerUpEvent in every case. It runs
        /// from ClamRewards, and again from onManagedUpdated when a saved timer is found running
        /// with effects off, as after loading.
        /// </summary>
        private void OnStart()
        {
            mTimerIsRuning = true;
            var gameManager = GameManager.instance;
            var fxManager = InGameFxManager.getInstance();
            switch (baseData.id) {
                case ItemType.SpeedUp: {
                    GameProperties.getInstance().setAutoTap(true);
                }
                    break;
                // Gives every alive allied troop and the allied tower a shield effect lasting the
                // remaining seconds. It also listens for spawns so that troops arriving later get
                // the shield too; OnStop removes that listener.
                case ItemType.Bomb: {
                    GameProperties.getInstance().setShield(true);
                    if (gameManager) {
                        var fullChars = gameManager.getAliveTroops();
                        for (var i = 0; i < fullChars.Count; i++) {
                            var character = fullChars[i];
                            character.addEffect(this, EffectType.ShieldBuff, mSecondsRemain.getValue());
                        }

                        var tower = gameManager.getMyTower(GameCharacterType.ALLIES);
                        if (tower) {
                            tower.addEffect(this, EffectType.ShieldBuff, mSecondsRemain.getValue());
                        }

                        RGame.addListener<GameCharacterSpawn>(shieldOnCharacterSpawn);
                    }
                }
                    break;
                // Bonus damage is attribute 145 times 100, truncated, so 0.3 sets 30. The effects
                // and the spawn listener follow the shield case.
                case ItemType.Strengthening: {
                    GameProperties.getInstance()
                        .setBonusDamage(((int)(GetAttributeValue(145) * 100)));
                    if (gameManager) {
                        var fullChars = gameManager.getAliveTroops();
                        for (var i = 0; i < fullChars.Count; i++) {
                            var character = fullChars[i];
                            character.addEffect(this, EffectType.DamageBuff, mSecondsRemain.getValue());
                        }

                        var tower = gameManager.getMyTower(GameCharacterType.ALLIES);
                        if (tower) {
                            tower.addEffect(this, EffectType.DamageBuff, mSecondsRemain.getValue());
                        }

                        RGame.addListener<GameCharacterSpawn>(dmgOnCharacterSpawn);
                    }
                }
                    break;
                case ItemType.TrainingSpeedUp: {
                    GameProperties.getInstance().setBoostGoldDrop(2f);
                    break;
                }
                // A one-shot action: the timer is zeroed first, so the power-up does not count as
                // running afterwards. It drops gold worth a percentage of the current wave's gold,
                // with the percentage built as in GetBuffPower.
                case ItemType.LuckBoost: {
                    mSecondsRemain.setValue(0);
                    var gameMode = GameData.getInstance().CurrentGameMode();
                    float value = GetAttributeValue(141) + gameMode.getArtifactValue(128);
                    float result = 100;
                    if (value != 0) {
                        result = LogicGeneral.calcBuffValue(result, value);
                    }

                    if (gameManager) {
                        var gold = LogicGeneral.calcPercentage(gameManager.calcCurrentWaveGold(), result);
                        GiftManager.instance.Drop(new RewardInfo(RewardType.CURRENCY, gameMode.getBaseCurrencyId(), gold),
                            20);
                    }
                }
                    break;
                case ItemType.Assistant: {
                    if (gameManager) {
                        var listChars = gameManager.getAliveEnemies();
                        // Walks the list backward, so if freeing a character removes it from this
                        // list, the remaining indices stay valid. Only enemies that allies can
                        // target are hit and freed.
                        for (var index = listChars.Count - 1; index >= 0; index--) {
                            var character = listChars[index];
                            if (character.canBeTarget(GameCharacterType.ALLIES)) {
                                fxManager.obtainFx<FxA1BulletHit>().startFxAtTargetPosition(character,
                                    character.getCurrentZOrder(), 0.5f);
                                character.freeCharacter();
                            }
                        }
                    }
                }
                    break;
                case ItemType.EconomyBoost: {
                    // Game speed is the buffed percentage divided by 100, so with no attribute or
                    // artifact bonus it stays 1. Any existing speed-up effect is freed before a
                    // new one is placed.
                    var result = GetAttributeValue(140) + GameData.getInstance().CurrentGameMode().getArtifactValue(126);
                    float nap = 100;
                    if (result != 0) {
                        nap = LogicGeneral.calcBuffValue(nap, result);
                    }

                    GameProperties.getInstance().setGameSpeed(nap / 100);

                    fxManager.freeAll<FxPowerUpSpeedUp>();
                    var fx = fxManager.obtainFx<FxPowerUpSpeedUp>();
                    if (fx != null) {
                        fx.transform.localPosition = new Vector3(0, 0);
                    }
                }
                    break;
                // Replaces the remaining time with a percentage of the game mode's duration,
                // discarding what ClamRewards added. It sets the timer boost to 0 while the buff
                // runs, and OnStop sets it back to 1.
                case ItemType.TowerBlocker: {
                    var temporaryTimer = LogicGeneral.calcPercentage(
                        GameData.getInstance().CurrentGameMode().getGameModeDuration(), GetAttributeValue(175));
                    mSecondsRemain.setValue(temporaryTimer);
                    GameProperties.getInstance().setTimerBoost(0);
                    var fxTimeFreeze = InGameFxManager.getInstance().obtainFx<FxPowerUpFreezeTimer>();
                    if (fxTimeFreeze) {
                        fxTimeFreeze.transform.position =
                            gameManager.gameTimerController.transform.position - new Vector3(0, 0.08f, 0);
                    }
                }
                    break;
                case ItemType.InforceTower: {
                    // An attribute value of 20 gives (20 + 100) / 100 = 1.2 as the gold-drop
                    // boost.
                    var value = (GetAttributeValue(176) + 100) / 100;
                    GameProperties.getInstance().setBoostGoldDrop(value);
                }
                    break;

                case ItemType.UltimateSkill: {
                    GameProperties.getInstance().setUltimateSkillTimeBoost(GetAttributeValue(177));
                }
                    break;
            }

            RGame.getInstance().getEventDispatcher().raise(new ActivePowerUpEvent(this));
        }

        /// <summary>
        /// Undoes each ongoing buff started by OnStart, resetting its GameProperties value to 1, 0
        /// or false and freeing its effects. LuckBoost and Assistant have no case here.
        /// </summary>
        protected void OnStop()
        {
            var fxManager = InGameFxManager.getInstance();
            switch (baseData.id) {
                case ItemType.SpeedUp: {
                    GameProperties.getInstance().setAutoTap(false);
                }
                    break;
                case ItemType.Bomb: {
                    GameProperties.getInstance().setShield(false);
                    if (fxManager) {
                        fxManager.freeAll<FxPowerUpBuffShield>();
                    }

                    RGame.removeListener<GameCharacterSpawn>(shieldOnCharacterSpawn);
                }
                    break;

                case ItemType.Strengthening: {
                    GameProperties.getInstance().setBonusDamage(0);
                    if (fxManager) {
                        fxManager.freeAll<FxPowerUpBuffDmg>();
                    }

                    RGame.removeListener<GameCharacterSpawn>(dmgOnCharacterSpawn);
                }
                    break;
                case ItemType.TrainingSpeedUp: {
                    GameProperties.getInstance().setBoostGoldDrop(1);
                    break;
                }
                case ItemType.EconomyBoost: {
                    GameProperties.getInstance().setGameSpeed(1);
                    if (fxManager) {
                        fxManager.freeAll<FxPowerUpSpeedUp>();
                    }

                    break;
                }
                case ItemType.TowerBlocker: {
                    GameProperties.getInstance().setTimerBoost(1);
                    if (fxManager) {
                        fxManager.freeAll<FxPowerUpFreezeTimer>();
                    }
                }
                    break;
                case ItemType.InforceTower: {
                    GameProperties.getInstance().setBoostGoldDrop(1);
                    break;
                }

                case ItemType.UltimateSkill: {
                    GameProperties.getInstance().setUltimateSkillTimeBoost(1);
                }
                    break;
            }
        }

        /// <summary>
        /// While time remains, it reapplies effects once if they are not on, subtracts the
        /// game-time delta, and stops the buff on the tick the time reaches zero or below. For
        /// example, 0.5 seconds left and a delta of 1 leaves -0.5, so OnStop runs. The data is
        /// saved on every running tick.
        /// </summary>
        public void onManagedUpdated(float pSecondsElapsed)
        {
            if (IsRunning()) {
                if (!mTimerIsRuning) {
                    OnStart();
                    mTimerIsRuning = true;
                }

                var temporaryDelta = GameProperties.getInstance().getGameTimeDelta();
                mSecondsRemain.addValue(-temporaryDelta);

                if (!IsRunning()) {
                    Debug.Log($"Power Up {baseData.id} Stop");
                    OnStop();
                    mTimerIsRuning = false;
                }

                save();
            }
        }

        /// <summary>
        /// Builds a new instance from the same id and definition.
        /// </summary>
        public PowerUpData clone()
        {
            return new PowerUpData(getId(), baseData);
        }

        /// <summary>
        /// For EconomyBoost and LuckBoost, a nonzero artifact value from the current game mode
        /// changes the base session limit through calcBuffValue, truncated to int. Other ids, or a
        /// zero artifact value, keep the definition's limit.
        /// </summary>
        public override int GetMaxBuyPerSesson()
        {
            float value = 0;
            switch (baseData.id) {
                case ItemType.EconomyBoost:
                    value = GameData.getInstance().CurrentGameMode().getArtifactValue(127);
                    break;
                case ItemType.LuckBoost:
                    value = GameData.getInstance().CurrentGameMode().getArtifactValue(129);
                    break;
            }

            var intialValue = base.GetMaxBuyPerSesson();
            if (value != 0) {
                return (int)LogicGeneral.calcBuffValue(intialValue, value);
            }

            return intialValue;
        }

        /// <summary>
        /// Separate handlers for the damage and shield cases give each addListener and
        /// removeListener pair its own delegate.
        /// </summary>
        private void dmgOnCharacterSpawn(GameCharacterSpawn pEvent)
        {
            onCharacterSpawn(pEvent);
        }

        private void shieldOnCharacterSpawn(GameCharacterSpawn pEvent)
        {
            onCharacterSpawn(pEvent);
        }

        /// <summary>
        /// Acts only while the timer runs and only on allied characters, giving each one the effect
        /// for the seconds still left.
        /// </summary>
        private void onCharacterSpawn(GameCharacterSpawn pEvent)
        {
            if (IsRunning()) {
                var character = pEvent.character;
                if (character.getCharacterType() == GameCharacterType.ALLIES) {
                    switch (baseData.id) {
                        case ItemType.Bomb:
                            character.addEffect(this, EffectType.ShieldBuff, mSecondsRemain.getValue());
                            break;
                        case ItemType.Strengthening:
                            character.addEffect(this, EffectType.DamageBuff, mSecondsRemain.getValue());
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless the power-up is running. With pClearTime false the time left is
        /// kept, and because the running flag is now false, the next onManagedUpdated calls OnStart
        /// again.
        /// </summary>
        public void stopRunning(bool pClearTime)
        {
            if (IsRunning()) {
                mTimerIsRuning = false;
                OnStop();
                if (pClearTime) {
                    mSecondsRemain.setValue(0);
                    mSecondsRemain.save();
                }
            }
        }
    }
}
