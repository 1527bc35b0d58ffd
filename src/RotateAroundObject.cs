/*
 * Orbits this object around player's position by angle degrees about axis on every frame.
 */
using UnityEngine;

public class RotateAroundObject : MonoBehaviour 
{
	public Transform player;
	
	public Vector3 axis;
	public float angle;
	
	void Start () 
	{
		
	}
	
	void Update () 
	{
		transform.RotateAround(player.position, axis, angle);
	}
}
