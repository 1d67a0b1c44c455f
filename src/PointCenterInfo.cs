/*
 * Stores two integers, direction and posNegBoth, on a scene object.
 */
using UnityEngine;

public class PointCenterInfo : MonoBehaviour
{
	public int direction;

	public int posNegBoth;
}
