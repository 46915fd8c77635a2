/*
 * Spins the target half a turn per second, independent of frame rate.
 */
using UnityEngine;

public class RotationIcon : MonoBehaviour
{
    [SerializeField]
    private Transform target            = null;

    void Update()
    {
        target.Rotate(Vector3.back * 180f * Time.deltaTime);
    }
}
