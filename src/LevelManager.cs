/*
 * Runs a ten-level school mission game. Each LevelN method moves the player object to that level's
 * marker, turns on the level's object group and fills the start and instruction texts. Trigger
 * callbacks then branch on Utiltiy.LevelState.CurrentLevel: they swap the group's first two
 * children, start chasers through PrincipalMotor.StartDelay, or call failwindow. Success runs a
 * coroutine that tidies the level, makes the camera orbit the player, hides the controls and marks
 * the level cleared three seconds later. Failure and success share the same camera and HUD switch.
 * The player object is fetched in Start, so Start must run before any LevelN call or callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Utiltiy;

/// <summary>
/// TriggerSuccess from EnterIntoTrigger is implemented explicitly further down and routes to
/// Success.
/// </summary>
public class LevelManager : MonoBehaviour, EnterIntoTrigger
{
	[Header("Level One Items")]
	public GameObject m_l1playerPosition;
	/// <summary>
	/// Triggered and successWait index child 0 and child 1 of the Specifics groups, so a group must
	/// have at least two children for every level whose branch touches them.
	/// </summary>
	public GameObject m_l1Specifics;
	public GameObject m_l1Principal;

	[Header("Level Two Items")]
	public GameObject m_l2playerPosition;
	public GameObject m_l2Specifics;
	
	[Header("Level Three Items")]
	public GameObject m_l3PlayerPosition;
	public GameObject m_l3Specifics;
	public GameObject m_l3Teacher;
	
	[Header("Level Four Items")]
	public GameObject m_l4PlayerPosition;
	public GameObject m_l4Specifics;
	
	[Header("Level Five Items")]
	public GameObject m_l5PlayerPosition;
	public GameObject m_l5Specifics;
	
	[Header("Level Six Items")]
	public GameObject m_l6PlayerPosition;
	public GameObject m_l6Specifics;
	public GameObject m_l6Classmate;
	public GameObject m_l6Classmate2;
	
	[Header("Level Seven Items")]
	public GameObject m_l7playerPosition;
	public GameObject m_l7Specifics;
	
	[Header("Level Eight Items")]
	public GameObject m_l8playerPosition;
	public GameObject m_l8Specifics;
	public GameObject m_l8Principal;
	
	[Header("Level Nine Items")]
	public GameObject m_l9playerPosition;
	public GameObject m_l9Specifics;

	[Header("Level Ten Items")]
	public GameObject m_l10playerPosition;
	public GameObject m_l10Specifics;
	
	/// <summary>
	/// The player avatar, taken in Start from the game manager's inAppPurchaseController. The
	/// LevelN methods, the camera switch and the success sequence all read it.
	/// </summary>
	GameObject m_groundPlayer;
	
	[Header("Others")]
	public GameObject m_GameManager;
	public GameObject m_CFPP;
	public GameObject m_PlayerCamera;
	public AudioClip SuccessAudio;
	public GameObject SuccessParticles;

	public GameObject m_SecondaryHud;

	public GameObject m_TimerPanel;
	public AudioClip m_PickUpAudio;
	public AudioClip m_PushAudio;
	public AudioClip m_DoorOpen;

	public Text m_TimeText;
	public Text m_StartText;
	public Text m_InsText;

	GameObject m_Fire;
	const int LEVEL_TEN = 10;
	
	string m_CarName = string.Empty;
	
	int m_CurrentCarCounter;
	int m_totalKill;
	
	/// <summary>
	/// Group of the most recently started level, returned by getLevelSpecifics. LevelOne leaves it
	/// as it was.
	/// </summary>
	GameObject CLevelSpecifics;

	/// <summary>
	/// Countdown in seconds shown in m_TimeText. It only decreases while readytoGo is true, and
	/// reaching zero or below ends the level as a failure.
	/// </summary>
	float time = 250;
	bool readytoGo = false;
	bool islevelEnded = false;
	bool isSpawning = false;
	
	bool CarDestroyCounter = false;
	bool arrowcall = false;
	bool countSpecificCar;
	
	bool called = false;
	
	void Start()
	{
		// getCurrentChoice's result is used without a check, so it must return a scene GameObject
		// before any LevelN method moves it.
		m_groundPlayer = m_GameManager.GetComponent<inAppPurchaseController>().getCurrentChoice();
	}
	
	void Update()
	{
		// Subtracts Time.deltaTime once per frame and shows the truncated integer, so 249.7
		// displays as 249. Once time is at or below zero, the else branch runs on every frame
		// whatever readytoGo holds.
		if (readytoGo && time > 0)
		{
			time -= Time.deltaTime;
			m_TimeText.text = "" + (int)time;
		}
		else if (time <= 0)
		{
			readytoGo = false;
			failwindow();
			m_TimerPanel.SetActive(false);
		}
	}
	
	public void LevelOne()
	{
		// Copies both position and rotation from the marker. LevelTwo, LevelSeven and LevelEight
		// copy only the position, so the avatar keeps its current facing there.
		m_groundPlayer.transform.position = m_l1playerPosition.transform.position;
		m_groundPlayer.transform.rotation = m_l1playerPosition.transform.rotation;
		m_l1Specifics.SetActive(true);
		m_StartText.text = "Go into Principal's Office, find your exams report before principal call your parent. Do not make any contact with principal!";
		m_InsText.text = "Report is on Principal's Table take it. if Principal caught you and he will punish you.";
	}
	
	public void LevelTwo()
	{
		m_groundPlayer.transform.position = m_l2playerPosition.transform.position;
		m_l2Specifics.SetActive(true);

		m_StartText.text = "Two boys are making trouble for your friend, help her";
		m_InsText.text = "Go to 2nd floor and find your friend there and told a lesson to boys!";				
		CLevelSpecifics = m_l2Specifics;
	}
	
	public void LevelThree()
	{
		m_groundPlayer.transform.position = m_l3PlayerPosition.transform.position;
		m_groundPlayer.transform.rotation = m_l3PlayerPosition.transform.rotation;
		m_l3Specifics.SetActive(true);
		
		m_StartText.text = "Go to a class room, take board eraser from there and run away.";
		m_InsText.text = "Teacher will follow you so run as fast as possible to avoid punishment!";
		CLevelSpecifics = m_l3Specifics;
	}
	
	public void LevelFour()
	{
		m_groundPlayer.transform.position = m_l4PlayerPosition.transform.position;
		m_groundPlayer.transform.rotation = m_l4PlayerPosition.transform.rotation;
		m_l4Specifics.SetActive(true);
		m_StartText.text = "Snatch ball from boys and give it to girls!";
		m_InsText.text = "Snatch ball from boys and give it to girls in basketball ground at 1st Floor!";
		CLevelSpecifics = m_l4Specifics;
	}
	
	public void LevelFive()
	{
		m_groundPlayer.transform.position = m_l5PlayerPosition.transform.position;
		m_groundPlayer.transform.rotation = m_l5PlayerPosition.transform.rotation;
		m_l5Specifics.SetActive(true);
		m_StartText.text = "Snatch notes from your classmates and run away!";
		m_InsText.text = "Snatch notes from your classmates and run away!";
		CLevelSpecifics = m_l5Specifics;
	}
	
	public void LevelSix()
	{
		m_groundPlayer.transform.position = m_l6PlayerPosition.transform.position;
		m_groundPlayer.transform.rotation = m_l6PlayerPosition.transform.rotation;
		m_l6Specifics.SetActive(true);
		m_StartText.text = "Go make fun of your classmates and run away before they catch you!";
		m_InsText.text = "Go make fun of your classmates and run away before they catch you!";
		CLevelSpecifics = m_l6Specifics;
	}
	
	public void LevelSeven()
	{
		m_groundPlayer.transform.position = m_l7playerPosition.transform.position;
		m_l7Specifics.SetActive(true);
		m_StartText.text = "Your friend lost her bag somewhere, go find it and give it to her!";
		m_InsText.text = "Your friend lost her bag somewhere, go find it and give it to her!";
		CLevelSpecifics = m_l7Specifics;
	}
	
	public void LevelEight()
	{
		m_groundPlayer.transform.position = m_l8playerPosition.transform.position;
		m_l8Specifics.SetActive(true);
		m_StartText.text = "Your class teacher has put bad monthly report about you in Principal Office!";
		m_InsText.text = "Report is on Principal's Table, take it and run away!";
		CLevelSpecifics = m_l8Specifics;
	}
	
	public void LevelNine()
	{
		m_groundPlayer.transform.position = m_l9playerPosition.transform.position;
		m_groundPlayer.transform.rotation = m_l9playerPosition.transform.rotation;
		m_l9Specifics.SetActive(true);
		m_StartText.text = "Two boys are making trouble for your friend, help her";
		m_InsText.text = "Go to 2nd floor and find your friend there and told a lesson to boys!";				
		CLevelSpecifics = m_l9Specifics;
	}
	
	public void LevelTen()
	{
		m_groundPlayer.transform.position = m_l10playerPosition.transform.position;
		m_groundPlayer.transform.rotation = m_l10playerPosition.transform.rotation;
		m_l10Specifics.SetActive(true);
		m_StartText.text = "Snatch ball from boys and give it to girls!";
		m_InsText.text = "Snatch ball from boys and give it to girls in basketball ground at 1st Floor!";
		CLevelSpecifics = m_l10Specifics;
	}

	/// <summary>
	/// Hides the secondary HUD and m_CFPP together; showPlayerUI turns both back on.
	/// </summary>
	void hidePlayerUI()
	{			
			m_SecondaryHud.SetActive(false);
			
			m_CFPP.SetActive(false);
			return;
	}
	
	void showPlayerUI()
	{
		m_SecondaryHud.SetActive(true);
		m_CFPP.SetActive(true);
	}
	
	/// <summary>
	/// Switches from the follow camera to an orbit around the avatar. RotateAroundObject.player is
	/// assigned before the component is enabled because its Update reads player.position. Then
	/// hides the HUD and sets the game manager's isfailed flag.
	/// </summary>
	void failwindow()
	{
		m_PlayerCamera.GetComponent<Utiltiy.VehicleCamera>().enabled = false;
		m_PlayerCamera.GetComponent<RotateAroundObject>().player = m_groundPlayer.transform;
		m_PlayerCamera.GetComponent<RotateAroundObject>().enabled = true;
		hidePlayerUI();
		m_CFPP.SetActive(false);
		m_GameManager.GetComponent<GameManagerMaster>().isfailed = true;		

	}

	public void DoorOpening()
	{
		GetComponent<AudioSource>().PlayOneShot(m_DoorOpen, 1f);
	}

	public void Success()
	{
		// Runs as a coroutine so the level-cleared call can come three seconds after the
		// celebration starts.
		StartCoroutine(successWait());
	}

	/// <summary>
	/// Acts on the current level number. Levels 1, 3, 4, 5, 6, 7, 8 and 10 play a sound and swap
	/// the group's child 0 off and child 1 on. Levels 2 and 9 end in failure, and any other number
	/// does nothing.
	/// </summary>
	public void Triggered()
	{	
		if (Utiltiy.LevelState.CurrentLevel == 1)
		{
			print("Triggered");
			GetComponent<AudioSource>().PlayOneShot(m_PickUpAudio, 1f);
			m_l1Specifics.transform.GetChild(0).gameObject.SetActive(false);
			m_l1Specifics.transform.GetChild(1).gameObject.SetActive(true);
		}
		else if (Utiltiy.LevelState.CurrentLevel == 2)
		{
			print("Failed Triggered");
			failwindow();
		}
		else if (Utiltiy.LevelState.CurrentLevel == 3)
		{
			GetComponent<AudioSource>().PlayOneShot(m_PickUpAudio, 1f);
			m_l3Specifics.transform.GetChild(0).gameObject.SetActive(false);
			m_l3Specifics.transform.GetChild(1).gameObject.SetActive(true);

			// The teacher starts chasing three seconds after this call, through PrincipalMotor's
			// delay.
			m_l3Teacher.GetComponent<PrincipalMotor>().StartDelay();
			m_InsText.text = "Run Away or Teacher will punish you. Take eraser and stay away from her catch radius!";
			m_GameManager.GetComponent<Utiltiy.GameManagerMaster>().InstructionsUp();
		}
		else if (Utiltiy.LevelState.CurrentLevel == 4)
		{
			GetComponent<AudioSource>().PlayOneShot(m_PickUpAudio, 1f);
			m_l4Specifics.transform.GetChild(0).gameObject.SetActive(false);
			m_l4Specifics.transform.GetChild(1).gameObject.SetActive(true);
		}
		else if (Utiltiy.LevelState.CurrentLevel == 5)
		{
			GetComponent<AudioSource>().PlayOneShot(m_PickUpAudio, 1f);
			m_l5Specifics.transform.GetChild(0).gameObject.SetActive(false);
			m_l5Specifics.transform.GetChild(1).gameObject.SetActive(true);
		}
		else if (Utiltiy.LevelState.CurrentLevel == 6)
		{
			GetComponent<AudioSource>().PlayOneShot(m_PushAudio, 1f);
			m_l6Specifics.transform.GetChild(0).gameObject.SetActive(false);
			m_l6Specifics.transform.GetChild(1).gameObject.SetActive(true);
			// Both classmates turn toward the player and leave their idle animations, but only the
			// first one is told to chase.
			m_l6Classmate.transform.LookAt(m_groundPlayer.transform.position);
			m_l6Classmate2.transform.LookAt(m_groundPlayer.transform.position);
			
			m_l6Classmate.GetComponent<Animator>().SetBool("Writing", false);
			m_l6Classmate2.GetComponent<Animator>().SetBool("Talk", false);
			
			m_l6Classmate.GetComponent<PrincipalMotor>().StartDelay();
			
			m_InsText.text = "Now your classmate is angry, run away and hide in a class at 1st floor!";
			m_GameManager.GetComponent<Utiltiy.GameManagerMaster>().InstructionsUp();
		}
		else if (Utiltiy.LevelState.CurrentLevel == 7)
		{
			GetComponent<AudioSource>().PlayOneShot(m_PushAudio, 1f);
			m_l7Specifics.transform.GetChild(0).gameObject.SetActive(false);
			m_l7Specifics.transform.GetChild(1).gameObject.SetActive(true);
			m_InsText.text = "Take bag back to your friend!";
			m_GameManager.GetComponent<Utiltiy.GameManagerMaster>().InstructionsUp();
		}
		else if (Utiltiy.LevelState.CurrentLevel == 8)
		{
			GetComponent<AudioSource>().PlayOneShot(m_PushAudio, 1f);
			m_l8Specifics.transform.GetChild(0).gameObject.SetActive(false);
			m_l8Specifics.transform.GetChild(1).gameObject.SetActive(true);
		}
		else if (Utiltiy.LevelState.CurrentLevel == 9)
		{
			
			failwindow();
		}
		else if (Utiltiy.LevelState.CurrentLevel == LEVEL_TEN)
		{
			GetComponent<AudioSource>().PlayOneShot(m_PushAudio, 1f);
			m_l10Specifics.transform.GetChild(0).gameObject.SetActive(false);
			m_l10Specifics.transform.GetChild(1).gameObject.SetActive(true);
		}
	}

	public void TriggerFail()
	{
		failwindow();
	}
	
	/// <summary>
	/// Explicit interface implementation, so it is reachable only through an EnterIntoTrigger
	/// reference. It does the same as Success.
	/// </summary>
	void EnterIntoTrigger.TriggerSuccess()
	{
		Success();
	}
	
	/// <summary>
	/// Only levels 1 and 8 react: that level's principal starts chasing after PrincipalMotor's
	/// three-second delay and the instructions change. Every other level ignores the door.
	/// </summary>
	public void DoorTriggered()
	{
		if (Utiltiy.LevelState.CurrentLevel == 1)
		{
			m_l1Principal.GetComponent<PrincipalMotor>().StartDelay();
			m_InsText.text = "Principal is coming for you. Run away and stay away from his catch radius!";
			m_GameManager.GetComponent<Utiltiy.GameManagerMaster>().InstructionsUp();
		}
		else if (Utiltiy.LevelState.CurrentLevel == 8)
		{
			m_l8Principal.GetComponent<PrincipalMotor>().StartDelay();
			m_InsText.text = "Principal is coming for you. Run away and stay away from his catch radius!";
			m_GameManager.GetComponent<Utiltiy.GameManagerMaster>().InstructionsUp();

		}
	}

	public GameObject getFire()
	{
		return m_Fire;
	}

	public GameObject getLevelSpecifics()
	{
		return CLevelSpecifics;
	}

	IEnumerator successWait()
	{
		Utiltiy.LevelState.ArrowNotNeeded();

		m_CFPP.SetActive(false);
		// StopMoving sets a flag in PlayerController that zeroes its input from then on, so the
		// avatar stays still for the rest of the sequence.
		m_groundPlayer.GetComponent<PlayerController>().StopMoving();
		
		// Per-level cleanup hides the chaser, child 1 of the group, or both. Level 8 only hides
		// its principal. Level 2 also spawns the success particles at the avatar's position offset
		// by -0.3 on world z.
		if (Utiltiy.LevelState.CurrentLevel == 1)
		{
			m_l1Principal.SetActive(false);
			m_l1Specifics.transform.GetChild(1).gameObject.SetActive(false);
		}
		else if (Utiltiy.LevelState.CurrentLevel == 2)
		{
			m_l2Specifics.transform.GetChild(1).gameObject.SetActive(false);
			Instantiate(SuccessParticles, m_groundPlayer.transform.position - new Vector3(0, 0, 0.3f), Quaternion.identity);
		}
		else if (Utiltiy.LevelState.CurrentLevel == 3)
		{
			m_l3Teacher.SetActive(false);
			m_l3Specifics.transform.GetChild(1).gameObject.SetActive(false);
		}
		else if (Utiltiy.LevelState.CurrentLevel == 4)
		{
			m_l4Specifics.transform.GetChild(1).gameObject.SetActive(false);
		}		
		else if (Utiltiy.LevelState.CurrentLevel == 5)
		{			
			m_l5Specifics.transform.GetChild(1).gameObject.SetActive(false);
		}		
		else if (Utiltiy.LevelState.CurrentLevel == 6)
		{
			m_l6Classmate.SetActive(false);
			m_l6Specifics.transform.GetChild(1).gameObject.SetActive(false);
		}		
		else if (Utiltiy.LevelState.CurrentLevel == 7)
		{
			m_l7Specifics.transform.GetChild(1).gameObject.SetActive(false);
		}
		else if (Utiltiy.LevelState.CurrentLevel == 8)
		{
			m_l8Principal.SetActive(false);
		}
		else if (Utiltiy.LevelState.CurrentLevel == 9)
		{
			m_l9Specifics.transform.GetChild(1).gameObject.SetActive(false);		
		}
		else if (Utiltiy.LevelState.CurrentLevel == LEVEL_TEN)
		{
			m_l10Specifics.transform.GetChild(1).gameObject.SetActive(false);
		}
		
		// Same camera switch as failwindow, with the avatar assigned before RotateAroundObject is
		// enabled.
		m_PlayerCamera.GetComponent<VehicleCamera>().enabled = false;
		m_PlayerCamera.GetComponent<RotateAroundObject>().player = m_groundPlayer.transform;
		m_PlayerCamera.GetComponent<RotateAroundObject>().enabled = true;
		hidePlayerUI();
		
		// The game manager's AudioSource is set to 0.2 volume before the success clip plays, and
		// nothing in this class raises it again.
		m_GameManager.GetComponent<AudioSource>().volume = 0.2f;
		GetComponent<AudioSource>().PlayOneShot(SuccessAudio, 1f);
		
		// WaitForSeconds counts scaled time, so while Time.timeScale is 0 MakelevelCleared is not
		// reached.
		yield return new WaitForSeconds(3f);
		
		Utiltiy.LevelState.MakelevelCleared();
	}

	/// <summary>
	/// Freezes the game by setting Time.timeScale to 0, which also stalls scaled-time waits such as
	/// successWait's, and hides m_CFPP.
	/// </summary>
	public void Tutorial()
	{
		Time.timeScale = 0;	
		m_CFPP.SetActive(false);
	}

	/// <summary>
	/// Reads the PlayerPrefs key "Tutorial". If it is missing or 0, the coroutine waits 2 seconds
	/// and then calls Tutorial to freeze the game. If it is 1, it waits zero seconds (one frame),
	/// sets timeScale back to 1 if frozen and shows m_CFPP again. Any other stored value changes
	/// nothing.
	/// </summary>
	IEnumerator TutorialWait()
	{
		float waitTime = 0;

		if (!PlayerPrefs.HasKey("Tutorial") || PlayerPrefs.GetInt("Tutorial") == 0)
		{
			waitTime = 2f;
		}
		
		yield return new WaitForSeconds(waitTime);
		
		if (PlayerPrefs.HasKey("Tutorial"))
		{
			if (PlayerPrefs.GetInt("Tutorial") == 1)
			{
				if(Time.timeScale == 0)
					Time.timeScale = 1;
				
				if (!m_CFPP.activeInHierarchy)
				{
					m_CFPP.SetActive(true);
				}
			}
			else if (PlayerPrefs.GetInt("Tutorial") == 0)
			{
				Tutorial();
			}
		}
		else
		{
			Tutorial();
		}
	}
}
