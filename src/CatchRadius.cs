using UnityEngine;

/// <summary>
/// On a chaser's catch radius, which PrincipalMotor shows when the chase starts: the player coming
/// inside it fails the level.
/// </summary>
public class CatchRadius : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			FindObjectOfType<LevelManager>().TriggerFail();
		}
	}
}
