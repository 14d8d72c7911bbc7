/// <summary>
/// Holds four border art controllers set in the inspector, plus a level the inspector limits to
/// 1–5.
/// </summary>
public class FabricatorLevelChooser : UnityEngine.MonoBehaviour
{
    public LevelArtController leftBorderTop;
    public LevelArtController leftBorderBottom;
    public LevelArtController rightBorderTop;
    public LevelArtController rightBorderBottom;
    [UnityEngine.Range(1f, 5f)]
    public int level = 1;
}
