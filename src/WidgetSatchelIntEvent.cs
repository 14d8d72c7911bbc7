/// <summary>
/// Callback type that takes a single int and returns nothing.
/// </summary>
public delegate void WidgetSatchelIntEvent(int value);
