/*
 * Holds serializable settings and progress: camera and steering options, per-level stars and
 * unlocks, and bought cars. The constructor defaults to button steering with auto acceleration and
 * pedals shown. resetProgress clears progress and leaves the settings untouched.
 */
using UnityEngine;

[System.Serializable]
public class PersistentObjectData : PersistentObjectBaseData
{

    public bool cameraType;
    public int steerType;
    public int steerPosition = 1;
    public float steerSensitivity = 0.5f;


    /// <summary>
    /// Fixed sizes of 17 levels and 30 cars; indices outside these ranges throw.
    /// </summary>
    public int[] starsLevels = new int[17];
    public bool[] unlockLevels = new bool[17];
    public bool[] boughtCars = new bool[30];
    public bool showCompleteTutorial = true;

    public bool autoAcceleration { get; set; }
    public bool showPedals { get; set; }
    public bool controlType { get; set; }

    public int currentCar { get; set; }
    public void resetProgress()
    {
        // New arrays of the same sizes reset every entry to false or zero.
        unlockLevels = new bool[17];
        starsLevels = new int[17];
        boughtCars = new bool[30];
    }

    public PersistentObjectData() : base()
    {
        autoAcceleration = true;
        showPedals = true;
        controlType = true;
    }
}
