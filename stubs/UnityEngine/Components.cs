// Stand-in for the game engine's built-in components: they keep what they are told, so that the
// scripts run and the host can see the result. No renderer, no audio output; rigidbodies only fall
// under gravity and land on solid colliders.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>Remembers the states it was told to play, its triggers and its bools.</summary>
    public class Animator : Behaviour
    {
        public string state;
        public readonly List<string> played = new List<string>();
        public readonly List<string> triggers = new List<string>();
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void Play(string stateName)
        {
            state = stateName;
            played.Add(stateName);
        }

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public void Rebind() => state = null;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public bool flipX;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class Camera : Behaviour
    {
        public float aspect = 16 / 9f;
        public float orthographicSize = 100;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (go.activeInHierarchy && go.CompareTag("MainCamera") && go.GetComponent<Camera>() is Camera c) return c;
                return null;
            }
        }

        // Screen coordinates are world coordinates here.
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class ParticleSystem : Component
    {
        bool emitting = true;

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get => system.emitting; set => system.emitting = value; }
        }

        public EmissionModule emission => new EmissionModule(this);
    }

    public enum ForceMode2D { Force, Impulse }

    [System.Flags]
    public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePosition = 3, FreezeRotation = 4, FreezeAll = 7 }

    /// <summary>
    /// A body of mass 1: forces change its velocity, it falls under Physics2D.gravity unless its y
    /// is frozen, and it comes to rest on top of a solid collider that it falls onto. No rotation,
    /// friction, bounce or collisions between bodies.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
        public Vector2 velocity;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;

        // One physics step against the solid colliders of the objects without a body.
        internal void Step(float dt, List<Collider2D> solids)
        {
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
            else velocity += Physics2D.gravity * dt;
            Collider2D own = gameObject.GetComponents<Collider2D>().FirstOrDefault(c => c.enabled && !c.isTrigger);
            float bottom = own ? own.bounds.min.y : 0;
            transform.position += (Vector3)(velocity * dt);
            if (!own || velocity.y >= 0) return;

            // The highest top that the bottom passed in this step is where the fall ends.
            Bounds b = own.bounds;
            var grounds = solids.Select(s => s.bounds)
                .Where(g => g.max.y <= bottom + 1e-4f && g.max.y > b.min.y && g.min.x < b.max.x && b.min.x < g.max.x).ToList();
            if (grounds.Count == 0) return;
            transform.position += new Vector3(0, grounds.Max(g => g.max.y) - b.min.y);
            velocity.y = 0;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        public Bounds bounds => new Bounds(transform.position + (Vector3)offset, size);
    }

    public class BoxCollider2D : Collider2D { }

    public static class Physics2D
    {
        internal static readonly Vector2 defaultGravity = new Vector2(0, -9.81f);
        public static Vector2 gravity = defaultGravity;

        /// <summary>The first active collider on the mask's layers that overlaps the rectangle.</summary>
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask, float minDepth, float maxDepth)
        {
            var lo = new Vector2(System.Math.Min(pointA.x, pointB.x), System.Math.Min(pointA.y, pointB.y));
            var hi = new Vector2(System.Math.Max(pointA.x, pointB.x), System.Math.Max(pointA.y, pointB.y));
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Collider2D c in go.GetComponents<Collider2D>())
                    if (c.enabled && c.bounds.Overlaps(lo, hi)) return c;
            }
            return null;
        }
    }

    /// <summary>Logs each clip it plays aloud (nothing while muted).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            PlayOneShot(clip);
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip c)
        {
            if (!mute && c) Debug.Log("Sound: " + c.name);
        }
    }
}
