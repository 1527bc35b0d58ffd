using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The second bully of levels 2 and 9: runs off when his friend is pushed, until he is caught.
/// </summary>
public class bully2 : MonoBehaviour
{
	public Transform m_RunAwayPoint;

	public void RunAway()
	{
		NavMeshAgent agent = GetComponent<NavMeshAgent>();
		agent.enabled = true;
		agent.destination = m_RunAwayPoint.position;
		GetComponent<Animator>().SetBool("run", true);
	}

	public void gotCought()
	{
		GetComponent<NavMeshAgent>().Stop();
		GetComponent<Animator>().SetBool("run", false);
		GetComponent<Animator>().Play("Hit");
	}
}
