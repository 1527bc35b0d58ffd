/*
 * Drives whole levels through a Scene built for a level number, feeding it text commands such as
 * goto, tap, stick, wait and event. It then checks the objects, animator states, played sounds,
 * panels and shared LevelState flags that result. Play runs the commands in order and fails the
 * test on any refused or erroring reply, so each command must be valid at that moment in the
 * scene. LevelState is static and shared by all tests, so parallel runs are turned off and Dispose
 * resets it after each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utiltiy;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each level and part of the game played through the example's scene and commands.
public class GameTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test and calls this afterwards, putting the cleared
	/// flag, the arrow flag and the level number back to their starting values so the next test
	/// starts uncleared.
	/// </summary>
	public void Dispose()
	{
		LevelState.levelUncleared();
		LevelState.makeArrowNeeded();
		LevelState.CurrentLevel = 0;
	}

	/// <summary>
	/// Starts a fresh Scene at the given level and runs the commands in it.
	/// </summary>
	static Scene Play(int level, string commands) => Play(new Scene(level), commands);

	/// Runs the commands, a comma between each; none may be refused or log an exception.
	static Scene Play(Scene scene, string commands)
	{
		// Splits on a comma followed by a space, so "wait 0.2, tap make" gives two commands, while
		// a comma with no space after it stays inside one command.
		foreach (string command in commands.Split(", "))
		{
			// Each reply is checked at once, so the test stops at the first refused or failing
			// command rather than at a later one.
			string line = scene.Run(command);
			Assert.DoesNotContain("refused", line);
			Assert.DoesNotContain("errors=", line);
		}
		return scene;
	}

	/// <summary>
	/// Names of the clips recorded in the played list of the level's AudioSource; tests compare
	/// whole sequences, so an extra sound fails them.
	/// </summary>
	static IEnumerable<string> Sounds(Scene s) => s.Level.GetComponent<AudioSource>().played.Select(c => c.name);

	/// <summary>
	/// Yaw in degrees as Unity reports it, from 0 up to 360, so a small left turn from 0 reads near
	/// 360.
	/// </summary>
	static float Heading(Scene s) => s.Player.transform.rotation.eulerAngles.y;

	static GameObject Child(GameObject g, int index) => g.transform.GetChild(index).gameObject;

	/// <summary>
	/// Checks that g's forward points at target on the ground plane: the height difference is
	/// dropped before normalizing, and the two unit vectors must be within 0.01 of each other.
	/// </summary>
	static void AssertFaces(GameObject g, GameObject target)
	{
		Vector3 way = target.transform.position - g.transform.position;
		way.y = 0;
		way.Normalize();
		Assert.InRange(Vector3.Distance(g.transform.forward, way), 0, 0.01);
	}

	[Fact]
	public void StartPutsThePlayerOnTheSpawnPointWithTheLevelsObjectsAndTexts()
	{
		Scene s = new Scene(3);
		Assert.Equal(300, s.Player.transform.position.x);
		// The third argument is a count of decimal places, so the heading must round to 90.0.
		Assert.Equal(90, Heading(s), 1);
		Assert.True(s.Level.m_l3Specifics.activeSelf);
		Assert.False(s.Level.m_l1Specifics.activeSelf);
		Assert.Equal("Go to a class room, take board eraser from there and run away.", s.Level.m_StartText.text);
		Assert.StartsWith("Teacher will follow you", s.Level.m_InsText.text);
		// Levels 2, 7 and 8 keep the player's rotation.
		Assert.Equal(0, Heading(new Scene(2)), 1);
	}

	[Fact]
	public void LevelOneTakesTheReportThenThePrincipalComesAndTheExitClearsIt()
	{
		// The book is not in hand 0.3 seconds after the tap, but it is after a further 0.2, so the
		// pickup lands between 0.3 and 0.5 seconds.
		Scene s = Play(1, "goto Report, tap pick, wait 0.3");
		Assert.Empty(s.Hand());
		Play(s, "wait 0.2");
		Assert.Equal("Book", Assert.Single(s.Hand()).name);
		Assert.False(Child(s.Level.m_l1Specifics, 0).activeSelf);
		Assert.True(Child(s.Level.m_l1Specifics, 1).activeSelf);
		Assert.Equal(new[] { "pickup" }, Sounds(s));
		Assert.StartsWith("Principal is coming for you", s.Level.m_InsText.text);
		Assert.True(s.Manager.m_InstructionsPanel.activeSelf);
		GameObject radius = s.Level.m_l1Principal.GetComponent<PrincipalMotor>().Radius;
		// The principal's radius stays hidden after the pickup: it is still off 2.5 seconds later
		// and back on by 3.1.
		Play(s, "wait 2.5");
		Assert.False(radius.activeSelf);
		Play(s, "wait 0.6");
		Assert.True(radius.activeSelf);
		Assert.True(s.Level.m_l1Principal.GetComponent<Animator>().GetBool("walk"));
		// Tapping pick at the exit clears the level within 4 seconds and hides the principal.
		Play(s, "goto Exit, tap pick, wait 4");
		Assert.True(LevelState.levelCleared());
		Assert.False(s.Level.m_l1Principal.activeSelf);
	}

	[Theory, InlineData(2), InlineData(9)]
	public void BulliesLevelPushesTheFirstAndCatchesTheSecond(int level)
	{
		// Levels 2 and 9 run the same bully sequence.
		Scene s = Play(level, "goto Bully, tap push");
		GameObject bully = GameObject.Find("Bully"), second = GameObject.Find("Bully2");
		Assert.Same(bully.transform.parent.gameObject, s.Level.getLevelSpecifics());
		// The push leaves the player 1.4 units past the bully on z, to three decimal places.
		Assert.Equal(bully.transform.position.z + 1.4f, s.Player.transform.position.z, 3);
		Assert.Equal("Push", s.Player.GetComponent<Animator>().clip);
		Assert.Equal("Hit", bully.GetComponent<Animator>().clip);
		Assert.False(bully.GetComponent<Collider>().enabled);
		Assert.Equal("Catch other bully before he gets away!", s.Level.m_InsText.text);
		float z = second.transform.position.z;
		Play(s, "wait 1, goto Bully2");
		// The second bully runs off and is more than 2 units further along z by the time the
		// player reaches it.
		Assert.True(second.transform.position.z > z + 2);
		Play(s, "tap push2, wait 4");
		Assert.Equal("Hit", second.GetComponent<Animator>().clip);
		Assert.True(LevelState.levelCleared());
		Assert.False(Child(bully.transform.parent.gameObject, 1).activeSelf);
	}

	[Theory, InlineData(2, "Book"), InlineData(9, "Book"), InlineData(4, "Ball")]
	public void PickingUpFailsOnlyOnTheBullyLevels(int level, string item)
	{
		Scene s = Play(level, $"goto {item}, tap pick, wait 1");
		// A pick marks the level as failed on levels 2 and 9, but not on level 4 with the ball.
		Assert.Equal(level != 4, s.Manager.isfailed);
	}

	[Fact]
	public void LevelThreeTeacherChasesForTheEraser()
	{
		Scene s = Play(3, "goto Eraser, tap pick, wait 1");
		Animator teacher = s.Level.m_l3Teacher.GetComponent<Animator>();
		Assert.True(teacher.GetBool("Writing"));
		Assert.StartsWith("Run Away or Teacher will punish you", s.Level.m_InsText.text);
		// Within 3 seconds the teacher stops writing and starts walking.
		Play(s, "wait 3");
		Assert.False(teacher.GetBool("Writing"));
		Assert.True(teacher.GetBool("walk"));
		Play(s, "goto Exit, tap pick, wait 4");
		Assert.True(LevelState.levelCleared());
		Assert.False(s.Level.m_l3Teacher.activeSelf);
	}

	[Theory, InlineData(4), InlineData(10)]
	public void BallLevelTakesTheBallToTheGirls(int level)
	{
		Scene s = Play(level, "goto Ball, tap pick, wait 1");
		GameObject specifics = s.Level.getLevelSpecifics();
		Assert.False(Child(specifics, 0).activeSelf);
		Assert.True(Child(specifics, 1).activeSelf);
		// No hand item has the ball's name.
		Assert.Empty(s.Hand());
		Play(s, "goto Girls, tap pick, wait 4");
		Assert.True(LevelState.levelCleared());
		Assert.False(Child(specifics, 1).activeSelf);
	}

	[Fact]
	public void LevelFiveSpraysAtTheEscapeSpot()
	{
		Scene s = Play(5, "goto Notes, tap pick, wait 1");
		Assert.True(Child(s.Level.m_l5Specifics, 1).activeSelf);
		Play(s, "goto Escape, tap pick");
		// The first child of m_FireEx is the spray; it turns on while the craft animation plays
		// and is aimed at the first child of Escape.
		GameObject spray = Child(s.Player.GetComponent<PlayerMovement>().m_FireEx, 0);
		Assert.True(spray.activeSelf);
		Assert.True(s.Player.GetComponent<Animator>().GetBool("craft"));
		AssertFaces(spray, Child(GameObject.Find("Escape"), 0));
		// The spray ends and the success sound plays within 3.1 seconds, and the level clears
		// within another 3.
		Play(s, "wait 3.1");
		Assert.False(spray.activeSelf);
		Assert.Contains("success", Sounds(s));
		Play(s, "wait 3");
		Assert.True(LevelState.levelCleared());
		Assert.False(Child(s.Level.m_l5Specifics, 1).activeSelf);
	}

	[Fact]
	public void LevelSixAngersTheClassmatesThenHidesInTheClass()
	{
		// Pushing the classmates plays the Fun clip and the push sound, turns both of them toward
		// the player, and stops their writing and talking.
		Scene s = Play(6, "goto Classmates, tap push");
		GameObject chaser = s.Level.m_l6Classmate, other = s.Level.m_l6Classmate2, specifics = s.Level.m_l6Specifics;
		Assert.Equal("Fun", s.Player.GetComponent<Animator>().clip);
		Assert.Equal(new[] { "push" }, Sounds(s));
		AssertFaces(chaser, s.Player);
		AssertFaces(other, s.Player);
		Assert.False(chaser.GetComponent<Animator>().GetBool("Writing"));
		Assert.False(other.GetComponent<Animator>().GetBool("Talk"));
		Assert.StartsWith("Now your classmate is angry", s.Level.m_InsText.text);
		Play(s, "goto dirtycloth, tap pick, wait 1");
		Assert.False(Child(specifics, 4).activeSelf);
		Assert.True(Child(specifics, 3).activeSelf);
		Play(s, "wait 2");
		Assert.True(chaser.GetComponent<Animator>().GetBool("walk"));
		// A child of the class group is shown by 1.9 seconds while the chaser is still active, and
		// by 2.1 seconds the chaser is gone.
		Play(s, "goto Class, tap pick, wait 1.9");
		Assert.True(specifics.transform.GetChild(1).GetChild(1).gameObject.activeSelf);
		Assert.True(chaser.activeSelf);
		Play(s, "wait 0.2");
		Assert.False(chaser.activeSelf);
		Play(s, "wait 3");
		Assert.True(LevelState.levelCleared());
	}

	[Fact]
	public void LevelSevenTakesTheBagBackThenMakes()
	{
		Scene s = Play(7, "goto Bag, tap pick, wait 1");
		Assert.Equal("Take bag back to your friend!", s.Level.m_InsText.text);
		Assert.True(Child(s.Level.m_l7Specifics, 1).activeSelf);
		Play(s, "goto Friend, tap pick, wait 1.9");
		// Make is refused 1.9 seconds after the friend but accepted by 2.1, so this reply is
		// checked directly rather than through Play.
		Assert.StartsWith("refused", s.Run("tap make"));
		Play(s, "wait 0.2, tap make, wait 0.7");
		// There is still no success sound 0.7 seconds after make, and the level clears within the
		// next 3.3 seconds.
		Assert.DoesNotContain("success", Sounds(s));
		Play(s, "wait 0.2, wait 3.1");
		Assert.True(LevelState.levelCleared());
		Assert.False(Child(s.Level.m_l7Specifics, 1).activeSelf);
	}

	[Fact]
	public void LevelEightRunsWithTheMonthlyReport()
	{
		Scene s = Play(8, "goto Report, tap pick, wait 3.6");
		Assert.True(s.Level.m_l8Principal.GetComponent<Animator>().GetBool("walk"));
		Play(s, "goto Exit, tap pick, wait 4");
		Assert.True(LevelState.levelCleared());
		Assert.True(Child(s.Level.m_l8Specifics, 1).activeSelf);
		Assert.False(s.Level.m_l8Principal.activeSelf);
	}

	[Fact]
	public void ChaserWalksAtThePlayerAndStopsWithinFiveUnits()
	{
		// Four seconds after the pickup the principal is already walking.
		Scene s = Play(1, "goto Report, tap pick, wait 4");
		GameObject principal = s.Level.m_l1Principal;
		float Distance() => Vector3.Distance(principal.transform.position, s.Player.transform.position);
		float before = Distance();
		Play(s, "wait 1");
		// It closes about 2 units a second, matched to one decimal place.
		Assert.Equal(before - 2, Distance(), 1);
		// The player moves for a second and then stops; a tenth of a second later the principal
		// faces him again.
		Play(s, "stick 0 1, wait 1, stick 0 0, wait 0.1");
		AssertFaces(principal, s.Player);
		Play(s, "wait 12");
		// After 12 seconds the principal stands between 4.9 and 5 units away, stops walking and
		// plays point, and another second does not close the gap.
		Assert.InRange(Distance(), 4.9, 5);
		Assert.False(principal.GetComponent<Animator>().GetBool("walk"));
		Assert.Equal("point", principal.GetComponent<Animator>().clip);
		Play(s, "wait 1");
		Assert.InRange(Distance(), 4.9, 5);
		// Once the player is away again, it walks after him again.
		Play(s, "goto Spawn1");
		before = Distance();
		Play(s, "wait 1");
		Assert.True(principal.GetComponent<Animator>().GetBool("walk"));
		Assert.Equal(before - 2, Distance(), 1);
	}

	[Fact]
	public void CaughtInTheRadiusFailsTheLevel()
	{
		// Four seconds after the eraser the teacher is chasing, but the level does not fail until
		// the player reaches the teacher.
		Scene s = Play(3, "goto Eraser, tap pick, wait 4");
		Assert.False(s.Manager.isfailed);
		Play(s, "goto Teacher");
		Assert.True(s.Manager.isfailed);
		Assert.True(s.Manager.m_FailPanel.activeSelf);
		// Failing turns off the follow camera, the secondary HUD and the joystick.
		Assert.False(s.Camera.GetComponent<VehicleCamera>().enabled);
		Assert.False(s.Level.m_SecondaryHud.activeSelf);
		Assert.False(s.Joystick.activeSelf);
		Vector3 at = s.Camera.transform.position;
		float around = Vector3.Distance(at, s.Player.transform.position);
		Play(s, "wait 1");
		// After a second the camera has moved but kept its distance from the player to two places,
		// so it is circling him.
		Assert.NotEqual(at, s.Camera.transform.position);
		Assert.Equal(around, Vector3.Distance(s.Camera.transform.position, s.Player.transform.position), 2);
	}

	[Fact]
	public void SuccessStopsThePlayerAndClearsTheLevelThreeSecondsLater()
	{
		Scene s = Play(2, "goto Bully, tap push, goto Bully2, tap push2");
		Assert.False(LevelState.isArrowNeeded());
		Assert.False(s.Joystick.activeSelf);
		Assert.False(s.Level.m_SecondaryHud.activeSelf);
		// The success particles are spawned 0.3 units behind the player on z.
		Assert.Equal(s.Player.transform.position.z - 0.3f, GameObject.Find("SuccessParticles(Clone)").transform.position.z, 3);
		Assert.False(s.Camera.GetComponent<VehicleCamera>().enabled);
		Assert.Equal(0.2f, s.Manager.GetComponent<AudioSource>().volume);
		Assert.Equal("success", Sounds(s).Last());
		// The joystick is forced back on to show that stick input still cannot move the player
		// after success.
		s.Joystick.SetActive(true);
		Vector3 at = s.Player.transform.position;
		Play(s, "stick 0 1, wait 2.9");
		Assert.Equal(at, s.Player.transform.position);
		// The success panel appears between 2.9 and 3.1 seconds after success, together with the
		// cleared flag.
		Assert.False(s.Manager.m_SuccessPanel.activeSelf);
		Play(s, "wait 0.2");
		Assert.True(LevelState.levelCleared());
		Assert.True(s.Manager.m_SuccessPanel.activeSelf);
	}

	[Fact]
	public void StickWalksAndTheRunButtonToggles()
	{
		Scene s = Play(4, "stick 0 1, wait 1");
		PlayerController controller = s.Player.GetComponent<PlayerController>();
		Image run = controller.m_Run.GetComponent<Image>();
		float x = s.Player.transform.position.x;
		// The first tap of run shows the walk image and moves the player 1.4 units in the next
		// second; the second tap shows the run image and moves 1 unit a second.
		Play(s, "tap run, wait 1");
		Assert.Same(controller.m_WalkStateImg, run.sprite);
		Assert.Equal(x + 1.4f, s.Player.transform.position.x, 1);
		x = s.Player.transform.position.x;
		Play(s, "tap run, wait 1");
		Assert.Same(controller.m_RunStateImg, run.sprite);
		Assert.Equal(x + 1, s.Player.transform.position.x, 1);
	}

	/// Degrees turned in a second: 45 times the input from 0.5 to 0.7 right or 0.8 left, 45 times
	/// m_TurnSpeed (2 here) beyond, none below 0.5.
	[Theory]
	[InlineData("0.6", 27), InlineData("0.75", 90), InlineData("-0.8", -36), InlineData("-0.9", -90), InlineData("0.5", 0), InlineData("-0.45", 0)]
	public void StickTurnsByItsThresholds(string horizontal, float degrees)
	{
		Scene s = Play(4, $"stick {horizontal} 0");
		float heading = Heading(s);
		Play(s, "wait 1");
		// Wraps the difference into -180 to 180 so a left turn past 0 reads negative: turning from
		// 10 to 350 gives 880 % 360 = 160, minus 180, which is -20.
		Assert.Equal(degrees, (Heading(s) - heading + 540) % 360 - 180, 1);
	}

	[Fact]
	public void StairsSnapDownOnlyFacingTheWindowAndOverHalfAUnit()
	{
		// Turning right for 0.9 seconds on the stairs leaves the heading between 160 and 199, with
		// b_Stairs set and the height still at 2.
		Scene s = Play(1, "goto StairsOn, stick 1 0, wait 0.9, stick 0 0");
		PlayerController controller = s.Player.GetComponent<PlayerController>();
		Assert.InRange(Heading(s), 160, 199);
		Assert.True(controller.b_Stairs);
		Assert.Equal(2, s.Player.transform.position.y);
		// Turning on to between 201 and 339 drops the player to 0.4, and the player stays at that
		// height.
		Play(s, "stick 1 0, wait 0.6, stick 0 0");
		Assert.InRange(Heading(s), 201, 339);
		Assert.Equal(0.4, s.Player.transform.position.y, 3);
		Play(s, "wait 1");
		Assert.Equal(0.4, s.Player.transform.position.y, 3);
		// Leaving the stairs clears both b_Stairs and b_ExtraG.
		Play(s, "goto StairsOff");
		Assert.False(controller.b_Stairs);
		Assert.False(controller.b_ExtraG);
	}

	[Fact]
	public void RoomSwitchesOffSixSecondsLaterUnlessThePlayerComesBack()
	{
		// The room's items switch off between 5.9 and 6.1 seconds after the room event, and going
		// back in turns them on at once.
		Scene s = Play(1, "goto Room, goto Spawn1, event room, wait 5.9");
		GameObject items = Child(s.Room, 0);
		Assert.True(items.activeSelf);
		Play(s, "wait 0.2");
		Assert.False(items.activeSelf);
		Play(s, "goto Room");
		Assert.True(items.activeSelf);
		// Coming back 3 seconds in and leaving again keeps the items on 7 seconds after the event,
		// so the return cancels the pending switch-off.
		Play(s, "goto Spawn1, event room, wait 3, goto Room, goto Spawn1, wait 4");
		Assert.True(items.activeSelf);
	}

	[Fact]
	public void MarkerHidesForGoodOnlyForThePlayer()
	{
		Scene s = new Scene(1);
		// A ball with a rigidbody and collider resting on the marker for a tenth of a second
		// leaves the marker shown; only the player's visit hides it.
		GameObject marker = GameObject.Find("Marker"), ball = new GameObject("Ball");
		ball.AddComponent<Rigidbody>();
		ball.AddComponent<Collider>();
		ball.transform.position = marker.transform.position;
		s.Frames(0.1f);
		Assert.True(marker.activeSelf);
		Play(s, "goto Marker, goto Spawn1");
		Assert.False(marker.activeSelf);
		// Once hidden, the marker can no longer be a goto target.
		Assert.StartsWith("refused", s.Run("goto Marker"));
	}

	[Fact]
	public void DoorPlaysTheDoorSound()
	{
		// The door event plays the door sound and nothing else.
		Assert.Equal(new[] { "door" }, Sounds(Play(1, "event door")));
	}

	[Fact]
	public void HelpPausesTheGameAndNothingMoves()
	{
		Scene s = Play(1, "goto Report, tap pick, wait 4, event help");
		Assert.False(s.Joystick.activeSelf);
		// The help event hides the joystick; turning it back on shows that during the pause stick
		// input moves nothing and Time.time does not advance.
		s.Joystick.SetActive(true);
		Vector3 player = s.Player.transform.position, principal = s.Level.m_l1Principal.transform.position;
		float time = Time.time;
		Play(s, "stick 0 1, wait 1");
		Assert.Equal(time, Time.time);
		Assert.Equal(player, s.Player.transform.position);
		Assert.Equal(principal, s.Level.m_l1Principal.transform.position);
	}

	[Fact]
	public void PetEats()
	{
		Play(1, "event pet");
		Assert.Equal("eating", GameObject.Find("Pet").GetComponent<Animator>().clip);
	}

	/// pickItem takes pickupItem before placeItem, and only for the player.
	[Fact]
	public void VolumeTakesItsFirstFlagForThePlayerOnly()
	{
		Scene s = new Scene(4);
		pickItem girls = GameObject.Find("Girls").GetComponent<pickItem>();
		girls.pickupItem = true;
		// Another body standing in the Girls volume leaves tap pick refused; the player then hears
		// only the pickup sound, and the level stays uncleared.
		GameObject other = new GameObject("Other");
		other.AddComponent<Rigidbody>();
		other.AddComponent<Collider>();
		other.transform.position = girls.transform.position;
		s.Frames(0.1f);
		Assert.StartsWith("refused", s.Run("tap pick"));
		Play(s, "goto Girls, tap pick, wait 4");
		Assert.Equal(new[] { "pickup" }, Sounds(s));
		Assert.False(LevelState.levelCleared());
	}
}
