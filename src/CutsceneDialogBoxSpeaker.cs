/// <summary>
/// Six cutscene dialog speakers; Key is 0 and None sits at 4.
/// </summary>
public enum CutsceneDialogBoxSpeaker
{
	Key,
	Maggie,
	Jef,
	Aunti,
	None,
	Comms
}
