/*
 * Moves a UI food icon in two phases. First it eases from its spawn point to a random nearby point
 * and waits briefly. Then it follows a curved quadratic Bezier path to a target, which is a UI
 * object or, with worldTarget, a world object's screen position. On arrival, or on the idle UI's
 * exit-food-mode event, it credits amountInOnePopup food to SavingScript, refreshes the idle UI
 * texts and deactivates itself; OnEnable rebuilds the path so the object can run again.
 */
using UnityEngine;
using UnityEngine.UI;

public class FoodPopup : MonoBehaviour
{
    private RectTransform rectTransform;
    private float height;
    private float phase2_speed;

    private float startTime; 
    private float cTime;

    private bool target_1_reached;
    private bool invoked;

    public Vector3 startPos;
    public Vector3 middlePos;
    public Vector3 endPos;
    public GameObject target;
    public float phase1_speed;
    public float phase2_startSpeed;
    public float phase2_speed_step;
    public float radiusMin;
    public float radiusMax;
    public float height_min;
    public float height_max;

    [HideInInspector]
    public Idle_HouseController idle_HouseController;
    private Idle_UI idle_UI;
    [HideInInspector]
    public int amountInOnePopup;

    private SoundManager soundManager;
    private SavingScript savingScript;

    public float smoothTime_1;
    public float maxSpeed_1;
    public float deltaTime_1;
    private Vector2 velocity = Vector2.zero;
    private bool soundPlayed;

    public bool worldTarget;

    private Vector3 point_0;
    private Vector3 point_1;
    private Vector3 point_2;
    private Vector3 point_3;
    private Vector3 point_4;

    private float count;
    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        phase2_speed = phase2_startSpeed;
    }

    void Start()
    {
        savingScript = SavingScript.instance;
        soundManager = SoundManager.Instance;
        idle_UI = Idle_UI.Instance;

        // Start follows the first OnEnable, so on the first activation this replaces the middle
        // point and path picked there.
        startPos = this.transform.position;
        middlePos = RandomCircle(startPos);
        startTime = 0;
        if (target != null)
        {
            CalculatePoints();
        }
    }

    void CalculatePoints()
    {
        point_0 = middlePos;
        if (worldTarget)
        {
            point_2 = Camera.main.WorldToScreenPoint(target.transform.position);
        }
        else
        {
            point_2 = target.transform.position;
        }
        point_3 = point_2 - point_0;
        point_4 = point_0 + (point_2 - point_0) / 2;
        height = Random.Range(height_min, height_max);

        // point_3 is the start-to-end vector and point_4 its midpoint. Crossing point_3 with a
        // z-axis vector of length height gives a perpendicular offset that bends the curve to a
        // random side; for point_3 (100,0,0) and height 0.5, the cross with (0,0,0.5) is
        // (0,-50,0).
        if (Random.Range(0, 2) == 0)
        {
            point_1 = Vector3.Cross(point_3, Vector3.forward * height) + point_4;
        }
        else
        {
            point_1 = Vector3.Cross(point_3, -Vector3.forward * height) + point_4;
        }
    }

    void OnEnable()
    {
        startPos = this.transform.position;

        if (target != null)
        {
            ResetMiddlePos();
            if(soundManager == null)
            {
                soundManager = SoundManager.Instance;
            }
            soundManager.OtherIconDropSound();
        }

        soundPlayed = false;

        // Subscribing on enable and unsubscribing in OnDisable means only active popups handle the
        // exit event.
        Idle_UI.exitFoodModeEvent += DeactivatePopupOnExit;
    }

    private void OnDisable()
    {
        Idle_UI.exitFoodModeEvent -= DeactivatePopupOnExit;
    }

    /// <summary>
    /// Picks a random distance between radiusMin and radiusMax and a random angle around center; z
    /// is always 0 because the result is built as a Vector2.
    /// </summary>
    Vector3 RandomCircle(Vector2 center)
    {
        float r = Random.Range(radiusMin, radiusMax);
        float a = Random.value * 360f;
        Vector2 pos;
        pos.x = center.x + r * Mathf.Sin(a * Mathf.Deg2Rad);
        pos.y = center.y + r * Mathf.Cos(a * Mathf.Deg2Rad);
        return pos;
    }

    void Update()
    {
        if(target != null)
        {
            if (target_1_reached)
            {
                float dist;
                if (worldTarget)
                {
                    dist = Vector2.Distance(transform.position, Camera.main.WorldToScreenPoint(target.transform.position));
                }
                else
                {
                    dist = Vector2.Distance(transform.position, target.transform.position);
                }

                if (dist >= 0.2f)
                {
                    MoveToTarget_2();
                }
                else
                {
                    DeactivatePopup();
                }
            }
            else if(Vector2.Distance(transform.position, middlePos) >= 0.1f)
            {
                
                MoveToTarget_1();
            }
            else
            {
                if (!invoked)
                {
                    // The invoked flag schedules this only once per trip, giving a pause of about
                    // 0.8 seconds at the middle point before the curve starts.
                    Invoke("SetTarget_1_Reached", Random.Range(0.8f, 0.85f));
                    invoked = true;
                }
                startTime = 0;
            }
        }
    }
    
    private void DeactivatePopup()
    {
        if (this.gameObject.activeInHierarchy)
        {
            startTime = 0;
            cTime = 0;

            // Food moves from the pending amount to the saved total only while some is still
            // pending; with 30 pending and 10 per popup, three arriving popups are credited.
            if (savingScript.foodAmountToAdd > 0)
            {
                savingScript.foodAmountToAdd -= amountInOnePopup;
                savingScript.food += amountInOnePopup;
                idle_UI.UpdateTexts();
            }
            phase2_speed = phase2_startSpeed;

            if (soundPlayed == false)
            {
                soundManager.OtherIconAddSound();
                soundPlayed = true;
            }

            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Credits food like DeactivatePopup but plays no sound.
    /// </summary>
    private void DeactivatePopupOnExit()
    {
        if (this.gameObject.activeInHierarchy)
        {
            startTime = 0;
            cTime = 0;

            if (savingScript.foodAmountToAdd > 0)
            {
                savingScript.foodAmountToAdd -= amountInOnePopup;
                savingScript.food += amountInOnePopup;
                idle_UI.UpdateTexts();
            }
            phase2_speed = phase2_startSpeed;

            this.gameObject.SetActive(false);
        }
    }

    void SetTarget_1_Reached()
    {
        target_1_reached = true;
    }

    public void ResetMiddlePos()
    {
        middlePos = RandomCircle(startPos);
        target_1_reached = false;
        invoked = false;
        count = 0;

        CalculatePoints();

    }

    private void MoveToTarget_1()
    {
        // SmoothDamp uses deltaTime_1 as its step time instead of the frame time, and velocity
        // carries the damping state between frames.
        this.transform.position = Vector2.SmoothDamp(this.transform.position, middlePos, ref velocity, smoothTime_1, maxSpeed_1, deltaTime_1);
        startTime += phase1_speed;
    }

    private void MoveToTarget_2()
    {
        if (count < 1)
        {
            // count advances by the current speed per second, and the speed grows by deltaTime /
            // phase2_speed_step each frame, so the popup accelerates along the curve.
            count += phase2_speed * Time.deltaTime;
            phase2_speed += Time.deltaTime / phase2_speed_step;

            // Nested lerps evaluate a quadratic Bezier: at count 0.5 with points (0,0), (50,-50),
            // (100,0), v_A is (25,-25), v_B is (75,-25), and the position is (50,-25).
            Vector3 v_A = Vector3.Lerp(point_0, point_1, count);
            Vector3 v_B = Vector3.Lerp(point_1, point_2, count);

            this.transform.position = Vector3.Lerp(v_A, v_B, count);
        }
    }
}
