using UnityEngine;

/// <summary>
/// Garage camera: setTarget brings it to the target's position and rotation.
/// </summary>
public class CameraCarSelection : MonoBehaviour
{
    public void setTarget(GameObject pTarget)
    {
        transform.position = pTarget.transform.position;
        transform.rotation = pTarget.transform.rotation;
    }
}
