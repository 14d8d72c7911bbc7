/// <summary>
/// Each value is the vertical pixel count of that resolution, for example FHD = 1080.
/// </summary>
public enum WidgetSatchelScreenResolution
{
	SD = 480,
	qHD = 540,
	HD = 720,
	WXGA = 900,
	FHD = 1080,
	WQHD = 1440,
	UHD = 2160
}
