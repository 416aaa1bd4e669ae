/*
 * Switches every listed renderer to the material at one shared index, and turns the spot light on
 * only for index 2.
 */
using UnityEngine;

public class CarSkinMaterial : MonoBehaviour {
	
	[System.Serializable]
	public class GameObjectMaterial
	{
		public GameObject gameObject;
		public Material[] materials;
		
		/// <summary>
		/// This entry's materials array must contain the index, or this throws; the same index
		/// picks the matching variant in every entry.
		/// </summary>
		public void setMaterial(int index)
		{
			gameObject.GetComponent<Renderer>().material = materials[index];
		}
	}
	
	public GameObjectMaterial[] objects;
	public GameObject spotLight;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void setMaterial(int index)
	{
		foreach (GameObjectMaterial obj in objects)
		{
			obj.setMaterial(index);
		}
		// Any index other than 2 switches the spot light off.
		spotLight.SetActive(index == 2);
	}
}
