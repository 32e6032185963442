/*
 * Drives the game through Host taps, drags, finger frames and waits, then checks what the hero,
 * the hall and garden scenes, the inventory bar, the quest goal and the variable table hold
 * afterwards. A tap on a scene queues a walk and acts only when the hero arrives, while a drop
 * onto the bar or onto a hero acts at once. The tests rely on the layout that GameTest sets up:
 * the key sits at (96, 736), the letter at (160, 736) and the other hero's icon at (928, 736).
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneTests : GameTest
{
	/// <summary>
	/// The first hero's scene object, whose walk queue, position and rect the assertions read.
	/// </summary>
	SceneObj Alice { get { return Host.alice.m_curScene; } }

	[Fact]
	public void TapOnALabelWalksToItsCellThenEntersIt()
	{
		Host.Tap(500, 200);
		// The tap only queues one walk step, and the label acts once the hero reaches it, so
		// window is still unset at this point.
		Assert.Single(Alice.m_walkQueue);
		Assert.Null(Var("window"));
		Host.Wait(1);
		Assert.Equal("seen", Var("window"));
		Assert.Equal((5000, 4500), (Alice.m_x, Alice.m_y));
		Assert.Same(Host.hall.m_labels[0], Host.hall.m_highlightedZone);
		// the cell is reached already: it acts at once
		Host.Set("window", "-");
		Host.Tap(500, 200);
		Assert.Equal("seen", Var("window"));
	}

	[Fact]
	public void TapOnASubobjectAndOnTheGround()
	{
		Host.Tap(330, 300);
		Host.Wait(1.5f);
		Assert.Equal("locked", Var("chest"));
		Host.Tap(100, 650);
		Host.Wait(1);
		// The asserted position is ten times the tap point of 100 by 650.
		Assert.Equal((1000, 6500), (Alice.m_x, Alice.m_y));
		Assert.Equal((50, 450), (Alice.m_rect.x, Alice.m_rect.y));
		Assert.Null(Host.hall.m_highlightedZone);
		// the game screen's left edge on the 1280x720 device, beside its border
		Host.Frame(new Touch { phase = TouchPhase.Began, position = new Vector2(160, 360) });
		Assert.Equal(0, game.m_mouseMoveX);
	}

	[Fact]
	public void DoorLeadsIntoTheOtherScene()
	{
		Host.Tap(950, 400);
		Host.Wait(2);
		Assert.Same(Host.garden, game.GetScene());
		Assert.Contains(Alice, Host.garden.m_objs);
		Assert.Equal(("open", "visited", "chest"), (Var("gate"), Var("garden"), Host.quest.GetStateName()));
	}

	[Fact]
	public void ExecBlockOfTheCellRunsOnlyWhenAllowed()
	{
		Host.alice.m_obj.m_scripts = new[] { Host.Do(() => Host.Set("exec", "ran")) };
		// Giving the cell exec block 3 and listing 3 as switched off lets the label act while the
		// hero's script stays silent.
		Host.hall.m_labels[0].m_cell.m_execBlockMoveId = 3;
		game.m_execBlocksOff.Add(3);
		Host.Tap(500, 200);
		Host.Wait(1);
		Assert.Equal(("seen", null), (Var("window"), Var("exec")));
		// Walking away first makes the next tap walk back and arrive again, instead of acting on a
		// cell that has already been reached.
		Host.Tap(100, 650);
		Host.Wait(1);
		game.m_execBlocksOff.Clear();
		Host.Tap(500, 200);
		Host.Wait(1.5f);
		Assert.Equal("ran", Var("exec"));
	}

	[Fact]
	public void BarShowsAndHides()
	{
		Host.Tap(990, 30);
		Assert.True(game.m_cursorVisible);
		Host.Tap(990, 30);
		Assert.False(game.m_cursorVisible);
	}

	[Fact]
	public void InventoryObjectUsedOnASceneObjectAfterTheWalk()
	{
		ShowBar();
		Host.Frame(Host.Finger(TouchPhase.Began, 96, 736));
		Assert.Equal("key", game.m_selectedObj.m_name);
		Host.Frame(Host.Finger(TouchPhase.Moved, 500, 300));
		// While the object is dragged, its sprite's x is the finger's x less 32, so 500 gives 468.
		Assert.Equal(500 - 32, game.m_selectedObj.m_curSpriteRc.x);
		// Released on the chest at (330, 300), the drop clears the selection at once, but the use
		// waits for the walk.
		Host.Frame(Host.Finger(TouchPhase.Ended, 330, 300));
		Assert.Null(game.m_selectedObj);
		Host.Wait(1.5f);
		Assert.Equal(("open", "chest"), (Var("chest"), Host.quest.GetStateName()));
		Assert.True(game.m_music.IsPlaying());
	}

	/// <summary>
	/// Drops onto another inventory object, onto the hero or onto a hero icon need no walk, so the
	/// variable is set without any Wait.
	/// </summary>
	[Theory]
	[InlineData(160, 736, "letter", "unsealed")] // on the other inventory object: letter on key runs too
	[InlineData(200, 500, "alice", "holds the key")] // on the hero itself
	[InlineData(928, 736, "bob", "got the key")] // on the other hero's icon
	public void KeyUsedAtOnce(int x, int y, string variable, string value)
	{
		ShowBar();
		Host.Drag(96, 736, x, y);
		Assert.Equal(value, Var(variable));
	}

	[Fact]
	public void InventoryObjectUsedOnALabel()
	{
		ShowBar();
		Host.Drag(160, 736, 500, 200);
		Host.Wait(1);
		Assert.Equal("letter read", Var("window"));
	}

	[Fact]
	public void UseWithNoEventDoesNothing()
	{
		ShowBar();
		Host.Drag(160, 736, 200, 500);
		Assert.Null(game.m_selectedObj);
		// The variable table still has one entry, so the drop set nothing.
		Assert.Single(game.m_variables);
	}

	[Fact]
	public void InventoryScrollsByArrowsAndByDragging()
	{
		// Six extra things make the inventory long enough to scroll.
		for (int i = 0; i < 6; i++)
			Host.alice.m_inventory.Add(Host.NewObj("thing" + i));
		Host.Wait(0.5f);
		ShowBar();
		Host.Tap(352, 736);
		Assert.Equal(1, Host.alice.m_inventoryOffsetX);
		// One step to the right moves the letter from x 160 into the first slot at 96, so the
		// slots are 64 apart.
		Assert.Equal("letter", Host.alice.GetOfInventory(96, 736).m_name);
		Host.Tap(32, 736);
		// The second left tap leaves the offset at 0, so it does not go below zero.
		Host.Tap(32, 736);
		Assert.Equal(0, Host.alice.m_inventoryOffsetX);
		// dragged onto the right arrow: once as it moves there, once as it is let go
		Host.Drag(96, 736, 352, 736);
		Assert.Equal(2, Host.alice.m_inventoryOffsetX);
		// Four more taps from 2 stop at 4, the largest offset for this inventory.
		for (int i = 0; i < 4; i++)
			Host.Tap(352, 736);
		Assert.Equal(4, Host.alice.m_inventoryOffsetX);
	}

	[Fact]
	public void HeroIconSwitchesHeroes()
	{
		ShowBar();
		// Tapping the other hero's icon hands control to Bob and shows his scene, the garden.
		Host.Tap(928, 736);
		Assert.Same(Host.bob, game.GetPlayer());
		Assert.Same(Host.garden, game.GetScene());
	}

	[Fact]
	public void FourFingersQuit()
	{
		Host.Fingers(4);
		Assert.True(Application.isQuitting);
	}

	/// <summary>
	/// Sets the variable to 1 on its first step and to 2 only when a later frame resumes it, so a
	/// value of 1 shows a run that was stopped.
	/// </summary>
	static IEnumerator TwoSteps(string name)
	{
		Host.Set(name, "1");
		yield return null;
		Host.Set(name, "2");
	}

	[Fact]
	public void GoalRunsEndAndStartScriptsAndStopsWhatTheyLeftRunning()
	{
		Goal goal = new Goal { name = "g", states = new[] { "a", "b", "c" }.Select(s => new GoalState { name = s, startScript = new Script { m_code = () => TwoSteps("start " + s) }, endScript = Host.Do(() => Host.Set("end " + s, "1")) }).ToArray() };
		goal.First("b");
		Assert.Equal("1", Var("start b"));
		goal.Prev();
		Assert.Equal(("a", "1", "1"), (goal.GetStateName(), Var("end b"), Var("start a")));
		// After Prev on the first state and Branch(3), the goal is still at a.
		goal.Prev();
		goal.Branch(3);
		Assert.Equal("a", goal.GetStateName());
		Host.Frame();
		Assert.Equal("2", Var("start a"));
		goal.Next();
		goal.Next();
		Assert.Equal("c", goal.GetStateName());
		// Leaving b stopped its start script, so start b stays 1, while c's start reaches 2 after
		// a frame.
		Host.Frame();
		Assert.Equal(("1", "2"), (Var("start b"), Var("start c")));
		// Next past the last state runs c's end script and leaves an empty state name.
		goal.Next();
		Assert.Equal(("", "1"), (goal.GetStateName(), Var("end c")));
		goal.First();
		// First restarts a's script at 1 and Off stops it, so the frame leaves it at 1.
		goal.Off();
		Host.Frame();
		Assert.Equal("1", Var("start a"));
	}
}
