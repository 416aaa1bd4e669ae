/*
 * One store button: setButton writes value and price labels and shows only icon element number
 * index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemButtonStore : MonoBehaviour
{
	public Text valueLabel;
	public Text priceLabel;
	public CustomToggleElements icon;

	public void setButton(string value, string price, int index)
	{
		valueLabel.text = value;
		priceLabel.text = price;
		icon.index = index;
	}
}
