/*
 * Starts file loads for sounds. Polled once a frame, it hands each finished load to its sound,
 * either as an error or as loaded data.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioLoader
{
	public Dictionary<Sound, WWW> m_loads = new Dictionary<Sound, WWW>();

	public void OpenAudioFile(Sound sound, string name)
	{
		m_loads[sound] = new WWW("file://" + System.IO.Path.Combine(G.dataPath, name));
	}

	// each frame: hands each finished load to its sound
	public void Update()
	{
		// Iterates over a copy because finished loads are removed from m_loads inside the loop.
		foreach (KeyValuePair<Sound, WWW> load in new List<KeyValuePair<Sound, WWW>>(m_loads))
		{
			if (!load.Value.isDone)
				continue;
			m_loads.Remove(load.Key);
			if (load.Value.error != null)
				load.Key.OnPlayerError();
			else
				load.Key.OnLoaded(load.Value, load.Value.url);
		}
	}

	public void Cancel(Sound sound)
	{
		m_loads.Remove(sound);
	}
}
