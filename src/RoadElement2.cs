/*
 * Empty marker component whose attributes make Unity attach a MeshRenderer, MeshFilter and
 * MeshCollider.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshCollider))]
public class RoadElement2 : MonoBehaviour
{
	
}
