/// <summary>
/// Which of the HUD's button sets pickItem shows; 0 unless changed.
/// </summary>
public static class gameplay
{
	public static int count;
}
