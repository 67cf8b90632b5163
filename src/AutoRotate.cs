/*
 * Spins the object each frame by a per-second rotation in degrees; (0, 90, 0) gives a quarter turn
 * per second about Y.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    [SerializeField]
    Vector3 rotation;

    [SerializeField]
    Space space = Space.Self;

    Transform cachedTransform;

    private void Awake()
    {
        cachedTransform = transform;
    }

    void Update()
    {
        cachedTransform.Rotate(rotation * Time.deltaTime, space);
    }

    public void SetRotationSpeed(Vector3 _rotation)
    {
        rotation = _rotation;
    }
}
