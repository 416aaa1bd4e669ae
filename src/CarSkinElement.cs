/*
 * Exposes read-only accessors for a car skin's light objects and its centre of mass. The centre of
 * mass is looked up in Awake as a child named CoM.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarSkinElement : MonoBehaviour
{
    GameObject _brakeLights;
    GameObject _reverseLights;
    Transform _centerOfMass;

    public GameObject brakeLights
    {
        get
        {
            return _brakeLights;
        }
    }
    public GameObject reverseLights
    {
        get
        {
            return _reverseLights;
        }
    }
    public Transform centerOfMass
    {
        get
        {
            return _centerOfMass;
        }
    }

    private void Awake()
    {
        // With a plain name, Find searches only direct children, so centerOfMass stays null if CoM
        // is nested deeper or absent.
        _centerOfMass = transform.Find("CoM");
    }
}
