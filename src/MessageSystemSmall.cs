/*
 * Hides a small message by deactivating the game object it sits on.
 */
using UnityEngine;

public class MessageSystemSmall : MonoBehaviour
{
    public void Exit()
    {
        gameObject.SetActive(false);
    }
}
