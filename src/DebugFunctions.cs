/*
 * Debug panel that shows and edits saved progress on SavingScript.instance. Start writes the
 * completed level count and the first six lock flags into labels. Buttons can then add a completed
 * level, unlock one lock, or force one of the two ad providers on through ADSController.
 */
using UnityEngine;
using TMPro;

public class DebugFunctions : MonoBehaviour
{
    public TextMeshProUGUI text_completed_lvls;
    public TextMeshProUGUI text_unlocked_lock_0;
    public TextMeshProUGUI text_unlocked_lock_1;
    public TextMeshProUGUI text_unlocked_lock_2;
    public TextMeshProUGUI text_unlocked_lock_3;
    public TextMeshProUGUI text_unlocked_lock_4;
    public TextMeshProUGUI text_unlocked_lock_5;

    private void Start()
    {
        text_completed_lvls.text = "COMPLETED LVLS: " + SavingScript.instance.completedLvls.ToString();

        // The flag is numeric, so Convert.ToBoolean reads any nonzero value as True and 0 as
        // False.
        bool convertedBool = System.Convert.ToBoolean(SavingScript.instance.unlockedLocks[0]);
        text_unlocked_lock_0.text = "LOCK 0: " + convertedBool.ToString();

        convertedBool = System.Convert.ToBoolean(SavingScript.instance.unlockedLocks[1]);
        text_unlocked_lock_1.text = "LOCK 1: " + convertedBool.ToString();

        convertedBool = System.Convert.ToBoolean(SavingScript.instance.unlockedLocks[2]);
        text_unlocked_lock_2.text = "LOCK 2: " + convertedBool.ToString();

        convertedBool = System.Convert.ToBoolean(SavingScript.instance.unlockedLocks[3]);
        text_unlocked_lock_3.text = "LOCK 3: " + convertedBool.ToString();

        convertedBool = System.Convert.ToBoolean(SavingScript.instance.unlockedLocks[4]);
        text_unlocked_lock_4.text = "LOCK 4: " + convertedBool.ToString();

        convertedBool = System.Convert.ToBoolean(SavingScript.instance.unlockedLocks[5]);
        text_unlocked_lock_5.text = "LOCK 5: " + convertedBool.ToString();

    }
    public void CompleteLvl()
    {
        // Changes SavingScript's count and refreshes only the level label.
        SavingScript.instance.completedLvls += 1;
        text_completed_lvls.text = "COMPLETED LVLS: " + SavingScript.instance.completedLvls.ToString();
    }
    public void UnlockLock(int n)
    {
        // Writes 1 before the label is built, so the label for the chosen lock reads True.
        SavingScript.instance.unlockedLocks[n] = 1;

        bool convertedBool = System.Convert.ToBoolean(SavingScript.instance.unlockedLocks[n]);
        TextMeshProUGUI[] lockTexts = { text_unlocked_lock_0, text_unlocked_lock_1, text_unlocked_lock_2, text_unlocked_lock_3, text_unlocked_lock_4, text_unlocked_lock_5 };
        // An n from 0 to 5 selects its own label. Otherwise lock 0's label is used, and it shows
        // the given n.
        TextMeshProUGUI lockText = (n >= 0 && n < lockTexts.Length) ? lockTexts[n] : text_unlocked_lock_0;
        lockText.text = "LOCK " + n.ToString() + ": " + convertedBool.ToString();

    }
    public void SetAdmobActive()
    {
        ADSController.Instance.SetManuallyAdmobActive();
    }
    public void SetUnityADSActive()
    {
        ADSController.Instance.SetManuallyUnityADSActive();
    }
}
