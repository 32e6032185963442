// the bytes of one pack, read from a position
public class Asset
{
	/// <summary>
	/// The whole pack. Close sets it to null, so no read can follow Close.
	/// </summary>
	public byte[] m_data;
	/// <summary>
	/// Each read starts here and moves it past the bytes read; Seek and Skip move it without
	/// reading.
	/// </summary>
	public int m_pos;

	public Asset(byte[] data)
	{
		m_data = data;
	}

	public void Seek(int offset)
	{
		m_pos = offset;
	}

	public void Skip(int count)
	{
		m_pos += count;
	}

	public byte[] ReadBytes(int count)
	{
		byte[] buf = new byte[count];
		// Array.Copy throws when fewer than count bytes remain after m_pos, and m_pos is then left
		// unchanged.
		System.Array.Copy(m_data, m_pos, buf, 0, count);
		m_pos += count;
		return buf;
	}

	public int ReadInt32()
	{
		return G.NextInt(m_data, ref m_pos);
	}

	public int ReadInt16()
	{
		return G.NextShort(m_data, ref m_pos);
	}

	public string ReadString()
	{
		return G.NextString(m_data, ref m_pos);
	}

	public int ReadLittleInt32()
	{
		// Reads the four bytes with BitConverter, not through G as ReadInt32 does.
		int value = System.BitConverter.ToInt32(m_data, m_pos);
		m_pos += 4;
		return value;
	}

	// one string a language
	public Term Get()
	{
		Term term = new Term();
		for (int i = 0; i < term.m_terms.Length; i++)
			term.m_terms[i] = ReadString();
		return term;
	}

	public void Close()
	{
		m_data = null;
	}
}
