using UnityEngine;

namespace Utiltiy
{
	/// <summary>
	/// The follow camera: keeps behind and above the chosen character and looks at it.
	/// </summary>
	public class VehicleCamera : MonoBehaviour
	{
		public float m_Distance = 6f;
		public float m_Height = 3f;

		Transform target;

		void Start()
		{
			target = FindObjectOfType<inAppPurchaseController>().getCurrentChoice().transform;
		}

		void LateUpdate()
		{
			transform.position = target.position - target.forward * m_Distance + Vector3.up * m_Height;
			transform.LookAt(target.position);
		}
	}
}
