/*
 * Makes a character chase the player on a NavMesh. StartDelay waits three seconds, then
 * StartWorking enables the agent, shows the Radius object and sets the flag that lets Update steer
 * each frame. The player is found in Start through inAppPurchaseController, so Start must run
 * before the chase begins.
 */
using UnityEngine;
using System.Collections;

public class PrincipalMotor : MonoBehaviour 
{
	public GameObject Radius;
	public bool hasStartAnim;

	inAppPurchaseController inapp;
	GameObject player;
	UnityEngine.AI.NavMeshAgent agent;
	Animator m_Animator;
	
	Vector3 position;
	bool Startchase;
	
	void Start()
	{
		inapp = FindObjectOfType<inAppPurchaseController>();
		player = inapp.getCurrentChoice();
		
		agent = gameObject.GetComponent<UnityEngine.AI.NavMeshAgent>();
		
		m_Animator = GetComponent<Animator> ();
	}
	
	void Update()
	{
		if (Startchase)
		{
			if (agent.enabled)
			{
				// The destination follows the player every frame, even while the agent is stopped
				// within range.
				agent.destination = player.transform.position;
				
				// Beyond 5 units it walks, again after a stop, and faces the player on the horizontal
				// plane only. Within 5 units it stops and re-fires "point" every frame.
				if (Vector3.Distance (player.transform.position, gameObject.transform.position) > 5)
				{
					if (!gameObject.GetComponent<Animator>().GetBool("walk"))
					{
						gameObject.GetComponent<Animator>().SetBool("walk", true);
						agent.Resume();
					}				
					
					position = player.transform.position;
					position.y = gameObject.transform.position.y;
					
					gameObject.transform.LookAt(position);
				}
				else
				{
					gameObject.GetComponent<Animator>().SetBool("walk", false);
					
					gameObject.GetComponent<Animator>().SetTrigger("point");
					
					agent.Stop();
					
				}
			}
		}
	}

	public void StartDelay()
	{
		StartCoroutine (StartWait ());
	}

	IEnumerator StartWait()
	{
		// WaitForSeconds uses scaled time, so a timeScale of 0 holds the chase back.
		yield return new WaitForSeconds(3);
		StartWorking ();
	}

	public void StartWorking()
	{
		// Characters with hasStartAnim leave their Writing animation before they start walking.
		if (hasStartAnim)
		{
			gameObject.GetComponent<Animator>().SetBool("Writing", false);
		}

		gameObject.GetComponent<Animator>().SetBool("walk", true);
		agent.enabled = true;
		gameObject.transform.LookAt(player.transform.position);
		agent.destination = player.transform.position;
		Radius.SetActive (true);
		Startchase = true;
	}
}
