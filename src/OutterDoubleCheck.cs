/*
 * Turns a room's items off six seconds after SwitchOffRoom is called, unless a Player-tagged
 * collider enters this trigger first. Entering cancels the pending switch-off and reactivates the
 * items.
 */
using UnityEngine;
using System.Collections;

public class OutterDoubleCheck : MonoBehaviour 
{
	bool count = false;
	public GameObject RoomItems;
	float time = 10f;
	bool PlayerEntered = false;
	Coroutine m_DisableRoutine;
	public void SwitchOffRoom()
	{
		m_DisableRoutine = StartCoroutine(DisableAllItems());
	}

	IEnumerator  DisableAllItems()
	{
		yield return new WaitForSeconds(6f);
		RoomItems.SetActive(false);
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.CompareTag("Player"))
		{		
			if (m_DisableRoutine != null)
				StopCoroutine(m_DisableRoutine);
			if (!RoomItems.activeInHierarchy)
			{
				RoomItems.SetActive(true);	
			}
		}
	}
}
