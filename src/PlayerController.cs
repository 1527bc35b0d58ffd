/*
 * Moves the player with root motion. FixedUpdate samples the CFInput axes into fields, and Update
 * turns the animator's per-frame root displacement into Rigidbody velocity, feeds the animator and
 * adds extra yaw for strong horizontal input. On stairs it can snap the body down to ground on
 * layer 10. StopMoving latches a flag that keeps input at zero, and Run toggles the speed and the
 * button sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using Utiltiy;

[RequireComponent(typeof(Rigidbody))]

public class PlayerController : MonoBehaviour
{
	public Sprite m_RunStateImg;
	public Sprite m_WalkStateImg;

	public Button m_Run;

	public bool b_ExtraG;
	public bool b_Stairs;

	public Transform GPoint;
	public Transform GPoint2;

	float m_Horizontal;
	float m_Vertical;

	Rigidbody m_Rigidbody;
	Animator m_Animator;
	Vector3 m_Velocity;

	public float m_Speed;
	float m_TurnAmount;
	float m_ForwardAmount;
	public float m_TurnSpeed = 1f;

	bool b_Run;
	bool b_Ignore;

	float m_PreviousSpeed;
	float g = 19.62f;

	RaycastHit hit;
	/// <summary>
	/// Overwritten in Start with every layer except layer 8, which the raycast below passes over.
	/// </summary>
	LayerMask mask = 8;

	Vector3 position;

	int count;

	float rotation;

	bool stop;
	void Start ()
	{
		m_Rigidbody = GetComponent<Rigidbody> ();
		m_Animator = GetComponent<Animator> ();
		m_Animator.applyRootMotion = false;
		mask = ~(1 << 8);
	}

	void FixedUpdate ()
	{
		if (!stop)
		{
			m_Horizontal = CFInput.GetAxis ("Horizontal");
			m_Vertical = CFInput.GetAxis ("Vertical");

			if (m_Vertical == 0 && m_Horizontal == 0)
			{
				m_Animator.applyRootMotion = false;
			}
			else
			{
				m_Animator.applyRootMotion = true;
			}

		}
		else
		{
			m_Horizontal = 0;
			m_Vertical = 0;
		}
	}
	
	void Update ()
	{
		// Clamps the input vector to length 1. For example, (1, 0, 1) has length 1.414 and becomes
		// (0.707, 0, 0.707), so diagonal input is no stronger.
		m_Velocity = m_Vertical * Vector3.forward + m_Horizontal * Vector3.right;

		if (m_Velocity.magnitude > 1f)
			m_Velocity.Normalize ();

		// Divides this frame's root-motion displacement by deltaTime to get a velocity, scaled by
		// m_Speed. A zero deltaTime gives NaN or infinity, which the check below rejects.
		Vector3 _animDeltaPos = m_Animator.deltaPosition * m_Speed / Time.deltaTime;

		m_TurnAmount = Mathf.Atan2 (m_Velocity.x, m_Velocity.z);
		m_ForwardAmount = m_Velocity.z;

		// On stairs, a yaw strictly between 200 and 340 degrees turns on ground snapping; other
		// yaws set b_Ignore. Nothing in this class sets b_ExtraG back to false.
		if (b_Stairs)
		{
			rotation = transform.rotation.eulerAngles.y;
		
			if (rotation < 340 && rotation > 200)
			{
				b_ExtraG = true;
				b_Ignore = false;
			}
			else
			{
				b_Ignore = true;
			}
		}

		Debug.DrawRay (GPoint2.position, Vector3.left, Color.red);

		if (b_ExtraG)
		{
			if (!b_Ignore) 
			{
				if (Physics.Raycast (GPoint.position, -Vector3.up, out hit, Mathf.Infinity, mask))
				{				
					if (hit.collider.gameObject.layer == 10)
					{
						// Moves 80% of the way to the hit height when more than 0.5 units away.
						// With the hit straight below, y 2 over a hit at y 1 becomes 1.2.
						if (Vector3.Distance (transform.position, hit.point) > .5f) 
						{
							position = transform.position;
							position.y = hit.point.y;
							transform.position = Vector3.Lerp (transform.position, position, .8f);
						}
					}
				}
			}
		}
		else
		{
			// Without snapping, vertical speed comes from the Rigidbody instead of root motion, so
			// falling keeps working.
			_animDeltaPos.y = m_Rigidbody.velocity.y;
		}
		
		if (!float.IsNaN (_animDeltaPos.x) && !float.IsInfinity (_animDeltaPos.x)
            && !float.IsNaN (_animDeltaPos.y) && !float.IsInfinity (_animDeltaPos.y)
            && !float.IsNaN (_animDeltaPos.z) && !float.IsInfinity (_animDeltaPos.z))
        {
		    m_Rigidbody.velocity = _animDeltaPos;
        }

		UpdateAnimator ();

		ApplyExtraTurnRotation();
	}

	void ApplyExtraTurnRotation()
	{
		// Horizontal input in (0.5, 0.7] turns right at 45·h degrees per second, so 0.6 gives 27.
		// Above 0.7 the rate is 45·m_TurnSpeed. Left turns mirror this with the cutoff at -0.8,
		// and strictly between -0.5 and 0.5 the animator's Horizontal is set to 0.
		if (m_Horizontal > .5f && m_Horizontal <= 1) 
		{
			if (m_Horizontal > .5f && m_Horizontal <= .7f) 
			{
				m_Animator.SetFloat ("Horizontal", m_TurnAmount);
				transform.Rotate (0, 45 * Time.deltaTime * m_Horizontal, 0f);
			} 	
			else
			{
				m_Animator.SetFloat ("Horizontal", m_TurnAmount);
				transform.Rotate (0, 45 * Time.deltaTime * m_TurnSpeed, 0f);
			}
		}	
		else if (m_Horizontal >= -1 && m_Horizontal <= -.5f) 
		{
			if (m_Horizontal >= -.8f && m_Horizontal <= -.5f) 
			{
				m_Animator.SetFloat ("Horizontal", m_TurnAmount);
				transform.Rotate (0, -45 * Time.deltaTime * -m_Horizontal, 0f);
			} 
			else
			{
				m_Animator.SetFloat ("Horizontal", m_TurnAmount);
				transform.Rotate (0, -45 * Time.deltaTime * m_TurnSpeed, 0f);
			}
		}
		else
		{
			m_Animator.SetFloat ("Horizontal",0);
		}
	}

	void UpdateAnimator ()
	{
		m_Animator.SetFloat ("Vertical", m_ForwardAmount);
	}

	public void Run ()
	{
		// The first call saves m_Speed and sets 1.4; the next call restores the saved value. The
		// button shows the walk sprite while running.
		if (!b_Run)
		{
			m_Run.GetComponent<Image> ().sprite = m_WalkStateImg;
			b_Run = true;
			m_PreviousSpeed = m_Speed;
			m_Speed = 1.4f;
			m_Horizontal = 0;
			m_Vertical = 0;
			m_Animator.SetBool ("Run",true);
		}
		else
		{
			m_Run.GetComponent<Image> ().sprite = m_RunStateImg;
			b_Run = false;
			m_Speed = m_PreviousSpeed;
			m_Animator.SetBool ("Run",false);
		}
	}

	public void StopMoving()
	{
		m_Horizontal = 0;
		m_Vertical = 0;
		// stop is never cleared in this class, so FixedUpdate keeps both axes at zero from now on.
		stop = true;
	}
}
