using UnityEngine;

/// <summary>
/// A carrot icon that flies to its target, then moves its amount from carrotsAmountToAdd into the
/// carrots, as FoodPopup does for food, and switches itself off.
/// </summary>
public class CarrotPopup : MonoBehaviour
{
    public GameObject target;
    [HideInInspector]
    public int amountInOnePopup;
    public float speed = 300f;

    private void Update()
    {
        transform.position = Vector2.MoveTowards(transform.position, target.transform.position, speed * Time.deltaTime);

        if (Vector2.Distance(transform.position, target.transform.position) < 0.2f)
        {
            SavingScript savingScript = SavingScript.instance;
            if (savingScript.carrotsAmountToAdd > 0)
            {
                savingScript.carrotsAmountToAdd -= amountInOnePopup;
                savingScript.carrots += amountInOnePopup;
                Idle_UI.Instance.UpdateTexts();
            }
            SoundManager.Instance.OtherIconAddSound();
            gameObject.SetActive(false);
        }
    }
}
