/*
 * In Awake, picks the skin whose index matches the saved car, stores it as currentSkin, and leaves
 * only that skin's object active.
 */
using UnityEngine;

public class CarSkinContainer : MonoBehaviour {

	public CarSkinElement[] cars;
	internal CarSkinElement currentSkin;
	
	void Awake ()
    {
		
		// The saved index must lie within cars, or this throws before any object is activated or
		// hidden.
		currentSkin = cars[DataManager.Instance.currentCar];
		
		for (int i = 0; i<cars.Length; i++)
        {
			if (i == DataManager.Instance.currentCar)
				cars[i].gameObject.SetActive(true);
			else
				cars[i].gameObject.SetActive(false);
		}
	}

	void Start ()
    {
	
	}
}
