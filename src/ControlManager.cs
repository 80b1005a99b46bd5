/*
 * Runs one level scene. Start spawns the chosen ball, places star markers on the timer slider,
 * finds the level record by scene build index, and then either waits for a tap or resumes at once
 * when the same level is loaded again. While the screen is held, each physics step advances the
 * timer and passes the pressed state to every ObjectManager; when GameManager.isHint is set, the
 * Hint coroutine replays recorded AutoControl presses instead. LateUpdate checks whether the ball
 * has left the bounds and shapes the looping "Clicking" sound. Finish and Failed freeze physics
 * and give PostGameManager a callback that starts the transition to the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cinemachine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Linq;
using System;
using TMPro;

public class ControlManager : MonoBehaviour
{


    /// <summary>
    /// Set in Awake, so the most recently awakened ControlManager is the one other scripts reach.
    /// </summary>
    public static ControlManager instance = null;
    public List<AutoControl> hints;
    public PostGameManager postGameManager;
    public GameObject explosion;
    /// <summary>
    /// Filled in Start from child objects, so it is null before Start runs; FixedUpdate checks for
    /// that.
    /// </summary>
    private ObjectManager[] objectManagers;
    private GunController[] gunControllers;
    private BowController[] bowControllers;
    private bool paused;
    public Slider slider;
    public GameObject star;
    public CinemachineVirtualCamera cinemachine;
    public CinemachineVirtualCamera cinemachineSecondary;
    public CinemachineVirtualCamera cinemachineLandscape;
    public CinemachineVirtualCamera cinemachineLandscapeSecondary;
    /// <summary>
    /// Start multiplies this by 1.5, so an inspector value of 10 gives a slider maximum of 15.
    /// </summary>
    public float maxTime;
    public float time;
    /// <summary>
    /// Thresholds as percentages (0–100) of maxTime. Each entry is removed once elapsed time passes
    /// it, and the entries left at the finish decide the star count.
    /// </summary>
    public List<float> stars;
    public Transform ball;
    private GameObject player;
    private Rigidbody2D playerRb;
    public float leftOffset;
    public float rightOffset;
    public float bottomOffset;
    public float topOffset;
    public GameObject postScene;
    private bool isFinished;
    private List<GameObject> starsObject = new List<GameObject>();
    private bool touchingButton;
    /// <summary>
    /// Stays false until the first tap, or is set true at once in Start when the level is being
    /// reloaded; FixedUpdate does nothing while it is false.
    /// </summary>
    private bool ready;
    public int levelIndex;
    private GameManager gameManager;
    /// <summary>
    /// Holds a scene build index, not a list position, and is 0 after the last level.
    /// </summary>
    private int nextLvlIndex;
    private bool isPotrait;
    public bool isFollow;

    /// <summary>
    /// Scales every lens so the reference aspect keeps its framing. In portrait 750/1334 ≈ 0.562,
    /// and on a 1080x2340 screen (≈ 0.4615) the ratio is ≈ 1.218, so all four sizes grow by about
    /// 22%. It starts from the sizes saved in Awake, so repeated calls don't compound.
    /// </summary>
    private void AdjustCamera()
    {
        float standardAspectRatioHeight;
        float standardAspectRatioWidth;
        if (isPotrait)
        {
            standardAspectRatioWidth = 750;
            standardAspectRatioHeight = 1334;
        }
        else
        {
            standardAspectRatioHeight = 750;
            standardAspectRatioWidth = 1334;
        }
        float f = standardAspectRatioWidth / standardAspectRatioHeight;
        float screenAspectRatio = (float)Screen.width / Screen.height;
        float ratio = f / screenAspectRatio;
        cinemachine.m_Lens.OrthographicSize = cinemachineDefaultSize * ratio;
        cinemachineSecondary.m_Lens.OrthographicSize = cinemachineSecondaryDefaultSize * ratio;
        cinemachineLandscape.m_Lens.OrthographicSize = cinemachineLandscapeDefaultSize * ratio;
        cinemachineLandscapeSecondary.m_Lens.OrthographicSize = cinemachineLandscapeSecondaryDefaultSize * ratio;
        cinemachine.transform.position = new Vector3(cinemachine.transform.position.x, cinemachine.transform.position.y, -1);
        cinemachineSecondary.transform.position = new Vector3(cinemachineSecondary.transform.position.x, cinemachineSecondary.transform.position.y, -1);
        cinemachineLandscape.transform.position = new Vector3(cinemachineLandscape.transform.position.x, cinemachineLandscape.transform.position.y, -1);
        cinemachineLandscapeSecondary.transform.position = new Vector3(cinemachineLandscapeSecondary.transform.position.x, cinemachineLandscapeSecondary.transform.position.y, -1);
    }

    public void StartHint()
    {
        // The cost is the numeric value of the level's type enum.
        int cost = (int)currentLevel.levelType;
        bool hintBoughtThisLevel = gameManager.isHintBought(currentLevel.code);
        // If the hint was already bought for this level, the count isn't checked, but useHint is
        // still called.
        if (!hintBoughtThisLevel && gameManager.getHintCount() < cost) { return; } //not enough hint
        gameManager.useHint(cost, currentLevel.code);
        gameManager.isHint = true;
        // Reloads the scene with isHint set, so the new Start runs the Hint coroutine instead of
        // showing an ad.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    /// <summary>
    /// Replays each AutoControl for its length in fixed steps, setting isTouched and isMoving the
    /// same way FixedUpdate would. After the last entry it releases the controls forever, and only
    /// StopCoroutine in Finish or a scene load ends it.
    /// </summary>
    public IEnumerator Hint()
    {
        foreach (AutoControl hint in hints)
        {
            // Assumes 0.02 s per fixed step and truncates, so a 1.5 s entry runs 75 steps and 0.05
            // s runs 2.
            int count = (int)(hint.seconds / 0.02);
            for (int i = 0; i < count; i++)
            {
                isMoving = false;
                isTouched = hint.pressed;
                if (hint.pressed && time < maxTime)
                {
                    incrementTime();
                }
                foreach (ObjectManager manager in objectManagers)
                {
                    manager.changeValue(hint.pressed);
                    if (manager.isMoving)
                    {
                        isMoving = true;
                    }
                }
                yield return new WaitForFixedUpdate();
            }
        }
        isTouched = false;
        while (true)
        {
            isMoving = false;
            foreach (ObjectManager manager in objectManagers)
            {
                manager.changeValue(false);
                if (manager.isMoving)
                {
                    isMoving = true;
                }
            }
            yield return new WaitForFixedUpdate();
        }

    }
    /// <summary>
    /// The default lens sizes must be saved here, before AdjustCamera in Start overwrites them.
    /// </summary>
    void Awake()
    {
        ControlManager.instance = this;
        gunControllers = GetComponentsInChildren<GunController>();
        bowControllers = GetComponentsInChildren<BowController>();
        cinemachineDefaultSize = cinemachine.m_Lens.OrthographicSize;
        cinemachineSecondaryDefaultSize = cinemachineSecondary.m_Lens.OrthographicSize;
        cinemachineLandscapeDefaultSize = cinemachineLandscape.m_Lens.OrthographicSize;
        cinemachineLandscapeSecondaryDefaultSize = cinemachineLandscapeSecondary.m_Lens.OrthographicSize;
    }

    /// <summary>
    /// Shows an interstitial when one is preloaded; otherwise it only starts a preload, so the ad
    /// appears on a later call.
    /// </summary>
    private void ShowInterestial(){
      if(gameManager.showInterestial()){
        if(AppLovin.HasPreloadedInterstitial()){
          AppLovin.ShowInterstitial();
        }
        else{
          AppLovin.PreloadInterstitial();
        }
      }
    }

    void Start()
    {
        // Start runs on every scene load, and the multiplied value lasts only for this instance.
        maxTime *= 1.5f;
        Screen.orientation = ScreenOrientation.Portrait;
        audioManager = AudioManager.instance;
        gameManager = GameManager.instance;
        audioManager.ResetPitch("Clicking");
        tapToStart = GameObject.Find("TapToStart");
        transition = GameObject.Find("Transition");
        GameObject hint = GameObject.Find("Hint");
        GameObject chooseBall = GameObject.Find("Choose Ball");
        // Pressing Hint or Choose Ball freezes the level.
        hint.GetComponent<Button>().onClick.AddListener(delegate { Pause(); });
        chooseBall.GetComponent<Button>().onClick.AddListener(delegate { Pause(); });
        

        player = Instantiate(gameManager.ball.gameObject, ball.position, Quaternion.identity);
        player.tag = "Player";
        player.GetComponent<Ball>().controlManager = this;
        player.GetComponent<Ball>().stars = explosion;
        playerRb = player.GetComponent<Rigidbody2D>();
        // Collected after the player is spawned, so the ball's body is frozen and resumed along
        // with the rest.
        rigidbodies = FindObjectsOfType<Rigidbody2D>();
        if (isFollow)
        {
            cinemachine.Follow = player.transform;
            cinemachineLandscape.Follow = player.transform;
        }
        else
        {
            GameObject.Find("Full Screen").SetActive(false);
            cinemachine.Follow = null;
            cinemachineLandscape.Follow = null;
        }
        objectManagers = GetComponentsInChildren<ObjectManager>();
        slider.maxValue = maxTime;
        float width = slider.GetComponent<RectTransform>().rect.width;
        starsObject.Clear();
        foreach (float star in stars)
        {
            GameObject starObj = Instantiate(this.star, slider.transform);
            // The slider is treated as centred on its pivot: x = percent·width − 48 − width/2.
            // With a width of 600 and a 50% star, x = 300 − 48 − 300 = −48.
            starObj.GetComponent<RectTransform>().localPosition = new Vector3((star / 100f) * width - 48 - (width) / 2, -8, 0);
            starsObject.Add(starObj);
        }
        // This end marker is not added to starsObject, so incrementTime and ClearStars never
        // remove it.
        GameObject starObj2 = Instantiate(this.star, slider.transform);
        starObj2.GetComponent<RectTransform>().localPosition = new Vector3(width - 48 - (width) / 2, -8, 0);
        int sceneIndex = SceneManager.GetActiveScene().buildIndex;
        isPotrait = gameManager.isPotrait;

        // FindIndex gives −1 when no level record uses this scene, and the lookup on the next line
        // then throws.
        levelIndex = GetLevelIndex(sceneIndex);
        currentLevel = gameManager.levelManagers[levelIndex];
        StartCoroutine("PlayGame");
        tapToStart.transform.GetChild(1).GetComponent<TextMeshProUGUI>().SetText(String.Format("Level {0}", currentLevel.lvlNumber.ToString()));
        tapToStart.transform.GetChild(2).GetComponent<TextMeshProUGUI>().SetText(currentLevel.levelType.ToString());
        // A new level, or level 0, shows tap-to-start with physics frozen. Reloading the level
        // already stored in GameManager (a retry or a hint) skips straight to play.
        if (gameManager.levelIndex != levelIndex || levelIndex == 0)
        {
            if (levelIndex != 0)
            {
                gameManager.isHint = false;
            }
            gameManager.levelCompleteCount += 1;
            PauseControllers();
            tapToStart.SetActive(true);
            gameManager.levelIndex = levelIndex;
            ready = false;
        }
        else
        {
            StartControllers();
            transition.GetComponent<Animator>().enabled = false;
            transition.GetComponent<Image>().enabled = false;
            cinemachineSecondary.Priority = 1;
            ready = true;
            RemoveTapToStart();
            if (!audioManager.isPlaying("Clicking")){
              audioManager.Play("Clicking");
            }
        }
        nextLvlIndex = GetNextLevelIndex();
        AdjustCamera();
        Application.targetFrameRate = 60;
        if (gameManager.isHint)
        {
            // Hint mode replaces touch input, so FixedUpdate returns early for the whole run.
            StartCoroutine("Hint");
        }
        else
        {
            AppLovin.ShowAd(-10000f, -50000f);
        }

    }

    /// <summary>
    /// PlayGame reports the level to GameManager one second after Start.
    /// </summary>
    private IEnumerator PlayGame()
    {
        yield return new WaitForSeconds(1);
        gameManager.PlayLevel(levelIndex);
    }

    private void ClearStars()
    {
        foreach (GameObject starObj in starsObject)
        {
            Destroy(starObj);
        }
        starsObject.Clear();
    }

    /// <summary>
    /// Rebuilds the slider markers for the new width, then gives the main camera of the active
    /// orientation priority 10. Its secondary camera takes over the other secondary's priority (11
    /// or 1), so a zoomed-out view stays zoomed out after rotating.
    /// </summary>
    private void OnChangeOrientation(bool potrait)
    {
        isPotrait = potrait;
        float width = slider.GetComponent<RectTransform>().rect.width;
        ClearStars();
        foreach (float star in stars)
        {
            GameObject starObj = Instantiate(this.star, slider.transform);
            starObj.GetComponent<RectTransform>().localPosition = new Vector3((star / 100f) * width - 48 - (width) / 2, -8, 0);
            starsObject.Add(starObj);
        }
        GameObject starObj2 = Instantiate(this.star, slider.transform);
        starObj2.GetComponent<RectTransform>().localPosition = new Vector3(width - 48 - (width) / 2, -8, 0);

        if (potrait)
        {
            cinemachine.Priority = 10;
            cinemachineSecondary.Priority = cinemachineLandscapeSecondary.Priority;
            cinemachineLandscape.Priority = 2;
            cinemachineLandscapeSecondary.Priority = 1;
        }
        else
        {
            cinemachineLandscape.Priority = 10;
            cinemachineLandscapeSecondary.Priority = cinemachineSecondary.Priority;
            cinemachine.Priority = 2;
            cinemachineSecondary.Priority = 1;
        }
        AdjustCamera();
    }
    /// <summary>
    /// Resumes every body captured in Start plus all gun and bow controllers. PauseControllers
    /// below does the reverse.
    /// </summary>
    private void StartControllers()
    {
        foreach (Rigidbody2D rb in rigidbodies)
        {
            rb.simulated = true;
        }
        if (gunControllers.Length > 0)
        {
            foreach (GunController controller in gunControllers)
            {
                controller.Unpause();
            }
        }
        if (bowControllers.Length > 0)
        {
            foreach (BowController controller in bowControllers)
            {
                controller.Unpause();
            }
        }
    }

    private void PauseControllers()
    {
        foreach (Rigidbody2D rb in rigidbodies)
        {
            rb.simulated = false;
        }
        if (gunControllers.Length > 0)
        {
            foreach (GunController controller in gunControllers)
            {
                controller.Pause();
            }
        }
        if (bowControllers.Length > 0)
        {
            foreach (BowController controller in bowControllers)
            {
                controller.Pause();
            }
        }
    }

    private int GetLevelIndex(int sceneIndex)
    {
        List<LevelManager> levelManagers = gameManager.levelManagers;
        return levelManagers.FindIndex(obj => obj.sceneIndex == sceneIndex);
    }
    /// <summary>
    /// Wraps to scene 0 after the last entry: with five levels and levelIndex 4 it returns 0.
    /// </summary>
    private int GetNextLevelIndex()
    {
        List<LevelManager> levelManagers = gameManager.levelManagers;
        if (levelIndex + 1 == levelManagers.Count)
        {
            return 0;
        }
        return levelManagers[levelIndex + 1].sceneIndex;
    }

    public void toSecondaryCamera()
    {
        audioManager.Play("Click");
        if (isPotrait)
        {
            // A priority of 11 outranks the main camera's 10, so Cinemachine blends to the
            // secondary view; toMainCamera sets it back to 1.
            cinemachineSecondary.Priority = 11;
        }
        else
        {
            cinemachineLandscapeSecondary.Priority = 11;
        }
    }

    public void toMainCamera()
    {
        audioManager.Play("Click");
        if (isPotrait)
        {
            cinemachineSecondary.Priority = 1;
        }
        else
        {
            cinemachineLandscapeSecondary.Priority = 1;
        }
    }

    public void BallonPop()
    {
        audioManager.Play("BallonPop");
    }

    /// <summary>
    /// Only the left, right and bottom bounds end the level; the ball can go as high as it likes.
    /// </summary>
    private void checkFailed()
    {
        if (isFinished) return;
        Vector3 ballPos = player.transform.position;
        if (ballPos.x > rightOffset || ballPos.x < leftOffset || ballPos.y < bottomOffset)
        {
            audioManager.Play("Lost");
            Failed();
            return;
        }
    }

    /// <summary>
    /// May run more than once; the sound is stopped only on the first call, but the rest repeats
    /// each time.
    /// </summary>
    public void Failed()
    {
        if (!isFinished)
        {
            audioManager.Stop("Clicking");
        }
        PauseControllers();
        // Only the portrait camera stops following; the landscape camera keeps its target.
        cinemachine.Follow = null;
        postScene.SetActive(true);
        isFinished = true;
        // The callback passed here starts the transition animation toward nextLvlIndex.
        postGameManager.Failed(nextLvlIndex, gameManager, levelIndex, delegate
        {
            transition.GetComponent<Animator>().enabled = true;
            transition.GetComponent<Animator>().SetTrigger("Done");
            transition.GetComponent<Transition>().nextScene = nextLvlIndex;
            audioManager.Play("Click");
        });
        ShowInterestial();
    }

    /// <summary>
    /// In hint mode, reaching the goal is reported as a failure. isHint is cleared after Failed
    /// runs, so the next load plays normally.
    /// </summary>
    public void Finish()
    {
        if (gameManager.isHint)
        {
            Failed();
            gameManager.isHint = false;
            StopCoroutine("Hint");
            return;
        }
        audioManager.Play("Win");
        audioManager.Stop("Clicking");
        PauseControllers();
        cinemachine.Follow = null;
        postScene.SetActive(true);
        isFinished = true;
        // Counts the stars not yet lost plus the end marker: with thresholds [30, 60] and only the
        // 30 passed, starCount is 2.
        int starCount = 1 + stars.Count;
        postGameManager.Success(starCount, nextLvlIndex, gameManager, levelIndex, delegate
        {
            transition.GetComponent<Animator>().enabled = true;
            transition.GetComponent<Animator>().SetTrigger("Done");
            transition.GetComponent<Transition>().nextScene = nextLvlIndex;
            audioManager.Play("Click");
        });
        ShowInterestial();
    }

    /// <summary>
    /// Called from FixedUpdate or Hint, where Time.deltaTime is the fixed step. With maxTime 15, a
    /// 40% star pops once time passes 6.
    /// </summary>
    private void incrementTime()
    {
        time += Time.deltaTime;
        slider.value = time;
        for (int i = 0; i < stars.Count; i++)
        {
            if (((time) / (maxTime)) > (stars[i] / 100))
            {
                Destroy(starsObject[i]);
                stars.RemoveAt(i);
                starsObject.RemoveAt(i);
                audioManager.Play("Pop");
            }
        }
    }

    private void RemoveTapToStart()
    {
        tapToStart.GetComponent<Image>().enabled = false;
    }
    private GameObject transition;
    private AudioManager audioManager;
    private bool isMoving;
    private bool isTouched;

    /// <summary>
    /// Only handles leaving the tap-to-start screen; gameplay input is read in FixedUpdate.
    /// </summary>
    void Update()
    {
        touched = touchScreen();
        if (!ready)
        {
            if (touched)
            {
                RemoveTapToStart();
                // Physics and controllers resume 0.1 s after the tap.
                StartCoroutine("SetReady");
                cinemachineSecondary.Priority = 1;
            }
            return;
        }

    }
    private bool isHint;
    private LevelManager currentLevel;

    /// <summary>
    /// In hint mode the replayed press counts as the touch. A real touch is ignored while the
    /// EventSystem has a selected UI object, so tapping buttons doesn't drive the level.
    /// </summary>
    private bool touchScreen()
    {
        if (gameManager.isHint)
        {   
            return isTouched;
        }
        if(Input.touchCount > 0){
           if( EventSystem.current.currentSelectedGameObject != null)
          return false;
        return true;
        }
        return false;
    }
    private float pitch = 1f;
    private GameObject darkTint;
    /// <summary>
    /// Runs after every Update, so touched is read again here. The Clicking sound plays only while
    /// some ObjectManager moves and stops on pause or finish.
    /// </summary>
    void LateUpdate()
    {
        if (paused && audioManager.isPlaying("Clicking"))
        {
            audioManager.Stop("Clicking");
        }
        touched = touchScreen();
        checkFailed();
        if (isMoving)
        {
            if(!audioManager.isPlaying("Clicking")){
              audioManager.Play("Clicking");
            }
        }
        else
        {
            if (audioManager.isPlaying("Clicking"))
            {
                audioManager.Stop("Clicking");
            }
        }
        if (isFinished)
        {
            if (audioManager.isPlaying("Clicking"))
            {
                audioManager.Stop("Clicking");
            }
        }
        if (touched)
        {
            // Eases the pitch 8% of the way toward 1.8 each frame while held (from 1.0 the next
            // value is 1.064) and toward 0.8 when released.
            pitch = Mathf.Lerp(pitch, 1.8f, 0.08f);
        }
        else
        {
            pitch = Mathf.Lerp(pitch, 0.8f, 0.08f);
        }
        audioManager.SetPitch("Clicking", pitch);
    }

    public void Pause()
    {
        audioManager.Play("Click");
        audioManager.Stop("Clicking");
        paused = true;
        PauseControllers();
    }

    public void Unpause()
    {
        audioManager.Play("Click");
        audioManager.Stop("Clicking");
        paused = false;
        StartControllers();
    }

    private IEnumerator SetReady()
    {
        yield return new WaitForSeconds(0.1f);
        ready = true;
        StartControllers();
        if (!audioManager.isPlaying("Clicking")){
          audioManager.Play("Clicking");
        }
    }


    /// <summary>
    /// Skipped in hint mode, before the tap, after the finish and while paused. Otherwise a held
    /// touch runs the timer until maxTime and drives every ObjectManager.
    /// </summary>
    void FixedUpdate()
    {
        if (gameManager.isHint)
        {
            return;
        }
        if (!ready)
        {
            return;
        }
        if (isFinished)
        {
            return;
        }
        if (paused)
        {
            return;
        }
        bool isPressed = false;
        if (touched)
        {
            isPressed = true;
            if (time < maxTime)
            {
                incrementTime();
            }
        }
        else
        {
            isPressed = false;
        }
        if (objectManagers != null)
        {
            isMoving = false;
            foreach (ObjectManager manager in objectManagers)
            {
                manager.changeValue(isPressed);
                if (manager.isMoving)
                {
                    isMoving = true;
                }
            }
        }

    }
    /// <summary>
    /// Every 2D body in the scene at Start; bodies created later are not paused or resumed.
    /// </summary>
    private UnityEngine.Rigidbody2D[] rigidbodies;
    private bool touched;
    /// <summary>
    /// Lens sizes as set in the inspector, captured in Awake.
    /// </summary>
    private float cinemachineDefaultSize;
    private float cinemachineSecondaryDefaultSize;
    private float cinemachineLandscapeDefaultSize;
    private float cinemachineLandscapeSecondaryDefaultSize;
    private GameObject tapToStart;
}
