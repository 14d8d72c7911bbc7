/*
 * Base scriptable object that holds a CSV text asset and an overridable updateFromCSV hook.
 */
using UnityEngine;

public class WidgetSatchelScriptableObject : ScriptableObject
{
	public TextAsset csvText;

	public virtual void updateFromCSV()
	{
		Debug.Log("Function not defined yet!");
	}
}
