/*
 * Editor asset that lists localized scriptable objects to update together, along with a data path
 * string and a serialized, hidden int field i.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Update Multiple Objects", menuName = "Widget Satchel/Update Objects")]
public class UpdateData : ScriptableObject
{
	public List<LocalizedScriptableObject> scriptableObjects;

	private string dataPath;

	[SerializeField]
	[HideInInspector]
	private int i;

	public void populateObjects()
	{
	}

	public void searchDirectory(string folder)
	{
	}

	public void updateAllObjects()
	{
	}

	public void updateNextObject()
	{
	}
}
