using UnityEngine;

/// <summary>
/// The map: puts the bunny on its flag, walks it flag by flag to targetLvl, and starts the level
/// with the play button.
/// </summary>
public class Menu_LvlSelection : MonoBehaviour
{
    #region Singleton

    private static Menu_LvlSelection instance = null;
    public static Menu_LvlSelection Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }

    #endregion

    private SavingScript savingScript;
    private LoadingScreenControlller loadingScreenController;

    public GameObject button_play;
    public GameObject button_noads;
    public GameObject hand;

    public bool unlockLvlWindowShowed;
    public bool settingsWindowShowed;

    [SerializeField] private Menu_BunnyController bunny;
    [SerializeField] private float bunnySpeed = 30f;

    private void Start()
    {
        savingScript = SavingScript.instance;
        loadingScreenController = FindObjectOfType<LoadingScreenControlller>();

        // The bunny starts on the flag it stood on, or on the target after a replay cleared it.
        if (savingScript.activeLvl == -1)
        {
            savingScript.activeLvl = savingScript.targetLvl;
        }
        bunny.transform.position = BunnyPosOnFlag(savingScript.activeLvl);

        button_play.SetActive(false);
        button_noads.SetActive(savingScript.removedADS != 1);
    }

    private void Update()
    {
        // Every Start has run by now, so the bunny has read the flag.
        savingScript.openMapAfterVictory = false;

        // The bunny walks one flag at a time; reaching targetLvl it stops itself and shows Play.
        if (savingScript.activeLvl != savingScript.targetLvl)
        {
            button_play.SetActive(false);
            bunny.moving = true;

            int nextLvl = savingScript.activeLvl + (savingScript.targetLvl > savingScript.activeLvl ? 1 : -1);
            bunny.transform.position = Vector2.MoveTowards(bunny.transform.position, BunnyPosOnFlag(nextLvl), bunnySpeed * Time.deltaTime);
        }
    }

    private Vector2 BunnyPosOnFlag(int lvl)
    {
        Vector2 flag = Menu_WaypointStorage.Instance.waypoints[lvl].transform.position;
        return new Vector2(flag.x, flag.y - bunny.bunnyYPosOnWaypoint);
    }

    public void ShowUnlockLvlWindow(int lvl, Menu_WaypointController flag)
    {
        unlockLvlWindowShowed = true;
        Menu_WindowUnlockLvl.Instance.SetWindow(lvl, flag);
        Menu_WindowUnlockLvl.Instance.ShowWindow();
    }

    //Button
    public void Button_Play()
    {
        savingScript.actualPlayingLvl = savingScript.targetLvl;
        savingScript.SaveAllData();
        loadingScreenController.StartLoading(savingScript.targetLvl + 3, true);
    }

    public void Button_NoADS()
    {
        IAPController.Instance.BuySomeNonConsumableProduct(0);
    }
}
