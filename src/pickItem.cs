/*
 * Trigger zone that reacts only to colliders tagged "Player". It hands this zone's item, a target
 * position and an animation choice to that object's PlayerMovement, then shows a button. The flags
 * are tested in the order pickupItem, placeItem, throwParticles, PlayAnimation, and only the first
 * one set acts.
 */
using UnityEngine;
using UnityEngine.UI;

public class pickItem : MonoBehaviour {
	public GameObject item;
	public Button[] pickup;
	public Button[] push;
	[Range(1,2)]
	public int m_Animation;

	public bool placeItem;
	public bool pickupItem;
	public bool throwParticles;
	public bool requirePosition;
	public bool PlayAnimation;
	private PlayerMovementListener listener;

	void OnTriggerEnter(Collider other){
		if (other.gameObject.CompareTag ("Player")) {
			if (pickupItem) {
				listener = other.gameObject.GetComponent<PlayerMovement> ();
				listener.ItemToPickUp (item, m_Animation);
				if (requirePosition) {
					// The target point is this object's first child, so the zone needs a child
					// whenever a position is passed.
					Vector3 pos = gameObject.transform.GetChild (0).gameObject.transform.position;
					listener.PlayerPosition (pos);
				}
				// gameplay.count selects which button to show, so each array needs an element at
				// that index.
				pickup [gameplay.count].gameObject.SetActive (true);
			} else if (placeItem) {
				listener = other.gameObject.GetComponent<PlayerMovement> ();
				Vector3 pos = gameObject.transform.GetChild (0).gameObject.transform.position;
				listener.PlaceItem (pos, m_Animation);
				pickup [gameplay.count].gameObject.SetActive (true);
			} else if (throwParticles) {
				listener = other.gameObject.GetComponent<PlayerMovement> ();
				Vector3 pos = gameObject.transform.GetChild (0).gameObject.transform.position;
				listener.ThrowParticles (gameObject, pos, m_Animation);
				pickup [gameplay.count].gameObject.SetActive (true);
			} else if (PlayAnimation) {
				push [gameplay.count].gameObject.SetActive (true);
			}
		}
	}

}
