/*
 * Deactivates its own GameObject the first time a Player-tagged collider enters it.
 */
using UnityEngine;

public class SelfDeactived : MonoBehaviour 
{
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			gameObject.SetActive (false);
			enabled = false;
		}
	}
}
