/// <summary>
/// Scene ids in build order; the default value 0 is splashScreen, and NONE is 21.
/// </summary>
public enum WidgetSatchelScene
{
	splashScreen,
	titleScreen,
	statsScreen,
	creditsScreen,
	level0,
	level1,
	level2,
	level3,
	level4,
	level5,
	levelShuttlebay,
	levelOperationsDeck,
	cutscene1,
	cutscene2,
	cutscene3,
	cutscene4,
	cutscene5,
	cutscene6,
	cutscene7,
	cutscene8,
	LAB,
	NONE
}
