using UnityEngine;

/// <summary>
/// NUM_ELEMENTS equals 8 here, the count of real platform types before it.
/// </summary>
public enum PlatformType
{
	EXTRA_LARGE,
	LARGE,
	MEDIUM,
	SMALL,
	SLOPED,
	FALLING,
	TILTING,
	LONG_SLOPED,

	// For counting - Needs to be after all 'real' ones
	NUM_ELEMENTS
}
