/*
 * Stores a camera target's rotation, distance range, animation name and reverse flag.
 */
using UnityEngine;

public class TargetCamera : MonoBehaviour
{
	public float xRotation;

	public float yRotation;

	public float distance;

	public string animationName;

	public bool reverse;

	public float minDistance;

	public float maxDistance;
}
