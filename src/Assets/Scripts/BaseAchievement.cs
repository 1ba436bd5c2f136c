/*
 * Creates achievement objects one at a time in a fixed sequence for each game mode, and gives each
 * one its class, localized text and reward. A call to InitNEXT_IDForLab, InitNEXT_IDForDungeon or
 * InitNEXT_IDForHand fills the shared static ACHIEVEMENTS_ORDER list for that mode and seeds the
 * static NEXT_ID cursor from GameSave. CanCreate and Create turn NEXT_ID into a position in that
 * list by subtracting the mode's start (0, 118 or 216), and Create moves the cursor on after each
 * build. CreateByNumber maps an achievement number to a subclass, sets its reward from the number,
 * the position and the current GameMode, loads its name and description from Localization, and
 * calls the subclass's Init last. Each instance holds progress and completion state that
 * subclasses update through the empty virtual hooks, and GetGrogress reports that progress as a
 * fraction from 0 to 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base type of the objects CreateByNumber returns. Its static members drive which achievement is
/// built next, and its instance members hold one achievement's text, reward, position and progress.
/// </summary>
public class BaseAchievement
{
    /// <summary>
    /// Each ACHn constant equals n and is an achievement number. CreateByNumber switches on them,
    /// and the order lists hold them. A few are also used below only as the integers they equal,
    /// such as ACH77, ACH100, ACH190, ACH216 and ACH250 in offsets and reward amounts.
    /// </summary>
    public const int ACH1 = 1;
    public const int ACH2 = 2;
    public const int ACH3 = 3;
    public const int ACH4 = 4;
    public const int ACH5 = 5;
    public const int ACH6 = 6;
    public const int ACH7 = 7;
    public const int ACH8 = 8;
    public const int ACH9 = 9;
    public const int ACH10 = 10;
    public const int ACH11 = 11;
    public const int ACH12 = 12;
    public const int ACH13 = 13;
    public const int ACH14 = 14;
    public const int ACH15 = 15;
    public const int ACH16 = 16;
    public const int ACH17 = 17;
    public const int ACH18 = 18;
    public const int ACH19 = 19;
    public const int ACH20 = 20;
    public const int ACH21 = 21;
    public const int ACH22 = 22;
    public const int ACH23 = 23;
    public const int ACH24 = 24;
    public const int ACH25 = 25;
    public const int ACH26 = 26;
    public const int ACH27 = 27;
    public const int ACH28 = 28;
    public const int ACH29 = 29;
    public const int ACH30 = 30;
    public const int ACH31 = 31;
    public const int ACH32 = 32;
    public const int ACH33 = 33;
    public const int ACH34 = 34;
    public const int ACH35 = 35;
    public const int ACH36 = 36;
    public const int ACH37 = 37;
    public const int ACH38 = 38;
    public const int ACH39 = 39;
    public const int ACH40 = 40;
    public const int ACH41 = 41;
    public const int ACH42 = 42;
    public const int ACH43 = 43;
    public const int ACH44 = 44;
    public const int ACH45 = 45;
    public const int ACH46 = 46;
    public const int ACH47 = 47;
    public const int ACH48 = 48;
    public const int ACH49 = 49;
    public const int ACH50 = 50;
    public const int ACH51 = 51;
    public const int ACH52 = 52;
    public const int ACH53 = 53;
    public const int ACH54 = 54;
    public const int ACH55 = 55;
    public const int ACH56 = 56;
    public const int ACH57 = 57;
    public const int ACH58 = 58;
    public const int ACH59 = 59;
    public const int ACH60 = 60;
    public const int ACH61 = 61;
    public const int ACH62 = 62;
    public const int ACH63 = 63;
    public const int ACH64 = 64;
    public const int ACH65 = 65;
    public const int ACH66 = 66;
    public const int ACH67 = 67;
    public const int ACH68 = 68;
    public const int ACH69 = 69;
    public const int ACH70 = 70;
    public const int ACH71 = 71;
    public const int ACH72 = 72;
    public const int ACH73 = 73;
    public const int ACH74 = 74;
    public const int ACH75 = 75;
    public const int ACH76 = 76;
    public const int ACH77 = 77;
    public const int ACH78 = 78;
    public const int ACH79 = 79;
    public const int ACH80 = 80;
    public const int ACH81 = 81;
    public const int ACH82 = 82;
    public const int ACH83 = 83;
    public const int ACH84 = 84;
    public const int ACH85 = 85;
    public const int ACH86 = 86;
    public const int ACH87 = 87;
    public const int ACH88 = 88;
    public const int ACH89 = 89;
    public const int ACH90 = 90;
    public const int ACH91 = 91;
    public const int ACH92 = 92;
    public const int ACH93 = 93;
    public const int ACH94 = 94;
    public const int ACH95 = 95;
    public const int ACH96 = 96;
    public const int ACH97 = 97;
    public const int ACH98 = 98;
    public const int ACH99 = 99;
    public const int ACH100 = 100;
    public const int ACH101 = 101;
    public const int ACH102 = 102;
    public const int ACH103 = 103;
    public const int ACH104 = 104;
    public const int ACH105 = 105;
    public const int ACH106 = 106;
    public const int ACH107 = 107;
    public const int ACH108 = 108;
    public const int ACH109 = 109;
    public const int ACH110 = 110;
    public const int ACH111 = 111;
    public const int ACH112 = 112;
    public const int ACH113 = 113;
    public const int ACH114 = 114;
    public const int ACH115 = 115;
    public const int ACH116 = 116;
    public const int ACH117 = 117;
    public const int ACH118 = 118;
    public const int ACH119 = 119;
    public const int ACH120 = 120;
    public const int ACH121 = 121;
    public const int ACH122 = 122;
    public const int ACH123 = 123;
    public const int ACH124 = 124;
    public const int ACH125 = 125;
    public const int ACH126 = 126;
    public const int ACH127 = 127;
    public const int ACH128 = 128;
    public const int ACH129 = 129;
    public const int ACH130 = 130;
    public const int ACH131 = 131;
    public const int ACH132 = 132;
    public const int ACH133 = 133;
    public const int ACH134 = 134;
    public const int ACH135 = 135;
    public const int ACH136 = 136;
    public const int ACH137 = 137;
    public const int ACH138 = 138;
    public const int ACH139 = 139;
    public const int ACH140 = 140;
    public const int ACH141 = 141;
    public const int ACH142 = 142;
    public const int ACH143 = 143;
    public const int ACH144 = 144;
    public const int ACH145 = 145;
    public const int ACH146 = 146;
    public const int ACH147 = 147;
    public const int ACH148 = 148;
    public const int ACH149 = 149;
    public const int ACH150 = 150;
    public const int ACH151 = 151;
    public const int ACH152 = 152;
    public const int ACH153 = 153;
    public const int ACH154 = 154;
    public const int ACH155 = 155;
    public const int ACH156 = 156;
    public const int ACH157 = 157;
    public const int ACH158 = 158;
    public const int ACH159 = 159;
    public const int ACH160 = 160;
    public const int ACH161 = 161;
    public const int ACH162 = 162;
    public const int ACH163 = 163;
    public const int ACH164 = 164;
    public const int ACH165 = 165;
    public const int ACH166 = 166;
    public const int ACH167 = 167;
    public const int ACH168 = 168;
    public const int ACH169 = 169;
    public const int ACH170 = 170;
    public const int ACH171 = 171;
    public const int ACH172 = 172;
    public const int ACH173 = 173;
    public const int ACH174 = 174;
    public const int ACH175 = 175;
    public const int ACH176 = 176;
    public const int ACH177 = 177;
    public const int ACH178 = 178;
    public const int ACH179 = 179;
    public const int ACH180 = 180;
    public const int ACH181 = 181;
    public const int ACH182 = 182;
    public const int ACH183 = 183;
    public const int ACH184 = 184;
    public const int ACH185 = 185;
    public const int ACH186 = 186;
    public const int ACH187 = 187;
    public const int ACH188 = 188;
    public const int ACH189 = 189;
    public const int ACH190 = 190;
    public const int ACH191 = 191;
    public const int ACH192 = 192;
    public const int ACH193 = 193;
    public const int ACH194 = 194;
    public const int ACH195 = 195;
    public const int ACH196 = 196;
    public const int ACH197 = 197;
    public const int ACH198 = 198;
    public const int ACH199 = 199;
    public const int ACH200 = 200;
    public const int ACH201 = 201;
    public const int ACH202 = 202;
    public const int ACH203 = 203;
    public const int ACH204 = 204;
    public const int ACH205 = 205;
    public const int ACH206 = 206;
    public const int ACH207 = 207;
    public const int ACH208 = 208;
    public const int ACH209 = 209;
    public const int ACH210 = 210;
    public const int ACH211 = 211;
    public const int ACH212 = 212;
    public const int ACH213 = 213;
    public const int ACH214 = 214;
    public const int ACH215 = 215;
    public const int ACH216 = 216;
    public const int ACH217 = 217;
    public const int ACH218 = 218;
    public const int ACH219 = 219;
    public const int ACH220 = 220;
    public const int ACH221 = 221;
    public const int ACH222 = 222;
    public const int ACH223 = 223;
    public const int ACH224 = 224;
    public const int ACH225 = 225;
    public const int ACH226 = 226;
    public const int ACH227 = 227;
    public const int ACH228 = 228;
    public const int ACH229 = 229;
    public const int ACH230 = 230;
    public const int ACH231 = 231;
    public const int ACH232 = 232;
    public const int ACH233 = 233;
    public const int ACH234 = 234;
    public const int ACH235 = 235;
    public const int ACH236 = 236;
    public const int ACH237 = 237;
    public const int ACH238 = 238;
    public const int ACH239 = 239;
    public const int ACH240 = 240;
    public const int ACH241 = 241;
    public const int ACH242 = 242;
    public const int ACH243 = 243;
    public const int ACH244 = 244;
    public const int ACH245 = 245;
    public const int ACH246 = 246;
    public const int ACH247 = 247;
    public const int ACH248 = 248;
    public const int ACH249 = 249;
    public const int ACH250 = 250;
    public const int ACH251 = 251;
    public const int ACH252 = 252;
    public const int ACH253 = 253;
    public const int ACH254 = 254;
    public const int ACH255 = 255;
    public const int ACH256 = 256;
    public const int ACH257 = 257;
    public const int ACH258 = 258;
    public const int ACH259 = 259;
    public const int ACH260 = 260;
    public const int ACH261 = 261;
    public const int ACH262 = 262;
    public const int ACH263 = 263;
    public const int ACH264 = 264;
    public const int ACH265 = 265;
    public const int ACH266 = 266;
    public const int ACH267 = 267;
    public const int ACH268 = 268;
    public const int ACH269 = 269;
    public const int ACH270 = 270;
    public const int ACH271 = 271;
    public const int ACH272 = 272;
    public const int ACH273 = 273;
    public const int ACH274 = 274;
    public const int ACH275 = 275;
    public const int ACH276 = 276;
    public const int ACH277 = 277;
    public const int ACH278 = 278;
    public const int ACH279 = 279;
    public const int ACH280 = 280;
    public const int ACH281 = 281;
    public const int ACH282 = 282;
    public const int ACH283 = 283;
    public const int ACH284 = 284;
    public const int ACH285 = 285;
    public const int ACH286 = 286;
    public const int ACH287 = 287;
    public const int ACH288 = 288;
    public const int ACH289 = 289;
    public const int ACH290 = 290;
    public const int ACH291 = 291;
    public const int ACH292 = 292;
    public const int ACH293 = 293;
    public const int ACH294 = 294;
    public const int ACH295 = 295;
    public const int ACH296 = 296;
    public const int ACH297 = 297;
    public const int ACH298 = 298;
    public const int ACH299 = 299;
    public const int ACH300 = 300;
    public const int ACH301 = 301;
    public const int ACH302 = 302;
    public const int ACH303 = 303;
    public const int ACH304 = 304;
    public const int ACH305 = 305;
    public const int ACH306 = 306;
    public const int ACH307 = 307;
    public const int ACH308 = 308;
    public const int ACH309 = 309;
    public const int ACH310 = 310;
    public const int ACH311 = 311;
    public const int ACH312 = 312;
    public const int ACH313 = 313;
    public const int ACH314 = 314;
    public const int ACH315 = 315;
    public const int ACH316 = 316;
    public const int ACH317 = 317;
    public const int ACH318 = 318;
    public const int ACH319 = 319;
    public const int ACH320 = 320;
    public const int ACH321 = 321;
    public const int ACH322 = 322;
    public const int ACH323 = 323;
    public const int LAB_ACHIEVEMENTS_LAST_ID = 131;
    /// <summary>
    /// 118 is the number of entries InitLabOrder adds, and it is also where the dungeon range of
    /// NEXT_ID starts. CanCreate, Create and InitNEXT_IDForDungeon write that offset as the literal
    /// 118, so a change to the lab list's length has to be made there as well.
    /// </summary>
    public const int RELEASE_LAB_ACHIEVEMENTS = 118;
    public const int RELEASE_LAB_ACHIEVEMENTS_COUNT_FIX = 118;
    /// <summary>
    /// 98 is the number of entries InitDungeonOrder adds. 118 + 98 = 216 is where the hand range of
    /// NEXT_ID starts, and the code below writes that as ACH216 or as the literal 216.
    /// </summary>
    public const int RELEASE_DUNGEON_ACHIEVEMENTS = 98;
    /// <summary>
    /// 76 is the number of entries InitHandOrder adds, so hand-mode NEXT_ID values run from 216 to
    /// 291.
    /// </summary>
    public const int HAND_ACHIEVEMENTS = 76;
    public const int TOTAL_ACHIEVEMENTS = 305;
    /// <summary>
    /// These are the two values m_rewardType takes. COINS is the default given to m_rewardType
    /// below. CRYSTALS is set, always with an amount of 1, by the switch cases and by the dungeon
    /// list in CreateByNumber.
    /// </summary>
    public const int COINS = 1;
    public const int CRYSTALS = 2;
    /// <summary>
    /// In this class only ForceComplete sets this flag, and IsCompleted reads it. It is protected,
    /// so subclasses can change it too.
    /// </summary>
    protected bool m_completed;
    /// <summary>
    /// Numerator of GetGrogress. Values below 0 or above m_maxProgress may be stored and are only
    /// clamped when read.
    /// </summary>
    protected float m_curProgress;

    /// <summary>
    /// Shared by all instances and all modes. Whichever Init*Order ran last decides its contents,
    /// and Create and CanCreate index it with NEXT_ID minus the offset of the mode GameMode reports
    /// at that moment, so the loaded list and the current mode must match. It is public, so outside
    /// code can change it, and any change shifts which number each position maps to.
    /// </summary>
    public static List<int> ACHIEVEMENTS_ORDER = new List<int>();
    /// <summary>
    /// Global cursor across all three lists: lab positions use 0–117, dungeon 118–215 and hand
    /// 216–291. An InitNEXT_IDFor* call seeds it and each successful Create moves it on. It holds 0
    /// until one of those runs.
    /// </summary>
    private static int NEXT_ID = 0;
    /// <summary>
    /// These are achievement numbers, not list positions, and IsNeedSlowDownTime looks them up.
    /// They come from all three lists: 22 and 95 from the lab list, 219 and 146 from the dungeon
    /// list, and 232 to 321 from the hand list. Their order here does not matter, because the
    /// lookup scans the whole array.
    /// </summary>
    private static int[] m_achWithSlowDownTime = new int[]{ 22, 95, 219, 146, 186, 142, 189, 192, 232, 236, 241, 242, 250, 253, 261, 288, 303, 304, 312, 315, 321 };
    /// <summary>
    /// Create marks as completed each achievement whose position in the current list is below this
    /// count. With a value of 0, no position is below it.
    /// </summary>
    private static int COMPLETED_ACHIEVEMENTS = 0;
    /// <summary>
    /// CreateByNumber sets the name and description from Localization in the language that is
    /// current when the achievement is created.
    /// </summary>
    public string m_name;
    public string m_description;
    /// <summary>
    /// This is the 0-based position in the current mode's list, not the achievement number.
    /// CreateByNumber copies it from its order argument.
    /// </summary>
    public int m_id;
    /// <summary>
    /// The achievement number, an ACHn value. Create sets it after CreateByNumber returns, so an
    /// achievement built by calling CreateByNumber directly keeps 0 here.
    /// </summary>
    public int m_number;
    /// <summary>
    /// Starts as COINS. CreateByNumber may switch it to CRYSTALS, and in hand mode it forces it
    /// back to COINS.
    /// </summary>
    public int m_rewardType = 1;
    /// <summary>
    /// The default amount is 170 coins. CreateByNumber replaces it with 1 for crystal rewards, with
    /// 190 or 250 for dungeon coin rewards, and with 100 in hand mode.
    /// </summary>
    public int m_reward = 170;
    /// <summary>
    /// Denominator of GetGrogress. It defaults to 1, so a subclass that leaves it alone reports
    /// m_curProgress directly, clamped. A subclass that sets it to 0 makes the division produce an
    /// infinity or NaN.
    /// </summary>
    protected float m_maxProgress = 1f;

    /// <summary>
    /// No setup happens here. CreateByNumber fills the public fields after construction and then
    /// calls Init.
    /// </summary>
    public BaseAchievement()
    {
    }

    /// <summary>
    /// Empty in the base. CreateByNumber calls it as its very last step, after m_id, the text and
    /// the reward are set, so an override can read those values or change the reward.
    /// </summary>
    public virtual void Init()
    {
    }

    /// <summary>
    /// Empty hook for subclasses. Nothing in this class calls it.
    /// </summary>
    public virtual void GameStart()
    {
    }

    /// <summary>
    /// Empty hook for subclasses. This class never calls it, so any call comes from the code that
    /// holds the achievement.
    /// </summary>
    public virtual void Update()
    {
    }

    /// <summary>
    /// Rebuilds ACHIEVEMENTS_ORDER as the lab sequence of 118 entries, where entry k is the number
    /// of the achievement built at position k. Some entries are literals (1, 2, 3, 131, 5, 6, 98,
    /// 9, 118, 7, 4, 76, 8) equal to the ACHn constant of the same value. Adding or removing an
    /// entry changes the list's length, which must stay equal to the 118 offset used for the
    /// dungeon range.
    /// </summary>
    private static void InitLabOrder()
    {
        // Clearing first matters because the list is static and shared. Without it, the lab
        // entries would be appended after whatever list was loaded before, and positions would no
        // longer start at 0.
        ACHIEVEMENTS_ORDER.Clear();
        // Position 0, reached with NEXT_ID 0. The first five entries (1, 128, 2, 3, 131) are the
        // same as the start of the dungeon list.
        ACHIEVEMENTS_ORDER.Add(1);
        // Position 1 holds number 128, between numbers 1 and 2, so positions do not follow numeric
        // order.
        ACHIEVEMENTS_ORDER.Add(ACH128);
        ACHIEVEMENTS_ORDER.Add(2);
        ACHIEVEMENTS_ORDER.Add(3);
        ACHIEVEMENTS_ORDER.Add(131);
        ACHIEVEMENTS_ORDER.Add(5);
        ACHIEVEMENTS_ORDER.Add(ACH97);
        ACHIEVEMENTS_ORDER.Add(ACH121);
        ACHIEVEMENTS_ORDER.Add(6);
        ACHIEVEMENTS_ORDER.Add(98);
        ACHIEVEMENTS_ORDER.Add(9);
        ACHIEVEMENTS_ORDER.Add(ACH122);
        ACHIEVEMENTS_ORDER.Add(ACH10);
        ACHIEVEMENTS_ORDER.Add(ACH11);
        ACHIEVEMENTS_ORDER.Add(ACH25);
        ACHIEVEMENTS_ORDER.Add(ACH26);
        ACHIEVEMENTS_ORDER.Add(ACH29);
        ACHIEVEMENTS_ORDER.Add(ACH73);
        ACHIEVEMENTS_ORDER.Add(ACH13);
        ACHIEVEMENTS_ORDER.Add(ACH14);
        ACHIEVEMENTS_ORDER.Add(ACH33);
        ACHIEVEMENTS_ORDER.Add(ACH123);
        ACHIEVEMENTS_ORDER.Add(ACH61);
        ACHIEVEMENTS_ORDER.Add(ACH62);
        ACHIEVEMENTS_ORDER.Add(ACH21);
        ACHIEVEMENTS_ORDER.Add(ACH22);
        ACHIEVEMENTS_ORDER.Add(ACH23);
        ACHIEVEMENTS_ORDER.Add(ACH107);
        ACHIEVEMENTS_ORDER.Add(ACH106);
        ACHIEVEMENTS_ORDER.Add(ACH124);
        ACHIEVEMENTS_ORDER.Add(ACH37);
        ACHIEVEMENTS_ORDER.Add(ACH113);
        ACHIEVEMENTS_ORDER.Add(ACH115);
        ACHIEVEMENTS_ORDER.Add(ACH93);
        ACHIEVEMENTS_ORDER.Add(ACH95);
        ACHIEVEMENTS_ORDER.Add(ACH55);
        ACHIEVEMENTS_ORDER.Add(ACH54);
        // Position 37. The literal 118 is an achievement number here, not the lab list length of
        // the same value.
        ACHIEVEMENTS_ORDER.Add(118);
        ACHIEVEMENTS_ORDER.Add(ACH117);
        ACHIEVEMENTS_ORDER.Add(ACH119);
        ACHIEVEMENTS_ORDER.Add(ACH90);
        ACHIEVEMENTS_ORDER.Add(ACH91);
        ACHIEVEMENTS_ORDER.Add(ACH109);
        ACHIEVEMENTS_ORDER.Add(ACH112);
        ACHIEVEMENTS_ORDER.Add(ACH110);
        ACHIEVEMENTS_ORDER.Add(ACH111);
        ACHIEVEMENTS_ORDER.Add(ACH125);
        ACHIEVEMENTS_ORDER.Add(ACH81);
        ACHIEVEMENTS_ORDER.Add(ACH101);
        ACHIEVEMENTS_ORDER.Add(ACH103);
        ACHIEVEMENTS_ORDER.Add(ACH69);
        ACHIEVEMENTS_ORDER.Add(ACH70);
        ACHIEVEMENTS_ORDER.Add(ACH71);
        ACHIEVEMENTS_ORDER.Add(ACH57);
        ACHIEVEMENTS_ORDER.Add(ACH58);
        ACHIEVEMENTS_ORDER.Add(ACH17);
        ACHIEVEMENTS_ORDER.Add(ACH18);
        ACHIEVEMENTS_ORDER.Add(ACH41);
        ACHIEVEMENTS_ORDER.Add(ACH42);
        ACHIEVEMENTS_ORDER.Add(ACH77);
        ACHIEVEMENTS_ORDER.Add(ACH50);
        ACHIEVEMENTS_ORDER.Add(ACH49);
        ACHIEVEMENTS_ORDER.Add(ACH51);
        ACHIEVEMENTS_ORDER.Add(ACH43);
        ACHIEVEMENTS_ORDER.Add(ACH85);
        ACHIEVEMENTS_ORDER.Add(ACH126);
        ACHIEVEMENTS_ORDER.Add(ACH86);
        ACHIEVEMENTS_ORDER.Add(ACH87);
        ACHIEVEMENTS_ORDER.Add(ACH45);
        ACHIEVEMENTS_ORDER.Add(ACH47);
        ACHIEVEMENTS_ORDER.Add(ACH46);
        ACHIEVEMENTS_ORDER.Add(ACH67);
        ACHIEVEMENTS_ORDER.Add(ACH105);
        ACHIEVEMENTS_ORDER.Add(ACH30);
        ACHIEVEMENTS_ORDER.Add(7);
        ACHIEVEMENTS_ORDER.Add(ACH15);
        ACHIEVEMENTS_ORDER.Add(ACH34);
        ACHIEVEMENTS_ORDER.Add(ACH38);
        ACHIEVEMENTS_ORDER.Add(ACH53);
        ACHIEVEMENTS_ORDER.Add(ACH66);
        ACHIEVEMENTS_ORDER.Add(ACH78);
        ACHIEVEMENTS_ORDER.Add(ACH79);
        ACHIEVEMENTS_ORDER.Add(ACH82);
        ACHIEVEMENTS_ORDER.Add(ACH94);
        ACHIEVEMENTS_ORDER.Add(ACH99);
        ACHIEVEMENTS_ORDER.Add(ACH104);
        ACHIEVEMENTS_ORDER.Add(ACH114);
        ACHIEVEMENTS_ORDER.Add(ACH52);
        ACHIEVEMENTS_ORDER.Add(ACH44);
        ACHIEVEMENTS_ORDER.Add(ACH24);
        // Position 90 holds number 4. A low number this late shows that the list order, not the
        // number, decides when an achievement comes up.
        ACHIEVEMENTS_ORDER.Add(4);
        ACHIEVEMENTS_ORDER.Add(ACH20);
        ACHIEVEMENTS_ORDER.Add(ACH120);
        ACHIEVEMENTS_ORDER.Add(ACH100);
        ACHIEVEMENTS_ORDER.Add(76);
        ACHIEVEMENTS_ORDER.Add(ACH75);
        ACHIEVEMENTS_ORDER.Add(ACH88);
        ACHIEVEMENTS_ORDER.Add(ACH48);
        ACHIEVEMENTS_ORDER.Add(ACH72);
        ACHIEVEMENTS_ORDER.Add(ACH92);
        ACHIEVEMENTS_ORDER.Add(ACH64);
        ACHIEVEMENTS_ORDER.Add(ACH12);
        ACHIEVEMENTS_ORDER.Add(ACH56);
        ACHIEVEMENTS_ORDER.Add(ACH108);
        ACHIEVEMENTS_ORDER.Add(ACH68);
        ACHIEVEMENTS_ORDER.Add(ACH96);
        ACHIEVEMENTS_ORDER.Add(ACH16);
        ACHIEVEMENTS_ORDER.Add(ACH40);
        ACHIEVEMENTS_ORDER.Add(ACH116);
        ACHIEVEMENTS_ORDER.Add(ACH84);
        ACHIEVEMENTS_ORDER.Add(8);
        ACHIEVEMENTS_ORDER.Add(ACH28);
        ACHIEVEMENTS_ORDER.Add(ACH60);
        ACHIEVEMENTS_ORDER.Add(ACH80);
        // Position 114. ACH130 also sits near the end of the dungeon list, at position 96.
        ACHIEVEMENTS_ORDER.Add(ACH130);
        ACHIEVEMENTS_ORDER.Add(ACH35);
        ACHIEVEMENTS_ORDER.Add(ACH102);
        // Position 117 is the last one. ACH229 is the only lab entry above 131.
        ACHIEVEMENTS_ORDER.Add(ACH229);
    }

    /// <summary>
    /// Rebuilds ACHIEVEMENTS_ORDER as the dungeon sequence of 98 entries, used when NEXT_ID is
    /// 118–215. Besides dungeon-range numbers, it reuses lab numbers such as 1, 2, 3, 33, 121–126
    /// and 130, so the same number can be built in both modes with different rewards.
    /// </summary>
    private static void InitDungeonOrder()
    {
        // Clearing first for the same reason as in InitLabOrder: positions must start at 0 in a
        // fresh list.
        ACHIEVEMENTS_ORDER.Clear();
        // Position 0 of the dungeon list, reached with NEXT_ID 118.
        ACHIEVEMENTS_ORDER.Add(1);
        ACHIEVEMENTS_ORDER.Add(ACH128);
        ACHIEVEMENTS_ORDER.Add(2);
        ACHIEVEMENTS_ORDER.Add(3);
        ACHIEVEMENTS_ORDER.Add(131);
        // Position 5. CreateByNumber builds number 222 as an Achievement5, while its text keys and
        // reward rules use 222.
        ACHIEVEMENTS_ORDER.Add(ACH222);
        ACHIEVEMENTS_ORDER.Add(ACH121);
        ACHIEVEMENTS_ORDER.Add(ACH226);
        ACHIEVEMENTS_ORDER.Add(ACH169);
        ACHIEVEMENTS_ORDER.Add(ACH122);
        ACHIEVEMENTS_ORDER.Add(ACH180);
        ACHIEVEMENTS_ORDER.Add(ACH160);
        ACHIEVEMENTS_ORDER.Add(ACH158);
        ACHIEVEMENTS_ORDER.Add(ACH210);
        ACHIEVEMENTS_ORDER.Add(ACH172);
        ACHIEVEMENTS_ORDER.Add(ACH181);
        ACHIEVEMENTS_ORDER.Add(ACH228);
        ACHIEVEMENTS_ORDER.Add(ACH123);
        ACHIEVEMENTS_ORDER.Add(ACH170);
        ACHIEVEMENTS_ORDER.Add(ACH168);
        ACHIEVEMENTS_ORDER.Add(ACH144);
        ACHIEVEMENTS_ORDER.Add(ACH33);
        ACHIEVEMENTS_ORDER.Add(ACH209);
        ACHIEVEMENTS_ORDER.Add(ACH161);
        ACHIEVEMENTS_ORDER.Add(ACH124);
        ACHIEVEMENTS_ORDER.Add(ACH173);
        ACHIEVEMENTS_ORDER.Add(ACH184);
        ACHIEVEMENTS_ORDER.Add(ACH140);
        ACHIEVEMENTS_ORDER.Add(ACH137);
        ACHIEVEMENTS_ORDER.Add(ACH138);
        ACHIEVEMENTS_ORDER.Add(ACH139);
        ACHIEVEMENTS_ORDER.Add(ACH218);
        ACHIEVEMENTS_ORDER.Add(ACH132);
        ACHIEVEMENTS_ORDER.Add(ACH134);
        ACHIEVEMENTS_ORDER.Add(ACH164);
        ACHIEVEMENTS_ORDER.Add(ACH146);
        ACHIEVEMENTS_ORDER.Add(ACH165);
        ACHIEVEMENTS_ORDER.Add(ACH185);
        ACHIEVEMENTS_ORDER.Add(ACH157);
        ACHIEVEMENTS_ORDER.Add(ACH125);
        ACHIEVEMENTS_ORDER.Add(ACH186);
        ACHIEVEMENTS_ORDER.Add(ACH156);
        ACHIEVEMENTS_ORDER.Add(ACH141);
        ACHIEVEMENTS_ORDER.Add(ACH166);
        ACHIEVEMENTS_ORDER.Add(ACH189);
        ACHIEVEMENTS_ORDER.Add(ACH145);
        ACHIEVEMENTS_ORDER.Add(ACH190);
        ACHIEVEMENTS_ORDER.Add(ACH152);
        ACHIEVEMENTS_ORDER.Add(ACH188);
        ACHIEVEMENTS_ORDER.Add(ACH162);
        ACHIEVEMENTS_ORDER.Add(ACH182);
        ACHIEVEMENTS_ORDER.Add(ACH177);
        ACHIEVEMENTS_ORDER.Add(ACH219);
        ACHIEVEMENTS_ORDER.Add(ACH202);
        ACHIEVEMENTS_ORDER.Add(ACH203);
        ACHIEVEMENTS_ORDER.Add(ACH198);
        ACHIEVEMENTS_ORDER.Add(ACH199);
        // Position 57. Number 126 skips the crystal branch in the switch here, but the dungeon
        // crystal list in CreateByNumber still gives it 1 crystal.
        ACHIEVEMENTS_ORDER.Add(ACH126);
        ACHIEVEMENTS_ORDER.Add(ACH200);
        ACHIEVEMENTS_ORDER.Add(ACH192);
        ACHIEVEMENTS_ORDER.Add(ACH204);
        ACHIEVEMENTS_ORDER.Add(ACH216);
        ACHIEVEMENTS_ORDER.Add(ACH142);
        ACHIEVEMENTS_ORDER.Add(ACH207);
        ACHIEVEMENTS_ORDER.Add(ACH213);
        ACHIEVEMENTS_ORDER.Add(ACH211);
        ACHIEVEMENTS_ORDER.Add(ACH223);
        ACHIEVEMENTS_ORDER.Add(ACH133);
        ACHIEVEMENTS_ORDER.Add(ACH212);
        ACHIEVEMENTS_ORDER.Add(ACH220);
        ACHIEVEMENTS_ORDER.Add(ACH208);
        ACHIEVEMENTS_ORDER.Add(ACH193);
        ACHIEVEMENTS_ORDER.Add(ACH194);
        ACHIEVEMENTS_ORDER.Add(ACH135);
        ACHIEVEMENTS_ORDER.Add(ACH227);
        ACHIEVEMENTS_ORDER.Add(ACH153);
        ACHIEVEMENTS_ORDER.Add(ACH224);
        ACHIEVEMENTS_ORDER.Add(ACH154);
        // Positions 77 and 78 fall on either side of the order > ACH77 test in CreateByNumber.
        // ACH154 at position 77 pays a crystal, while ACH205 at position 78 pays coins raised to
        // 250.
        ACHIEVEMENTS_ORDER.Add(ACH205);
        ACHIEVEMENTS_ORDER.Add(ACH221);
        ACHIEVEMENTS_ORDER.Add(ACH143);
        ACHIEVEMENTS_ORDER.Add(ACH171);
        ACHIEVEMENTS_ORDER.Add(ACH179);
        ACHIEVEMENTS_ORDER.Add(ACH201);
        ACHIEVEMENTS_ORDER.Add(ACH163);
        ACHIEVEMENTS_ORDER.Add(ACH196);
        ACHIEVEMENTS_ORDER.Add(ACH175);
        ACHIEVEMENTS_ORDER.Add(ACH197);
        ACHIEVEMENTS_ORDER.Add(ACH187);
        ACHIEVEMENTS_ORDER.Add(ACH225);
        ACHIEVEMENTS_ORDER.Add(ACH217);
        ACHIEVEMENTS_ORDER.Add(ACH159);
        ACHIEVEMENTS_ORDER.Add(ACH167);
        ACHIEVEMENTS_ORDER.Add(ACH191);
        ACHIEVEMENTS_ORDER.Add(ACH147);
        ACHIEVEMENTS_ORDER.Add(ACH183);
        ACHIEVEMENTS_ORDER.Add(ACH130);
        // Position 97 is the last one. With NEXT_ID 215, CanCreate returns true. At 216 the
        // position is 98 and it returns false.
        ACHIEVEMENTS_ORDER.Add(ACH155);
    }

    /// <summary>
    /// Rebuilds ACHIEVEMENTS_ORDER as the hand sequence of 76 entries, used when NEXT_ID is
    /// 216–291. It starts at ACH230 rather than 1 and includes a few numbers that other lists also
    /// use (122, 123, 99). In hand mode every one of them pays 100 coins, whatever the switch
    /// assigned.
    /// </summary>
    private static void InitHandOrder()
    {
        // Clearing first so that position 0 is the first hand entry and no entries from an earlier
        // list remain.
        ACHIEVEMENTS_ORDER.Clear();
        // Position 0 of the hand list, reached with NEXT_ID 216.
        ACHIEVEMENTS_ORDER.Add(ACH230);
        ACHIEVEMENTS_ORDER.Add(ACH231);
        ACHIEVEMENTS_ORDER.Add(ACH234);
        ACHIEVEMENTS_ORDER.Add(ACH238);
        ACHIEVEMENTS_ORDER.Add(ACH239);
        ACHIEVEMENTS_ORDER.Add(ACH232);
        ACHIEVEMENTS_ORDER.Add(ACH240);
        ACHIEVEMENTS_ORDER.Add(ACH241);
        // Position 8. ACH122 also appears in the lab and dungeon lists.
        ACHIEVEMENTS_ORDER.Add(ACH122);
        ACHIEVEMENTS_ORDER.Add(ACH304);
        ACHIEVEMENTS_ORDER.Add(ACH302);
        ACHIEVEMENTS_ORDER.Add(ACH244);
        ACHIEVEMENTS_ORDER.Add(ACH245);
        ACHIEVEMENTS_ORDER.Add(ACH252);
        ACHIEVEMENTS_ORDER.Add(ACH253);
        ACHIEVEMENTS_ORDER.Add(ACH248);
        ACHIEVEMENTS_ORDER.Add(ACH310);
        ACHIEVEMENTS_ORDER.Add(ACH123);
        ACHIEVEMENTS_ORDER.Add(ACH307);
        ACHIEVEMENTS_ORDER.Add(ACH309);
        ACHIEVEMENTS_ORDER.Add(ACH250);
        ACHIEVEMENTS_ORDER.Add(ACH306);
        ACHIEVEMENTS_ORDER.Add(ACH254);
        ACHIEVEMENTS_ORDER.Add(ACH246);
        ACHIEVEMENTS_ORDER.Add(ACH256);
        ACHIEVEMENTS_ORDER.Add(ACH262);
        ACHIEVEMENTS_ORDER.Add(ACH263);
        ACHIEVEMENTS_ORDER.Add(ACH261);
        ACHIEVEMENTS_ORDER.Add(ACH260);
        ACHIEVEMENTS_ORDER.Add(ACH308);
        ACHIEVEMENTS_ORDER.Add(ACH315);
        ACHIEVEMENTS_ORDER.Add(ACH236);
        ACHIEVEMENTS_ORDER.Add(ACH266);
        ACHIEVEMENTS_ORDER.Add(ACH268);
        ACHIEVEMENTS_ORDER.Add(ACH270);
        ACHIEVEMENTS_ORDER.Add(ACH271);
        ACHIEVEMENTS_ORDER.Add(ACH323);
        ACHIEVEMENTS_ORDER.Add(ACH272);
        ACHIEVEMENTS_ORDER.Add(ACH275);
        ACHIEVEMENTS_ORDER.Add(ACH233);
        ACHIEVEMENTS_ORDER.Add(ACH242);
        ACHIEVEMENTS_ORDER.Add(ACH311);
        ACHIEVEMENTS_ORDER.Add(ACH276);
        ACHIEVEMENTS_ORDER.Add(ACH258);
        ACHIEVEMENTS_ORDER.Add(ACH279);
        ACHIEVEMENTS_ORDER.Add(ACH264);
        ACHIEVEMENTS_ORDER.Add(ACH265);
        ACHIEVEMENTS_ORDER.Add(ACH280);
        ACHIEVEMENTS_ORDER.Add(ACH312);
        ACHIEVEMENTS_ORDER.Add(ACH283);
        ACHIEVEMENTS_ORDER.Add(ACH296);
        ACHIEVEMENTS_ORDER.Add(ACH281);
        ACHIEVEMENTS_ORDER.Add(ACH277);
        ACHIEVEMENTS_ORDER.Add(ACH299);
        // Position 54. The literal 305 is achievement number 305, the same value as ACH305.
        ACHIEVEMENTS_ORDER.Add(305);
        ACHIEVEMENTS_ORDER.Add(ACH318);
        ACHIEVEMENTS_ORDER.Add(ACH301);
        ACHIEVEMENTS_ORDER.Add(ACH284);
        ACHIEVEMENTS_ORDER.Add(ACH285);
        ACHIEVEMENTS_ORDER.Add(ACH292);
        ACHIEVEMENTS_ORDER.Add(ACH288);
        ACHIEVEMENTS_ORDER.Add(ACH290);
        ACHIEVEMENTS_ORDER.Add(ACH314);
        ACHIEVEMENTS_ORDER.Add(ACH289);
        ACHIEVEMENTS_ORDER.Add(ACH273);
        ACHIEVEMENTS_ORDER.Add(ACH257);
        ACHIEVEMENTS_ORDER.Add(ACH291);
        ACHIEVEMENTS_ORDER.Add(ACH293);
        // Position 68. The switch gives ACH99 a 1-crystal reward, and hand mode then replaces it
        // with 100 coins.
        ACHIEVEMENTS_ORDER.Add(ACH99);
        ACHIEVEMENTS_ORDER.Add(ACH274);
        ACHIEVEMENTS_ORDER.Add(ACH297);
        ACHIEVEMENTS_ORDER.Add(ACH322);
        ACHIEVEMENTS_ORDER.Add(ACH319);
        ACHIEVEMENTS_ORDER.Add(ACH243);
        ACHIEVEMENTS_ORDER.Add(ACH303);
        // Position 75 is the last one, reached with NEXT_ID 291.
        ACHIEVEMENTS_ORDER.Add(ACH321);
    }

    /// <summary>
    /// Reports whether Create would build an achievement for the current NEXT_ID, using the same
    /// mode offsets as Create. In hand mode, NEXT_ID 291 gives 291 − 216 = 75, which is below 76,
    /// so true; NEXT_ID 292 gives 76, so false. Unlike Create it has no side effects, so it never
    /// runs the armory tutorial check.
    /// </summary>
    public static bool CanCreate()
    {
        // Works on a local copy so that NEXT_ID itself stays unchanged.
        int id = NEXT_ID;

        if (GameMode.IsDungeonMode())
        {
            // 118 is the lab list's length. Dungeon positions start after it, so NEXT_ID 118
            // becomes dungeon position 0.
            id -= 118;
        }
        else if (GameMode.IsHandMode())
        {
            // ACH216 is used here only as the number 216, which is 118 + 98, the combined length
            // of the lab and dungeon lists.
            id -= BaseAchievement.ACH216;
        }

        // Lab mode, and any mode that is neither dungeon nor hand, uses NEXT_ID directly.
        // Precondition: NEXT_ID is at or above the current mode's start (0, 118 or 216); only the
        // upper bound is tested here.
        return id < ACHIEVEMENTS_ORDER.Count;
    }

    /// <summary>
    /// Must run before CanCreate or Create in lab mode. It loads the lab list, then seeds NEXT_ID
    /// by asking GameSave, starting from global index 0. Calling it while GameMode reports another
    /// mode would pair this list with that mode's offset.
    /// </summary>
    public static void InitNEXT_IDForLab()
    {
        InitLabOrder();
        NEXT_ID = GameSave.GetNextAchievementId(0);
    }

    /// <summary>
    /// The dungeon counterpart: loads the dungeon list and seeds NEXT_ID from global index 118, the
    /// first dungeon position.
    /// </summary>
    public static void InitNEXT_IDForDungeon()
    {
        InitDungeonOrder();
        NEXT_ID = GameSave.GetNextAchievementId(118);
    }

    /// <summary>
    /// The hand counterpart: loads the hand list and seeds NEXT_ID from global index 216, the first
    /// hand position.
    /// </summary>
    public static void InitNEXT_IDForHand()
    {
        InitHandOrder();
        NEXT_ID = GameSave.GetNextAchievementId(216);
    }

    /// <summary>
    /// Calls ShowArmoryAddWeaponsTutorial whenever both conditions hold: GameSave reports at least
    /// 6 completed hand achievements, and the armory tutorial progress is exactly 6. Any other
    /// progress value, lower or higher, skips the call.
    /// </summary>
    private static void CheckArmorTutorial()
    {
        if (GameSave.GetCompletedHandAchievementNum() >= 6 && GameSave.GetArmoryTutorialProgress() == 6)
        {
            Game.instance.ShowArmoryAddWeaponsTutorial();
        }
    }

    /// <summary>
    /// Builds the achievement at the current NEXT_ID and moves the cursor on, or returns null when
    /// the current mode's list is used up. Trace in dungeon mode with NEXT_ID 196: order = 196 −
    /// 118 = 78, the number is ACHIEVEMENTS_ORDER[78] = 205, CreateByNumber builds Achievement205
    /// with m_id 78, m_number becomes 205, and NEXT_ID becomes GameSave.GetNextAchievementId(197).
    /// </summary>
    public static BaseAchievement Create(int initialId = -1)
    {
        int id = NEXT_ID;
        // id is overwritten with the achievement number below, while order stays the position
        // within the current list.
        int order = NEXT_ID;
        if (GameMode.IsDungeonMode())
        {
            // These are the same offsets CanCreate uses, so the two methods must change together
            // when a list's length changes.
            order -= 118;
        }
        else if (GameMode.IsHandMode())
        {
            order -= BaseAchievement.ACH216;
            // Runs before the end-of-list check, on every hand-mode call, including calls that
            // return null.
            CheckArmorTutorial();
        }

        // Past the end of the list, this returns null without touching NEXT_ID, so repeated calls
        // keep returning null until an InitNEXT_IDFor* call reseeds it. Callers must handle null.
        if (order >= ACHIEVEMENTS_ORDER.Count)
        {
            return null;
        }

        // Converts the position into an achievement number. From here on, id is the number and
        // order is the position.
        id = ACHIEVEMENTS_ORDER[order];
        BaseAchievement achievement = CreateByNumber(id, order);
        // This is assigned after CreateByNumber returns, so an Init override still sees m_number
        // as 0.
        achievement.m_number = id;
        // Positions below COMPLETED_ACHIEVEMENTS come back already completed. The test uses the
        // list position, not the global NEXT_ID.
        if (order < COMPLETED_ACHIEVEMENTS)
        {
            achievement.ForceComplete();
        }

        // The cursor moves only after a successful build. GameSave receives the next global index,
        // and its result becomes the new NEXT_ID, so the next Create starts from whatever index it
        // returns.
        NEXT_ID = GameSave.GetNextAchievementId(NEXT_ID + 1);

        return achievement;
    }

    /// <summary>
    /// Turns an achievement number into a configured instance in four stages: pick the subclass
    /// (and any crystal reward) by number, set m_id and the localized text, adjust the reward for
    /// dungeon or hand mode, then call Init. The order argument only sets m_id and feeds the
    /// dungeon order &gt; 77 test. It is not checked against any list, so any pair of number and
    /// position is accepted.
    /// </summary>
    public static BaseAchievement CreateByNumber(int number, int order)
    {
        BaseAchievement achievement = new BaseAchievement();
        // Each case picks the subclass for one number. Cases that also set m_reward = 1 and
        // m_rewardType = 2 pay one crystal instead of the default 170 coins. Numbers with no case,
        // such as 206, 215, 300 or anything outside 1–323, fall through to default.
        switch (number)
        {
            case ACH1:
                achievement = new Achievement1();
                break;
            // Achievement2 is also built for number 214 and for every number without a case.
            case ACH2:
                achievement = new Achievement2();
                break;
            case ACH3:
                achievement = new Achievement3();
                // The amount 1 and the type 2 (CRYSTALS) are always set together. Setting only one
                // would leave a coin reward of 1, or a crystal reward of 170.
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH4:
                achievement = new Achievement4();
                break;
            case ACH5:
                // Achievement5 is also built for number 222.
                achievement = new Achievement5();
                break;
            case ACH6:
                achievement = new Achievement6();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH7:
                achievement = new Achievement7();
                break;
            case ACH8:
                achievement = new Achievement8();
                break;
            case ACH9:
                achievement = new Achievement9();
                break;
            case ACH10:
                achievement = new Achievement10();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH11:
                achievement = new Achievement11();
                break;
            case ACH12:
                achievement = new Achievement12();
                break;
            case ACH13:
                achievement = new Achievement13();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH14:
                achievement = new Achievement14();
                break;
            case ACH15:
                achievement = new Achievement15();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH16:
                achievement = new Achievement16();
                break;
            case ACH17:
                achievement = new Achievement17();
                break;
            case ACH18:
                achievement = new Achievement18();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH19:
                achievement = new Achievement19();
                break;
            case ACH20:
                achievement = new Achievement20();
                break;
            case ACH21:
                achievement = new Achievement21();
                break;
            case ACH22:
                achievement = new Achievement22();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH23:
                achievement = new Achievement23();
                break;
            case ACH24:
                achievement = new Achievement24();
                break;
            case ACH25:
                achievement = new Achievement25();
                break;
            case ACH26:
                achievement = new Achievement26();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH27:
                achievement = new Achievement27();
                break;
            case ACH28:
                achievement = new Achievement28();
                break;
            case ACH29:
                achievement = new Achievement29();
                break;
            case ACH30:
                achievement = new Achievement30();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH31:
                achievement = new Achievement31();
                break;
            case ACH32:
                achievement = new Achievement32();
                break;
            case ACH33:
                achievement = new Achievement33();
                break;
            case ACH34:
                achievement = new Achievement34();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH35:
                achievement = new Achievement35();
                break;
            case ACH36:
                achievement = new Achievement36();
                break;
            case ACH37:
                achievement = new Achievement37();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH38:
                achievement = new Achievement38();
                break;
            case ACH39:
                achievement = new Achievement39();
                break;
            case ACH40:
                achievement = new Achievement40();
                break;
            case ACH41:
                achievement = new Achievement41();
                break;
            case ACH42:
                achievement = new Achievement42();
                break;
            case ACH43:
                achievement = new Achievement43();
                break;
            case ACH44:
                achievement = new Achievement44();
                break;
            case ACH45:
                achievement = new Achievement45();
                break;
            case ACH46:
                achievement = new Achievement46();
                break;
            case ACH47:
                achievement = new Achievement47();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH48:
                achievement = new Achievement48();
                break;
            case ACH49:
                achievement = new Achievement49();
                break;
            case ACH50:
                achievement = new Achievement50();
                break;
            case ACH51:
                achievement = new Achievement51();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH52:
                achievement = new Achievement52();
                break;
            case ACH53:
                achievement = new Achievement53();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH54:
                achievement = new Achievement54();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH55:
                achievement = new Achievement55();
                break;
            case ACH56:
                achievement = new Achievement56();
                break;
            case ACH57:
                achievement = new Achievement57();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH58:
                achievement = new Achievement58();
                break;
            case ACH59:
                achievement = new Achievement59();
                break;
            case ACH60:
                achievement = new Achievement60();
                break;
            case ACH61:
                achievement = new Achievement61();
                break;
            case ACH62:
                achievement = new Achievement62();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH63:
                achievement = new Achievement63();
                break;
            case ACH64:
                achievement = new Achievement64();
                break;
            case ACH65:
                achievement = new Achievement65();
                break;
            case ACH66:
                achievement = new Achievement66();
                break;
            case ACH67:
                achievement = new Achievement67();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH68:
                achievement = new Achievement68();
                break;
            case ACH69:
                achievement = new Achievement69();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH70:
                achievement = new Achievement70();
                break;
            case ACH71:
                achievement = new Achievement71();
                break;
            case ACH72:
                achievement = new Achievement72();
                break;
            case ACH73:
                achievement = new Achievement73();
                break;
            case ACH74:
                achievement = new Achievement74();
                break;
            case ACH75:
                achievement = new Achievement75();
                break;
            case ACH76:
                achievement = new Achievement76();
                break;
            case ACH77:
                achievement = new Achievement77();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH78:
                achievement = new Achievement78();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH79:
                achievement = new Achievement79();
                break;
            case ACH80:
                achievement = new Achievement80();
                break;
            case ACH81:
                achievement = new Achievement81();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH82:
                achievement = new Achievement82();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH83:
                achievement = new Achievement83();
                break;
            case ACH84:
                achievement = new Achievement84();
                break;
            case ACH85:
                achievement = new Achievement85();
                break;
            case ACH86:
                achievement = new Achievement86();
                break;
            case ACH87:
                achievement = new Achievement87();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH88:
                achievement = new Achievement88();
                break;
            case ACH89:
                achievement = new Achievement89();
                break;
            case ACH90:
                achievement = new Achievement90();
                break;
            case ACH91:
                achievement = new Achievement91();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH92:
                achievement = new Achievement92();
                break;
            case ACH93:
                achievement = new Achievement93();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH94:
                achievement = new Achievement94();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH95:
                achievement = new Achievement95();
                break;
            case ACH96:
                achievement = new Achievement96();
                break;
            case ACH97:
                achievement = new Achievement97();
                break;
            case ACH98:
                achievement = new Achievement98();
                break;
            case ACH99:
                achievement = new Achievement99();
                // This crystal reward holds outside hand mode. In hand mode, the later hand branch
                // replaces it with 100 coins.
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH100:
                achievement = new Achievement100();
                break;
            case ACH101:
                achievement = new Achievement101();
                break;
            case ACH102:
                achievement = new Achievement102();
                break;
            case ACH103:
                achievement = new Achievement103();
                break;
            case ACH104:
                achievement = new Achievement104();
                break;
            case ACH105:
                achievement = new Achievement105();
                break;
            case ACH106:
                achievement = new Achievement106();
                break;
            case ACH107:
                achievement = new Achievement107();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH108:
                achievement = new Achievement108();
                break;
            case ACH109:
                achievement = new Achievement109();
                break;
            case ACH110:
                achievement = new Achievement110();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH111:
                achievement = new Achievement111();
                break;
            case ACH112:
                achievement = new Achievement112();
                break;
            case ACH113:
                achievement = new Achievement113();
                break;
            case ACH114:
                achievement = new Achievement114();
                break;
            case ACH115:
                achievement = new Achievement115();
                break;
            case ACH116:
                achievement = new Achievement116();
                break;
            case ACH117:
                achievement = new Achievement117();
                break;
            case ACH118:
                achievement = new Achievement118();
                break;
            case ACH119:
                achievement = new Achievement119();
                achievement.m_reward = 1;
                achievement.m_rewardType = 2;
                break;
            case ACH120:
                achievement = new Achievement120();
                break;
            case ACH121:
                achievement = new Achievement121();
                break;
            case ACH122:
                achievement = new Achievement122();
                break;
            case ACH123:
                achievement = new Achievement123();
                break;
            case ACH124:
                achievement = new Achievement124();
                break;
            case ACH125:
                achievement = new Achievement125();
                break;
            case ACH126:
                achievement = new Achievement126();
                // ACH126 pays a crystal outside dungeon mode. In dungeon mode this branch is
                // skipped, but 126 is in the dungeon crystal list below, so it still ends with 1
                // crystal; only hand mode finally pays it in coins.
                if (!GameMode.IsDungeonMode())
                {
                    achievement.m_reward = 1;
                    achievement.m_rewardType = 2;
                }
                break;
            case ACH127:
                achievement = new Achievement127();
                break;
            case ACH128:
                achievement = new Achievement128();
                break;
            case ACH129:
                achievement = new Achievement129();
                break;
            case ACH130:
                achievement = new Achievement130();
                break;
            case ACH131:
                achievement = new Achievement131();
                break;
            case ACH132:
                achievement = new Achievement132();
                break;
            case ACH133:
                achievement = new Achievement133();
                break;
            case ACH134:
                achievement = new Achievement134();
                break;
            case ACH135:
                achievement = new Achievement135();
                break;
            case ACH136:
                achievement = new Achievement136();
                break;
            case ACH137:
                achievement = new Achievement137();
                break;
            case ACH138:
                achievement = new Achievement138();
                break;
            case ACH139:
                achievement = new Achievement139();
                break;
            case ACH140:
                achievement = new Achievement140();
                break;
            case ACH141:
                achievement = new Achievement141();
                break;
            case ACH142:
                achievement = new Achievement142();
                break;
            case ACH143:
                achievement = new Achievement143();
                break;
            case ACH144:
                achievement = new Achievement144();
                break;
            case ACH145:
                achievement = new Achievement145();
                break;
            case ACH146:
                achievement = new Achievement146();
                break;
            case ACH147:
                achievement = new Achievement147();
                break;
            case ACH148:
                achievement = new Achievement148();
                break;
            case ACH149:
                achievement = new Achievement149();
                break;
            case ACH150:
                achievement = new Achievement150();
                break;
            case ACH151:
                achievement = new Achievement151();
                break;
            case ACH152:
                achievement = new Achievement152();
                break;
            case ACH153:
                achievement = new Achievement153();
                break;
            case ACH154:
                achievement = new Achievement154();
                break;
            case ACH155:
                achievement = new Achievement155();
                break;
            case ACH156:
                achievement = new Achievement156();
                break;
            case ACH157:
                achievement = new Achievement157();
                break;
            case ACH158:
                achievement = new Achievement158();
                break;
            case ACH159:
                achievement = new Achievement159();
                break;
            case ACH160:
                achievement = new Achievement160();
                break;
            case ACH161:
                achievement = new Achievement161();
                break;
            case ACH162:
                achievement = new Achievement162();
                break;
            case ACH163:
                achievement = new Achievement163();
                break;
            case ACH164:
                achievement = new Achievement164();
                break;
            case ACH165:
                achievement = new Achievement165();
                break;
            case ACH166:
                achievement = new Achievement166();
                break;
            case ACH167:
                achievement = new Achievement167();
                break;
            case ACH168:
                achievement = new Achievement168();
                break;
            case ACH169:
                achievement = new Achievement169();
                break;
            case ACH170:
                achievement = new Achievement170();
                break;
            case ACH171:
                achievement = new Achievement171();
                break;
            case ACH172:
                achievement = new Achievement172();
                break;
            case ACH173:
                achievement = new Achievement173();
                break;
            case ACH174:
                achievement = new Achievement174();
                break;
            case ACH175:
                achievement = new Achievement175();
                break;
            case ACH176:
                achievement = new Achievement176();
                break;
            case ACH177:
                achievement = new Achievement177();
                break;
            case ACH178:
                achievement = new Achievement178();
                break;
            case ACH179:
                achievement = new Achievement179();
                break;
            case ACH180:
                achievement = new Achievement180();
                break;
            case ACH181:
                achievement = new Achievement181();
                break;
            case ACH182:
                achievement = new Achievement182();
                break;
            case ACH183:
                achievement = new Achievement183();
                break;
            case ACH184:
                achievement = new Achievement184();
                break;
            case ACH185:
                achievement = new Achievement185();
                break;
            case ACH186:
                achievement = new Achievement186();
                break;
            case ACH187:
                achievement = new Achievement187();
                break;
            case ACH188:
                achievement = new Achievement188();
                break;
            case ACH189:
                achievement = new Achievement189();
                break;
            case ACH190:
                achievement = new Achievement190();
                break;
            case ACH191:
                achievement = new Achievement191();
                break;
            case ACH192:
                achievement = new Achievement192();
                break;
            case ACH193:
                achievement = new Achievement193();
                break;
            case ACH194:
                achievement = new Achievement194();
                break;
            case ACH195:
                achievement = new Achievement195();
                break;
            case ACH196:
                achievement = new Achievement196();
                break;
            case ACH197:
                achievement = new Achievement197();
                break;
            case ACH198:
                achievement = new Achievement198();
                break;
            case ACH199:
                achievement = new Achievement199();
                break;
            case ACH200:
                achievement = new Achievement200();
                break;
            case ACH201:
                achievement = new Achievement201();
                break;
            case ACH202:
                achievement = new Achievement202();
                break;
            case ACH203:
                achievement = new Achievement203();
                break;
            case ACH204:
                achievement = new Achievement204();
                break;
            case ACH205:
                achievement = new Achievement205();
                break;
            case ACH207:
                achievement = new Achievement207();
                break;
            case ACH208:
                achievement = new Achievement208();
                break;
            case ACH209:
                achievement = new Achievement209();
                break;
            case ACH210:
                achievement = new Achievement210();
                break;
            case ACH211:
                achievement = new Achievement211();
                break;
            case ACH212:
                achievement = new Achievement212();
                break;
            case ACH213:
                achievement = new Achievement213();
                break;
            case ACH214:
                // Number 214 builds an Achievement2, so its behaviour comes from that class, while
                // its name, description and m_number come from 214.
                achievement = new Achievement2();
                break;
            case ACH216:
                achievement = new Achievement216();
                break;
            case ACH217:
                achievement = new Achievement217();
                break;
            case ACH218:
                achievement = new Achievement218();
                break;
            case ACH219:
                achievement = new Achievement219();
                break;
            case ACH220:
                achievement = new Achievement220();
                break;
            case ACH221:
                achievement = new Achievement221();
                break;
            case ACH222:
                // Number 222 builds an Achievement5. It sits at dungeon position 5, the slot that
                // holds number 5 in the lab list.
                achievement = new Achievement5();
                break;
            case ACH223:
                achievement = new Achievement223();
                break;
            case ACH224:
                achievement = new Achievement224();
                break;
            case ACH225:
                achievement = new Achievement225();
                break;
            case ACH226:
                achievement = new Achievement226();
                break;
            case ACH227:
                achievement = new Achievement227();
                break;
            case ACH228:
                achievement = new Achievement228();
                break;
            case ACH229:
                achievement = new Achievement229();
                break;
            case ACH230:
                achievement = new Achievement230();
                break;
            case ACH231:
                achievement = new Achievement231();
                break;
            case ACH232:
                achievement = new Achievement232();
                break;
            case ACH233:
                achievement = new Achievement233();
                break;
            case ACH234:
                achievement = new Achievement234();
                break;
            case ACH235:
                achievement = new Achievement235();
                break;
            case ACH236:
                achievement = new Achievement236();
                break;
            case ACH237:
                achievement = new Achievement237();
                break;
            case ACH238:
                achievement = new Achievement238();
                break;
            case ACH239:
                achievement = new Achievement239();
                break;
            case ACH240:
                achievement = new Achievement240();
                break;
            case ACH241:
                achievement = new Achievement241();
                break;
            case ACH242:
                achievement = new Achievement242();
                break;
            case ACH243:
                achievement = new Achievement243();
                break;
            case ACH244:
                achievement = new Achievement244();
                break;
            case ACH245:
                achievement = new Achievement245();
                break;
            case ACH246:
                achievement = new Achievement246();
                break;
            case ACH247:
                achievement = new Achievement247();
                break;
            case ACH248:
                achievement = new Achievement248();
                break;
            case ACH249:
                achievement = new Achievement249();
                break;
            case ACH250:
                achievement = new Achievement250();
                break;
            case ACH251:
                achievement = new Achievement251();
                break;
            case ACH252:
                achievement = new Achievement252();
                break;
            case ACH253:
                achievement = new Achievement253();
                break;
            case ACH254:
                achievement = new Achievement254();
                break;
            case ACH255:
                achievement = new Achievement255();
                break;
            case ACH256:
                achievement = new Achievement256();
                break;
            case ACH257:
                achievement = new Achievement257();
                break;
            case ACH258:
                achievement = new Achievement258();
                break;
            case ACH259:
                achievement = new Achievement259();
                break;
            case ACH260:
                achievement = new Achievement260();
                break;
            case ACH261:
                achievement = new Achievement261();
                break;
            case ACH262:
                achievement = new Achievement262();
                break;
            case ACH263:
                achievement = new Achievement263();
                break;
            case ACH264:
                achievement = new Achievement264();
                break;
            case ACH265:
                achievement = new Achievement265();
                break;
            case ACH266:
                achievement = new Achievement266();
                break;
            case ACH267:
                achievement = new Achievement267();
                break;
            case ACH268:
                achievement = new Achievement268();
                break;
            case ACH269:
                achievement = new Achievement269();
                break;
            case ACH270:
                achievement = new Achievement270();
                break;
            case ACH271:
                achievement = new Achievement271();
                break;
            case ACH272:
                achievement = new Achievement272();
                break;
            case ACH273:
                achievement = new Achievement273();
                break;
            case ACH274:
                achievement = new Achievement274();
                break;
            case ACH275:
                achievement = new Achievement275();
                break;
            case ACH276:
                achievement = new Achievement276();
                break;
            case ACH277:
                achievement = new Achievement277();
                break;
            case ACH278:
                achievement = new Achievement278();
                break;
            case ACH279:
                achievement = new Achievement279();
                break;
            case ACH280:
                achievement = new Achievement280();
                break;
            case ACH281:
                achievement = new Achievement281();
                break;
            case ACH282:
                achievement = new Achievement282();
                break;
            case ACH283:
                achievement = new Achievement283();
                break;
            case ACH284:
                achievement = new Achievement284();
                break;
            case ACH285:
                achievement = new Achievement285();
                break;
            case ACH286:
                achievement = new Achievement286();
                break;
            case ACH287:
                achievement = new Achievement287();
                break;
            case ACH288:
                achievement = new Achievement288();
                break;
            case ACH289:
                achievement = new Achievement289();
                break;
            case ACH290:
                achievement = new Achievement290();
                break;
            case ACH291:
                achievement = new Achievement291();
                break;
            case ACH292:
                achievement = new Achievement292();
                break;
            case ACH293:
                achievement = new Achievement293();
                break;
            case ACH294:
                achievement = new Achievement294();
                break;
            case ACH295:
                achievement = new Achievement295();
                break;
            case ACH296:
                achievement = new Achievement296();
                break;
            case ACH297:
                achievement = new Achievement297();
                break;
            case ACH298:
                achievement = new Achievement298();
                break;
            case ACH299:
                achievement = new Achievement299();
                break;
            case ACH301:
                achievement = new Achievement301();
                break;
            case ACH302:
                achievement = new Achievement302();
                break;
            case ACH303:
                achievement = new Achievement303();
                break;
            case ACH304:
                achievement = new Achievement304();
                break;
            case ACH305:
                achievement = new Achievement305();
                break;
            case ACH306:
                achievement = new Achievement306();
                break;
            case ACH307:
                achievement = new Achievement307();
                break;
            case ACH308:
                achievement = new Achievement308();
                break;
            case ACH309:
                achievement = new Achievement309();
                break;
            case ACH310:
                achievement = new Achievement310();
                break;
            case ACH311:
                achievement = new Achievement311();
                break;
            case ACH312:
                achievement = new Achievement312();
                break;
            case ACH313:
                achievement = new Achievement313();
                break;
            case ACH314:
                achievement = new Achievement314();
                break;
            case ACH315:
                achievement = new Achievement315();
                break;
            case ACH316:
                achievement = new Achievement316();
                break;
            case ACH317:
                achievement = new Achievement317();
                break;
            case ACH318:
                achievement = new Achievement318();
                break;
            case ACH319:
                achievement = new Achievement319();
                break;
            case ACH320:
                achievement = new Achievement320();
                break;
            case ACH321:
                achievement = new Achievement321();
                break;
            case ACH322:
                achievement = new Achievement322();
                break;
            case ACH323:
                achievement = new Achievement323();
                break;
            default:
                // Numbers without a case also get an Achievement2, so this method never returns
                // null. The text still uses the unmatched number's keys.
                achievement = new Achievement2();
                break;
        }

        // The list position passed in, not the number. Create passes NEXT_ID minus the mode
        // offset.
        achievement.m_id = order;
        // The keys are built from the number: 205 gives "ach_205" and "ach_205_description",
        // looked up in the language that is current at this moment.
        achievement.m_name = Localization.GetText("ach_" + number, Localization.currentLanguage);
        achievement.m_description = Localization.GetText("ach_" + number + "_description", Localization.currentLanguage);

        // Dungeon crystal list: these 24 numbers pay 1 crystal in dungeon mode, whatever the
        // switch set. The list is rebuilt on every dungeon call and searched linearly, so the
        // order of its entries does not matter.
        if (GameMode.IsDungeonMode())
        {
            var dungeonXPs = new List<int>();
            // ACH3 already pays a crystal from the switch, so listing it here gives the same
            // result.
            dungeonXPs.Add(ACH3);
            dungeonXPs.Add(ACH169);
            dungeonXPs.Add(ACH210);
            dungeonXPs.Add(ACH170);
            dungeonXPs.Add(ACH209);
            dungeonXPs.Add(ACH184);
            dungeonXPs.Add(ACH139);
            dungeonXPs.Add(ACH134);
            dungeonXPs.Add(ACH165);
            // ACH125 pays 170 coins in lab mode but 1 crystal in dungeon mode because of this
            // entry.
            dungeonXPs.Add(ACH125);
            dungeonXPs.Add(ACH141);
            dungeonXPs.Add(ACH166);
            dungeonXPs.Add(ACH188);
            dungeonXPs.Add(ACH177);
            dungeonXPs.Add(ACH203);
            dungeonXPs.Add(ACH126);
            dungeonXPs.Add(ACH204);
            dungeonXPs.Add(ACH207);
            dungeonXPs.Add(ACH223);
            dungeonXPs.Add(ACH212);
            dungeonXPs.Add(ACH193);
            dungeonXPs.Add(ACH135);
            dungeonXPs.Add(ACH153);
            dungeonXPs.Add(ACH154);
            // A number that is not in the list keeps the reward from the switch, which at this
            // point is usually 170 coins.
            if (dungeonXPs.Contains(number))
            {
                achievement.m_rewardType = CRYSTALS;
                achievement.m_reward = 1;
            }
        }

        // Each dungeon achievement still paying coins is raised from 170 to 190; ACH190 is used
        // only as the number 190. Crystal rewards stay at 1.
        if (achievement.m_rewardType == COINS && GameMode.IsDungeonMode())
        {
            achievement.m_reward = ACH190;
        }

        // A second raise for dungeon coin rewards at position 78 and later, with ACH77 used as 77
        // and ACH250 as 250. Position 78 goes 170 → 190 → 250, while position 77 stays at 190. The
        // test uses order, so the same number placed at another position would get a different
        // amount.
        if (GameMode.IsDungeonMode() && order > ACH77 && achievement.m_rewardType == COINS)
        {
            achievement.m_reward = ACH250;
        }

        if (GameMode.IsHandMode())
        {
            // Hand mode sets both fields for every number: 100 coins, with ACH100 used as the
            // number 100. This replaces any crystal reward set above.
            achievement.m_reward = ACH100;
            achievement.m_rewardType = COINS;
        }

        // Init runs last, so an override sees the final m_id, text and reward and may change them.
        // Create sets m_number only after this returns.
        achievement.Init();

        return achievement;
    }

    /// <summary>
    /// Returns progress as a fraction clamped to 0–1. With m_maxProgress 10, an m_curProgress of 3
    /// gives 0.3, 12 gives 1.2 clamped to 1, and −2 gives 0. The result does not depend on
    /// m_completed, so a force-completed achievement can report less than 1.
    /// </summary>
    public float GetGrogress()
    {
        // This is a float division. With m_maxProgress 0, a positive numerator gives +infinity,
        // clamped to 1, and a negative one gives −infinity, clamped to 0. 0/0 gives NaN, which
        // fails both comparisons below and is returned unchanged.
        float progress = m_curProgress / m_maxProgress;
        if (progress < 0f)
        {
            progress = 0f;
        }
        if (progress > 1f)
        {
            progress = 1f;
        }

        return progress;
    }

    /// <summary>
    /// Reports only the m_completed flag. It is not derived from progress, so reaching a progress
    /// of 1 does not by itself make this true.
    /// </summary>
    public bool IsCompleted()
    {
        return m_completed;
    }

    /// <summary>
    /// Sets the flag without touching m_curProgress. Create uses it for positions below
    /// COMPLETED_ACHIEVEMENTS, and nothing in this class sets the flag back to false.
    /// </summary>
    public void ForceComplete()
    {
        m_completed = true;
    }

    /// <summary>
    /// Empty in the base, and this class never calls it. The meaning of type is defined by the code
    /// that calls it.
    /// </summary>
    public virtual void OnWeaponAttack(int type, GameObject weapon)
    {
    }

    /// <summary>
    /// Answers whether an id is in m_achWithSlowDownTime, by scanning its 21 entries in turn. The
    /// values go up to 321, well beyond any list position (at most 117), so they match achievement
    /// numbers such as m_number. An m_id of 22 or 95 would also match, but for whatever achievement
    /// sits at that position.
    /// </summary>
    public static bool IsNeedSlowDownTime(int id)
    {
        for (int i = 0; i < m_achWithSlowDownTime.Length; ++i)
        {
            if (m_achWithSlowDownTime[i] == id)
            {
                return true;
            }
        }
        // Any id that is not in the array, including 0 or a negative value, gives false.
        return false;
    }
}
