// Stand-in for the ProCamera2D camera rig: a list of camera targets with offsets, and a shake
// component. It moves no camera; it logs each target added or removed and each shake.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2D : MonoBehaviour
    {
        public static ProCamera2D Instance { get; private set; }

        public float OffsetX;
        public float OffsetY;
        public readonly List<Transform> CameraTargets = new List<Transform>();

        void Awake() => Instance = this;

        public void AddCameraTarget(Transform targetTransform)
        {
            CameraTargets.Add(targetTransform);
            Debug.Log("Camera: target " + targetTransform.name + " added");
        }

        public void RemoveCameraTarget(Transform targetTransform, float duration = 0)
        {
            if (CameraTargets.Remove(targetTransform)) Debug.Log("Camera: target " + targetTransform.name + " removed");
        }
    }

    public class ProCamera2DShake : MonoBehaviour
    {
        public static ProCamera2DShake Instance { get; private set; }

        void Awake() => Instance = this;

        public void Shake(float duration, Vector2 strength, int vibrato = 10, float randomness = 0.1f, float initialAngle = -1f, Vector3 rotation = default(Vector3), float smoothness = 0.1f, bool ignoreTimeScale = false) =>
            Debug.Log("Camera: shake " + duration + " s, strength " + strength);
    }
}
