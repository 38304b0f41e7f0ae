/*
 * Spins its object about the Z axis by 0.7 degrees each rendered frame, so turn speed follows the
 * frame rate.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
    private float angle = 360;
    private float time = 1;
    private Vector3 axis = Vector3.forward;

    void Update()
    {
        gameObject.transform.Rotate(axis * 0.7f);
    }
}
