// Stand-in for the Unity engine's built-in components and assets: Transform, Rigidbody (a plain Euler
// step, no collision solving), the colliders, Camera, audio, particles, renderers, sprites, and the
// device and sign-in services (Handheld, Social), which answer as a device with nobody signed in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        [NonSerialized] Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public Transform root => parentTransform is null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            // Only position and rotation are kept when worldPositionStays is true and localScale
            // is left as it is, whereas Unity also changes the local scale to keep the world
            // scale.
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(v.x / s.x, v.y / s.y, v.z / s.z);
        }

        Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
    }

    public class RectTransform : Transform { }

    public class Rigidbody : Component
    {
        internal static List<Rigidbody> all = new List<Rigidbody>();
        public Vector3 velocity { get; set; }
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;
        [NonSerialized] Vector3 force;

        public Rigidbody() { all.Add(this); }

        public void AddForce(Vector3 f) => force = force + f;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        /// <summary>
        /// One fixed step: forces and gravity change the velocity, which moves the body. A Chronos
        /// timeline's body holds still, keeping its velocity, while the global clock is 0.
        /// </summary>
        internal void Step()
        {
            if (destroyed) { all.Remove(this); return; }
            if (isKinematic || !gameObject.activeInHierarchy || (Chronos.GlobalClock.Scale == 0 && GetComponent<Chronos.Timeline>() != null)) { force = Vector3.zero; return; }
            velocity = velocity + (force / mass + (useGravity ? new Vector3(0, -9.81f, 0) : Vector3.zero)) * Time.fixedDeltaTime;
            force = Vector3.zero;
            transform.position = transform.position + velocity * Time.fixedDeltaTime;
        }
    }

    public class Collider : Behaviour { public bool isTrigger; }
    public class BoxCollider : Collider { }
    /// <summary>
    /// isGrounded is only what was last set here; Unity works it out from the wheel's contact with
    /// the ground and does not let it be set.
    /// </summary>
    public class WheelCollider : Collider { public bool isGrounded { get; set; } }
    public class FixedJoint : Component { }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
        public Vector3 relativeVelocity;
    }

    public class Camera : Behaviour
    {
        public static Camera main =>
            Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, isPlaying;
        public float pitch = 1, volume = 1, minDistance = 1, spatialBlend;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        /// <summary>The last clip played over the source; no sound is made.</summary>
        public AudioClip lastOneShot;

        /// <summary>
        /// Play and Stop only set the flag: no sound is made, and isPlaying stays true after a
        /// non-looping clip would have ended, whereas Unity clears it then.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => lastOneShot = clip;
    }

    public class ParticleSystem : Component
    {
        public float time;
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Clear(bool withChildren) => time = 0;
    }

    public class Material : Object
    {
        [NonSerialized] Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out var c) ? c : default;
    }

    public class MeshRenderer : Behaviour { public Material sharedMaterial; }
    public class Sprite : Object { }

    public static class Handheld
    {
        /// <summary>
        /// Only logs the call; Unity vibrates the device.
        /// </summary>
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    public class LocalUser
    {
        /// <summary>Nobody can sign in here: the answer is always false.</summary>
        public void Authenticate(Action<bool> callback) => callback(false);
    }

    public static class Social
    {
        public static LocalUser localUser { get; } = new LocalUser();
        /// <summary>
        /// Reports nothing and always calls back with false; Unity sends the score to the active
        /// social platform.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback) => callback(false);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
