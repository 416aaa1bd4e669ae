using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A list of UI elements; refresh makes them from elementPrefab, or removes the last ones, until
/// there are number of them.
/// </summary>
public class UIDynamicTable : MonoBehaviour
{
	public GameObject elementPrefab;
	public int number;
	public List<GameObject> elementsList = new List<GameObject>();

	public void refresh()
	{
		while (elementsList.Count < number)
		{
			GameObject element = Instantiate(elementPrefab);
			element.name = elementPrefab.name + elementsList.Count;
			element.transform.SetParent(transform, false);
			elementsList.Add(element);
		}
		while (elementsList.Count > number)
		{
			Destroy(elementsList[elementsList.Count - 1]);
			elementsList.RemoveAt(elementsList.Count - 1);
		}
	}
}
