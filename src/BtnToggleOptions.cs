/*
 * Shows either the on or the off child of a toggle button, and tints the background white when on
 * or colorOff when off.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class BtnToggleOptions : MonoBehaviour
{
	public Image imageBackgroundButton;

	public GameObject buttonOn;

	public GameObject buttonOff;

	public Color colorOff;

	public void ChangeButtonState(bool on)
	{
		if (on)
		{
			buttonOn.SetActive(true);
			buttonOff.SetActive(false);
			imageBackgroundButton.color = Color.white;
		}
		else
		{
			buttonOn.SetActive(false);
			buttonOff.SetActive(true);
			imageBackgroundButton.color = colorOff;
		}
	}
}
