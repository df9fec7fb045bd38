/*
 * Spins its object each frame about a world-space axis at angularSpeed degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public Vector3 axis = Vector3.up;
    public float angularSpeed = 20f;

    void Update()
    {
        gameObject.transform.Rotate(axis, angularSpeed * Time.deltaTime, Space.World);
    }
}
