public class Term
{
	public string[] m_terms;
	public int m_sub;

	public Term()
	{
		// Needs G.game and its language list to exist before any Term is made.
		m_terms = new string[G.game.m_languages.Length];
	}

	// サブタイトルも考慮
	public string GetText()
	{
		string term = m_terms[G.game.m_languageID];
		if (term == null || term == string.Empty) {
			return string.Empty;
		}

		// 変数
		int i = 0;
		// Unknown names are stepped over, and inserted values are skipped so they aren't expanded
		// again: "Hi {n}" with n = "Bo" gives "Hi Bo".
		while (i <= term.Length && (i = term.IndexOf('{', i)) != -1) {
			int e = term.IndexOf('}', i);
			if (e == -1) {
				break;
			}
			Variable v = G.game.GetVariable(term.Substring(i + 1, e - i - 1));
			if (v == null) {
				i = e + 1;
			} else {
				term = term.Substring(0, i) + v.m_value + term.Substring(e + 1);
				i += v.m_value.Length;
			}
		}

		// オブジェクトプロパティ
		i = 0;
		while (i <= term.Length && (i = term.IndexOf('[', i)) != -1) {
			int e = term.IndexOf(']', i);
			if (e == -1) {
				break;
			}
			Obj o = G.game.GetObj(term.Substring(i + 1, e - i - 1));
			if (o == null) {
				i = e + 1;
			} else {
				// Recursive, so that object's own placeholders and part choice apply first.
				string value = o.m_text.GetText();
				term = term.Substring(0, i) + value + term.Substring(e + 1);
				i += value.Length;
			}
		}

		// サブタイトル
		string[] subs = term.Split('|');
		if (m_sub < 0 || m_sub >= subs.Length) {
			return term;
		}
		return subs[m_sub];
	}

	// 改行も考慮
	public string[] GetLines()
	{
		// サブタイトル
		string term = GetText();
		string[] subs = term.Split('|');
		if (m_sub >= 0 && m_sub < subs.Length) {
			term = subs[m_sub];
		}

		if (term == string.Empty) {
			string[] senario = new string[1];
			senario[0] = string.Empty;
			return senario;
		}

		// 改行
		int cnt = 0;
		for (int i = 0; i < term.Length; i++) {
			if (term[i] == '\u0002') {
				cnt++;
			}
		}
		if (cnt == 0) {
			string[] senario = new string[1];
			senario[0] = term;
			return senario;
		}
		string[] senario2 = new string[cnt + 1];
		int s = 0, len = 0, idx = 0;
		while ((len = term.IndexOf('\u0002', len)) != -1) {
			senario2[idx] = term.Substring(s, len - s);
			len++;
			s = len;
			idx++;
		}
		senario2[idx] = term.Substring(s);
		return senario2;
	}
}
