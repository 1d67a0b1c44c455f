/*
 * A colour button for the 3D game: a click hands its group id and rect to Global.gameControl, and
 * completion marks it done.
 */
using DG.Tweening;
using Firebase.Analytics;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BtnColorGame : MonoBehaviour
{
	public TextMeshProUGUI txtButton;

	public RectTransform rect;

	public Image img;

	public Animator anim;

	public int groupId;

	public bool complete;

	public void OnClickButton()
	{
		Global.gameControl.SelectGroupColorById(groupId, rect);
	}

	public void ColorComplete()
	{
		// The complete flag stays true once set, since nothing in this class clears it.
		complete = true;
		anim.Play("BtnColorComplete");
	}
}
