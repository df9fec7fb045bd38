using UnityEngine;
using UnityEngine.SceneManagement;
using Vuforia;

/// <summary>
/// Camera settings of the scanner (torch, front or back camera) and the scene changes.
/// </summary>
public class AConfigurationCamera : MonoBehaviour
{
    private static AConfigurationCamera instance;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Debug.LogWarning("Several instance of AConfigurationCamera");
            Destroy(this);
        }
    }

    public static AConfigurationCamera GetInstance()
    {
        return instance;
    }

    public void EnableFlash(bool enable)
    {
        if (!CameraDevice.Instance.SetFlashTorchMode(enable))
            Debug.LogWarning("Flash torch not available");
    }

    /// <summary>
    /// The camera is restarted on the other side.
    /// </summary>
    public void ToggleCam()
    {
        CameraDevice.CameraDirection direction = CameraDevice.Instance.GetCameraDirection() == CameraDevice.CameraDirection.CAMERA_FRONT
            ? CameraDevice.CameraDirection.CAMERA_BACK
            : CameraDevice.CameraDirection.CAMERA_FRONT;

        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();
        CameraDevice.Instance.Init(direction);
        CameraDevice.Instance.Start();
    }

    public void GoToScene(string name)
    {
        SceneManager.LoadScene(name);
    }
}
