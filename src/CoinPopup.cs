using UnityEngine;

/// <summary>
/// A coin icon that flies to its target, then adds its amount to the coins and switches itself
/// off.
/// </summary>
public class CoinPopup : MonoBehaviour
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
            HandOver();
            Idle_UI.Instance.UpdateTexts();
            SoundManager.Instance.OtherIconAddSound();
            gameObject.SetActive(false);
        }
    }

    protected virtual void HandOver()
    {
        SavingScript.instance.coins += amountInOnePopup;
    }
}
