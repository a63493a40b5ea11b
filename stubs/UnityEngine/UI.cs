// Stand-in for the game engine's UI, events and event system: buttons that call their listeners,
// sliders that keep their value in range, and raycasts against the active UI rectangles.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;
    }

    public class Slider : MonoBehaviour
    {
        float min, max = 1, current;

        public float minValue { get => min; set { min = value; current = Mathf.Clamp(current, min, max); } }
        public float maxValue { get => max; set { max = value; current = Mathf.Clamp(current, min, max); } }
        /// <summary>
        /// Setting value only clamps it in this stub; Unity's Slider also raises onValueChanged
        /// when the value changes, and this stub has no such event.
        /// </summary>
        public float value { get => current; set => current = Mathf.Clamp(value, min, max); }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class CanvasScaler : MonoBehaviour
    {
        public float matchWidthOrHeight;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (go.activeInHierarchy && go.GetComponent<EventSystem>() is EventSystem e && e.enabled) return e;
                return null;
            }
        }

        /// <summary>The active UI objects under the pointer, the topmost first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // Hits are appended to the list as it is given in this stub; Unity's RaycastAll clears
            // the list before adding its results.
            foreach (GameObject go in Engine.UiHits(eventData.position))
                raycastResults.Add(new RaycastResult { gameObject = go });
        }
    }

    public class PointerEventData
    {
        public Vector2 position;

        /// <summary>
        /// The event system argument is ignored in this stub, whereas Unity's PointerEventData
        /// keeps it.
        /// </summary>
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
