/*
 * Plays a timed effect each time its object is enabled: OnEnable fires the Start trigger and
 * deactivates the object after setactiveTime seconds, and OnDisable fires Stop.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour
{
    Animator anim;
    public float setactiveTime = 0.5f;


    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void SetGOInactive()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        anim.SetTrigger("Start");
        Invoke("SetGOInactive", setactiveTime);
    }

    private void OnDisable()
    {
        anim.SetTrigger("Stop");
    }
}
