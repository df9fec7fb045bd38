using UnityEngine;

/// <summary>
/// Turns a ring of the fresque about its own up axis, speed degrees per second.
/// </summary>
public class PlaneRotation : MonoBehaviour
{
    public float speed;

    void Update()
    {
        transform.Rotate(Vector3.up, speed * Time.deltaTime);
    }
}
