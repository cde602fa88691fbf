/*
 * A component whose one public field tags a tile with a GroundType.
 */
using UnityEngine;

public class GroundTile : MonoBehaviour 
{
	public GroundType type;
}
