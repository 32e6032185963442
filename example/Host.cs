// Plays Unity's part: the screen, the paths, the time, the touches and the frames.
// As the game's scripts hold no loader for a game's data pack, it builds one small game in code
// through the public fields, as such a loader would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Static state shared by the example and the tests. Start makes Main and builds the small game
/// into G.game, Frame steps one frame, and the touch helpers and State drive and read that game
/// from outside.
/// </summary>
public static class Host
{
	/// <summary>
	/// Seconds per simulated frame; Frame adds it to Time.time, so Wait(0.5f) runs about ten
	/// frames.
	/// </summary>
	public const float FRAME = 0.05f;
	/// <summary>
	/// Start and Build fill these, and State and the tests read them; each Start replaces them all.
	/// </summary>
	public static Main main;
	public static Scene hall, garden;
	public static Player alice, bob;
	public static Goal quest;
	public static Dialog owlDialog;

	/// <summary>
	/// Screen, paths, time and touches are set before main.Start, so Main starts on this device and
	/// these folders. Build comes after it and fills the game that G.game then holds.
	/// </summary>
	public static void Start(int width, int height)
	{
		// Four folders up from the build output, then into src/Assets.
		string assets = Path.Combine(AppContext.BaseDirectory, "../../../../src/Assets");
		Screen.width = width;
		Screen.height = height;
		Resources.path = Path.Combine(assets, "Resources");
		Application.streamingAssetsPath = Path.Combine(assets, "StreamingAssets");
		// Reset on every Start, so a test that starts again keeps no quit flag, clock or touches
		// from before.
		Application.isQuitting = false;
		Time.time = 0;
		Input.touches = new Touch[0];
		main = new GameObject("Main").AddComponent<Main>();
		main.Start();
		Build();
	}

	public static void Frame(params Touch[] touches)
	{
		// The touches last one frame: the next Frame replaces them, and a call with no arguments
		// leaves no touch at all.
		Input.touches = touches;
		Time.deltaTime = FRAME;
		// Time moves before Update, so Update and the render both see the new time.
		Time.time += FRAME;
		main.Update();
		main.OnPostRender();
	}

	// a touch at game pixels, on the device's pixels of the game screen (y up)
	public static Touch Finger(TouchPhase phase, int x, int y)
	{
		// Take a 1280x720 device: the game screen is 960 wide from x = 160, so Finger(phase, 512,
		// 384) lands at (160 + 512*960/1024, (768-384)*720/768) = (640, 360).
		return new Touch { phase = phase, position = new Vector2(G.gameScreenRc.x + x * G.gameScreenRc.width / 1024f, (768 - y) * Screen.height / 768f) };
	}

	public static void Tap(int x, int y)
	{
		// Two frames: the finger goes down, then up, at the same spot.
		Frame(Finger(TouchPhase.Began, x, y));
		Frame(Finger(TouchPhase.Ended, x, y));
	}

	public static void Drag(int x1, int y1, int x2, int y2)
	{
		Frame(Finger(TouchPhase.Began, x1, y1));
		// Four Moved frames come at each quarter, with integer division: x going from 0 to 10
		// passes 2, 5, 7, 10. That makes six frames in all.
		for (int i = 1; i <= 4; i++)
			Frame(Finger(TouchPhase.Moved, x1 + (x2 - x1) * i / 4, y1 + (y2 - y1) * i / 4));
		Frame(Finger(TouchPhase.Ended, x2, y2));
	}

	public static void Fingers(int count)
	{
		// Count copies of one touch at the centre arrive in a single frame, followed by a frame
		// with no touch.
		Frame(Enumerable.Repeat(Finger(TouchPhase.Began, 512, 384), count).ToArray());
		Frame();
	}

	public static void Wait(float seconds)
	{
		// Float steps of 0.05 can round to one frame more than expected; zero or negative seconds
		// run no frame.
		for (float t = 0; t < seconds; t += FRAME)
			Frame();
	}

	public static string Var(string name)
	{
		Variable v = G.game.GetVariable(name);
		// Gives null for a variable never set, not an empty string.
		return v == null ? null : v.m_value;
	}

	public static void Set(string name, string value)
	{
		// Creates the variable on first use, then sets its value by name.
		if (G.game.GetVariable(name) == null)
			G.game.m_variables.Add(new Variable { m_name = name });
		G.game.GetVariable(name).m_value = value;
	}

	public static Term Text(string text)
	{
		Term term = new Term();
		// Only the first entry is filled.
		term.m_terms[0] = text;
		return term;
	}

	public static Script Do(Action action)
	{
		// By Script.Go, the action runs as soon as the script goes. The coroutine then ends, so
		// the scene is never left to step this script.
		return new Script { m_code = () => Once(action) };
	}

	static IEnumerator Once(Action action)
	{
		action();
		yield break;
	}

	public static void On(Scene scene, int type, string target, string param, Action action)
	{
		// Adds to the scene an event of the given type, target and param, whose script runs the
		// action.
		scene.m_events.Add(new UserEvent { m_type = type, m_target = target, m_param = param, m_script = Do(action) });
	}

	public static Sound Play(Sound.TYPE type, string file, bool loop = false)
	{
		// the SFX is the first block of sounds.pak: 16-bit mono PCM
		Sound sound = new Sound(type) { m_fileName = file, m_loop = loop, m_size = 8000, m_samples = 4000, m_frequency = 8000, m_stereo = false };
		sound.Play(1.0f);
		return sound;
	}

	public static Obj NewObj(string name)
	{
		// The shown name is the name with its first letter raised, so "owl" shows as "Owl"; an
		// empty name throws.
		Obj obj = new Obj { m_name = name, m_text = Text(char.ToUpper(name[0]) + name.Substring(1)) };
		G.game.m_objs.Add(obj);
		return obj;
	}

	public static SceneCell Cell(int x, int y)
	{
		// Scene pixels become tenths: Cell(500, 450) holds 5000, 4500.
		return new SceneCell { m_x = x * 10, m_y = y * 10 };
	}

	public static SceneObj Place(Scene scene, Obj obj, Rectangle rc, SceneCell cell)
	{
		// The object stands at its rect's horizontal centre and bottom, in tenths. Rectangle(150,
		// 400, 100, 200) gives m_x = 2000, which State shows as 200.
		SceneObj o = new SceneObj { m_obj = obj, m_scene = scene, m_rect = rc, m_cell = cell, m_x = (rc.x + rc.width / 2) * 10, m_y = rc.GetBottom() * 10 };
		scene.m_objs.Add(o);
		return o;
	}

	static Scene NewScene(Asset media)
	{
		Scene scene = new Scene();
		scene.m_background.m_width = 1024;
		scene.m_background.m_height = 768;
		// the media pack: a 4-byte tag, a PNG at high quality, then its low quality one
		scene.m_background.m_sprites = new[] { new Sprite { m_offset = 4, m_size = 91, m_altSize = 82 } };
		scene.m_background.Load(media);
		return scene;
	}

	static Sentence Line(string speaker, string text, Sentence next = null)
	{
		return new Sentence { m_parent = owlDialog, m_speaker = speaker, m_text = Text(text), m_nextSentence = next };
	}

	public static void Build()
	{
		// The single media pack is opened once and closed after the two backgrounds and the choice
		// background load from it. Then come the players, the scene contents, the quest, the
		// events and the owl dialog. Last, the current player and the quest's first state are set.
		Game game = G.game;
		Asset media = G.OpenAsset("media.pak");
		hall = NewScene(media);
		garden = NewScene(media);
		// Only the garden draws through an effect, grayscale.
		garden.m_effect = new Effect(EFFECT.GRAYSCALE);
		game.m_choiceBackground = new Sprite { m_offset = 4, m_size = 91, m_altSize = 82 };
		game.m_choiceBackground.Load(media);
		media.Close();

		// m_curScene holds the player's placed object, not a Scene. Alice starts in the hall
		// holding the key and the letter; Bob stands in the garden.
		alice = new Player { m_ID = 0, m_obj = NewObj("alice") };
		alice.m_curScene = Place(hall, alice.m_obj, new Rectangle(150, 400, 100, 200), null);
		alice.m_inventory.Add(NewObj("key"));
		alice.m_inventory.Add(NewObj("letter"));
		bob = new Player { m_ID = 1, m_obj = NewObj("bob") };
		bob.m_curScene = Place(garden, bob.m_obj, new Rectangle(450, 400, 100, 200), null);
		game.m_players.Add(alice);
		game.m_players.Add(bob);

		hall.m_labels.Add(new SceneLabel { m_name = "window", m_front = true, m_rect = new Rectangle(400, 100, 200, 150), m_cell = Cell(500, 450) });
		Place(hall, NewObj("owl"), new Rectangle(700, 250, 100, 150), Cell(650, 500));
		SceneObj chest = Place(hall, NewObj("chest"), new Rectangle(250, 250, 150, 120), Cell(330, 450));
		chest.m_subObjs.Add(new SubObj { m_name = "lock", m_rect = new Rectangle(310, 280, 40, 40) });
		Obj gardenObj = NewObj("garden");
		// The door's target object carries the garden scene, and that is how the gate leads there.
		gardenObj.m_scene = garden;
		hall.m_doors.Add(new SceneDoor { m_name = "gate", m_target = gardenObj, m_rect = new Rectangle(900, 150, 100, 400), m_cell = Cell(900, 600) });

		// There are three states, start, chest and garden, each with empty start and end scripts.
		// Only the chest state's start script does anything: it plays the looping theme.
		quest = new Goal { name = "quest", states = new[] { "start", "chest", "garden" }.Select(s => new GoalState { name = s, startScript = new Script(), endScript = new Script() }).ToArray() };
		quest.states[1].startScript = Do(() => Play(Sound.TYPE.MUSIC, "theme", true));

		// Every handler works through Set, Play or the quest, so its effect shows in State's vars,
		// sounds or goal.
		On(hall, UserEvent.LABEL, "window", "", () => { Set("window", "seen"); Play(Sound.TYPE.SFX, ""); });
		On(hall, UserEvent.ENTER, "owl", "", () => game.menuDialog.Show(owlDialog));
		On(hall, UserEvent.ENTER, "chest", "lock", () => Set("chest", "locked"));
		On(hall, UserEvent.USE, "key", "lock", () => { Set("chest", "open"); quest.Next(); });
		On(hall, UserEvent.USE, "letter", "key", () => Set("letter", "unsealed"));
		On(hall, UserEvent.USE, "key", "alice", () => Set("alice", "holds the key"));
		On(hall, UserEvent.USE, "key", "bob", () => Set("bob", "got the key"));
		On(hall, UserEvent.USELABEL, "letter", "window", () => Set("window", "letter read"));
		On(hall, UserEvent.DOOR, "gate", "", () => { Set("gate", "open"); Play(Sound.TYPE.SFX, ""); });
		On(garden, UserEvent.ENTER, "garden", "", () => { Set("garden", "visited"); quest.Next(); });

		// the owl: a line, a question with three choices, answers, a branch and a goodbye
		owlDialog = new Dialog();
		Sentence question = Line("owl", "Who goes there?");
		Sentence key = Line("alice", "Where is the key?");
		Sentence gate = Line("alice", "What is behind the gate?");
		Sentence bye = Line("alice", "Goodbye.");
		// {visitor} takes the variable set at the end of Build, which is why the tests read "Hoo!
		// Hello, traveller."
		owlDialog.m_firstSentence = Line("owl", "Hoo! Hello, {visitor}.", question);
		question.m_logicalNexts = new[] { key, gate, bye };
		// Each choice leads back to the question, so after an answer the remaining choices come
		// back.
		foreach (Sentence choice in question.m_logicalNexts)
		{
			choice.m_choice = true;
			choice.m_nextSentence = question;
		}
		// The owl's answer leads back to key, itself a choice, so the dialog returns among the
		// choices. The answer has voice file 1, which DialogTests checks is playing.
		key.m_logicalNexts = new[] { Line("owl", "You hold it, little one.", key) };
		key.m_logicalNexts[0].m_voiceFile = 1;
		// The gate choice jumps to branch 1, whose line also leads back to the choices.
		gate.m_targetBranch = 1;
		owlDialog.m_branches[1] = Line("owl", "A garden. Hoo.", key);
		// Goodbye ends the dialog, and the quit script then marks the owl as talked.
		bye.m_quitDialog = true;
		owlDialog.m_quitScript = Do(() => Set("owl", "talked"));
		Set("visitor", "traveller");

		game.SetCurrentPlayer(0);
		quest.First("start");
	}

	static string Name(Scene scene)
	{
		return scene == hall ? "hall" : scene == garden ? "garden" : "-";
	}

	static string Menu()
	{
		Game game = G.game;
		// The yes/no menu is checked first, as it opens over the in-game menu.
		if (game.menuYesNo.IsVisible())
			return "yesno \"" + game.menuYesNo.m_question.GetText() + "\"";
		if (game.menuInGame.IsVisible())
			return "ingame \"" + game.menuInGame.GetSpeedText() + "\"";
		return game.menuDialog.IsVisible() ? "dialog" : "-";
	}

	public static string State()
	{
		Game game = G.game;
		Player player = game.GetPlayer();
		SceneObj me = player.m_curScene;
		// Position comes in whole pixels, tenths divided by 10; "walking" shows while steps are
		// queued, and the inventory is listed from its scroll offset.
		string s = "scene=" + Name(game.GetScene()) + " hero=" + player.m_obj.m_name + "@" + me.m_x / 10 + "," + me.m_y / 10
			+ (me.m_walkQueue.Count > 0 ? " walking" : "")
			+ " bar=" + (game.m_cursorVisible ? "shown" : "hidden")
			+ " selected=" + (game.m_selectedObj == null ? "-" : game.m_selectedObj.m_name)
			+ " inventory=[" + string.Join(",", player.m_inventory.Skip(player.m_inventoryOffsetX).Select(o => o.m_name)) + "]"
			+ " menu=" + Menu();
		// Each object speaking a line is listed, with that line's size in the game font.
		foreach (SceneObj o in game.GetScene().m_objs.Where(o => o.IsPlayingSentence()))
		{
			Point size = game.m_font.StringToRect(o.m_line);
			s += " says=" + o.m_obj.m_name + ":\"" + o.m_line + "\"(" + size.x + "x" + size.y + ")";
		}
		if (game.menuDialog.IsVisible() && game.menuDialog.m_displayChoice)
			s += " choices=[" + string.Join("|", game.menuDialog.m_coords.Select(c => c.m_text + "@" + c.m_rect.x + "," + c.m_rect.y)) + "]";
		// The SFX, plus voice and music, are kept only when not null and playing.
		List<Sound> sounds = game.m_sfx.Concat(new[] { game.m_voice, game.m_music }).Where(o => o != null && o.IsPlaying()).ToList();
		// A sound with an empty file name shows only its type, like the SFX that the window and
		// the gate play.
		return s + " vars={" + string.Join(",", game.m_variables.Select(v => v.m_name + "=" + v.m_value)) + "}"
			+ " sounds=[" + string.Join(",", sounds.Select(o => o.m_type + (o.m_fileName.Length > 0 ? ":" + o.m_fileName : ""))) + "]"
			+ " goal=" + quest.GetStateName()
			+ (Application.isQuitting ? " QUIT" : "");
	}
}
