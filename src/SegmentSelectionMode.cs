/// <summary>
/// Segments are chosen by RoundRobin 0 or by Random 1.
/// </summary>
public enum SegmentSelectionMode
{
	RoundRobin,
	Random
}
