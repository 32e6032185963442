/// <summary>
/// Named string value; Clear resets both name and value to empty strings.
/// </summary>
public class Variable
{
	public string m_name;
	public string m_value;

	public Variable()
	{
	}

	public void Clear()
	{
		m_name = string.Empty;
		m_value = string.Empty;
	}
}
