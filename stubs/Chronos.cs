// Stand-in for Chronos, the time-control library: a small working replacement. Recorders and
// Timelines record each fixed step while the global clock runs forward, play the recording back
// while it runs backward, and hold still at 0.
using System.Collections.Generic;
using UnityEngine;

namespace Chronos
{
    public class GlobalClock : MonoBehaviour
    {
        static GlobalClock current;
        public float localTimeScale = 1;

        internal static float Scale
        {
            get
            {
                if (current == null) current = FindObjectOfType<GlobalClock>();
                return current == null ? 1 : current.localTimeScale;
            }
        }
    }

    public abstract class Recorder<TSnapshot> : MonoBehaviour
    {
        List<TSnapshot> snapshots;

        protected virtual void Awake() => snapshots = new List<TSnapshot>();

        protected abstract TSnapshot CopySnapshot();
        protected abstract void ApplySnapshot(TSnapshot snapshot);
        protected abstract TSnapshot LerpSnapshots(TSnapshot from, TSnapshot to, float t);

        public void ResetRecording() => snapshots.Clear();

        void FixedUpdate()
        {
            float scale = GlobalClock.Scale;
            if (scale > 0) snapshots.Add(CopySnapshot());
            if (scale >= 0 || snapshots.Count == 0) return;
            // Steps back |scale| snapshots, between two of them where the scale is not whole.
            float at = Mathf.Max(snapshots.Count - 1 + scale, 0);
            int i = (int)at;
            var s = i + 1 < snapshots.Count ? LerpSnapshots(snapshots[i], snapshots[i + 1], at - i) : snapshots[i];
            snapshots.RemoveRange(i + 1, snapshots.Count - i - 1);
            ApplySnapshot(s);
        }
    }

    /// <summary>Rewinds its object's transform and rigidbody.</summary>
    public class Timeline : Recorder<Timeline.Snapshot>
    {
        public struct Snapshot
        {
            public Vector3 position, velocity;
            public Quaternion rotation;
        }

        Rigidbody body;

        protected override void Awake()
        {
            body = GetComponent<Rigidbody>();
            base.Awake();
        }

        protected override Snapshot CopySnapshot() => new Snapshot
        {
            position = transform.position,
            rotation = transform.rotation,
            velocity = body != null ? body.velocity : Vector3.zero
        };

        protected override void ApplySnapshot(Snapshot s)
        {
            transform.position = s.position;
            transform.rotation = s.rotation;
            if (body != null) body.velocity = s.velocity;
        }

        protected override Snapshot LerpSnapshots(Snapshot from, Snapshot to, float t) =>
            new Snapshot { position = Vector3.Lerp(from.position, to.position, t), rotation = t < 0.5f ? from.rotation : to.rotation, velocity = Vector3.Lerp(from.velocity, to.velocity, t) };
    }
}
