/// <summary>
/// Effect, pack group, profile, shader, quality and subtitle mode enumerations; in EFFECT and
/// SHADER, COUNT equals the number of entries before it (2 and 7).
/// </summary>
public enum EFFECT : int
{
	COLORFILTER,
	GRAYSCALE,
	COUNT,
};

public enum PACKGROUP : int
{
	OBJ,
	SCN,
	FLY,
};

public enum PROFILE : int
{
	NONE = 0,
	NEUTRAL,
	ANGRY,
	ARROGANT,
	CALM,
	HYSTERIC,
	MODEST,
	NERVOUS,
	PROUD,
	SHY,
};

public enum SHADER : int
{
	ALPHAPRE,
	ALPHAPOST,
	COLORFILTER,
	FADE,
	GRAYSCALE,
	OPAQUE,
	TEXT,
	COUNT,
}

public enum QUALITY : int
{
	HIGH,
	LOW,
};

public enum SUBTITLE
{
	NONE = 0,
	SLOW,
	FAST,
	MANUAL,
};
