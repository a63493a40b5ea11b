/*
 * Runs the in-level screens (tap-to-start, pause, revive, game over and victory) and sends
 * GameAnalytics progression events at level start, exit and completion. Each Status method keeps a
 * visible_ flag, so a repeated call does nothing. Showing a panel makes its CanvasGroup opaque and
 * clickable and plays its show animation. Hiding plays the hide animation and clears the
 * CanvasGroup one second later through Invoke. The tap-to-start panel is switched on and off as a
 * GameObject instead. Update turns a tap on that panel into the player's run and Escape into pause
 * or leaving, and PauseButton saves the run direction that the next tap resumes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using GameAnalyticsSDK;

public class Level_UI : MonoBehaviour {
    private static Level_UI instance = null;
    public static Level_UI Instance { get { return instance; } }

    private SavingScript savingScript;
    private SoundManager soundManager;
    private Player player;

    [Header("Panels")]
    public GameObject panel_hud;
    public GameObject panel_gameOver;
    public GameObject panel_pause;
    public GameObject panel_revive;
    public GameObject panel_victory;
    public GameObject panel_tapToStart;

    CanvasGroup canvasGroup_hud;
    CanvasGroup canvasGroup_gameOver;
    CanvasGroup canvasGroup_pause;
    CanvasGroup canvasGroup_revive;
    CanvasGroup canvasGroup_victory;

    Animator animator_hud;
    Animator animator_gameOver;
    Animator animator_pause;
    Animator animator_revive;
    Animator animator_victory;
    Animator animator_tapToStart;

    Level_UI_Window_Victory level_UI_Window_Victory;
    Level_UI_Window_Revive level_UI_Window_Revive;
    Level_UI_Window_GameOver level_UI_Window_GameOver;

    Level_HUD level_HUD;

    LoadingScreenControlller loadingScreenController;

    bool visible_hud;
    bool visible_gameOverPanel;
    bool visible_pausePanel;
    bool visible_revivePanel;
    bool visible_victoryPanel;
    bool visible_tapTostartPanel;

    public bool gamePaused;

    /// <summary>
    /// When set, the next tap takes its direction from the spawn point's Checkpoint; the flag is
    /// cleared after that one use.
    /// </summary>
    public bool spawnFromCheckpoint;

    /// <summary>
    /// PauseButton saves the run direction here; 0 means none was saved, and the next tap then
    /// starts with direction 1.
    /// </summary>
    int oldDir;

    CanvasScaler canvasScaler;

    private void Awake()
    {
        instance = this;

        canvasGroup_hud = panel_hud.GetComponent<CanvasGroup>();
        canvasGroup_gameOver = panel_gameOver.GetComponent<CanvasGroup>();
        canvasGroup_pause = panel_pause.GetComponent<CanvasGroup>();
        canvasGroup_revive = panel_revive.GetComponent<CanvasGroup>();
        canvasGroup_victory = panel_victory.GetComponent<CanvasGroup>();

        animator_hud = panel_hud.GetComponent<Animator>();
        animator_gameOver = panel_gameOver.GetComponent<Animator>();
        animator_pause = panel_pause.GetComponent<Animator>();
        animator_revive = panel_revive.GetComponent<Animator>();
        animator_victory = panel_victory.GetComponent<Animator>();
        animator_tapToStart = panel_tapToStart.GetComponent<Animator>();

        level_UI_Window_Revive = panel_revive.GetComponent<Level_UI_Window_Revive>();
        level_UI_Window_Victory = panel_victory.GetComponent<Level_UI_Window_Victory>();
        level_UI_Window_GameOver = panel_gameOver.GetComponent<Level_UI_Window_GameOver>();

        level_HUD = panel_hud.GetComponent<Level_HUD>();
    }

    private void Start()
    {
        Debug.Log("GameAnalytics.Start");
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "LEVEL_" + Level_Manager.Instance.levelNumber.ToString());

        savingScript = SavingScript.instance;
        soundManager = SoundManager.Instance;
        player = Player.Instance;

        // Resets the revive animator to its default state before the panel is first shown.
        animator_revive.Rebind();

        // The level opens waiting for a tap, with player.playerStart held false.
        TapToStartStatus(true);

        loadingScreenController = FindObjectOfType<LoadingScreenControlller>();

        soundManager.musicToPlay = 2;

        canvasScaler = GetComponent<CanvasScaler>();
        ScaleUI();
    }

    void ScaleUI()
    {
        // Wide screens match height: a 16:9 camera has an aspect of about 1.78 and gets 1.0.
        // Narrower screens match width and use a fixed orthographic size, so 4:3 at 1.33 gets 0.
        if (Camera.main.aspect >= 1.77f)
        {
            canvasScaler.matchWidthOrHeight = 1.0f;
        }
        else
        {
            canvasScaler.matchWidthOrHeight = 0f;
            Camera.main.orthographicSize = 102;
        }
    }

    private void Update()
    {
        // A tap acts only while the tap-to-start panel is up; taps at other times are ignored
        // here.
        if (Input.GetMouseButtonDown(0))
        {
            if (visible_tapTostartPanel == true)
            {
                if (spawnFromCheckpoint == true)
                {
                    // A spawn point without a Checkpoint component starts the run with direction
                    // 1.
                    if (GameManager.instance.LevelSpawnPoint.GetComponent<Checkpoint>() != null)
                    {
                        player.StartPlayerRun(GameManager.instance.LevelSpawnPoint.GetComponent<Checkpoint>().spawnDirection);
                    }
                    else
                    {
                        player.StartPlayerRun(1);
                    }
                    spawnFromCheckpoint = false;
                }
                else
                {
                    if (oldDir == 0)
                    {
                        player.StartPlayerRun(1);
                    }
                    else
                    {
                        player.StartPlayerRun(oldDir);
                    }
                }
                TapToStartStatus(false);
                // On levels 9 and 41 the same tap also releases and respawns the boss.
                if (Level_Manager.Instance.levelNumber == 9)
                {
                    if (Boss_1.Instance != null)
                    {
                        Boss_1.Instance.canMove = true;
                        Boss_1.Instance.Respawn();
                    }
                }
                if (Level_Manager.Instance.levelNumber == 41)
                {
                    if (Boss_1.Instance != null)
                    {
                        Boss_1.Instance.canMove = true;
                        Boss_1.Instance.Respawn();
                    }
                }
            }
        }

        // Escape on an open pause panel leaves the level through HomeButton; otherwise it tries to
        // pause, which PauseButton refuses while another panel is up.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (visible_pausePanel == true)
            {
                HomeButton();
            }
            else
            {
                PauseButton();
            }
        }
    }

    public void TapToStartStatus(bool _make_visible)
    {
        if (_make_visible)
        {
            // This guard stops a repeated show from replaying the animation; the flag below is
            // written either way.
            if (visible_tapTostartPanel == false)
            {
                panel_tapToStart.SetActive(true);
                animator_tapToStart.Play("Level_Window_TapToStart_Show");

                player.playerStart = false;
            }
        }
        else
        {
            if (visible_tapTostartPanel == true)
            {
                animator_tapToStart.Play("Level_Window_TapToStart_Hide");

                // playerStart turns true after 0.1 s, and the panel is switched off after 0.6 s,
                // which leaves time for the hide animation.
                Invoke("PlayerStart", 0.1f);
                Invoke("HideTapToStartPanel", 0.6f);
            }
        }

        visible_tapTostartPanel = _make_visible;
    }

    void PlayerStart()
    {
        player.playerStart = true;
    }

    private void HideTapToStartPanel()
    {
        panel_tapToStart.SetActive(false);
    }

    public void GameOverPanelStatus(bool _make_visible)
    {
        // Rebind runs on every call and puts the animator back to its default state before a show
        // or hide plays.
        animator_gameOver.Rebind();

        if (_make_visible == true)
        {
            if (visible_gameOverPanel == false)
            {
                // The window refreshes its purchase buttons before it becomes visible.
                level_UI_Window_GameOver.SetWindow();

                visible_gameOverPanel = true;
                canvasGroup_gameOver.alpha = 1;
                canvasGroup_gameOver.interactable = true;
                canvasGroup_gameOver.blocksRaycasts = true;

                animator_gameOver.Play("Level_Window_GameOver_Show");
            }
        }
        else
        {
            if (visible_gameOverPanel == true)
            {
                visible_gameOverPanel = false;
                animator_gameOver.Play("Level_Window_GameOver_Hide");

                // The CanvasGroup stays opaque and clickable for one second while the hide
                // animation plays.
                Invoke("HideGameOverPanel", 1);
            }
        }
    }

    void HideGameOverPanel()
    {
        canvasGroup_gameOver.alpha = 0;
        canvasGroup_gameOver.interactable = false;
        canvasGroup_gameOver.blocksRaycasts = false;
    }

    public void PausePanelStatus(bool _make_visible)
    {
        // gamePaused follows the request even when the panel is already in that state.
        gamePaused = _make_visible;
        if (_make_visible == true)
        {
            if (visible_pausePanel == false)
            {
                visible_pausePanel = true;
                canvasGroup_pause.alpha = 1;
                canvasGroup_pause.interactable = true;
                canvasGroup_pause.blocksRaycasts = true;

                animator_pause.Play("Level_Window_Pause_Show");
            }
        }
        else
        {
            if (visible_pausePanel == true)
            {
                visible_pausePanel = false;
                animator_pause.Play("Level_Window_Pause_Hide");

                Invoke("HidePausePanel", 1);
            }
        }
    }

    void HidePausePanel()
    {
        canvasGroup_pause.alpha = 0;
        canvasGroup_pause.interactable = false;
        canvasGroup_pause.blocksRaycasts = false;
    }

    public void PauseButton()
    {
        // Pausing is refused while any other panel, including victory and tap-to-start, is up.
        // oldDir keeps the running direction so the next tap resumes it.
        if (visible_gameOverPanel == false && visible_revivePanel == false && visible_pausePanel == false && visible_tapTostartPanel == false && visible_victoryPanel == false)
        {
            Time.timeScale = 0;
            PausePanelStatus(true);
            oldDir = player.moveX;
        }
    }

    public void ResumeButton()
    {
        // Direction 0 is passed here; the real direction comes from oldDir on the next tap.
        player.StartPlayerRun(0);

        // Scaled time must run again before PausePanelStatus(false), because its one-second Invoke
        // that clears the panel would not fire at timeScale 0.
        Time.timeScale = 1;

        PausePanelStatus(false);

        TapToStartStatus(true);
        visible_tapTostartPanel = true;

        // On levels 9 and 41 the boss is frozen and respawned, so it waits for the tap along with
        // the player.
        if (Level_Manager.Instance.levelNumber == 9)
        {
            Boss_1.Instance.canMove = false;
            Boss_1.Instance.Respawn();
        }
        if (Level_Manager.Instance.levelNumber == 41)
        {
            Boss_1.Instance.canMove = false;
            Boss_1.Instance.Respawn();
        }
    }

    public void HomeButton()
    {
        // Progress is saved before the Fail event and the scene change.
        savingScript.SaveAllData();
        Debug.Log("GameAnalytics.Exit");
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "LEVEL_" + Level_Manager.Instance.levelNumber.ToString());

        savingScript.openMapFromIdle = false;
        player.StartPlayerRun(0);
        // timeScale is reset because Escape can reach this method from the paused state, where
        // timeScale is 0.
        Time.timeScale = 1;

        loadingScreenController.StartLoading(2, true);
    }

    public void RevivePanelStatus(bool _make_visible)
    {
        if (_make_visible == true)
        {
            if (visible_revivePanel == false)
            {
                visible_revivePanel = true;
                canvasGroup_revive.alpha = 1;
                canvasGroup_revive.interactable = true;
                canvasGroup_revive.blocksRaycasts = true;

                animator_revive.Play("Level_Window_Revive_Show");
                // The window is set up after its show animation starts; unlike game over and
                // victory, the revive animator is rebound only once, in Start.
                level_UI_Window_Revive.SetUpWindow();
            }
        }
        else
        {
            if (visible_revivePanel == true)
            {
                visible_revivePanel = false;
                animator_revive.Play("Level_Window_Revive_Hide");

                Invoke("HideRevivePanel", 1);
            }
        }
    }

    void HideRevivePanel()
    {
        canvasGroup_revive.alpha = 0;
        canvasGroup_revive.interactable = false;
        canvasGroup_revive.blocksRaycasts = false;
    }

    public void VictoryPanelStatus(bool _make_visible)
    {
        animator_victory.Rebind();

        if (_make_visible == true)
        {
            if (visible_victoryPanel == false)
            {
                Debug.Log("GameAnalytics.Complete");
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "LEVEL_" + Level_Manager.Instance.levelNumber.ToString());
                // The design event carries the seconds since the level loaded as its value.
                GameAnalytics.NewDesignEvent("COMPLETE_LEVEL_" + Level_Manager.Instance.levelNumber.ToString(), Time.timeSinceLevelLoad);

                // The victory window gets this level's counts from the HUD in the order stars,
                // carrots, chicks, coins.
                level_UI_Window_Victory.SetWindow(level_HUD.stars, level_HUD.carrots, level_HUD.chicks, level_HUD.coins);

                visible_victoryPanel = true;
                canvasGroup_victory.alpha = 1;
                canvasGroup_victory.interactable = true;
                canvasGroup_victory.blocksRaycasts = true;

                animator_victory.Play("Level_Window_Victory_Show");
            }
        }
        else
        {
            if (visible_victoryPanel == true)
            {
                visible_victoryPanel = false;
                animator_victory.Play("Level_Window_Victory_Hide");

                Invoke("HideVictoryPanel", 1);
            }
        }
    }

    void HideVictoryPanel()
    {
        canvasGroup_victory.alpha = 0;
        canvasGroup_victory.interactable = false;
        canvasGroup_victory.blocksRaycasts = false;
    }
}
