/// <summary>
/// Snapshots run from _current at 0 through _level1 to _level5 to _complete at 6.
/// </summary>
public enum GameDataSnapshot
{
	_current,
	_level1,
	_level2,
	_level3,
	_level4,
	_level5,
	_complete
}
