/*
 * Holds per-camera presets and pushes the selected one into the CarCameras component on the main
 * camera. SetCamera picks the camera target, with the reverse flag choosing a reverse target or
 * turning the normal one around, then copies distance, height, angles and damping.
 */
using UnityEngine;

public class CameraSettings : MonoBehaviour
{
    [System.Serializable]
   public class CameraInfo
    {
        public CamPos  camType;
        public Transform target;
        public Transform InReverseTarget;
        public CarCameras.Cameras cameraType;
       
        public float YawAngle;
        public float distance = 4f;
        public float height = 2f;
        public float pitchAngle = -1.333333f;
        public float rotationDaming = 3f;
        public float heightDaming = 100f;
    }
   public CameraInfo[] cameraSettings;

    public int currentCamera;
    public enum CamPos
    {
        Back,
        Front,
        Top
    }
    public bool inReverse { get; set; } 

    private CamPos currentCamType;

    /// <summary>
    /// Throws if currentCamera is outside the cameraSettings array.
    /// </summary>
    public CameraInfo currentCameraSettings { get { return  cameraSettings[currentCamera]; } }

    CarCameras carCameras;

    public void SetCamera()
    {
        // The lookup is cached after the first success. While no CarCameras is found, SetCamera
        // does nothing.
        if(carCameras == null)
        {
             carCameras = Camera.main.GetComponent<CarCameras>();
        }

        if(carCameras != null)
        {
            //Car
            if(inReverse)
            {
                // A dedicated reverse target wins. Otherwise the normal target is rotated 180
                // degrees so the camera looks backward.
                if(currentCameraSettings.InReverseTarget != null)
                {
                    carCameras.target = currentCameraSettings.InReverseTarget;
                }
                else
                {
                    currentCameraSettings.target.localEulerAngles = new Vector3(0, 180, 0);
                    carCameras.target = currentCameraSettings.target;
                }
            }
            else
            {
                // Restores forward orientation, undoing any earlier reverse rotation on the shared
                // target.
                currentCameraSettings.target.localEulerAngles = new Vector3(0, 0, 0);
                carCameras.target = currentCameraSettings.target;
            }

            carCameras.mycamera = currentCameraSettings.cameraType;
            carCameras.distance = currentCameraSettings.distance;
            carCameras.height = currentCameraSettings.height;
            carCameras.yawAngle = currentCameraSettings.YawAngle;
            carCameras.pitchAngle = currentCameraSettings.pitchAngle;
            carCameras.rotationDamping = currentCameraSettings.rotationDaming;
            carCameras.heightDamping = currentCameraSettings.heightDaming;
        }
    }
}
