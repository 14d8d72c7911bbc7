/// <summary>
/// Feat callback where awardImmediately is false whenever an invocation leaves it out.
/// </summary>
public delegate void WidgetSatchelFeatEvent(FeatObject feat, bool awardImmediately = false);
