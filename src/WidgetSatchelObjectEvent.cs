/// <summary>
/// Callback type that takes one object argument and returns nothing.
/// </summary>
public delegate void WidgetSatchelObjectEvent(object value);
