using System.Collections.Generic;

/// <summary>
/// What BlockController.getBlockStats counts in one block: widgets by value and the collectables
/// with their positions.
/// </summary>
[System.Serializable]
public class BlockStats
{
	public string blockName;
	public int widgetObjectCount;
	public int widgets01;
	public int widgets03;
	public int widgets05;
	public int widgets10;
	public int widgets20;
	public int widgets50;
	public int totalWidgetsValue;
	public int siblingIndex;
	public List<CollectableStat> socks = new List<CollectableStat>();
	public List<CollectableStat> trinkets = new List<CollectableStat>();
	public List<CollectableStat> terminals = new List<CollectableStat>();
}
