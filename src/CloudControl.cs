/*
 * Keeps a server-derived clock running and exchanges score, leaderboard, energy, promotion, news
 * and purchase data with a Parse backend, as a single Unity component that survives scene loads.
 * Awake registers the static instance; Start then fetches the server timestamp, the current weekly
 * session and its countdown, and the server date, and triggers news loading. Update advances those
 * three clocks every frame so that later saves can stamp records with server time without asking
 * again. Most network operations are coroutines that start a Parse task, poll it once per frame
 * until it completes, and then apply the result on the main thread; some continuations write
 * fields directly. Leaderboard lists are refilled in place and callers are told through callbacks
 * when a fetch ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using UnityEngine;

using Parse;

using NorriLix;

public class CloudControl : MonoBehaviour
{
    #region VARIABLE

    /// <summary>
    /// Set in Awake and read through Instance; callers that run before Awake see null.
    /// </summary>
    private static CloudControl instance;

    /// <summary>
    /// Leaderboard lists are owned here and cleared and refilled in place by ParseGetTop and
    /// ParseGetTopAllTime, so references handed out by the properties stay valid but are briefly
    /// empty while a fetch runs.
    /// </summary>
    private List<UserInfo> topFriend = new List<UserInfo>();
    private List<UserInfo> topWorld = new List<UserInfo>();
    private List<UserInfo> topAllTime = new List<UserInfo>();

    /// <summary>
    /// Row caps for the weekly world and friend queries in ParseGetTop; as public fields they can
    /// be set from the Unity inspector.
    /// </summary>
    public int limitTopWorld = 20;
    public int limitTopFriend = 20;

    /// <summary>
    /// timeStamp holds server time, first read from the getTimeStamp cloud call and then advanced
    /// by whole seconds in Update; lastEnergyUpdated is copied from it on save or read from the
    /// cloud Save row on load.
    /// </summary>
    public long lastEnergyUpdated, timeStamp;

    /// <summary>
    /// Replaced by a new list at the start of each requite fetch, then grown one entry at a time as
    /// each entry's images finish downloading.
    /// </summary>
    public List<RequiteData> requiteList = new List<RequiteData>();

    /// <summary>
    /// Loaded on first use from local storage and then reused by the reward logic and
    /// SaveTimeToAvailableRequiteNext.
    /// </summary>
    private PlayerProfile player;
    /// <summary>
    /// Server date parsed in GetAndSetTime and advanced each second in Update; it filters requite
    /// entries and stamps purchase and requite records.
    /// </summary>
    private System.DateTime dateTime;

    #endregion

    #region PROPERTY

    public static CloudControl Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// True for any reachability other than NotReachable, so it reports whether a network route
    /// exists, not whether the backend answers.
    /// </summary>
    public static bool IsConnectingInternet
    {
        get { return Application.internetReachability != NetworkReachability.NotReachable; }
    }

    public List<UserInfo> TopFriend
    {
        get { return topFriend; }
    }

    public List<UserInfo> TopWorld
    {
        get { return topWorld; }
    }

    public List<UserInfo> TopAllTime
    {
        get { return topAllTime; }
    }

    public long LastEnergyUpdated
    {
        get { return lastEnergyUpdated; }
    }

    public long TimeStamp
    {
        get { return timeStamp; }
    }

    public int WeeklyHighScore
    {
        get { return weeklyHighScore; }
    }

    public System.TimeSpan NextSessionTimeSpan
    {
        get { return nextSessionTimeSpan; }
    }

    public System.DateTime DateTime
    {
        get { return dateTime; }
    }
    #endregion

    #region MONO BEHAVIOUR

    /// <summary>
    /// Runs before Start, so by the time SetupStart issues cloud calls the instance is registered
    /// and the object is marked to persist.
    /// </summary>
    void Awake()
    {
        NorriLix.PB.Init();

        // Keeps the component and its running clocks alive across scene changes.
        DontDestroyOnLoad(gameObject);

        instance = this;
    }

    private int lastTime;
    private float time;
    private int weeklyHighScore;

    void Start()
    {
        SetupStart();
    }

    /// <summary>
    /// Public so the startup fetches can be repeated. Only the timestamp fetch is a coroutine; the
    /// session calls and GetRequite all start their work and return without waiting, so the fields
    /// they fill arrive in no fixed order.
    /// </summary>
    public void SetupStart()
    {
        // Server timestamp fetch; Update only starts ticking timeStamp once this has stored a
        // positive value.
        StartCoroutine(GetTimeStamp());

        GetNextSessionTime();
        GetRequite();
        NewsController.Instance.SetNews();
    }

    /// <summary>
    /// Weekly session number from the getSession call, incremented locally each time the countdown
    /// in Update runs out.
    /// </summary>
    private int currentSession;

    private float nextSessionTime;
    private float lastNextSessionTime;
    /// <summary>
    /// Time left until the next weekly session, counted down in whole seconds by Update and reset
    /// to 7 days when it reaches zero.
    /// </summary>
    private System.TimeSpan nextSessionTimeSpan;

    /// <summary>
    /// Each clock accumulates frame time in a float and, once at least one whole second has built
    /// up, moves the whole seconds into the clock and keeps the fraction. For example, a running
    /// total of 1.3 adds 1 second and leaves 0.3.
    /// </summary>
    void Update()
    {
        // Skipped until GetTimeStamp has stored a positive server value, so the clock never ticks
        // from 0.
        if (timeStamp > 0)
        {
            time += RealTime.deltaTime;

            if ((int) time != lastTime)
            {
                timeStamp += (int) time;
                time -= (int) time;
            }
        }

        // The session countdown runs from startup even before getTimeOutNextSession answers, so it
        // can reach zero early and roll over into a 7-day reset.
        nextSessionTime += RealTime.deltaTime;

        if ((int) nextSessionTime != lastNextSessionTime)
        {
            nextSessionTimeSpan -= new System.TimeSpan(0, 0, (int) nextSessionTime);
            nextSessionTime -= (int) nextSessionTime;

            // On rollover the countdown restarts at exactly 7 days and the session counter moves
            // up by one, without asking the server again.
            if (nextSessionTimeSpan <= System.TimeSpan.Zero)
            {
                nextSessionTimeSpan = new System.TimeSpan(7, 0, 0, 0);
                currentSession++;
            }
        }

        // Advances dateTime by whole seconds the same way, so it keeps following the server date
        // parsed in GetAndSetTime.
        cntDateTime += RealTime.deltaTime;

        if ((int) cntDateTime != lastSecond)
        {
            dateTime = dateTime.AddSeconds((int) cntDateTime);
            cntDateTime -= (int) cntDateTime;
        }
    }

    /// <summary>
    /// Runs the getTimeStamp cloud function, waits for it by yielding once per frame, and stores
    /// the result in timeStamp. The continuation only fills a captured local, so the parse happens
    /// on the main thread after the wait.
    /// </summary>
    IEnumerator GetTimeStamp()
    {
        UnityEngine.Debug.Log("GetTimeStamp");

        string _timeStampStr = string.Empty;

        // Errors are logged per inner exception; on failure _timeStampStr stays empty.
        var timeStampTask = ParseCloud.CallFunctionAsync<string>("getTimeStamp", new Dictionary<string, object>()).ContinueWith(t =>
        {
            if (t.IsFaulted || t.IsCanceled)
            {
                foreach (var e in t.Exception.InnerExceptions)
                {
                    ParseException error = (ParseException) e;
                    UnityEngine.Debug.Log("Parse CloudCallStr Error:  " + error.Message + ",  " + error.Code);
                }
            }
            else if (t.IsCompleted)
            {
                _timeStampStr = t.Result;
            }
        });

        while (!timeStampTask.IsCompleted)
            yield return null;

        // The value is first read as a long; if that parse fails, an int parse of the same text is
        // tried.
        if (!long.TryParse(_timeStampStr, out timeStamp))
        {
            timeStamp = Int32.Parse(_timeStampStr);
        }
    }

    /// <summary>
    /// Fires the getSession and getTimeOutNextSession calls without waiting for them. Their
    /// continuations write currentSession and nextSessionTimeSpan directly, whenever each answer
    /// arrives.
    /// </summary>
    void GetNextSessionTime()
    {
        ParseCloud.CallFunctionAsync<string>("getSession", new Dictionary<string, object>()).ContinueWith(t =>
        {
            if (t.IsFaulted || t.IsCanceled)
            {
                foreach (var e in t.Exception.InnerExceptions)
                {
                    ParseException error = (ParseException) e;
                    UnityEngine.Debug.Log("Parse CloudCallStr Error:  " + error.Message + ",  " + error.Code);
                }
            }
            else if (t.IsCompleted)
            {
                currentSession = int.Parse(t.Result);
            }
        });

        ParseCloud.CallFunctionAsync<string>("getTimeOutNextSession", new Dictionary<string, object>()).ContinueWith(t =>
        {
            if (t.IsFaulted || t.IsCanceled)
            {
                foreach (var e in t.Exception.InnerExceptions)
                {
                    ParseException error = (ParseException) e;
                    UnityEngine.Debug.Log("Parse CloudCallStr Error:  " + error.Message + ",  " + error.Code);
                }
            }
            else if (t.IsCompleted)
            {
                // The server reply is taken as a count of milliseconds; for example "90000000"
                // becomes 25 hours, logged as Day 1 Hour 1.
                nextSessionTimeSpan = System.TimeSpan.FromMilliseconds(long.Parse(t.Result));

                UnityEngine.Debug.Log("Day: " + nextSessionTimeSpan.Days + " Hour: " + nextSessionTimeSpan.Hours + " Minute: " + nextSessionTimeSpan.Minutes + " Seconds: " + nextSessionTimeSpan.Seconds);
            }
        });
    }

    public void GetWeeklyHighScore()
    {
        StartCoroutine(GetWeekleyHighScore());
    }

    /// <summary>
    /// Gets the current session from the server, then reads this player's Score row for that
    /// session into weeklyHighScore.
    /// </summary>
    IEnumerator GetWeekleyHighScore()
    {
        int session = 0;

        // The session number is fetched again here rather than read from currentSession, so the
        // lookup uses the server's current week.
        Task sessionTask = ParseCloud.CallFunctionAsync<string>("getSession", new Dictionary<string, object>()).ContinueWith(t =>
        {
            if (t.IsFaulted || t.IsCanceled)
            {
                foreach (var e in t.Exception.InnerExceptions)
                {
                    ParseException error = (ParseException) e;
                    UnityEngine.Debug.Log("Parse CloudCallStr Error:  " + error.Message + ",  " + error.Code);
                }
            }
            else if (t.IsCompleted)
            {
                session = int.Parse(t.Result);
            }
        });

        while (!sessionTask.IsCompleted)
            yield return null;

        string parseClass = "Score";

        ParseObject parseObject = null;
        // A player's weekly row is identified by network, uid and Session together; FirstAsync
        // returns one matching row.
        ParseQuery<ParseObject> query = ParseObject.GetQuery(parseClass).WhereEqualTo("network", NorriLix.Social.Network.ToString()).WhereEqualTo("uid", NorriLix.Social.UserID).WhereEqualTo("Session", session);

        Task task = query.FirstAsync().ContinueWith(t =>
        {
            if (t.IsFaulted)
            {
                UnityEngine.Debug.Log("SubmitScore isFaulted = " + t.Exception.ToString());
            }

            if (t.IsCompleted)
            {
                parseObject = t.Result;
            }

            if (t.IsCanceled)
            {
                UnityEngine.Debug.Log("SubmitScore Canceled");
            }
        });

        while (!task.IsCompleted)
        {
            yield return null;
        }

        if (task.IsCanceled)
        {
            yield break;
        }

        // When the lookup fails, including when no row matches, parseObject stays null and the
        // weekly score is reset to 0.
        if (parseObject == null)
        {
            weeklyHighScore = 0;
        }
        else
        {
            weeklyHighScore = parseObject.Get<int>("score");
        }
    }

    /// <summary>
    /// Starts two independent coroutines: the all-time submission and the weekly one. Neither waits
    /// for the other.
    /// </summary>
    public void SubmitScore(int score)
    {
        SubmitAllTimeScore(score);

        StartCoroutine(ParseSubmitScore(score));
    }

    /// <summary>
    /// Writes the player's weekly best for the current server session. It loads the existing row,
    /// keeps it if its score is higher, otherwise creates or updates the row, and sets
    /// weeklyHighScore to the submitted score before the save finishes.
    /// </summary>
    IEnumerator ParseSubmitScore(int score)
    {
        int session = 0;

        Task sessionTask = ParseCloud.CallFunctionAsync<string>("getSession", new Dictionary<string, object>()).ContinueWith(t =>
        {
            if (t.IsFaulted || t.IsCanceled)
            {
                foreach (var e in t.Exception.InnerExceptions)
                {
                    ParseException error = (ParseException) e;
                    UnityEngine.Debug.Log("Parse CloudCallStr Error:  " + error.Message + ",  " + error.Code);
                }
            }
            else if (t.IsCompleted)
            {
                session = int.Parse(t.Result);
            }
        });

        while (!sessionTask.IsCompleted)
            yield return null;

        string parseClass = "Score";

        ParseObject parseObject = null;
        // Same row identity as in GetWeekleyHighScore: network, uid and session.
        ParseQuery<ParseObject> query = ParseObject.GetQuery(parseClass).WhereEqualTo("network", NorriLix.Social.Network.ToString()).WhereEqualTo("uid", NorriLix.Social.UserID).WhereEqualTo("Session", session);
        Task<ParseObject> task = query.FirstAsync();

        while (!task.IsCompleted)
        {
            yield return null;
        }

        if (task.IsCanceled)
        {
            yield break;
        }

        // ObjectNotFound means the player has no row for this session yet and the code falls
        // through to create one; any other failure ends the coroutine without saving.
        if (task.IsFaulted)
        {
            ParseException parseEx = task.Exception.InnerExceptions[0] as ParseException;

            if (parseEx.Code != ParseException.ErrorCode.ObjectNotFound)
            {
                yield break;
            }
        }
        else
        {
            parseObject = task.Result;
        }

        if (parseObject == null)
        {
            parseObject = new ParseObject(parseClass);
        }
        else
        {
            // A strictly higher stored score wins, so only an equal or better score is written.
            // With 120 stored, submitting 100 stops here, while submitting 120 saves again.
            if (parseObject.Get<int>("score") > score)
            {
                yield break;
            }
        }

        Task save = null;

        // The weekly cache is also refreshed when the stored row is the higher one.
        if (parseObject.ContainsKey("score") && parseObject.Get<int>("score") > score)
        {
            weeklyHighScore = parseObject.Get<int>("score");
            yield break;
        }

        parseObject["score"] = score;
        parseObject["uid"] = NorriLix.Social.UserID;
        parseObject["network"] = NorriLix.Social.Network.ToString();
        parseObject["first_name"] = NorriLix.Social.FirstName;
        parseObject["last_name"] = NorriLix.Social.LastName;
        parseObject["Session"] = session;

        // Updated before SaveAsync completes, so the local weekly score shows the submission even
        // if the save later fails.
        weeklyHighScore = score;

        save = parseObject.SaveAsync();

        while (save != null && !save.IsCompleted)
        {
            yield return null;
        }

        if (save.IsFaulted)
        {
            foreach (var error in save.Exception.InnerExceptions)
            {
                ParseException parseException = (ParseException) error;

                UnityEngine.Debug.Log("SubmitScore Error:  " + parseException.Message + ",  " + parseException.Code);
            }
        }

        UnityEngine.Debug.Log("SubmitScore Finished!");
    }

    /// <summary>
    /// Returns a random entry from TopFriend whose id is not the current user. If no such entry
    /// exists, a new empty UserInfo is returned.
    /// </summary>
    public UserInfo RandomFriend()
    {
        UserInfo user = new UserInfo();

        // The loop below only starts when at least one other user is present, so repeated random
        // draws are sure to end.
        bool picking = TopFriend.Exists(friend => friend.id != NorriLix.Social.UserID);

        while (picking)
        {
            user = TopFriend[UnityEngine.Random.Range(0, Instance.TopFriend.Count)];

            if (user.id != NorriLix.Social.UserID)
            {
                picking = false;
            }
        }

        return user;
    }

    public void SubmitAllTimeScore(int score)
    {
        StartCoroutine(ParseSubmitAllTimeScore(score));
    }

    /// <summary>
    /// Keeps one AllTimeScore row per network and uid with the best score. A lower submission does
    /// not write; it asks the server through checkResetAllTimeScore instead.
    /// </summary>
    IEnumerator ParseSubmitAllTimeScore(int score)
    {
        string parseClass = "AllTimeScore";

        ParseObject parseObject = null;
        ParseQuery<ParseObject> query = ParseObject.GetQuery(parseClass).WhereEqualTo("network", NorriLix.Social.Network.ToString()).WhereEqualTo("uid", NorriLix.Social.UserID);
        Task<ParseObject> task = query.FirstAsync();

        while (!task.IsCompleted)
            yield return null;

        if (task.IsCanceled)
            yield break;

        if (task.IsFaulted)
        {
            ParseException parseEx = task.Exception.InnerExceptions[0] as ParseException;

            if (parseEx.Code != ParseException.ErrorCode.ObjectNotFound)
            {
                yield break;
            }
        }
        else
        {
            parseObject = task.Result;
        }

        if (parseObject == null)
        {
            parseObject = new ParseObject(parseClass);
        }
        else
        {
            // Only a strictly higher stored score blocks the write; an equal score is saved again.
            if (parseObject.ContainsKey("score") && parseObject.Get<int>("score") > score)
            {
                Dictionary<string, object> _sendDataDic = new Dictionary<string, object>();
                _sendDataDic.Add("uid", NorriLix.Social.UserID);
                _sendDataDic.Add("network", NorriLix.Social.Network.ToString());
                // This call is not awaited and its result is ignored; the coroutine ends right
                // after sending it.
                ParseCloud.CallFunctionAsync<string>("checkResetAllTimeScore", _sendDataDic);

                yield break;
            }
        }

        Task save = null;

        parseObject["score"] = score;
        parseObject["uid"] = NorriLix.Social.UserID;
        parseObject["network"] = NorriLix.Social.Network.ToString();
        parseObject["first_name"] = NorriLix.Social.FirstName;
        parseObject["last_name"] = NorriLix.Social.LastName;

        save = parseObject.SaveAsync();

        while (save != null && !save.IsCompleted)
        {
            yield return null;
        }

        if (save.IsFaulted)
        {
            foreach (var error in save.Exception.InnerExceptions)
            {
                ParseException parseException = (ParseException) error;

                UnityEngine.Debug.Log("ParseSubmitAllTimeScore Error:  " + parseException.Message + ",  " + parseException.Code);
            }
        }

        UnityEngine.Debug.Log("ParseSubmitAllTimeScore Finished!");
    }

    /// <summary>
    /// Both public fetchers reuse ParseGetTop, passing the action that selects the row limit and
    /// filter, and the list to refill.
    /// </summary>
    public void GetTopFriends(Cloud.CloudCallback callback)
    {
        StartCoroutine(ParseGetTop(Cloud.CloudAction.GETTOPFRIEND, topFriend, callback));
    }

    public void GetTopWorld(Cloud.CloudCallback callback)
    {
        StartCoroutine(ParseGetTop(Cloud.CloudAction.GETTOPWORLD, topWorld, callback));
    }

    /// <summary>
    /// Builds a weekly leaderboard for the current session: fetches the session, queries Score rows
    /// ordered by score, keeps one entry per uid, and pads with the player and friends at score 0.
    /// The friend board can also grant jewel rewards. The callback runs at the end in every case,
    /// even when the query returns nothing.
    /// </summary>
    IEnumerator ParseGetTop(Cloud.CloudAction actionID, List<UserInfo> userList, Cloud.CloudCallback callback)
    {
        int session = 0;

        Task sessionTask = ParseCloud.CallFunctionAsync<string>("getSession", new Dictionary<string, object>()).ContinueWith(t =>
        {
            if (t.IsFaulted || t.IsCanceled)
            {
                foreach (var e in t.Exception.InnerExceptions)
                {
                    ParseException error = (ParseException) e;
                    UnityEngine.Debug.Log("Parse CloudCallStr Error:  " + error.Message + ",  " + error.Code);
                }
            }
            else if (t.IsCompleted)
            {
                session = int.Parse(t.Result);
            }
        });

        while (!sessionTask.IsCompleted)
        {
            yield return null;
        }

        // Any action other than the two top-list actions leaves the limit at 0.
        int limit = 0;

        if (actionID == Cloud.CloudAction.GETTOPFRIEND)
        {
            limit = limitTopFriend;
        }
        else if (actionID == Cloud.CloudAction.GETTOPWORLD)
        {
            limit = limitTopWorld;
        }

        Dictionary<string, UserInfo> idToUserDic = new Dictionary<string, UserInfo>();

        // Cleared only after the session call returns, so the list keeps its old contents until
        // then.
        userList.Clear();

        ParseQuery<ParseObject> query = ParseObject.GetQuery("Score").WhereEqualTo("network", NorriLix.Social.Network.ToString()).OrderByDescending("score").WhereEqualTo("Session", session).Limit(limit);
        List<string> idList = new List<string>();
        List<string> friendIDList = new List<string>();

        // The friend board restricts the query to friend ids plus the player's own id; the world
        // board has no uid filter.
        if (actionID == Cloud.CloudAction.GETTOPFRIEND)
        {
            for (int i = 0; i < NorriLix.Social.FriendList.Count; i++)
            {
                friendIDList.Add(NorriLix.Social.FriendList[i].id);
            }

            friendIDList.Add(NorriLix.Social.UserID);
            query = query.WhereContainedIn("uid", friendIDList);
        }

        IEnumerable<ParseObject> parseScoreList = null;

        Task task = query.FindAsync().ContinueWith(t =>
        {
            if (t.IsCompleted)
            {
                parseScoreList = t.Result;
            }
        });

        while (!task.IsCompleted)
        {
            yield return null;
        }

        if (parseScoreList != null)
        {

            // Rows come sorted by score descending, so the first row per uid is that user's best
            // and later duplicates are skipped.
            foreach (ParseObject parseScoreObject in parseScoreList)
            {
                if (idToUserDic.ContainsKey(parseScoreObject.Get<string>("uid")))
                {
                    continue;
                }
                else
                {
                    UserInfo userScoreInfo = new UserInfo();

                    userScoreInfo.id = parseScoreObject.Get<string>("uid");
                    userScoreInfo.score = parseScoreObject.Get<int>("score");
                    userScoreInfo.firstName = parseScoreObject.Get<string>("first_name");
                    userScoreInfo.lastName = parseScoreObject.Get<string>("last_name");

                    // The player's own row also refreshes the cached weekly score.
                    if (userScoreInfo.id == NorriLix.Social.UserID)
                    {
                        weeklyHighScore = userScoreInfo.score;
                    }

                    NorriLix.Social.LoadProfilePicture(userScoreInfo.id, userScoreInfo.SetPicture);

                    userList.Add(userScoreInfo);
                    idList.Add(userScoreInfo.id);
                    idToUserDic.Add(userScoreInfo.id, userScoreInfo);
                }
            }

            // Padding runs only when the list has at least two free places below the limit: with
            // limit 20 and 5 rows, 5 + 1 < 20 holds. The player is added first at score 0 if
            // absent, then every friend not yet listed, each at score 0.
            if (userList.Count + 1 < limit)
            {
                if (!idList.Contains(NorriLix.Social.UserID))
                {
                    UserInfo userScoreInfo = new UserInfo();

                    userScoreInfo.id = NorriLix.Social.UserID;
                    userScoreInfo.score = 0;
                    userScoreInfo.firstName = NorriLix.Social.FirstName;
                    userScoreInfo.lastName = NorriLix.Social.LastName;

                    NorriLix.Social.LoadProfilePicture(userScoreInfo.id, userScoreInfo.SetPicture);

                    userList.Add(userScoreInfo);
                    idList.Add(userScoreInfo.id);
                    idToUserDic.Add(userScoreInfo.id, userScoreInfo);
                }

                // Unlike ParseGetTopAllTime, this loop does not check the limit, so every missing
                // friend is appended.
                for (int i = 0; i < NorriLix.Social.FriendList.Count; i++)
                {
                    if (!idList.Contains(NorriLix.Social.FriendList[i].id))
                    {
                        UserInfo userScoreInfo = new UserInfo();

                        userScoreInfo.id = NorriLix.Social.FriendList[i].id;
                        userScoreInfo.score = 0;
                        userScoreInfo.firstName = NorriLix.Social.FriendList[i].firstName;
                        userScoreInfo.lastName = NorriLix.Social.FriendList[i].lastName;

                        NorriLix.Social.LoadProfilePicture(userScoreInfo.id, userScoreInfo.SetPicture);

                        userList.Add(userScoreInfo);
                        idList.Add(userScoreInfo.id);
                        idToUserDic.Add(userScoreInfo.id, userScoreInfo);
                    }
                }
            }
        }

        // REWARD
        if (player == null)
        {
            // The profile is loaded once and kept in the player field for later calls.
            player = NorriLix.Local.GetProfile(typeof(PlayerProfile)) as PlayerProfile;
        }

        // Friend rewards apply only to the friend board and only while the stored FriendCount is
        // under 30. The list size includes padded entries with score 0.
        if (actionID == Cloud.CloudAction.GETTOPFRIEND && parseScoreList != null && player.FriendCount < 30)
        {
            int _fCount = player.FriendCount;

            // Each threshold pays once, when the list size reaches it from a lower stored count.
            // For example, FriendCount 8 and a list of 22 pay 10 and 30 jewels, 40 in all. Jewels
            // go through TopUIController when it exists, otherwise straight onto the profile.
            if (_fCount < 10 && userList.Count >= 10)
            {
                if (TopUIController.Instance)
                {
                    TopUIController.Instance.AddJewel(10);
                }
                else
                {
                    player.Jewel += 10;
                }
            }
            if (_fCount < 20 && userList.Count >= 20)
            {
                if (TopUIController.Instance)
                {
                    TopUIController.Instance.AddJewel(30);
                }
                else
                {
                    player.Jewel += 30;
                }
            }
            if (_fCount < 30 && userList.Count >= 30)
            {
                if (TopUIController.Instance)
                {
                    TopUIController.Instance.AddJewel(50);
                }
                else
                {
                    player.Jewel += 50;
                }
            }

            // The new count is stored whether it rose or fell, and the profile is saved to the
            // cloud only when it changed.
            player.FriendCount = userList.Count;

            if (_fCount != player.FriendCount)
            {
                Cloud.SaveProfile();
            }
        }

        if (callback != null)
        {
            callback();
        }
    }

    public void GetTopAllTime(Cloud.CloudCallback callback)
    {
        StartCoroutine(ParseGetTopAllTime(topAllTime, callback));
    }

    /// <summary>
    /// Builds the all-time board from the top 5 AllTimeScore rows of the network, across all
    /// sessions, deduplicated by uid and padded with the player and friends up to 5 entries.
    /// </summary>
    IEnumerator ParseGetTopAllTime(List<UserInfo> userList, Cloud.CloudCallback callback)
    {
        int _limit = 5;

        Dictionary<string, UserInfo> idToUserDic = new Dictionary<string, UserInfo>();

        userList.Clear();

        ParseQuery<ParseObject> query = ParseObject.GetQuery("AllTimeScore").WhereEqualTo("network", NorriLix.Social.Network.ToString()).OrderByDescending("score").Limit(_limit);
        List<string> idList = new List<string>();
        IEnumerable<ParseObject> parseScoreList = null;

        Task task = query.FindAsync().ContinueWith(t =>
        {
            if (t.IsCompleted)
            {
                parseScoreList = t.Result;
            }
        });

        while (!task.IsCompleted)
        {
            yield return null;
        }

        if (parseScoreList != null)
        {
            foreach (ParseObject parseScoreObject in parseScoreList)
            {
                if (idToUserDic.ContainsKey(parseScoreObject.Get<string>("uid")))
                {
                    continue;
                }
                else
                {
                    UserInfo userScoreInfo = new UserInfo();

                    userScoreInfo.id = parseScoreObject.Get<string>("uid");
                    userScoreInfo.score = parseScoreObject.Get<int>("score");
                    userScoreInfo.firstName = parseScoreObject.Get<string>("first_name");
                    userScoreInfo.lastName = parseScoreObject.Get<string>("last_name");

                    if (userScoreInfo.id == NorriLix.Social.UserID)
                    {
                        weeklyHighScore = userScoreInfo.score;
                    }

                    NorriLix.Social.LoadProfilePicture(userScoreInfo.id, userScoreInfo.SetPicture);

                    userList.Add(userScoreInfo);
                    idList.Add(userScoreInfo.id);
                    idToUserDic.Add(userScoreInfo.id, userScoreInfo);
                }
            }

            // Padding starts with one free place, and the friend loop below re-checks the count,
            // so the list never grows past 5.
            if (userList.Count < _limit)
            {
                if (!idList.Contains(NorriLix.Social.UserID))
                {
                    UserInfo userScoreInfo = new UserInfo();

                    userScoreInfo.id = NorriLix.Social.UserID;
                    userScoreInfo.score = 0;
                    userScoreInfo.firstName = NorriLix.Social.FirstName;
                    userScoreInfo.lastName = NorriLix.Social.LastName;

                    NorriLix.Social.LoadProfilePicture(userScoreInfo.id, userScoreInfo.SetPicture);

                    userList.Add(userScoreInfo);
                    idList.Add(userScoreInfo.id);
                    idToUserDic.Add(userScoreInfo.id, userScoreInfo);
                }

                for (int i = 0; i < NorriLix.Social.FriendList.Count; i++)
                {
                    if (userList.Count < _limit && !idList.Contains(NorriLix.Social.FriendList[i].id))
                    {
                        UserInfo userScoreInfo = new UserInfo();

                        userScoreInfo.id = NorriLix.Social.FriendList[i].id;
                        userScoreInfo.score = 0;
                        userScoreInfo.firstName = NorriLix.Social.FriendList[i].firstName;
                        userScoreInfo.lastName = NorriLix.Social.FriendList[i].lastName;

                        NorriLix.Social.LoadProfilePicture(userScoreInfo.id, userScoreInfo.SetPicture);

                        userList.Add(userScoreInfo);
                        idList.Add(userScoreInfo.id);
                        idToUserDic.Add(userScoreInfo.id, userScoreInfo);
                    }
                }
            }
        }

        if (callback != null)
        {
            callback();
        }
    }



    #endregion

    #region ENERGY UPDATE

    /// <summary>
    /// Loads this player's Save row and copies its EnergyUpdate value into lastEnergyUpdated; the
    /// callback gets true when the row exists and false otherwise.
    /// </summary>
    public void LoadEnergyUpdate(Cloud.CloudSuccessCallback callback = null)
    {
        StartCoroutine(ParseSaveLoadEnergyUpdate(Cloud.CloudAction.LOADPROFILE, false, callback));
    }

    /// <summary>
    /// Stamps lastEnergyUpdated with the current server timestamp before saving, so the stored
    /// value is server time, not device time.
    /// </summary>
    public void SaveEnergyUpdate(bool needSaveAllProfile, Cloud.CloudSuccessCallback callback = null)
    {
        lastEnergyUpdated = timeStamp;
        UnityEngine.Debug.Log("SaveEnergyUpdate TimeStamp: " + lastEnergyUpdated);

        StartCoroutine(ParseSaveLoadEnergyUpdate(Cloud.CloudAction.SAVEPROFILE, needSaveAllProfile, callback));
    }

    /// <summary>
    /// Shared load and save path for the player's Save row, keyed by network and uid. Load reads
    /// EnergyUpdate; save writes uid, network and EnergyUpdate and, on request, every local profile
    /// serialized as XML under its type name.
    /// </summary>
    IEnumerator ParseSaveLoadEnergyUpdate(Cloud.CloudAction actionID, bool needSaveAllProfile = false, Cloud.CloudSuccessCallback callback = null)
    {
        UnityEngine.Debug.Log("SaveLoadEnergyUpdate");

        ParseObject parseObject = null;
        // Parse continuation states are tested IsCompleted first, so a failed lookup also takes
        // the first branch and leaves parseObject null.
        ParseQuery<ParseObject> query = ParseObject.GetQuery("Save").WhereEqualTo("network", NorriLix.Social.Network.ToString()).WhereEqualTo("uid", NorriLix.Social.UserID);
        Task task = query.FirstAsync().ContinueWith(t =>
        {
            if (t.IsCompleted)
            {
                parseObject = t.Result;
            }
            else if (t.IsFaulted)
            {
                UnityEngine.Debug.Log(t.Exception.ToString());
            }
        });

        while (!task.IsCompleted)
            yield return null;

        if (actionID == Cloud.CloudAction.LOADPROFILE)
        {
            if (parseObject != null)
            {

                // A row without EnergyUpdate leaves lastEnergyUpdated unchanged but still reports
                // success.
                if (parseObject.ContainsKey("EnergyUpdate"))
                {
                    lastEnergyUpdated = parseObject.Get<int>("EnergyUpdate");
                    UnityEngine.Debug.Log("EnergyUpdate: " + lastEnergyUpdated);
                }

                if (callback != null)
                {
                    callback(true);
                }
            }
            else
            {
                UnityEngine.Debug.Log("No Profile On Cloud");

                if (callback != null)
                {
                    callback(false);
                }
                yield break;
            }
        }
        else if (actionID == Cloud.CloudAction.SAVEPROFILE)
        {
            // With no existing row a new one is created, so saving also works for a first-time
            // player.
            if (parseObject == null)
                parseObject = new ParseObject("Save");

            Task saveTask = null;

            // The first SaveAsync stores the row as it is. The continuation then fills the fields
            // and replaces saveTask with a second SaveAsync, so the wait loop below follows that
            // second save.
            saveTask = parseObject.SaveAsync().ContinueWith(t =>
            {
                var profileList = Local.GetProfileKatsu().Objects;

                parseObject["uid"] = NorriLix.Social.UserID;
                parseObject["network"] = NorriLix.Social.Network.ToString();
                parseObject["EnergyUpdate"] = lastEnergyUpdated;

                if (needSaveAllProfile)
                {
                    // The device's profiles too, as Cloud.SaveProfile writes them: the sign-in reads those.
                    Local.SaveProfile();
                    foreach (BentoProfile _profile in profileList)
                    {
                        // Each profile is stored as a column named after its runtime type name,
                        // holding its XML.
                        parseObject[_profile.GetType().Name] = _profile.GetXML();
                    }
                }

                saveTask = parseObject.SaveAsync();
            });

            // saveTask is read again on each frame, so the wait switches to the second save once
            // the continuation has assigned it.
            while (saveTask != null && !(saveTask.IsCompleted || saveTask.IsCanceled))
                yield return null;

            // With a callback, a successful save ends the coroutine without the finish log; with
            // no callback, the result is not checked.
            if (callback != null)
            {
                if (saveTask.IsFaulted)
                {
                    callback(false);
                }
                else
                {
                    callback(true);
                    yield break;
                }
            }
        }

        if (actionID == Cloud.CloudAction.SAVEPROFILE)
        {
            UnityEngine.Debug.Log("SaveEnergyUpdate Finish!!");
        }
        else
        {
            UnityEngine.Debug.Log("LoadEnergyUpdate Finish!!");
        }
    }

    #endregion


    #region REQUITE

    public void GetRequite()
    {
        StartCoroutine(GetAndSetTime());
    }

    /// <summary>
    /// Fetches the server date as text, parses it into dateTime, and only then starts
    /// ParseGetRequite, so requite date filtering always uses the server date rather than the
    /// device clock.
    /// </summary>
    IEnumerator GetAndSetTime()
    {
        UnityEngine.Debug.Log("GetAndSetTime");

        string _timeStr = string.Empty;

        var timeTask = ParseCloud.CallFunctionAsync<string>("getTime", new Dictionary<string, object>()).ContinueWith(t =>
        {
            if (t.IsFaulted || t.IsCanceled)
            {
                foreach (var e in t.Exception.InnerExceptions)
                {
                    ParseException error = (ParseException) e;
                    UnityEngine.Debug.Log("Parse CloudCallStr Error:  " + error.Message + ",  " + error.Code);
                }
            }
            else if (t.IsCompleted)
            {
                _timeStr = t.Result;
            }
        });

        while (!timeTask.IsCompleted)
            yield return null;

        UnityEngine.Debug.Log("TimeStr: " + _timeStr);

        // Uses the space-separated fields 1 to 4 as month name, day, year and time, rearranged
        // into the day/month/year time form that ParseExact expects. Field 0 and any fields after
        // 4 are dropped.
        string[] _timeArr = _timeStr.Split(' ');
        string _newTime = _timeArr[2] + "/" + _timeArr[1] + "/" + _timeArr[3] + " " + _timeArr[4];
        // Invariant culture makes the month abbreviation parse with English names whatever the
        // device locale.
        dateTime = System.DateTime.ParseExact(_newTime, "dd/MMM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);

        isNeedUpdateDateTime = true;

        UnityEngine.Debug.Log("Start _dateTime: " + dateTime.ToString());
        UnityEngine.Debug.Log("Local _dateTime: " + dateTime.ToLocalTime().ToString());

        // CALL REQUITE
        StartCoroutine(ParseGetRequite());
    }

    /// <summary>
    /// cntDateTime holds the fractional seconds that Update has not yet added to dateTime.
    /// </summary>
    private bool isNeedUpdateDateTime;
    private float cntDateTime;
    private int lastSecond;

    /// <summary>
    /// Loads every Requite row, keeps those whose local date range contains the current server
    /// date, and downloads three images for each kept row before adding it to requiteList.
    /// </summary>
    IEnumerator ParseGetRequite()
    {
        UnityEngine.Debug.Log("ParseGetRequite");

        IEnumerable<ParseObject> parseObjectList = null;
        ParseQuery<ParseObject> query = ParseObject.GetQuery("Requite");
        Task task = query.FindAsync().ContinueWith(t =>
        {
            if (t.IsCompleted)
            {
                parseObjectList = t.Result;
            }
            else if (t.IsFaulted)
            {
                UnityEngine.Debug.Log("GetRequite Err: " + t.Exception.ToString());
            }
        });

        while (!task.IsCompleted)
            yield return null;

        if (parseObjectList != null)
        {
            System.DateTime _startDay = new System.DateTime();
            System.DateTime _endDay = new System.DateTime();

            // The list is replaced before the loop, so readers see it empty and then growing while
            // images download.
            requiteList = new List<RequiteData>();

            foreach (ParseObject parseObject in parseObjectList)
            {
                // Start and End are converted to local time and cut to midnight, so the window is
                // compared in whole local days.
                _startDay = parseObject.Get<System.DateTime>("Start");
                _startDay = _startDay.ToLocalTime();
                _startDay = new System.DateTime(_startDay.Year, _startDay.Month, _startDay.Day);

                _endDay = parseObject.Get<System.DateTime>("End");
                _endDay = _endDay.ToLocalTime();
                _endDay = new System.DateTime(_endDay.Year, _endDay.Month, _endDay.Day);

                // The end day is inclusive. An entry running from day D to day D+2 is kept from
                // midnight of D through the last second of D+2.
                if (_startDay <= dateTime.ToLocalTime() && dateTime.ToLocalTime().Date <= _endDay)
                {
                    RequiteData _requite;
                    _requite = new RequiteData();
                    _requite.objectID = parseObject.ObjectId;

                    ParseFile imageFile = parseObject.Get<ParseFile>("Image");

                    // Image, Banner and Icon are downloaded one after another, with one
                    // frame-spanning wait each, so every kept entry takes three downloads before
                    // it appears in the list.
                    WWW www = new WWW(imageFile.Url.AbsoluteUri);
                    yield return www;
                    _requite.url = parseObject.Get<string>("url");
                    _requite.texture = www.texture;

                    imageFile = parseObject.Get<ParseFile>("Banner");

                    www = new WWW(imageFile.Url.AbsoluteUri);
                    yield return www;
                    _requite.bannerTexture = www.texture;

                    imageFile = parseObject.Get<ParseFile>("Icon");

                    www = new WWW(imageFile.Url.AbsoluteUri);
                    yield return www;
                    _requite.iconTexture = www.texture;
                    _requite.start = _startDay;
                    _requite.end = _endDay;

                    _requite.id = parseObject.Get<string>("quiteId");
                    requiteList.Add(_requite);
                }
            }
        }
    }

    /// <summary>
    /// Records, in the local player profile, the current server date against a requite id, creating
    /// the RequiteTime entry the first time the id is seen. The profile is changed in memory only;
    /// this method does not save it.
    /// </summary>
    public void SaveTimeToAvailableRequiteNext(string _id)
    {
        if (player == null)
        {
            player = NorriLix.Local.GetProfile(typeof(PlayerProfile)) as PlayerProfile;
        }

        RequiteTime _rTime = player.GetRequiteTimeByID(_id);

        if (_rTime == null)
        {
            _rTime = new RequiteTime();
            player.RequiteTimeList.Add(_rTime);
        }

        _rTime.Id = _id;
        // Stored with ToBinary so the DateTime and its kind can be rebuilt later with FromBinary.
        _rTime.time = dateTime.ToBinary();
    }

    /// <summary>
    /// Sends the id to the saveCount cloud function without waiting for or reading the reply.
    /// </summary>
    public void SaveCount(string id)
    {
        Dictionary<string, object> _sendDataDic = new Dictionary<string, object>();
        _sendDataDic.Add("id", id);
        ParseCloud.CallFunctionAsync<string>("saveCount", _sendDataDic);
    }

    #endregion


    #region NEWS

    public void GetNews(NewsCallback callback)
    {
        StartCoroutine(ParseGetNews(callback));
    }

    public delegate void NewsCallback(List<NewsData> newsDataList);

    /// <summary>
    /// Loads all News rows, collects the image of each row marked active, picks one at random and
    /// downloads it. The callback receives a list with that one item, or an empty list when no row
    /// is active; it is not called when the query itself fails.
    /// </summary>
    IEnumerator ParseGetNews(NewsCallback callback)
    {
        UnityEngine.Debug.Log("ParseGetNews");

        IEnumerable<ParseObject> parseObjectList = null;
        ParseQuery<ParseObject> query = ParseObject.GetQuery("News");
        Task task = query.FindAsync().ContinueWith(t =>
        {
            if (t.IsCompleted)
            {
                parseObjectList = t.Result;
            }
            else if (t.IsFaulted)
            {
                UnityEngine.Debug.Log("ParseGetNews Err: " + t.Exception.ToString());
            }
        });

        while (!task.IsCompleted)
            yield return null;

        if (parseObjectList != null)
        {
            List<NewsData> newsDataList = new List<NewsData>();
            List<ParseFile> parseFileList = new List<ParseFile>();

            foreach (ParseObject parseObject in parseObjectList)
            {
                if (parseObject.Get<bool>("active"))
                {
                    ParseFile imageFile = parseObject.Get<ParseFile>("image");
                    parseFileList.Add(imageFile);
                }
            }

            // Only one random image is downloaded, so the list given to the callback never holds
            // more than one item.
            if (parseFileList.Count > 0)
            {
                NewsData _newsData = new NewsData();
                WWW www = new WWW(parseFileList[UnityEngine.Random.Range(0, parseFileList.Count)].Url.AbsoluteUri);
                yield return www;
                _newsData.texture2D = www.texture;
                newsDataList.Add(_newsData);
            }

            if (callback != null)
            {
                callback(newsDataList);
            }

            UnityEngine.Debug.Log("ParseGetNewsFinish!: " + newsDataList.Count);
        }
    }

    #endregion

    #region MARKET
    public void SavePurchasedHistory(int currentRuby, int buyRuby, Cloud.CloudSuccessCallback callback = null)
    {
        StartCoroutine(ParseSavePurchasedHistory(currentRuby, buyRuby, callback));
    }

    /// <summary>
    /// Adds a new PurchasedHistory row for each purchase, never updating an old one, with the
    /// balance before buying, the amount bought and the server-derived dateTime as its time.
    /// </summary>
    IEnumerator ParseSavePurchasedHistory(int currentRuby, int buyRuby, Cloud.CloudSuccessCallback callback = null)
    {
        UnityEngine.Debug.Log("SavePurchasedHistory");

        ParseObject parseObject = new ParseObject("PurchasedHistory");

        Task saveTask = null;

        parseObject["uid"] = NorriLix.Social.UserID;
        parseObject["network"] = NorriLix.Social.Network.ToString();
        parseObject["lastRuby"] = currentRuby;
        parseObject["buyRuby"] = buyRuby;
        // Uses the ticking server date rather than the device clock, so purchase times do not
        // depend on the device's time settings.
        parseObject["PurchaseTime"] = dateTime;

        saveTask = parseObject.SaveAsync();

        // Waits until the save finishes or is canceled; as in the energy save, a callback gets
        // false only when the save faulted, and success ends the coroutine without the finish log.
        while (saveTask != null && !(saveTask.IsCompleted || saveTask.IsCanceled))
            yield return null;

        if (callback != null)
        {
            if (saveTask.IsFaulted)
            {
                callback(false);
            }
            else
            {
                callback(true);
                yield break;
            }
        }

        UnityEngine.Debug.Log("SavePurchasedHistory Finish!!");
    }
    #endregion
}
