/*
 * An object placed in a scene that walks through a queue of points, in tenths of screen pixels,
 * and says lines. Update moves it toward the first point at m_speed and keeps its background-pixel
 * zone under its feet. On arrival it pops the point and acts on its message: first the message's
 * script, then an enter, use, label or door action chosen by code. Say shows one line of a
 * sentence with an optional voice and a display deadline.
 */
using System.Collections.Generic;

// an Obj standing in a scene
public class SceneObj
{
	public Obj m_obj;
	public Scene m_scene;
	public Rectangle m_rect = new Rectangle(); // background pixels
	public List<SubObj> m_subObjs = new List<SubObj>();
	public SceneCell m_cell; // where a walker stands to reach it
	public int m_x; // tenths
	public int m_y;
	public int m_speed = 4000; // tenths a second
	public List<(Point, Message)> m_walkQueue = new List<(Point, Message)>();
	public string m_line; // the line said
	public float m_lineEnd; // -1: until skipped
	public Sound m_sound;

	// null when there is none or it stands on it already
	SceneCell Reach(SceneCell cell)
	{
		return (cell == null || (cell.GetX() == m_x && cell.GetY() == m_y)) ? null : cell;
	}

	public SceneCell GetCellGlobal(Obj obj)
	{
		SceneObj target = m_scene.m_objs.Find(o => o.m_obj == obj);
		return Reach(target == null ? null : target.m_cell);
	}

	public SceneCell GetCellGlobal(SubObj zone)
	{
		return Reach(zone.m_cell);
	}

	public SceneCell GetCell(Obj obj, Obj cursor)
	{
		return GetCellGlobal(obj);
	}

	public SceneCell GetCell(SubObj zone, Obj cursor)
	{
		return GetCellGlobal(zone);
	}

	public void AddWalkQueue(int x, int y, Message message, bool clear)
	{
		// With clear the new point replaces the whole walk; otherwise it waits behind the queued
		// points.
		if (clear)
			m_walkQueue.Clear();
		m_walkQueue.Add((new Point(x, y), message));
	}

	public void AbortGetCell(bool b)
	{
		m_walkQueue.Clear();
	}

	public void Update()
	{
		if (m_walkQueue.Count == 0)
			return;
		(Point to, Message message) = m_walkQueue[0];
		float dx = to.x - m_x, dy = to.y - m_y;
		float distance = System.MathF.Sqrt(dx * dx + dy * dy);
		float step = m_speed * G.game.m_deltaTime;
		bool arrived = distance <= step;
		// At speed 4000 and 0.016 s the step is 64 tenths. A point 300 tenths away along x gets a
		// move of 64; a point 50 away is reached at once.
		m_x = arrived ? to.x : m_x + (int)(dx * step / distance);
		m_y = arrived ? to.y : m_y + (int)(dy * step / distance);
		// its zone follows its feet
		m_rect.x = m_scene.ToBgX(m_x / 10) - m_rect.width / 2;
		m_rect.y = m_scene.ToBgY(m_y / 10) - m_rect.height;
		if (!arrived)
			return;
		m_walkQueue.RemoveAt(0);
		if (message != null)
			Arrive(message);
	}

	void Arrive(Message message)
	{
		if (message.m_script != null)
			message.m_script.Go();
		switch (message.m_code)
		{
			case 1: G.game.PlayerEnterInScene(message.m_curScene.m_obj, message.m_subObj); break;
			case 3: G.game.UseObject(message.m_objA, message.m_objB, message.m_subObj, message.m_twice); break;
			case 4: m_scene.UseLabel(message.m_objA, message.m_label); break;
			case 5: m_scene.EnterLabel(message.m_label); break;
			case 6: m_scene.UseDoor(message.m_door); break;
		}
	}

	// shows that line of the sentence, with its voice; returns the word said
	public int Say(Sentence sentence, int word)
	{
		string[] lines = sentence.m_text.GetLines();
		if (sentence.m_randomText)
			word = G.Random(lines.Length);
		StopSound();
		m_line = lines[word];
		if (sentence.GetVoiceFile() != 0)
		{
			m_sound = new Sound(Sound.TYPE.VOICE);
			m_sound.m_fileName = sentence.GetVoiceFile().ToString();
			m_sound.Play(1.0f);
		}
		float time = Localization.GetSentenceDisplayTime(m_line.Split(' ').Length);
		// A negative display time keeps the line until it is skipped; otherwise it ends that many
		// seconds from now.
		m_lineEnd = time < 0 ? -1 : G.game.m_time + time;
		return word;
	}

	public bool IsPlayingSentence()
	{
		return m_line != null && (m_lineEnd < 0 || G.game.m_time < m_lineEnd);
	}

	public void SkipSentence()
	{
		StopSound();
	}

	public void StopSound()
	{
		m_line = null;
		if (m_sound != null)
			m_sound.Stop();
		m_sound = null;
	}
}
