/// <summary>
/// Chooses whether a camera target is added (0) or removed (1).
/// </summary>
public enum PC2DAddOrRemoveCameraTarget
{
	Add,
	Remove
}
