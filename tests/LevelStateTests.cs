/*
 * Checks that the static LevelState flags and fail counter keep what the setter calls put there,
 * and that the reset calls undo them.
 */
using Utiltiy;
using Xunit;

public class LevelStateTests
{
	/// The level state keeps its values until changed.
	[Fact]
	public void LevelStateKeepsItsValuesUntilChanged()
	{
		LevelState.MakelevelCleared();
		LevelState.ArrowNotNeeded();
		// The check for 2 holds only when the counter is 0 at the start of this test.
		LevelState.increasefailCounter();
		LevelState.increasefailCounter();
		Assert.True(LevelState.levelCleared());
		Assert.False(LevelState.isArrowNeeded());
		Assert.Equal(2, LevelState.getfailCounter());
		LevelState.levelUncleared();
		LevelState.makeArrowNeeded();
		LevelState.resetfailCounter();
		Assert.False(LevelState.levelCleared());
		Assert.True(LevelState.isArrowNeeded());
		Assert.Equal(0, LevelState.getfailCounter());
	}
}
