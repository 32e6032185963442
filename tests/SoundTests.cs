/*
 * Plays sounds of each type through Sound and the game's registers. The tests check volume
 * scaling, the sample data decoded from the sound pack, and the loading of voice, music and
 * cinematic files through the loader. They also check when sounds end and when they are dropped.
 */
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
	[Fact]
	public void SfxFromTheSoundPackAtItsVolumeUntilItEnds()
	{
		game.m_sfxVolume = 5;
		Sound sfx = Host.Play(Sound.TYPE.SFX, "");
		Assert.Contains(sfx, game.m_sfx);
		// A volume setting of 5 becomes a source volume of 0.5.
		Assert.Equal(0.5f, sfx.m_source.volume);
		Assert.Equal(4000, sfx.m_clip.samples);
		// 16-bit: the third sample of a 440 Hz tone at 8000 Hz, 8000 high
		Assert.InRange(sfx.m_clip.data[2], 0.15f, 0.16f);
		Assert.False(sfx.CheckEnd());
		// 4000 samples at 8000 Hz last half a second, so after 0.6 s the effect has ended and left
		// the list.
		Host.Wait(0.6f);
		Assert.True(sfx.CheckEnd());
		Assert.DoesNotContain(sfx, game.m_sfx);
	}

	[Fact]
	public void EightBitSfx()
	{
		Sound sfx = new Sound(Sound.TYPE.SFX) { m_offset = 8000, m_size = 2000, m_samples = 2000, m_frequency = 8000, m_stereo = false, m_is16Bit = false };
		Assert.True(sfx.Play(1.0f));
		Assert.InRange(sfx.m_clip.data[2], 0.49f, 0.5f);
	}

	[Fact]
	public void VoiceMusicAndCinematicFilesThroughTheLoader()
	{
		Sound voice = Host.Play(Sound.TYPE.VOICE, "1");
		Sound music = Host.Play(Sound.TYPE.MUSIC, "theme", true);
		Sound cinematic = Host.Play(Sound.TYPE.CINEMATIC, "intro");
		// Files load through the loader, so the voice register fills only after a frame.
		Assert.Null(game.m_voice);
		Host.Frame();
		Assert.Same(voice, game.m_voice);
		Assert.Same(music, game.m_music);
		Assert.True(cinematic.IsPlaying());
		Assert.EndsWith("Voices/1.wav", voice.m_uri);
		Assert.Equal(1.0f, voice.m_clip.length);
		Host.Wait(2.5f);
		Assert.True(voice.CheckEnd());
		Assert.Null(game.m_voice);
		// a looping sound does not end
		Assert.False(music.CheckEnd());
		music.Stop();
		Assert.Null(game.m_music);
	}

	[Fact]
	public void MissingOrCancelledFilesNeverLoad()
	{
		Sound missing = Host.Play(Sound.TYPE.VOICE, "9");
		Sound cancelled = Host.Play(Sound.TYPE.MUSIC, "theme");
		// Stopping before the first frame cancels the load, and the missing voice file never loads
		// either.
		cancelled.Stop();
		Host.Frame();
		Assert.False(missing.IsLoaded());
		Assert.False(cancelled.IsLoaded());
		Assert.Empty(G.audioLoader.m_loads);
	}

	[Fact]
	public void VolumeZeroPlaysNothing()
	{
		game.m_musicVolume = 0;
		game.m_sfxVolume = 0;
		// At volume 0, Play returns false and registers nothing.
		Assert.False(new Sound(Sound.TYPE.MUSIC) { m_fileName = "theme" }.Play(1.0f));
		Assert.False(new Sound(Sound.TYPE.SFX).Play(1.0f));
		Host.Frame();
		Assert.Null(game.m_music);
		Assert.Empty(game.m_sfx);
	}
}
