using UnityEngine;

/// <summary>
/// Shows one of its elements: index picks it; value true picks the second and false the first.
/// </summary>
public class CustomToggleElements : MonoBehaviour
{
	public GameObject[] elements;
	int shown;

	public int index
	{
		get { return shown; }
		set
		{
			shown = value;
			for (int i = 0; i < elements.Length; i++)
				elements[i].SetActive(i == value);
		}
	}

	public bool value
	{
		get { return shown == 1; }
		set { index = value ? 1 : 0; }
	}
}
