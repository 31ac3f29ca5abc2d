/*
 * Records and replays an airplane's smoothed throttle and rigidbody velocity through Chronos'
 * snapshot recorder. The base class calls CopySnapshot to capture, ApplySnapshot to restore, and
 * LerpSnapshots to blend between stored frames.
 */
using UnityEngine;
using Chronos;

/// <summary>A simple snapshot-based recorder that records the airplane's throttle and velocity at each frame.</summary>
public class AirplaneRecorder : Recorder<AirplaneRecorder.Snapshot>
{
    public struct Snapshot
    {
        public float throttle;
        public Vector3 velocity;
    }

    private Airplane airplane;
    private Rigidbody _rigidbody;

    protected override void Awake()
    {
        airplane = GetComponent<Airplane>();
        _rigidbody = GetComponent<Rigidbody>();
        base.Awake();
    }

    protected override Snapshot CopySnapshot()
    {
        return new Snapshot() { throttle = airplane._throttle, velocity = _rigidbody.velocity };
    }

    protected override void ApplySnapshot(Snapshot snapshot)
    {
        // Writes back the throttle field that FixedUpdate smooths.
        airplane._throttle = snapshot.throttle;
        _rigidbody.velocity = snapshot.velocity;
    }

    protected override Snapshot LerpSnapshots(Snapshot from, Snapshot to, float t)
    {
        // Blends linearly; for example, throttle 0.2 to 0.6 at t = 0.5 gives 0.4.
        return new Snapshot()
        {
            throttle = Mathf.Lerp(from.throttle, to.throttle, t),
            velocity = Vector3.Lerp(from.velocity, to.velocity, t)
        };
    }
}
