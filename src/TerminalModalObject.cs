/*
 * Modal content asset for a terminal, with a localized category plus its position and total within
 * that category, each from 1 to 8. It uses the Terminals worksheet, and updateData returns false.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TerminalModalContent", menuName = "Widget Satchel/Terminal Modal Content")]
public class TerminalModalObject : ModalContentObject
{
	public LocalizedStringObject category;

	[Range(1f, 8f)]
	public int numberInCategory;

	[Range(1f, 8f)]
	public int totalInCategory;

	public override void setWorksheetName()
	{
		base.worksheetName = "Terminals";
	}

	public override bool updateData(bool batchUpdate = false)
	{
		return false;
	}
}
