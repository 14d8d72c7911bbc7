/// <summary>
/// A sock, trinket or terminal in a block: its name and world x position.
/// </summary>
[System.Serializable]
public class CollectableStat
{
	public string name;
	public float x;

	public CollectableStat(string _name, float _x)
	{
		this.name = _name;
		this.x = _x;
	}
}
