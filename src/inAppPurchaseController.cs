using UnityEngine;

/// <summary>
/// Sits on the game manager and holds the characters; the player's choice is the one that plays.
/// </summary>
public class inAppPurchaseController : MonoBehaviour
{
	public GameObject[] m_Characters;
	public int m_CurrentChoice;

	public GameObject getCurrentChoice()
	{
		return m_Characters[m_CurrentChoice];
	}
}
