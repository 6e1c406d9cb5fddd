/*
 * Caches its own Transform on Init unless one is already assigned.
 */
using UnityEngine;

public class SeaObject : MonoBehaviour
{
    public Transform myTransform;

    public void Init()
    {
        if (myTransform == null)
            myTransform = GetComponent<Transform>();
    }

}
