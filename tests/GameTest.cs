using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// every test starts the game as the example does: Main on a 1280x720 device, then the example's small game
public abstract class GameTest
{
	protected Game game;

	protected GameTest()
	{
		// Host.Start rebuilds the shared static game, so tests must not run in parallel.
		Host.Start(1280, 720);
		game = G.game;
	}

	protected static string Var(string name)
	{
		return Host.Var(name);
	}

	protected void ShowBar()
	{
		if (!game.m_cursorVisible)
			Host.Tap(990, 30);
	}
}
