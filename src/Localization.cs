/*
 * Looks up display text by position in a per-language string array that is loaded from a JSON
 * resource. The chosen language name is kept in PlayerPrefs and mapped through languageDict to a
 * file name under the Resources folder held in mFolder. GetJsonList parses that file into mTexts,
 * and mLanguageTemp records which language mTexts came from, so Init reloads only when the
 * language differs. Callers address an entry by an int constant, by the ID enum, or by its name,
 * which Get(string) searches for in idString to find a position. All of these assume that the same
 * position means the same entry, so the constants, the enum, idString and every language file must
 * list entries in one shared order. All state is static: the constructor and the currentLanguage
 * setter only trigger Init, and GetTexts loads on first use if nothing is loaded yet.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class Localization
{
    #region Constants
    /// <summary>
    /// Each constant is a position in the loaded text array, so Get(P_TITLE_THRONE) returns element
    /// 0 of the current language file. Each following line adds one, up to 630 at the end of the
    /// region. The ID enum and the idString array produce the same positions. Inserting an entry
    /// therefore means shifting every later value here, in the enum, in idString and in each
    /// language file.
    /// </summary>
    public const int P_TITLE_THRONE = 0;
    public const int P_TITLE_TAVERN = 1;
    /// <summary>
    /// HERO_TAVERN_TITLE is an alias that resolves to 1, the same slot as P_TITLE_TAVERN. It has no
    /// enum member and no idString entry of its own. Looking up the string "HERO_TAVERN_TITLE"
    /// through Get(string) therefore logs an error and returns an empty string, while
    /// Get(HERO_TAVERN_TITLE) returns the tavern title.
    /// </summary>
    public const int HERO_TAVERN_TITLE = P_TITLE_TAVERN;
    /// <summary>
    /// Numbering resumes at 2 after the alias, so the alias takes no slot and shifts no later
    /// index.
    /// </summary>
    public const int P_TITLE_BLACKSMITH = 2;
    public const int P_TITLE_MAGIC_ROOM = 3;
    public const int P_TITLE_CASINO = 4;
    public const int P_TITLE_CHALLENGE = 5;
    public const int P_TITLE_DAILY_CHECKIN = 6;
    public const int P_TITLE_SETTINGS = 7;
    public const int P_TITLE_SHOP = 8;
    public const int P_TITLE_FLASH_SHOP = 9;
    public const int P_TITLE_BUILDING_INFO = 10;
    public const int P_TITLE_GO_HOME = 11;
    public const int P_TITLE_MESSAGE = 12;
    public const int P_TITLE_MILESTONE = 13;
    public const int P_TITLE_AD_COURIER = 14;
    public const int P_TITLE_OFFLINE = 15;
    public const int P_TITLE_REROLL_ARTIFACT = 16;
    public const int P_TITLE_ROLL_ARTIFACT = 17;
    public const int P_TITLE_CRAFTING_RESULT = 18;
    public const int P_TITLE_CASINO_RATIOS = 19;
    public const int P_TITLE_PET = 20;
    public const int P_TITLE_USE_POWERUP = 21;
    public const int P_TITLE_SELECT_LEADER = 22;
    public const int P_TITLE_SELECT_HERO = 23;
    public const int P_TITLE_UPGRADE_SKILL = 24;
    public const int P_TITLE_CLOUD_SAVE = 25;
    public const int P_TITLE_CREDIT = 26;
    public const int P_TITLE_GIFT_CODE = 27;
    public const int P_TITLE_LANGUAGES = 28;
    public const int P_TITLE_CHEST_INFO = 29;
    public const int P_TITLE_SKILL_INFO = 30;
    public const int P_TITLE_CRAFT_ITEM = 31;
    public const int P_TITLE_EVENT_NEWS = 32;
    public const int P_TITLE_EVENT_STORE = 33;
    public const int P_TITLE_BATTLE_GATE = 34;
    public const int P_TITLE_BATTLE_MODE = 35;
    public const int P_TITLE_BATTLE_TICKET = 36;
    public const int P_TITLE_BATTLE_QUIT = 37;
    public const int P_TITLE_BATTLE_INFO = 38;
    /// <summary>
    /// The spelling P_TITILE_CASINO_DETAIL is the same in the enum and in idString. A lookup by
    /// name must use this exact spelling to reach slot 39.
    /// </summary>
    public const int P_TITILE_CASINO_DETAIL = 39;
    public const int P_TITLE_UPGRADE_CHARACTER = 40;
    /// <summary>
    /// The seven battle rule names are contiguous from 41 to 47. BATTLE_RULE_NAME_0 + r therefore
    /// reaches the name for r from 0 to 6; for example, 41 + 3 = 44, which is BATTLE_RULE_NAME_3.
    /// </summary>
    public const int BATTLE_RULE_NAME_0 = 41;
    public const int BATTLE_RULE_NAME_1 = 42;
    public const int BATTLE_RULE_NAME_2 = 43;
    public const int BATTLE_RULE_NAME_3 = 44;
    public const int BATTLE_RULE_NAME_4 = 45;
    public const int BATTLE_RULE_NAME_5 = 46;
    public const int BATTLE_RULE_NAME_6 = 47;
    /// <summary>
    /// Event names start their suffix at 1, so EVENT_NAME_1 is 48 and EVENT_NAME_1 + (n - 1) gives
    /// event n up to 5 (52). The matching descriptions follow five slots later, from
    /// EVENT_DESCRIPTION_1 at 53.
    /// </summary>
    public const int EVENT_NAME_1 = 48;
    public const int EVENT_NAME_2 = 49;
    public const int EVENT_NAME_3 = 50;
    public const int EVENT_NAME_4 = 51;
    public const int EVENT_NAME_5 = 52;
    /// <summary>
    /// Each EVENT_DESCRIPTION_n is exactly five slots after EVENT_NAME_n; for example, 50 + 5 = 55
    /// pairs EVENT_NAME_3 with EVENT_DESCRIPTION_3.
    /// </summary>
    public const int EVENT_DESCRIPTION_1 = 53;
    public const int EVENT_DESCRIPTION_2 = 54;
    public const int EVENT_DESCRIPTION_3 = 55;
    public const int EVENT_DESCRIPTION_4 = 56;
    public const int EVENT_DESCRIPTION_5 = 57;
    public const int CREDIT_DESCRIPTION = 58;
    public const int HERO_STATS_CAT_ATK = 59;
    public const int HERO_STATS_CAT_HP = 60;
    /// <summary>
    /// The two milestone requirement texts take 61 and 62, directly after the two hero stat
    /// category labels at 59 and 60.
    /// </summary>
    public const int MILESTONE_UNLOCK_REQUIREMENT_1 = 61;
    public const int MILESTONE_UNLOCK_REQUIREMENT_2 = 62;
    public const int DUNGEON_MODE_INFO = 63;
    public const int COMING_SOON_INFO = 64;
    public const int DUNGEON = 65;
    /// <summary>
    /// The suffixes of COUNT_DESCRIPTION are not contiguous. After 9 (75) comes 11 (76), then 14 to
    /// 24 (77 to 87), then 100 to 103 (88 to 91). Adding a suffix to COUNT_DESCRIPTION_0 (66) finds
    /// the right entry only for suffixes 0 to 9; for example, 66 + 11 = 77 is COUNT_DESCRIPTION_14,
    /// not 11.
    /// </summary>
    public const int COUNT_DESCRIPTION_0 = 66;
    public const int COUNT_DESCRIPTION_1 = 67;
    public const int COUNT_DESCRIPTION_2 = 68;
    public const int COUNT_DESCRIPTION_3 = 69;
    public const int COUNT_DESCRIPTION_4 = 70;
    public const int COUNT_DESCRIPTION_5 = 71;
    public const int COUNT_DESCRIPTION_6 = 72;
    public const int COUNT_DESCRIPTION_7 = 73;
    public const int COUNT_DESCRIPTION_8 = 74;
    public const int COUNT_DESCRIPTION_9 = 75;
    public const int COUNT_DESCRIPTION_11 = 76;
    public const int COUNT_DESCRIPTION_14 = 77;
    public const int COUNT_DESCRIPTION_15 = 78;
    public const int COUNT_DESCRIPTION_16 = 79;
    public const int COUNT_DESCRIPTION_17 = 80;
    public const int COUNT_DESCRIPTION_18 = 81;
    /// <summary>
    /// The HAS_TARGET variants are separate entries from the plain ones with the same suffix. For
    /// example, COUNT_DESCRIPTION_4 is 70 while COUNT_DESCRIPTION_HAS_TARGET_4 is 92, and the 100
    /// to 103 family pairs 88 to 91 with 93 to 96.
    /// </summary>
    public const int COUNT_DESCRIPTION_19 = 82;
    public const int COUNT_DESCRIPTION_20 = 83;
    public const int COUNT_DESCRIPTION_21 = 84;
    public const int COUNT_DESCRIPTION_22 = 85;
    public const int COUNT_DESCRIPTION_23 = 86;
    public const int COUNT_DESCRIPTION_24 = 87;
    public const int COUNT_DESCRIPTION_100 = 88;
    public const int COUNT_DESCRIPTION_101 = 89;
    public const int COUNT_DESCRIPTION_102 = 90;
    public const int COUNT_DESCRIPTION_103 = 91;
    public const int COUNT_DESCRIPTION_HAS_TARGET_4 = 92;
    public const int COUNT_DESCRIPTION_HAS_TARGET_100 = 93;
    public const int COUNT_DESCRIPTION_HAS_TARGET_101 = 94;
    public const int COUNT_DESCRIPTION_HAS_TARGET_102 = 95;
    public const int COUNT_DESCRIPTION_HAS_TARGET_103 = 96;
    /// <summary>
    /// The two-condition entries are listed in the order 10, 13, 12, so
    /// COUNT_DESCRIPTION_HAS_2_CONDITIONS_13 is 98 and _12 is 99. The enum and idString keep this
    /// same order.
    /// </summary>
    public const int COUNT_DESCRIPTION_HAS_2_CONDITIONS_10 = 97;
    public const int COUNT_DESCRIPTION_HAS_2_CONDITIONS_13 = 98;
    public const int COUNT_DESCRIPTION_HAS_2_CONDITIONS_12 = 99;
    /// <summary>
    /// The rarity names are contiguous at 100 to 105, so RARITY_NAME_0 + r is valid for r from 0 to
    /// 5. The value 100 is only a position and has no relation to the suffix numbers used
    /// elsewhere.
    /// </summary>
    public const int RARITY_NAME_0 = 100;
    public const int RARITY_NAME_1 = 101;
    public const int RARITY_NAME_2 = 102;
    public const int RARITY_NAME_3 = 103;
    public const int RARITY_NAME_4 = 104;
    public const int RARITY_NAME_5 = 105;
    /// <summary>
    /// The requirement texts occupy 106 to 111. REQUIREMENT_NEED_MORE_HERO_SHARDS (109) and
    /// REQUIREMENT_NEED_MORE_HERO_SHARD (110) are two distinct slots, so each language file carries
    /// both forms separately.
    /// </summary>
    public const int REQUIREMENT = 106;
    public const int REQUIREMENT_HERO_RANK = 107;
    public const int REQUIREMENT_NEED_SET = 108;
    public const int REQUIREMENT_NEED_MORE_HERO_SHARDS = 109;
    public const int REQUIREMENT_NEED_MORE_HERO_SHARD = 110;
    public const int REQUIREMENT_BUILDING_RANK = 111;
    /// <summary>
    /// From here on, most entries are single UI labels, one slot each. Each name in idString is
    /// spelled exactly like its constant, and that is what lets Get(string) map the label name back
    /// to this position.
    /// </summary>
    public const int ARTIFACTS = 112;
    public const int INFO = 113;
    public const int THRONE = 114;
    public const int UPGRADE = 115;
    public const int CANCEL = 116;
    public const int INSTANT = 117;
    public const int SPEEDUP = 118;
    public const int HEROES = 119;
    public const int FORGE = 120;
    public const int CLAIM = 121;
    public const int ACHIEVEMENT = 122;
    public const int DAILY_QUEST = 123;
    public const int MILESTONE = 124;
    public const int ROLL = 125;
    public const int REROLL = 126;
    public const int COMPLETED = 127;
    public const int NORMAL = 128;
    public const int MYTHICAL = 129;
    public const int STATS = 130;
    public const int TOTAL_QP = 131;
    public const int MAX_QP_ARTIFACT = 132;
    /// <summary>
    /// The shop tabs are 1-based: SHOP_TAB_1 is 133, so tab n is SHOP_TAB_1 + (n - 1) for n from 1
    /// to 4, ending at 136.
    /// </summary>
    public const int SHOP_TAB_1 = 133;
    public const int SHOP_TAB_2 = 134;
    public const int SHOP_TAB_3 = 135;
    public const int SHOP_TAB_4 = 136;
    /// <summary>
    /// The two event shop tabs follow directly at 137 and 138, also 1-based, and they are separate
    /// from the regular shop tabs above.
    /// </summary>
    public const int EVENT_SHOP_TAB_1 = 137;
    public const int EVENT_SHOP_TAB_2 = 138;
    public const int FEEDBACK = 139;
    public const int GIFTCODE = 140;
    public const int LEADERBOARD = 141;
    public const int COMMUNITY = 142;
    public const int CREDIT = 143;
    public const int LOGIN_FB = 144;
    public const int CLOUD_DATA = 145;
    public const int LANGUAGE = 146;
    public const int SOUND = 147;
    public const int MUSIC = 148;
    public const int NOTIFICATION = 149;
    public const int NOT_ENOUGH_MATERIAL = 150;
    /// <summary>
    /// The labels from here through 205 continue one slot per line with no alias or gap, so the
    /// constant value alone identifies the line in each language file.
    /// </summary>
    public const int MAX_HERO_RANK = 151;
    public const int MINER_NUMBER = 152;
    public const int MINE_PER_HOUR = 153;
    public const int MAX_ARTIFACT_SLOTS = 154;
    public const int MAX_PET_RANK = 155;
    public const int MAX_OFFLINE_TIME = 156;
    public const int MAX_BREAK_SLOTS = 157;
    public const int MAX_CRAFT_SLOTS = 158;
    public const int CONFIRM = 159;
    public const int GLOBAL = 160;
    public const int DEFENSE = 161;
    public const int BONUS = 162;
    public const int CRAFT = 163;
    /// <summary>
    /// Get returns stored text unchanged and does no formatting, so any number shown with
    /// FREE_X_GEMS has to be inserted by the caller after lookup.
    /// </summary>
    public const int BREAK = 164;
    public const int ELEMENTS = 165;
    public const int TIME_LEFT = 166;
    public const int COMING_SOON = 167;
    public const int NEW_EQUIPMENTS = 168;
    public const int NEW_SKILL = 169;
    public const int ITEMS = 170;
    public const int RANK = 171;
    public const int SKILL = 172;
    public const int SKIN = 173;
    public const int FREE_X_GEMS = 174;
    public const int ENTER_YOUR_GIFT_CODE = 175;
    public const int PET = 176;
    public const int OFFLINE_SUMMARY = 177;
    public const int STAGE_PASSED = 178;
    public const int DOUBLE_REWARD = 179;
    public const int OPEN = 180;
    public const int UNLOCK = 181;
    public const int GO_HOME = 182;
    public const int ADVENTURE_SUMMARY = 183;
    public const int PLAYTIME = 184;
    public const int COLLECT = 185;
    public const int MILESTONES = 186;
    public const int AGAIN = 187;
    public const int SELECT = 188;
    public const int ONE_TAP_UPGRADE = 189;
    public const int SKILL_POINT_AVAILABLE = 190;
    public const int LEVEL = 191;
    public const int KING = 192;
    public const int ATTACK = 193;
    public const int POWERUP = 194;
    public const int ITEM = 195;
    /// <summary>
    /// The three gift code error messages sit together at 196 to 198, and the general connection
    /// error follows at 199.
    /// </summary>
    public const int CODE_ERROR_USED = 196;
    public const int CODE_ERROR_NOT_FOUND = 197;
    public const int CODE_ERROR_EXPIRED = 198;
    public const int CONNECTION_ERROR = 199;
    public const int SUBMIT = 200;
    public const int USE = 201;
    public const int SOLD_OUT = 202;
    public const int EQUIP = 203;
    public const int UNEQUIP = 204;
    public const int FEED = 205;
    public const int IN_STOCK = 206;
    public const int RETREAT_MESSAGE = 207;
    /// <summary>
    /// The achievement names are contiguous from 208 to 223, so ACHIEVEMENT_NAME_0 + k reaches k
    /// from 0 to 15; for example, 208 + 15 = 223.
    /// </summary>
    public const int ACHIEVEMENT_NAME_0 = 208;
    public const int ACHIEVEMENT_NAME_1 = 209;
    public const int ACHIEVEMENT_NAME_2 = 210;
    public const int ACHIEVEMENT_NAME_3 = 211;
    public const int ACHIEVEMENT_NAME_4 = 212;
    public const int ACHIEVEMENT_NAME_5 = 213;
    public const int ACHIEVEMENT_NAME_6 = 214;
    public const int ACHIEVEMENT_NAME_7 = 215;
    public const int ACHIEVEMENT_NAME_8 = 216;
    public const int ACHIEVEMENT_NAME_9 = 217;
    public const int ACHIEVEMENT_NAME_10 = 218;
    public const int ACHIEVEMENT_NAME_11 = 219;
    public const int ACHIEVEMENT_NAME_12 = 220;
    public const int ACHIEVEMENT_NAME_13 = 221;
    public const int ACHIEVEMENT_NAME_14 = 222;
    public const int ACHIEVEMENT_NAME_15 = 223;
    /// <summary>
    /// The quest names are contiguous from 224 to 238, so QUEST_NAME_0 + k reaches k from 0 to 14.
    /// </summary>
    public const int QUEST_NAME_0 = 224;
    public const int QUEST_NAME_1 = 225;
    public const int QUEST_NAME_2 = 226;
    public const int QUEST_NAME_3 = 227;
    public const int QUEST_NAME_4 = 228;
    public const int QUEST_NAME_5 = 229;
    public const int QUEST_NAME_6 = 230;
    public const int QUEST_NAME_7 = 231;
    public const int QUEST_NAME_8 = 232;
    public const int QUEST_NAME_9 = 233;
    public const int QUEST_NAME_10 = 234;
    public const int QUEST_NAME_11 = 235;
    public const int QUEST_NAME_12 = 236;
    public const int QUEST_NAME_13 = 237;
    public const int QUEST_NAME_14 = 238;
    /// <summary>
    /// The tutorial texts take 239 to 257, but their suffixes restart per topic, so no arithmetic
    /// on these constants reaches a given step. Each one must be named directly.
    /// </summary>
    public const int TUT_TAP = 239;
    public const int TUT_UPGRADE_CHARACTER_1 = 240;
    public const int TUT_UPGRADE_CHARACTER_2 = 241;
    public const int TUT_RANK_UP_CHARACTER_1 = 242;
    public const int TUT_BUILDING_1 = 243;
    public const int TUT_BUILDING_2 = 244;
    public const int TUT_BUILDING_3 = 245;
    public const int TUT_POWERUP_1 = 246;
    public const int TUT_POWERUP_2 = 247;
    public const int TUT_PRESTIGE_1 = 248;
    public const int TUT_PRESTIGE_2 = 249;
    public const int TUT_ARTIFACT_1 = 250;
    public const int TUT_ARTIFACT_2 = 251;
    public const int TUT_ARTIFACT_3 = 252;
    public const int TUT_EQUIP_ITEM_1 = 253;
    public const int TUT_DUNGEON_1 = 254;
    public const int TUT_MERGE_ITEM_1 = 255;
    public const int TUT_BLACKSMITH_1 = 256;
    public const int TUT_BLACKSMITH_2 = 257;
    /// <summary>
    /// HERO_SKILL_DESCRIPTION_0 to _54 are contiguous from 258 to 312, so 258 + s is correct only
    /// for s up to 54.
    /// </summary>
    public const int HERO_SKILL_DESCRIPTION_0 = 258;
    public const int HERO_SKILL_DESCRIPTION_1 = 259;
    public const int HERO_SKILL_DESCRIPTION_2 = 260;
    public const int HERO_SKILL_DESCRIPTION_3 = 261;
    public const int HERO_SKILL_DESCRIPTION_4 = 262;
    public const int HERO_SKILL_DESCRIPTION_5 = 263;
    public const int HERO_SKILL_DESCRIPTION_6 = 264;
    public const int HERO_SKILL_DESCRIPTION_7 = 265;
    public const int HERO_SKILL_DESCRIPTION_8 = 266;
    public const int HERO_SKILL_DESCRIPTION_9 = 267;
    public const int HERO_SKILL_DESCRIPTION_10 = 268;
    public const int HERO_SKILL_DESCRIPTION_11 = 269;
    public const int HERO_SKILL_DESCRIPTION_12 = 270;
    public const int HERO_SKILL_DESCRIPTION_13 = 271;
    public const int HERO_SKILL_DESCRIPTION_14 = 272;
    public const int HERO_SKILL_DESCRIPTION_15 = 273;
    public const int HERO_SKILL_DESCRIPTION_16 = 274;
    public const int HERO_SKILL_DESCRIPTION_17 = 275;
    public const int HERO_SKILL_DESCRIPTION_18 = 276;
    public const int HERO_SKILL_DESCRIPTION_19 = 277;
    public const int HERO_SKILL_DESCRIPTION_20 = 278;
    public const int HERO_SKILL_DESCRIPTION_21 = 279;
    public const int HERO_SKILL_DESCRIPTION_22 = 280;
    public const int HERO_SKILL_DESCRIPTION_23 = 281;
    public const int HERO_SKILL_DESCRIPTION_24 = 282;
    public const int HERO_SKILL_DESCRIPTION_25 = 283;
    public const int HERO_SKILL_DESCRIPTION_26 = 284;
    public const int HERO_SKILL_DESCRIPTION_27 = 285;
    public const int HERO_SKILL_DESCRIPTION_28 = 286;
    public const int HERO_SKILL_DESCRIPTION_29 = 287;
    public const int HERO_SKILL_DESCRIPTION_30 = 288;
    public const int HERO_SKILL_DESCRIPTION_31 = 289;
    public const int HERO_SKILL_DESCRIPTION_32 = 290;
    public const int HERO_SKILL_DESCRIPTION_33 = 291;
    public const int HERO_SKILL_DESCRIPTION_34 = 292;
    public const int HERO_SKILL_DESCRIPTION_35 = 293;
    public const int HERO_SKILL_DESCRIPTION_36 = 294;
    public const int HERO_SKILL_DESCRIPTION_37 = 295;
    public const int HERO_SKILL_DESCRIPTION_38 = 296;
    public const int HERO_SKILL_DESCRIPTION_39 = 297;
    public const int HERO_SKILL_DESCRIPTION_40 = 298;
    public const int HERO_SKILL_DESCRIPTION_41 = 299;
    public const int HERO_SKILL_DESCRIPTION_42 = 300;
    public const int HERO_SKILL_DESCRIPTION_43 = 301;
    public const int HERO_SKILL_DESCRIPTION_44 = 302;
    public const int HERO_SKILL_DESCRIPTION_45 = 303;
    public const int HERO_SKILL_DESCRIPTION_46 = 304;
    public const int HERO_SKILL_DESCRIPTION_47 = 305;
    public const int HERO_SKILL_DESCRIPTION_48 = 306;
    public const int HERO_SKILL_DESCRIPTION_49 = 307;
    public const int HERO_SKILL_DESCRIPTION_50 = 308;
    public const int HERO_SKILL_DESCRIPTION_51 = 309;
    public const int HERO_SKILL_DESCRIPTION_52 = 310;
    public const int HERO_SKILL_DESCRIPTION_53 = 311;
    public const int HERO_SKILL_DESCRIPTION_54 = 312;
    /// <summary>
    /// After suffix 54, the list jumps to 77 through 87 at 313 to 323. For example,
    /// HERO_SKILL_DESCRIPTION_77 is 313, not 258 + 77 = 335.
    /// </summary>
    public const int HERO_SKILL_DESCRIPTION_77 = 313;
    public const int HERO_SKILL_DESCRIPTION_78 = 314;
    public const int HERO_SKILL_DESCRIPTION_79 = 315;
    public const int HERO_SKILL_DESCRIPTION_80 = 316;
    public const int HERO_SKILL_DESCRIPTION_81 = 317;
    public const int HERO_SKILL_DESCRIPTION_82 = 318;
    public const int HERO_SKILL_DESCRIPTION_83 = 319;
    public const int HERO_SKILL_DESCRIPTION_84 = 320;
    public const int HERO_SKILL_DESCRIPTION_85 = 321;
    public const int HERO_SKILL_DESCRIPTION_86 = 322;
    public const int HERO_SKILL_DESCRIPTION_87 = 323;
    /// <summary>
    /// Suffixes 55 to 76 come after 87, at 324 to 345; for example, HERO_SKILL_DESCRIPTION_55 is
    /// 324. Positions for suffixes 55 and above must come from the constant, the enum or the name
    /// lookup, never from arithmetic on the suffix.
    /// </summary>
    public const int HERO_SKILL_DESCRIPTION_55 = 324;
    public const int HERO_SKILL_DESCRIPTION_56 = 325;
    public const int HERO_SKILL_DESCRIPTION_57 = 326;
    public const int HERO_SKILL_DESCRIPTION_58 = 327;
    public const int HERO_SKILL_DESCRIPTION_59 = 328;
    public const int HERO_SKILL_DESCRIPTION_60 = 329;
    public const int HERO_SKILL_DESCRIPTION_61 = 330;
    public const int HERO_SKILL_DESCRIPTION_62 = 331;
    public const int HERO_SKILL_DESCRIPTION_63 = 332;
    public const int HERO_SKILL_DESCRIPTION_64 = 333;
    public const int HERO_SKILL_DESCRIPTION_65 = 334;
    public const int HERO_SKILL_DESCRIPTION_66 = 335;
    public const int HERO_SKILL_DESCRIPTION_67 = 336;
    public const int HERO_SKILL_DESCRIPTION_68 = 337;
    public const int HERO_SKILL_DESCRIPTION_69 = 338;
    public const int HERO_SKILL_DESCRIPTION_70 = 339;
    public const int HERO_SKILL_DESCRIPTION_71 = 340;
    public const int HERO_SKILL_DESCRIPTION_72 = 341;
    public const int HERO_SKILL_DESCRIPTION_73 = 342;
    public const int HERO_SKILL_DESCRIPTION_74 = 343;
    public const int HERO_SKILL_DESCRIPTION_75 = 344;
    public const int HERO_SKILL_DESCRIPTION_76 = 345;
    /// <summary>
    /// The active and passive skill labels take 346 and 347, right after the last hero skill
    /// description at 345.
    /// </summary>
    public const int SKILL_ACTIVE = 346;
    public const int SKILL_PASSIVE = 347;
    /// <summary>
    /// ATTRIBUTE_BONUS_0 to _17 are contiguous from 348 to 365, so 348 + s holds only for s from 0
    /// to 17.
    /// </summary>
    public const int ATTRIBUTE_BONUS_0 = 348;
    public const int ATTRIBUTE_BONUS_1 = 349;
    public const int ATTRIBUTE_BONUS_2 = 350;
    public const int ATTRIBUTE_BONUS_3 = 351;
    public const int ATTRIBUTE_BONUS_4 = 352;
    public const int ATTRIBUTE_BONUS_5 = 353;
    public const int ATTRIBUTE_BONUS_6 = 354;
    public const int ATTRIBUTE_BONUS_7 = 355;
    public const int ATTRIBUTE_BONUS_8 = 356;
    public const int ATTRIBUTE_BONUS_9 = 357;
    public const int ATTRIBUTE_BONUS_10 = 358;
    public const int ATTRIBUTE_BONUS_11 = 359;
    public const int ATTRIBUTE_BONUS_12 = 360;
    public const int ATTRIBUTE_BONUS_13 = 361;
    public const int ATTRIBUTE_BONUS_14 = 362;
    public const int ATTRIBUTE_BONUS_15 = 363;
    public const int ATTRIBUTE_BONUS_16 = 364;
    public const int ATTRIBUTE_BONUS_17 = 365;
    /// <summary>
    /// From suffix 21 on, the attribute bonus suffixes are sparse (21, 22, 25, 33, 34 and so on),
    /// while the slots stay consecutive. ATTRIBUTE_BONUS_21 is 366, not 348 + 21 = 369.
    /// </summary>
    public const int ATTRIBUTE_BONUS_21 = 366;
    public const int ATTRIBUTE_BONUS_22 = 367;
    public const int ATTRIBUTE_BONUS_25 = 368;
    public const int ATTRIBUTE_BONUS_33 = 369;
    public const int ATTRIBUTE_BONUS_34 = 370;
    public const int ATTRIBUTE_BONUS_36 = 371;
    public const int ATTRIBUTE_BONUS_37 = 372;
    public const int ATTRIBUTE_BONUS_44 = 373;
    public const int ATTRIBUTE_BONUS_45 = 374;
    public const int ATTRIBUTE_BONUS_51 = 375;
    public const int ATTRIBUTE_BONUS_52 = 376;
    public const int ATTRIBUTE_BONUS_53 = 377;
    public const int ATTRIBUTE_BONUS_58 = 378;
    public const int ATTRIBUTE_BONUS_69 = 379;
    public const int ATTRIBUTE_BONUS_70 = 380;
    public const int ATTRIBUTE_BONUS_85 = 381;
    public const int ATTRIBUTE_BONUS_86 = 382;
    public const int ATTRIBUTE_BONUS_87 = 383;
    public const int ATTRIBUTE_BONUS_88 = 384;
    public const int ATTRIBUTE_BONUS_89 = 385;
    public const int ATTRIBUTE_BONUS_90 = 386;
    public const int ATTRIBUTE_BONUS_91 = 387;
    public const int ATTRIBUTE_BONUS_92 = 388;
    public const int ATTRIBUTE_BONUS_93 = 389;
    public const int ATTRIBUTE_BONUS_94 = 390;
    public const int ATTRIBUTE_BONUS_95 = 391;
    public const int ATTRIBUTE_BONUS_96 = 392;
    public const int ATTRIBUTE_BONUS_97 = 393;
    /// <summary>
    /// ATTRIBUTE_BONUS_147 sits at 394, between ATTRIBUTE_BONUS_97 (393) and ATTRIBUTE_BONUS_98
    /// (395). Position follows list order, not suffix order.
    /// </summary>
    public const int ATTRIBUTE_BONUS_147 = 394;
    public const int ATTRIBUTE_BONUS_98 = 395;
    public const int ATTRIBUTE_BONUS_99 = 396;
    public const int ATTRIBUTE_BONUS_100 = 397;
    public const int ATTRIBUTE_BONUS_101 = 398;
    public const int ATTRIBUTE_BONUS_102 = 399;
    public const int ATTRIBUTE_BONUS_103 = 400;
    public const int ATTRIBUTE_BONUS_104 = 401;
    public const int ATTRIBUTE_BONUS_105 = 402;
    public const int ATTRIBUTE_BONUS_106 = 403;
    public const int ATTRIBUTE_BONUS_107 = 404;
    public const int ATTRIBUTE_BONUS_108 = 405;
    public const int ATTRIBUTE_BONUS_109 = 406;
    public const int ATTRIBUTE_BONUS_110 = 407;
    public const int ATTRIBUTE_BONUS_111 = 408;
    public const int ATTRIBUTE_BONUS_112 = 409;
    public const int ATTRIBUTE_BONUS_113 = 410;
    public const int ATTRIBUTE_BONUS_114 = 411;
    public const int ATTRIBUTE_BONUS_115 = 412;
    public const int ATTRIBUTE_BONUS_116 = 413;
    public const int ATTRIBUTE_BONUS_117 = 414;
    public const int ATTRIBUTE_BONUS_118 = 415;
    public const int ATTRIBUTE_BONUS_119 = 416;
    public const int ATTRIBUTE_BONUS_120 = 417;
    public const int ATTRIBUTE_BONUS_121 = 418;
    public const int ATTRIBUTE_BONUS_122 = 419;
    public const int ATTRIBUTE_BONUS_123 = 420;
    public const int ATTRIBUTE_BONUS_124 = 421;
    public const int ATTRIBUTE_BONUS_125 = 422;
    /// <summary>
    /// Suffixes 128 and 129 take 423 and 424, two named entries follow at 425 and 426, and only
    /// then do 126 and 127 appear at 427 and 428.
    /// </summary>
    public const int ATTRIBUTE_BONUS_128 = 423;
    public const int ATTRIBUTE_BONUS_129 = 424;
    /// <summary>
    /// Named attribute entries follow the same one-slot rule as the numbered ones. A lookup by name
    /// must pass the full string exactly as it appears in idString.
    /// </summary>
    public const int ATTRIBUTE_BONUS_ATT_ARTIFACT_POWER_UPS_PORTAL_VALUE = 425;
    public const int ATTRIBUTE_BONUS_ATT_ARTIFACT_POWER_UPS_PORTAL_LIMIT = 426;
    public const int ATTRIBUTE_BONUS_126 = 427;
    public const int ATTRIBUTE_BONUS_127 = 428;
    public const int ATTRIBUTE_BONUS_130 = 429;
    public const int ATTRIBUTE_BONUS_131 = 430;
    public const int ATTRIBUTE_BONUS_132 = 431;
    public const int ATTRIBUTE_BONUS_133 = 432;
    public const int ATTRIBUTE_BONUS_134 = 433;
    public const int ATTRIBUTE_BONUS_135 = 434;
    public const int ATTRIBUTE_BONUS_136 = 435;
    public const int ATTRIBUTE_BONUS_137 = 436;
    public const int ATTRIBUTE_BONUS_138 = 437;
    public const int ATTRIBUTE_BONUS_139 = 438;
    public const int ATTRIBUTE_BONUS_140 = 439;
    public const int ATTRIBUTE_BONUS_141 = 440;
    public const int ATTRIBUTE_BONUS_142 = 441;
    public const int ATTRIBUTE_BONUS_143 = 442;
    public const int ATTRIBUTE_BONUS_144 = 443;
    public const int ATTRIBUTE_BONUS_145 = 444;
    public const int ATTRIBUTE_BONUS_146 = 445;
    /// <summary>
    /// Two more named entries sit at 446 and 447, between ATTRIBUTE_BONUS_146 (445) and
    /// ATTRIBUTE_BONUS_148 (448).
    /// </summary>
    public const int ATTRIBUTE_BONUS_ATT_POWER_UPS_MAX_BUY_PER_SESSION = 446;
    public const int ATTRIBUTE_BONUS_ATT_POWER_UPS_PRICE = 447;
    public const int ATTRIBUTE_BONUS_148 = 448;
    public const int ATTRIBUTE_BONUS_149 = 449;
    public const int ATTRIBUTE_BONUS_150 = 450;
    public const int ATTRIBUTE_BONUS_151 = 451;
    public const int ATTRIBUTE_BONUS_152 = 452;
    public const int ATTRIBUTE_BONUS_153 = 453;
    public const int ATTRIBUTE_BONUS_154 = 454;
    public const int ATTRIBUTE_BONUS_155 = 455;
    public const int ATTRIBUTE_BONUS_156 = 456;
    public const int ATTRIBUTE_BONUS_157 = 457;
    public const int ATTRIBUTE_BONUS_158 = 458;
    /// <summary>
    /// The named entry at 459 falls between ATTRIBUTE_BONUS_158 (458) and ATTRIBUTE_BONUS_159
    /// (460).
    /// </summary>
    public const int ATTRIBUTE_BONUS_ATT_KING_SPECIAL_NUMBER_OF_TARGET = 459;
    public const int ATTRIBUTE_BONUS_159 = 460;
    public const int ATTRIBUTE_BONUS_160 = 461;
    public const int ATTRIBUTE_BONUS_161 = 462;
    public const int ATTRIBUTE_BONUS_162 = 463;
    public const int ATTRIBUTE_BONUS_163 = 464;
    public const int ATTRIBUTE_BONUS_164 = 465;
    public const int ATTRIBUTE_BONUS_165 = 466;
    public const int ATTRIBUTE_BONUS_171 = 467;
    public const int ATTRIBUTE_BONUS_172 = 468;
    /// <summary>
    /// Suffixes 203 to 205 (469 to 471) come before 198 to 202 (472 to 476), and 206 closes the
    /// bonus block at 477.
    /// </summary>
    public const int ATTRIBUTE_BONUS_203 = 469;
    public const int ATTRIBUTE_BONUS_204 = 470;
    public const int ATTRIBUTE_BONUS_205 = 471;
    public const int ATTRIBUTE_BONUS_198 = 472;
    public const int ATTRIBUTE_BONUS_199 = 473;
    public const int ATTRIBUTE_BONUS_200 = 474;
    public const int ATTRIBUTE_BONUS_201 = 475;
    public const int ATTRIBUTE_BONUS_202 = 476;
    public const int ATTRIBUTE_BONUS_206 = 477;
    /// <summary>
    /// The ATTRIBUTE_NAME block starts at 478 with suffix 98 and runs to 537. These suffixes share
    /// numbers with ATTRIBUTE_BONUS suffixes but have separate slots; for example,
    /// ATTRIBUTE_BONUS_98 is 395 while ATTRIBUTE_NAME_98 is 478.
    /// </summary>
    public const int ATTRIBUTE_NAME_98 = 478;
    public const int ATTRIBUTE_NAME_99 = 479;
    public const int ATTRIBUTE_NAME_100 = 480;
    public const int ATTRIBUTE_NAME_101 = 481;
    public const int ATTRIBUTE_NAME_102 = 482;
    public const int ATTRIBUTE_NAME_103 = 483;
    public const int ATTRIBUTE_NAME_104 = 484;
    public const int ATTRIBUTE_NAME_105 = 485;
    public const int ATTRIBUTE_NAME_106 = 486;
    public const int ATTRIBUTE_NAME_107 = 487;
    public const int ATTRIBUTE_NAME_108 = 488;
    public const int ATTRIBUTE_NAME_109 = 489;
    public const int ATTRIBUTE_NAME_110 = 490;
    public const int ATTRIBUTE_NAME_111 = 491;
    public const int ATTRIBUTE_NAME_112 = 492;
    public const int ATTRIBUTE_NAME_113 = 493;
    public const int ATTRIBUTE_NAME_114 = 494;
    public const int ATTRIBUTE_NAME_115 = 495;
    public const int ATTRIBUTE_NAME_116 = 496;
    public const int ATTRIBUTE_NAME_117 = 497;
    public const int ATTRIBUTE_NAME_118 = 498;
    public const int ATTRIBUTE_NAME_119 = 499;
    public const int ATTRIBUTE_NAME_120 = 500;
    public const int ATTRIBUTE_NAME_121 = 501;
    public const int ATTRIBUTE_NAME_122 = 502;
    public const int ATTRIBUTE_NAME_123 = 503;
    public const int ATTRIBUTE_NAME_124 = 504;
    public const int ATTRIBUTE_NAME_125 = 505;
    /// <summary>
    /// As in the bonus block, names 128 and 129 (506, 507) precede 126 and 127 (508, 509).
    /// </summary>
    public const int ATTRIBUTE_NAME_128 = 506;
    public const int ATTRIBUTE_NAME_129 = 507;
    public const int ATTRIBUTE_NAME_126 = 508;
    public const int ATTRIBUTE_NAME_127 = 509;
    public const int ATTRIBUTE_NAME_130 = 510;
    public const int ATTRIBUTE_NAME_131 = 511;
    public const int ATTRIBUTE_NAME_132 = 512;
    public const int ATTRIBUTE_NAME_133 = 513;
    public const int ATTRIBUTE_NAME_134 = 514;
    public const int ATTRIBUTE_NAME_135 = 515;
    public const int ATTRIBUTE_NAME_136 = 516;
    public const int ATTRIBUTE_NAME_137 = 517;
    public const int ATTRIBUTE_NAME_138 = 518;
    public const int ATTRIBUTE_NAME_139 = 519;
    /// <summary>
    /// After 139 (519) the order is 171, 172, 149 at 520 to 522, then 85, 86, 88, 90 at 523 to 526.
    /// </summary>
    public const int ATTRIBUTE_NAME_171 = 520;
    public const int ATTRIBUTE_NAME_172 = 521;
    public const int ATTRIBUTE_NAME_149 = 522;
    public const int ATTRIBUTE_NAME_85 = 523;
    public const int ATTRIBUTE_NAME_86 = 524;
    public const int ATTRIBUTE_NAME_88 = 525;
    public const int ATTRIBUTE_NAME_90 = 526;
    /// <summary>
    /// ATTRIBUTE_NAME_0 is at 527, and suffixes 5, 6 and 8 appear only at the end, at 535 to 537,
    /// after ATTRIBUTE_NAME_16 (534).
    /// </summary>
    public const int ATTRIBUTE_NAME_0 = 527;
    public const int ATTRIBUTE_NAME_2 = 528;
    public const int ATTRIBUTE_NAME_3 = 529;
    public const int ATTRIBUTE_NAME_4 = 530;
    public const int ATTRIBUTE_NAME_9 = 531;
    public const int ATTRIBUTE_NAME_10 = 532;
    public const int ATTRIBUTE_NAME_15 = 533;
    public const int ATTRIBUTE_NAME_16 = 534;
    public const int ATTRIBUTE_NAME_5 = 535;
    public const int ATTRIBUTE_NAME_6 = 536;
    public const int ATTRIBUTE_NAME_8 = 537;
    /// <summary>
    /// There are four reward description families: RANDOM_RANGE (538 to 543), SPECIFIC_RANGE (544
    /// to 550, which adds suffix 1), RANDOM (551 to 556) and SPECIFIC (557 to 563). The same suffix
    /// lands in a different slot in each family; for example, suffix 2 is 538, 545, 551 and 558.
    /// </summary>
    public const int REWARD_DESCRIPTION_RANDOM_RANGE_2 = 538;
    public const int REWARD_DESCRIPTION_RANDOM_RANGE_3 = 539;
    public const int REWARD_DESCRIPTION_RANDOM_RANGE_5 = 540;
    public const int REWARD_DESCRIPTION_RANDOM_RANGE_12 = 541;
    public const int REWARD_DESCRIPTION_RANDOM_RANGE_13 = 542;
    public const int REWARD_DESCRIPTION_RANDOM_RANGE_14 = 543;
    public const int REWARD_DESCRIPTION_SPECIFIC_RANGE_1 = 544;
    public const int REWARD_DESCRIPTION_SPECIFIC_RANGE_2 = 545;
    public const int REWARD_DESCRIPTION_SPECIFIC_RANGE_3 = 546;
    public const int REWARD_DESCRIPTION_SPECIFIC_RANGE_5 = 547;
    public const int REWARD_DESCRIPTION_SPECIFIC_RANGE_12 = 548;
    public const int REWARD_DESCRIPTION_SPECIFIC_RANGE_13 = 549;
    public const int REWARD_DESCRIPTION_SPECIFIC_RANGE_14 = 550;
    public const int REWARD_DESCRIPTION_RANDOM_2 = 551;
    public const int REWARD_DESCRIPTION_RANDOM_3 = 552;
    public const int REWARD_DESCRIPTION_RANDOM_5 = 553;
    public const int REWARD_DESCRIPTION_RANDOM_12 = 554;
    public const int REWARD_DESCRIPTION_RANDOM_13 = 555;
    public const int REWARD_DESCRIPTION_RANDOM_14 = 556;
    public const int REWARD_DESCRIPTION_SPECIFIC_1 = 557;
    public const int REWARD_DESCRIPTION_SPECIFIC_2 = 558;
    public const int REWARD_DESCRIPTION_SPECIFIC_3 = 559;
    public const int REWARD_DESCRIPTION_SPECIFIC_5 = 560;
    public const int REWARD_DESCRIPTION_SPECIFIC_12 = 561;
    public const int REWARD_DESCRIPTION_SPECIFIC_13 = 562;
    public const int REWARD_DESCRIPTION_SPECIFIC_14 = 563;
    /// <summary>
    /// The chest names are contiguous from 564 to 568, so CHEST_NAME_0 + c reaches c from 0 to 4.
    /// </summary>
    public const int CHEST_NAME_0 = 564;
    public const int CHEST_NAME_1 = 565;
    public const int CHEST_NAME_2 = 566;
    public const int CHEST_NAME_3 = 567;
    public const int CHEST_NAME_4 = 568;
    /// <summary>
    /// BUNDLE_NAME_15 is the only bundle entry and takes slot 569 by itself.
    /// </summary>
    public const int BUNDLE_NAME_15 = 569;
    /// <summary>
    /// The normal pack names are contiguous from 570 to 583, so NORMAL_PACK_NAME_0 + p reaches p
    /// from 0 to 13.
    /// </summary>
    public const int NORMAL_PACK_NAME_0 = 570;
    public const int NORMAL_PACK_NAME_1 = 571;
    public const int NORMAL_PACK_NAME_2 = 572;
    public const int NORMAL_PACK_NAME_3 = 573;
    public const int NORMAL_PACK_NAME_4 = 574;
    public const int NORMAL_PACK_NAME_5 = 575;
    public const int NORMAL_PACK_NAME_6 = 576;
    public const int NORMAL_PACK_NAME_7 = 577;
    public const int NORMAL_PACK_NAME_8 = 578;
    public const int NORMAL_PACK_NAME_9 = 579;
    public const int NORMAL_PACK_NAME_10 = 580;
    public const int NORMAL_PACK_NAME_11 = 581;
    public const int NORMAL_PACK_NAME_12 = 582;
    public const int NORMAL_PACK_NAME_13 = 583;
    /// <summary>
    /// The power-up names skip suffix 5: _4 is 588 and _6 is 589. POWER_UP_NAME_0 + 6 = 590 is
    /// therefore POWER_UP_NAME_7, and offsets are valid only up to suffix 4.
    /// </summary>
    public const int POWER_UP_NAME_0 = 584;
    public const int POWER_UP_NAME_1 = 585;
    public const int POWER_UP_NAME_2 = 586;
    public const int POWER_UP_NAME_3 = 587;
    public const int POWER_UP_NAME_4 = 588;
    public const int POWER_UP_NAME_6 = 589;
    public const int POWER_UP_NAME_7 = 590;
    public const int POWER_UP_NAME_8 = 591;
    public const int POWER_UP_NAME_9 = 592;
    /// <summary>
    /// The equipment names are contiguous from 593 to 616, so EQUIPMENT_NAME_0 + e reaches e from 0
    /// to 23.
    /// </summary>
    public const int EQUIPMENT_NAME_0 = 593;
    public const int EQUIPMENT_NAME_1 = 594;
    public const int EQUIPMENT_NAME_2 = 595;
    public const int EQUIPMENT_NAME_3 = 596;
    public const int EQUIPMENT_NAME_4 = 597;
    public const int EQUIPMENT_NAME_5 = 598;
    public const int EQUIPMENT_NAME_6 = 599;
    public const int EQUIPMENT_NAME_7 = 600;
    public const int EQUIPMENT_NAME_8 = 601;
    public const int EQUIPMENT_NAME_9 = 602;
    public const int EQUIPMENT_NAME_10 = 603;
    public const int EQUIPMENT_NAME_11 = 604;
    public const int EQUIPMENT_NAME_12 = 605;
    public const int EQUIPMENT_NAME_13 = 606;
    public const int EQUIPMENT_NAME_14 = 607;
    public const int EQUIPMENT_NAME_15 = 608;
    public const int EQUIPMENT_NAME_16 = 609;
    public const int EQUIPMENT_NAME_17 = 610;
    public const int EQUIPMENT_NAME_18 = 611;
    public const int EQUIPMENT_NAME_19 = 612;
    public const int EQUIPMENT_NAME_20 = 613;
    public const int EQUIPMENT_NAME_21 = 614;
    public const int EQUIPMENT_NAME_22 = 615;
    public const int EQUIPMENT_NAME_23 = 616;
    /// <summary>
    /// The building names are 1-based: BUILDING_NAME_1 is 617, so building n is 616 + n for n from
    /// 1 to 5.
    /// </summary>
    public const int BUILDING_NAME_1 = 617;
    public const int BUILDING_NAME_2 = 618;
    public const int BUILDING_NAME_3 = 619;
    public const int BUILDING_NAME_4 = 620;
    public const int BUILDING_NAME_5 = 621;
    /// <summary>
    /// The power-up descriptions skip suffix 5 just as the names do. Every POWER_UP_NAME_k is
    /// exactly 38 slots before POWER_UP_DESCRIPTION_k; for example, 584 + 38 = 622 and 592 + 38 =
    /// 630.
    /// </summary>
    public const int POWER_UP_DESCRIPTION_0 = 622;
    public const int POWER_UP_DESCRIPTION_1 = 623;
    public const int POWER_UP_DESCRIPTION_2 = 624;
    public const int POWER_UP_DESCRIPTION_3 = 625;
    public const int POWER_UP_DESCRIPTION_4 = 626;
    public const int POWER_UP_DESCRIPTION_6 = 627;
    public const int POWER_UP_DESCRIPTION_7 = 628;
    public const int POWER_UP_DESCRIPTION_8 = 629;
    /// <summary>
    /// 630 is the last position, so a language file needs at least 631 entries for every constant
    /// to resolve. With a shorter file, Get(int) logs an error for the missing tail and returns an
    /// empty string, while Get(ID) throws.
    /// </summary>
    public const int POWER_UP_DESCRIPTION_9 = 630;
    #endregion

    /// <summary>
    /// This is a folder path relative to a Resources folder; combined with a languageDict value it
    /// gives load paths such as "Data/Localization_english".
    /// </summary>
    private static string mFolder = "Data";
    /// <summary>
    /// JsonUtility only fills types marked serializable, and it cannot deserialize a bare JSON
    /// array. This wrapper gives GetJsonList an object with a single array field to parse into.
    /// </summary>
    [System.Serializable]
    private class StringArray
    {
        /// <summary>
        /// The field name must stay "array", because GetJsonList wraps the file text under the key
        /// "array" and JsonUtility matches keys to field names.
        /// </summary>
        public string[] array;
    }

    /// <summary>
    /// The enum mirrors the int constants so that callers can pass a typed value. Casting (int)ID.X
    /// gives the same number as the constant X, which is how Get(ID) indexes the text array. It has
    /// no member for HERO_TAVERN_TITLE.
    /// </summary>
    public enum ID
    {
        /// <summary>
        /// NONE is -1, which lies outside any array. Get(ID) with NONE throws
        /// IndexOutOfRangeException, while Get((int)ID.NONE) logs an error and returns an empty
        /// string.
        /// </summary>
        NONE = -1,
        /// <summary>
        /// The first member after NONE implicitly takes 0, and no later member has an explicit
        /// value. Inserting or reordering a member therefore renumbers every member after it.
        /// </summary>
        P_TITLE_THRONE,
        P_TITLE_TAVERN,
        P_TITLE_BLACKSMITH,
        P_TITLE_MAGIC_ROOM,
        P_TITLE_CASINO,
        P_TITLE_CHALLENGE,
        P_TITLE_DAILY_CHECKIN,
        P_TITLE_SETTINGS,
        P_TITLE_SHOP,
        P_TITLE_FLASH_SHOP,
        P_TITLE_BUILDING_INFO,
        P_TITLE_GO_HOME,
        P_TITLE_MESSAGE,
        P_TITLE_MILESTONE,
        P_TITLE_AD_COURIER,
        P_TITLE_OFFLINE,
        P_TITLE_REROLL_ARTIFACT,
        P_TITLE_ROLL_ARTIFACT,
        P_TITLE_CRAFTING_RESULT,
        P_TITLE_CASINO_RATIOS,
        P_TITLE_PET,
        P_TITLE_USE_POWERUP,
        P_TITLE_SELECT_LEADER,
        P_TITLE_SELECT_HERO,
        P_TITLE_UPGRADE_SKILL,
        P_TITLE_CLOUD_SAVE,
        P_TITLE_CREDIT,
        P_TITLE_GIFT_CODE,
        P_TITLE_LANGUAGES,
        P_TITLE_CHEST_INFO,
        P_TITLE_SKILL_INFO,
        P_TITLE_CRAFT_ITEM,
        P_TITLE_EVENT_NEWS,
        P_TITLE_EVENT_STORE,
        P_TITLE_BATTLE_GATE,
        P_TITLE_BATTLE_MODE,
        P_TITLE_BATTLE_TICKET,
        P_TITLE_BATTLE_QUIT,
        P_TITLE_BATTLE_INFO,
        /// <summary>
        /// The spelling matches the constant P_TITILE_CASINO_DETAIL, and this member's implicit
        /// value is 39.
        /// </summary>
        P_TITILE_CASINO_DETAIL,
        P_TITLE_UPGRADE_CHARACTER,
        BATTLE_RULE_NAME_0,
        BATTLE_RULE_NAME_1,
        BATTLE_RULE_NAME_2,
        BATTLE_RULE_NAME_3,
        BATTLE_RULE_NAME_4,
        BATTLE_RULE_NAME_5,
        BATTLE_RULE_NAME_6,
        EVENT_NAME_1,
        EVENT_NAME_2,
        EVENT_NAME_3,
        EVENT_NAME_4,
        EVENT_NAME_5,
        EVENT_DESCRIPTION_1,
        EVENT_DESCRIPTION_2,
        EVENT_DESCRIPTION_3,
        EVENT_DESCRIPTION_4,
        EVENT_DESCRIPTION_5,
        CREDIT_DESCRIPTION,
        HERO_STATS_CAT_ATK,
        HERO_STATS_CAT_HP,
        MILESTONE_UNLOCK_REQUIREMENT_1,
        MILESTONE_UNLOCK_REQUIREMENT_2,
        DUNGEON_MODE_INFO,
        COMING_SOON_INFO,
        DUNGEON,
        COUNT_DESCRIPTION_0,
        COUNT_DESCRIPTION_1,
        COUNT_DESCRIPTION_2,
        COUNT_DESCRIPTION_3,
        COUNT_DESCRIPTION_4,
        COUNT_DESCRIPTION_5,
        COUNT_DESCRIPTION_6,
        COUNT_DESCRIPTION_7,
        COUNT_DESCRIPTION_8,
        COUNT_DESCRIPTION_9,
        COUNT_DESCRIPTION_11,
        COUNT_DESCRIPTION_14,
        COUNT_DESCRIPTION_15,
        COUNT_DESCRIPTION_16,
        COUNT_DESCRIPTION_17,
        COUNT_DESCRIPTION_18,
        COUNT_DESCRIPTION_19,
        COUNT_DESCRIPTION_20,
        COUNT_DESCRIPTION_21,
        COUNT_DESCRIPTION_22,
        COUNT_DESCRIPTION_23,
        COUNT_DESCRIPTION_24,
        COUNT_DESCRIPTION_100,
        COUNT_DESCRIPTION_101,
        COUNT_DESCRIPTION_102,
        COUNT_DESCRIPTION_103,
        COUNT_DESCRIPTION_HAS_TARGET_4,
        COUNT_DESCRIPTION_HAS_TARGET_100,
        COUNT_DESCRIPTION_HAS_TARGET_101,
        COUNT_DESCRIPTION_HAS_TARGET_102,
        COUNT_DESCRIPTION_HAS_TARGET_103,
        COUNT_DESCRIPTION_HAS_2_CONDITIONS_10,
        COUNT_DESCRIPTION_HAS_2_CONDITIONS_13,
        COUNT_DESCRIPTION_HAS_2_CONDITIONS_12,
        RARITY_NAME_0,
        RARITY_NAME_1,
        RARITY_NAME_2,
        RARITY_NAME_3,
        RARITY_NAME_4,
        RARITY_NAME_5,
        REQUIREMENT,
        REQUIREMENT_HERO_RANK,
        REQUIREMENT_NEED_SET,
        REQUIREMENT_NEED_MORE_HERO_SHARDS,
        REQUIREMENT_NEED_MORE_HERO_SHARD,
        REQUIREMENT_BUILDING_RANK,
        ARTIFACTS,
        INFO,
        THRONE,
        UPGRADE,
        CANCEL,
        INSTANT,
        SPEEDUP,
        HEROES,
        FORGE,
        CLAIM,
        ACHIEVEMENT,
        DAILY_QUEST,
        MILESTONE,
        ROLL,
        REROLL,
        COMPLETED,
        NORMAL,
        MYTHICAL,
        STATS,
        TOTAL_QP,
        MAX_QP_ARTIFACT,
        SHOP_TAB_1,
        SHOP_TAB_2,
        SHOP_TAB_3,
        SHOP_TAB_4,
        EVENT_SHOP_TAB_1,
        EVENT_SHOP_TAB_2,
        FEEDBACK,
        GIFTCODE,
        LEADERBOARD,
        COMMUNITY,
        CREDIT,
        LOGIN_FB,
        CLOUD_DATA,
        LANGUAGE,
        SOUND,
        MUSIC,
        NOTIFICATION,
        NOT_ENOUGH_MATERIAL,
        MAX_HERO_RANK,
        MINER_NUMBER,
        MINE_PER_HOUR,
        MAX_ARTIFACT_SLOTS,
        MAX_PET_RANK,
        MAX_OFFLINE_TIME,
        MAX_BREAK_SLOTS,
        MAX_CRAFT_SLOTS,
        CONFIRM,
        GLOBAL,
        DEFENSE,
        BONUS,
        CRAFT,
        BREAK,
        ELEMENTS,
        TIME_LEFT,
        COMING_SOON,
        NEW_EQUIPMENTS,
        NEW_SKILL,
        ITEMS,
        RANK,
        SKILL,
        SKIN,
        FREE_X_GEMS,
        ENTER_YOUR_GIFT_CODE,
        PET,
        OFFLINE_SUMMARY,
        STAGE_PASSED,
        DOUBLE_REWARD,
        OPEN,
        UNLOCK,
        GO_HOME,
        ADVENTURE_SUMMARY,
        PLAYTIME,
        COLLECT,
        MILESTONES,
        AGAIN,
        SELECT,
        ONE_TAP_UPGRADE,
        SKILL_POINT_AVAILABLE,
        LEVEL,
        KING,
        ATTACK,
        POWERUP,
        ITEM,
        CODE_ERROR_USED,
        CODE_ERROR_NOT_FOUND,
        CODE_ERROR_EXPIRED,
        CONNECTION_ERROR,
        SUBMIT,
        USE,
        SOLD_OUT,
        EQUIP,
        UNEQUIP,
        FEED,
        IN_STOCK,
        RETREAT_MESSAGE,
        ACHIEVEMENT_NAME_0,
        ACHIEVEMENT_NAME_1,
        ACHIEVEMENT_NAME_2,
        ACHIEVEMENT_NAME_3,
        ACHIEVEMENT_NAME_4,
        ACHIEVEMENT_NAME_5,
        ACHIEVEMENT_NAME_6,
        ACHIEVEMENT_NAME_7,
        ACHIEVEMENT_NAME_8,
        ACHIEVEMENT_NAME_9,
        ACHIEVEMENT_NAME_10,
        ACHIEVEMENT_NAME_11,
        ACHIEVEMENT_NAME_12,
        ACHIEVEMENT_NAME_13,
        ACHIEVEMENT_NAME_14,
        ACHIEVEMENT_NAME_15,
        QUEST_NAME_0,
        QUEST_NAME_1,
        QUEST_NAME_2,
        QUEST_NAME_3,
        QUEST_NAME_4,
        QUEST_NAME_5,
        QUEST_NAME_6,
        QUEST_NAME_7,
        QUEST_NAME_8,
        QUEST_NAME_9,
        QUEST_NAME_10,
        QUEST_NAME_11,
        QUEST_NAME_12,
        QUEST_NAME_13,
        QUEST_NAME_14,
        TUT_TAP,
        TUT_UPGRADE_CHARACTER_1,
        TUT_UPGRADE_CHARACTER_2,
        TUT_RANK_UP_CHARACTER_1,
        TUT_BUILDING_1,
        TUT_BUILDING_2,
        TUT_BUILDING_3,
        TUT_POWERUP_1,
        TUT_POWERUP_2,
        TUT_PRESTIGE_1,
        TUT_PRESTIGE_2,
        TUT_ARTIFACT_1,
        TUT_ARTIFACT_2,
        TUT_ARTIFACT_3,
        TUT_EQUIP_ITEM_1,
        TUT_DUNGEON_1,
        TUT_MERGE_ITEM_1,
        TUT_BLACKSMITH_1,
        TUT_BLACKSMITH_2,
        HERO_SKILL_DESCRIPTION_0,
        HERO_SKILL_DESCRIPTION_1,
        HERO_SKILL_DESCRIPTION_2,
        HERO_SKILL_DESCRIPTION_3,
        HERO_SKILL_DESCRIPTION_4,
        HERO_SKILL_DESCRIPTION_5,
        HERO_SKILL_DESCRIPTION_6,
        HERO_SKILL_DESCRIPTION_7,
        HERO_SKILL_DESCRIPTION_8,
        HERO_SKILL_DESCRIPTION_9,
        HERO_SKILL_DESCRIPTION_10,
        HERO_SKILL_DESCRIPTION_11,
        HERO_SKILL_DESCRIPTION_12,
        HERO_SKILL_DESCRIPTION_13,
        HERO_SKILL_DESCRIPTION_14,
        HERO_SKILL_DESCRIPTION_15,
        HERO_SKILL_DESCRIPTION_16,
        HERO_SKILL_DESCRIPTION_17,
        HERO_SKILL_DESCRIPTION_18,
        HERO_SKILL_DESCRIPTION_19,
        HERO_SKILL_DESCRIPTION_20,
        HERO_SKILL_DESCRIPTION_21,
        HERO_SKILL_DESCRIPTION_22,
        HERO_SKILL_DESCRIPTION_23,
        HERO_SKILL_DESCRIPTION_24,
        HERO_SKILL_DESCRIPTION_25,
        HERO_SKILL_DESCRIPTION_26,
        HERO_SKILL_DESCRIPTION_27,
        HERO_SKILL_DESCRIPTION_28,
        HERO_SKILL_DESCRIPTION_29,
        HERO_SKILL_DESCRIPTION_30,
        HERO_SKILL_DESCRIPTION_31,
        HERO_SKILL_DESCRIPTION_32,
        HERO_SKILL_DESCRIPTION_33,
        HERO_SKILL_DESCRIPTION_34,
        HERO_SKILL_DESCRIPTION_35,
        HERO_SKILL_DESCRIPTION_36,
        HERO_SKILL_DESCRIPTION_37,
        HERO_SKILL_DESCRIPTION_38,
        HERO_SKILL_DESCRIPTION_39,
        HERO_SKILL_DESCRIPTION_40,
        HERO_SKILL_DESCRIPTION_41,
        HERO_SKILL_DESCRIPTION_42,
        HERO_SKILL_DESCRIPTION_43,
        HERO_SKILL_DESCRIPTION_44,
        HERO_SKILL_DESCRIPTION_45,
        HERO_SKILL_DESCRIPTION_46,
        HERO_SKILL_DESCRIPTION_47,
        HERO_SKILL_DESCRIPTION_48,
        HERO_SKILL_DESCRIPTION_49,
        HERO_SKILL_DESCRIPTION_50,
        HERO_SKILL_DESCRIPTION_51,
        HERO_SKILL_DESCRIPTION_52,
        HERO_SKILL_DESCRIPTION_53,
        HERO_SKILL_DESCRIPTION_54,
        /// <summary>
        /// The enum repeats the jump from suffix 54 to 77, so this member's implicit value is 313,
        /// matching the constant.
        /// </summary>
        HERO_SKILL_DESCRIPTION_77,
        HERO_SKILL_DESCRIPTION_78,
        HERO_SKILL_DESCRIPTION_79,
        HERO_SKILL_DESCRIPTION_80,
        HERO_SKILL_DESCRIPTION_81,
        HERO_SKILL_DESCRIPTION_82,
        HERO_SKILL_DESCRIPTION_83,
        HERO_SKILL_DESCRIPTION_84,
        HERO_SKILL_DESCRIPTION_85,
        HERO_SKILL_DESCRIPTION_86,
        HERO_SKILL_DESCRIPTION_87,
        /// <summary>
        /// Suffix 55 resumes here, after 87, with the implicit value 324, the same as the constant.
        /// </summary>
        HERO_SKILL_DESCRIPTION_55,
        HERO_SKILL_DESCRIPTION_56,
        HERO_SKILL_DESCRIPTION_57,
        HERO_SKILL_DESCRIPTION_58,
        HERO_SKILL_DESCRIPTION_59,
        HERO_SKILL_DESCRIPTION_60,
        HERO_SKILL_DESCRIPTION_61,
        HERO_SKILL_DESCRIPTION_62,
        HERO_SKILL_DESCRIPTION_63,
        HERO_SKILL_DESCRIPTION_64,
        HERO_SKILL_DESCRIPTION_65,
        HERO_SKILL_DESCRIPTION_66,
        HERO_SKILL_DESCRIPTION_67,
        HERO_SKILL_DESCRIPTION_68,
        HERO_SKILL_DESCRIPTION_69,
        HERO_SKILL_DESCRIPTION_70,
        HERO_SKILL_DESCRIPTION_71,
        HERO_SKILL_DESCRIPTION_72,
        HERO_SKILL_DESCRIPTION_73,
        HERO_SKILL_DESCRIPTION_74,
        HERO_SKILL_DESCRIPTION_75,
        HERO_SKILL_DESCRIPTION_76,
        SKILL_ACTIVE,
        SKILL_PASSIVE,
        ATTRIBUTE_BONUS_0,
        ATTRIBUTE_BONUS_1,
        ATTRIBUTE_BONUS_2,
        ATTRIBUTE_BONUS_3,
        ATTRIBUTE_BONUS_4,
        ATTRIBUTE_BONUS_5,
        ATTRIBUTE_BONUS_6,
        ATTRIBUTE_BONUS_7,
        ATTRIBUTE_BONUS_8,
        ATTRIBUTE_BONUS_9,
        ATTRIBUTE_BONUS_10,
        ATTRIBUTE_BONUS_11,
        ATTRIBUTE_BONUS_12,
        ATTRIBUTE_BONUS_13,
        ATTRIBUTE_BONUS_14,
        ATTRIBUTE_BONUS_15,
        ATTRIBUTE_BONUS_16,
        ATTRIBUTE_BONUS_17,
        ATTRIBUTE_BONUS_21,
        ATTRIBUTE_BONUS_22,
        ATTRIBUTE_BONUS_25,
        ATTRIBUTE_BONUS_33,
        ATTRIBUTE_BONUS_34,
        ATTRIBUTE_BONUS_36,
        ATTRIBUTE_BONUS_37,
        ATTRIBUTE_BONUS_44,
        ATTRIBUTE_BONUS_45,
        ATTRIBUTE_BONUS_51,
        ATTRIBUTE_BONUS_52,
        ATTRIBUTE_BONUS_53,
        ATTRIBUTE_BONUS_58,
        ATTRIBUTE_BONUS_69,
        ATTRIBUTE_BONUS_70,
        ATTRIBUTE_BONUS_85,
        ATTRIBUTE_BONUS_86,
        ATTRIBUTE_BONUS_87,
        ATTRIBUTE_BONUS_88,
        ATTRIBUTE_BONUS_89,
        ATTRIBUTE_BONUS_90,
        ATTRIBUTE_BONUS_91,
        ATTRIBUTE_BONUS_92,
        ATTRIBUTE_BONUS_93,
        ATTRIBUTE_BONUS_94,
        ATTRIBUTE_BONUS_95,
        ATTRIBUTE_BONUS_96,
        ATTRIBUTE_BONUS_97,
        /// <summary>
        /// The implicit value is 394, matching the constant ATTRIBUTE_BONUS_147, because the enum
        /// lists the entries in the same order.
        /// </summary>
        ATTRIBUTE_BONUS_147,
        ATTRIBUTE_BONUS_98,
        ATTRIBUTE_BONUS_99,
        ATTRIBUTE_BONUS_100,
        ATTRIBUTE_BONUS_101,
        ATTRIBUTE_BONUS_102,
        ATTRIBUTE_BONUS_103,
        ATTRIBUTE_BONUS_104,
        ATTRIBUTE_BONUS_105,
        ATTRIBUTE_BONUS_106,
        ATTRIBUTE_BONUS_107,
        ATTRIBUTE_BONUS_108,
        ATTRIBUTE_BONUS_109,
        ATTRIBUTE_BONUS_110,
        ATTRIBUTE_BONUS_111,
        ATTRIBUTE_BONUS_112,
        ATTRIBUTE_BONUS_113,
        ATTRIBUTE_BONUS_114,
        ATTRIBUTE_BONUS_115,
        ATTRIBUTE_BONUS_116,
        ATTRIBUTE_BONUS_117,
        ATTRIBUTE_BONUS_118,
        ATTRIBUTE_BONUS_119,
        ATTRIBUTE_BONUS_120,
        ATTRIBUTE_BONUS_121,
        ATTRIBUTE_BONUS_122,
        ATTRIBUTE_BONUS_123,
        ATTRIBUTE_BONUS_124,
        ATTRIBUTE_BONUS_125,
        ATTRIBUTE_BONUS_128,
        ATTRIBUTE_BONUS_129,
        ATTRIBUTE_BONUS_ATT_ARTIFACT_POWER_UPS_PORTAL_VALUE,
        ATTRIBUTE_BONUS_ATT_ARTIFACT_POWER_UPS_PORTAL_LIMIT,
        ATTRIBUTE_BONUS_126,
        ATTRIBUTE_BONUS_127,
        ATTRIBUTE_BONUS_130,
        ATTRIBUTE_BONUS_131,
        ATTRIBUTE_BONUS_132,
        ATTRIBUTE_BONUS_133,
        ATTRIBUTE_BONUS_134,
        ATTRIBUTE_BONUS_135,
        ATTRIBUTE_BONUS_136,
        ATTRIBUTE_BONUS_137,
        ATTRIBUTE_BONUS_138,
        ATTRIBUTE_BONUS_139,
        ATTRIBUTE_BONUS_140,
        ATTRIBUTE_BONUS_141,
        ATTRIBUTE_BONUS_142,
        ATTRIBUTE_BONUS_143,
        ATTRIBUTE_BONUS_144,
        ATTRIBUTE_BONUS_145,
        ATTRIBUTE_BONUS_146,
        ATTRIBUTE_BONUS_ATT_POWER_UPS_MAX_BUY_PER_SESSION,
        ATTRIBUTE_BONUS_ATT_POWER_UPS_PRICE,
        ATTRIBUTE_BONUS_148,
        ATTRIBUTE_BONUS_149,
        ATTRIBUTE_BONUS_150,
        ATTRIBUTE_BONUS_151,
        ATTRIBUTE_BONUS_152,
        ATTRIBUTE_BONUS_153,
        ATTRIBUTE_BONUS_154,
        ATTRIBUTE_BONUS_155,
        ATTRIBUTE_BONUS_156,
        ATTRIBUTE_BONUS_157,
        ATTRIBUTE_BONUS_158,
        /// <summary>
        /// The implicit value is 459, the same slot as the matching constant.
        /// </summary>
        ATTRIBUTE_BONUS_ATT_KING_SPECIAL_NUMBER_OF_TARGET,
        ATTRIBUTE_BONUS_159,
        ATTRIBUTE_BONUS_160,
        ATTRIBUTE_BONUS_161,
        ATTRIBUTE_BONUS_162,
        ATTRIBUTE_BONUS_163,
        ATTRIBUTE_BONUS_164,
        ATTRIBUTE_BONUS_165,
        ATTRIBUTE_BONUS_171,
        ATTRIBUTE_BONUS_172,
        ATTRIBUTE_BONUS_203,
        ATTRIBUTE_BONUS_204,
        ATTRIBUTE_BONUS_205,
        ATTRIBUTE_BONUS_198,
        ATTRIBUTE_BONUS_199,
        ATTRIBUTE_BONUS_200,
        ATTRIBUTE_BONUS_201,
        ATTRIBUTE_BONUS_202,
        ATTRIBUTE_BONUS_206,
        ATTRIBUTE_NAME_98,
        ATTRIBUTE_NAME_99,
        ATTRIBUTE_NAME_100,
        ATTRIBUTE_NAME_101,
        ATTRIBUTE_NAME_102,
        ATTRIBUTE_NAME_103,
        ATTRIBUTE_NAME_104,
        ATTRIBUTE_NAME_105,
        ATTRIBUTE_NAME_106,
        ATTRIBUTE_NAME_107,
        ATTRIBUTE_NAME_108,
        ATTRIBUTE_NAME_109,
        ATTRIBUTE_NAME_110,
        ATTRIBUTE_NAME_111,
        ATTRIBUTE_NAME_112,
        ATTRIBUTE_NAME_113,
        ATTRIBUTE_NAME_114,
        ATTRIBUTE_NAME_115,
        ATTRIBUTE_NAME_116,
        ATTRIBUTE_NAME_117,
        ATTRIBUTE_NAME_118,
        ATTRIBUTE_NAME_119,
        ATTRIBUTE_NAME_120,
        ATTRIBUTE_NAME_121,
        ATTRIBUTE_NAME_122,
        ATTRIBUTE_NAME_123,
        ATTRIBUTE_NAME_124,
        ATTRIBUTE_NAME_125,
        ATTRIBUTE_NAME_128,
        ATTRIBUTE_NAME_129,
        ATTRIBUTE_NAME_126,
        ATTRIBUTE_NAME_127,
        ATTRIBUTE_NAME_130,
        ATTRIBUTE_NAME_131,
        ATTRIBUTE_NAME_132,
        ATTRIBUTE_NAME_133,
        ATTRIBUTE_NAME_134,
        ATTRIBUTE_NAME_135,
        ATTRIBUTE_NAME_136,
        ATTRIBUTE_NAME_137,
        ATTRIBUTE_NAME_138,
        ATTRIBUTE_NAME_139,
        ATTRIBUTE_NAME_171,
        ATTRIBUTE_NAME_172,
        ATTRIBUTE_NAME_149,
        ATTRIBUTE_NAME_85,
        ATTRIBUTE_NAME_86,
        ATTRIBUTE_NAME_88,
        ATTRIBUTE_NAME_90,
        ATTRIBUTE_NAME_0,
        ATTRIBUTE_NAME_2,
        ATTRIBUTE_NAME_3,
        ATTRIBUTE_NAME_4,
        ATTRIBUTE_NAME_9,
        ATTRIBUTE_NAME_10,
        ATTRIBUTE_NAME_15,
        ATTRIBUTE_NAME_16,
        ATTRIBUTE_NAME_5,
        ATTRIBUTE_NAME_6,
        ATTRIBUTE_NAME_8,
        REWARD_DESCRIPTION_RANDOM_RANGE_2,
        REWARD_DESCRIPTION_RANDOM_RANGE_3,
        REWARD_DESCRIPTION_RANDOM_RANGE_5,
        REWARD_DESCRIPTION_RANDOM_RANGE_12,
        REWARD_DESCRIPTION_RANDOM_RANGE_13,
        REWARD_DESCRIPTION_RANDOM_RANGE_14,
        REWARD_DESCRIPTION_SPECIFIC_RANGE_1,
        REWARD_DESCRIPTION_SPECIFIC_RANGE_2,
        REWARD_DESCRIPTION_SPECIFIC_RANGE_3,
        REWARD_DESCRIPTION_SPECIFIC_RANGE_5,
        REWARD_DESCRIPTION_SPECIFIC_RANGE_12,
        REWARD_DESCRIPTION_SPECIFIC_RANGE_13,
        REWARD_DESCRIPTION_SPECIFIC_RANGE_14,
        REWARD_DESCRIPTION_RANDOM_2,
        REWARD_DESCRIPTION_RANDOM_3,
        REWARD_DESCRIPTION_RANDOM_5,
        REWARD_DESCRIPTION_RANDOM_12,
        REWARD_DESCRIPTION_RANDOM_13,
        REWARD_DESCRIPTION_RANDOM_14,
        REWARD_DESCRIPTION_SPECIFIC_1,
        REWARD_DESCRIPTION_SPECIFIC_2,
        REWARD_DESCRIPTION_SPECIFIC_3,
        REWARD_DESCRIPTION_SPECIFIC_5,
        REWARD_DESCRIPTION_SPECIFIC_12,
        REWARD_DESCRIPTION_SPECIFIC_13,
        REWARD_DESCRIPTION_SPECIFIC_14,
        CHEST_NAME_0,
        CHEST_NAME_1,
        CHEST_NAME_2,
        CHEST_NAME_3,
        CHEST_NAME_4,
        BUNDLE_NAME_15,
        NORMAL_PACK_NAME_0,
        NORMAL_PACK_NAME_1,
        NORMAL_PACK_NAME_2,
        NORMAL_PACK_NAME_3,
        NORMAL_PACK_NAME_4,
        NORMAL_PACK_NAME_5,
        NORMAL_PACK_NAME_6,
        NORMAL_PACK_NAME_7,
        NORMAL_PACK_NAME_8,
        NORMAL_PACK_NAME_9,
        NORMAL_PACK_NAME_10,
        NORMAL_PACK_NAME_11,
        NORMAL_PACK_NAME_12,
        NORMAL_PACK_NAME_13,
        POWER_UP_NAME_0,
        POWER_UP_NAME_1,
        POWER_UP_NAME_2,
        POWER_UP_NAME_3,
        POWER_UP_NAME_4,
        POWER_UP_NAME_6,
        POWER_UP_NAME_7,
        POWER_UP_NAME_8,
        POWER_UP_NAME_9,
        EQUIPMENT_NAME_0,
        EQUIPMENT_NAME_1,
        EQUIPMENT_NAME_2,
        EQUIPMENT_NAME_3,
        EQUIPMENT_NAME_4,
        EQUIPMENT_NAME_5,
        EQUIPMENT_NAME_6,
        EQUIPMENT_NAME_7,
        EQUIPMENT_NAME_8,
        EQUIPMENT_NAME_9,
        EQUIPMENT_NAME_10,
        EQUIPMENT_NAME_11,
        EQUIPMENT_NAME_12,
        EQUIPMENT_NAME_13,
        EQUIPMENT_NAME_14,
        EQUIPMENT_NAME_15,
        EQUIPMENT_NAME_16,
        EQUIPMENT_NAME_17,
        EQUIPMENT_NAME_18,
        EQUIPMENT_NAME_19,
        EQUIPMENT_NAME_20,
        EQUIPMENT_NAME_21,
        EQUIPMENT_NAME_22,
        EQUIPMENT_NAME_23,
        BUILDING_NAME_1,
        BUILDING_NAME_2,
        BUILDING_NAME_3,
        BUILDING_NAME_4,
        BUILDING_NAME_5,
        POWER_UP_DESCRIPTION_0,
        POWER_UP_DESCRIPTION_1,
        POWER_UP_DESCRIPTION_2,
        POWER_UP_DESCRIPTION_3,
        POWER_UP_DESCRIPTION_4,
        POWER_UP_DESCRIPTION_6,
        POWER_UP_DESCRIPTION_7,
        POWER_UP_DESCRIPTION_8,
        /// <summary>
        /// The last member's implicit value is 630, the same as the last constant, so the enum and
        /// the constants cover the same 631 slots.
        /// </summary>
        POWER_UP_DESCRIPTION_9,
    }

    #region Static fields
    // List of language IDs:
    public static readonly string[] idString = {
        "P_TITLE_THRONE",
        "P_TITLE_TAVERN",
        "P_TITLE_BLACKSMITH",
        "P_TITLE_MAGIC_ROOM",
        "P_TITLE_CASINO",
        "P_TITLE_CHALLENGE",
        "P_TITLE_DAILY_CHECKIN",
        "P_TITLE_SETTINGS",
        "P_TITLE_SHOP",
        "P_TITLE_FLASH_SHOP",
        "P_TITLE_BUILDING_INFO",
        "P_TITLE_GO_HOME",
        "P_TITLE_MESSAGE",
        "P_TITLE_MILESTONE",
        "P_TITLE_AD_COURIER",
        "P_TITLE_OFFLINE",
        "P_TITLE_REROLL_ARTIFACT",
        "P_TITLE_ROLL_ARTIFACT",
        "P_TITLE_CRAFTING_RESULT",
        "P_TITLE_CASINO_RATIOS",
        "P_TITLE_PET",
        "P_TITLE_USE_POWERUP",
        "P_TITLE_SELECT_LEADER",
        "P_TITLE_SELECT_HERO",
        "P_TITLE_UPGRADE_SKILL",
        "P_TITLE_CLOUD_SAVE",
        "P_TITLE_CREDIT",
        "P_TITLE_GIFT_CODE",
        "P_TITLE_LANGUAGES",
        "P_TITLE_CHEST_INFO",
        "P_TITLE_SKILL_INFO",
        "P_TITLE_CRAFT_ITEM",
        "P_TITLE_EVENT_NEWS",
        "P_TITLE_EVENT_STORE",
        "P_TITLE_BATTLE_GATE",
        "P_TITLE_BATTLE_MODE",
        "P_TITLE_BATTLE_TICKET",
        "P_TITLE_BATTLE_QUIT",
        "P_TITLE_BATTLE_INFO",
        "P_TITILE_CASINO_DETAIL",
        "P_TITLE_UPGRADE_CHARACTER",
        "BATTLE_RULE_NAME_0",
        "BATTLE_RULE_NAME_1",
        "BATTLE_RULE_NAME_2",
        "BATTLE_RULE_NAME_3",
        "BATTLE_RULE_NAME_4",
        "BATTLE_RULE_NAME_5",
        "BATTLE_RULE_NAME_6",
        "EVENT_NAME_1",
        "EVENT_NAME_2",
        "EVENT_NAME_3",
        "EVENT_NAME_4",
        "EVENT_NAME_5",
        "EVENT_DESCRIPTION_1",
        "EVENT_DESCRIPTION_2",
        "EVENT_DESCRIPTION_3",
        "EVENT_DESCRIPTION_4",
        "EVENT_DESCRIPTION_5",
        "CREDIT_DESCRIPTION",
        "HERO_STATS_CAT_ATK",
        "HERO_STATS_CAT_HP",
        "MILESTONE_UNLOCK_REQUIREMENT_1",
        "MILESTONE_UNLOCK_REQUIREMENT_2",
        "DUNGEON_MODE_INFO",
        "COMING_SOON_INFO",
        "DUNGEON",
        "COUNT_DESCRIPTION_0",
        "COUNT_DESCRIPTION_1",
        "COUNT_DESCRIPTION_2",
        "COUNT_DESCRIPTION_3",
        "COUNT_DESCRIPTION_4",
        "COUNT_DESCRIPTION_5",
        "COUNT_DESCRIPTION_6",
        "COUNT_DESCRIPTION_7",
        "COUNT_DESCRIPTION_8",
        "COUNT_DESCRIPTION_9",
        "COUNT_DESCRIPTION_11",
        "COUNT_DESCRIPTION_14",
        "COUNT_DESCRIPTION_15",
        "COUNT_DESCRIPTION_16",
        "COUNT_DESCRIPTION_17",
        "COUNT_DESCRIPTION_18",
        "COUNT_DESCRIPTION_19",
        "COUNT_DESCRIPTION_20",
        "COUNT_DESCRIPTION_21",
        "COUNT_DESCRIPTION_22",
        "COUNT_DESCRIPTION_23",
        "COUNT_DESCRIPTION_24",
        "COUNT_DESCRIPTION_100",
        "COUNT_DESCRIPTION_101",
        "COUNT_DESCRIPTION_102",
        "COUNT_DESCRIPTION_103",
        "COUNT_DESCRIPTION_HAS_TARGET_4",
        "COUNT_DESCRIPTION_HAS_TARGET_100",
        "COUNT_DESCRIPTION_HAS_TARGET_101",
        "COUNT_DESCRIPTION_HAS_TARGET_102",
        "COUNT_DESCRIPTION_HAS_TARGET_103",
        "COUNT_DESCRIPTION_HAS_2_CONDITIONS_10",
        "COUNT_DESCRIPTION_HAS_2_CONDITIONS_13",
        "COUNT_DESCRIPTION_HAS_2_CONDITIONS_12",
        "RARITY_NAME_0",
        "RARITY_NAME_1",
        "RARITY_NAME_2",
        "RARITY_NAME_3",
        "RARITY_NAME_4",
        "RARITY_NAME_5",
        "REQUIREMENT",
        "REQUIREMENT_HERO_RANK",
        "REQUIREMENT_NEED_SET",
        "REQUIREMENT_NEED_MORE_HERO_SHARDS",
        "REQUIREMENT_NEED_MORE_HERO_SHARD",
        "REQUIREMENT_BUILDING_RANK",
        "ARTIFACTS",
        "INFO",
        "THRONE",
        "UPGRADE",
        "CANCEL",
        "INSTANT",
        "SPEEDUP",
        "HEROES",
        "FORGE",
        "CLAIM",
        "ACHIEVEMENT",
        "DAILY_QUEST",
        "MILESTONE",
        "ROLL",
        "REROLL",
        "COMPLETED",
        "NORMAL",
        "MYTHICAL",
        "STATS",
        "TOTAL_QP",
        "MAX_QP_ARTIFACT",
        "SHOP_TAB_1",
        "SHOP_TAB_2",
        "SHOP_TAB_3",
        "SHOP_TAB_4",
        "EVENT_SHOP_TAB_1",
        "EVENT_SHOP_TAB_2",
        "FEEDBACK",
        "GIFTCODE",
        "LEADERBOARD",
        "COMMUNITY",
        "CREDIT",
        "LOGIN_FB",
        "CLOUD_DATA",
        "LANGUAGE",
        "SOUND",
        "MUSIC",
        "NOTIFICATION",
        "NOT_ENOUGH_MATERIAL",
        "MAX_HERO_RANK",
        "MINER_NUMBER",
        "MINE_PER_HOUR",
        "MAX_ARTIFACT_SLOTS",
        "MAX_PET_RANK",
        "MAX_OFFLINE_TIME",
        "MAX_BREAK_SLOTS",
        "MAX_CRAFT_SLOTS",
        "CONFIRM",
        "GLOBAL",
        "DEFENSE",
        "BONUS",
        "CRAFT",
        "BREAK",
        "ELEMENTS",
        "TIME_LEFT",
        "COMING_SOON",
        "NEW_EQUIPMENTS",
        "NEW_SKILL",
        "ITEMS",
        "RANK",
        "SKILL",
        "SKIN",
        "FREE_X_GEMS",
        "ENTER_YOUR_GIFT_CODE",
        "PET",
        "OFFLINE_SUMMARY",
        "STAGE_PASSED",
        "DOUBLE_REWARD",
        "OPEN",
        "UNLOCK",
        "GO_HOME",
        "ADVENTURE_SUMMARY",
        "PLAYTIME",
        "COLLECT",
        "MILESTONES",
        "AGAIN",
        "SELECT",
        "ONE_TAP_UPGRADE",
        "SKILL_POINT_AVAILABLE",
        "LEVEL",
        "KING",
        "ATTACK",
        "POWERUP",
        "ITEM",
        "CODE_ERROR_USED",
        "CODE_ERROR_NOT_FOUND",
        "CODE_ERROR_EXPIRED",
        "CONNECTION_ERROR",
        "SUBMIT",
        "USE",
        "SOLD_OUT",
        "EQUIP",
        "UNEQUIP",
        "FEED",
        "IN_STOCK",
        "RETREAT_MESSAGE",
        "ACHIEVEMENT_NAME_0",
        "ACHIEVEMENT_NAME_1",
        "ACHIEVEMENT_NAME_2",
        "ACHIEVEMENT_NAME_3",
        "ACHIEVEMENT_NAME_4",
        "ACHIEVEMENT_NAME_5",
        "ACHIEVEMENT_NAME_6",
        "ACHIEVEMENT_NAME_7",
        "ACHIEVEMENT_NAME_8",
        "ACHIEVEMENT_NAME_9",
        "ACHIEVEMENT_NAME_10",
        "ACHIEVEMENT_NAME_11",
        "ACHIEVEMENT_NAME_12",
        "ACHIEVEMENT_NAME_13",
        "ACHIEVEMENT_NAME_14",
        "ACHIEVEMENT_NAME_15",
        "QUEST_NAME_0",
        "QUEST_NAME_1",
        "QUEST_NAME_2",
        "QUEST_NAME_3",
        "QUEST_NAME_4",
        "QUEST_NAME_5",
        "QUEST_NAME_6",
        "QUEST_NAME_7",
        "QUEST_NAME_8",
        "QUEST_NAME_9",
        "QUEST_NAME_10",
        "QUEST_NAME_11",
        "QUEST_NAME_12",
        "QUEST_NAME_13",
        "QUEST_NAME_14",
        "TUT_TAP",
        "TUT_UPGRADE_CHARACTER_1",
        "TUT_UPGRADE_CHARACTER_2",
        "TUT_RANK_UP_CHARACTER_1",
        "TUT_BUILDING_1",
        "TUT_BUILDING_2",
        "TUT_BUILDING_3",
        "TUT_POWERUP_1",
        "TUT_POWERUP_2",
        "TUT_PRESTIGE_1",
        "TUT_PRESTIGE_2",
        "TUT_ARTIFACT_1",
        "TUT_ARTIFACT_2",
        "TUT_ARTIFACT_3",
        "TUT_EQUIP_ITEM_1",
        "TUT_DUNGEON_1",
        "TUT_MERGE_ITEM_1",
        "TUT_BLACKSMITH_1",
        "TUT_BLACKSMITH_2",
        "HERO_SKILL_DESCRIPTION_0",
        "HERO_SKILL_DESCRIPTION_1",
        "HERO_SKILL_DESCRIPTION_2",
        "HERO_SKILL_DESCRIPTION_3",
        "HERO_SKILL_DESCRIPTION_4",
        "HERO_SKILL_DESCRIPTION_5",
        "HERO_SKILL_DESCRIPTION_6",
        "HERO_SKILL_DESCRIPTION_7",
        "HERO_SKILL_DESCRIPTION_8",
        "HERO_SKILL_DESCRIPTION_9",
        "HERO_SKILL_DESCRIPTION_10",
        "HERO_SKILL_DESCRIPTION_11",
        "HERO_SKILL_DESCRIPTION_12",
        "HERO_SKILL_DESCRIPTION_13",
        "HERO_SKILL_DESCRIPTION_14",
        "HERO_SKILL_DESCRIPTION_15",
        "HERO_SKILL_DESCRIPTION_16",
        "HERO_SKILL_DESCRIPTION_17",
        "HERO_SKILL_DESCRIPTION_18",
        "HERO_SKILL_DESCRIPTION_19",
        "HERO_SKILL_DESCRIPTION_20",
        "HERO_SKILL_DESCRIPTION_21",
        "HERO_SKILL_DESCRIPTION_22",
        "HERO_SKILL_DESCRIPTION_23",
        "HERO_SKILL_DESCRIPTION_24",
        "HERO_SKILL_DESCRIPTION_25",
        "HERO_SKILL_DESCRIPTION_26",
        "HERO_SKILL_DESCRIPTION_27",
        "HERO_SKILL_DESCRIPTION_28",
        "HERO_SKILL_DESCRIPTION_29",
        "HERO_SKILL_DESCRIPTION_30",
        "HERO_SKILL_DESCRIPTION_31",
        "HERO_SKILL_DESCRIPTION_32",
        "HERO_SKILL_DESCRIPTION_33",
        "HERO_SKILL_DESCRIPTION_34",
        "HERO_SKILL_DESCRIPTION_35",
        "HERO_SKILL_DESCRIPTION_36",
        "HERO_SKILL_DESCRIPTION_37",
        "HERO_SKILL_DESCRIPTION_38",
        "HERO_SKILL_DESCRIPTION_39",
        "HERO_SKILL_DESCRIPTION_40",
        "HERO_SKILL_DESCRIPTION_41",
        "HERO_SKILL_DESCRIPTION_42",
        "HERO_SKILL_DESCRIPTION_43",
        "HERO_SKILL_DESCRIPTION_44",
        "HERO_SKILL_DESCRIPTION_45",
        "HERO_SKILL_DESCRIPTION_46",
        "HERO_SKILL_DESCRIPTION_47",
        "HERO_SKILL_DESCRIPTION_48",
        "HERO_SKILL_DESCRIPTION_49",
        "HERO_SKILL_DESCRIPTION_50",
        "HERO_SKILL_DESCRIPTION_51",
        "HERO_SKILL_DESCRIPTION_52",
        "HERO_SKILL_DESCRIPTION_53",
        "HERO_SKILL_DESCRIPTION_54",
        "HERO_SKILL_DESCRIPTION_77",
        "HERO_SKILL_DESCRIPTION_78",
        "HERO_SKILL_DESCRIPTION_79",
        "HERO_SKILL_DESCRIPTION_80",
        "HERO_SKILL_DESCRIPTION_81",
        "HERO_SKILL_DESCRIPTION_82",
        "HERO_SKILL_DESCRIPTION_83",
        "HERO_SKILL_DESCRIPTION_84",
        "HERO_SKILL_DESCRIPTION_85",
        "HERO_SKILL_DESCRIPTION_86",
        "HERO_SKILL_DESCRIPTION_87",
        "HERO_SKILL_DESCRIPTION_55",
        "HERO_SKILL_DESCRIPTION_56",
        "HERO_SKILL_DESCRIPTION_57",
        "HERO_SKILL_DESCRIPTION_58",
        "HERO_SKILL_DESCRIPTION_59",
        "HERO_SKILL_DESCRIPTION_60",
        "HERO_SKILL_DESCRIPTION_61",
        "HERO_SKILL_DESCRIPTION_62",
        "HERO_SKILL_DESCRIPTION_63",
        "HERO_SKILL_DESCRIPTION_64",
        "HERO_SKILL_DESCRIPTION_65",
        "HERO_SKILL_DESCRIPTION_66",
        "HERO_SKILL_DESCRIPTION_67",
        "HERO_SKILL_DESCRIPTION_68",
        "HERO_SKILL_DESCRIPTION_69",
        "HERO_SKILL_DESCRIPTION_70",
        "HERO_SKILL_DESCRIPTION_71",
        "HERO_SKILL_DESCRIPTION_72",
        "HERO_SKILL_DESCRIPTION_73",
        "HERO_SKILL_DESCRIPTION_74",
        "HERO_SKILL_DESCRIPTION_75",
        "HERO_SKILL_DESCRIPTION_76",
        "SKILL_ACTIVE",
        "SKILL_PASSIVE",
        "ATTRIBUTE_BONUS_0",
        "ATTRIBUTE_BONUS_1",
        "ATTRIBUTE_BONUS_2",
        "ATTRIBUTE_BONUS_3",
        "ATTRIBUTE_BONUS_4",
        "ATTRIBUTE_BONUS_5",
        "ATTRIBUTE_BONUS_6",
        "ATTRIBUTE_BONUS_7",
        "ATTRIBUTE_BONUS_8",
        "ATTRIBUTE_BONUS_9",
        "ATTRIBUTE_BONUS_10",
        "ATTRIBUTE_BONUS_11",
        "ATTRIBUTE_BONUS_12",
        "ATTRIBUTE_BONUS_13",
        "ATTRIBUTE_BONUS_14",
        "ATTRIBUTE_BONUS_15",
        "ATTRIBUTE_BONUS_16",
        "ATTRIBUTE_BONUS_17",
        "ATTRIBUTE_BONUS_21",
        "ATTRIBUTE_BONUS_22",
        "ATTRIBUTE_BONUS_25",
        "ATTRIBUTE_BONUS_33",
        "ATTRIBUTE_BONUS_34",
        "ATTRIBUTE_BONUS_36",
        "ATTRIBUTE_BONUS_37",
        "ATTRIBUTE_BONUS_44",
        "ATTRIBUTE_BONUS_45",
        "ATTRIBUTE_BONUS_51",
        "ATTRIBUTE_BONUS_52",
        "ATTRIBUTE_BONUS_53",
        "ATTRIBUTE_BONUS_58",
        "ATTRIBUTE_BONUS_69",
        "ATTRIBUTE_BONUS_70",
        "ATTRIBUTE_BONUS_85",
        "ATTRIBUTE_BONUS_86",
        "ATTRIBUTE_BONUS_87",
        "ATTRIBUTE_BONUS_88",
        "ATTRIBUTE_BONUS_89",
        "ATTRIBUTE_BONUS_90",
        "ATTRIBUTE_BONUS_91",
        "ATTRIBUTE_BONUS_92",
        "ATTRIBUTE_BONUS_93",
        "ATTRIBUTE_BONUS_94",
        "ATTRIBUTE_BONUS_95",
        "ATTRIBUTE_BONUS_96",
        "ATTRIBUTE_BONUS_97",
        "ATTRIBUTE_BONUS_147",
        "ATTRIBUTE_BONUS_98",
        "ATTRIBUTE_BONUS_99",
        "ATTRIBUTE_BONUS_100",
        "ATTRIBUTE_BONUS_101",
        "ATTRIBUTE_BONUS_102",
        "ATTRIBUTE_BONUS_103",
        "ATTRIBUTE_BONUS_104",
        "ATTRIBUTE_BONUS_105",
        "ATTRIBUTE_BONUS_106",
        "ATTRIBUTE_BONUS_107",
        "ATTRIBUTE_BONUS_108",
        "ATTRIBUTE_BONUS_109",
        "ATTRIBUTE_BONUS_110",
        "ATTRIBUTE_BONUS_111",
        "ATTRIBUTE_BONUS_112",
        "ATTRIBUTE_BONUS_113",
        "ATTRIBUTE_BONUS_114",
        "ATTRIBUTE_BONUS_115",
        "ATTRIBUTE_BONUS_116",
        "ATTRIBUTE_BONUS_117",
        "ATTRIBUTE_BONUS_118",
        "ATTRIBUTE_BONUS_119",
        "ATTRIBUTE_BONUS_120",
        "ATTRIBUTE_BONUS_121",
        "ATTRIBUTE_BONUS_122",
        "ATTRIBUTE_BONUS_123",
        "ATTRIBUTE_BONUS_124",
        "ATTRIBUTE_BONUS_125",
        "ATTRIBUTE_BONUS_128",
        "ATTRIBUTE_BONUS_129",
        "ATTRIBUTE_BONUS_ATT_ARTIFACT_POWER_UPS_PORTAL_VALUE",
        "ATTRIBUTE_BONUS_ATT_ARTIFACT_POWER_UPS_PORTAL_LIMIT",
        "ATTRIBUTE_BONUS_126",
        "ATTRIBUTE_BONUS_127",
        "ATTRIBUTE_BONUS_130",
        "ATTRIBUTE_BONUS_131",
        "ATTRIBUTE_BONUS_132",
        "ATTRIBUTE_BONUS_133",
        "ATTRIBUTE_BONUS_134",
        "ATTRIBUTE_BONUS_135",
        "ATTRIBUTE_BONUS_136",
        "ATTRIBUTE_BONUS_137",
        "ATTRIBUTE_BONUS_138",
        "ATTRIBUTE_BONUS_139",
        "ATTRIBUTE_BONUS_140",
        "ATTRIBUTE_BONUS_141",
        "ATTRIBUTE_BONUS_142",
        "ATTRIBUTE_BONUS_143",
        "ATTRIBUTE_BONUS_144",
        "ATTRIBUTE_BONUS_145",
        "ATTRIBUTE_BONUS_146",
        "ATTRIBUTE_BONUS_ATT_POWER_UPS_MAX_BUY_PER_SESSION",
        "ATTRIBUTE_BONUS_ATT_POWER_UPS_PRICE",
        "ATTRIBUTE_BONUS_148",
        "ATTRIBUTE_BONUS_149",
        "ATTRIBUTE_BONUS_150",
        "ATTRIBUTE_BONUS_151",
        "ATTRIBUTE_BONUS_152",
        "ATTRIBUTE_BONUS_153",
        "ATTRIBUTE_BONUS_154",
        "ATTRIBUTE_BONUS_155",
        "ATTRIBUTE_BONUS_156",
        "ATTRIBUTE_BONUS_157",
        "ATTRIBUTE_BONUS_158",
        "ATTRIBUTE_BONUS_ATT_KING_SPECIAL_NUMBER_OF_TARGET",
        "ATTRIBUTE_BONUS_159",
        "ATTRIBUTE_BONUS_160",
        "ATTRIBUTE_BONUS_161",
        "ATTRIBUTE_BONUS_162",
        "ATTRIBUTE_BONUS_163",
        "ATTRIBUTE_BONUS_164",
        "ATTRIBUTE_BONUS_165",
        "ATTRIBUTE_BONUS_171",
        "ATTRIBUTE_BONUS_172",
        "ATTRIBUTE_BONUS_203",
        "ATTRIBUTE_BONUS_204",
        "ATTRIBUTE_BONUS_205",
        "ATTRIBUTE_BONUS_198",
        "ATTRIBUTE_BONUS_199",
        "ATTRIBUTE_BONUS_200",
        "ATTRIBUTE_BONUS_201",
        "ATTRIBUTE_BONUS_202",
        "ATTRIBUTE_BONUS_206",
        "ATTRIBUTE_NAME_98",
        "ATTRIBUTE_NAME_99",
        "ATTRIBUTE_NAME_100",
        "ATTRIBUTE_NAME_101",
        "ATTRIBUTE_NAME_102",
        "ATTRIBUTE_NAME_103",
        "ATTRIBUTE_NAME_104",
        "ATTRIBUTE_NAME_105",
        "ATTRIBUTE_NAME_106",
        "ATTRIBUTE_NAME_107",
        "ATTRIBUTE_NAME_108",
        "ATTRIBUTE_NAME_109",
        "ATTRIBUTE_NAME_110",
        "ATTRIBUTE_NAME_111",
        "ATTRIBUTE_NAME_112",
        "ATTRIBUTE_NAME_113",
        "ATTRIBUTE_NAME_114",
        "ATTRIBUTE_NAME_115",
        "ATTRIBUTE_NAME_116",
        "ATTRIBUTE_NAME_117",
        "ATTRIBUTE_NAME_118",
        "ATTRIBUTE_NAME_119",
        "ATTRIBUTE_NAME_120",
        "ATTRIBUTE_NAME_121",
        "ATTRIBUTE_NAME_122",
        "ATTRIBUTE_NAME_123",
        "ATTRIBUTE_NAME_124",
        "ATTRIBUTE_NAME_125",
        "ATTRIBUTE_NAME_128",
        "ATTRIBUTE_NAME_129",
        "ATTRIBUTE_NAME_126",
        "ATTRIBUTE_NAME_127",
        "ATTRIBUTE_NAME_130",
        "ATTRIBUTE_NAME_131",
        "ATTRIBUTE_NAME_132",
        "ATTRIBUTE_NAME_133",
        "ATTRIBUTE_NAME_134",
        "ATTRIBUTE_NAME_135",
        "ATTRIBUTE_NAME_136",
        "ATTRIBUTE_NAME_137",
        "ATTRIBUTE_NAME_138",
        "ATTRIBUTE_NAME_139",
        "ATTRIBUTE_NAME_171",
        "ATTRIBUTE_NAME_172",
        "ATTRIBUTE_NAME_149",
        "ATTRIBUTE_NAME_85",
        "ATTRIBUTE_NAME_86",
        "ATTRIBUTE_NAME_88",
        "ATTRIBUTE_NAME_90",
        "ATTRIBUTE_NAME_0",
        "ATTRIBUTE_NAME_2",
        "ATTRIBUTE_NAME_3",
        "ATTRIBUTE_NAME_4",
        "ATTRIBUTE_NAME_9",
        "ATTRIBUTE_NAME_10",
        "ATTRIBUTE_NAME_15",
        "ATTRIBUTE_NAME_16",
        "ATTRIBUTE_NAME_5",
        "ATTRIBUTE_NAME_6",
        "ATTRIBUTE_NAME_8",
        "REWARD_DESCRIPTION_RANDOM_RANGE_2",
        "REWARD_DESCRIPTION_RANDOM_RANGE_3",
        "REWARD_DESCRIPTION_RANDOM_RANGE_5",
        "REWARD_DESCRIPTION_RANDOM_RANGE_12",
        "REWARD_DESCRIPTION_RANDOM_RANGE_13",
        "REWARD_DESCRIPTION_RANDOM_RANGE_14",
        "REWARD_DESCRIPTION_SPECIFIC_RANGE_1",
        "REWARD_DESCRIPTION_SPECIFIC_RANGE_2",
        "REWARD_DESCRIPTION_SPECIFIC_RANGE_3",
        "REWARD_DESCRIPTION_SPECIFIC_RANGE_5",
        "REWARD_DESCRIPTION_SPECIFIC_RANGE_12",
        "REWARD_DESCRIPTION_SPECIFIC_RANGE_13",
        "REWARD_DESCRIPTION_SPECIFIC_RANGE_14",
        "REWARD_DESCRIPTION_RANDOM_2",
        "REWARD_DESCRIPTION_RANDOM_3",
        "REWARD_DESCRIPTION_RANDOM_5",
        "REWARD_DESCRIPTION_RANDOM_12",
        "REWARD_DESCRIPTION_RANDOM_13",
        "REWARD_DESCRIPTION_RANDOM_14",
        "REWARD_DESCRIPTION_SPECIFIC_1",
        "REWARD_DESCRIPTION_SPECIFIC_2",
        "REWARD_DESCRIPTION_SPECIFIC_3",
        "REWARD_DESCRIPTION_SPECIFIC_5",
        "REWARD_DESCRIPTION_SPECIFIC_12",
        "REWARD_DESCRIPTION_SPECIFIC_13",
        "REWARD_DESCRIPTION_SPECIFIC_14",
        "CHEST_NAME_0",
        "CHEST_NAME_1",
        "CHEST_NAME_2",
        "CHEST_NAME_3",
        "CHEST_NAME_4",
        "BUNDLE_NAME_15",
        "NORMAL_PACK_NAME_0",
        "NORMAL_PACK_NAME_1",
        "NORMAL_PACK_NAME_2",
        "NORMAL_PACK_NAME_3",
        "NORMAL_PACK_NAME_4",
        "NORMAL_PACK_NAME_5",
        "NORMAL_PACK_NAME_6",
        "NORMAL_PACK_NAME_7",
        "NORMAL_PACK_NAME_8",
        "NORMAL_PACK_NAME_9",
        "NORMAL_PACK_NAME_10",
        "NORMAL_PACK_NAME_11",
        "NORMAL_PACK_NAME_12",
        "NORMAL_PACK_NAME_13",
        "POWER_UP_NAME_0",
        "POWER_UP_NAME_1",
        "POWER_UP_NAME_2",
        "POWER_UP_NAME_3",
        "POWER_UP_NAME_4",
        "POWER_UP_NAME_6",
        "POWER_UP_NAME_7",
        "POWER_UP_NAME_8",
        "POWER_UP_NAME_9",
        "EQUIPMENT_NAME_0",
        "EQUIPMENT_NAME_1",
        "EQUIPMENT_NAME_2",
        "EQUIPMENT_NAME_3",
        "EQUIPMENT_NAME_4",
        "EQUIPMENT_NAME_5",
        "EQUIPMENT_NAME_6",
        "EQUIPMENT_NAME_7",
        "EQUIPMENT_NAME_8",
        "EQUIPMENT_NAME_9",
        "EQUIPMENT_NAME_10",
        "EQUIPMENT_NAME_11",
        "EQUIPMENT_NAME_12",
        "EQUIPMENT_NAME_13",
        "EQUIPMENT_NAME_14",
        "EQUIPMENT_NAME_15",
        "EQUIPMENT_NAME_16",
        "EQUIPMENT_NAME_17",
        "EQUIPMENT_NAME_18",
        "EQUIPMENT_NAME_19",
        "EQUIPMENT_NAME_20",
        "EQUIPMENT_NAME_21",
        "EQUIPMENT_NAME_22",
        "EQUIPMENT_NAME_23",
        "BUILDING_NAME_1",
        "BUILDING_NAME_2",
        "BUILDING_NAME_3",
        "BUILDING_NAME_4",
        "BUILDING_NAME_5",
        "POWER_UP_DESCRIPTION_0",
        "POWER_UP_DESCRIPTION_1",
        "POWER_UP_DESCRIPTION_2",
        "POWER_UP_DESCRIPTION_3",
        "POWER_UP_DESCRIPTION_4",
        "POWER_UP_DESCRIPTION_6",
        "POWER_UP_DESCRIPTION_7",
        "POWER_UP_DESCRIPTION_8",
        "POWER_UP_DESCRIPTION_9"
    };

    /// <summary>
    /// Keys are the language names stored in currentLanguage, and values are resource file names
    /// under mFolder. Only these two keys exist, so any other stored language makes the indexer in
    /// Init throw KeyNotFoundException.
    /// </summary>
    public static readonly Dictionary<string, string> languageDict = new Dictionary<string, string>
    {
        { "english", "Localization_english" },
        { "spanish", "Localization_spanish" }
    };

    /// <summary>
    /// This value is returned when PlayerPrefs holds no language yet. It must be a key of
    /// languageDict, or the first Init call fails.
    /// </summary>
    public static readonly string defaultLanguage = "english";
    #endregion

    /// <summary>
    /// mTexts is the text array for the loaded language, indexed by the constants and the enum. It
    /// stays null until the first successful Init.
    /// </summary>
    private static string[] mTexts;
    /// <summary>
    /// mTexts was parsed from the language held here. It starts as null, so the first Init call
    /// always differs from currentLanguage and loads.
    /// </summary>
    private static string mLanguageTemp;

    /// <summary>
    /// The property has no backing field, so every read goes to PlayerPrefs. Init reads it up to
    /// three times per call.
    /// </summary>
    public static string currentLanguage
    {
        get
        {
            // When the key "currentLanguage" has never been set, the getter returns
            // defaultLanguage.
            return PlayerPrefs.GetString("currentLanguage", defaultLanguage);
        }
        set
        {
            // Setting the same language again skips both the write and the reload.
            if (currentLanguage != value)
            {
                // The value is written before Init runs, because Init reads the new language back
                // through this property.
                PlayerPrefs.SetString("currentLanguage", value);
                // Init now sees mLanguageTemp differ from the new value, so it loads the new file
                // and replaces mTexts.
                Init();
            }
        }
    }

    #region Constructors
    /// <summary>
    /// The class keeps no instance state. Constructing one only makes sure the current language is
    /// loaded, and it costs nothing once that language is already cached.
    /// </summary>
    public Localization()
    {
        // This Init call does nothing when mLanguageTemp already equals currentLanguage.
        Init();
    }
    #endregion

    #region Static methods
    /// <summary>
    /// Init loads the text array for currentLanguage unless that language is already loaded. It
    /// runs from the constructor, from the currentLanguage setter and lazily from GetTexts.
    /// </summary>
    public static void Init()
    {
        // Comparing with mLanguageTemp avoids reloading and reparsing the file on repeated calls;
        // a reload happens only on first use or after the language changes.
        if (mLanguageTemp != currentLanguage)
        {
            // A stored language that is not a key of languageDict throws KeyNotFoundException
            // here, and mTexts and mLanguageTemp stay as they were.
            string languageFileName = languageDict[currentLanguage];
            // For english, this loads the resource "Data/Localization_english". Resources.Load
            // returns null when no such asset exists, so reading .text then throws
            // NullReferenceException. The asset text must be a JSON array of strings in slot
            // order.
            mTexts = GetJsonList(Resources.Load<TextAsset>(mFolder + "/" + languageFileName).text);
            // mLanguageTemp is set only after parsing succeeds, so if loading throws, the next
            // Init call tries again instead of treating the language as loaded.
            mLanguageTemp = currentLanguage;
        }
    }

    /// <summary>
    /// GetTexts returns the loaded array and loads it first if nothing has been loaded. Every Get
    /// overload reaches the text array through this method.
    /// </summary>
    private static string[] GetTexts()
    {
        // Only a null array triggers loading here; the language is not rechecked. A language
        // changed in PlayerPrefs without going through the setter is picked up only by an explicit
        // Init call.
        if (mTexts == null)
        {
            Init();
        }

        // The array returned is the one held in mTexts itself, and it is replaced as a whole on
        // each reload.
        return mTexts;
    }

    /// <summary>
    /// Get(ID) indexes directly with no range check, so the ID must map to an existing slot. NONE
    /// (-1) or a value beyond the loaded array throws IndexOutOfRangeException instead of logging.
    /// </summary>
    public static string Get(Localization.ID pId)
    {
        // The cast gives the enum's implicit value; for example, ID.P_TITLE_BLACKSMITH becomes 2.
        return GetTexts()[(int)pId];
    }

    /// <summary>
    /// Get(int) is the range-checked lookup. An out-of-range number logs an error and yields an
    /// empty string rather than throwing.
    /// </summary>
    public static string Get(int pId)
    {
        // With a 631-entry file, 0 to 630 pass and 631 or -1 fall through to the error. An empty
        // "[]" file makes every call fall through.
        if (pId >= 0 && pId < GetTexts().Length)
        {
            // The stored string is returned unchanged, with no formatting or placeholder
            // substitution.
            return GetTexts()[pId];
        }

        // Callers get an empty string, never null, on a miss, and the console shows the number
        // that was requested.
        Debug.LogError("Not found id " + pId); return "";
    }

    /// <summary>
    /// Get(string) finds the slot by a linear scan over idString, comparing with ordinal,
    /// case-sensitive string equality. "p_title_throne" therefore misses, while "P_TITLE_THRONE"
    /// returns slot 0.
    /// </summary>
    public static string Get(string pIdString)
    {
        for (int i = 0; i < idString.Length; i++)
        {
            if (pIdString == idString[i])
            {
                // The match position in idString becomes the text index, so idString must list
                // names in the same order as the language file.
                return Get(i);
            }
        }

        // A name that is not in idString, such as "HERO_TAVERN_TITLE", logs an error and returns
        // an empty string.
        Debug.LogError("Not found idString " + pIdString); return "";
    }

    /// <summary>
    /// This overload works like Get(string) but also reports the slot it matched through pIndex,
    /// which the caller can reuse with Get(int).
    /// </summary>
    public static string Get(string pIdString, ref int pIndex)
    {
        // pIndex is set before the search, so after a miss the caller sees -1 rather than whatever
        // value it passed in.
        pIndex = -1;
        for (int i = 0; i < idString.Length; i++)
        {
            if (pIdString == idString[i])
            {
                // The index is stored before the lookup, so the caller gets the slot even if
                // Get(int) then finds it outside the loaded file and logs an error.
                pIndex = i; return Get(pIndex);
            }
        }

        // On this path, pIndex is still -1 from the reset at the top.
        Debug.LogError("Not found idString " + pIdString); return "";
    }

    /// <summary>
    /// This overload works like Get(string) but hands back the matching enum value through pId.
    /// Unlike the int version, pId is not reset, so on a miss it keeps the value the caller passed
    /// in.
    /// </summary>
    public static string Get(string pIdString, ref ID pId)
    {
        // This local only carries the match position into the enum cast; it is never seen by the
        // caller.
        int pIndex = -1;
        for (int i = 0; i < idString.Length; i++)
        {
            if (pIdString == idString[i])
            {
                // The lookup goes through Get(ID), which has no range check, so a name whose slot
                // lies beyond the loaded array throws here instead of logging.
                pIndex = i; pId = (ID)pIndex; return Get(pId);
            }
        }

        // pId is left untouched on this path, so a caller that starts it at ID.NONE can test for
        // NONE after a miss.
        Debug.LogError("Not found idString " + pIdString); return "";
    }
    /// <summary>
    /// GetJsonList parses a JSON array of strings. JsonUtility cannot deserialize a top-level
    /// array, so the text is wrapped as the single field of a StringArray object first.
    /// </summary>
    public static string[] GetJsonList(string json)
    {
        // For example, ["Throne","Tavern"] becomes {"array":["Throne","Tavern"]} and yields a
        // 2-element array, while "[]" yields an empty array. Text that is not valid JSON makes
        // FromJson throw.
        return JsonUtility.FromJson<StringArray>(new StringBuilder().Append("{").Append("\"array\":").Append(json).Append("}").ToString()).array;
    }
    #endregion
}
