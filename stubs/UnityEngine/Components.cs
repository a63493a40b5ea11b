// Stand-in for the game engine's built-in components: they keep what they are told, so that the
// scripts run and the host can see the result. No renderer, no audio output, no rigidbody physics.
using System.Collections.Generic;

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

    /// <summary>Keeps its constraints and the forces it was given; it does not move anything.</summary>
    public class Rigidbody2D : Component
    {
        public RigidbodyConstraints2D constraints;
        public readonly List<Vector2> forces = new List<Vector2>();

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => forces.Add(force);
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

    /// <summary>Remembers what it played aloud (nothing while muted).</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public bool isPlaying;
        public readonly List<string> played = new List<string>();

        public void Play()
        {
            isPlaying = true;
            if (!mute && clip) played.Add(clip.name);
        }

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip c)
        {
            if (!mute && c) played.Add(c.name);
        }
    }
}
