/// <summary>
/// Callback type that takes a single bool and returns nothing.
/// </summary>
public delegate void WidgetSatchelBoolEvent(bool value);
