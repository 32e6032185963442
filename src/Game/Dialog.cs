using System.Collections.Generic;

public class Dialog
{
	public Sentence m_firstSentence;
	public Sentence m_quitSentence;
	public Script m_quitScript = new Script();
	public Dictionary<int, Sentence> m_branches = new Dictionary<int, Sentence>();
	public Dictionary<string, int> m_nbUseTerms = new Dictionary<string, int>();

	public Sentence GetBranch(int n)
	{
		Sentence sentence;
		m_branches.TryGetValue(n, out sentence);
		return sentence;
	}

	public void IncNbUseTerm(string term)
	{
		int n;
		m_nbUseTerms.TryGetValue(term, out n);
		m_nbUseTerms[term] = n + 1;
	}
}

// A line goes on to m_nextSentence, or to m_logicalNexts[0] when it leads into choices or a branch.
// The choices offered together are the m_logicalNexts of the sentence that every one of them has as m_nextSentence.
public class Sentence
{
	public Dialog m_parent;
	public string m_speaker = string.Empty; // the speaker's object name
	public Term m_text;
	public int m_voiceFile; // 0: none
	public Sentence m_nextSentence;
	public Sentence[] m_logicalNexts;
	public string[] m_terms;
	public Script m_actionScript;
	public int m_targetBranch; // -1: the quit sentence
	public bool m_choice;
	public bool m_active = true;
	public bool m_neverHide;
	public bool m_locked;
	public bool m_doNotSay;
	public bool m_directSpeech;
	public bool m_quitDialog;
	public bool m_closeAction;
	public bool m_randomText;
	public bool m_proceeded;

	public SceneObj GetSpeaker()
	{
		Scene scene = G.game.GetScene();
		return scene == null ? null : scene.m_objs.Find(o => G.Compare(o.m_obj.m_name, m_speaker) == 0);
	}

	public int GetVoiceFile()
	{
		return m_voiceFile;
	}

	// where the dialog goes when nothing else leads on: a choice stays among its choices, a line goes on
	public Sentence GetLastNexts()
	{
		return m_choice ? this : m_nextSentence;
	}

	// a choice once said is hidden
	public void NextWord()
	{
		m_active = false;
	}
}
