using System.Collections;

public class Script
{
	public System.Func<IEnumerator> m_code;
	public IEnumerator m_run;

	// runs at once up to the first yield; the current scene steps the rest once a frame
	public void Go()
	{
		if (m_code == null)
			return;
		m_run = m_code();
		Scene scene = G.game.GetScene();
		if (Step() && scene != null && !scene.m_scripts.Contains(this))
			scene.m_scripts.Add(this);
	}

	// false once finished
	public bool Step()
	{
		return m_run != null && m_run.MoveNext();
	}
}
