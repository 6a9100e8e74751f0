/*
 * Moves this object under target in Awake, keeping its local transform values.
 */
using UnityEngine;

public class AttachObject : MonoBehaviour
{
    public Transform target;

    void Awake()
    {
        transform.SetParent(target, false);
    }

    void Update()
    {

    }
}
