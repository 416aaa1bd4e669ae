using UnityEngine;
using UnityEngine.UI;

public class PackButton : MonoBehaviour
{
	public Text title;
	public GameObject locked;

	/// <summary>
	/// Old listeners are cleared because the same buttons are refilled each time level select opens.
	/// </summary>
	public void setButton(int index, bool isActive, System.Action<int> clickAction)
	{
		title.text = "Pack " + (index + 1);
		locked.SetActive(!isActive);
		GetComponent<Button>().onClick.RemoveAllListeners();
		GetComponent<Button>().onClick.AddListener(() => {
			clickAction(index);
		});
	}
}
