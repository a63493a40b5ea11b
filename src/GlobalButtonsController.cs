/*
 * Makes this object's Button play the shared button sound on click.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalButtonsController : MonoBehaviour
{
    void Start()
    {
        Button button = GetComponent<Button>();
        button.onClick.AddListener(SoundManager.Instance.ButtonSound);
    }
}
