/*
 * Runs the revive offer shown after the player fails. SetUpWindow prices the revive in carrots,
 * and 0.8 s later a slider starts counting down the level's revive time; when it runs out, the
 * revive panel is swapped for the game-over panel. The player can stop the countdown by paying
 * carrots (ReviveByCarrots) or by watching a rewarded ad (ButtonReviveAD, then ReviveByAD). Both
 * routes respawn the player from the checkpoint and turn the sprite toward the spawn direction.
 * reviveTries lives on this instance and multiplies the carrot price across revives.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using GameAnalyticsSDK;

public class Level_UI_Window_Revive : MonoBehaviour
{
    #region Instance
    /// <summary>
    /// Set in Awake, so each new window instance overwrites the previous one.
    /// </summary>
    static Level_UI_Window_Revive instance = null;

    public static Level_UI_Window_Revive Instance
    {
        get
        {
            return instance;
        }
    }
    #endregion


    private SavingScript savingScript;
    private Level_Manager level_Manager;
    private Level_UI level_UI;
    private Player player;


    [SerializeField] private TextMeshProUGUI text_continuePrice;
    [SerializeField] private TextMeshProUGUI text_carrots;

    [SerializeField] private Slider slider_time;

    [SerializeField] private Button button_reviveCarrots;
    [SerializeField] private Button button_reviveADS;

    /// <summary>
    /// Update reads this every frame; StartTimer sets it, and it is cleared when the countdown ends
    /// or a revive happens.
    /// </summary>
    private bool timerActive;

    /// <summary>
    /// Price multiplier that starts at 1 and grows by 2 after each carrot revive, so with a base
    /// price of 10 the revives cost 10, then 30, then 50.
    /// </summary>
    private int reviveTries = 1;


    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// References are fetched in Start rather than Awake, so the other singletons have already run
    /// their own Awake and set their instances.
    /// </summary>
    void Start()
    {
        savingScript = SavingScript.instance;
        level_Manager = Level_Manager.Instance;
        level_UI = Level_UI.Instance;
        player = Player.Instance;
    }

    void Update()
    {
        if (timerActive)
        {
            ReviveTimer();
        }
    }

    public void SetUpWindow()
    {
        // The price is this level's revivePrice entry times reviveTries, and the same product
        // decides below whether the carrot button is usable.
        text_continuePrice.text = (savingScript.revivePrice[level_Manager.levelNumber]  * reviveTries).ToString() +"<sprite=2>";
        text_carrots.text = savingScript.carrots.ToString() + "<sprite=2>";

        // The countdown starts 0.8 s after setup; both revive methods cancel this pending call, so
        // a quick revive does not start the timer afterwards.
        Invoke("StartTimer", 0.8f);

        // The button is enabled when the carrots cover the price, exactly the price included.
        if (savingScript.carrots >= savingScript.revivePrice[level_Manager.levelNumber] * reviveTries)
        {
            button_reviveCarrots.interactable = true;
        }else
        {
            button_reviveCarrots.interactable = false;
        }
    }

    void StartTimer()
    {
        timerActive = true;

        // The slider runs from reviveTime down to 0.
        slider_time.maxValue = level_Manager.reviveTime;
        slider_time.value = slider_time.maxValue;
        slider_time.minValue = 0;
    }

    public void ReviveTimer()
    {
        // MoveTowards lowers the value by the frame's deltaTime without passing 0, so it drops one
        // unit per second and a reviveTime of 5 ends after about 5 seconds.
        slider_time.value = Mathf.MoveTowards(slider_time.value,slider_time.minValue,Time.deltaTime);

        if (slider_time.value <= 0)
        {
            timerActive = false;
            level_UI.RevivePanelStatus(false);
            level_UI.GameOverPanelStatus(true);
        }
    }

    public void ReviveByCarrots()
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "REVIVE_(C)_LEVEL_" + Level_Manager.Instance.levelNumber.ToString());

        // The current price is charged before reviveTries grows, so the next offer costs more.
        savingScript.carrots -= (savingScript.revivePrice[level_Manager.levelNumber] * reviveTries);
        level_UI.spawnFromCheckpoint = true;
        reviveTries += 2;
        player.Respawn();
        level_UI.RevivePanelStatus(false);
        timerActive = false;
        CancelInvoke("StartTimer");

        // Face the Checkpoint's spawnDirection when the spawn point has one; otherwise face
        // direction 1.
        if (GameManager.instance.LevelSpawnPoint.GetComponent<Checkpoint>() != null)
        {
            player.TurnSprite(GameManager.instance.LevelSpawnPoint.GetComponent<Checkpoint>().spawnDirection);
        }
        else
        {
            player.TurnSprite(1);
        }
    }

    public void ButtonReviveAD()
    {
        ADSController.Instance.ShowRewardedVideo("rewarded_revive");
    }

    /// <summary>
    /// Same respawn sequence as ReviveByCarrots, but it charges nothing and leaves reviveTries
    /// unchanged.
    /// </summary>
    public void ReviveByAD()
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "REVIVE_(A)_LEVEL_" + Level_Manager.Instance.levelNumber.ToString());

        level_UI.spawnFromCheckpoint = true;
        player.Respawn();
        level_UI.RevivePanelStatus(false);
        timerActive = false;
        CancelInvoke("StartTimer");

        if (GameManager.instance.LevelSpawnPoint.GetComponent<Checkpoint>() != null)
        {
            player.TurnSprite(GameManager.instance.LevelSpawnPoint.GetComponent<Checkpoint>().spawnDirection);
        }
        else
        {
            player.TurnSprite(1);
        }
    }
}
