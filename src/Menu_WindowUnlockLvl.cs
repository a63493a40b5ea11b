/*
 * Runs the window for unlocking the next level: it shows the level name and lets the player replay
 * the previous level or watch a rewarded ad. SetWindow must run before the other actions because
 * it stores the waypoint they act on. The window is shown and hidden through the CanvasGroup
 * alpha, interactable and raycast flags, not by activating the object.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Menu_WindowUnlockLvl : MonoBehaviour
{
    #region Singleton

    private static Menu_WindowUnlockLvl instance = null;
    public static Menu_WindowUnlockLvl Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
    }

    #endregion

    private SavingScript savingScript;
    private Menu_WaypointController waypointController;
    private Menu_LvlSelection menu_LvlSelection;
    private ADSController aDSController;
    private LoadingScreenControlller loadingScreenController;

    [SerializeField] private TextMeshProUGUI text_level;

    private CanvasGroup canvasGroup;
    private Animator animator;

    public Button adButton;
    public GameObject img_ad;
    public GameObject img_dots;

    //Private variables
    private int price;

    private void Start()
    {
        savingScript = SavingScript.instance;
        menu_LvlSelection = Menu_LvlSelection.Instance;
        aDSController = ADSController.Instance;
        loadingScreenController = FindObjectOfType<LoadingScreenControlller>();

        StartCoroutine(ADButtonVisibility());
    }

    public void SetWindow(int _lvlNumber, Menu_WaypointController _waypointController)
    {
        waypointController = _waypointController;

        price = savingScript.unlockPrice[_lvlNumber];
        text_level.text = "-" + I2.Loc.LocalizationManager.GetTranslation("Level") + " " + _lvlNumber.ToString() + "-";
    }

    public void PlayPreviousLevel()
    {
        savingScript.SaveAllData();
        // Data is saved before loading starts. StartLoading receives lvlNumber + 2, so level 5
        // passes 7.
        loadingScreenController.StartLoading(waypointController.lvlNumber + 2, true);

        savingScript.activeLvl = -1;
    }

    public void WatchAD()
    {
        ADSController.Instance.ShowRewardedVideo("rewarded_unlock_lvl");
    }

    public void WatchADReward()
    {
        waypointController.UnlockFlag();
        // This assigns completedLvls instead of incrementing it. For example, a value of 5 lets
        // CheckState treat level 5 as unlocked on later loads, since 5 > 4.
        savingScript.completedLvls = waypointController.lvlNumber;
        Exit();
    }

    public void ShowWindow()
    {
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        animator.Play("StoreShow");
        // Cancels any UnactivePanel still pending from a recent Exit, which would otherwise blank
        // the window just after it reopens.
        CancelInvoke();
    }

    private IEnumerator ADButtonVisibility()
    {
        WaitForSeconds wait = new WaitForSeconds(0.5f);

        // Polls every half second until a rewarded ad is loaded, then enables the button once and
        // ends the coroutine. Nothing here disables the button again.
        while (true)
        {
            if (aDSController.IsAnyRewardedLoaded())
            {
                adButton.interactable = true;
                img_ad.SetActive(true);
                img_dots.SetActive(false);
                break;
            }
            else
            {
                adButton.interactable = false;
                img_ad.SetActive(false);
                img_dots.SetActive(true);
                yield return wait;
            }
        }
    }

    public void Exit()
    {
        // Resets the flag that Menu_LvlSelection keeps while this window is open.
        menu_LvlSelection.unlockLvlWindowShowed = false;

        animator.Play("StoreHide");
        // The 0.8 s delay lets the StoreHide animation play before the panel stops showing and
        // catching input.
        Invoke("UnactivePanel", 0.8f);
    }

    private void UnactivePanel()
    {
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
    }
}
