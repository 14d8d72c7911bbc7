/// <summary>
/// Modal kinds are NORMAL 0, the default, and TERMINAL 1.
/// </summary>
public enum ModalType
{
	NORMAL,
	TERMINAL
}
