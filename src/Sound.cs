/*
 * Wraps one sound effect, voice line, music track or cinematic clip and its Unity AudioSource.
 * Play stops earlier playback, skips the type when its global volume is zero, then either decodes
 * raw PCM from the shared SFX asset and calls OnLoaded itself, or hands a file path to
 * G.audioLoader. OnLoaded attaches an AudioSource to the "Audio" object, starts it and registers
 * the sound in G.game, and Stop undoes both.
 */
using UnityEngine;

public class Sound
{
	public enum TYPE : int
	{
		SFX = 0,
		VOICE,
		MUSIC,
		CINEMATIC,
	}
	public Sound.TYPE m_type;
	public string m_fileName = string.Empty; // file name
	public bool m_loop;
	public string m_uri = string.Empty; // result uri
	public AudioSource m_source;
	public AudioClip m_clip;
	public float m_volume = 1.0f;
	public int m_frequency = 44100;
	public int m_offset; // file offset
	public int m_size; // file size
	public int m_samples; // num sample
	public bool m_stereo = true;
	public bool m_is16Bit = true;
	public int m_blockAlign = 4;
	public int m_channels = 2;

	public Sound(Sound.TYPE type)
	{
		m_type = type;
	}

	/// <summary>
	/// An unloaded sound counts as ended, and a looping sound that is not playing does not. A
	/// finished one-shot is stopped, which frees its source, before true is returned.
	/// </summary>
	public bool CheckEnd()
	{
		// returns if the sound ended
		if (! IsLoaded()) {
			return true;
		}
		bool done = ! IsPlaying();

		if (done) {
			if (m_loop) {
				return false;
			}
			Stop();
			return true;
		}

		return false;
	}

	// 読み込まれているか
	public bool IsLoaded()
	{
		return m_source != null;
	}

	public bool Play(float volume)
	{
		// Stopping first cancels any pending load and frees the old source, so OnLoaded's m_source
		// check does not reject this playback.
		Stop();
		switch (m_type) {
		case Sound.TYPE.SFX:
		{
			if (G.game.m_sfxVolume == 0.0f) {
				return false; // no error
			}
			Asset asset = G.OpenAsset(G.sfxFile);
			if (asset == null) {
				return false;
			}
			asset.Seek(m_offset);
			byte[] buf = asset.ReadBytes(m_size);
			asset.Close();
			int ch = m_stereo ? 2 : 1;
			m_clip = AudioClip.Create(string.Empty, m_samples, ch, m_frequency, false);

			float[] data = new float[m_samples * ch];
			if (m_is16Bit) {
				int di = 0, si = 0;
				while (di < m_size - 1) {
					// The high byte is cast to short so it sign-extends: bytes 0x00,0x80 give
					// -32768, which maps to -1, and bytes 0xFF,0x7F give 32767, which maps to 1.
					int w = buf[di] | (short)(buf[di + 1] << 8);
					data[si++] = (w + 32768) / 65535.0f * 2.0f - 1.0f;
					di += 2;
				}
			} else {
				for (int i = 0; i < m_size; i++) {
					// Unsigned 8-bit samples: 0 maps to -1 and 255 maps to 1.
					data[i] = buf[i] / 255.0f * 2.0f - 1.0f;
				}
			}
			m_clip.SetData(data, 0);

			// save
			m_volume = volume;
			// OnLoaded applies the m_volume stored above once it has created the source.
			OnLoaded(null, string.Empty);
			break;
		}
		case Sound.TYPE.VOICE:
		{
			if (G.game.m_voiceVolume == 0.0f) {
				return false; // no error
			}
			m_volume = volume;
			string fileName = G.voicePath + m_fileName + G.audioExt;
			// Play returns true as soon as the request is issued, and playback starts only when
			// OnLoaded runs.
			G.audioLoader.OpenAudioFile(this, fileName);
			break;
		}
		case Sound.TYPE.MUSIC:
		{
			if (G.game.m_musicVolume == 0.0f) {
				return false; // no error
			}
			m_volume = volume;
			string fileName = G.musicPath + m_fileName + G.audioExt;
			G.audioLoader.OpenAudioFile(this, fileName);
			break;
		}
		case Sound.TYPE.CINEMATIC:
		{
			if (G.game.m_voiceVolume == 0.0f) {
				return false; // no error
			}
			m_volume = volume;
			string fileName = G.cinematicPath + m_fileName + G.audioExt;
			G.audioLoader.OpenAudioFile(this, fileName);
			break;
		}
		}
		return true;
	}

	public bool OnLoaded(WWW www, string path)
	{
		if (m_source != null) {
			return false;
		}

		// www が無い場合はSFXの再生
		if (www != null) {
			// load audio
			bool stream = (m_type == Sound.TYPE.MUSIC ||
				m_type == Sound.TYPE.CINEMATIC ||
				m_type == Sound.TYPE.VOICE);
			// File-based types get a streamed clip, while SFX arrive with www null and keep the
			// clip built in Play.
			m_clip = www.GetAudioClip(false, stream);
			m_uri = path;
		}

		// play audio
		m_source = GameObject.Find("Audio").AddComponent<AudioSource>();
		m_source.loop = m_loop;
		m_source.spatialBlend = 0.0f;
		m_source.clip = m_clip;
		SetVolume(m_volume);
		m_source.Play();

		// CINEMATIC has no slot in G.game, so it is neither registered here nor cleared in Stop.
		switch (m_type) {
		case Sound.TYPE.SFX:
			G.game.m_sfx.Add(this);
			break;
		case Sound.TYPE.VOICE:
			G.game.m_voice = this;
			break;
		case Sound.TYPE.MUSIC:
			G.game.m_music = this;
			break;
		}
		return true;
	}

	public void OnPlayerError()
	{
		Debug.Log("Sound: PostPlayerError " + m_fileName);
	}

	public void OnPlayerEnd()
	{
	}

	public void Stop()
	{
		G.audioLoader.Cancel(this);
		switch (m_type) {
		case Sound.TYPE.SFX:
			G.game.m_sfx.Remove(this);
			break;
		case Sound.TYPE.VOICE:
			G.game.m_voice = null;
			break;
		case Sound.TYPE.MUSIC:
			G.game.m_music = null;
			break;
		}
		if (m_source != null) {
			m_source.Stop();
			G.SafeDestroy(m_source);
			m_source = null; // KILL
		}
		m_volume = 1.0f;
	}

	public bool IsPlaying()
	{
		if (! IsLoaded()) {
			return false;
		}
		return m_source.isPlaying;
	}

	// 音量設定（0〜10）
	public void SetVolume(int volume)
	{
		// Maps the 0..10 scale directly, so 7 becomes 0.7, ignoring the global type volume and
		// leaving m_volume unchanged.
		if (m_source != null) {
			m_source.volume = volume / 10.0f;
		}
	}

	public void SetVolume(float volume)
	{
		// The type's global 0..10 setting is scaled to 0..1 and multiplied by the per-sound
		// factor, so music at 7 with a factor of 0.5 gives 0.35. Without a source, not even
		// m_volume is updated.
		if (m_source != null) {
			m_volume = volume;
			switch (m_type) {
			case Sound.TYPE.SFX:
				m_source.volume = G.game.m_sfxVolume / 10.0f * volume;
				break;
			case Sound.TYPE.VOICE:
				m_source.volume = G.game.m_voiceVolume / 10.0f * volume;
				break;
			case Sound.TYPE.MUSIC:
				m_source.volume = G.game.m_musicVolume / 10.0f * volume;
				break;
			case Sound.TYPE.CINEMATIC:
				m_source.volume = G.game.m_voiceVolume / 10.0f * volume;
				break;
			}
		}
	}

	public float GetVolume()
	{
		return m_volume;
	}
}
