/// <summary>
/// Toggle callback that receives the new bool state along with a string value.
/// </summary>
public delegate void WidgetSatchelToggleEvent(bool value, string stringValue);
