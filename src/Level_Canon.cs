/*
 * Fires pooled fireballs on a fixed cycle. The coroutine plays a shoot animation and waits 0.16 s,
 * then SpawnFireball activates the first inactive fireball in Level_Manager.fireballs beside the
 * cannon. The fireball goes right when direction is 1 and left otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Level_Canon : MonoBehaviour
{
    private Level_Manager level_Manager = null;
    private Animator animator;

    [SerializeField] private int direction;
    [SerializeField] private float coolDown;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    private void Start()
    {
        level_Manager = Level_Manager.Instance;
        StartCoroutine(ShotCoroutine());
    }


    private IEnumerator ShotCoroutine()
    {
        // coolDown is read once here, so later changes don't alter the rhythm. For example, with
        // coolDown 2 the first fireball comes at 2.32 s and then one every 2.16 s.
        WaitForSeconds wait = new WaitForSeconds(coolDown);
        WaitForSeconds wait_0_16 = new WaitForSeconds(0.16f);

        yield return wait_0_16;

        while (true)
        {
            yield return wait;
            if (direction == 1)
            {
                animator.Play("cannon_left_shoot");
            }
            else
            {
                animator.Play("cannon_right_shoot");
            }
            yield return wait_0_16;
            SpawnFireball();
        }
    }

    private void SpawnFireball()
    {
        // When every fireball is already active, this shot spawns nothing.
        for (int i = 0; i < level_Manager.fireballs.Count; i++)
        {
            if (!level_Manager.fireballs[i].activeInHierarchy)
            {
                if (direction == 1)
                {
                    // The spawn point is 6 units toward the firing side and 11 units up from the
                    // cannon's position.
                    level_Manager.fireballs[i].transform.position = new Vector2(transform.position.x + 6, transform.position.y + 11);
                }
                else
                {
                    level_Manager.fireballs[i].transform.position = new Vector2(transform.position.x - 6, transform.position.y + 11);
                }
                level_Manager.fireballs[i].SetActive(true);
                if (direction == 1)
                {
                    level_Manager.fireballs[i].GetComponent<Level_Fireball>().direction = new Vector3(1, 0, 0);
                }
                else
                {
                    level_Manager.fireballs[i].GetComponent<Level_Fireball>().direction = new Vector3(-1, 0, 0);
                }
                break;
            }
        }
    }
}
