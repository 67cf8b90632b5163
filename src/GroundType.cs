using UnityEngine;

/// <summary>
/// NUM_ELEMENTS equals 3, one for each ground type above it.
/// </summary>
public enum groundType
{
	NORMAL,
	FALLING,
	TIPPING,

	// For counting - Needs to be after all 'real' ones
	NUM_ELEMENTS
}
