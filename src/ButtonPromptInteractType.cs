/// <summary>
/// A button prompt is either pressed (0) or held (1).
/// </summary>
public enum ButtonPromptInteractType
{
	PRESS,
	HOLD
}
