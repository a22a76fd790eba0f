/*
 * Holds the game's numeric identifiers as public integer constants, grouped by a shared prefix:
 * buildings, leaders, pets, heroes, equipment slots, attribute keys, attack kinds, currencies,
 * enemies, chests, rewards, rarities, mines, hero skills, dungeon rules, power-ups, quest
 * counters, unlock and visibility conditions, events, features, modes and gem packs. The class has
 * no methods and no state, so other code simply reads values such as IDs.HERO_WITCH. Each group is
 * a plain int rather than an enum, so values overlap across groups: 0 is at once BUILDING_ROOFTOP,
 * LEADER_KING, CURRENCY_GOLD and HEALING_FAIRIES. The meaning of a number therefore depends on
 * which group the caller takes it from. Most groups count up from 0 without gaps, and some add -1
 * as a none marker.
 */
using System;
using UnityEngine;

namespace BraleVex
{
    /// <summary>
    /// Every member is const and therefore implicitly static, so callers write IDs.NAME without
    /// creating an instance. Nothing in the type system stops a value from one group being passed
    /// where another group is expected.
    /// </summary>
    public class IDs
    {

        /// <summary>
        /// Buildings use -1 for no building and 0 to 5 for the six kinds, so any real building id
        /// is zero or greater.
        /// </summary>
        public const int BUILDING_NULL = -1;
        public const int BUILDING_ROOFTOP = 0;
        public const int BUILDING_THRONE = 1;
        public const int BUILDING_TAVERN = 2;
        public const int BUILDING_BLACKSMITH = 3;
        public const int BUILDING_MAGIC_LAB = 4;
        public const int BUILDING_MINE = 5;

        /// <summary>
        /// Leaders follow the same pattern as buildings: -1 for none, then 0 to 3.
        /// </summary>
        public const int LEADER_NULL = -1;
        public const int LEADER_KING = 0;
        public const int LEADER_QUEEN = 1;
        public const int LEADER_PRINCE = 2;
        public const int LEADER_PRINCESS = 3;

        /// <summary>
        /// Pet ids run 0 to 11 without gaps, but the numeric suffixes do not follow the value
        /// order. PET_DOG_4 is 3 while PET_DOG_2 is 4, so refer to pets by name instead of counting
        /// forward from PET_DOG.
        /// </summary>
        public const int PET_NULL = -1;
        public const int PET_FROG = 0;
        public const int PET_DOG = 1;
        public const int PET_GARLIC = 2;
        public const int PET_DOG_4 = 3;
        public const int PET_DOG_2 = 4;
        public const int PET_DOG_3 = 5;
        public const int PET_TURTLE = 6;
        public const int PET_TURTLE_2 = 7;
        public const int PET_TURTLE_3 = 8;
        public const int PET_BIRD = 9;
        public const int PET_BIRD_2 = 10;
        public const int PET_BIRD_3 = 11;

        /// <summary>
        /// Eight hero ids, 0 to 7, follow the -1 none marker.
        /// </summary>
        public const int HERO_NULL = -1;
        public const int HERO_DRYAD = 0;
        public const int HERO_MUSKETEER = 1;
        public const int HERO_WITCH = 2;
        public const int HERO_KNIGHT = 3;
        public const int HERO_LION = 4;
        public const int HERO_DUELIST = 5;
        public const int HERO_CANNONEER = 6;
        public const int HERO_HUNTER = 7;

        /// <summary>
        /// The three equipment slots are 0 to 2. This group has no -1 marker, so every slot value
        /// indexes a real slot.
        /// </summary>
        public const int SLOT_WEAPON = 0;
        public const int SLOT_ARMOR = 1;
        public const int SLOT_ACCESSORY = 2;


        /// <summary>
        /// Attribute keys use -1 for none. Values 0 to 206 form one unbroken run, and a second run
        /// from 1001 to 1010 holds condition and shop keys. The section headings divide the first
        /// run only roughly: ATT_COMMON_ keys also appear inside the skill section, and ATT_KING_
        /// keys sit under the power-up heading. Judge a key by its value, not by the heading above
        /// it.
        /// </summary>
        public const int ATT_NULL = -1;

        //Base Attribute
        public const int ATT_BASE_HP = 0;

        /// <summary>
        /// The base-prefixed keys run from 0 to 16, with one exception: ATT_BASE_MELEE_DAMAGE sits
        /// far from them at 58.
        /// </summary>
        public const int ATT_BASE_MOVE_SPD = 1;

        public const int ATT_BASE_MELEE_ATTACK = 2;

        public const int ATT_BASE_MELEE_RANGE = 3;

        public const int ATT_BASE_MELEE_ATTACK_SPD = 4;

        public const int ATT_BASE_RANGED_ATTACK = 5;

        public const int ATT_BASE_MAXIMUM_RANGE = 6;

        public const int ATT_BASE_MINIMUM_RANGE = 7;

        public const int ATT_BASE_RANGED_ATTACK_SPD = 8;

        public const int ATT_BASE_ARMOR = 9;

        public const int ATT_BASE_RESISTANCE = 10;

        public const int ATT_BASE_ATTACK_TYPE = 11;

        public const int ATT_BASE_LEVEL_UP_COST = 12;

        public const int ATT_BASE_GOLD_DROP = 13;

        public const int ATT_BASE_FEMALE = 14;

        public const int ATT_BASE_CRITICAL_CHANCE = 15;

        public const int ATT_BASE_CRITICAL_DAMAGE = 16;

        //Common Attribute

        public const int ATT_COMMON_ATTACK_PERCENTAGE = 17;

        /// <summary>
        /// The common percentage keys continue the count at 17 to 22, directly after the base
        /// block.
        /// </summary>
        public const int ATT_COMMON_MELEE_ATTACK_PERCENTAGE = 18;

        public const int ATT_COMMON_ATTACK_SPEED_PERCENTAGE = 19;

        public const int ATT_COMMON_DAMAGE_ATTACK_PERCENTAGE = 20;

        public const int ATT_COMMON_HP_PERCENTAGE = 21;

        public const int ATT_COMMON_GOLD_PERCENTAGE = 22;

        //Skill Attribute

        public const int ATT_SKILL_SKILL_COOLDOWN_SPEED = 23;

        public const int ATT_SKILL_SKILL_DAMAGE_PERCENTAGE = 24;

        /// <summary>
        /// ATT_COMMON_BUFF_DURATION takes 25 in the middle of the skill keys. Its prefix does not
        /// move it out of the shared numbering.
        /// </summary>
        public const int ATT_COMMON_BUFF_DURATION = 25;

        public const int ATT_SKILL_HEALING_DONE = 26;

        public const int ATT_SKILL_HEALING_RECEIVED = 27;

        public const int ATT_SKILL_SKILL_CRITTICAL_CHANCE = 28;

        public const int ATT_SKILL_HEALING_ATTACK_PERCENTAGE = 29;

        public const int ATT_SKILL_HEALING_TARGET_HP_PERCENTAGE = 30;

        public const int ATT_SKILL_REGEN_ATTACK_PERCENTAGE = 31;

        public const int ATT_SKILL_REGEN_TARGET_HP_PERCENTAGE = 32;

        /// <summary>
        /// ATT_COMMON_EFFECT_DURATION and ATT_COMMON_COOL_DOWN, at 33 and 34, are more
        /// common-prefixed keys inside the skill run.
        /// </summary>
        public const int ATT_COMMON_EFFECT_DURATION = 33;

        public const int ATT_COMMON_COOL_DOWN = 34;

        public const int ATT_SKILL_SLEEP_CHANCE = 35;

        /// <summary>
        /// The two area radius keys form a pair at 36 and 37, placed between skill keys.
        /// </summary>
        public const int ATT_COMMON_AOE_FULL_DAMAGE_RADIUS = 36;

        public const int ATT_COMMON_AOE_HALF_DAMAGE_RADIUS = 37;

        public const int ATT_SKILL_SHIELD_ATTACK_PERCENTAGE = 38;

        public const int ATT_SKILL_REFLECT_DAMAGE_ATTACK_PERCENTAGE =39;

        public const int ATT_SKILL_REFLECT_DAMAGE_PERCENTAGE = 40;

        /// <summary>
        /// The skill keys keep counting one by one, so every integer from 23 to 84 is taken by
        /// exactly one key.
        /// </summary>
        public const int ATT_SKILL_MAXIMUM_TARGET = 41;

        public const int ATT_SKILL_ARMOR_REDUCTION = 42;

        public const int ATT_SKILL_SLOW_ATTACKER = 43;

        public const int ATT_COMMON_DODGE_CHANCE = 44;

        public const int ATT_COMMON_ACCURACY = 45;

        public const int ATT_SKILL_BLOCK_CHANCE = 46;

        public const int ATT_SKILL_BLOCK_AMOUNT_OWN_ATTACK_PERCENTAGE = 47;

        public const int ATT_SKILL_BLOCK_AMOUNT_DAMAGE_PERCENTAGE = 48;

        public const int ATT_SKILL_BOSS_HP_DAMAGE_PERCENTAGE = 49;

        public const int ATT_SKILL_INSTANT_KILL_MINION_CHANCE = 50;

        /// <summary>
        /// The three cone keys take 51, 52 and 53, in length, angle, damage order.
        /// </summary>
        public const int ATT_COMMON_CONE_ATTACK_LENGTH = 51;

        public const int ATT_COMMON_CONE_ATTACK_ANGLE = 52;

        public const int ATT_COMMON_CONE_ATTACK_DAMAGE = 53;

        public const int ATT_SKILL_IGNORE_ARMOR = 54;

        public const int ATT_SKILL_STUN_CHANCE = 55;

        public const int ATT_SKILL_AIMED_SHOOT_STUN_CHANCE = 56;

        public const int ATT_SKILL_STUN_DURATION = 57;

        /// <summary>
        /// ATT_BASE_MELEE_DAMAGE takes 58, between the stun and hex keys, even though it carries
        /// the base prefix.
        /// </summary>
        public const int ATT_BASE_MELEE_DAMAGE = 58;

        /// <summary>
        /// The three hex keys take 59 to 61 in a row.
        /// </summary>
        public const int ATT_SKILL_HEX_CHANCE = 59;

        public const int ATT_SKILL_HEX_DURATION = 60;
        
        public const int ATT_SKILL_HEX_DAMAGE_INCREASE = 61;

        public const int ATT_SKILL_ALLIES_RESISTANCE = 62;

        public const int ATT_SKILL_CHARM_DURATION = 63;

        public const int ATT_SKILL_CHARM_HP_LIMIT = 64;

        public const int ATT_SKILL_CHARMED_ATTACK_BUFF = 65;

        public const int ATT_SKILL_TARGET_ATTACK_DOWN = 66;
        
        public const int ATT_SKILL_ALLIES_DODGE = 67;

        public const int ATT_SKILL_DAMAGE_ALL = 68;

        /// <summary>
        /// The rectangle length and width keys are a pair at 69 and 70, set apart by blank lines
        /// but still consecutive.
        /// </summary>
        public const int ATT_COMMON_RECT_ATTACK_LENGTH = 69;


        public const int ATT_COMMON_RECT_ATTACK_WIDTH = 70;


        public const int ATT_SKILL_PROTECT_ALLIES_AOE = 71;

        public const int ATT_SKILL_PROTECT_ALLIES_FEMALE = 72;

        public const int ATT_SKILL_BLOCK_COUNTER_CHANCE = 73;

        public const int ATT_SKILL_BLIND_CHANCE = 74;

        public const int ATT_SKILL_TAUNT_AOE = 75;

        /// <summary>
        /// The charge-related keys are spread out: 76, 78, 79, 80 and 82, with non-charge keys in
        /// between.
        /// </summary>
        public const int ATT_SKILL_GAIN_CHARGE_ON_ATTACKED = 76;

        public const int ATT_SKILL_REDUCE_DAMAGE_TAKEN = 77;

        public const int ATT_SKILL_MAXIMUM_CHARGE = 78;

        public const int ATT_SKILL_ATTACK_PER_CHARGE = 79;

        public const int ATT_SKILL_ATTACK_SPD_PER_CHARGE = 80;

        public const int ATT_SKILL_COUNTER_CHANCE = 81;

        public const int ATT_SKILL_REGEN_PER_CHARGE = 82;

        public const int ATT_SKILL_ALLIES_ATTACK = 83;

        public const int ATT_SKILL_AVOID_DEATH_CHANCE = 84;

        // King

        public const int ATT_KING_MAXIMUM_ENERGY = 85;

        /// <summary>
        /// The first run of King keys covers 85 to 97. Further ATT_KING_ keys continue at 147 to
        /// 167, after the power-up keys, so King keys do not form one range.
        /// </summary>
        public const int ATT_KING_ENERGY_PER_TAP = 86;

        public const int ATT_KING_ENERGY_PER_ACTIVE_SECOND = 87;

        public const int ATT_KING_ENERGY_PER_INACTIVE_SECOND = 88;

        public const int ATT_KING_INACTIVE_THRESHOLD = 89;

        public const int ATT_KING_SPECIAL_DAMAGE_MULTIPLIER = 90;

        public const int ATT_KING_SPECIAL_STUN_CHANCE = 91;

        public const int ATT_KING_SPECIAL_FULL_DAMAGE_AOE = 92;

        public const int ATT_KING_SPECIAL_HALF_DAMAGE_AOE = 93;
        
        public const int ATT_KING_SPECIAL_TRIGGER_ATTACK_COUNT = 94;


        public const int ATT_KING_EFFECT_LIVE_TIME = 95;


        public const int ATT_KING_ATTACK_PER_SECOND = 96;

        public const int ATT_KING_SPECIAL_ATTACK_PER_SECOND = 97;

         // Artifact

        public const int ATT_ARTIFACT_ATTACK_PERCENTAGE = 98;

        /// <summary>
        /// Artifact keys run from 98 to 131 without gaps. Two more artifact keys come later, at 171
        /// and 172.
        /// </summary>
        public const int ATT_ARTIFACT_HP_PERCENTAGE = 99;

        public const int ATT_ARTIFACT_GOLD_PERCENTAGE = 100;

        public const int ATT_ARTIFACT_KING_DAMAGE = 101;

        public const int ATT_ARTIFACT_HERO_DAMAGE = 102;

        public const int ATT_ARTIFACT_MELEE_DAMAGE = 103;

        public const int ATT_ARTIFACT_RANGED_DAMAGE = 104;

        public const int ATT_ARTIFACT_PHYSICAL_DAMAGE = 105;

        public const int ATT_ARTIFACT_MAGICAL_DAMAGE = 106;

        public const int ATT_ARTIFACT_ENEMY_DAMAGE = 107;

        public const int ATT_ARTIFACT_BOSS_DAMAGE = 108;

        public const int ATT_ARTIFACT_BOSS_HEALTH = 109;

        public const int ATT_ARTIFACT_ENEMY_HEALTH = 110;

        public const int ATT_ARTIFACT_KING_CRIT_CHANCE = 111;

        public const int ATT_ARTIFACT_KING_CRIT_DAMAGE = 112;

        public const int ATT_ARTIFACT_KING_SPECIAL_DAMAGE = 113;

        public const int ATT_ARTIFACT_HERO_CRIT_CHANCE = 114;

        public const int ATT_ARTIFACT_HERO_CRIT_DAMAGE = 115;

        public const int ATT_ARTIFACT_HERO_SKILL_DAMAGE = 116;

        public const int ATT_ARTIFACT_HERO_SKILL_COOLDOWN = 117;

        public const int ATT_ARTIFACT_BOSS_GOLD = 118;

        public const int ATT_ARTIFACT_BOSS_DROP_CHANCE = 119;

        public const int ATT_ARTIFACT_PRESTIGE_REWARD = 120;

        public const int ATT_ARTIFACT_FREECHEST_COOLDOWN = 121;

        public const int ATT_ARTIFACT_FAIRY_COOLDOWN = 122;

        public const int ATT_ARTIFACT_SKIP_WAVE_CHANCE = 123;

        public const int ATT_ARTIFACT_OFFLINE_GOLD = 124;

        public const int ATT_ARTIFACT_MANUAL_COLLECT_BONUS = 125;

        public const int ATT_ARTIFACT_POWER_UPS_SPEED_UP_VALUE = 126;

        public const int ATT_ARTIFACT_POWER_UPS_SPEED_UP_LIMIT = 127;

        public const int ATT_ARTIFACT_POWER_UPS_GOLDBAG_VALUE = 128;

        public const int ATT_ARTIFACT_POWER_UPS_GOLDBAG_LIMIT = 129;

        public const int ATT_ARTIFACT_HERO_UPGRADE_COST = 130;

        public const int ATT_ARTIFACT_KING_UPGRADE_COST = 131;

        // Mythical Artifact

        public const int ATT_MYTHICAL_FREE_UPGRADE_CHANCE = 132;

        /// <summary>
        /// The mythical artifact keys cover 132 to 139. Two more mythical keys follow later, at 173
        /// and 174.
        /// </summary>
        public const int ATT_MYTHICAL_QPCAP_INCREASE = 133;

        public const int ATT_MYTHICAL_DAMAGE_FROM_QP = 134;

        public const int ATT_MYTHICAL_HP_FROM_QP = 135;

        public const int ATT_MYTHICAL_GOLD_FROM_QP = 136;

        public const int ATT_MYTHICAL_ITEM_BOOST = 137;

        public const int ATT_MYTHICAL_PORTAL_CHANCE = 138;

        public const int ATT_MYTHICAL_PORTAL_LIMIT = 139;


        //Power ups

        public const int ATT_POWER_UPS_SPEED_BONUS = 140;

        /// <summary>
        /// The power-up attribute keys are 140 to 146, with three more at 175 to 177. They are
        /// separate from the POWER_UPS_ ids further down, which have their own range of 0 to 9.
        /// </summary>
        public const int ATT_POWER_UPS_WAVE_GOLD_MULTIPLIER = 141;

        public const int ATT_POWER_UPS_TAP_PER_SECOND = 142;

        public const int ATT_POWER_UPS_WAVE_SKIP = 143;

        public const int ATT_POWER_UPS_SHIELD = 144;

        public const int ATT_POWER_UPS_DAMAGE_BOOST = 145;

        public const int ATT_POWER_UPS_DURATION = 146;

        /// <summary>
        /// ATT_KING_EFFECT_MOVE_SPEED at 147 starts the second run of King keys, although it sits
        /// under the power-ups heading.
        /// </summary>
        public const int ATT_KING_EFFECT_MOVE_SPEED = 147;

        public const int ATT_KING_ATTACK_INTERVAL = 148;

        public const int ATT_KING_ATTACK_DAMAGE = 149;

        public const int ATT_KING_NORMAL_ATTACK_PERCENTAGE = 150;

        public const int ATT_KING_CRIT_CHANCE = 151;

        public const int ATT_KING_CRIT_DAMAGE = 152;

        public const int ATT_KING_SPECIAL_DAMAGE_PERCENTAGE = 153;

        public const int ATT_KING_SPECIAL_CRIT_CHANCE = 154;

        public const int ATT_KING_SPECIAL_CRIT_DAMAGE = 155;

        public const int ATT_KING_NORMAL_CRIT_CHANCE = 156;

        public const int ATT_KING_NORMAL_CRIT_DAMAGE = 157;

        public const int ATT_KING_SPECIAL_NUMBER_OF_ATTACK = 158;

        public const int ATT_KING_SPECIAL_SUB_TARGET_DAMAGE_PERCENTAGE = 159;

        public const int ATT_KING_AUTOTAP_PER_SECOND = 160;

        public const int ATT_KING_ARMOR_REDUCTION = 161;

        public const int ATT_KING_RESIST_REDUCTION = 162;

        /// <summary>
        /// ATT_KING_SPECIAL_BURN_CHANCE at 163, ATT_BURN_CHANCE at 170 and ATT_SKILL_BURN_CHANCE at
        /// 197 are three distinct keys with different values.
        /// </summary>
        public const int ATT_KING_SPECIAL_BURN_CHANCE = 163;

        public const int ATT_KING_NORMAL_SLOW_CHANCE = 164;

        public const int ATT_KING_SPECIAL_SLOW_CHANCE = 165;

        public const int ATT_KING_SPECIAL_NUMBER_OF_SUB_TARGET = 166;

        public const int ATT_KING_ATTACK_PERCENTAGE = 167;

        // Skill

        public const int ATT_SKILL_TYPE = 168;
        
        public const int ATT_SKILL_PETRIFIED_CHANCE = 169;

        /// <summary>
        /// ATT_BURN_CHANCE has no group prefix after ATT_, unlike its neighbours. Its value 170
        /// still continues the shared count.
        /// </summary>
        public const int ATT_BURN_CHANCE = 170;

        /// <summary>
        /// The golden monster keys come in artifact, mythical and skill forms at 171 to 174, 194
        /// and 196. They are separate keys, not aliases.
        /// </summary>
        public const int ATT_ARTIFACT_GOLDEN_MONSTER_GOLD = 171;

        public const int ATT_ARTIFACT_GOLDEN_MONSTER_CHANCE = 172;

        public const int ATT_MYTHICAL_GOLDEN_MONSTER_WAVE_CHANCE = 173;

        public const int ATT_MYTHICAL_GOLDEN_MONSTER_WAVE_GOLD = 174;

        public const int ATT_POWER_UPS_FREEZE_TIME = 175;

        public const int ATT_POWER_UPS_GOLD_MULTIPLIER = 176;

        public const int ATT_POWER_UPS_FAST_COOLDOWN = 177;

        public const int ATT_SKILL_ENEMY_RANGED_DAMAGE_DOWN = 178;

        public const int ATT_SKILL_EXPLOSIVE_ATTACK_CHANCE = 179;

        public const int ATT_SKILL_PIERCE_DAMAGE_REDUCTION = 180;

        public const int ATT_SKILL_SLOW_CHANCE = 181;

        public const int ATT_SKILL_SLOW_ATTACK_SPEED = 182;

        public const int ATT_SKILL_SLOW_MOVE_SPEED = 183;

        public const int ATT_SKILL_ENEMY_DAMAGE_DOWN = 184;

        /// <summary>
        /// There is no space before 185, but the value still follows 184 in sequence.
        /// </summary>
        public const int ATT_SKILL_DAMAGE_ENEMY_DEBUFFED_INCREASE= 185;

        public const int ATT_SKILL_GOLD_DROP_PERCENTAGE = 186;

        public const int ATT_SKILL_MULTI_ATTACK_CHANCE = 187;

        public const int ATT_SKILL_GOLD_WAVE_DROP_MULTIPLIER = 188;

        public const int ATT_COMMON_ATTACK_BUFF_PERCENTAGE = 189;

        public const int ATT_SKILL_GOLD_GIFT_BONUS = 190;

        public const int ATT_SKILL_EVADE_COUNTER_CHANCE = 191;

        public const int ATT_SKILL_BLEEDING_CHANCE = 192;

        public const int ATT_SKILL_ALL_ENEMY_DAMAGE_DOWN = 193;

        public const int ATT_SKILL_GOLDEN_MONSTER_CHANCE = 194;

        public const int ATT_SKILL_CRITICAL_DAMAGE_BLEEDING = 195;

        public const int ATT_SKILL_GOLDEN_MONSTER_GOLD = 196;

        public const int ATT_SKILL_BURN_CHANCE = 197;

        /// <summary>
        /// The item keys 198 to 206 end the first run. No key between 207 and 1000 is defined.
        /// </summary>
        public const int ATT_ITEM_CRIT_DAMAGE = 198;

        public const int ATT_ITEM_CRIT_CHANCE = 199;

        public const int ATT_ITEM_COOLDOWN_REDUCTION = 200;

        public const int ATT_ITEM_BLOCK_CHANCE = 201;

        public const int ATT_ITEM_ATTACK_SPEED = 202;

        public const int ATT_ITEM_ATTACK_BONUS = 203;

        public const int ATT_ITEM_HP_BONUS = 204;

        public const int ATT_ITEM_GOLD_BONUS = 205;

        public const int ATT_ITEM_EVASION = 206;
        
        /// <summary>
        /// The second run starts at 1001, well clear of the first. The two runs cannot overlap
        /// until the first run grows past 1000.
        /// </summary>
        public const int ATT_UNLOCK_CONDITION = 1001;

        public const int ATT_UNLOCK_CONDITION_VALUE = 1002;

        public const int ATT_VISIBLE_CONDITION = 1003;

        public const int ATT_VISIBLE_CONDITION_VALUE = 1004;

        public const int ATT_VISIBLE_DURATION = 1005;

        /// <summary>
        /// ATT_EVENT_TYPE and ATT_CURRENCY_TYPE are keys at 1006 and 1007. The EVENT_ and CURRENCY_
        /// groups below have their own separate values starting at 0.
        /// </summary>
        public const int ATT_EVENT_TYPE = 1006;

        public const int ATT_CURRENCY_TYPE = 1007;
        
        public const int ATT_MAX_BUY_SESSION = 1008;

        public const int ATT_MAX_BUY_TOTAL = 1009;

        public const int ATT_BOND_WITH_BUNDLE_PACK = 1010;
        
        /// <summary>
        /// The three attack kinds are 0 to 2.
        /// </summary>
        public const int ATK_TYPE_PHYSIC = 0;

        public const int ATK_TYPE_MAGIC = 1;

        public const int ATK_TYPE_TRUE = 2;


        //CURRENCY
        public const int CURRENCY_GOLD = 0;

        /// <summary>
        /// Currencies run from 0 to 12 without gaps.
        /// </summary>
        public const int CURRENCY_GEM = 1;
        
        public const int CURRENCY_HOLYDROP = 2;

        /// <summary>
        /// CURRENCY_CRYSTAL, CURRENCY_FOOD and CURRENCY_BRICK, at 3, 4 and 5, follow the same order
        /// as MINE_CRSYTAL, MINE_FOOD and MINE_BRICK at 0, 1 and 2. Each currency value is the mine
        /// value plus three.
        /// </summary>
        public const int CURRENCY_CRYSTAL = 3;

        public const int CURRENCY_FOOD = 4;

        public const int CURRENCY_BRICK = 5;



        /// <summary>
        /// CURRENCY_REAL takes 6, between the resource currencies and the occasion currencies.
        /// </summary>
        public const int CURRENCY_REAL = 6;

        /// <summary>
        /// The occasion currencies, 7 to 11, name the same occasions in the same order as
        /// EVENT_NEW_YEAR through EVENT_CHRISTMAS, which are 1 to 5. Each currency value is its
        /// event value plus six, for example CURRENCY_EASTER 9 and EVENT_EASTER 3. Inserting a
        /// value into either list would break that even step.
        /// </summary>
        public const int CURRENCY_NEW_YEAR = 7;

        public const int CURRENCY_VALENTINE = 8;

        public const int CURRENCY_EASTER = 9;

        public const int CURRENCY_HALLOWEEN = 10;

        public const int CURRENCY_CHRISTMAS = 11;


        /// <summary>
        /// CURRENCY_DUNGEON_GOLD takes 12, the value after the last occasion currency.
        /// </summary>
        public const int CURRENCY_DUNGEON_GOLD = 12;

        /// <summary>
        /// Enemy kinds have two values: 0 for normal and 1 for boss.
        /// </summary>
        public const int E_TYPE_NORMAL = 0;

        public const int E_TYPE_BOSS = 1;

        /// <summary>
        /// ENEMIES_0 to ENEMIES_14 are consecutive, but ENEMIES_99 jumps to 99. Any array or loop
        /// indexed by these ids must reach 99, not 15, if it is to include that last one.
        /// </summary>
        public const int ENEMIES_0 = 0;
        public const int ENEMIES_1 = 1;
        public const int ENEMIES_2 = 2;
        public const int ENEMIES_3 = 3;
        public const int ENEMIES_4 = 4;
        public const int ENEMIES_5 = 5;
        public const int ENEMIES_6 = 6;
        public const int ENEMIES_7 = 7;
        public const int ENEMIES_8 = 8;
        public const int ENEMIES_9 = 9;
        public const int ENEMIES_10 = 10;
        public const int ENEMIES_11 = 11;
        public const int ENEMIES_12 = 12;
        public const int ENEMIES_13 = 13;
        public const int ENEMIES_14 = 14;
        public const int ENEMIES_99 = 99;

        /// <summary>
        /// Plain, Dessert and Hell have no group prefix and take 0 to 2. Like every value here,
        /// they can be confused with any other zero-based id.
        /// </summary>
        public const int Plain = 0;
        public const int Dessert = 1;
        public const int Hell = 2;

        /// <summary>
        /// CHEST_0 to CHEST_4 take 0 to 4. CHEST_TYPE_ further down also uses 0 to 4, so equal
        /// numbers from the two groups do not name the same chest.
        /// </summary>
        public const int CHEST_0 = 0;
        public const int CHEST_1 = 1;
        public const int CHEST_2 = 2;
        public const int CHEST_3 = 3;
        public const int CHEST_4 = 4;

        /// <summary>
        /// Reward types start at 1 rather than 0, and 6 is absent. A value of 0 or 6 therefore
        /// matches no reward type here.
        /// </summary>
        public const int REWARD_TYPE_CURRENCY = 1;
        public const int REWARD_TYPE_CHEST = 2;
        public const int REWARD_TYPE_POWER_UP = 3;
        public const int REWARD_TYPE_POWER_UP_DURATION = 4;
        public const int REWARD_TYPE_HERO = 5;

        public const int REWARD_TYPE_UNLOCK_POWERUP = 7;
        public const int REWARD_TYPE_UNLOCK_BUNDLE = 8;
        public const int REWARD_TYPE_NORMAL_PACK = 9;
        public const int REWARD_TYPE_BUNDLE_PACK = 10;
        public const int REWARD_TYPE_FLASH_PACK = 11;
        public const int REWARD_TYPE_HERO_EQUIPMENT = 12;
        public const int REWARD_TYPE_EQUIPMENT_SETS = 13;

        /// <summary>
        /// The reward types continue from 14 to 21 with no further gaps.
        /// </summary>
        public const int REWARD_TYPE_PET = 14;
        public const int REWARD_TYPE_HERO_SKIN = 15;
        public const int REWARD_TYPE_LEADER_SKIN = 16;
        public const int REWARD_TYPE_PET_SKIN = 17;
        public const int REWARD_TYPE_LEADER = 18;

        public const int REWARD_TYPE_UNLOCK_FEATURE = 19;

        public const int REWARD_TYPE_UNLOCK_BUILDING = 20;

        public const int REWARD_TYPE_MYTHICAL_ARTIFACT = 21;

        /// <summary>
        /// Rarity uses -1 for none, then 0 to 5 rising from common to mythical. A larger number
        /// always means a rarer tier, so ordered comparisons follow the listed order.
        /// </summary>
        public const int RARITY_NULL = -1;
        public const int RARITY_COMMON = 0;
        public const int RARITY_UNCOMMON = 1;
        public const int RARITY_RARE = 2;
        public const int RARITY_EPIC = 3;
        public const int RARITY_LEGENDARY = 4;
        public const int RARITY_MYTHICAL = 5;

        /// <summary>
        /// The mine ids are 0 to 2. The names are kept as they stand.
        /// </summary>
        public const int MINE_CRSYTAL = 0;
        public const int MINE_FOOD = 1;
        public const int MINE_BRICK = 2;


        /// <summary>
        /// Hero skill ids run from 0 to 87 in eight blocks of eleven consecutive values, each
        /// starting at a multiple of eleven: 0, 11, 22, 33, 44, 55, 66 and 77. Dividing a value by
        /// eleven gives its block, and the remainder gives its place in the block. For example,
        /// HEADSHOT 16 is block 1, place 5.
        /// </summary>
        public const int HEALING_FAIRIES = 0;
        public const int LIVING_ARMOR = 1;
        public const int FAIRY_DUST = 2;
        public const int THORNS = 3;
        public const int DUST_SPREADING = 4;
        public const int FAIRY_BLESSING = 5;
        public const int FAERIE_FIRE = 6;
        public const int NATURE_PROTECTION = 7;
        public const int FAIRY_TRICK = 8;
        public const int FAIRY_BOND = 9;
        public const int ENTANGLING_VINES = 10;

        /// <summary>
        /// The second block covers 11 to 21.
        /// </summary>
        public const int SNIPE = 11;
        public const int BUCKSHOT = 12;
        public const int AIMED_SHOT = 13;
        public const int ARMOR_PIERCING_BULLETS = 14;
        public const int SPREAD_FIRE = 15;
        public const int HEADSHOT = 16;
        public const int QUICK_RELOAD = 17;
        public const int CAREFUL_AIM = 18;
        public const int FIX_BAYONET = 19;
        public const int LONG_BARREL = 20;
        public const int QUICK_FEET = 21;

        /// <summary>
        /// The third block covers 22 to 32.
        /// </summary>
        public const int HEX = 22;
        public const int CHARM = 23;
        public const int POTION_BREW = 24;
        public const int EVERLASTING_LOVE = 25;
        public const int COUNTER_MAGIC = 26;
        public const int POWER_OF_LOVE = 27;
        public const int VULNERABILITY = 28;
        public const int CURSE = 29;
        public const int POTENT_MIXTURE = 30;
        public const int SPELL_CHARGING = 31;
        public const int PROPHECY = 32;

        /// <summary>
        /// The fourth block covers 33 to 43.
        /// </summary>
        public const int HOLY_SWORD = 33;
        public const int SHIELD_BASH = 34;
        public const int PIERCING_STRIKE = 35;
        public const int SHIELD_MASTERY = 36;
        public const int DIVINE_BLESSING = 37;
        public const int PROTECT_THE_LADIES = 38;
        public const int CLEAVE_ATTACK = 39;
        public const int GALLANTRY = 40;
        public const int POWERFUL_LUNGE = 41;
        public const int SHINING_ARMOR = 42;
        public const int BLOCK_COUNTER = 43;

        /// <summary>
        /// The fifth block covers 44 to 54. The names are kept as they stand.
        /// </summary>
        public const int RAGE = 44;
        public const int POUNCE = 45;
        public const int ROAR = 46;
        public const int HOOK = 47;
        public const int THICK_FUR = 48;
        public const int COUNTER_PUNCH = 49;
        public const int ANGER = 50;
        public const int SELF_CONTROL = 51;        
        public const int RESILENCE = 52;
        public const int PACK_LEADER = 53;        
        public const int LIONS_COURAGE = 54;

        /// <summary>
        /// The sixth block covers 55 to 65.
        /// </summary>
        public const int BIG_BANG_SHOT = 55;
        public const int GRAPE_SHOT = 56;
        public const int SMOKE_BOMB = 57;
        public const int EXPLOSIVE_SHELL = 58;
        public const int HEAVY_BALL = 59;
        public const int BIG_BLAST = 60;
        public const int BALLISTICS = 61;
        public const int SHELL_SHOCK = 62;
        public const int TEAR_GAS = 63;
        public const int BURNING_OIL = 64;
        public const int ARMOR_BREAK = 65;

        /// <summary>
        /// The seventh block covers 66 to 76.
        /// </summary>
        public const int RAIN_OF_ARROW = 66;
        public const int POISON_ARROW = 67;
        public const int TAKE_AIM = 68;
        public const int PARALYZING_POISON = 69;
        public const int LEG_SHOT = 70;
        public const int ACIDIC_POISON = 71;
        public const int ARM_SHOT = 72;
        public const int HUNTER_INSTINCT = 73;
        public const int PURSE_SHOT = 74;
        public const int WELL_PREPARED = 75;
        public const int MULTI_SHOT = 76;

        /// <summary>
        /// The eighth block covers 77 to 87. TAKING_FROM_THE_RICH at 87 is the highest skill id.
        /// </summary>
        public const int EN_GARDE = 77;
        public const int SNACK_TIME = 78;
        public const int CALL_THE_GIFT = 79;
        public const int PROTEIN_RICH = 80;
        public const int LAVISH_GIFT = 81;
        public const int RIPOSTE = 82;        
        public const int FOOT_WORK = 83;
        public const int CHINK_IN_THE_ARMOR = 84;
        public const int CUTENESS_OVER_9000 = 85;
        public const int DEADLY_HUNTER = 86;
        public const int TAKING_FROM_THE_RICH = 87;

        // DUNGEON Rule
        public const int DUNGEON_RULES_MELEE_BUFF = 0;
        /// <summary>
        /// The dungeon rules are 0 to 6, continuing from the melee rule at 0.
        /// </summary>
        public const int DUNGEON_RULES_RANGED_BUFF = 1;
        public const int DUNGEON_RULES_PHYSICAL_BUFF = 2;
        public const int DUNGEON_RULES_MAGICAL_BUFF = 3;
        public const int DUNGEON_RULES_CRITICAL_DAMAGE_BUFF = 4;
        public const int DUNGEON_RULES_CRITICAL_CHANCE_BUFF = 5;
        public const int DUNGEON_RULES_RESURRECT_BUFF = 6;

        // KING SKILL ID
        public const int TEETOTUM = 0;
        /// <summary>
        /// The King skill ids are 0 to 2, continuing from TEETOTUM at 0. They are separate from the
        /// hero skill ids, which also start at 0.
        /// </summary>
        public const int STONE_GAZE = 1;
        public const int FIREBALL = 2;

        // POWER UP ID
        public const int POWER_UPS_SPEED = 0;
        /// <summary>
        /// The power-up ids run from 0 to 9 without gaps. They are distinct from the ATT_POWER_UPS_
        /// attribute keys.
        /// </summary>
        public const int POWER_UPS_GOLD_BAG = 1;
        public const int POWER_UPS_AUTO_TAP= 2;
        public const int POWER_UPS_SKIP_WAVE = 3;
		public const int POWER_UPS_SHIELD = 4;
		public const int POWER_UPS_GOLD_BOOST = 5;
		public const int POWER_UPS_DAMAGE_BOOST = 6;
        public const int POWER_UPS_FREEZE_TIME = 7;
        public const int POWER_UPS_DOUBLE_GOLD = 8;
        public const int POWER_UPS_FAST_COOLDOWN = 9;

        // MUSIC

        public const int AG_GLOABAL = 0;
        /// <summary>
        /// The AG_ values are 0 to 6, continuing from AG_GLOABAL at 0.
        /// </summary>
        public const int AG_HERO = 1;
        public const int AG_KING = 2;
        public const int AG_ENEMY = 3;
        public const int AG_BONUS = 4;
        public const int AG_POWERUP = 5;
        public const int AG_MYTHICAL = 6;

        // QUEST
        public const int COUNT_QUEST_COMPLETED = 0;

        /// <summary>
        /// The quest counters run from 0 to 24 without gaps, continuing from COUNT_QUEST_COMPLETED
        /// at 0.
        /// </summary>
        public const int COUNT_STAGE_PASSED = 1;

        public const int COUNT_PRESTIGE = 2;

        public const int COUNT_CHICKEN_CATCHED = 3;

        public const int COUNT_ENEMY_KILLED = 4;

        public const int COUNT_ITEM_BROKEN = 5;

        public const int COUNT_ITEM_CRAFTED = 6;

        public const int COUNT_HERO_ULTIMATE = 7;

        public const int COUNT_KING_ULTIMATE = 8;

        public const int COUNT_HERO_HEALING = 9;

        public const int COUNT_BUILDING_AT_LEVEL = 10;

        public const int COUNT_GIFT_RECEIVED = 11;

        public const int COUNT_HERO_AT_RARITY = 12;

        public const int COUNT_HERO_AT_RANK = 13;

        public const int COUNT_PET_UNLOCKED = 14;

        public const int COUNT_NORMAL_ARTIFACT = 15;

        public const int COUNT_HERO_SPECIAL_SKIN = 16;

        public const int COUNT_ARTIFACT_REROLL = 17;

        public const int COUNT_CHEST_OPEN = 18;

        public const int COUNT_HIDDEN_OBJECT = 19;

        public const int COUNT_CRITICAL_HIT = 20;

        public const int COUNT_ITEM_COLLECTED = 21;

        public const int COUNT_MYTHICAL_ARTIFACT = 22;

        public const int COUNT_GOLD_COLLECTED = 23;

        public const int COUNT_HERO_UNLOCKED = 24;

        /// <summary>
        /// The REACH_ values, 100 to 103, sit apart from the COUNT_ range. While the counters stay
        /// below 100, one int can hold either kind without ambiguity.
        /// </summary>
        public const int REACH_BUILDING_LEVEL = 100;
        public const int REACH_HERO_RANK = 101;
        public const int REACH_HERO_RARITY = 102;
        public const int REACH_PET_RANK = 103;




        /// <summary>
        /// The skill types are 0 to 2. ATT_SKILL_TYPE at 168 is the attribute key, not one of these
        /// values.
        /// </summary>
        public const int SKILL_TYPE_ATTACK = 0;

        public const int SKILL_TYPE_DEFENSE = 1;
        
        public const int SKILL_TYPE_ULTILITIES = 2;


        /// <summary>
        /// The unlock methods use -1 for none and 0 to 3 for rank, rarity, pay and event.
        /// </summary>
        public const int UNLOCK_BY_NONE = -1;
        public const int UNLOCK_BY_RANK = 0;
        public const int UNLOCK_BY_RARITY = 1;
        public const int UNLOCK_BY_PAY = 2;
        public const int UNLOCK_BY_EVENT = 3;

        /// <summary>
        /// Unlike most groups here, events use 0 rather than -1 for none. A check for "no event"
        /// therefore compares against 0, and the occasions run from 1 to 5.
        /// </summary>
        public const int EVENT_NONE = 0;
        public const int EVENT_NEW_YEAR = 1;
        public const int EVENT_VALENTINE = 2;
        public const int EVENT_EASTER = 3;
        public const int EVENT_HALLOWEEN = 4;
        public const int EVENT_CHRISTMAS = 5;

        /// <summary>
        /// The visibility conditions run from 0 to 6.
        /// </summary>
        public const int VISIBLE_IF_DAILY = 0;
        public const int VISIBLE_IF_WEEKLY = 1;
        public const int VISIBLE_IF_MONTHLY = 2;
        public const int VISIBLE_IF_WEEKEN = 3;
        public const int VISIBLE_IF_VIP = 4;
        public const int VISIBLE_IF_EVENT = 5;
        public const int VISIBLE_IF_PASS_STAGE = 6;


        /// <summary>
        /// The feature ids run from 0 to 8 without gaps.
        /// </summary>
        public const int FEATURE_SHOP = 0;
        public const int FEATURE_DAILY_GIFT = 1;
        public const int FEATURE_PRESTIGE = 2;
        public const int FEATURE_PET = 3;
        public const int FEATURE_BLACK_SMITH = 4;
        public const int FEATURE_DUNGEON_MODE = 5;
        public const int FEATURE_CASINO = 6;
        public const int FEATURE_DAILY_QUEST = 7;
        public const int FEATURE_MYTHICAL_ARTIFACT = 8;



        /// <summary>
        /// The modes are 0 to 3. The last two names are kept as they stand.
        /// </summary>
        public const int MODE_NORMAL = 0;

        public const int MODE_DUNGEON = 1;

        public const int MODE_XXX = 2;

        public const int MODE_YYY = 3;

        /// <summary>
        /// The chest types are 0 to 4, the same range as the CHEST_ ids above.
        /// </summary>
        public const int CHEST_TYPE_COMENDATION = 0;

        public const int CHEST_TYPE_COMMON = 1;

        public const int CHEST_TYPE_UNCOMMON = 2;

        public const int CHEST_TYPE_KING = 3;

        public const int CHEST_TYPE_ITEM = 4;


        /// <summary>
        /// The two free-claim methods are 0 for time and 1 for ads.
        /// </summary>
        public const int FREE_BY_TIME = 0;

        public const int FREE_BY_ADS = 1;

        /// <summary>
        /// The two show styles are 0 for normal and 1 for bundle.
        /// </summary>
        public const int SHOW_NORMAL = 0;

        public const int SHOW_BUNDLE = 1;

        /// <summary>
        /// The gem packs are 0 to 4.
        /// </summary>
        public const int GEM_PACK_0 = 0;

        public const int GEM_PACK_1 = 1;

        public const int GEM_PACK_2 = 2;

        public const int GEM_PACK_3 = 3;

        public const int GEM_PACK_4 = 4;

        /// <summary>
        /// ADD and MULTIPLY are a two-value pair, 0 and 1, with no none marker.
        /// </summary>
        public const int ADD = 0;

        public const int MULTIPLY = 1;


    }
}
