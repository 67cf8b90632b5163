/// <summary>
/// Numbering starts at 1, so zero names no size; referencing TABLET_BANNER draws an obsolete
/// warning.
/// </summary>
public enum IronSourceBannerSize
{
	/// <summary>
	/// Banner Size 320 * 50 (Default)
	/// </summary>
	BANNER = 1,

	/// <summary>
	/// Banner Size 320 * 90
	/// </summary>
	LARGE_BANNER = 2,

	/// <summary>
	/// Banner Size 300 * 250
	/// </summary>
	RECTANGLE_BANNER = 3,

	/// <summary>
	/// Banner Size 728 * 90 
	/// For Tablets advised to use until IOS9.
	/// This param is also available on Android devices.
	/// </summary>
	[System.Obsolete]
	TABLET_BANNER = 4,

	/// <summary>
	/// Smart Banner
	/// </summary>
	SMART_BANNER = 5,
}
