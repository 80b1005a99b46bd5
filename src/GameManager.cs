/*
 * Keeps a single persistent game-wide object that stores player progress in PlayerPrefs, starts
 * the AppLovin and Facebook SDKs and logs Facebook app events. Awake sorts levelManagers and reads
 * the category unlock flags. It then rebuilds the per-type counts and the star total, which
 * unlocks any category whose star threshold is met; SuccessLevel repeats that recount after each
 * finished level. Hints live in hintCount, mirrored under "hint_count"; ad rewards and a timed
 * coroutine add to it and useHint takes from it. ballCount and levelCompleteCount decide
 * showInterestial, and Time.timeScale is set to 0 while ads, Facebook overlays or a paused app are
 * showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Scripts.Manager;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class LevelManager
{
    public int sceneIndex;
    public LevelType levelType;
    /// <summary>
    /// Used as the PlayerPrefs key for the best star count, and with a "hint_" prefix as the key
    /// that marks a bought hint.
    /// </summary>
    public string code;
    /// <summary>
    /// Best star count so far; SuccessLevel raises it only when beaten, and CountLevel reloads it
    /// from PlayerPrefs.
    /// </summary>
    public int star;
    /// <summary>
    /// Together with levelType, sets the sort order in Awake and the "Type_Number" text sent in
    /// Facebook events.
    /// </summary>
    public int lvlNumber;
}

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first GameManager to wake; HintController and other scripts reach progress, hints
    /// and logging through it.
    /// </summary>
    public static GameManager instance = null;

    private const string SDK_KEY = "YOUR_APPLOVIN_SDK_KEY";

    public int levelIndex;
    /// <summary>
    /// Sorted by type, then by number, in Awake, so the index arguments of PlayLevel, LogUseHint
    /// and SuccessLevel are positions in that sorted order.
    /// </summary>
    public List<LevelManager> levelManagers;
    public Dictionary<LevelManager, int> completedLevels = new Dictionary<LevelManager, int>();
    /// <summary>
    /// Per-type counts of all levels and of levels with a stored star count; InitLevelCount zeroes
    /// both and CountLevel refills them.
    /// </summary>
    public Dictionary<LevelType, int> levelCountType = new Dictionary<LevelType, int>();
    public Dictionary<LevelType, int> completedLevelCountType = new Dictionary<LevelType, int>();
    /// <summary>
    /// Whether each category is unlocked; read from the "category_&lt;type&gt;" flags in Awake, and
    /// checkUnlocked only ever sets entries to true.
    /// </summary>
    public Dictionary<LevelType, bool> starToUnlock = new Dictionary<LevelType, bool>();
    
    public BallManager ball;
    public List<BallManager> ballManagers;
    public LevelType levelType;
    public float scrollY;
    

    /// <summary>
    /// Sum of the stored star counts over all levels, rebuilt from zero on every CountLevel.
    /// </summary>
    private int totalStar;
    public bool isPotrait;
    public bool isHint;
    public AudioManager audioManager;
    /// <summary>
    /// In-memory copy of the "hint_count" PlayerPrefs value; addHint and useHint save each change
    /// at once.
    /// </summary>
    public int hintCount;

    /// <summary>
    /// Counters that decide showInterestial; PlayLevel raises ballCount, both are saved on quit and
    /// pause, and both are cleared after an interstitial closes.
    /// </summary>
    public int ballCount;
    public int levelCompleteCount;
    /// <summary>
    /// Address whose Date header is the clock for free hints; set in the inspector.
    /// </summary>
    public string timeServerUrl = "https://www.google.com";

    private void OnApplicationQuit()
    {
        SaveCount();
    }

    /// <summary>
    /// Saves the counters before the app goes to the background and freezes game time until it
    /// resumes.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            SaveCount();
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }

    private void SaveCount()
    {
        PlayerPrefs.SetInt("ballCount", ballCount);
        PlayerPrefs.SetInt("levelCompleteCount", levelCompleteCount);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// True once either counter reaches its threshold: ballCount 18 with levelCompleteCount 0 gives
    /// true, while 17 and 6 gives false.
    /// </summary>
    public bool showInterestial()
    {
        if (ballCount >= 18)
        {
            return true;
        }

        if (levelCompleteCount >= 7)
        {
            return true;
        }

        return false;
    }


    private void LogAppActive()
    {
        FB.LogAppEvent(
            AppEventName.ActivatedApp
        );
    }

    public int getHintCount()
    {
        return hintCount;
    }

    private void initializeHintCount()
    {
        hintCount = PlayerPrefs.GetInt("hint_count", 0);
    }

    /// <summary>
    /// Handles AppLovin event strings; Start registers the listener as "GameManager". Each branch
    /// tests the string by substring. Showing an ad mutes audio and stops game time, and the
    /// matching hidden event restores both.
    /// </summary>
    private void onAppLovinEventReceived(string ev)
    {
        if (ev.Contains("DISPLAYEDINTER"))
        {
            audioManager.Mute();
            Time.timeScale = 0f;
        }
        else if (ev.Contains("HIDDENINTER"))
        {
            // A closed interstitial resets both counters, grants one hint and preloads the next
            // ad.
            ballCount = 0;
            levelCompleteCount = 0;
            addHint(1);
            AppLovin.PreloadInterstitial();
            audioManager.Unmute();
            Time.timeScale = 1f;
        }
        else if (ev.Contains("LOADEDINTER") || ev.Equals("LOADINTERFAILED"))
        {
        }
        else if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            // Granting the reward changes hintCount, which ends the wait in HintController's
            // AddHint coroutine.
            addHint(3);
            LogGrantHint();
        }
        else if (ev.Contains("DISPLAYEDREWARDED"))
        {
            audioManager.Mute();
            Time.timeScale = 0f;
            LogGetHint();
        }
        else if (ev.Contains("LOADEDREWARDED") || ev.Contains("LOADREWARDEDFAILED"))
        {
        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
            // Loads the next rewarded ad so the hint panel can offer it again.
            AppLovin.LoadRewardedInterstitial();
            audioManager.Unmute();
            Time.timeScale = 1f;
        }
    }


    /// <summary>
    /// One-time set-up of the surviving instance: the ad and Facebook SDKs, the level list, the
    /// counts, the chosen ball, the orientation and the hints.
    /// </summary>
    void Awake()
    {
        // A second copy, made when the menu scene loads again, never becomes the instance and
        // removes itself.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        // Starts the free-hint timer; the coroutine stops at its first web request, so no hint is
        // added during Awake.
        StartCoroutine(getTime());
        if (!SDK_KEY.Equals(SDK_KEY)) Debug.LogError("SDK KEY MISSMATCH");
        else
        {
            AppLovin.SetSdkKey(SDK_KEY);
            AppLovin.InitializeSdk();
            AppLovin.PreloadInterstitial();
            AppLovin.LoadRewardedInterstitial();
            AppLovin.SetIsAgeRestrictedUser("false");
            AppLovin.SetHasUserConsent("false");
        }

        instance = this;
        // DontDestroyOnLoad keeps this object, and all the state held in it, alive when scenes
        // change.
        DontDestroyOnLoad(this);
        Application.targetFrameRate = 60;
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
            LogAppActive();
        }

        // The sort key is (type + 1) * 1000 + lvlNumber: type 0 level 12 gives 1012 and type 1
        // level 3 gives 2003. Levels therefore group by type as long as lvlNumber stays below
        // 1000.
        levelManagers.Sort((a, b) =>
        {
            var aCompare = ((int) a.levelType + 1) * 1000 + a.lvlNumber;
            var bCompare = ((int) b.levelType + 1) * 1000 + b.lvlNumber;
            return aCompare.CompareTo(bCompare);
        });


        // InitLevelCount must come before CountLevel, because CountLevel adds to dictionary
        // entries that only InitLevelCount creates; CountLevel then unlocks categories from the
        // new star total.
        initializeUnlocked();
        InitLevelCount();
        CountLevel();

        // Restores the chosen ball; the stored index must be a valid position in ballManagers, and
        // SetBall writes it back.
        var activeBallIndex = PlayerPrefs.GetInt("ballIndex", 0);
        SetBall(ballManagers[activeBallIndex]);

        // Orientation is read before the screen is locked to portrait; face up, face down and
        // unknown readings all count as portrait.
        var deviceOrientation = Input.deviceOrientation;
        if (deviceOrientation == DeviceOrientation.Portrait ||
            deviceOrientation == DeviceOrientation.FaceDown ||
            deviceOrientation == DeviceOrientation.FaceUp ||
            deviceOrientation == DeviceOrientation.PortraitUpsideDown ||
            deviceOrientation == DeviceOrientation.Unknown)
        {
            isPotrait = true;
        }
        else
        {
            isPotrait = false;
        }

        Screen.orientation = ScreenOrientation.Portrait;

        // Loaded after getTime was started, but still before that coroutine can call addHint,
        // because the coroutine waits on its request first.
        initializeHintCount();
    }

    void Start()
    {
        audioManager = AudioManager.instance;

        // Registers this object for AppLovin callbacks, then restores the interstitial counters.
        AppLovin.SetUnityAdListener("GameManager");
        ballCount = PlayerPrefs.GetInt("ballCount", 0);
        levelCompleteCount = PlayerPrefs.GetInt("levelCompleteCount", 0);

        // Saved counters are lowered on load: ballCount 16 becomes 12 while 14 stays 14;
        // levelCompleteCount 6 becomes 4 while 5 stays 5.
        if (ballCount > 14)
        {
            ballCount -= 4;
        }

        if (levelCompleteCount > 5)
        {
            levelCompleteCount -= 2;
        }
    }

    public void PlaySound(String name)
    {
        audioManager.Play(name);
    }

    /// <summary>
    /// Facebook SDK callback: stops game time while the SDK hides the game and resumes it
    /// afterwards.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = 1f;
        }
    }

    /// <summary>
    /// Called after FB.Init; records app activation only if the SDK actually initialized.
    /// </summary>
    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
            LogAppActive();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    public int getTotalStar()
    {
        return totalStar;
    }

    /// <summary>
    /// Persists the chosen ball as its index in ballManagers so that Awake can restore it.
    /// </summary>
    public void SetBall(BallManager ballManager)
    {
        var i = ballManagers.FindIndex(obj => obj.Equals(ballManager));
        PlayerPrefs.SetInt("ballIndex", i);
        PlayerPrefs.Save();
        ball = ballManager;
    }

    public void SetLevel(int index)
    {
        levelIndex = index;
    }

    /// <summary>
    /// Counts one ball toward the interstitial threshold and logs a PlayLevel event; a type named A
    /// with lvlNumber 3 is sent as "A_3".
    /// </summary>
    public void PlayLevel(int index)
    {
        ballCount += 1;
        LevelManager lvlManager = levelManagers[index];
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        var code = $"{lvlManager.levelType.ToString()}_{lvlManager.lvlNumber.ToString()}";
        parameters["fb_level"] = code;
        FB.LogAppEvent("PlayLevel", 1f, parameters);
    }
    
    /// <summary>
    /// Logs hint use for the level at this sorted index; useHint calls it on every use, free
    /// repeats included.
    /// </summary>
    public void LogUseHint(int index)
    {
        LevelManager lvlManager = levelManagers[index];
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        var code = $"{lvlManager.levelType.ToString()}_{lvlManager.lvlNumber.ToString()}";
        parameters["fb_level"] = code;
        FB.LogAppEvent("Use Hint", 1f, parameters);
    }

    public void LogGetHint()
    {
        FB.LogAppEvent("Show Rewarded Video", 1f);
    }

    public void LogGrantHint()
    {
        FB.LogAppEvent("Rewarded Video Success", 1f);
    }

    /// <summary>
    /// Stores the star count only if it beats the saved one (saved 2 and new 1 keeps 2), then
    /// recounts so that categories can unlock. The Facebook event carries this run's star count
    /// even when it is not a new best.
    /// </summary>
    public void SuccessLevel(int index, int star)
    {
        LevelManager lvlManager = levelManagers[index];
        var code = lvlManager.code;

        if (lvlManager.star < star)
        {
            PlayerPrefs.SetInt(code, star);
            lvlManager.star = star;
            PlayerPrefs.Save();
        }

        InitLevelCount();
        CountLevel();

        Dictionary<string, object> parameters = new Dictionary<string, object>();

        var codes = $"{lvlManager.levelType.ToString()}_{lvlManager.lvlNumber.ToString()}";
        parameters["fb_level"] = codes;
        parameters["Score"] = star;
        parameters["fb_success"] = "1";

        FB.LogAppEvent("fb_mobile_level_achieved", 1f, parameters);
    }


    /// <summary>
    /// Puts every LevelType key at 0 in both count dictionaries, so CountLevel's += finds an entry
    /// and does not add onto the previous totals.
    /// </summary>
    private void InitLevelCount()
    {
        foreach (LevelType level in Enum.GetValues(typeof(LevelType)))
        {
            levelCountType[level] = 0;
            completedLevelCountType[level] = 0;
        }
    }

    /// <summary>
    /// A stored 1 under "category_&lt;type&gt;" means unlocked; any other value, or no key at all,
    /// means locked.
    /// </summary>
    private void initializeUnlocked()
    {
        string key;

        foreach (LevelType level in Enum.GetValues(typeof(LevelType)))
        {
            key = $"category_{level.ToString()}";
            var unlocked = PlayerPrefs.GetInt(key, 0);
            if (unlocked == 1)
            {
                starToUnlock[level] = true;
            }
            else
            {
                starToUnlock[level] = false;
            }
        }
    }

    /// <summary>
    /// Unlocks each category whose threshold in lvlStar is met, pairing the thresholds with
    /// LevelType values in value order. LevelType may have at most five values, one per entry. With
    /// 70 stars the first three categories unlock. PlayerPrefs is saved once, and only if some flag
    /// was written.
    /// </summary>
    private void checkUnlocked()
    {
        string key;
        var isChanged = false;
        var i = 0;

        int[] lvlStar = {0, 5, 60, 100, 140};
        var totalStar = getTotalStar();
        foreach (LevelType level in Enum.GetValues(typeof(LevelType)))
        {
            if (totalStar >= lvlStar[i])
            {
                isChanged = true;
                key = $"category_{level.ToString()}";
                PlayerPrefs.SetInt(key, 1);
                starToUnlock[level] = true;
            }

            i += 1;
        }

        if (isChanged)
        {
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Walks every level, and each one adds to its type's total. A level whose code has a stored
    /// value copies that star count into its record and into totalStar, and counts as completed. A
    /// level without a key keeps its in-memory star. Ends by running checkUnlocked with the new
    /// total.
    /// </summary>
    public void CountLevel()
    {
        string lvlCode;
        totalStar = 0;
        levelManagers.ForEach((obj) =>
        {
            levelCountType[obj.levelType] += 1;
            lvlCode = obj.code;
            if (PlayerPrefs.HasKey(lvlCode))
            {
                int lvlStar = PlayerPrefs.GetInt(lvlCode);
                obj.star = lvlStar;
                totalStar += lvlStar;
                completedLevelCountType[obj.levelType] += 1;
            }
        });
        checkUnlocked();
    }

    /// <summary>
    /// Adds hints and saves the new count at once.
    /// </summary>
    private void addHint(int hint)
    {
        hintCount += hint;
        PlayerPrefs.SetInt("hint_count", hintCount);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Charges the hints only the first time per level: a "hint_&lt;code&gt;" key marks the
    /// purchase, and later calls for the same code cost nothing but are still logged. The code must
    /// belong to a level, because its index is passed to LogUseHint.
    /// </summary>
    public void useHint(int hint, string code)
    {
        var index = levelManagers.FindIndex(obj => obj.code.Equals(code));
        LogUseHint(index);
        if (!PlayerPrefs.HasKey($"hint_{code}"))
        {
            hintCount -= hint;
            PlayerPrefs.SetInt("hint_count", hintCount);
            PlayerPrefs.SetInt($"hint_{code}", 1);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// A bought hint makes the cost free; HintController reads this to label and enable its
    /// buttons.
    /// </summary>
    public bool isHintBought(string code)
    {
        return PlayerPrefs.HasKey($"hint_{code}");
    }

    /// <summary>
    /// Grants two free hints on a twelve-hour schedule timed by the Date header of the response
    /// from timeServerUrl, not by the device clock. It grants at most once per run. With no record
    /// it grants now, and if twelve hours have passed it grants and stores the current time.
    /// Otherwise it waits out the rest and stores the due time, which keeps the twelve-hour grid.
    /// Stored times use the "yyyy/M/d H:m:s" layout that ParseExact reads back.
    /// </summary>
    public IEnumerator getTime()
    {
        if (PlayerPrefs.HasKey("last_hint_time"))
        {
            var lastHint = DateTime.ParseExact(PlayerPrefs.GetString("last_hint_time"), "yyyy/M/d H:m:s",
                System.Globalization.CultureInfo.InvariantCulture);
            WWW www = new WWW(timeServerUrl);
            yield return www;
            var currentDate = DateTime.ParseExact(www.responseHeaders["date"], "ddd, dd MMM yyyy HH:mm:ss GMT",
                System.Globalization.CultureInfo.InvariantCulture);
            var expectedDate = lastHint.AddHours(12d);

            var isEligible = DateTime.Compare(currentDate, expectedDate);
            if (isEligible > 0)
            {
                var lastHintTime =
                    $"{currentDate.Year}/{currentDate.Month}/{currentDate.Day} {currentDate.Hour}:{currentDate.Minute}:{currentDate.Second}";
                PlayerPrefs.SetString("last_hint_time", lastHintTime);
                addHint(2);
            }
            else
            {
                // If the last grant was five hours ago this waits 25200 seconds; WaitForSeconds
                // uses scaled time, so time spent with timeScale at 0 does not count.
                var second = (float) (expectedDate - currentDate).TotalSeconds;
                Debug.Log(second);
                yield return new WaitForSeconds(second);
                var lastHintTime =
                    $"{expectedDate.Year}/{expectedDate.Month}/{expectedDate.Day} {expectedDate.Hour}:{expectedDate.Minute}:{expectedDate.Second}";
                PlayerPrefs.SetString("last_hint_time", lastHintTime);
                addHint(2);
            }
        }
        else
        {
            WWW www = new WWW(timeServerUrl);
            yield return www;
            var currentDate = DateTime.ParseExact(www.responseHeaders["date"], "ddd, dd MMM yyyy HH:mm:ss GMT",
                System.Globalization.CultureInfo.InvariantCulture);
            var lastHintTime =
                $"{currentDate.Year}/{currentDate.Month}/{currentDate.Day} {currentDate.Hour}:{currentDate.Minute}:{currentDate.Second}";
            PlayerPrefs.SetString("last_hint_time", lastHintTime);
            addHint(2);
        }
    }
}
