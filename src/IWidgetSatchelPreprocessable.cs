/// <summary>
/// Contract with one parameterless void method, preprocessHandler, for implementers to supply.
/// </summary>
public interface IWidgetSatchelPreprocessable
{
	void preprocessHandler();
}
