using UnityEngine;

/// <summary>
/// What a trigger volume (pickItem) reports to the player when it comes within reach; each call only
/// stores state for the next button press.
/// </summary>
public interface PlayerMovementListener
{
	void PlayerPosition(Vector3 position);
	void ItemToPickUp(GameObject item, int Animation);
	void PlaceItem(Vector3 position, int Animation);
	void ThrowParticles(GameObject parent, Vector3 position, int Animation);
}
