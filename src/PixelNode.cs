/*
 * Holds one pixel's sprite renderer, colour, ids and material-changed flag.
 */
using UnityEngine;

public class PixelNode : MonoBehaviour
{
	public SpriteRenderer spr;

	public Color colorPixel;

	public bool materialChanged;

	public int colorId;

	public int pixelId;
}
