// Placeholder entry point so the solution builds; the example itself (level 0, then the main menu) is issue 6's.
public static class Program
{
	public static void Main()
	{
	}
}
