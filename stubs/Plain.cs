// Plain stand-ins: the rendering effects (CameraFilterPack_TV_VHS, MirrorReflectionCustom), the gizmo
// drawing (DebugExtension) and the parts of a vehicle-physics package (AxisCarController,
// SoundController, CarCameras). They hold what the scripts set, and draw or drive nothing.
using UnityEngine;

public class CameraFilterPack_TV_VHS : MonoBehaviour { }

public class MirrorReflectionCustom : MonoBehaviour { }

public static class DebugExtension
{
    public static void DrawArrow(Vector3 position, Vector3 direction, Color color) { }
    public static void DebugLocalCube(Matrix4x4 transform, Vector3 size, Color color) { }
}

public class AxisCarController : MonoBehaviour
{
    public bool disableInput;
    public int inputGear;
}

public class SoundController : MonoBehaviour
{
    /// <summary>Mutes or unmutes every audio source of the vehicle.</summary>
    public void MuteAudio(bool mute)
    {
        foreach (var source in GetComponentsInChildren<AudioSource>(true)) source.mute = mute;
    }
}

public class CarCameras : MonoBehaviour
{
    public enum Cameras { Follow }

    public Transform target;
    public Cameras mycamera;
    public float distance, height, yawAngle, pitchAngle, rotationDamping, heightDamping;
}
