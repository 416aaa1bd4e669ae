/*
 * Keeps a destroyed flag that is cleared each time the object is enabled.
 */
using UnityEngine;

public class FrailPackage : MonoBehaviour
{
    bool destroyed = false;

    void OnEnable()
    {
        destroyed = false;
    }
}
