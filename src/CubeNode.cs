/*
 * Holds one cube's renderer, its two materials, its group and cube ids.
 */
using UnityEngine;

public class CubeNode : MonoBehaviour
{
	public MeshRenderer meshRendererCube;

	public Material matNumber;

	public Material matColor;

	public bool materialChanged;

	public int groupId;

	public int cubeId;
}
