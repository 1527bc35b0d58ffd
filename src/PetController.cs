/*
 * Fires the Animator's "eating" trigger when Eating is called after Start.
 */
using UnityEngine;

public class PetController : MonoBehaviour 
{
	Animator m_Animator;
	
	void Start () 
	{
		m_Animator = GetComponent<Animator> ();
	}

	public void Eating()
	{
		m_Animator.SetTrigger ("eating");
	}
}
