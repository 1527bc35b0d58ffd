/// <summary>
/// What the player's actions report to the level: a pick-up, a door-triggered chase, a success.
/// </summary>
public interface EnterIntoTrigger
{
	void Triggered();
	void DoorTriggered();
	void TriggerSuccess();
}
