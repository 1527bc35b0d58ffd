/*
 * Whenever anything enters this trigger, it clears the player's b_ExtraG flag and copies StairsOn
 * into b_Stairs.
 */
using UnityEngine;

public class LessGravityTrigger : MonoBehaviour {
	public bool StairsOn;
	private PlayerController Player;
	// Use this for initialization
	void Start () {
		Player = FindObjectOfType<PlayerController>();
	}
	
	void OnTriggerEnter () {
		Player.b_ExtraG = false;
		if (StairsOn)
		{

			Player.b_Stairs = true;
		}
		else
		{
			Player.b_Stairs = false;
		}
	}
}
