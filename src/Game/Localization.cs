/*
 * Loads the game's fixed interface terms from an asset once and builds subtitle timing multipliers
 * for each voice pack. Init fills the static terms and the two multiplier arrays, with one entry
 * per element of G.game.m_voicePacks. GetSentenceDisplayTime reads these arrays through
 * G.game.m_voicePackID, so Init must run before it.
 */
using System.Collections.Generic;

public static class Localization
{
	public static Term hideSubtitlesText;
	public static Term showSubtitlesText;
	public static Term automaticReadingText;
	public static Term enableScreenEffectsText;
	public static Term disableScreenEffectsText;
	public static Term okay;
	public static Term cancel;
	public static Term yes;
	public static Term no;
	public static Term loading;
	public static Term saving;
	public static Term autosaving;
	public static Term autosaved;
	public static Term expertMode;
	public static Term dictaphone;
	public static Term dictaphoneFile;
	public static Term fast;
	public static Term normal;
	public static Term slow;
	public static Term goal;
	public static Term gui;
	public static Term debug;
	public static Term debugLogsTxt;
	public static Term music;
	public static Term voices;
	public static Term manualRotate;
	public static Term quitGameText;
	public static Term musicChanged;
	public static Term puzzleNotSolved;
	public static Term solutionText;
	public static Term abortGameText;
	public static Term defaultText;
	public static Term loadText;
	public static Term saveText;

	// Speed subtitles function ==> multipliers defined here
	// Edit for speed balance if needed
	public static float[] fMulFast;
	public static float[] fMulNormal;

	public static void Init(Asset asset)
	{
		// Permit to not load again the same wroten asset
		if (!m_loaded)
		{
			// The flag is set before loading, so any later Init call skips everything, even when
			// it is given a different asset.
			m_loaded = true;
			// The fields are filled by 34 Get calls in this fixed order, and reordering these
			// lines changes which result each field receives.
			hideSubtitlesText = asset.Get();
			showSubtitlesText = asset.Get();
			automaticReadingText = asset.Get();
			enableScreenEffectsText = asset.Get();
			disableScreenEffectsText = asset.Get();
			okay = asset.Get();
			cancel = asset.Get();
			yes = asset.Get();
			no = asset.Get();
			loading = asset.Get();
			saving = asset.Get();
			autosaving = asset.Get();
			autosaved = asset.Get();
			expertMode = asset.Get();
			dictaphone = asset.Get();
			dictaphoneFile = asset.Get();
			fast = asset.Get();
			normal = asset.Get();
			slow = asset.Get();
			goal = asset.Get();
			gui = asset.Get();
			debug = asset.Get();
			debugLogsTxt = asset.Get();
			music = asset.Get();
			voices = asset.Get();
			manualRotate = asset.Get();
			quitGameText = asset.Get();
			musicChanged = asset.Get();
			puzzleNotSolved = asset.Get();
			solutionText = asset.Get();
			abortGameText = asset.Get();
			defaultText = asset.Get();
			loadText = asset.Get();
			saveText = asset.Get();

			// Both arrays are sized from the voice pack list so that m_voicePackID indexes the
			// same pack here.
			fMulFast = new float[G.game.m_voicePacks.Length];
			fMulNormal = new float[G.game.m_voicePacks.Length];

			for (int i = 0 ; i < G.game.m_voicePacks.Length ; ++i)
			{
				// Matching ignores case, and any language other than french gets the same values
				// as english.
				switch (G.game.m_voicePacks[i].ToLower())
				{
					case "french":
						fMulFast[i] = 0.42f;
						fMulNormal[i] = 0.38f;
						break;
					case "english":
						fMulFast[i] = 0.44f;
						fMulNormal[i] = 0.40f;
						break;
					default:
						fMulFast[i] = 0.44f;
						fMulNormal[i] = 0.40f;
						break;
				}
			}
		}
	}

	public static float GetSentenceDisplayTime(int wordCount)
	{
		float time = 0;

		SUBTITLE speed = G.game.m_speedSubtitles;
		// SLOW reads fMulFast and FAST reads fMulNormal for the current voice pack, and the
		// multiplier is scaled by the word count.
		switch (speed)
		{
			case SUBTITLE.SLOW: time = wordCount * fMulFast[G.game.m_voicePackID]; break;
			case SUBTITLE.FAST: time = wordCount * fMulNormal[G.game.m_voicePackID]; break;
			case SUBTITLE.MANUAL: time = 0; break;
			case SUBTITLE.NONE: time = 0.5f; break;
		}

		// Every speed except NONE gets a 2 second floor. For example, 3 words at 0.40 gives 1.2,
		// which is raised to 2.0, while 10 words gives 4.0.
		if (speed != SUBTITLE.NONE)
		  if (time < 2.0f)
			  time = 2.0f;
		// MANUAL becomes -1 after the floor is applied, so it never returns 2.0, while NONE keeps
		// 0.5.
		if (speed == SUBTITLE.MANUAL)
		  time = -1.0f;
		return time;
	}

	static Dictionary<string, int> termIndices;
	static bool m_loaded = false;
}
