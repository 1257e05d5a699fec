/*
 * Picks a letterbox ratio and orthographic camera size once, at startup, from the screen's
 * width-to-height aspect. Screens near or narrower than 4:3 get 4:3 with size 6.4. Wider screens
 * get 16:9 with size 5.4.
 */
using AutoLetterbox;
using UnityEngine;

[RequireComponent(typeof(ForceCameraRatio))]
public class CameraAutoSizer : MonoBehaviour
{
    private const float SQUARE = 1.33f;
    private Camera _camera;
    private ForceCameraRatio _cameraRatio;

    private void Awake()
    {
        _camera = Camera.main;
        _cameraRatio = GetComponent<ForceCameraRatio>();
            
        float aspect = (float) Screen.width / Screen.height;
        Debug.LogFormat("Aspect: {0}", aspect);
        // Only the upper side is bounded, so any aspect below about 1.43 lands here, portrait
        // included. For example, 1024x768 gives 1.333 and takes this branch, while 1920x1080 gives
        // 1.778 and takes the else branch.
        if (aspect - SQUARE < 0.1f)
        {
            _cameraRatio.ratio = new Vector2(4f, 3f);
            _camera.orthographicSize = 6.4f;
        }
        else
        {
            _cameraRatio.ratio = new Vector2(16f, 9f);
            _camera.orthographicSize = 5.4f;
        }
    }
}
