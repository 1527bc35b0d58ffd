// The engine's part for the example: builds in code the one game scene that LevelManager's and
// PlayerMovement's fields describe, with blank named boxes for art, sets the level as the level menu
// would, and plays it from the player's typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Utiltiy;

public class Scene
{
	public readonly GameObject Player, Camera, Joystick, Room;
	public readonly LevelManager Level;
	public readonly GameManagerMaster Manager;
	readonly GameObject m_Pick, m_Push, m_Push2, m_Marker;
	readonly Animator m_Pet;
	/// <summary>
	/// Filled by Button as each HUD button is made: the key is the word that `tap` takes and that
	/// Status lists, the value is the object and the message sent to the Player.
	/// </summary>
	readonly Dictionary<string, (GameObject button, string method)> m_Buttons = new Dictionary<string, (GameObject, string)>();
	readonly Dictionary<string, (GameObject target, string method)> m_Events;
	/// <summary>
	/// How many clips on the level manager's AudioSource Status has already reported, so each
	/// status line lists only the sounds played since the previous one.
	/// </summary>
	int m_Heard;

	public Scene(int level)
	{
		// Must come before any Make, since every new GameObject registers itself with the engine;
		// it also clears the previous scene's objects, coroutines and errors. The axes are reset
		// by hand because CFInput keeps them in a static dictionary.
		Engine.Reset();
		CFInput.SetAxis("Horizontal", 0);
		CFInput.SetAxis("Vertical", 0);
		// GameManagerMaster's first Update calls the level at index CurrentLevel - 1, so only 1 to
		// 10 start a level. Any other value throws inside that Update, and the throw is logged
		// into Engine.Errors rather than ending the program.
		LevelState.CurrentLevel = level;

		GameObject manager = Make("GameManager"), levels = Make("LevelManager");
		Level = levels.AddComponent<LevelManager>();
		levels.AddComponent<AudioSource>();
		Manager = manager.AddComponent<GameManagerMaster>();
		Manager.m_LevelManager = Level;
		manager.AddComponent<AudioSource>();
		Level.m_GameManager = manager;
		Level.SuccessAudio = Clip("success");
		Level.m_PickUpAudio = Clip("pickup");
		Level.m_PushAudio = Clip("push");
		Level.m_DoorOpen = Clip("door");
		Level.SuccessParticles = Make("SuccessParticles", active: false);

		// The HUD: the secondary HUD holds the texts and buttons; the joystick panel is CFPP.
		GameObject hud = Level.m_SecondaryHud = Make("SecondaryHud");
		Joystick = Level.m_CFPP = Make("CFPP");
		Level.m_TimerPanel = Make("TimerPanel");
		Level.m_TimeText = Make("TimeText", Level.m_TimerPanel).AddComponent<Text>();
		Level.m_StartText = Make("StartText", hud).AddComponent<Text>();
		Level.m_InsText = Make("InsText", hud).AddComponent<Text>();
		Manager.m_InstructionsPanel = Make("Instructions", active: false);
		Manager.m_FailPanel = Make("FailPanel", active: false);
		Manager.m_SuccessPanel = Make("SuccessPanel", active: false);
		m_Pick = Button("pick", hud, "PickUpItem");
		m_Push = Button("push", hud, "Push");
		m_Push2 = Button("push2", hud, "Push2");
		GameObject make = Button("make", hud, "MakeItem"), run = Button("run", hud, "Run");
		// Of the five HUD buttons, run is the only one shown from the start.
		run.SetActive(true);

		Player = Make("Player");
		Player.tag = "Player";
		Player.AddComponent<Rigidbody>();
		Box(Player, 1, false);
		Player.AddComponent<Animator>();
		// VehicleCamera.Start follows getCurrentChoice, which reads m_Characters[0] when
		// m_CurrentChoice is left at 0. So this array must hold the Player before the first frame
		// runs Start.
		manager.AddComponent<inAppPurchaseController>().m_Characters = new[] { Player };
		PlayerController controller = Player.AddComponent<PlayerController>();
		controller.m_Speed = 1;
		controller.m_TurnSpeed = 2;
		controller.m_Run = run.GetComponent<Button>();
		controller.m_RunStateImg = new Sprite { name = "run" };
		controller.m_WalkStateImg = new Sprite { name = "walk" };
		// Make's coordinates come in the order x, z, y. So GPoint sits 0.3 up, and GPoint2 sits
		// 0.3 up and 0.3 ahead.
		controller.GPoint = Make("GPoint", Player, 0, 0, 0.3f).transform;
		controller.GPoint2 = Make("GPoint2", Player, 0, 0.3f, 0.3f).transform;
		PlayerMovement movement = Player.AddComponent<PlayerMovement>();
		movement.levelManager = Level;
		movement.m_PickUpButton = m_Pick;
		movement.m_MakeItemButton = make;
		movement.m_PushButton = m_Push;
		movement.m_Push2Button = m_Push2;
		GameObject hand = Make("Hand", Player);
		movement.m_Book = Make("Book", hand, active: false);
		movement.m_Pan = Make("Pan", hand, active: false);
		movement.m_Bowl = Make("Bowl", hand, active: false);
		movement.m_Knife = Make("knife", hand, active: false);
		movement.m_FireEx = Make("fireex", hand, active: false);
		Make("Spray", movement.m_FireEx, active: false);
		movement.m_Cloth = Make("dirtycloth", hand, active: false);
		movement.m_Cheese = Make("cheese", hand, active: false);

		Camera = Level.m_PlayerCamera = Make("PlayerCamera");
		Camera.AddComponent<VehicleCamera>();
		RotateAroundObject orbit = Camera.AddComponent<RotateAroundObject>();
		orbit.enabled = false;
		orbit.axis = Vector3.up;
		orbit.angle = 1;

		// The levels, each 100 units apart along x: spawn point, then its specifics, children in
		// the order that LevelManager and PlayerMovement index them.
		Level.m_l1Principal = Chaser("Principal", Errand(1, "Report", "Exit"), false);
		(movement.m_Bully, movement.m_Bully2) = Bullies(2);
		Level.m_l3Teacher = Chaser("Teacher", Errand(3, "Eraser", "Exit"), true);
		Errand(4, "Ball", "Girls");
		// Child 2 of an errand level is the goal volume, here Escape. These settings replace the
		// placeItem and animation 2 that Volume and Errand gave it.
		pickItem escape = Errand(5, "Notes", "Escape").transform.GetChild(2).GetComponent<pickItem>();
		(escape.placeItem, escape.throwParticles, escape.m_Animation) = (false, true, 1);

		GameObject l6 = Specifics(6);
		// L6's children end up as Mark 0, Hideout 1, Classmates 2, Prank 3, PrankSpot 4,
		// dirtycloth 5, Class 6, Classmate 7, Classmate2 8.
		Make("Mark", l6, 600);
		GameObject hideout = Make("Hideout", l6, 600);
		Make("Sign", Make("Door", hideout, 600), 600);
		Make("Hidden", hideout, 600, active: false);
		Volume("Classmates", l6, 20).PlayAnimation = true;
		Make("Prank", l6, 600, active: false);
		Make("PrankSpot", l6, 600);
		Volume("dirtycloth", l6, -20).pickupItem = true;
		Volume("Class", l6, -40).placeItem = true;
		Level.m_l6Classmate = Chaser("Classmate", l6, true, 25);
		Level.m_l6Classmate2 = Make("Classmate2", l6, 602, 25);
		Level.m_l6Classmate2.AddComponent<Animator>().SetBool("Talk", true);

		Errand(7, "Bag", "Friend");
		Level.m_l8Principal = Chaser("Principal", Errand(8, "Report", "Exit"), false);
		(movement.m_Bully3, movement.m_Bully4) = Bullies(9);
		Errand(10, "Ball", "Girls");

		// Around the levels: stairs with a layer-10 step, a room, a self-deactivating volume, a pet.
		Box(Make("StairsOn", null, -100, 0, 2), 4).gameObject.AddComponent<LessGravityTrigger>().StairsOn = true;
		Box(Make("StairsOff", null, -100, 20), 4).gameObject.AddComponent<LessGravityTrigger>();
		Box(Make("Step", null, -100, 0, -0.5f), 1, false).gameObject.layer = 10;
		Room = Make("Room", null, -200);
		// RoomItems is Room's child 0, which Status reads to report the room as lit or off.
		Box(Room, 4).gameObject.AddComponent<OutterDoubleCheck>().RoomItems = Make("RoomItems", Room, -200);
		m_Marker = Make("Marker", null, -300);
		Box(m_Marker, 2).gameObject.AddComponent<SelfDeactived>();
		GameObject pet = Make("Pet", null, -400);
		m_Pet = pet.AddComponent<Animator>();
		pet.AddComponent<PetController>();
		m_Events = new Dictionary<string, (GameObject, string)> { ["door"] = (levels, "DoorOpening"),
			["room"] = (Room, "SwitchOffRoom"), ["pet"] = (pet, "Eating"), ["help"] = (levels, "Tutorial") };

		// One frame runs Awake and Start, then GameManagerMaster's first Update starts the level.
		// This happens before Program prints the first status.
		Frames(0);
	}

	/// <summary>Runs one command and returns the state line, or why it was refused.</summary>
	public string Run(string command)
	{
		// A `when` guard that fails, such as a wrong word count, drops to the default refusal.
		string[] word = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// The invariant culture makes "0.5" parse the same under any locale.
		float Number(int i) => float.Parse(word[i], CultureInfo.InvariantCulture);
		switch (word.FirstOrDefault())
		{
			case "stick" when word.Length == 3:
				if (!Joystick.activeInHierarchy)
					return "refused: the joystick is not shown";
				CFInput.SetAxis("Horizontal", Number(1));
				CFInput.SetAxis("Vertical", Number(2));
				break;
			case "wait" when word.Length == 2:
				Frames(Number(1));
				return Status();
			// Find sees only active objects, so the places of a hidden level cannot be reached.
			// The player, having a Rigidbody, gets trigger entries at the new place on the next
			// physics step.
			case "goto" when word.Length == 2 && GameObject.Find(word[1]) != null:
				Player.transform.position = GameObject.Find(word[1]).transform.position;
				break;
			case "tap" when word.Length == 2 && m_Buttons.ContainsKey(word[1]):
				if (!m_Buttons[word[1]].button.activeInHierarchy)
					return "refused: " + word[1] + " is not shown";
				// SendMessage calls the method on every script of the Player at once. The frame
				// after it then shows the effect.
				Player.SendMessage(m_Buttons[word[1]].method);
				break;
			case "event" when word.Length == 2 && m_Events.ContainsKey(word[1]):
				m_Events[word[1]].target.SendMessage(m_Events[word[1]].method);
				break;
			default:
				return "refused: unknown command, or no such object, button or event: " + command;
		}
		// Running one frame makes the command's effect show up in the returned state.
		Frames(0);
		return Status();
	}

	/// <summary>Runs the frames of that many seconds, one at least.</summary>
	public void Frames(float seconds)
	{
		// The count rounds seconds to whole fixed steps and ignores timeScale. For example, "wait
		// 1" runs 50 frames, while 0 still runs 1. Under a timeScale below 1, those frames advance
		// less game time.
		for (int i = Math.Max(1, (int)Math.Round(seconds / Engine.Step)); i > 0; i--)
		{
			// A hidden joystick panel lets go of the stick.
			if (!Joystick.activeInHierarchy)
			{
				CFInput.SetAxis("Horizontal", 0);
				CFInput.SetAxis("Vertical", 0);
			}
			Engine.Frame();
		}
	}

	public string Status()
	{
		// Only the level manager's AudioSource is heard; the game manager's own source is never
		// read.
		AudioSource sounds = Level.GetComponent<AudioSource>();
		string heard = string.Join(",", sounds.played.Skip(m_Heard).Select(c => c.name));
		m_Heard = sounds.played.Count;
		string errors = string.Join("; ", Engine.Errors);
		// Errors are cleared once reported, so each appears on one status line only.
		Engine.Errors.Clear();
		// Only chasers on active objects are found, so only those of the shown level appear. A
		// chaser reads walking if its walk bool is set, else pointing if its clip is point, else
		// waiting.
		IEnumerable<string> chasers = UnityEngine.Object.FindObjectsOfType<PrincipalMotor>().Select(c =>
			$"{c.gameObject.name} {(c.GetComponent<Animator>().GetBool("walk") ? "walking" : c.GetComponent<Animator>().clip == "point" ? "pointing" : "waiting")} {Vector3.Distance(c.transform.position, Player.transform.position):0.0}");
		return $"t={Time.time:0.00} at={Player.transform.position} heading={Player.transform.rotation.eulerAngles.y:0} " +
			$"buttons=[{string.Join(",", m_Buttons.Keys.Where(b => m_Buttons[b].button.activeInHierarchy))}] " +
			$"hand=[{string.Join(",", Hand().Select(g => g.name))}] ins=\"{Level.m_InsText.text}\" chasers=[{string.Join("; ", chasers)}] " +
			$"sounds=[{heard}] camera={(Camera.GetComponent<VehicleCamera>().enabled ? "follow" : "orbit")}" +
			$" room={(Room.transform.GetChild(0).gameObject.activeSelf ? "lit" : "off")} marker={(m_Marker.activeSelf ? "on" : "gone")} pet={m_Pet.clip}" +
			(Manager.isfailed ? " failed" : "") + (LevelState.levelCleared() ? " cleared" : "") + (errors.Length > 0 ? " errors=[" + errors + "]" : "");
	}

	/// <summary>What the player holds.</summary>
	public IEnumerable<GameObject> Hand()
	{
		// The Player's children are GPoint 0, GPoint2 1 and Hand 2, in the order the constructor
		// made them.
		Transform hand = Player.transform.GetChild(2);
		return Enumerable.Range(0, hand.childCount).Select(i => hand.GetChild(i).gameObject).Where(g => g.activeSelf);
	}

	static GameObject Make(string name, GameObject parent = null, float x = 0, float z = 0, float y = 0, bool active = true)
	{
		GameObject g = new GameObject(name);
		// The place is set before the parent, and the parent setter keeps world positions, so
		// every coordinate given here is a world position.
		g.transform.position = new Vector3(x, y, z);
		if (parent != null)
			g.transform.parent = parent.transform;
		g.SetActive(active);
		return g;
	}

	static Collider Box(GameObject g, float size, bool trigger = true)
	{
		// Defaults to a trigger. Only the Player's and the Step's boxes are solid.
		Collider box = g.AddComponent<Collider>();
		box.size = new Vector3(size, size, size);
		box.isTrigger = trigger;
		return box;
	}

	static AudioClip Clip(string name) => new AudioClip { name = name };

	GameObject Button(string name, GameObject hud, string method)
	{
		// Buttons start hidden, so `tap` refuses them until the game shows them.
		GameObject button = Make(name, hud, active: false);
		button.AddComponent<Button>();
		button.AddComponent<Image>();
		m_Buttons[name] = (button, method);
		return button;
	}

	/// <summary>A level's spawn point, facing +x, and its specifics, hidden until the level starts.</summary>
	GameObject Specifics(int n)
	{
		// Level n's spawn point and specifics both sit at x = 100n. For example, level 4 uses x =
		// 400.
		GameObject spawn = Make("Spawn" + n, null, 100 * n);
		spawn.transform.Rotate(0, 90, 0);
		GameObject specifics = Make("L" + n, null, 100 * n, active: false);
		Field($"m_l{n}playerPosition", spawn);
		Field($"m_l{n}Specifics", specifics);
		return specifics;
	}

	/// <summary>Sets a LevelManager field by its name, as the scene's serializer would.</summary>
	void Field(string name, GameObject value)
	{
		// IgnoreCase lets "m_l1playerPosition" match a field whose case differs. A name that
		// matches no public instance field makes GetField return null.
		typeof(LevelManager).GetField(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase).SetValue(Level, value);
	}

	/// <summary>
	/// A trigger volume with a pickItem on it, 2 units wide, at z on its level; its child 0 is the
	/// spot that a place or throw aims at.
	/// </summary>
	pickItem Volume(string name, GameObject level, float z)
	{
		// Placed at the level's x and the given z. For example, Volume("Ball", L4, 10) sits at
		// (400, 0, 10) with its Spot at (400, 0, 11).
		GameObject g = Make(name, level, level.transform.position.x, z);
		Box(g, 2);
		Make("Spot", g, g.transform.position.x, z + 1);
		pickItem volume = g.AddComponent<pickItem>();
		// The volume names itself as its own item.
		volume.item = g;
		volume.pickup = new[] { m_Pick.GetComponent<Button>() };
		volume.push = new[] { m_Push.GetComponent<Button>() };
		volume.m_Animation = 2;
		return volume;
	}

	/// <summary>Child 0 the item to pick, child 1 the carried item, child 2 where it goes.</summary>
	GameObject Errand(int n, string item, string goal)
	{
		GameObject level = Specifics(n);
		Volume(item, level, 10).pickupItem = true;
		Make("Carried" + item, level, 100 * n, active: false);
		Volume(goal, level, -10).placeItem = true;
		return level;
	}

	/// <summary>A chaser with its hidden catch radius, 12 units wide, reaching past the 5 where it stops.</summary>
	GameObject Chaser(string name, GameObject level, bool writing, float z = 40)
	{
		GameObject chaser = Make(name, level, level.transform.position.x, z);
		chaser.AddComponent<Animator>().SetBool("Writing", writing);
		NavMeshAgent agent = chaser.AddComponent<NavMeshAgent>();
		// The agent stays off until the chase enables it; a disabled agent does not move.
		agent.enabled = false;
		agent.speed = 2;
		PrincipalMotor motor = chaser.AddComponent<PrincipalMotor>();
		motor.hasStartAnim = writing;
		// The radius is made hidden, at the chaser's own place, and moves with the chaser as its
		// child.
		motor.Radius = Make("Radius", chaser, level.transform.position.x, z, active: false);
		Box(motor.Radius, 12).gameObject.AddComponent<CatchRadius>();
		return chaser;
	}

	/// <summary>Two bullies by the friend: push the first, catch the second before he runs away.</summary>
	(GameObject, GameObject) Bullies(int n)
	{
		GameObject level = Specifics(n);
		// Children come out as Arrow 0, Friend 1, Bully 2, Bully2 3, Book 4.
		Make("Arrow", level, 100 * n);
		Make("Friend", level, 100 * n);
		pickItem bully = Volume("Bully", level, 20);
		bully.PlayAnimation = true;
		bully.gameObject.AddComponent<Animator>().SetBool("point", true);
		pickItem second = Volume("Bully2", level, 26);
		second.PlayAnimation = true;
		// Unlike every other volume, the second bully answers to the push2 button.
		second.push = new[] { m_Push2.GetComponent<Button>() };
		second.gameObject.AddComponent<Animator>();
		second.gameObject.AddComponent<NavMeshAgent>().enabled = false;
		// RunAway enables the agent and sends it to this point, 80 along z on the level.
		second.gameObject.AddComponent<bully2>().m_RunAwayPoint = Make("RunAwayPoint", level, 100 * n, 80).transform;
		Volume("Book", level, -10).pickupItem = true;
		return (bully.gameObject, second.gameObject);
	}
}
