/*
 * Holds the color and level settings for a gear. Its preprocessing hook does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class JunkGearController : MonoBehaviour, IWidgetSatchelPreprocessable
{
	private List<Color32> colors = new List<Color32>();
	private Color32 gearColor;
	[SerializeField]
	private bool manualColor;
	[SerializeField]
	private Color inspectorColor;
	[SerializeField]
	private bool manualLevel;
	[SerializeField]
	private string level;
	public void preprocessHandler()
	{
	}
}
