/*
 * Each saved number is a public field, copied to and from SaveSystem as a string. Each int has one
 * key, and each array element has its own key, such as starsCollected7. Awake and LoadAllData lay
 * stored values over the current ones, so a key that was never saved keeps the inspector value.
 * SaveAllData also stamps the current time, which LoadAllData turns into secondsDifference. Fields
 * such as chicksMax, foodAmountToAdd, carrotsAmountToAdd, buildedHouses and the price arrays are
 * neither written nor read here.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's saved state. It lives on the boot scene's managers object and outlives scene loads.
/// SaveAllData lets the listeners save their own parts first; LoadAllData lets them load theirs
/// after the fields are read.
/// </summary>
public class SavingScript : MonoBehaviour
{
    public static SavingScript instance = null;

    public delegate void Delegate();
    public static event Delegate saveAllDataEvent;
    public static event Delegate loadAllDataEvent;

    [Header("Resources")]
    public int coins;
    public int carrots;
    public int food;
    public int chicks;
    public int chicksMax;
    public int chicksInQueue;
    public int foodAmountToAdd;
    public int carrotsAmountToAdd;

    [Header("Progress")]
    public int completedLvls;
    public int targetLvl;
    public int activeLvl;
    public int actualPlayingLvl;
    /// <summary>
    /// There are seven entries with the first set to 1. They are stored as unlockedLocks0 to
    /// unlockedLocks6.
    /// </summary>
    public int[] unlockedLocks = { 1, 0, 0, 0, 0, 0, 0 };
    /// <summary>
    /// LoadArray fills the existing array, so its length of 51 decides which keys are read:
    /// crownsUnlocked0 to crownsUnlocked50.
    /// </summary>
    public int[] crownsUnlocked = new int[51];
    public int[] starsCollected = new int[51];

    [Header("Farm")]
    public int housesLvl;
    public int buildedHouses;
    public int idlePanelOpenedCount;
    public int secondsDifference;

    [Header("Settings and purchases")]
    public int removedADS;
    public int carrotDoubler_iap;
    public int musicMuted;
    public int sfxMuted;

    [Header("Scene flags")]
    public bool openMapFromIdle;
    public bool openMapAfterVictory;
    public bool openMenuFromAnim;

    [Header("Prices per level")]
    public int[] unlockPrice;
    public int[] revivePrice;

    void Awake()
    {
        instance = this;
        // This object is kept across scene loads. Since every Awake overwrites instance, the
        // SavingScript that woke last is the one the rest of the game reaches.
        DontDestroyOnLoad(gameObject);

        // Reading in Awake means other scripts see saved values from their own Start on.
        ReadData();
    }

    public void SaveAllData()
    {
        if (saveAllDataEvent != null)
        {
            // Listeners run before any field is written, so values they put into these fields go
            // into this save.
            saveAllDataEvent();
        }

        SaveInt(coins, "coins");
        SaveInt(carrots, "carrots");
        SaveInt(food, "food");
        SaveInt(chicks, "chicks");
        SaveInt(chicksInQueue, "chicksInQueue");
        SaveInt(completedLvls, "completedLvls");
        SaveInt(targetLvl, "targetLvl");
        SaveInt(activeLvl, "activeLvl");
        SaveInt(actualPlayingLvl, "actualPlayingLvl");
        SaveInt(housesLvl, "housesLvl");
        SaveInt(idlePanelOpenedCount, "idlePanelOpenedCount");
        SaveInt(removedADS, "removedADS");
        SaveInt(carrotDoubler_iap, "carrotDoubler_iap");
        SaveInt(musicMuted, "musicMuted");
        SaveInt(sfxMuted, "sfxMuted");
        SaveInt(openMapFromIdle ? 1 : 0, "openMapFromIdle");
        SaveInt(openMapAfterVictory ? 1 : 0, "openMapAfterVictory");
        SaveInt(openMenuFromAnim ? 1 : 0, "openMenuFromAnim");
        SaveArray(unlockedLocks, "unlockedLocks");
        SaveArray(crownsUnlocked, "crownsUnlocked");
        SaveArray(starsCollected, "starsCollected");

        // The time is stored as DateTime.ToBinary text, so LoadAllData can rebuild the exact
        // DateTime, including its kind, with FromBinary.
        SaveSystem.SetString("DateString", DateTime.Now.ToBinary().ToString());
    }

    public void LoadAllData()
    {
        ReadData();

        // Whole seconds since the last save; 0 when nothing was saved yet.
        secondsDifference = 0;
        if (SaveSystem.HasKey("DateString"))
        {
            DateTime saved = DateTime.FromBinary(Convert.ToInt64(SaveSystem.GetString("DateString")));
            // For example, saved at 10:00:00 and loaded at 10:02:30.7 gives 150, because the int
            // cast drops the fraction. A clock set back since the save gives a negative number.
            secondsDifference = (int)DateTime.Now.Subtract(saved).TotalSeconds;
        }

        // Houses count themselves again as they load.
        buildedHouses = 0;

        if (loadAllDataEvent != null)
        {
            // This is raised only after the fields and secondsDifference are set, so listeners
            // work with the loaded values.
            loadAllDataEvent();
        }
    }

    void ReadData()
    {
        coins = LoadInt("coins", coins);
        carrots = LoadInt("carrots", carrots);
        food = LoadInt("food", food);
        chicks = LoadInt("chicks", chicks);
        chicksInQueue = LoadInt("chicksInQueue", chicksInQueue);
        completedLvls = LoadInt("completedLvls", completedLvls);
        targetLvl = LoadInt("targetLvl", targetLvl);
        activeLvl = LoadInt("activeLvl", activeLvl);
        actualPlayingLvl = LoadInt("actualPlayingLvl", actualPlayingLvl);
        housesLvl = LoadInt("housesLvl", housesLvl);
        idlePanelOpenedCount = LoadInt("idlePanelOpenedCount", idlePanelOpenedCount);
        removedADS = LoadInt("removedADS", removedADS);
        carrotDoubler_iap = LoadInt("carrotDoubler_iap", carrotDoubler_iap);
        musicMuted = LoadInt("musicMuted", musicMuted);
        sfxMuted = LoadInt("sfxMuted", sfxMuted);
        // Booleans are stored as 1 or 0. On reading, only 1 counts as true.
        openMapFromIdle = LoadInt("openMapFromIdle", openMapFromIdle ? 1 : 0) == 1;
        openMapAfterVictory = LoadInt("openMapAfterVictory", openMapAfterVictory ? 1 : 0) == 1;
        openMenuFromAnim = LoadInt("openMenuFromAnim", openMenuFromAnim ? 1 : 0) == 1;
        LoadArray(unlockedLocks, "unlockedLocks");
        LoadArray(crownsUnlocked, "crownsUnlocked");
        LoadArray(starsCollected, "starsCollected");
    }

    public void SaveInt(int value, string key)
    {
        SaveSystem.SetString(key, value.ToString());
    }

    /// <summary>
    /// When the key is missing, defaultValue comes back unchanged. A stored text that is not an
    /// integer makes Convert.ToInt32 throw a FormatException.
    /// </summary>
    public int LoadInt(string key, int defaultValue)
    {
        if (SaveSystem.HasKey(key))
        {
            return Convert.ToInt32(SaveSystem.GetString(key));
        }
        return defaultValue;
    }

    void SaveArray(int[] array, string key)
    {
        for (int i = 0; i < array.Length; i++)
        {
            // Element i is saved under the key followed by i, so starsCollected with i = 3 becomes
            // starsCollected3.
            SaveInt(array[i], key + i);
        }
    }

    void LoadArray(int[] array, string key)
    {
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = LoadInt(key + i, array[i]);
        }
    }
}
