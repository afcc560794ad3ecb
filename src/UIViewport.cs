using UnityEngine;

/// <summary>
/// Sometimes it may be desirable to stack NGUI cameras instead of manipulating depth. For instance if you want to
/// easily manage world-space UI and screen-space UI, you should use two cameras instead of mixing the two within a
/// single camera view volume. An easy way to stack your cameras without the need for an overlay background is to
/// use the Viewport Camera script, applied to a second camera.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;

    Camera mCam;

    void Start ()
    {
        mCam = GetComponent<Camera>();
        if (sourceCamera == null) sourceCamera = Camera.main;
    }

    void LateUpdate()
    {
        // If either anchor is unset, the camera is left in its current state.
        if (topLeft != null && bottomRight != null)
        {
            if(topLeft.gameObject.activeInHierarchy)
            {   
                Vector3 distTL = sourceCamera.WorldToScreenPoint(topLeft.position);
                Vector3 distBR = sourceCamera.WorldToScreenPoint(bottomRight.position);
                
                // Screen y grows upward, so the bottom-right anchor gives the rect's lower edge.
                // Example: on an 800x800 screen with the anchors at (200,600) and (600,200), the
                // rect is (0.25, 0.25, 0.5, 0.5).
                Rect wantedRect = new Rect(
                    distTL.x / Screen.width,
                    distBR.y / Screen.height,
                    (distBR.x - distTL.x) / Screen.width,
                    (distTL.y - distBR.y) / Screen.height);
                
                // The orthographic size scales with the rect height. With fullSize 1 and a
                // half-height rect, the size is 0.5.
                float wantedSize = fullSize * wantedRect.height;
                
                // Values are assigned only when they differ.
                if (wantedRect != mCam.rect) mCam.rect = wantedRect;
                if (mCam.orthographicSize != wantedSize) mCam.orthographicSize = wantedSize;
                mCam.enabled = true;
            }
            else 
            {
                mCam.enabled = false;
            }
        }
    }
}
