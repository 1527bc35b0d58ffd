/*
 * Handles the player's item interactions. pickItem triggers call the PlayerMovementListener
 * methods to record the target item, a position and an animation choice, and UI buttons then call
 * PickUpItem, MakeItem, Push or Push2. PickUpItem either puts a carried item down, fires the
 * extinguisher particles, or starts a pickup. FixedUpdate polls the animator until the pickup or
 * crafting animation has played far enough, then swaps in the held copy and notifies the level.
 * Results go to trigger, which is the same LevelManager seen as EnterIntoTrigger, and every branch
 * depends on Utiltiy.LevelState.CurrentLevel. A listener call must come before the button press it
 * serves.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlayerMovement : MonoBehaviour, PlayerMovementListener {
	public GameObject m_PickUpButton;
	public GameObject m_MakeItemButton;
	public GameObject m_PushButton;
	public GameObject m_Push2Button;
	public GameObject m_Book;
	public GameObject m_Pan;
	public GameObject m_Bowl;
	public GameObject m_Knife;
	public GameObject m_FireEx;
	public GameObject m_Cloth;
	public GameObject m_Cheese;
	public GameObject m_Bully;
	public GameObject m_Bully2;
	public GameObject m_Bully3;
	public GameObject m_Bully4;
	public LevelManager levelManager;
	/// <summary>
	/// World object recorded by ItemToPickUp or ThrowParticles; its exact, case-sensitive name
	/// selects which held copy (m_Book, m_Pan and so on) is shown or hidden.
	/// </summary>
	private GameObject m_Item;
	/// <summary>
	/// Last point received from PlayerPosition, PlaceItem or ThrowParticles; used as the drop point
	/// or as the extinguisher's aim.
	/// </summary>
	private Vector3 m_Position;
	private Animator m_Animator;
	private Quaternion handRotation;
	private GameObject m_Noddles;
	private AnimatorStateInfo m_AnimatorState;
	private EnterIntoTrigger trigger;
	private Quaternion PlayerRotation;
	/// <summary>
	/// Normalized time (1 = one full play of the clip) that FixedUpdate waits for before completing
	/// a pickup; the plain pickup branch sets 0.4, so completion comes 40% into the animation.
	/// </summary>
	private float normalizeTime;
	/// <summary>
	/// 1 fires the "knock" trigger and 2 fires "pick"; any other value starts no animation, though
	/// the surrounding logic still runs.
	/// </summary>
	private int m_Animation;
	private bool placeItem;
	private bool pickingUp;
	private bool makingItem;
	private bool throwParticles;
	
	void Awake ()
	{
		m_Animator = GetComponent<Animator> ();
		// Assigned in Awake, so levelManager must already be set in the inspector; trigger and
		// levelManager are then the same object.
		trigger = levelManager;
	}

	void FixedUpdate ()
	{
		// Checked every physics step until the layer 0 state's normalizedTime reaches the
		// threshold. With a threshold of 0.4, for example, completion waits until 0.4 or later.
		if (pickingUp) {
			m_AnimatorState = m_Animator.GetCurrentAnimatorStateInfo (0);
			if (m_AnimatorState.normalizedTime >= normalizeTime) {
				// "Report" and "Book" both show m_Book. An unmatched name shows no held copy, but
				// the level is still notified below.
				if (m_Item.name.Equals ("Report") || m_Item.name.Equals ("Book")) {
					m_Book.SetActive (true);
					m_Item.SetActive (false);
				} else if (m_Item.name.Equals ("Pan")) {
					m_Pan.SetActive (true);
					m_Item.SetActive (false);
				} else if (m_Item.name.Equals ("Bowl")) {
					m_Bowl.SetActive (true);
					m_Item.SetActive (false);
				} else if (m_Item.name.Equals ("knife")) {
					m_Knife.SetActive (true);
					m_Item.SetActive (false);
				} else if (m_Item.name.Equals ("fireex")) {
					m_FireEx.SetActive (true);
					m_Item.SetActive (false);
				} else if (m_Item.name.Equals ("dirtycloth")) {
					m_Cloth.SetActive (true);
					m_Item.SetActive (false);
				} else if (m_Item.name.Equals ("cheese")) {
					m_Cheese.SetActive (true);
					m_Item.SetActive (false);
				}
				// Cleared before the level is notified, so each pickup completes only once.
				pickingUp = false;
				// Levels 1–5 and 7–10 hide the item's first child, if it has one, and then call
				// DoorTriggered before Triggered. Level 6 calls only Triggered, and any other
				// level gets nothing.
				if (Utiltiy.LevelState.CurrentLevel == 1 || 
					Utiltiy.LevelState.CurrentLevel == 2 ||
					Utiltiy.LevelState.CurrentLevel == 3 || 
					Utiltiy.LevelState.CurrentLevel == 4 || 
					Utiltiy.LevelState.CurrentLevel == 5 || 
					Utiltiy.LevelState.CurrentLevel == 7 ||
					Utiltiy.LevelState.CurrentLevel == 8 ||
					Utiltiy.LevelState.CurrentLevel == 9 || 
					Utiltiy.LevelState.CurrentLevel == 10) {
					if (m_Item.transform.childCount > 0) {
						m_Item.transform.GetChild (0).gameObject.SetActive (false);
					}
					trigger.DoorTriggered ();
					trigger.Triggered ();
				} else if (Utiltiy.LevelState.CurrentLevel == 6) {
					trigger.Triggered ();
				}
			}
		}else if (makingItem) {
			// makingItem is set only by MakeItem on levels 2 and 7. At 0.8 of the "make" animation
			// those levels report success and reveal the noodles object that PickUpItem captured,
			// if one was captured.
			m_AnimatorState = m_Animator.GetCurrentAnimatorStateInfo (0);
			if (m_AnimatorState.normalizedTime >= 0.8f) {
				makingItem = false;
				if (Utiltiy.LevelState.CurrentLevel == 2 || Utiltiy.LevelState.CurrentLevel == 7) {
					trigger.TriggerSuccess ();
					if (m_Noddles != null) {
						m_Noddles.SetActive (true);
					}
				} else if (Utiltiy.LevelState.CurrentLevel == 3 || 
					Utiltiy.LevelState.CurrentLevel == 4 ||
					Utiltiy.LevelState.CurrentLevel == 8 || 
					Utiltiy.LevelState.CurrentLevel == 9) {
					trigger.TriggerSuccess ();
				}
			}
		}
	}

	/// <summary>
	/// Modes are tested in a fixed order: a pending placement, then pending particles, then a plain
	/// pickup if m_Item is set. Only the first matching mode runs, and it clears its own flag.
	/// </summary>
	public void PickUpItem ()
	{
		m_PickUpButton.SetActive (false);
		if (placeItem) {
			placeItem = false;
			normalizeTime = 0.8f;
			if (m_Animation == 1) {
				m_Animator.SetBool ("carry", false);
				m_Animator.SetTrigger ("knock");
			} else if (m_Animation == 2) {
				m_Animator.SetBool ("carry", false);
				m_Animator.SetTrigger ("pick");
			}
			// Restores the world item upright at m_Position and hides the held copy. Knife and
			// cheese are moved by (50,50,50): a drop point of (1,0,2) puts them at (51,50,52).
			if (m_Item.name.Equals ("Pan")) {
				m_Item.SetActive (true);
				m_Pan.SetActive (false);
				m_Item.transform.position = m_Position;
				m_Item.transform.rotation = Quaternion.identity;
			} else if (m_Item.name.Equals ("Bowl")) {
				m_Item.SetActive (true);
				m_Bowl.SetActive (false);
				m_Item.transform.position = m_Position;
				m_Item.transform.rotation = Quaternion.identity;
			} else if (m_Item.name.Equals ("knife")) {
				m_Knife.SetActive (false);	
				m_Item.SetActive (true);
				m_Item.transform.position = m_Position + new Vector3 (50, 50, 50);
				m_Item.transform.rotation = Quaternion.identity;
			} else if (m_Item.name.Equals ("dirtycloth")) {
				m_Cloth.SetActive (false);
				m_Item.SetActive (true);
				m_Item.transform.position = m_Position;
				m_Item.transform.rotation = Quaternion.identity;
			} else if (m_Item.name.Equals ("cheese")) {
				m_Cheese.SetActive (false);
				m_Item.SetActive (true);
				m_Item.transform.position = m_Position + new Vector3 (50, 50, 50);
				m_Item.transform.rotation = Quaternion.identity;
			}
			// On levels 2 and 7 a placed pan records its child 1's child 0 for MakeItem, and the
			// make button appears 2 s later. Levels 1, 3, 4, 8 and 10 succeed at once. Level 6
			// succeeds after the 2 s Washing delay.
			if (Utiltiy.LevelState.CurrentLevel == 2 ||
				Utiltiy.LevelState.CurrentLevel == 7) {
				if (m_Item.name.Equals ("Pan")) {
					m_Item.SetActive (true);
					m_Pan.SetActive (false);
					m_Noddles = m_Item.transform.GetChild (1).transform.GetChild (0).gameObject;
				}
				StartCoroutine (showMakeItemButton ());
			} else if (Utiltiy.LevelState.CurrentLevel == 1 || 
				Utiltiy.LevelState.CurrentLevel == 3 ||
				Utiltiy.LevelState.CurrentLevel == 4 || 
				Utiltiy.LevelState.CurrentLevel == 8 ||
				Utiltiy.LevelState.CurrentLevel == 10) {
				trigger.TriggerSuccess ();
			} else if (Utiltiy.LevelState.CurrentLevel == 6) {
				print (m_Item.name);
				if (m_Item.name.Equals ("dirtycloth")) {
					m_Cloth.SetActive (false);
					m_Item.SetActive (false);
					// Child indices 1/0/0 and 1/1 depend on the level-specifics hierarchy; the
					// null check only skips the swap.
					if(levelManager.getLevelSpecifics() != null){
						GameObject level = levelManager.getLevelSpecifics();
						level.transform.GetChild (1).transform.GetChild (0).transform.GetChild (0).gameObject.SetActive (false);
						level.transform.GetChild (1).transform.GetChild (1).gameObject.SetActive (true);		
					}
				}
				StartCoroutine (Washing ());
			}
		} else if (throwParticles) {
			throwParticles = false;
			normalizeTime = 0.8f;
			if (m_Animation == 1) {
				m_Animator.SetBool ("craft", true);
			} 
			// Points the extinguisher's first child at m_Position and turns it on. Only levels 5
			// and 10 go on to put out the fire and report success.
			m_FireEx.transform.GetChild (0).transform.LookAt (m_Position);
			m_FireEx.transform.GetChild (0).gameObject.SetActive (true);
			if (Utiltiy.LevelState.CurrentLevel == 5 || Utiltiy.LevelState.CurrentLevel == 10) {
				StartCoroutine (PutOutFire ());
			}
		} else {
			// Without a recorded item the button simply disappears. Otherwise the animation starts
			// here, and FixedUpdate finishes the pickup once normalizeTime is reached.
			if (m_Item != null) {
				normalizeTime = 0.4f;
				if (m_Animation == 1) {
					m_Animator.SetTrigger ("knock");
				} else if (m_Animation == 2) {
					m_Animator.SetTrigger ("pick");
				}
				// On level 6, children 4 and 3 of the level specifics swap visibility as soon as
				// the pickup starts.
				if (Utiltiy.LevelState.CurrentLevel == 6 && levelManager.getLevelSpecifics() != null) {
					GameObject level = levelManager.getLevelSpecifics ();
					level.transform.GetChild (4).gameObject.SetActive (false);
					print (level.transform.GetChild (4).gameObject.name);
					level.transform.GetChild (3).gameObject.SetActive (true);
				}
				pickingUp = true;	
			}
		}
	}
	IEnumerator showMakeItemButton ()
	{
		
		// WaitForSeconds counts scaled game time, so a paused timeScale holds the button back.
		yield return new WaitForSeconds (2);
		m_MakeItemButton.SetActive (true);
	}

	IEnumerator Washing() {
		yield return new WaitForSeconds (2);
		trigger.TriggerSuccess ();
	}

	/// <summary>
	/// After 3 s it turns off the fire if there is one, ends the "craft" pose, hides the particles
	/// and reports success.
	/// </summary>
	IEnumerator PutOutFire() {
		yield return new WaitForSeconds (3);
		if (levelManager.getFire() != null) {
			levelManager.getFire ().SetActive (false);
		}
		m_Animator.SetBool ("craft", false);
		m_FireEx.transform.GetChild (0).gameObject.SetActive(false);
		trigger.TriggerSuccess ();
	}

	/// <summary>
	/// The "make" trigger fires on every level, but only levels 2 and 7 set makingItem, so only
	/// there does FixedUpdate report success.
	/// </summary>
	public void MakeItem ()
	{
		m_MakeItemButton.SetActive (false);
		m_Animator.SetTrigger ("make");
		if (Utiltiy.LevelState.CurrentLevel == 2 || 
			Utiltiy.LevelState.CurrentLevel == 7) {
			makingItem = true;
		}
	}

	/// <summary>
	/// Levels 2 and 9 behave the same with different bully pairs. The player is placed 1.4 units
	/// along +z from the first bully, which is knocked down with its collider disabled, and the
	/// second bully starts running. Level 6 plays "Fun" and calls Triggered.
	/// </summary>
	public void Push ()
	{
		if (Utiltiy.LevelState.CurrentLevel == 2) {
			levelManager.m_InsText.text = "Catch other bully before he gets away!";
			m_Bully.transform.parent.transform.GetChild (0).gameObject.SetActive (false);
			m_PushButton.SetActive (false);
			Vector3 pos = m_Bully.transform.position;
			pos.z += 1.4f;
			transform.position = pos;
			m_Animator.Play ("Push");
			m_Bully.GetComponent<Animator> ().SetBool ("point", false);
			m_Bully.GetComponent<Animator> ().Play ("Hit");
			m_Bully.GetComponent<Collider> ().enabled = false;
			m_Bully2.GetComponent<bully2> ().RunAway ();
			levelManager.m_GameManager.GetComponent<Utiltiy.GameManagerMaster> ().InstructionsUp ();
		} else if (Utiltiy.LevelState.CurrentLevel == 6) {
			m_Bully.transform.parent.transform.GetChild (0).gameObject.SetActive (false);
			m_PushButton.SetActive (false);
			m_Animator.Play ("Fun");
			trigger.Triggered ();
		} else if (Utiltiy.LevelState.CurrentLevel == 9) {
			levelManager.m_InsText.text = "Catch other bully before he gets away!";
			m_Bully3.transform.parent.transform.GetChild (0).gameObject.SetActive (false);
			m_PushButton.SetActive (false);
			Vector3 pos = m_Bully3.transform.position;
			pos.z += 1.4f;
			transform.position = pos;
			m_Animator.Play ("Push");
			m_Bully3.GetComponent<Animator> ().SetBool ("point", false);
			m_Bully3.GetComponent<Animator> ().Play ("Hit");
			m_Bully3.GetComponent<Collider> ().enabled = false;
			m_Bully4.GetComponent<bully2> ().RunAway ();
			levelManager.m_GameManager.GetComponent<Utiltiy.GameManagerMaster> ().InstructionsUp ();	
		}
	}

	/// <summary>
	/// Catches the fleeing bully (m_Bully2 on level 2, m_Bully4 on level 9) and reports success. On
	/// other levels nothing happens and the button stays visible.
	/// </summary>
	public void Push2 ()
	{
		if (Utiltiy.LevelState.CurrentLevel == 2) {
			m_Push2Button.SetActive (false);
			m_Animator.Play ("Push");
			m_Bully2.GetComponent<bully2> ().gotCought ();
			if (Utiltiy.LevelState.CurrentLevel == 2) {
				trigger.TriggerSuccess ();
			}
		} else if (Utiltiy.LevelState.CurrentLevel == 9) {
			m_Push2Button.SetActive (false);
			m_Animator.Play ("Push");
			m_Bully4.GetComponent<bully2> ().gotCought ();
			if (Utiltiy.LevelState.CurrentLevel == 9) {
				trigger.TriggerSuccess ();
			}
		}	
	}


	/// <summary>
	/// The listener methods only store values. Nothing happens until a button calls PickUpItem.
	/// </summary>
	void PlayerMovementListener.PlayerPosition (Vector3 position)
	{
		m_Position = position;
	}

	void PlayerMovementListener.ItemToPickUp (GameObject item, int Animation)
	{
		m_Animation = Animation;
		m_Item = item;
	}

	/// <summary>
	/// placeItem is tested first in PickUpItem, so a pending placement takes priority over a pickup
	/// of the same m_Item.
	/// </summary>
	void PlayerMovementListener.PlaceItem (Vector3 position, int Animation)
	{
		placeItem = true;
		m_Animation = Animation;
		m_Position = position;
	}

	void PlayerMovementListener.ThrowParticles (GameObject parent, Vector3 position, int Animation)
	{
		throwParticles = true;
		// The trigger object itself becomes m_Item here. Later pickups therefore depend on a fresh
		// ItemToPickUp call.
		m_Item = parent;
		m_Position = position;
		m_Animation = Animation;
	}
}
