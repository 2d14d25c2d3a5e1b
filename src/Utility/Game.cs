/*
 * Static helpers and tuning values shared across the game. They build sprite names for star
 * grades, give localized labels for weekdays, item stats and dominion lands, store the language
 * choice in PlayerPrefs, filter name characters, and format times and numbers. Most string helpers
 * write into the one static stringBuilder: each clears it by setting Length to zero and returns
 * ToString, so the result is a separate string but the builder is shared. Each call must therefore
 * finish before the next one begins. The language choice lives only in the PlayerPrefs key
 * "Language", written by SetLanguage as a numeric string and read back by GetLanguage and
 * GetLanguageNum.
 */
using System;
using System.Text;
using UnityEngine;

namespace Utility {
    public class Game {

        /// <summary>
        /// Stat kinds numbered from Attack = 0 to BloodSuck = 9. GetStatusName casts an int key
        /// straight to this enum, so the member order here is the key order. None = -1 and Max mark
        /// the two ends and have no label.
        /// </summary>
        public enum EItemStatus
        {
            None = -1,

            Attack,
            Defence,
            HP,
            Critical,
            CriticalRate,
            AttackSpeed,
            HPRegen,
            Fightback,
            Dodge,
            BloodSuck,

            Max
        }

        /// <summary>
        /// Max follows the last kind, so its value, 4, equals the number of purchase kinds.
        /// </summary>
        public enum EPurcahseType
        {
            Normal,
            Gift,
            Package,
            Monthly,

            Max
        }

        public const int TOWER_DEF_MAP = 3000;
        public const int GUILDTOWER_DEF_MAP = 4000;
        public const int GRADE_MAX = 6;

        private const string Icon_Class_attack = "Icon_Class_attack";
        private const string Icon_Class_ambush = "Icon_Class_ambush";
        private const string Icon_Class_magic = "Icon_Class_magic";
        private const string Icon_Class_defense = "Icon_Class_defense";
        private const string Icon_Class_support = "Icon_Class_support";
        private const string Icon_Class_throw = "Icon_Class_throw";
        private const string Icon_Class_Cannon = "Icon_Class_Cannon";

        /* 옵션 라벨 */
        private const string Localize_Attack = "90105";
        /// <summary>
        /// GetStatusName passes each of these keys to Localization.Get, one key for each
        /// EItemStatus member from Attack to BloodSuck.
        /// </summary>
        private const string Localize_Defence = "90106";
        private const string Localize_HP = "90107";
        private const string Localize_Critical = "90108";
        private const string Localize_CriticalRate = "90109";
        private const string Localize_AtkSpeed = "90110";
        private const string Localize_HPRegen = "90111";
        private const string Localize_Fightback = "90112";
        private const string Localize_Dodge = "90113";
        private const string Localize_BloodSuck = "90114";

        /// <summary>
        /// Shared scratch builders. Every helper that uses stringBuilder sets Length to 0 before
        /// writing, so text left by an earlier call never reaches the next result.
        /// </summary>
        public static StringBuilder stringBuilder = new StringBuilder();
        public static StringBuilder stringBuilder2 = new StringBuilder();
        /// <summary>
        /// Fallback language number, used when no "Language" preference is stored. GetLanguage maps
        /// 3 to "Korean", and SetLanguage writes the same "3" for unknown names.
        /// </summary>
        public static string DEFAULT_LANGUAGE = "3";
        public static int GUILD_RAID_SCORE_CAL_COUNT_MAX = 50;
        /// <summary>
        /// Two sentinel dates. IsCheckDefaultTime treats a value on either day as unset.
        /// </summary>
        public static DateTime DEFAULT_DATE_TIME = new DateTime(2000, 01, 01, 0, 0, 0);
        public static DateTime DEFAULT_DATE_TIME2 = new DateTime(1970, 01, 01, 0, 0, 0);

        public static int DefenceGold = 6000;
        public static int BattleHeroMeleeRate = 330;
        public static int BattleHeroRangeRate = 160;
        public static int BattleHeroMeleeSeconds = 7;
        public static int BattleHeroRangeSeconds = 5;
        public static int ArenaHeroMeleeRate = 500;
        public static int ArenaHeroRangeRate = 330;
        public static int ArenaHeroMeleeSeconds = 5;
        public static int ArenaHeroRangeSeconds = 3;
        public static bool UseMentee = false;

        // using others modules !! be carefull!!!!!
        public static readonly int DOMINION_MODE_LAND_MAX = 9;
        public static readonly byte DOMINION_MODE_LAND_NONE = 0;
        public static readonly int BOSS_DEF_JOIN_COUNT_MAX = 5;
        public static readonly float BOSS_DEF_ENTER_COOLTIME_MAX = 30f;
        public static readonly int HERO_RELIC_LEVEL_MAX = 35;
        public static readonly float DOMINION_MODE_BUFF_MIN = 5f;
        public static readonly float DOMINION_MODE_BUFF_MAX = 10f;
        public static readonly float WORLD_BOSS_MUL_VALUE = 1000f;
        private static string[] StarToken = new string[]
        {
            "*",
            "**",
            "***",
            "****",
            "*****"
        };

        /// <summary>
        /// Maps an act number onto a land from 1 to DOMINION_MODE_LAND_MAX by remainder, turning a
        /// remainder of 0 into the maximum: act 9 gives 9, act 10 gives 1 and act 18 gives 9. Zero
        /// gives 9. A negative act keeps C#'s negative remainder, so -1 returns -1.
        /// </summary>
        public static int GetLandByActNum(int InActNum) // db 테이블에 num이랑 type 갯수 동일은 하지만 타입은 순환, num=type 인것을 체크하자.
		{
            int Remainder = InActNum % DOMINION_MODE_LAND_MAX;

            if(Remainder == 0) {
                return DOMINION_MODE_LAND_MAX;
            }

            return Remainder;
        }

        /// <summary>
        /// Compares only year, month and day, so any time of day on either sentinel day counts as
        /// default. The ref argument is only read, never changed.
        /// </summary>
        public static bool IsCheckDefaultTime(ref DateTime InTime) {
            if(InTime.Year == DEFAULT_DATE_TIME.Year && InTime.Month == DEFAULT_DATE_TIME.Month && InTime.Day == DEFAULT_DATE_TIME.Day) {
                return true;
            }
            if (InTime.Year == DEFAULT_DATE_TIME2.Year && InTime.Month == DEFAULT_DATE_TIME2.Month && InTime.Day == DEFAULT_DATE_TIME2.Day) {
                return true;
            }

            return false;
        }

        public static DateTime GetDominionModeAccountEndTime() {
            return DateTime.Now;
        }

        /// <summary>
        /// Builds a lobby star sprite name with the grade padded to two digits: grade 3 gives
        /// "main_star_03", or "main_star_03_2st" when bTranscend is set.
        /// </summary>
        public static string GetSpNameByGradeInLobby(int nGrade, bool bTranscend = false)
        {
            Game.stringBuilder.Length = 0;

            if (bTranscend)
            {
                Game.stringBuilder.AppendFormat("main_star_{0:D2}_2st", nGrade);
                return Game.stringBuilder.ToString();
            }

            Game.stringBuilder.AppendFormat("main_star_{0:D2}", nGrade);
            return Game.stringBuilder.ToString();
        }

        /// <summary>
        /// Same pattern as the lobby version but with a "battle_star_" prefix: grade 12 with
        /// bTranscend gives "battle_star_12_2st".
        /// </summary>
        public static string GetSpNameByGradeInBattle(int nGrade, bool bTranscend = false)
        {
            Game.stringBuilder.Length = 0;

            if (bTranscend)
            {
                Game.stringBuilder.AppendFormat("battle_star_{0:D2}_2st", nGrade);
                return Game.stringBuilder.ToString();
            }

            Game.stringBuilder.AppendFormat("battle_star_{0:D2}", nGrade);
            return Game.stringBuilder.ToString();
        }

        /// <summary>
        /// Grade 5 gives "Hero_base05". D2 only sets a minimum width, so grade 100 keeps all three
        /// digits.
        /// </summary>
        public static string GetSpNameByItemGradeBG(int nGrade)
        {
            Game.stringBuilder.Length = 0;
            Game.stringBuilder.AppendFormat("Hero_base{0:D2}", nGrade);
            return Game.stringBuilder.ToString();
        }

        /// <summary>
        /// Each weekday has its own localization key, in ascending order from Sunday to Saturday.
        /// The final return gives the Sunday label for a value outside the DayOfWeek range.
        /// </summary>
        public static string GetDayOfWeekString(DayOfWeek InValue)
        {
            switch (InValue)
            {
                case DayOfWeek.Sunday:
                    return Localization.Get("90172");
                case DayOfWeek.Monday:
                    return Localization.Get("90173");
                case DayOfWeek.Tuesday:
                    return Localization.Get("90174");
                case DayOfWeek.Wednesday:
                    return Localization.Get("90175");
                case DayOfWeek.Thursday:
                    return Localization.Get("90176");
                case DayOfWeek.Friday:
                    return Localization.Get("90177");
                case DayOfWeek.Saturday:
                    return Localization.Get("90178");
            }

            return Localization.Get("90172");
        }

        /// <summary>
        /// Starts from tomorrow, not today, so asking for the current weekday returns the same day
        /// one week ahead. On a Monday, Monday gives next Monday and Tuesday gives tomorrow. The
        /// time of day is carried over from DateTime.Now.
        /// </summary>
        public static DateTime GetNextWeekday(DayOfWeek day)
        {
            DateTime result = DateTime.Now.AddDays(1);
            while (result.DayOfWeek != day)
            {
                result = result.AddDays(1);
            } 

            return result;
        }

        /// <summary>
        /// Builds "&lt;title&gt; &lt;land name&gt;". The title is the localized format string under
        /// "91639" filled with InIndex + 1, so index 0 is shown as 1. Each color code is put in
        /// front of its part only when bColorFill is true and that code is not empty.
        /// </summary>
        public static string GetDominionModeLandName(int InIndex, bool bColorFill = false, string TitleColorCode = null, string LandNameColorCode = null) {
            stringBuilder.Length = 0;
            if (bColorFill && string.IsNullOrEmpty(TitleColorCode) == false) {
                stringBuilder.Append(TitleColorCode);
            }
            stringBuilder.AppendFormat(Localization.Get("91639"), InIndex + 1);
            stringBuilder.Append(" ");
            if (bColorFill && string.IsNullOrEmpty(LandNameColorCode) == false) {
                stringBuilder.Append(LandNameColorCode);
            }

            stringBuilder2.Length = 0;

            // The land name key is 91610 plus InIndex, turned back into a string: InIndex 2 reads
            // key "91612".
            stringBuilder.AppendFormat(Localization.Get((int.Parse("91610") + InIndex).ToString()));

            stringBuilder2.Length = 0;
            return stringBuilder.ToString();
        }
        
        /// <summary>
        /// Indices 1 to 6 each pick a named sprite. Every other value, including 0, negatives and
        /// anything above 6, falls back to "Antique_Midgard".
        /// </summary>
        public static string GetLandSpriteName(int InIndex)
        {
            stringBuilder.Length = 0;

            switch (InIndex)
            {
                case 1:
                    stringBuilder.Append("Antique_Jotunnheim");
                    break;
                case 2:
                    stringBuilder.Append("Antique_Cemetery");
                    break;
                case 3:
                    stringBuilder.Append("Antique_Alpheim");
                    break;
                case 4:
                    stringBuilder.Append("Antique_Muspelheim");
                    break;
                case 5:
                    stringBuilder.Append("Antique_Svartalfheim");
                    break;
                case 6:
                    stringBuilder.Append("Antique_Asgard");
                    break;
                default:
                    stringBuilder.Append("Antique_Midgard");
                    break;
            }
            
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Passing true makes GetComponentsInChildren include inactive objects, and the result also
        /// holds go's own Transform, so go and everything below it get the layer.
        /// </summary>
        public static void SetLayerRecursively(GameObject go, int layerNumber)
        {
            foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
            {
                trans.gameObject.layer = layerNumber;
            }
        }

        /// <summary>
        /// Returns the stored text as is. Unlike GetLanguage, it does not parse it or repair it.
        /// </summary>
        public static string GetLanguageNum()
        {
            return PlayerPrefs.GetString("Language", Utility.Game.DEFAULT_LANGUAGE);
        }

        /// <summary>
        /// First parses the stored preference only as a test. If parsing throws, the error is
        /// logged and the preference is reset to DEFAULT_LANGUAGE, so the parse in the switch below
        /// reads a valid number. Numbers 0 to 5 map to names; any other number, such as 9, gives
        /// "Korean", the same as 3.
        /// </summary>
        public static string GetLanguage()
        {
            try
            {
                int num = int.Parse(PlayerPrefs.GetString("Language", Utility.Game.DEFAULT_LANGUAGE));
                Debug.Log(num);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex);
                PlayerPrefs.SetString("Language", Utility.Game.DEFAULT_LANGUAGE);
            }

            switch (int.Parse(PlayerPrefs.GetString("Language", Utility.Game.DEFAULT_LANGUAGE)))
            {
                case 0:
                    return "English";
                case 1:
                    return "China";
                case 2:
                    return "Taiwan";
                case 3:
                    return "Korean";
                case 4:
                    return "Japanese";
                case 5:
                    return "Thailand";
                default:
                    return "Korean";
            }
        }

        /// <summary>
        /// Inverse of GetLanguage: a name from the same six is stored as its number. Any other
        /// name, including null, which C# sends to the default case, stores "3". So
        /// SetLanguage("Japanese") followed by GetLanguage() returns "Japanese".
        /// </summary>
        public static void SetLanguage(string lang)
        {
            string newValue = "3";
            switch (lang)
            {
                case "English":
                    newValue = "0";
                    break;
                case "China":
                    newValue = "1";
                    break;
                case "Taiwan":
                    newValue = "2";
                    break;
                case "Korean":
                    newValue = "3";
                    break;
                case "Japanese":
                    newValue = "4";
                    break;
                case "Thailand":
                    newValue = "5";
                    break;
                default:
                    newValue = "3";
                    break;
            }
            PlayerPrefs.SetString("Language", newValue);
        }

        /// <summary>
        /// Returns true only when every character falls in an allowed set: ASCII digits and
        /// letters, Hangul syllables, CJK ideographs, Thai, Hiragana or Katakana. The first
        /// character outside these, such as a space or '_', returns false. An empty string returns
        /// true, and a null string throws when Length is read.
        /// </summary>
        public static bool FilterCharacter_EnKrNumber(string strSource)
        {
            for (int i = 0, nLen = strSource.Length; i < nLen; i++)
            {
                char c = strSource[i];

                if (c >= '0' && c <= '9')
                    continue;

                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
                    continue;

                // Hangul syllable block, U+AC00 to U+D7A3.
                if (c >= 0xAC00 && c <= 0xD7A3)
                    continue;

                if (c >= 0x4E00 && c <= 0x9FA5)
                    continue;

                // Thai block, U+0E00 to U+0E7F.
                if (c >= 0x0E00 && c <= 0x0E7F)
                    continue;

                // A wider ideograph range starting at U+4200, which also contains the U+4E00 to
                // U+9FA5 range above, plus the CJK compatibility ideographs and the Kangxi
                // radicals.
                if (c >= 0x4200 && c <= 0x9FAF || c >= 0xF900 && c <= 0xFAFF || c >= 0x2F00 && c <= 0x2FDF)
                    continue;

                // Hiragana, then Katakana.
                if (c >= 0x3040 && c <= 0x309F || c >= 0x30A0 && c <= 0x30FF)
                    continue;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Quits the application whatever bResult is.
        /// </summary>
        public static void MessageBoxCallback_Exception(bool bResult)
        {
            Application.Quit();
        }

        /// <summary>
        /// Has the signature of a Unity log callback. Only LogType.Exception writes anything: the
        /// message after a "[FF0000]" tag, a newline, then the stack trace after an "[A0A0A0]" tag.
        /// The text goes into the shared stringBuilder, where the next helper that clears the
        /// builder overwrites it. Assert and all other types leave the builder untouched.
        /// </summary>
        public static void LogCallback_Exception(string condition, string stackTrace, LogType type)
        {
            switch (type)
            {
                case LogType.Exception:
                    stringBuilder.Length = 0;
                    stringBuilder.Append("[FF0000]");
                    stringBuilder.Append(condition);
                    stringBuilder.Append("\n");
                    stringBuilder.Append("[A0A0A0]");
                    stringBuilder.Append(stackTrace);
                    break;
                case LogType.Assert:
                default:
                    break;
            }
        }

        /// <summary>
        /// Formats the time left as minutes:seconds, with seconds padded to two digits. With the
        /// default 300 s, 75 s passed leaves 225 s, shown as "3:45". Past the limit the remainder
        /// is negative: 310 passed gives -10, FloorToInt(-0.1667) = -1 and -10 % 60 = -10, so the
        /// text is "-1:-10".
        /// </summary>
        public static string GetRemainedTimeFormat(int iPassedSeconds, int iPassedMaxSeconds = 300)
        {
            int remainSeconds = iPassedMaxSeconds - iPassedSeconds;

            int min = Mathf.FloorToInt(remainSeconds / 60f);
            int sec = remainSeconds % 60;

            stringBuilder.Length = 0;
            stringBuilder.AppendFormat("{0}:{1:D2}", min, sec);

            return stringBuilder.ToString();
        }
		
        /// <summary>
        /// Parses the text as an int and formats it with group separators and no decimals in the
        /// current culture, so "1234567" becomes "1,234,567" where the separator is a comma. Text
        /// that is not a number, or a value beyond int range, throws.
        /// </summary>
        public static string GetNumberDisplayFormat(string strNumber)
        {
            stringBuilder.Length = 0;
            stringBuilder.AppendFormat("{0:N0}", int.Parse(strNumber));
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Casts the key to EItemStatus and returns the localized label for keys 0 (Attack) to 9
        /// (BloodSuck). None, Max and any other value give string.Empty.
        /// </summary>
        public static string GetStatusName(int Key)
        {
            switch ((EItemStatus)Key)
            {
                case EItemStatus.Attack: return Localization.Get(Localize_Attack);
                case EItemStatus.Defence: return Localization.Get(Localize_Defence);
                case EItemStatus.HP: return Localization.Get(Localize_HP);
                case EItemStatus.Critical: return Localization.Get(Localize_Critical);
                case EItemStatus.CriticalRate: return Localization.Get(Localize_CriticalRate);
                case EItemStatus.AttackSpeed: return Localization.Get(Localize_AtkSpeed);
                case EItemStatus.HPRegen: return Localization.Get(Localize_HPRegen);
                case EItemStatus.Fightback: return Localization.Get(Localize_Fightback);
                case EItemStatus.Dodge: return Localization.Get(Localize_Dodge);
                case EItemStatus.BloodSuck: return Localization.Get(Localize_BloodSuck);
            };

            return string.Empty;
        }

        /// <summary>
        /// Returns the builder's text unchanged; an empty builder gives string.Empty.
        /// </summary>
        public static string ReplaceFilterWord(StringBuilder Data)
        {
            if (Data.Length == 0)
            {
                return string.Empty;
            }
            else
            {
                return Data.ToString();
            }
        }

        /// <summary>
        /// Returns false for null or empty input and true for any other text, without looking at
        /// its content.
        /// </summary>
        public static bool CheckFilterNickWord(string InInput)
        {
            if (string.IsNullOrEmpty(InInput))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
