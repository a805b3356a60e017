/*
 * Talks to an NCMB cloud backend for an online battle mode: sign-up, login, account takeover,
 * profile updates, finding rivals and tournament opponents, recording battle results, and reading
 * or writing profile and daily rankings. A public Call method resets the access state with
 * AccessInit, and AccessEnqueue turns the request into a queue of ACCESS_KIND steps, usually
 * starting with a TIME step. AccessStart then shows the access dialog and runs the step at the
 * head of the queue. Each step's async callback reports to AccessEnd, which dequeues and starts
 * the next step on success, or stops and hands returnData to the caller through a delayed
 * coroutine. The steps share myData, rivalData, rivalDataList, the NCMBObjects behind them, and a
 * clock synced from server timestamps. The clock also drives stamina recovery and the one-hour
 * list of recent opponents.
 */
using System.Collections;
using System.Collections.Generic;
using NCMB;
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;
using static GameSaveData;

/// <summary>
/// A single scene-wide instance owns all server access, so only one request chain runs at a time;
/// starting a new Call replaces the queue and callback of any chain still in progress.
/// </summary>
public class NiftyNetwork : SingletonCustom<NiftyNetwork>
{
    /// <summary>
    /// Client protocol version; TimeAsync compares it with the platform's version number in
    /// ServerData, and any larger server number ends the chain with OLD_VERSION.
    /// </summary>
    private int NETWORK_VERSION = 1;
    /// <summary>
    /// When set in the inspector, AccessStart skips the network entirely and reports RESULT.FALSE
    /// after one second, so failure and retry handling can be exercised.
    /// </summary>
    [SerializeField]
    private bool debugError = false;
    /// <summary>
    /// Hours added to every server time taken by StartClock, shifting the synced clock; for example
    /// 24 makes the game behave as if it were one day later.
    /// </summary>
    [SerializeField]
    private int debugAddHour = 0;

    /// <summary>
    /// Records the last request kind passed to AccessEnqueue; the switch there reads this field
    /// rather than its parameter.
    /// </summary>
    public NETWORK_KIND
        NetworkKind;

    /// <summary>
    /// Holds the arguments that a Call method receives, so the async step methods can read them
    /// later when the queue reaches their step.
    /// </summary>
    private struct ArgData
    {
        /// <summary>
        /// Profile values given to CallSignUp and written by SignUpAsync into the new UserData
        /// record.
        /// </summary>
        public struct SignUp
        {
            public string userName;
            public int kindPen;
            public int color;
            public int gender;
            public int age;
            public int subject;
            public int club;
            public int address;
            public int tactics;
            public int achieve1;
            public int achieve2;
            public int achieveLink;
            public int noBattle;

            /// <summary>
            /// Clears the fields before CallSignUp fills them; color is assigned twice here and
            /// noBattle is left as it was.
            /// </summary>
            public void Init()
            {
                userName = string.Empty;
                kindPen = 0;
                color = 0;
                gender = 0;
                age = 0;
                subject = 0;
                club = 0;
                address = 0;
                tactics = 0;
                achieve1 = 0;
                achieve2 = 0;
                achieveLink = 0;
                color = 0;
            }
        }

        public struct TakeOver
        {
            public string takeOverId;

            public void Init()
            {
                takeOverId = string.Empty;
            }
        }

        /// <summary>
        /// When true, UpdateUserDataAsync also pushes editableTime seven days past the current
        /// server time; false leaves the stored editable time alone.
        /// </summary>
        public struct UpdateUser
        {
            public bool editableTimeFlg;

            public void Init()
            {
                editableTimeFlg = true;
            }
        }

        /// <summary>
        /// True selects the current day's daily ranking, false the previous day's; both
        /// MonthToString and GetDay apply the same one-day shift.
        /// </summary>
        public struct GetDailyRanking
        {
            public bool today;

            public void Init()
            {
                today = true;
            }
        }

        /// <summary>
        /// Competition level passed to CallFindRivalCompetition; the opponent search itself
        /// branches on tournamentType, which TimeAsync sets from the clock.
        /// </summary>
        public struct FindRivalCompetition
        {
            public COMPETITION compe;

            public void Init()
            {
                compe = COMPETITION.PREFECTURAL;
            }
        }

        public SignUp signUp;
        public TakeOver takeOver;
        public UpdateUser updateUser;
        public GetDailyRanking getDailyRanking;
        public FindRivalCompetition findRivalCompetition;

        /// <summary>
        /// Resets signUp, getDailyRanking and updateUser; takeOver and findRivalCompetition are
        /// reset only by their own Call methods.
        /// </summary>
        public void Init()
        {
            signUp.Init();
            getDailyRanking.Init();
            updateUser.Init();
        }
    }

    /// <summary>
    /// Written by the Call methods and read by the step methods; the values stay in place between
    /// calls.
    /// </summary>
    private ArgData argData;

    /// <summary>
    /// Local copy of one player's server record, used for the player, the current rival, tournament
    /// opponents and daily ranking rows.
    /// </summary>
    [System.Serializable]
    public struct UserData
    {
        public string
            userId; // ユーザーＩＤ
        public string
            userName; // ユーザー名
        public USER_STATUS
            userStatus; // ユーザーステータス
        public int
            kindPen; // ペンの種類
        public int
            color; // 色
        public int
            gender; // 性別
        public int
            age; // 年齢
        public int
            subject; // 科目
        public int
            club; // 部活
        public int
            address; // 地域
        public int
            tactics; // 戦術
        public int
            achieve1; // 実績１
        public int
            achieve2; // 実績２
        public int
            achieveLink; // 実績リンク
        public int
            battleWin; // 対戦勝利数
        public int
            battleLose; // 対戦敗北数
        /// <summary>
        /// The win rate is stored as the latitude of a geo point, from 0.0 to 1.0, so
        /// FindRivalAsync can select players with a similar rate using a geo-box query; for example
        /// 3 wins and 1 loss is stored as latitude 0.75.
        /// </summary>
        public NCMBGeoPoint
            battleWinPercentage; // 対戦勝率
        public int
            battleDraw; // 対戦引き分け数
        public int
            battlePoint; // 対戦ポイント
        /// <summary>
        /// LoginAsync and TakeOverAsync reset this to 0, and FindRivalAsync only matches players
        /// whose count is below CHALLENGED_MAX.
        /// </summary>
        public int
            battleChallenged; // 対戦された回数
        /// <summary>
        /// Server time, shifted back by nine hours, after which the profile may be edited again;
        /// sign-up and UpdateUserDataAsync set it seven days ahead.
        /// </summary>
        public DateTime
            editableTime; // 編集可能時間
        public DateTime
            loginTime; // ログイン時刻
        public PLATFORM
            platform; // プラットフォーム
        public int
            noBattle; // 対戦拒否

        /// <summary>
        /// Copies a UserData record into this struct; the id comes from the record's ObjectId. A
        /// key missing from the record leaves that field with whatever it held before, so reusing a
        /// slot can leave stale values from an earlier player.
        /// </summary>
        public void Init(NCMBObject user)
        {
            userId = user.ObjectId;

            if (user.ContainsKey(FIELD_USER_NAME))
            {
                userName = Convert.ToString(user[FIELD_USER_NAME]);
            }

            if (user.ContainsKey(FIELD_USER_STATUS))
            {
                userStatus = (USER_STATUS)Convert.ToInt32(user[FIELD_USER_STATUS]);
            }

            if (user.ContainsKey(FIELD_KIND_PEN))
            {
                kindPen = Convert.ToInt32(user[FIELD_KIND_PEN]);
            }

            if (user.ContainsKey(FIELD_COLOR))
            {
                color = Convert.ToInt32(user[FIELD_COLOR]);
            }

            if (user.ContainsKey(FIELD_GENDER))
            {
                gender = Convert.ToInt32(user[FIELD_GENDER]);
            }

            if (user.ContainsKey(FIELD_AGE))
            {
                age = Convert.ToInt32(user[FIELD_AGE]);
            }

            if (user.ContainsKey(FIELD_SUBJECT))
            {
                subject = Convert.ToInt32(user[FIELD_SUBJECT]);
            }

            if (user.ContainsKey(FIELD_CLUB))
            {
                club = Convert.ToInt32(user[FIELD_CLUB]);
            }

            if (user.ContainsKey(FIELD_ADDRESS))
            {
                address = Convert.ToInt32(user[FIELD_ADDRESS]);
            }

            if (user.ContainsKey(FIELD_TACTICS))
            {
                tactics = Convert.ToInt32(user[FIELD_TACTICS]);
            }

            if (user.ContainsKey(FIELD_ACHIEVE1))
            {
                achieve1 = Convert.ToInt32(user[FIELD_ACHIEVE1]);
            }

            if (user.ContainsKey(FIELD_ACHIEVE2))
            {
                achieve2 = Convert.ToInt32(user[FIELD_ACHIEVE2]);
            }

            if (user.ContainsKey(FIELD_ACHIEVE_LINK))
            {
                achieveLink = Convert.ToInt32(user[FIELD_ACHIEVE_LINK]);
            }

            if (user.ContainsKey(FIELD_BATTLE_WIN))
            {
                battleWin = Convert.ToInt32(user[FIELD_BATTLE_WIN]);
            }

            if (user.ContainsKey(FIELD_BATTLE_LOSE))
            {
                battleLose = Convert.ToInt32(user[FIELD_BATTLE_LOSE]);
            }

            // The value is cast directly, so this field must hold a geo point on the server; a
            // different type throws InvalidCastException.
            if (user.ContainsKey(FIELD_WIN_PERCENTAGE))
            {
                battleWinPercentage = (NCMBGeoPoint)user[FIELD_WIN_PERCENTAGE];
            }

            if (user.ContainsKey(FIELD_BATTLE_CHALLENGED))
            {
                battleChallenged = Convert.ToInt32(user[FIELD_BATTLE_CHALLENGED]);
            }

            if (user.ContainsKey(FIELD_EDITABLE_TIME))
            {
                editableTime = Convert.ToDateTime(user[FIELD_EDITABLE_TIME]);
            }

            if (user.ContainsKey(FIELD_LOGIN_TIME))
            {
                loginTime = Convert.ToDateTime(user[FIELD_LOGIN_TIME]);
            }

            if (user.ContainsKey(FIELD_PLATFORM))
            {
                platform = (PLATFORM)Convert.ToInt32(user[FIELD_PLATFORM]);
            }

            // The color field is read a second time here; the result is the same as the earlier
            // read.
            if (user.ContainsKey(FIELD_COLOR))
            {
                color = Convert.ToInt32(user[FIELD_COLOR]);
            }

            if (user.ContainsKey(FIELD_NO_BATTLE))
            {
                noBattle = Convert.ToInt32(user[FIELD_NO_BATTLE]);
            }
        }

        /// <summary>
        /// Loads a DailyRanking record, whose own ObjectId is not the player's id, so the id is
        /// read from its userId field instead. Unlike Init it does not read noBattle.
        /// </summary>
        public void InitRanking(NCMBObject user)
        {
            if (user.ContainsKey(FIELD_USER_ID))
            {
                userId = Convert.ToString(user[FIELD_USER_ID]);
            }

            if (user.ContainsKey(FIELD_USER_NAME))
            {
                userName = Convert.ToString(user[FIELD_USER_NAME]);
            }

            if (user.ContainsKey(FIELD_USER_STATUS))
            {
                userStatus = (USER_STATUS)Convert.ToInt32(user[FIELD_USER_STATUS]);
            }

            if (user.ContainsKey(FIELD_KIND_PEN))
            {
                kindPen = Convert.ToInt32(user[FIELD_KIND_PEN]);
            }

            if (user.ContainsKey(FIELD_COLOR))
            {
                color = Convert.ToInt32(user[FIELD_COLOR]);
            }

            if (user.ContainsKey(FIELD_GENDER))
            {
                gender = Convert.ToInt32(user[FIELD_GENDER]);
            }

            if (user.ContainsKey(FIELD_AGE))
            {
                age = Convert.ToInt32(user[FIELD_AGE]);
            }

            if (user.ContainsKey(FIELD_SUBJECT))
            {
                subject = Convert.ToInt32(user[FIELD_SUBJECT]);
            }

            if (user.ContainsKey(FIELD_CLUB))
            {
                club = Convert.ToInt32(user[FIELD_CLUB]);
            }

            if (user.ContainsKey(FIELD_ADDRESS))
            {
                address = Convert.ToInt32(user[FIELD_ADDRESS]);
            }

            if (user.ContainsKey(FIELD_TACTICS))
            {
                tactics = Convert.ToInt32(user[FIELD_TACTICS]);
            }

            if (user.ContainsKey(FIELD_ACHIEVE1))
            {
                achieve1 = Convert.ToInt32(user[FIELD_ACHIEVE1]);
            }

            if (user.ContainsKey(FIELD_ACHIEVE2))
            {
                achieve2 = Convert.ToInt32(user[FIELD_ACHIEVE2]);
            }

            if (user.ContainsKey(FIELD_ACHIEVE_LINK))
            {
                achieveLink = Convert.ToInt32(user[FIELD_ACHIEVE_LINK]);
            }

            if (user.ContainsKey(FIELD_BATTLE_WIN))
            {
                battleWin = Convert.ToInt32(user[FIELD_BATTLE_WIN]);
            }

            if (user.ContainsKey(FIELD_BATTLE_LOSE))
            {
                battleLose = Convert.ToInt32(user[FIELD_BATTLE_LOSE]);
            }

            if (user.ContainsKey(FIELD_WIN_PERCENTAGE))
            {
                battleWinPercentage = (NCMBGeoPoint)user[FIELD_WIN_PERCENTAGE];
            }

            if (user.ContainsKey(FIELD_BATTLE_CHALLENGED))
            {
                battleChallenged = Convert.ToInt32(user[FIELD_BATTLE_CHALLENGED]);
            }

            if (user.ContainsKey(FIELD_EDITABLE_TIME))
            {
                editableTime = Convert.ToDateTime(user[FIELD_EDITABLE_TIME]);
            }

            if (user.ContainsKey(FIELD_LOGIN_TIME))
            {
                loginTime = Convert.ToDateTime(user[FIELD_LOGIN_TIME]);
            }

            if (user.ContainsKey(FIELD_PLATFORM))
            {
                platform = (PLATFORM)Convert.ToInt32(user[FIELD_PLATFORM]);
            }
        }
    }

    /// <summary>
    /// The player's data, filled by sign-up, login or takeover, and kept in step with myObject.
    /// </summary>
    public UserData
        myData;
    /// <summary>
    /// The opponent chosen by FindRivalAsync; BattleRivalResultAsync and SendRivalDailyRankingAsync
    /// update and report it.
    /// </summary>
    public UserData
        rivalData;
    /// <summary>
    /// Eight slots sized in Awake; the regional and national searches fill indexes 0 to 6, and the
    /// prefectural search fills seven or all eight.
    /// </summary>
    public UserData[]
        rivalDataList;

    /// <summary>
    /// One bar of a profile ranking: index is the row in the matching NetworkFieldList table, and
    /// count is that row's server counter.
    /// </summary>
    public struct ProfileData
    {
        public int
            index; // 解析項目
        public int
            count; // 解析回数

        public void Init(int _index, int _count)
        {
            index = _index;
            count = _count;
        }
    }

    /// <summary>
    /// What every callback receives: the final RESULT, plus whatever server info or ranking the
    /// chain loaded. It is a struct, so each callback gets a copy, but the arrays inside it are
    /// shared with this object.
    /// </summary>
    public struct ReturnData
    {
        public RESULT
            result;
        public ServerData
            serverData;
        public ProfileRanking
            profileRanking;
        public DailyRanking
            dailyRanking;

        /// <summary>
        /// Announcement and control values read from the single ServerData row by TimeAsync.
        /// </summary>
        public struct ServerData
        {
            public int
                version; // アップデート
            public string
                message; // 告知
            public SERVER_STATUS
                status; // ステータス
            public int
                appNum; // 広告表示回数
            public int
                appTextNum; // 広告文表示回数

            /// <summary>
            /// version starts at 1 so it matches NETWORK_VERSION until the server reports
            /// otherwise.
            /// </summary>
            public void Init()
            {
                version = 1;
                message = string.Empty;
                status = SERVER_STATUS.NORMAL;
                appNum = 0;
                appTextNum = 0;
            }
        }

        /// <summary>
        /// Rows sorted by count for each profile category, with each category's total count for
        /// computing shares.
        /// </summary>
        public struct ProfileRanking
        {
            public ProfileData[]
                addressRankArray;
            public ProfileData[]
                subjectRankArray;
            public ProfileData[]
                clubRankArray;
            public int
                addressRankAll;
            public int
                subjectRankAll;
            public int
                clubRankAll;

            /// <summary>
            /// Each array has one slot per row of the matching NetworkFieldList table, so it lines
            /// up with the server's per-row counters.
            /// </summary>
            public void Init()
            {
                addressRankArray = new ProfileData[NetworkFieldList.AddressList.GetLength(0)];
                subjectRankArray = new ProfileData[NetworkFieldList.SubjectList.GetLength(0)];
                clubRankArray = new ProfileData[NetworkFieldList.ClubList.GetLength(0)];
                addressRankAll = 0;
                subjectRankAll = 0;
                clubRankAll = 0;
            }
        }

        /// <summary>
        /// Rows for one day's ranking in the order the query returned them, highest day count
        /// first.
        /// </summary>
        public struct DailyRanking
        {
            public UserData[] rankArray;

            public void Init(int _count)
            {
                rankArray = new UserData[_count];
            }
        }

        /// <summary>
        /// Resets result to FALSE, so a chain that ends without setting a result still reports
        /// failure, and restores default server data.
        /// </summary>
        public void Init()
        {
            result = RESULT.FALSE;
            serverData.Init();
        }
    }

    /// <summary>
    /// Shared by all steps of a chain and returned by value through callbackData when the chain
    /// finishes.
    /// </summary>
    private ReturnData
        returnData;

    /// <summary>
    /// The game's notion of the current time: a server timestamp taken at a sync point and advanced
    /// locally by Unity's Time.time, so the device clock is not used.
    /// </summary>
    public struct Clock
    {
        /// <summary>
        /// Tracks stamina recovery: one point comes back for each healTimeSpan since startHealTime
        /// while startHealFlg is set.
        /// </summary>
        public struct StaminaClock
        {
            public TimeSpan
                healTimeSpan; // 回復スパン
            public DateTime
                startHealTime; // 回復開始時刻
            public bool
                startHealFlg; // 回復開始フラグ

            public void Init()
            {
                // One stamina point every ten minutes; StaminaHeal and StaminaWaitingTime both
                // divide by or subtract this span.
                healTimeSpan = new TimeSpan(0, 10, 0);
                startHealTime = default(DateTime);
                startHealFlg = false;
            }
        }

        /// <summary>
        /// startClockTime is the server time at the last sync, and startRealTime is the Time.time
        /// at that moment; FixedUpdate derives clockTime from the two while startClockFlg is set.
        /// </summary>
        public bool
            startClockFlg;
        public DateTime
            clockTime;
        public DateTime
            startClockTime;
        public float
            startRealTime;
        public StaminaClock
            staminaClock;

        public void Init()
        {
            startClockFlg = false;
            // Until the first sync, clockTime is the device's local time.
            clockTime = DateTime.Now;
            startClockTime = default(DateTime);
            startRealTime = 0.0f;
            staminaClock.Init();
        }
    }

    private Clock
        clock;

    /// <summary>
    /// Upper bound, exclusive, on battleChallenged for players FindRivalAsync may match.
    /// </summary>
    public const int
        CHALLENGED_MAX = 20;

    private const string
        DEFAULT_USER_ID = "none";

    /// <summary>
    /// PlayerPrefs keys for the locally persisted account id, takeover code, sign-up flag, stamina
    /// start time and the opponent and tournament lists.
    /// </summary>
    public const string
        DEFINE_SIGN_UP = "DEFINE_SIGN_UP";
    public const string
        DEFINE_USER_ID = "DEFINE_USER_ID";
    public const string
        DEFINE_CREATOR_ID = "DEFINE_CREATOR_ID";
    public const string
        DEFINE_TAKEOVER_ID = "DEFINE_TAKEOVER_ID";
    public const string
        DEFINE_STAGE_ID_LIST = "DEFINE_STAGE_ID_LIST";
    public const string
        DEFINE_USER_NAME = "DEFINE_USER_NAME";
    public const string
        DEFINE_USER_ADDRESS = "DEFINE_USER_ADDRESS";
    public const string
        DEFINE_START_HEAL_TIME = "DEFINE_START_HEAL_TIME";
    public const string
        DEFINE_BATTLE_ID_LIST = "DEFINE_BATTLE_ID_LIST";
    public const string
        DEFINE_BATTLE_TIME_LIST = "DEFINE_BATTLE_TIME_LIST";
    public const string
        DEFINE_FAVORITE_ID_LIST = "DEFINE_FAVORITE_ID_LIST";
    public const string
        DEFINE_TOURNAMENT_ID_LIST = "DEFINE_TOURNAMENT_ID_LIST";
    public const string
        DEFINE_MY_RANK_DATA = "DEFINE_MY_RANK_DATA";

    /// <summary>
    /// Column names in the NCMB data stores; UserData, DailyRanking and ProfileRanking records
    /// share these names where they hold the same values.
    /// </summary>
    public const string
        FIELD_OBJECT_ID = "objectId";
    public const string
        FIELD_USER_ID = "userId";
    public const string
        FIELD_CREATOR_ID = "creatorId";
    public const string
        FIELD_USER_NAME = "userName";
    public const string
        FIELD_TAKEOVER_ID = "takeoverId";
    public const string
        FIELD_USER_STATUS = "userStatus";
    public const string
        FIELD_KIND_PEN = "kindPen";
    /// <summary>
    /// The pen color is stored under a column whose name differs from the constant's.
    /// </summary>
    public const string
        FIELD_COLOR = "penColor";
    public const string
        FIELD_GENDER = "gender";
    public const string
        FIELD_AGE = "age";
    public const string
        FIELD_SUBJECT = "subject";
    public const string
        FIELD_CLUB = "club";
    public const string
        FIELD_ADDRESS = "address";
    public const string
        FIELD_TACTICS = "tactics";
    public const string
        FIELD_ACHIEVE1 = "achieve1";
    public const string
        FIELD_ACHIEVE2 = "achieve2";
    public const string
        FIELD_ACHIEVE_LINK = "achieveLink";
    public const string
        FIELD_BATTLE_WIN = "battleWin";
    public const string
        FIELD_BATTLE_LOSE = "battleLose";
    public const string
        FIELD_WIN_PERCENTAGE = "battleWinPercentage";
    public const string
        FIELD_BATTLE_CHALLENGED = "battleChallenged";
    public const string
        FIELD_EDITABLE_TIME = "editableTime";
    public const string
        FIELD_LOGIN_TIME = "loginTime";
    public const string
        FIELD_PLATFORM = "platform";
    public const string
        FIELD_NO_BATTLE = "noBattle";
    public const string
        FIELD_STAGE_NAME = "stageName";
    public const string
        FIELD_STAGE_STATUS = "stageStatus";
    public const string
        FIELD_STAGE_INDEX = "stageIndex";
    public const string
        FIELD_PLAY_NUM = "playNum";
    public const string
        FIELD_STROKE_RATE = "strokeRate";
    public const string
        FIELD_PER_BREAK_NUM = "perBreakNum";
    public const string
        FIELD_PER_BREAK_RATE = "perBreakRate";
    public const string
        FIELD_STAGE_DATA = "stageData";
    public const string
        FIELD_FAVORITE = "favorite";
    public const string
        FIELD_GIMMICK = "gimmick";
    public const string
        FIELD_CREATE_TIME = "createTime";
    public const string
        FIELD_GEO_POINT = "geoPoint";
    public const string
        FIELD_DAY = "day";
    public const string
        FIELD_MONTH = "month";
    public const string
        FIELD_COUNTRY = "country";

    /// <summary>
    /// Receives returnData once when the chain ends; it is replaced by every AccessInit.
    /// </summary>
    private CallBackData
        callbackData;

    /// <summary>
    /// Pending steps of the current chain; the head is the step in progress, and it is removed only
    /// after that step succeeds.
    /// </summary>
    public Queue<ACCESS_KIND>
        AccessQueue = new Queue<ACCESS_KIND>();

    /// <summary>
    /// Server ObjectId of this player's UserData record, stored under DEFINE_USER_ID; LoginAsync
    /// looks the record up by it.
    /// </summary>
    private string userId = string.Empty;
    /// <summary>
    /// Ten-character code created once per install in Awake; it is stored in the player's record,
    /// and entering it on another device lets TakeOverAsync claim the account.
    /// </summary>
    private string takeoverId = string.Empty;
    /// <summary>
    /// Set by TimeAsync after each clock sync; MAX means no tournament opponents are needed, and
    /// FindRivalCompetitionAsync then succeeds without a query.
    /// </summary>
    private TournamentType tournamentType = TournamentType.MAX;
    /// <summary>
    /// Latest server time, already shifted by nine hours and debugAddHour; values written to the
    /// server subtract the nine hours again.
    /// </summary>
    DateTime serverTime = default(DateTime);

    public List<string>
        stageIdList;
    /// <summary>
    /// Seconds since AccessInit, accumulated in FixedUpdate while accessFlg is set; _CallbackData
    /// uses it to give every access at least one second.
    /// </summary>
    private float
        accessWaitTime;
    /// <summary>
    /// Passed inverted to the access dialog's Show; CallFindRival sets it to false and the other
    /// Call methods set it to true.
    /// </summary>
    public bool popNativeAd = false;
    /// <summary>
    /// Outcome given to CallBattleResult; it decides which counters and rankings the battle steps
    /// update.
    /// </summary>
    private BATTLE_RESULT battleResult = BATTLE_RESULT.DRAW;
    /// <summary>
    /// Ids of recent opponents and the clock time of each battle, kept at matching indexes;
    /// TimeAsync drops pairs older than one hour, and FindRivalAsync excludes the remaining ids.
    /// </summary>
    private List<string> battleIdList = new List<string>();
    private List<DateTime> battleTimeList = new List<DateTime>();
    public List<string> favoriteStageList = new List<string>();
    /// <summary>
    /// Ids of the current tournament opponents; the regional and national searches also exclude
    /// them so the same player is not picked twice.
    /// </summary>
    private List<string> tournamentIdList = new List<string>();
    /// <summary>
    /// Seven address codes chosen by SearchRivalList, one for each regional opponent query.
    /// </summary>
    private List<int> searchList = new List<int>();

    /// <summary>
    /// Server objects behind myData and rivalData; steps change them and call SaveAsync, so a
    /// battle or update step needs them loaded first by login, sign-up, takeover or FindRivalAsync.
    /// </summary>
    private NCMBObject myObject;
    private NCMBObject rivalObject;
    private NCMBObject findStageObject;
    public List<NCMBObject> findStageObjectList;

    /// <summary>
    /// True from AccessInit until _CallbackData hands over the result; GetAccessFlg lets other code
    /// see that a chain is running.
    /// </summary>
    private bool accessFlg;
    /// <summary>
    /// Enabled while a step is being started and disabled again at the end of AccessEnd and in
    /// Awake.
    /// </summary>
    [SerializeField] private NCMBSettings ncmbSettings;
    [SerializeField] private OnlineAccessDialog accessDialog;

    /// <summary>
    /// The eight groups together hold the address codes 0 to 46, each code exactly once; CheckArea
    /// maps a code to its group, and the opponent searches use the groups to pick addresses.
    /// </summary>
    int[] touhoku = new int[7]
    {
        0,
        1,
        2,
        3,
        4,
        5,
        6
    };

    int[] kantou = new int[8]
    {
        7,
        8,
        9,
        10,
        11,
        12,
        13,
        18
    };

    int[] hokusinetu = new int[5]
    {
        15,
        16,
        17,
        19,
        14
    };

    int[] toukai = new int[4]
    {
        22,
        20,
        23,
        21
    };

    int[] kinki = new int[6]
    {
        26,
        25,
        27,
        28,
        24,
        29
    };

    int[] tyugoku = new int[5]
    {
        30,
        31,
        32,
        33,
        34
    };

    int[] sikoku = new int[4]
    {
        35,
        36,
        37,
        38
    };

    int[] kyusyu = new int[8]
    {
        39,
        40,
        41,
        42,
        43,
        44,
        45,
        46
    };

    /// <summary>
    /// Creates the takeover code on first run, restores the account id and the saved lists, and
    /// sets the platform that sign-up writes to the server.
    /// </summary>
    public void Awake()
    {
        // An empty stored code means a first run, so a new ten-character code is generated and
        // saved before it is read back below.
        if (PlayerPrefs.GetString(DEFINE_TAKEOVER_ID, string.Empty) == string.Empty)
        {
            takeoverId = GenerateId(10);
            PlayerPrefs.SetString(DEFINE_TAKEOVER_ID, takeoverId);
            PlayerPrefs.Save();
        }

        userId = PlayerPrefs.GetString(DEFINE_USER_ID, string.Empty);
        takeoverId = PlayerPrefs.GetString(DEFINE_TAKEOVER_ID, string.Empty);

        myData = new UserData();
        rivalData = new UserData();
        // Eight rival slots; DummyData compares names against every slot, including ones left from
        // an earlier search.
        rivalDataList = new UserData[8];
        myObject = null;
        rivalObject = null;
        findStageObject = null;
        findStageObjectList = new List<NCMBObject>();

        // Any platform other than Android or iPhone is stored as OTHER; TimeAsync reads the
        // Android server fields for these as well.
        if (Application.platform == RuntimePlatform.Android)
        {
            myData.platform = PLATFORM.ANDROID;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            myData.platform = PLATFORM.iOS;
        }
        else
        {
            myData.platform = PLATFORM.OTHER;
        }

        // argData, returnData and the clock are reset before any Call method can run.
        argData.Init();
        returnData.Init();
        clock.Init();
        battleIdList = PlayerPrefsUtility.LoadList<string>(DEFINE_BATTLE_ID_LIST);
        battleTimeList = PlayerPrefsUtility.LoadList<DateTime>(DEFINE_BATTLE_TIME_LIST);
        favoriteStageList = PlayerPrefsUtility.LoadList<string>(DEFINE_FAVORITE_ID_LIST);
        
        // Starts disabled; AccessStart enables it when a step is about to run.
        ncmbSettings.enabled = false;
    }

    /// <summary>
    /// Clears the stamina start time to its sentinel value and replaces the local account id with a
    /// random twenty-character id; no server record is created, so LoginAsync will not find a
    /// matching record for it.
    /// </summary>
    public void DataReset()
    {
        PlayerPrefs.SetInt(DEFINE_SIGN_UP, 0);
        PlayerPrefs.SetString(DEFINE_START_HEAL_TIME, new DateTime().ToString());
        userId = GenerateId(20);
        PlayerPrefs.SetString(DEFINE_USER_ID, userId);
        PlayerPrefs.SetInt(DEFINE_SIGN_UP, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Runs the local clock forward from the last sync point and times the current access.
    /// </summary>
    void FixedUpdate()
    {
        if (clock.startClockFlg)
        {
            // Example: synced at 12:00:00 server time when Time.time was 50; at Time.time 110 the
            // clock reads 12:01:00.
            clock.clockTime =
                clock.startClockTime.AddSeconds(Time.time - clock.startRealTime);
        }

        if (accessFlg)
        {
            // Within FixedUpdate, Time.deltaTime is the fixed step, so this adds the fixed step
            // once per physics tick.
            accessWaitTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Builds the step list for a request; most kinds run TIME first so the version check and clock
    /// sync happen before the real work.
    /// </summary>
    void AccessEnqueue(NETWORK_KIND kind)
    {
        NetworkKind = kind;

        switch (NetworkKind)
        {
            case NETWORK_KIND.TIME:
                AccessQueue.Enqueue(ACCESS_KIND.TIME);
                break;
            case NETWORK_KIND.SIGN_UP:
                AccessQueue.Enqueue(ACCESS_KIND.TIME);
                AccessQueue.Enqueue(ACCESS_KIND.SIGN_UP);
                break;
            case NETWORK_KIND.LOGIN:
                AccessQueue.Enqueue(ACCESS_KIND.TIME);
                AccessQueue.Enqueue(ACCESS_KIND.LOGIN);
                break;
            case NETWORK_KIND.TAKE_OVER:
                AccessQueue.Enqueue(ACCESS_KIND.TIME);
                AccessQueue.Enqueue(ACCESS_KIND.TAKE_OVER);
                break;
            case NETWORK_KIND.UPDATE_USER_DATA:
                AccessQueue.Enqueue(ACCESS_KIND.TIME);
                AccessQueue.Enqueue(ACCESS_KIND.UPDATE_USER_DATA);
                break;
            // FIND_RIVAL has no TIME step, so it relies on the clock and recent-opponent list from
            // an earlier sync.
            case NETWORK_KIND.FIND_RIVAL:
                AccessQueue.Enqueue(ACCESS_KIND.FIND_RIVAL);
                break;
            // The LOGIN step reloads myData, so tournament searches use the player's current
            // address.
            case NETWORK_KIND.FIND_RIVAL_COMPETITION:
                AccessQueue.Enqueue(ACCESS_KIND.TIME);
                AccessQueue.Enqueue(ACCESS_KIND.LOGIN);
                AccessQueue.Enqueue(ACCESS_KIND.FIND_RIVAL_COMPETITION);
                break;
            // Both players' records are updated first. The daily ranking goes to the winner, or to
            // both players on a draw, and the profile ranking is sent last, because it reads the
            // updated myData or rivalData.
            case NETWORK_KIND.BATTLE_RESULT:
                AccessQueue.Enqueue(ACCESS_KIND.BATTLE_MY_RESULT);
                AccessQueue.Enqueue(ACCESS_KIND.BATTLE_RIVAL_RESULT);
                if (battleResult == BATTLE_RESULT.WIN)
                {
                    AccessQueue.Enqueue(ACCESS_KIND.SEND_MY_DAILY_RANKING);
                }
                else if (battleResult == BATTLE_RESULT.LOSE)
                {
                    AccessQueue.Enqueue(ACCESS_KIND.SEND_RIVAL_DAILY_RANKING);
                }
                else if (battleResult == BATTLE_RESULT.DRAW)
                {
                    AccessQueue.Enqueue(ACCESS_KIND.SEND_MY_DAILY_RANKING);
                    AccessQueue.Enqueue(ACCESS_KIND.SEND_RIVAL_DAILY_RANKING);
                }
                AccessQueue.Enqueue(ACCESS_KIND.SEND_PROFILE_RANKING);
                break;
            case NETWORK_KIND.GET_PROFILE_RANKING:
                AccessQueue.Enqueue(ACCESS_KIND.GET_PROFILE_RANKING);
                break;
            case NETWORK_KIND.GET_DAILY_RANKING:
                AccessQueue.Enqueue(ACCESS_KIND.GET_DAILY_RANKING);
                break;
        }

        // Logs the queued steps, one per line, for debugging.
        var array = AccessQueue.ToArray();
        string text = string.Empty;
        for (int i = 0; i < AccessQueue.Count; i++)
        {
            text += array[i] + "\n";
        }
        Debug.Log(text);
    }

    /// <summary>
    /// Fakes a failed access after one second when debugError is set.
    /// </summary>
    IEnumerator _DebugError()
    {
        yield return new WaitForSeconds(1.0f);
        AccessEnd(RESULT.FALSE);
    }

    /// <summary>
    /// Entry point for running the head step, used both for a new chain and for each following
    /// step; the dialog is shown only if it is not already open, so it stays up across the steps of
    /// a chain.
    /// </summary>
    void AccessStart()
    {
        if (debugError)
        {
            StartCoroutine(_DebugError());
            return;
        }

        ncmbSettings.enabled = true;
        // The dialog reference is looked up in the scene if it was not set in the inspector or has
        // since been destroyed.
        if (accessDialog == null)
        {
            accessDialog = FindObjectOfType<OnlineAccessDialog>();
        }
        if (! accessDialog.IsShow())
        {
            accessDialog.Show(! popNativeAd);
        }

        StartAccess();
    }

    /// <summary>
    /// Maps the head of the queue to its async method; each of those methods must finish by calling
    /// AccessEnd, or the chain stalls.
    /// </summary>
    void StartAccess()
    {
        // Peek throws InvalidOperationException on an empty queue, so this must only run while a
        // step is pending.
        switch (AccessPeek())
        {
            case ACCESS_KIND.TIME:
                TimeAsync();
                break;
            case ACCESS_KIND.SIGN_UP:
                SignUpAsync();
                break;
            case ACCESS_KIND.LOGIN:
                LoginAsync();
                break;
            case ACCESS_KIND.TAKE_OVER:
                TakeOverAsync();
                break;
            case ACCESS_KIND.UPDATE_USER_DATA:
                UpdateUserDataAsync();
                break;
            case ACCESS_KIND.FIND_RIVAL:
                FindRivalAsync();
                break;
            case ACCESS_KIND.FIND_RIVAL_COMPETITION:
                FindRivalCompetitionAsync();
                break;
            case ACCESS_KIND.BATTLE_MY_RESULT:
                BattleMyResultAsync();
                break;
            case ACCESS_KIND.BATTLE_RIVAL_RESULT:
                BattleRivalResultAsync();
                break;
            case ACCESS_KIND.SEND_PROFILE_RANKING:
                SendProfileRankingAsync();
                break;
            case ACCESS_KIND.GET_PROFILE_RANKING:
                GetProfileRankingAsync();
                break;
            case ACCESS_KIND.SEND_MY_DAILY_RANKING:
                SendMyDailyRankingAsync();
                break;
            case ACCESS_KIND.SEND_RIVAL_DAILY_RANKING:
                SendRivalDailyRankingAsync();
                break;
            case ACCESS_KIND.GET_DAILY_RANKING:
                GetDailyRankingAsync();
                break;
        }
    }

    /// <summary>
    /// Because RESULT.FALSE leaves the queue untouched, retrying restarts from the step that
    /// failed, not from the beginning.
    /// </summary>
    public void Retry()
    {
        AccessStart();
    }

    /// <summary>
    /// Every Call method runs this first: it drops any leftover steps, stores the new callback and
    /// restarts the access timer.
    /// </summary>
    public void AccessInit(CallBackData _callback)
    {
        AccessQueue = new Queue<ACCESS_KIND>();
        callbackData = _callback;
        accessFlg = true;
        accessWaitTime = 0.0f;
    }

    public ACCESS_KIND AccessPeek()
    {
        return AccessQueue.Peek();
    }

    /// <summary>
    /// Empties the queue so no later step runs; TimeAsync uses it before reporting a blocking
    /// server status.
    /// </summary>
    public void AccessSuspend()
    {
        AccessQueue = new Queue<ACCESS_KIND>();
    }

    /// <summary>
    /// Stores the result and decides whether the chain continues. SUCCESS removes the finished step
    /// and starts the next, or reports if none is left. FALSE, SERVER_STOP and OLD_VERSION report
    /// at once and keep the queue for Retry. NOT_FOUND clears the queue first.
    /// </summary>
    public void AccessEnd(RESULT _result)
    {
        returnData.result = _result;

        if (_result == RESULT.OLD_VERSION)
        {
            CallbackData();
        }

        // TimeAsync empties the queue before reporting SERVER_INFO, so this normally reports
        // immediately, and the caller has to start the request again after showing the notice.
        if (_result == RESULT.SERVER_INFO)
        {
            if (AccessQueue.Count > 0)
            {
                AccessQueue.Dequeue();
            }

            if (AccessQueue.Count > 0)
            {
                AccessStart();
            }
            else
            {
                CallbackData();
            }
        }

        if (_result == RESULT.SERVER_STOP)
        {
            CallbackData();
        }

        // A takeover code with no matching record cannot succeed on retry, so the remaining steps
        // are dropped.
        if (_result == RESULT.NOT_FOUND)
        {
            AccessQueue = new Queue<ACCESS_KIND>();
            CallbackData();
        }

        if (_result == RESULT.FALSE)
        {
            CallbackData();
        }

        if (_result == RESULT.SUCCESS)
        {
            if (AccessQueue.Count > 0)
            {
                AccessQueue.Dequeue();
            }

            if (AccessQueue.Count > 0)
            {
                AccessStart();
            }
            else
            {
                CallbackData();
            }
        }

        // Runs after the next step has already been started when the chain continues.
        ncmbSettings.enabled = false;
    }

    public void CallbackData()
    {
        StartCoroutine(_CallbackData());
    }

    /// <summary>
    /// Delays the handover so the dialog never flashes: the access as a whole lasts at least one
    /// second, and an open dialog stays up for at least three. Example: an access finished in 0.4 s
    /// waits 0.6 s; if the dialog has then been shown for 1.0 s, it waits 2.0 s more.
    /// </summary>
    IEnumerator _CallbackData()
    {
        float waitTime = 1.0f - accessWaitTime;
        if (waitTime > 0.0f)
        {
            yield return new WaitForSeconds(waitTime);
        }

        if (accessDialog == null)
        {
            accessDialog = FindObjectOfType<OnlineAccessDialog>();
        }
        if (accessDialog != null && accessDialog.IsShow() && accessDialog.GetShowTime() < 3.0f)
        {
            yield return new WaitForSeconds(3.0f - accessDialog.GetShowTime());
        }

        // The flag is cleared before the callback because the callback may start another request,
        // and AccessInit sets the flag again in that case.
        accessFlg = false;
        callbackData(returnData);

        // If the callback started a new chain, the dialog stays open for it; otherwise it is
        // hidden.
        if (! accessFlg)
        {
            accessDialog.Hide();
        }
    }

    /// <summary>
    /// Each Call method follows the same order: AccessInit, set the ad flag and store arguments in
    /// argData, enqueue, then start.
    /// </summary>
    public void CallTime(CallBackData _callback)
    {
        AccessInit(_callback);
        popNativeAd = true;
        AccessEnqueue(NETWORK_KIND.TIME);
        AccessStart();
    }

    public void CallSignUp(string _user_name, int _kind_pen, int _color, int _gender, int _age, int _subject,
        int _club, int _address, int _tactics, int _achieve1, int _achieve2, int _achieveLink, int _noBattle, CallBackData _callback)
    {
        AccessInit(_callback);
        popNativeAd = true;
        // Stored here because SignUpAsync runs only after the TIME step has finished.
        argData.signUp.Init();
        argData.signUp.userName = _user_name;
        argData.signUp.kindPen = _kind_pen;
        argData.signUp.color = _color;
        argData.signUp.gender = _gender;
        argData.signUp.age = _age;
        argData.signUp.subject = _subject;
        argData.signUp.club = _club;
        argData.signUp.address = _address;
        argData.signUp.tactics = _tactics;
        argData.signUp.achieve1 = _achieve1;
        argData.signUp.achieve2 = _achieve2;
        argData.signUp.achieveLink = _achieveLink;
        argData.signUp.noBattle = _noBattle;
        AccessEnqueue(NETWORK_KIND.SIGN_UP);
        AccessStart();
    }

    public void CallLogin(CallBackData _callback)
    {
        AccessInit(_callback);
        popNativeAd = true;
        AccessEnqueue(NETWORK_KIND.LOGIN);
        AccessStart();
    }

    public void CallTakeOver(string _take_over_id, CallBackData _callback)
    {
        AccessInit(_callback);
        popNativeAd = true;
        argData.takeOver.Init();
        argData.takeOver.takeOverId = _take_over_id;
        AccessEnqueue(NETWORK_KIND.TAKE_OVER);
        AccessStart();
    }

    public void CallUpdateUserData(bool _editableTimeFlg, CallBackData _callback)
    {
        AccessInit(_callback);
        popNativeAd = true;
        argData.updateUser.Init();
        argData.updateUser.editableTimeFlg = _editableTimeFlg;
        AccessEnqueue(NETWORK_KIND.UPDATE_USER_DATA);
        AccessStart();
    }

    public void CallFindRival(CallBackData _callback)
    {
        AccessInit(_callback);
        popNativeAd = false;
        AccessEnqueue(NETWORK_KIND.FIND_RIVAL);
        AccessStart();
    }

    public void CallFindRivalCompetition(COMPETITION _compe, CallBackData _callback)
    {
        AccessInit(_callback);
        popNativeAd = true;
        argData.findRivalCompetition.Init();
        argData.findRivalCompetition.compe = _compe;
        AccessEnqueue(NETWORK_KIND.FIND_RIVAL_COMPETITION);
        AccessStart();
    }

    /// <summary>
    /// battleResult must be set before AccessEnqueue, because the enqueued ranking steps depend on
    /// it.
    /// </summary>
    public void CallBattleResult(BATTLE_RESULT _battle_result, CallBackData _callback)
    {
        AccessInit(_callback);
        popNativeAd = true;
        battleResult = _battle_result;
        AccessEnqueue(NETWORK_KIND.BATTLE_RESULT);
        AccessStart();
    }

    public void CallGetProfileRanking(CallBackData _callback)
    {
        AccessInit(_callback);
        popNativeAd = true;
        AccessEnqueue(NETWORK_KIND.GET_PROFILE_RANKING);
        AccessStart();
    }

    /// <summary>
    /// The day choice is read later by GetDailyRankingAsync through argData.
    /// </summary>
    public void CallGetDailyRanking(bool _today, CallBackData _callback)
    {
        AccessInit(_callback);
        popNativeAd = true;
        argData.getDailyRanking.Init();
        argData.getDailyRanking.today = _today;
        AccessEnqueue(NETWORK_KIND.GET_DAILY_RANKING);
        AccessStart();
    }

    /// <summary>
    /// First step of most chains: reads the single ServerData row for announcements, ad counts and
    /// the version check. It then saves that row so the server stamps a fresh update time, and
    /// syncs the clock from that stamp.
    /// </summary>
    private void TimeAsync()
    {
        // With no network at all, this fails at once instead of waiting for a query to time out.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            AccessEnd(RESULT.FALSE);
            return;
        }

        // Assumes at least one ServerData row exists; an empty result would throw when reading
        // objectList[0] below.
        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("ServerData");
        query.Limit = 1;

        query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
        {
            if (e != null)
            {
                AccessEnd(RESULT.FALSE);
            }
            else
            {
                // Server values replace the defaults set in Init; each platform has its own
                // version, message and status columns.
                returnData.serverData.Init();
                if (Application.platform == RuntimePlatform.Android)
                {
                    returnData.serverData.version = Convert.ToInt32(objectList[0]["android_version"]);
                    returnData.serverData.message = Convert.ToString(objectList[0]["android_message"]);
                    returnData.serverData.status =
                        (SERVER_STATUS)Convert.ToInt32(objectList[0]["android_status"]);
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    returnData.serverData.version = Convert.ToInt32(objectList[0]["iOS_version"]);
                    returnData.serverData.message = Convert.ToString(objectList[0]["iOS_message"]);
                    returnData.serverData.status =
                        (SERVER_STATUS)Convert.ToInt32(objectList[0]["iOS_status"]);
                }
                else
                {
                    returnData.serverData.version = Convert.ToInt32(objectList[0]["android_version"]);
                    returnData.serverData.message = Convert.ToString(objectList[0]["android_message"]);
                    returnData.serverData.status =
                        (SERVER_STATUS)Convert.ToInt32(objectList[0]["android_status"]);
                }

                // Ad counters are shared by all platforms.
                returnData.serverData.appNum = Convert.ToInt32(objectList[0]["appNum"]);
                returnData.serverData.appTextNum = Convert.ToInt32(objectList[0]["appTextNum"]);

                // TimeAsync only runs when TIME is at the head of the queue, so this condition
                // holds on every call from StartAccess, and every chain that includes TIME is
                // checked.
                if (AccessQueue.Contains(ACCESS_KIND.TIME) ||
                    AccessQueue.Contains(ACCESS_KIND.SIGN_UP) ||
                    AccessQueue.Contains(ACCESS_KIND.LOGIN))
                {
                    // Example: server version 2 against NETWORK_VERSION 1 ends the chain with
                    // OLD_VERSION; version 1 passes.
                    if (returnData.serverData.version > NETWORK_VERSION)
                    {
                        returnData.serverData.status = SERVER_STATUS.OLD;
                        AccessSuspend();
                        AccessEnd(RESULT.OLD_VERSION);
                        return;
                    }

                    if (returnData.serverData.status == SERVER_STATUS.INFO)
                    {
                        AccessSuspend();
                        AccessEnd(RESULT.SERVER_INFO);
                        return;
                    }

                    if (returnData.serverData.status == SERVER_STATUS.STOP)
                    {
                        AccessSuspend();
                        AccessEnd(RESULT.SERVER_STOP);
                        return;
                    }
                }

                // Writing any value and saving makes the server stamp UpdateDate with its own
                // current time, which StartClock then uses as the clock.
                objectList[0]["field"] = 0;
                objectList[0].SaveAsync((NCMBException e2) =>
                {
                    if (e2 != null)
                    {
                        AccessEnd(RESULT.FALSE);
                    }
                    else
                    {
                        StartClock(objectList[0]);
                        // tournamentType must be computed after StartClock, because it reads the
                        // freshly synced clockTime.
                        tournamentType = CheckNeedTournamentOpponent(clock.clockTime);

                        bool saveFlg = false;
                        if (battleTimeList.Count > 0)
                        {
                            // The loop runs backwards so RemoveAt does not shift entries that have
                            // not yet been checked; both lists lose the same index to stay paired.
                            for (int i = battleTimeList.Count - 1; i >= 0; i--)
                            {
                                // Example: with server time 15:00, a battle at 13:59 is removed
                                // and one at 14:01 is kept.
                                if (battleTimeList[i] < serverTime.AddHours(-1.0f))
                                {
                                    battleIdList.RemoveAt(i);
                                    battleTimeList.RemoveAt(i);
                                    saveFlg = true;
                                }
                            }
                        }

                        // PlayerPrefs is written only when something was removed.
                        if (saveFlg)
                        {
                            PlayerPrefsUtility.SaveList(DEFINE_BATTLE_ID_LIST, battleIdList);
                            PlayerPrefsUtility.SaveList(DEFINE_BATTLE_TIME_LIST, battleTimeList);
                        }

                        AccessEnd(RESULT.SUCCESS);

                    }
                });
            }
        });
    }

    /// <summary>
    /// Creates a new UserData record from argData.signUp with zeroed battle stats. On success it
    /// stores the new ObjectId as the local account id and loads the record into myData.
    /// </summary>
    private void SignUpAsync()
    {
        NCMBObject user = new NCMBObject("UserData");
        user[FIELD_USER_NAME] = argData.signUp.userName;
        // Links this device's takeover code to the new account, so the code can later move it to
        // another device.
        user[FIELD_TAKEOVER_ID] = takeoverId;
        user[FIELD_USER_STATUS] = (int)USER_STATUS.NONE;
        user[FIELD_KIND_PEN] = argData.signUp.kindPen;
        user[FIELD_COLOR] = argData.signUp.color;
        user[FIELD_GENDER] = argData.signUp.gender;
        user[FIELD_AGE] = argData.signUp.age;
        user[FIELD_SUBJECT] = argData.signUp.subject;
        user[FIELD_CLUB] = argData.signUp.club;
        user[FIELD_ADDRESS] = argData.signUp.address;
        user[FIELD_TACTICS] = argData.signUp.tactics;
        user[FIELD_ACHIEVE1] = argData.signUp.achieve1;
        user[FIELD_ACHIEVE2] = argData.signUp.achieve2;
        user[FIELD_ACHIEVE_LINK] = argData.signUp.achieveLink;
        user[FIELD_BATTLE_WIN] = 0;
        user[FIELD_BATTLE_LOSE] = 0;
        // A new player starts with a win rate of 0.0, so FindRivalAsync at first matches players
        // whose rate is between 0.0 and 0.1.
        user[FIELD_WIN_PERCENTAGE] = new NCMBGeoPoint(0.0, 0.0);
        user[FIELD_BATTLE_CHALLENGED] = 0;
        // Times are written nine hours behind serverTime, which undoes the shift StartClock
        // applied when reading the server stamp.
        user[FIELD_EDITABLE_TIME] = serverTime.AddHours(-9.0).AddDays(7.0);
        user[FIELD_LOGIN_TIME] = serverTime.AddHours(-9.0);
        user[FIELD_PLATFORM] = (int)myData.platform;
        user[FIELD_NO_BATTLE] = argData.signUp.noBattle;
        // A random point anywhere on the globe; the tournament searches later query near random
        // points to draw players at random.
        user[FIELD_GEO_POINT] = GetGeoPoint();

        user.SaveAsync((NCMBException e) =>
        {
            if (e != null)
            {
                AccessEnd(RESULT.FALSE);
            }
            else
            {
                // The ObjectId is only available once the save has succeeded, so the local id is
                // stored inside the callback.
                userId = user.ObjectId;
                PlayerPrefs.SetString(DEFINE_USER_ID, userId);
                PlayerPrefs.SetInt(DEFINE_SIGN_UP, 1);
                PlayerPrefs.SetString(DEFINE_USER_NAME, argData.signUp.userName);
                PlayerPrefs.SetInt(DEFINE_USER_ADDRESS, argData.signUp.address);
                PlayerPrefs.Save();

                myObject = user;
                // myObject is set before the copy so later steps can change and save the same
                // server object.
                myData.Init(myObject);
                AccessEnd(RESULT.SUCCESS);

            }
        });
    }

    /// <summary>
    /// Finds the player's record by the stored account id, resets the challenged counter, updates
    /// the login time, and loads the record into myData.
    /// </summary>
    private void LoginAsync()
    {
        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("UserData");
        query.Limit = 1;
        query.WhereEqualTo(FIELD_OBJECT_ID, userId);

        query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
        {
            if (e != null)
            {
                AccessEnd(RESULT.FALSE);
            }
            else if (objectList.Count == 0)
            {
                // A missing record is reported as FALSE, not NOT_FOUND, so the queue stays and
                // Retry will query again.
                AccessEnd(RESULT.FALSE);
            }
            else
            {
                // Each login resets the count, so FindRivalAsync can match this player again.
                objectList[0][FIELD_BATTLE_CHALLENGED] = 0;
                objectList[0][FIELD_LOGIN_TIME] = serverTime.AddHours(-9.0);
                objectList[0].SaveAsync((NCMBException e2) =>
                {
                    if (e2 != null)
                    {
                        AccessEnd(RESULT.FALSE);
                    }
                    else
                    {
                        myObject = objectList[0];
                        myData.Init(myObject);
                        AccessEnd(RESULT.SUCCESS);
                    }
                });
            }
        });
    }

    /// <summary>
    /// Finds the account whose takeover code matches the one entered, stores this device's own code
    /// in it, and makes that account this device's account.
    /// </summary>
    private void TakeOverAsync()
    {
        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("UserData");
        query.Limit = 1;
        query.WhereEqualTo(FIELD_TAKEOVER_ID, argData.takeOver.takeOverId);

        query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
        {
            if (e != null)
            {
                AccessEnd(RESULT.FALSE);
            }
            else if (objectList.Count == 0)
            {
                // No record has the entered code, so AccessEnd clears the queue and the caller can
                // ask for a different code.
                AccessEnd(RESULT.NOT_FOUND);
            }
            else
            {
                objectList[0][FIELD_BATTLE_CHALLENGED] = 0;
                objectList[0][FIELD_LOGIN_TIME] = serverTime.AddHours(-9.0);
                // After this save the record carries this device's code, so the entered code no
                // longer finds it.
                objectList[0][FIELD_TAKEOVER_ID] = takeoverId;
                objectList[0].SaveAsync((NCMBException e2) =>
                {
                    if (e2 != null)
                    {
                        AccessEnd(RESULT.FALSE);
                    }
                    else
                    {
                        myObject = objectList[0];
                        myData.Init(myObject);
                        // Persists the taken-over account id and the sign-up flag so later logins
                        // use it.
                        ChangeId(myData.userId);
                        AccessEnd(RESULT.SUCCESS);
                    }
                });
            }
        });
    }

    /// <summary>
    /// Pushes the editable profile fields of myData to the server; the caller changes myData first,
    /// and myObject must already be loaded by sign-up, login or takeover.
    /// </summary>
    private void UpdateUserDataAsync()
    {
        myObject[FIELD_USER_NAME] = myData.userName;
        myObject[FIELD_KIND_PEN] = myData.kindPen;
        myObject[FIELD_COLOR] = myData.color;
        myObject[FIELD_GENDER] = myData.gender;
        myObject[FIELD_AGE] = myData.age;
        myObject[FIELD_SUBJECT] = myData.subject;
        myObject[FIELD_CLUB] = myData.club;
        myObject[FIELD_ADDRESS] = myData.address;
        myObject[FIELD_TACTICS] = myData.tactics;
        myObject[FIELD_ACHIEVE1] = myData.achieve1;
        myObject[FIELD_ACHIEVE2] = myData.achieve2;
        myObject[FIELD_ACHIEVE_LINK] = myData.achieveLink;
        myObject[FIELD_NO_BATTLE] = myData.noBattle;
        // Starts a new seven-day wait before the next edit is allowed.
        if (argData.updateUser.editableTimeFlg)
        {
            myObject[FIELD_EDITABLE_TIME] = serverTime.AddHours(-9.0).AddDays(7.0);
        }

        myObject.SaveAsync((NCMBException e) =>
        {
            if (e != null)
            {
                AccessEnd(RESULT.FALSE);
            }
            else
            {
                // myData is refreshed from the object, so it holds the new time when one was set
                // and the old value otherwise.
                myData.editableTime = Convert.ToDateTime(myObject[FIELD_EDITABLE_TIME]);
                PlayerPrefs.SetString(DEFINE_USER_NAME, myData.userName);
                PlayerPrefs.SetInt(DEFINE_USER_ADDRESS, myData.address);
                PlayerPrefs.Save();
                AccessEnd(RESULT.SUCCESS);
            }
        });
    }


    /// <summary>
    /// Picks one random opponent among up to fifty eligible players with a similar win rate,
    /// preferring recent logins.
    /// </summary>
    private void FindRivalAsync()
    {
        // Excludes this player and everyone fought within the last hour, as kept by battleIdList.
        List<string> excludeList = new List<string>();
        excludeList.Add(userId);
        if (battleIdList != null && battleIdList.Count != 0)
        {
            excludeList.AddRange(battleIdList);
        }

        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("UserData");
        query.WhereNotContainedIn(FIELD_OBJECT_ID, excludeList.ToArray());
        // Players who refuse battles, or who have already been challenged CHALLENGED_MAX times
        // since their last login, are skipped.
        query.WhereLessThan(FIELD_BATTLE_CHALLENGED, CHALLENGED_MAX);
        query.WhereEqualTo(FIELD_NO_BATTLE, 0);
        // Newest logins first, so the fifty-record limit keeps the most recently active players.
        query.OrderByDescending(FIELD_LOGIN_TIME);

        // Half-width of the win-rate window; it widens only for players above a 0.7 rate, so
        // strong players still find opponents.
        float range = 0.1f;
        if (myData.battleWinPercentage.Latitude > 0.7f)
        {
            // Players with more than ten wins and a high rate are matched only against players
            // with at least five wins.
            if (myData.battleWin > 10)
            {
                query.WhereGreaterThanOrEqualTo(FIELD_BATTLE_WIN, 5);
            }

            // A rate of exactly 0.7 fails the outer test and keeps 0.1; any rate above 0.7 gets at
            // least 0.2, and 0.9 or more gets 0.3.
            if (myData.battleWinPercentage.Latitude >= 0.9f)
            {
                range = 0.3f;
            }
            else if (myData.battleWinPercentage.Latitude >= 0.8f)
            {
                range = 0.2f;
            }
            else if (myData.battleWinPercentage.Latitude >= 0.7f)
            {
                range = 0.2f;
            }
        }

        // Example: a rate of 0.85 with range 0.2 gives a box from latitude 0.65 to 1.05 at
        // longitude 0, the longitude every stored win rate uses.
        var weightSouth = new NCMBGeoPoint(myData.battleWinPercentage.Latitude - range, 0.0);
        var weightNorth = new NCMBGeoPoint(myData.battleWinPercentage.Latitude + range, 0.0);
        query.WhereWithinGeoBox(FIELD_WIN_PERCENTAGE, weightSouth, weightNorth);
        query.Limit = 50;

        query.FindAsync((List<NCMBObject> rivalList, NCMBException e) =>
        {
            if (e != null)
            {
                AccessEnd(RESULT.FALSE);
            }
            else
            {
                // If nobody is eligible, the recent-opponent list is cleared and saved so the next
                // search can match those players again; this search still reports FALSE.
                if (rivalList.Count == 0)
                {
                    battleIdList = new List<string>();
                    battleTimeList = new List<DateTime>();
                    PlayerPrefsUtility.SaveList(DEFINE_BATTLE_ID_LIST, battleIdList);
                    PlayerPrefsUtility.SaveList(DEFINE_BATTLE_TIME_LIST, battleTimeList);

                    AccessEnd(RESULT.FALSE);
                }
                else
                {
                    for (int i = 0; i < rivalList.Count; i++)
                    {
                        Debug.Log("ユーザー[" + i + "]" + Convert.ToString(rivalList[i][FIELD_USER_NAME]));
                    }

                    // Range with int arguments excludes the maximum, so every index from 0 to
                    // Count-1 can be chosen.
                    int randomIndex = UnityEngine.Random.Range(0, rivalList.Count);
                    rivalObject = rivalList[randomIndex];
                    rivalData.Init(rivalObject);
                    AccessEnd(RESULT.SUCCESS);
                }
            }
        });
    }

    /// <summary>
    /// Fills rivalDataList with tournament opponents for the tournament type set by the last clock
    /// sync. Real players are chosen at random, and dummy players fill any gap. The ids of the real
    /// ones are saved under DEFINE_TOURNAMENT_ID_LIST.
    /// </summary>
    private void FindRivalCompetitionAsync()
    {
        // No tournament is due, so nothing is searched and the chain continues.
        if (tournamentType == TournamentType.MAX)
        {
            AccessEnd(RESULT.SUCCESS);
            return;
        }

        // The prefectural round starts a new tournament, so earlier opponent ids are cleared here.
        if (tournamentType == TournamentType.PREFECTURAL_COMPE)
        {
            tournamentIdList = new List<string>();
            PlayerPrefsUtility.SaveList(DEFINE_TOURNAMENT_ID_LIST, tournamentIdList);

            // Up to seven other players sharing this player's address code.
            NCMBQuery<NCMBObject> rival = new NCMBQuery<NCMBObject>("UserData");
            rival.WhereNotEqualTo(FIELD_OBJECT_ID, myData.userId);
            rival.WhereEqualTo(FIELD_ADDRESS, myData.address);
            rival.Limit = 7;

            // Ordering by distance from a random point, combined with the random points stored at
            // sign-up, returns a different set of players each time.
            NCMBGeoPoint geo = new NCMBGeoPoint();
            geo.Latitude = UnityEngine.Random.Range(-90f, 90f);
            geo.Longitude = UnityEngine.Random.Range(-180f, 180f);
            rival.WhereNearGeoPoint(FIELD_GEO_POINT, geo);

            rival.FindAsync((List<NCMBObject> rivalList, NCMBException e) =>
            {
                if (e != null)
                {
                    AccessEnd(RESULT.FALSE);
                }
                else if (rivalList.Count < 7)
                {
                    // Example: three players found means slots 0 to 2 hold real players, and slots
                    // 3 to 7 hold dummies with this player's address; only the three real ids are
                    // saved.
                    for (int i = 0; i < rivalDataList.Length; i++)
                    {
                        if (i < rivalList.Count)
                        {
                            rivalDataList[i].Init(rivalList[i]);
                            tournamentIdList.Add(rivalDataList[i].userId);
                        }
                        else
                        {
                            rivalDataList[i] = DummyData(myData.address);
                        }
                    }

                    PlayerPrefsUtility.SaveList(DEFINE_TOURNAMENT_ID_LIST, tournamentIdList);
                    AccessEnd(RESULT.SUCCESS);
                }
                else
                {
                    // With seven found, slots 0 to 6 are filled and slot 7 keeps its earlier
                    // contents.
                    for (int i = 0; i < rivalList.Count; i++)
                    {
                        rivalDataList[i].Init(rivalList[i]);
                        tournamentIdList.Add(rivalDataList[i].userId);
                    }

                    PlayerPrefsUtility.SaveList(DEFINE_TOURNAMENT_ID_LIST, tournamentIdList);
                    AccessEnd(RESULT.SUCCESS);
                }
            });
        }

        // One opponent per address in searchList, queried one after another. Each query excludes
        // this player and every id already picked, so the opponents are distinct.
        if (tournamentType == TournamentType.REGIONAL_COMPE)
        {
            // Needs myData.address to be current, which the LOGIN step in this chain provides.
            SearchRivalList();
            for (int i = 0; i < searchList.Count; i++)
            {
                Debug.Log("住所:" + searchList[i]);
            }

            // The same query object is reused for all seven lookups; before each one it gets a new
            // address, random geo point and exclusion list.
            NCMBQuery<NCMBObject> rival = new NCMBQuery<NCMBObject>("UserData");
            rival.Limit = 1;
            rival.WhereEqualTo(FIELD_ADDRESS, searchList[0]);

            NCMBGeoPoint geo = new NCMBGeoPoint();
            geo.Latitude = UnityEngine.Random.Range(-90f, 90f);
            geo.Longitude = UnityEngine.Random.Range(-180f, 180f);
            rival.WhereNearGeoPoint(FIELD_GEO_POINT, geo);

            List<string> excludeList = new List<string>();
            excludeList.Add(myData.userId);
            if (tournamentIdList != null && tournamentIdList.Count != 0)
            {
                excludeList.AddRange(tournamentIdList);
            }

            rival.WhereNotContainedIn(FIELD_OBJECT_ID, excludeList);
            rival.FindAsync((List<NCMBObject> rivalList_0, NCMBException e0) =>
            {
                if (e0 != null)
                {
                    AccessEnd(RESULT.FALSE);
                    return;
                }

                // No player has this address, so a dummy with that address takes the slot.
                if (rivalList_0.Count == 0)
                {
                    rivalDataList[0] = DummyData(searchList[0]);
                }
                else
                {
                    rivalDataList[0].Init(rivalList_0[0]);
                }

                // The id is recorded before the next lookup, so the next exclusion list includes
                // it.
                tournamentIdList.Add(rivalDataList[0].userId);

                rival.WhereEqualTo(FIELD_ADDRESS, searchList[1]);

                geo.Latitude = UnityEngine.Random.Range(-90f, 90f);
                geo.Longitude = UnityEngine.Random.Range(-180f, 180f);
                rival.WhereNearGeoPoint(FIELD_GEO_POINT, geo);

                excludeList = new List<string>();
                excludeList.Add(myData.userId);
                if (tournamentIdList != null && tournamentIdList.Count != 0)
                {
                    excludeList.AddRange(tournamentIdList);
                }

                rival.WhereNotContainedIn(FIELD_OBJECT_ID, excludeList);
                rival.FindAsync((List<NCMBObject> rivalList_1, NCMBException e1) =>
                {
                    if (e1 != null)
                    {
                        AccessEnd(RESULT.FALSE);
                        return;
                    }

                    if (rivalList_1.Count == 0)
                    {
                        rivalDataList[1] = DummyData(searchList[1]);
                    }
                    else
                    {
                        rivalDataList[1].Init(rivalList_1[0]);
                    }

                    tournamentIdList.Add(rivalDataList[1].userId);

                    rival.WhereEqualTo(FIELD_ADDRESS, searchList[2]);

                    geo.Latitude = UnityEngine.Random.Range(-90f, 90f);
                    geo.Longitude = UnityEngine.Random.Range(-180f, 180f);
                    rival.WhereNearGeoPoint(FIELD_GEO_POINT, geo);

                    excludeList = new List<string>();
                    excludeList.Add(myData.userId);
                    if (tournamentIdList != null && tournamentIdList.Count != 0)
                    {
                        excludeList.AddRange(tournamentIdList);
                    }

                    rival.WhereNotContainedIn(FIELD_OBJECT_ID, excludeList);
                    rival.FindAsync((List<NCMBObject> rivalList_2, NCMBException e2) =>
                    {
                        if (e2 != null)
                        {
                            AccessEnd(RESULT.FALSE);
                            return;
                        }

                        if (rivalList_2.Count == 0)
                        {
                            rivalDataList[2] = DummyData(searchList[2]);
                        }
                        else
                        {
                            rivalDataList[2].Init(rivalList_2[0]);
                        }

                        tournamentIdList.Add(rivalDataList[2].userId);

                        rival.WhereEqualTo(FIELD_ADDRESS, searchList[3]);

                        geo.Latitude = UnityEngine.Random.Range(-90f, 90f);
                        geo.Longitude = UnityEngine.Random.Range(-180f, 180f);
                        rival.WhereNearGeoPoint(FIELD_GEO_POINT, geo);

                        excludeList = new List<string>();
                        excludeList.Add(myData.userId);
                        if (tournamentIdList != null && tournamentIdList.Count != 0)
                        {
                            excludeList.AddRange(tournamentIdList);
                        }

                        rival.WhereNotContainedIn(FIELD_OBJECT_ID, excludeList);
                        rival.FindAsync((List<NCMBObject> rivalList_3, NCMBException e3) =>
                        {
                            if (e3 != null)
                            {
                                AccessEnd(RESULT.FALSE);
                                return;
                            }

                            if (rivalList_3.Count == 0)
                            {
                                rivalDataList[3] = DummyData(searchList[3]);
                            }
                            else
                            {
                                rivalDataList[3].Init(rivalList_3[0]);
                            }

                            tournamentIdList.Add(rivalDataList[3].userId);

                            rival.WhereEqualTo(FIELD_ADDRESS, searchList[4]);

                            geo.Latitude = UnityEngine.Random.Range(-90f, 90f);
                            geo.Longitude = UnityEngine.Random.Range(-180f, 180f);
                            rival.WhereNearGeoPoint(FIELD_GEO_POINT, geo);

                            excludeList = new List<string>();
                            excludeList.Add(myData.userId);
                            if (tournamentIdList != null && tournamentIdList.Count != 0)
                            {
                                excludeList.AddRange(tournamentIdList);
                            }

                            rival.WhereNotContainedIn(FIELD_OBJECT_ID, excludeList);
                            rival.FindAsync((List<NCMBObject> rivalList_4, NCMBException e4) =>
                            {
                                if (e4 != null)
                                {
                                    AccessEnd(RESULT.FALSE);
                                    return;
                                }

                                if (rivalList_4.Count == 0)
                                {
                                    rivalDataList[4] = DummyData(searchList[4]);
                                }
                                else
                                {
                                    rivalDataList[4].Init(rivalList_4[0]);
                                }

                                tournamentIdList.Add(rivalDataList[4].userId);

                                rival.WhereEqualTo(FIELD_ADDRESS, searchList[5]);

                                geo.Latitude = UnityEngine.Random.Range(-90f, 90f);
                                geo.Longitude = UnityEngine.Random.Range(-180f, 180f);
                                rival.WhereNearGeoPoint(FIELD_GEO_POINT, geo);

                                excludeList = new List<string>();
                                excludeList.Add(myData.userId);
                                if (tournamentIdList != null && tournamentIdList.Count != 0)
                                {
                                    excludeList.AddRange(tournamentIdList);
                                }

                                rival.WhereNotContainedIn(FIELD_OBJECT_ID, excludeList);
                                rival.FindAsync((List<NCMBObject> rivalList_5, NCMBException e5) =>
                                {
                                    if (e5 != null)
                                    {
                                        AccessEnd(RESULT.FALSE);
                                        return;
                                    }

                                    if (rivalList_5.Count == 0)
                                    {
                                        rivalDataList[5] = DummyData(searchList[5]);
                                    }
                                    else
                                    {
                                        rivalDataList[5].Init(rivalList_5[0]);
                                    }

                                    tournamentIdList.Add(rivalDataList[5].userId);

                                    rival.WhereEqualTo(FIELD_ADDRESS, searchList[6]);

                                    geo.Latitude = UnityEngine.Random.Range(-90f, 90f);
                                    geo.Longitude = UnityEngine.Random.Range(-180f, 180f);
                                    rival.WhereNearGeoPoint(FIELD_GEO_POINT, geo);

                                    excludeList = new List<string>();
                                    excludeList.Add(myData.userId);
                                    if (tournamentIdList != null && tournamentIdList.Count != 0)
                                    {
                                        excludeList.AddRange(tournamentIdList);
                                    }

                                    rival.WhereNotContainedIn(FIELD_OBJECT_ID, excludeList);
                                    rival.FindAsync((List<NCMBObject> rivalList_6, NCMBException e6) =>
                                    {
                                        if (e6 != null)
                                        {
                                            AccessEnd(RESULT.FALSE);
                                            return;
                                        }

                                        if (rivalList_6.Count == 0)
                                        {
                                            rivalDataList[6] = DummyData(searchList[6]);
                                        }
                                        else
                                        {
                                            rivalDataList[6].Init(rivalList_6[0]);
                                        }

                                        tournamentIdList.Add(rivalDataList[6].userId);

                                        // All seven slots are filled, so the list is saved and the
                                        // chain continues.
                                        PlayerPrefsUtility.SaveList(DEFINE_TOURNAMENT_ID_LIST, tournamentIdList);
                                        AccessEnd(RESULT.SUCCESS);
                                    });
                                });
                            });
                        });
                    });
                });
            });
        }

        // One opponent from each address group other than the player's own, so the seven opponents
        // come from seven different groups.
        if (tournamentType == TournamentType.NATIONAL_COMPE)
        {
            List<AREA> areaList = new List<AREA>();
            areaList.Add(AREA.TOUHOKU);
            areaList.Add(AREA.KANTOU);
            areaList.Add(AREA.HOKUSINETU);
            areaList.Add(AREA.TOUKAI);
            areaList.Add(AREA.KINKI);
            areaList.Add(AREA.TYUGOKU);
            areaList.Add(AREA.SIKOKU);
            areaList.Add(AREA.KYUSYU);
            // CheckArea always returns one of the eight groups, so exactly seven remain after the
            // removal, matching indexes 0 to 6 below.
            areaList.Remove(CheckArea(myData.address));

            NCMBQuery<NCMBObject> rival = new NCMBQuery<NCMBObject>("UserData");
            rival.Limit = 1;
            // Matches any address code in the group, not a single address.
            rival.WhereContainedIn(FIELD_ADDRESS, CheckAreaAddress(areaList[0]));

            NCMBGeoPoint geo = new NCMBGeoPoint();
            geo.Latitude = UnityEngine.Random.Range(-90f, 90f);
            geo.Longitude = UnityEngine.Random.Range(-180f, 180f);
            rival.WhereNearGeoPoint(FIELD_GEO_POINT, geo);

            List<string> excludeList = new List<string>();
            excludeList.Add(myData.userId);
            if (tournamentIdList != null && tournamentIdList.Count != 0)
            {
                excludeList.AddRange(tournamentIdList);
            }

            rival.WhereNotContainedIn(FIELD_OBJECT_ID, excludeList);
            rival.FindAsync((List<NCMBObject> rivalList_0, NCMBException e0) =>
            {
                if (e0 != null)
                {
                    AccessEnd(RESULT.FALSE);
                    return;
                }

                {
                    if (rivalList_0.Count == 0)
                    {
                        // A dummy for an empty group takes the group's first address code.
                        rivalDataList[0] = DummyData(CheckAreaAddress(areaList[0])[0]);
                    }
                    else
                    {
                        rivalDataList[0].Init(rivalList_0[0]);
                    }

                    tournamentIdList.Add(rivalDataList[0].userId);

                    rival.WhereContainedIn(FIELD_ADDRESS, CheckAreaAddress(areaList[1]));

                    geo.Latitude = UnityEngine.Random.Range(-90f, 90f);
                    geo.Longitude = UnityEngine.Random.Range(-180f, 180f);
                    rival.WhereNearGeoPoint(FIELD_GEO_POINT, geo);

                    excludeList = new List<string>();
                    excludeList.Add(myData.userId);
                    if (tournamentIdList != null && tournamentIdList.Count != 0)
                    {
                        excludeList.AddRange(tournamentIdList);
                    }

                    rival.WhereNotContainedIn(FIELD_OBJECT_ID, excludeList);
                    rival.FindAsync((List<NCMBObject> rivalList_1, NCMBException e1) =>
                    {
                        if (e1 != null)
                        {
                            AccessEnd(RESULT.FALSE);
                            return;
                        }

                        {
                            if (rivalList_1.Count == 0)
                            {
                                rivalDataList[1] = DummyData(CheckAreaAddress(areaList[1])[0]);
                            }
                            else
                            {
                                rivalDataList[1].Init(rivalList_1[0]);
                            }

                            tournamentIdList.Add(rivalDataList[1].userId);

                            rival.WhereContainedIn(FIELD_ADDRESS, CheckAreaAddress(areaList[2]));

                            geo.Latitude = UnityEngine.Random.Range(-90f, 90f);
                            geo.Longitude = UnityEngine.Random.Range(-180f, 180f);
                            rival.WhereNearGeoPoint(FIELD_GEO_POINT, geo);

                            excludeList = new List<string>();
                            excludeList.Add(myData.userId);
                            if (tournamentIdList != null && tournamentIdList.Count != 0)
                            {
                                excludeList.AddRange(tournamentIdList);
                            }

                            rival.WhereNotContainedIn(FIELD_OBJECT_ID, excludeList);
                            rival.FindAsync((List<NCMBObject> rivalList_2, NCMBException e2) =>
                            {
                                if (e2 != null)
                                {
                                    AccessEnd(RESULT.FALSE);
                                    return;
                                }

                                {
                                    if (rivalList_2.Count == 0)
                                    {
                                        rivalDataList[2] = DummyData(CheckAreaAddress(areaList[2])[0]);
                                    }
                                    else
                                    {
                                        rivalDataList[2].Init(rivalList_2[0]);
                                    }

                                    tournamentIdList.Add(rivalDataList[2].userId);

                                    rival.WhereContainedIn(FIELD_ADDRESS, CheckAreaAddress(areaList[3]));

                                    geo.Latitude = UnityEngine.Random.Range(-90f, 90f);
                                    geo.Longitude = UnityEngine.Random.Range(-180f, 180f);
                                    rival.WhereNearGeoPoint(FIELD_GEO_POINT, geo);

                                    excludeList = new List<string>();
                                    excludeList.Add(myData.userId);
                                    if (tournamentIdList != null && tournamentIdList.Count != 0)
                                    {
                                        excludeList.AddRange(tournamentIdList);
                                    }

                                    rival.WhereNotContainedIn(FIELD_OBJECT_ID, excludeList);
                                    rival.FindAsync((List<NCMBObject> rivalList_3, NCMBException e3) =>
                                    {
                                        if (e3 != null)
                                        {
                                            AccessEnd(RESULT.FALSE);
                                            return;
                                        }

                                        {
                                            if (rivalList_3.Count == 0)
                                            {
                                                rivalDataList[3] = DummyData(CheckAreaAddress(areaList[3])[0]);
                                            }
                                            else
                                            {
                                                rivalDataList[3].Init(rivalList_3[0]);
                                            }

                                            tournamentIdList.Add(rivalDataList[3].userId);

                                            rival.WhereContainedIn(FIELD_ADDRESS, CheckAreaAddress(areaList[4]));

                                            geo.Latitude = UnityEngine.Random.Range(-90f, 90f);
                                            geo.Longitude = UnityEngine.Random.Range(-180f, 180f);
                                            rival.WhereNearGeoPoint(FIELD_GEO_POINT, geo);

                                            excludeList = new List<string>();
                                            excludeList.Add(myData.userId);
                                            if (tournamentIdList != null && tournamentIdList.Count != 0)
                                            {
                                                excludeList.AddRange(tournamentIdList);
                                            }

                                            rival.WhereNotContainedIn(FIELD_OBJECT_ID, excludeList);
                                            rival.FindAsync((List<NCMBObject> rivalList_4, NCMBException e4) =>
                                            {
                                                if (e4 != null)
                                                {
                                                    AccessEnd(RESULT.FALSE);
                                                    return;
                                                }

                                                {
                                                    if (rivalList_4.Count == 0)
                                                    {
                                                        rivalDataList[4] = DummyData(CheckAreaAddress(areaList[4])[0]);
                                                    }
                                                    else
                                                    {
                                                        rivalDataList[4].Init(rivalList_4[0]);
                                                    }

                                                    tournamentIdList.Add(rivalDataList[4].userId);

                                                    rival.WhereContainedIn(FIELD_ADDRESS, CheckAreaAddress(areaList[5]));

                                                    geo.Latitude = UnityEngine.Random.Range(-90f, 90f);
                                                    geo.Longitude = UnityEngine.Random.Range(-180f, 180f);
                                                    rival.WhereNearGeoPoint(FIELD_GEO_POINT, geo);

                                                    excludeList = new List<string>();
                                                    excludeList.Add(myData.userId);
                                                    if (tournamentIdList != null && tournamentIdList.Count != 0)
                                                    {
                                                        excludeList.AddRange(tournamentIdList);
                                                    }

                                                    rival.WhereNotContainedIn(FIELD_OBJECT_ID, excludeList);
                                                    rival.FindAsync((List<NCMBObject> rivalList_5, NCMBException e5) =>
                                                    {
                                                        if (e5 != null)
                                                        {
                                                            AccessEnd(RESULT.FALSE);
                                                            return;
                                                        }

                                                        {
                                                            if (rivalList_5.Count == 0)
                                                            {
                                                                rivalDataList[5] = DummyData(CheckAreaAddress(areaList[5])[0]);
                                                            }
                                                            else
                                                            {
                                                                rivalDataList[5].Init(rivalList_5[0]);
                                                            }

                                                            tournamentIdList.Add(rivalDataList[5].userId);

                                                            rival.WhereContainedIn(FIELD_ADDRESS,
                                                                CheckAreaAddress(areaList[6]));

                                                            geo.Latitude = UnityEngine.Random.Range(-90f, 90f);
                                                            geo.Longitude = UnityEngine.Random.Range(-180f, 180f);
                                                            rival.WhereNearGeoPoint(FIELD_GEO_POINT, geo);

                                                            excludeList = new List<string>();
                                                            excludeList.Add(myData.userId);
                                                            if (tournamentIdList != null &&
                                                                tournamentIdList.Count != 0)
                                                            {
                                                                excludeList.AddRange(tournamentIdList);
                                                            }

                                                            rival.WhereNotContainedIn(FIELD_OBJECT_ID, excludeList);
                                                            rival.FindAsync((List<NCMBObject> rivalList_6,
                                                                NCMBException e6) =>
                                                            {
                                                                if (e6 != null)
                                                                {
                                                                    AccessEnd(RESULT.FALSE);
                                                                    return;
                                                                }

                                                                {
                                                                    if (rivalList_6.Count == 0)
                                                                    {
                                                                        rivalDataList[6] = DummyData(CheckAreaAddress(areaList[6])[0]);
                                                                    }
                                                                    else
                                                                    {
                                                                        rivalDataList[6].Init(rivalList_6[0]);
                                                                    }

                                                                    tournamentIdList.Add(rivalDataList[6].userId);

                                                                    // Saved only after all seven lookups succeed; a
                                                                    // failure part way leaves the id list unsaved.
                                                                    PlayerPrefsUtility.SaveList(DEFINE_TOURNAMENT_ID_LIST,
                                                                        tournamentIdList);
                                                                    AccessEnd(RESULT.SUCCESS);
                                                                }
                                                            });
                                                        }
                                                    });
                                                }
                                            });
                                        }
                                    });
                                }
                            });
                        }
                    });
                }
            });
        }
    }

    /// <summary>
    /// Returns the group that contains the address code. A code in no group falls back to TOUHOKU,
    /// and each later group is checked only while no match has been found.
    /// </summary>
    private AREA CheckArea(int _address)
    {
        AREA area = AREA.TOUHOKU;
        bool flg = false;

        for (int i = 0; i < touhoku.Length; i++)
        {
            if (touhoku[i] == _address)
            {
                area = AREA.TOUHOKU;
                flg = true;
            }
        }

        if (!flg)
        {
            for (int i = 0; i < kantou.Length; i++)
            {
                if (kantou[i] == _address)
                {
                    area = AREA.KANTOU;
                    flg = true;
                }
            }
        }

        if (!flg)
        {
            for (int i = 0; i < hokusinetu.Length; i++)
            {
                if (hokusinetu[i] == _address)
                {
                    area = AREA.HOKUSINETU;
                    flg = true;
                }
            }
        }

        if (!flg)
        {
            for (int i = 0; i < toukai.Length; i++)
            {
                if (toukai[i] == _address)
                {
                    area = AREA.TOUKAI;
                    flg = true;
                }
            }
        }

        if (!flg)
        {
            for (int i = 0; i < kinki.Length; i++)
            {
                if (kinki[i] == _address)
                {
                    area = AREA.KINKI;
                    flg = true;
                }
            }
        }

        if (!flg)
        {
            for (int i = 0; i < tyugoku.Length; i++)
            {
                if (tyugoku[i] == _address)
                {
                    area = AREA.TYUGOKU;
                    flg = true;
                }
            }
        }

        if (!flg)
        {
            for (int i = 0; i < sikoku.Length; i++)
            {
                if (sikoku[i] == _address)
                {
                    area = AREA.SIKOKU;
                    flg = true;
                }
            }
        }

        if (!flg)
        {
            for (int i = 0; i < kyusyu.Length; i++)
            {
                if (kyusyu[i] == _address)
                {
                    area = AREA.KYUSYU;
                    flg = true;
                }
            }
        }

        return area;
    }

    /// <summary>
    /// Returns the codes of one group in the array's own order, which decides the code that
    /// DummyData uses for national dummies.
    /// </summary>
    private List<int> CheckAreaAddress(AREA _area)
    {
        List<int> addressList = new List<int>();

        if (_area == AREA.TOUHOKU)
        {
            for (int i = 0; i < touhoku.Length; i++)
            {
                addressList.Add(touhoku[i]);
            }
        }

        if (_area == AREA.KANTOU)
        {
            for (int i = 0; i < kantou.Length; i++)
            {
                addressList.Add(kantou[i]);
            }
        }

        if (_area == AREA.HOKUSINETU)
        {
            for (int i = 0; i < hokusinetu.Length; i++)
            {
                addressList.Add(hokusinetu[i]);
            }
        }

        if (_area == AREA.TOUKAI)
        {
            for (int i = 0; i < toukai.Length; i++)
            {
                addressList.Add(toukai[i]);
            }
        }

        if (_area == AREA.KINKI)
        {
            for (int i = 0; i < kinki.Length; i++)
            {
                addressList.Add(kinki[i]);
            }
        }

        if (_area == AREA.TYUGOKU)
        {
            for (int i = 0; i < tyugoku.Length; i++)
            {
                addressList.Add(tyugoku[i]);
            }
        }

        if (_area == AREA.SIKOKU)
        {
            for (int i = 0; i < sikoku.Length; i++)
            {
                addressList.Add(sikoku[i]);
            }
        }

        if (_area == AREA.KYUSYU)
        {
            for (int i = 0; i < kyusyu.Length; i++)
            {
                addressList.Add(kyusyu[i]);
            }
        }

        return addressList;
    }

    /// <summary>
    /// Chooses seven address codes for the regional search, all from the player's own group. Groups
    /// with seven or more other codes use each of them once. Smaller groups add extra picks to
    /// reach seven.
    /// </summary>
    private void SearchRivalList()
    {
        searchList = new List<int>();

        int myAddress = myData.address;
        AREA myArea = CheckArea(myAddress);
        if (myArea == AREA.TOUHOKU)
        {
            for (int i = 0; i < touhoku.Length; i++)
            {
                if (touhoku[i] != myAddress)
                {
                    searchList.Add(touhoku[i]);
                }
            }

            // The group has six codes besides the player's, so one random code is added, which may
            // equal the player's own code or repeat another entry.
            int rand1 = UnityEngine.Random.Range(0, touhoku.Length);
            searchList.Add(touhoku[rand1]);
        }

        // Seven other codes exist here, so no extra picks are needed.
        if (myArea == AREA.KANTOU)
        {
            for (int i = 0; i < kantou.Length; i++)
            {
                if (kantou[i] != myAddress)
                {
                    searchList.Add(kantou[i]);
                }
            }
        }

        if (myArea == AREA.HOKUSINETU)
        {
            for (int i = 0; i < hokusinetu.Length; i++)
            {
                if (hokusinetu[i] != myAddress)
                {
                    searchList.Add(hokusinetu[i]);
                }
            }

            // Four other codes plus three distinct random ones; each do-while repeats until it
            // draws a code that is neither the player's nor already picked, for a total of seven.
            int rand1;
            do
            {
                rand1 = UnityEngine.Random.Range(0, hokusinetu.Length);
            } while (hokusinetu[rand1] == myAddress);

            searchList.Add(hokusinetu[rand1]);

            int rand2;
            do
            {
                rand2 = UnityEngine.Random.Range(0, hokusinetu.Length);
            } while (hokusinetu[rand2] == myAddress || rand2 == rand1);

            searchList.Add(hokusinetu[rand2]);

            int rand3;
            do
            {
                rand3 = UnityEngine.Random.Range(0, hokusinetu.Length);
            } while (hokusinetu[rand3] == myAddress || rand3 == rand1 || rand3 == rand2);

            searchList.Add(hokusinetu[rand3]);
        }

        // All four codes, including the player's, followed by the three others, giving seven
        // entries in which each other code appears twice.
        if (myArea == AREA.TOUKAI)
        {
            for (int i = 0; i < toukai.Length; i++)
            {
                searchList.Add(toukai[i]);
            }

            for (int i = 0; i < toukai.Length; i++)
            {
                if (toukai[i] != myAddress)
                {
                    searchList.Add(toukai[i]);
                }
            }
        }

        // Five other codes plus two distinct random picks from them.
        if (myArea == AREA.KINKI)
        {
            for (int i = 0; i < kinki.Length; i++)
            {
                if (kinki[i] != myAddress)
                {
                    searchList.Add(kinki[i]);
                }
            }

            int rand1;
            do
            {
                rand1 = UnityEngine.Random.Range(0, kinki.Length);
            } while (kinki[rand1] == myAddress);

            searchList.Add(kinki[rand1]);

            int rand2;
            do
            {
                rand2 = UnityEngine.Random.Range(0, kinki.Length);
            } while (kinki[rand2] == myAddress || rand2 == rand1);

            searchList.Add(kinki[rand2]);
        }

        if (myArea == AREA.TYUGOKU)
        {
            for (int i = 0; i < tyugoku.Length; i++)
            {
                if (tyugoku[i] != myAddress)
                {
                    searchList.Add(tyugoku[i]);
                }
            }

            int rand1;
            do
            {
                rand1 = UnityEngine.Random.Range(0, tyugoku.Length);
            } while (tyugoku[rand1] == myAddress);

            searchList.Add(tyugoku[rand1]);

            int rand2;
            do
            {
                rand2 = UnityEngine.Random.Range(0, tyugoku.Length);
            } while (tyugoku[rand2] == myAddress || rand2 == rand1);

            searchList.Add(tyugoku[rand2]);

            int rand3;
            do
            {
                rand3 = UnityEngine.Random.Range(0, tyugoku.Length);
            } while (tyugoku[rand3] == myAddress || rand3 == rand1 || rand3 == rand2);

            searchList.Add(tyugoku[rand3]);
        }

        // All four codes, then the three others, for seven entries.
        if (myArea == AREA.SIKOKU)
        {
            for (int i = 0; i < sikoku.Length; i++)
            {
                searchList.Add(sikoku[i]);
            }

            for (int i = 0; i < sikoku.Length; i++)
            {
                if (sikoku[i] != myAddress)
                {
                    searchList.Add(sikoku[i]);
                }
            }
        }

        // Eight codes minus the player's leaves exactly seven.
        if (myArea == AREA.KYUSYU)
        {
            for (int i = 0; i < kyusyu.Length; i++)
            {
                if (kyusyu[i] != myAddress)
                {
                    searchList.Add(kyusyu[i]);
                }
            }
        }
    }

    /// <summary>
    /// Records the battle on the player's own record, updates the win rate FindRivalAsync matches
    /// on, resyncs the clock, and adds the rival to the one-hour recent-opponent list.
    /// </summary>
    private void BattleMyResultAsync()
    {
        if (battleResult == BATTLE_RESULT.WIN)
        {
            // Increment sends a relative change, while the local ++ keeps myData in step so the
            // rate below can be computed before saving.
            myObject.Increment(FIELD_BATTLE_WIN, 1);
            myData.battleWin++;
        }
        else if (battleResult == BATTLE_RESULT.LOSE)
        {
            myObject.Increment(FIELD_BATTLE_LOSE, 1);
            myData.battleLose++;
        }

        Debug.Log("myData.battleWin" + myData.battleWin);
        Debug.Log("myData.battleLose" + myData.battleLose);

        var battleWinPercentage = new NCMBGeoPoint(0.0, 0.0);
        float battleWins = myData.battleWin;
        float battleLoses = myData.battleLose;
        // Draws do not change the rate. Example: 6 wins and 2 losses plus a win gives 7 / 9 ≈
        // 0.78; with no games recorded, the zero branch avoids dividing by zero.
        battleWinPercentage.Latitude = battleWins + battleLoses > 0 ? battleWins / (battleWins + battleLoses) : 0.0;
        myObject[FIELD_WIN_PERCENTAGE] = battleWinPercentage;
        myData.battleWinPercentage.Latitude = battleWinPercentage.Latitude;

        myObject.SaveAsync((NCMBException e) =>
        {
            if (e != null)
            {
                AccessEnd(RESULT.FALSE);
            }
            else
            {
                // The saved object carries a new server UpdateDate, so the clock is resynced from
                // it before the battle time is recorded.
                StartClock(myObject);
                battleIdList.Add(rivalData.userId);
                battleTimeList.Add(clock.clockTime);

                PlayerPrefsUtility.SaveList(DEFINE_BATTLE_ID_LIST, battleIdList);
                PlayerPrefsUtility.SaveList(DEFINE_BATTLE_TIME_LIST, battleTimeList);

                // Counts are read back from the object after the save, replacing the local
                // increments.
                myData.battleWin = Convert.ToInt32(myObject[FIELD_BATTLE_WIN]);
                myData.battleLose = Convert.ToInt32(myObject[FIELD_BATTLE_LOSE]);
                AccessEnd(RESULT.SUCCESS);
            }
        });
    }

    /// <summary>
    /// Mirrors BattleMyResultAsync on the rival's record: a win for this player is a loss for the
    /// rival, and the reverse. It needs rivalObject from FindRivalAsync.
    /// </summary>
    private void BattleRivalResultAsync()
    {
        if (battleResult == BATTLE_RESULT.WIN)
        {
            rivalObject.Increment(FIELD_BATTLE_LOSE, 1);
            rivalData.battleLose++;
        }
        else if (battleResult == BATTLE_RESULT.LOSE)
        {
            rivalObject.Increment(FIELD_BATTLE_WIN, 1);
            rivalData.battleWin++;
        }

        var battleWinPercentage = new NCMBGeoPoint(0.0, 0.0);
        float battleWins = rivalData.battleWin;
        float battleLoses = rivalData.battleLose;
        battleWinPercentage.Latitude = battleWins + battleLoses > 0 ? battleWins / (battleWins + battleLoses) : 0.0;
        rivalObject[FIELD_WIN_PERCENTAGE] = battleWinPercentage;
        rivalData.battleWinPercentage.Latitude = battleWinPercentage.Latitude;

        rivalObject.SaveAsync((NCMBException e) =>
        {
            if (e != null)
            {
                AccessEnd(RESULT.FALSE);
            }
            else
            {
                // Resyncs the clock again from the rival's newly saved record.
                StartClock(rivalObject);
                rivalData.battleWin = Convert.ToInt32(rivalObject[FIELD_BATTLE_WIN]);
                rivalData.battleLose = Convert.ToInt32(rivalObject[FIELD_BATTLE_LOSE]);
                rivalData.battleChallenged = Convert.ToInt32(rivalObject[FIELD_BATTLE_CHALLENGED]);
                AccessEnd(RESULT.SUCCESS);
            }
        });
    }

    /// <summary>
    /// Adds the winner's address, subject and club to today's ProfileRanking counters, creating the
    /// day's record when none exists yet.
    /// </summary>
    private void SendProfileRankingAsync()
    {
        string dateString = DateToString(clock.clockTime);

        // A draw adds nobody, so an existing record is saved unchanged and a new one only gets its
        // day.
        List<UserData> userDataList = new List<UserData>();
        if (battleResult == BATTLE_RESULT.WIN)
        {
            userDataList.Add(myData);
        }
        else if (battleResult == BATTLE_RESULT.LOSE)
        {
            userDataList.Add(rivalData);
        }

        // Several records could exist for one day; the oldest is the one always updated and read.
        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("ProfileRanking");
        query.WhereEqualTo(FIELD_DAY, dateString);
        query.OrderByAscending("createDate");
        query.Limit = 1;

        query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
        {
            if (e != null)
            {
                AccessEnd(RESULT.FALSE);
            }
            else
            {
                if (objectList.Count != 0)
                {
                    for (int i = 0; i < userDataList.Count; i++)
                    {
                        // Only codes within the table's rows are counted; a code outside it is
                        // skipped.
                        if (NetworkFieldList.AddressList.GetLength(0) > userDataList[i].address)
                        {
                            // Column FIELD of a NetworkFieldList row holds the server column name
                            // for that row.
                            objectList[0].Increment(
                                NetworkFieldList.AddressList[userDataList[i].address, NetworkFieldList.FIELD], 1);
                        }

                        if (NetworkFieldList.SubjectList.GetLength(0) > userDataList[i].subject)
                        {
                            objectList[0].Increment(
                                NetworkFieldList.SubjectList[userDataList[i].subject, NetworkFieldList.FIELD], 1);
                        }

                        if (NetworkFieldList.ClubList.GetLength(0) > userDataList[i].club)
                        {
                            objectList[0].Increment(
                                NetworkFieldList.ClubList[userDataList[i].club, NetworkFieldList.FIELD], 1);
                        }
                    }

                    objectList[0].SaveAsync((NCMBException e2) =>
                    {
                        if (e2 != null)
                        {
                            AccessEnd(RESULT.FALSE);
                        }
                        else
                        {
                            AccessEnd(RESULT.SUCCESS);
                        }
                    });
                }
                else
                {
                    NCMBObject createObject = new NCMBObject("ProfileRanking");
                    createObject[FIELD_DAY] = dateString;
                    // A new record gets every column explicitly, 1 for the winner's row and 0
                    // elsewhere, so GetProfileRankingAsync can read every column.
                    for (int i = 0; i < userDataList.Count; i++)
                    {
                        for (int j = 0; j < NetworkFieldList.AddressList.GetLength(0); j++)
                        {
                            if (userDataList[i].address == j)
                            {
                                createObject[NetworkFieldList.AddressList[j, NetworkFieldList.FIELD]] = 1;
                            }
                            else
                            {
                                createObject[NetworkFieldList.AddressList[j, NetworkFieldList.FIELD]] = 0;
                            }
                        }

                        for (int j = 0; j < NetworkFieldList.SubjectList.GetLength(0); j++)
                        {
                            if (userDataList[i].subject == j)
                            {
                                createObject[NetworkFieldList.SubjectList[j, NetworkFieldList.FIELD]] = 1;
                            }
                            else
                            {
                                createObject[NetworkFieldList.SubjectList[j, NetworkFieldList.FIELD]] = 0;
                            }
                        }

                        for (int j = 0; j < NetworkFieldList.ClubList.GetLength(0); j++)
                        {
                            if (userDataList[i].club == j)
                            {
                                createObject[NetworkFieldList.ClubList[j, NetworkFieldList.FIELD]] = 1;
                            }
                            else
                            {
                                createObject[NetworkFieldList.ClubList[j, NetworkFieldList.FIELD]] = 0;
                            }
                        }
                    }

                    createObject.SaveAsync((NCMBException e2) =>
                    {
                        if (e2 != null)
                        {
                            AccessEnd(RESULT.FALSE);
                        }
                        else
                        {
                            AccessEnd(RESULT.SUCCESS);
                        }
                    });
                }
            }
        });
    }

    /// <summary>
    /// Reads today's ProfileRanking record into returnData, with each category sorted by count and
    /// summed; on a day with no record, every count is 0 in table order.
    /// </summary>
    private void GetProfileRankingAsync()
    {
        string dateString = DateToString(clock.clockTime);

        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("ProfileRanking");
        query.WhereEqualTo(FIELD_DAY, dateString);
        query.OrderByAscending("createDate");
        query.Limit = 1;

        query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
        {
            if (e != null)
            {
                AccessEnd(RESULT.FALSE);
            }
            else
            {
                returnData.profileRanking.Init();
                // ProfileData is a struct, so each assignment below stores a copy and reusing this
                // one variable is fine.
                var profileData = new ProfileData();

                if (objectList.Count != 0)
                {
                    for (int i = 0; i < NetworkFieldList.AddressList.GetLength(0); i++)
                    {
                        profileData.Init(i, Convert.ToInt32(objectList[0][NetworkFieldList.AddressList[i, NetworkFieldList.FIELD]]));
                        returnData.profileRanking.addressRankArray[i] = profileData;
                        returnData.profileRanking.addressRankAll += returnData.profileRanking.addressRankArray[i].count;
                    }

                    for (int i = 0; i < NetworkFieldList.SubjectList.GetLength(0); i++)
                    {
                        profileData.Init(i, Convert.ToInt32(objectList[0][NetworkFieldList.SubjectList[i, NetworkFieldList.FIELD]]));
                        returnData.profileRanking.subjectRankArray[i] = profileData;
                        returnData.profileRanking.subjectRankAll += returnData.profileRanking.subjectRankArray[i].count;
                    }

                    for (int i = 0; i < NetworkFieldList.ClubList.GetLength(0); i++)
                    {
                        profileData.Init(i, Convert.ToInt32(objectList[0][NetworkFieldList.ClubList[i, NetworkFieldList.FIELD]]));
                        returnData.profileRanking.clubRankArray[i] = profileData;
                        returnData.profileRanking.clubRankAll += returnData.profileRanking.clubRankArray[i].count;
                    }

                    // Highest count first, ties by lower index. Example: counts 3, 5, 5 at indexes
                    // 0, 1, 2 sort to (1, 5), (2, 5), (0, 3).
                    Array.Sort(returnData.profileRanking.addressRankArray, new MultiKeyComp<ProfileData>(new Comparison<ProfileData>[]
                    {
                        (x, y) => y.count - x.count, // count の 逆順
                        (x, y) => x.index - y.index, // index の 順
                    }));

                    Array.Sort(returnData.profileRanking.subjectRankArray, new MultiKeyComp<ProfileData>(new Comparison<ProfileData>[]
                    {
                        (x, y) => y.count - x.count, // count の 逆順
                        (x, y) => x.index - y.index, // index の 順
                    }));

                    Array.Sort(returnData.profileRanking.clubRankArray, new MultiKeyComp<ProfileData>(new Comparison<ProfileData>[]
                    {
                        (x, y) => y.count - x.count, // count の 逆順
                        (x, y) => x.index - y.index, // index の 順
                    }));
                }
                else
                {
                    // With no record, the totals stay 0 from Init and the arrays are left in index
                    // order.
                    for (int i = 0; i < NetworkFieldList.AddressList.GetLength(0); i++)
                    {
                        profileData.Init(i,0);
                        returnData.profileRanking.addressRankArray[i] = profileData;
                    }

                    for (int i = 0; i < NetworkFieldList.SubjectList.GetLength(0); i++)
                    {
                        profileData.Init(i, 0);
                        returnData.profileRanking.subjectRankArray[i] = profileData;
                    }

                    for (int i = 0; i < NetworkFieldList.ClubList.GetLength(0); i++)
                    {
                        profileData.Init(i, 0);
                        returnData.profileRanking.clubRankArray[i] = profileData;
                    }
                }

                AccessEnd(RESULT.SUCCESS);
            }
        });
    }

    /// <summary>
    /// Credits the player with one battle on today's column of their monthly DailyRanking record,
    /// creating the record on the first credit of the month, and refreshes the profile copy stored
    /// alongside.
    /// </summary>
    private void SendMyDailyRankingAsync()
    {
        string monthString = MonthToString(clock.clockTime);
        int days = GetDay(clock.clockTime);

        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("DailyRanking");
        query.WhereEqualTo(FIELD_USER_ID, myData.userId);
        query.WhereEqualTo(FIELD_MONTH, monthString);
        query.Limit = 1;

        query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
        {
            if (e != null)
            {
                AccessEnd(RESULT.FALSE);
            }
            else
            {
                NCMBObject createObject;
                // One record per player per month; it is found by userId and the month string.
                if (objectList.Count != 0)
                {
                    createObject = objectList[0];
                }
                else
                {
                    createObject = new NCMBObject("DailyRanking");
                }

                createObject[FIELD_USER_ID] = myData.userId;
                createObject[FIELD_USER_NAME] = myData.userName;
                createObject[FIELD_MONTH] = monthString;
                // An existing record already has all 31 day columns, so only today's column is
                // incremented.
                if (objectList.Count != 0)
                {
                    createObject.Increment(days + "days", 1);
                }
                else
                {
                    // Every day column is written up front, because GetDailyRankingAsync filters
                    // on a column being non-zero.
                    for (int i = 1; i <= 31; i++)
                    {
                        if (i == days)
                        {
                            createObject[i + "days"] = 1;
                        }
                        else
                        {
                            createObject[i + "days"] = 0;
                        }
                    }
                }
                // Profile fields are overwritten on every credit, so the ranking shows the
                // player's latest profile and totals.
                createObject[FIELD_BATTLE_WIN] = myData.battleWin;
                createObject[FIELD_BATTLE_LOSE] = myData.battleLose;
                createObject[FIELD_KIND_PEN] = myData.kindPen;
                createObject[FIELD_COLOR] = myData.color;
                createObject[FIELD_GENDER] = myData.gender;
                createObject[FIELD_AGE] = myData.age;
                createObject[FIELD_SUBJECT] = myData.subject;
                createObject[FIELD_CLUB] = myData.club;
                createObject[FIELD_ADDRESS] = myData.address;
                createObject[FIELD_TACTICS] = myData.tactics;
                createObject[FIELD_ACHIEVE1] = myData.achieve1;
                createObject[FIELD_ACHIEVE2] = myData.achieve2;
                createObject[FIELD_ACHIEVE_LINK] = myData.achieveLink;

                createObject.SaveAsync((NCMBException e2) =>
                {
                    if (e2 != null)
                    {
                        AccessEnd(RESULT.FALSE);
                    }
                    else
                    {
                        AccessEnd(RESULT.SUCCESS);
                    }
                });
            }
        });
    }

    /// <summary>
    /// Same as SendMyDailyRankingAsync but for rivalData, used when the rival wins or on a draw.
    /// </summary>
    private void SendRivalDailyRankingAsync()
    {
        string monthString = MonthToString(clock.clockTime);
        int days = GetDay(clock.clockTime);

        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("DailyRanking");
        query.WhereEqualTo(FIELD_USER_ID, rivalData.userId);
        query.WhereEqualTo(FIELD_MONTH, monthString);
        query.Limit = 1;

        query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
        {
            if (e != null)
            {
                AccessEnd(RESULT.FALSE);
            }
            else
            {
                NCMBObject createObject;
                if (objectList.Count != 0)
                {
                    createObject = objectList[0];
                }
                else
                {
                    createObject = new NCMBObject("DailyRanking");
                }

                createObject[FIELD_USER_ID] = rivalData.userId;
                createObject[FIELD_USER_NAME] = rivalData.userName;
                createObject[FIELD_MONTH] = monthString;
                if (objectList.Count != 0)
                {
                    createObject.Increment(days + "days", 1);
                }
                else
                {
                    for (int i = 1; i <= 31; i++)
                    {
                        if (i == days)
                        {
                            createObject[i + "days"] = 1;
                        }
                        else
                        {
                            createObject[i + "days"] = 0;
                        }
                    }
                }
                createObject[FIELD_BATTLE_WIN] = rivalData.battleWin;
                createObject[FIELD_BATTLE_LOSE] = rivalData.battleLose;
                createObject[FIELD_KIND_PEN] = rivalData.kindPen;
                createObject[FIELD_COLOR] = rivalData.color;
                createObject[FIELD_GENDER] = rivalData.gender;
                createObject[FIELD_AGE] = rivalData.age;
                createObject[FIELD_SUBJECT] = rivalData.subject;
                createObject[FIELD_CLUB] = rivalData.club;
                createObject[FIELD_ADDRESS] = rivalData.address;
                createObject[FIELD_TACTICS] = rivalData.tactics;
                createObject[FIELD_ACHIEVE1] = rivalData.achieve1;
                createObject[FIELD_ACHIEVE2] = rivalData.achieve2;
                createObject[FIELD_ACHIEVE_LINK] = rivalData.achieveLink;
                createObject.SaveAsync((NCMBException e2) =>
                {
                    if (e2 != null)
                    {
                        AccessEnd(RESULT.FALSE);
                    }
                    else
                    {
                        AccessEnd(RESULT.SUCCESS);
                    }
                });
            }
        });
    }

    /// <summary>
    /// Lists every player with a non-zero count on the chosen day of the month's DailyRanking
    /// records, highest count first.
    /// </summary>
    private void GetDailyRankingAsync()
    {
        // For the previous day both the month and the day shift together; on the first of a month
        // this queries the previous month's records and its last day.
        string monthString = MonthToString(clock.clockTime, argData.getDailyRanking.today);
        int days = GetDay(clock.clockTime, argData.getDailyRanking.today);

        NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("DailyRanking");
        query.WhereEqualTo(FIELD_MONTH, monthString);

        // The column name is built from the day number, matching the names written by the send
        // methods.
        query.WhereNotEqualTo(days + "days", 0);
        query.OrderByDescending(days + "days");

        query.FindAsync((List<NCMBObject> objectList, NCMBException e) =>
        {
            if (e != null)
            {
                AccessEnd(RESULT.FALSE);
            }
            else
            {
                // The array is sized to the result, so an empty result gives an empty rankArray
                // rather than null.
                returnData.dailyRanking.Init(objectList.Count);

                for (int i = 0; i < objectList.Count; i++)
                {
                    returnData.dailyRanking.rankArray[i].InitRanking(objectList[i]);
                }

                AccessEnd(RESULT.SUCCESS);
            }
        });
    }

    /// <summary>
    /// Takes a saved object's server update time as the new clock base and restarts local ticking
    /// from the current Time.time; it also reloads the stamina start time through StaminaDown.
    /// </summary>
    private void StartClock(NCMBObject obj)
    {
        // The server stamp is shifted nine hours forward, and every time written back subtracts
        // the nine hours again. Value throws if the object has no update time.
        serverTime = obj.UpdateDate.Value.AddHours(9.0);
        serverTime = serverTime.AddHours(debugAddHour);
        clock.startClockFlg = true;
        clock.startClockTime = serverTime;
        clock.clockTime = serverTime;
        clock.startRealTime = Time.time;
        StaminaDown();
    }

    /// <summary>
    /// Stamina points recovered since startHealTime. Example: 25 minutes elapsed with a ten-minute
    /// span gives 2. It returns 0 when recovery is not running or the clock is behind the start
    /// time.
    /// </summary>
    public int StaminaHeal()
    {
        if (!clock.staminaClock.startHealFlg)
        {
            return 0;
        }

        TimeSpan elapsed = clock.clockTime - clock.staminaClock.startHealTime;
        int heal = (int)(elapsed.TotalSeconds / clock.staminaClock.healTimeSpan.TotalSeconds);
        if (heal < 0)
        {
            heal = 0;
        }

        return heal;
    }

    /// <summary>
    /// Called once the recovered points have been applied. The start time moves forward by whole
    /// spans, so a partly elapsed span carries over; maxFlg stops recovery and stores the
    /// default-DateTime text as the "not running" sentinel.
    /// </summary>
    public void StaminaHealed(int _heal, bool _maxFlg)
    {
        if (!clock.staminaClock.startHealFlg)
        {
            return;
        }

        // Example: start 12:00, 25 minutes elapsed, 2 points applied gives a new start of 12:20,
        // with five minutes already counted toward the next point.
        clock.staminaClock.startHealTime =
            clock.staminaClock.startHealTime.AddSeconds(clock.staminaClock.healTimeSpan.TotalSeconds * _heal);

        if (_maxFlg)
        {
            clock.staminaClock.startHealFlg = false;
            PlayerPrefs.SetString(DEFINE_START_HEAL_TIME, new DateTime().ToString());
        }
        else
        {
            PlayerPrefs.SetString(DEFINE_START_HEAL_TIME, clock.staminaClock.startHealTime.ToString());
        }
    }

    /// <summary>
    /// Marks recovery as running. If the saved start time is the sentinel, recovery starts now;
    /// otherwise the saved start time is kept, so recovery continues across restarts.
    /// </summary>
    public void StaminaDown()
    {
        clock.staminaClock.startHealFlg = true;
        // The sentinel is default(DateTime) converted to text, compared as a string, so both sides
        // must be produced the same way.
        string savedTime = PlayerPrefs.GetString(DEFINE_START_HEAL_TIME, new DateTime().ToString());
        if (savedTime == new DateTime().ToString())
        {
            clock.staminaClock.startHealTime = clock.clockTime;
            PlayerPrefs.SetString(DEFINE_START_HEAL_TIME, clock.staminaClock.startHealTime.ToString());
        }
        else
        {
            clock.staminaClock.startHealTime =
                DateTime.Parse(PlayerPrefs.GetString(DEFINE_START_HEAL_TIME, new DateTime().ToString()));
        }
    }

    /// <summary>
    /// Time left until the next stamina point, as mm:ss. Example: 3 minutes 20 seconds into a span
    /// gives 06:40; it returns 00:00 when recovery is not running.
    /// </summary>
    public string StaminaWaitingTime()
    {
        Debug.Log("---StaminaWaitingTime:");
        TimeSpan waitTime = new TimeSpan();
        if (clock.staminaClock.startHealFlg)
        {
            // Only the Minutes and Seconds parts are formatted, so the result fits a single
            // ten-minute span.
            waitTime = clock.staminaClock.healTimeSpan - (clock.clockTime - clock.staminaClock.startHealTime);
        }

        return string.Format("{0:D2}:{1:D2}", waitTime.Minutes, waitTime.Seconds);
    }

    public string GetUserId()
    {
        return userId;
    }

    /// <summary>
    /// Random id of the given length drawn from a fixed character set, using a cryptographic random
    /// source; a negative length gives an empty string.
    /// </summary>
    private static string GenerateId(int length)
    {
        const string chars = "123456789abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ";
        StringBuilder builder = new StringBuilder(Math.Max(length, 0));
        RandomNumberGenerator rng = RandomNumberGenerator.Create();
        byte[] buffer = new byte[4];
        for (int i = 0; i < length; i++)
        {
            rng.GetBytes(buffer);
            uint value = BitConverter.ToUInt32(buffer, 0);
            // Each character comes from four random bytes read as an unsigned number and reduced
            // modulo the set size.
            builder.Append(chars[(int)(value % (uint)chars.Length)]);
        }

        return builder.ToString();
    }

    public bool GetAccessFlg()
    {
        return accessFlg;
    }

    /// <summary>
    /// Month key in yyyy/MM form for DailyRanking records; passing false uses the day before.
    /// </summary>
    private string MonthToString(DateTime dateTime, bool today = true)
    {
        if (!today)
        {
            dateTime = dateTime.AddDays(-1.0);
        }

        return dateTime.ToString("yyyy/MM");
    }

    /// <summary>
    /// Day of the month, 1 to 31, for the day columns; passing false uses the day before.
    /// </summary>
    private int GetDay(DateTime dateTime, bool today = true)
    {
        if (!today)
        {
            dateTime = dateTime.AddDays(-1.0);
        }

        return dateTime.Day;
    }

    /// <summary>
    /// Day key in yyyy/MM/dd form for ProfileRanking records.
    /// </summary>
    private string DateToString(DateTime dateTime, bool today = true)
    {
        if (!today)
        {
            dateTime = dateTime.AddDays(-1.0);
        }

        return dateTime.ToString("yyyy/MM/dd");
    }

    public DateTime GetClock()
    {
        return clock.clockTime;
    }

    /// <summary>
    /// Makes the given id the local account and saves this device's takeover code and the sign-up
    /// flag with it.
    /// </summary>
    public void ChangeId(string _id)
    {
        userId = _id;
        PlayerPrefs.SetString(DEFINE_USER_ID, userId);
        PlayerPrefs.SetString(DEFINE_TAKEOVER_ID, takeoverId);
        PlayerPrefs.SetInt(DEFINE_SIGN_UP, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Latitude and longitude drawn uniformly over their full ranges.
    /// </summary>
    private NCMBGeoPoint GetGeoPoint()
    {
        NCMBGeoPoint geo = new NCMBGeoPoint();
        geo.Latitude = UnityEngine.Random.Range(-90f, 90f);
        geo.Longitude = UnityEngine.Random.Range(-180f, 180f);
        return geo;
    }

    /// <summary>
    /// Draws dummy players until the name differs from every rivalDataList slot and from the
    /// player's own name, so names shown in one tournament are not repeated.
    /// </summary>
    private UserData DummyData(int _address)
    {
        UserData dummy;
        while (true)
        {
            dummy = DummyUserData(_address);
            bool duplicate = false;
            // Every slot is checked, including ones still holding earlier search results.
            for (int i = 0; i < rivalDataList.Length; i++)
            {
                if (rivalDataList[i].userName == dummy.userName || myData.userName == dummy.userName)
                {
                    duplicate = true;
                }
            }

            if (!duplicate)
            {
                break;
            }
        }

        return dummy;
    }

    /// <summary>
    /// Builds a fake opponent with random profile values. The name list depends on the drawn
    /// gender, and the win and loss counts are each between 1 and 9; userId stays null.
    /// </summary>
    private UserData DummyUserData(int _address)
    {
        UserData dummy = new UserData();
        dummy.gender = UnityEngine.Random.Range(0, 2);
        string[] names = dummy.gender == 0 ? OnlineProfile.BoyName : OnlineProfile.GirlName;
        dummy.userName = names[UnityEngine.Random.Range(0, names.Length)];
        dummy.kindPen = UnityEngine.Random.Range(0, 41);
        dummy.color = 0;
        dummy.age = UnityEngine.Random.Range(6, 23);
        dummy.subject = UnityEngine.Random.Range(0, OnlineUserData.SubjectList.Length);
        dummy.club = UnityEngine.Random.Range(0, OnlineUserData.ClubList.Length);
        dummy.address = _address;
        dummy.tactics = UnityEngine.Random.Range(0, OnlineUserData.TacticsList.Length);
        dummy.achieve1 = 1;
        dummy.achieve2 = 0;
        dummy.achieveLink = 0;
        dummy.battleWin = UnityEngine.Random.Range(1, 10);
        dummy.battleLose = UnityEngine.Random.Range(1, 10);
        dummy.battleDraw = 0;
        return dummy;
    }

    /// <summary>
    /// Compares by a list of keys in order, used for sorting by count and then by index.
    /// </summary>
    private class MultiKeyComp<T> : IComparer<T>
    {
        private Comparison<T>[] comps;

        public MultiKeyComp(params Comparison<T>[] c)
        {
            comps = c;
        }

        /// <summary>
        /// The first comparison that is not zero decides; if all are zero, the items count as
        /// equal.
        /// </summary>
        public int Compare(T x, T y)
        {
            int r = 0;
            foreach (var comp in comps)
                if ((r = comp(x, y)) != 0) break;
            return r;
        }
    }

    /// <summary>
    /// Individual steps held in AccessQueue; StartAccess maps each to its async method.
    /// </summary>
    public enum ACCESS_KIND
    {
        TIME = 0,
        SIGN_UP = 1,
        LOGIN = 2,
        TAKE_OVER = 3,
        UPDATE_USER_DATA = 4,
        FIND_RIVAL = 5,
        FIND_RIVAL_COMPETITION = 6,
        BATTLE_WIN = 7,
        BATTLE_LOSE = 8,
        BATTLE_MY_RESULT = 9,
        BATTLE_RIVAL_RESULT = 10,
        SEND_PROFILE_RANKING = 11,
        GET_PROFILE_RANKING = 12,
        SEND_MY_DAILY_RANKING = 13,
        SEND_RIVAL_DAILY_RANKING = 14,
        GET_DAILY_RANKING = 15,
    }

    /// <summary>
    /// Address groups that CheckArea and CheckAreaAddress link to the int arrays of the same names.
    /// </summary>
    public enum AREA
    {
        TOUHOKU = 0,
        KANTOU = 1,
        HOKUSINETU = 2,
        TOUKAI = 3,
        KINKI = 4,
        TYUGOKU = 5,
        SIKOKU = 6,
        KYUSYU = 7
    }

    /// <summary>
    /// How a battle ended from this player's side; it controls the counters and rankings updated.
    /// </summary>
    public enum BATTLE_RESULT
    {
        WIN = 0,
        LOSE = 1,
        DRAW = 2,
    }

    public enum COMPETITION
    {
        PREFECTURAL = 0,
        AREA = 1,
        NATIONAL = 2
    }

    /// <summary>
    /// Receives the chain's result and any data loaded along the way once the access is finished.
    /// </summary>
    public delegate void CallBackData(ReturnData value);

    /// <summary>
    /// Request kinds that AccessEnqueue expands into steps.
    /// </summary>
    public enum NETWORK_KIND
    {
        NONE = 0,
        TIME = 1,
        SIGN_UP = 2,
        LOGIN = 3,
        TAKE_OVER = 4,
        UPDATE_USER_DATA = 5,
        FIND_RIVAL = 6,
        FIND_RIVAL_COMPETITION = 7,
        BATTLE_RESULT = 8,
        GET_PROFILE_RANKING = 9,
        GET_DAILY_RANKING = 10,
    }

    public enum PLATFORM
    {
        ANDROID = 0,
        iOS = 1,
        OTHER = 2,
    }

    public enum RANKING_KIND
    {
        ADDRESS = 0,
        SUBJECT = 1,
        CLUB = 2
    }

    /// <summary>
    /// Outcome passed to AccessEnd; only SUCCESS and SERVER_INFO can continue a chain.
    /// </summary>
    public enum RESULT
    {
        FALSE = 0, //　通信失敗
        SUCCESS = 1, //　通信成功
        OLD_VERSION = 2, // 古いバージョン
        SERVER_INFO = 3, // サーバーお知らせ
        SERVER_STOP = 4, // サーバーストップ
        NOT_FOUND = 5, // ＩＤが見つからない
    }

    /// <summary>
    /// Server status values read by TimeAsync; INFO and STOP end the chain, and OLD is set locally
    /// when the version is too new.
    /// </summary>
    public enum SERVER_STATUS
    {
        NORMAL = 0, // 通常
        INFO = 1, // お知らせ
        STOP = 2, // サーバーストップ
        OLD = 3, // 古いバージョン
    }

    public enum STAGE_STATUS
    {
        NONE = 0, // 通常
        BAN = 1, // 採用中止
    }

    /// <summary>
    /// Account states stored in a UserData record; sign-up writes NONE.
    /// </summary>
    public enum USER_STATUS
    {
        NONE = 0, // 通常
        NO_BATTLE = 1, // 対戦拒否
        BAN = 2, // 出禁
    }
}
