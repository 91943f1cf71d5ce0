using UnityEngine;

/// <summary>
/// Copies the camera's rotation so the sprite stays parallel to the screen.
/// </summary>
public class CRotationToCamera : MonoBehaviour
{
    public Camera lookingCamera;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    public void Update()
    {
        // Nothing happens until a camera is assigned.
        if (lookingCamera == null)
            return;

        this.transform.rotation = lookingCamera.transform.rotation;
    }
}
