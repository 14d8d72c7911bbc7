/*
 * Declares a callback type that receives one loaded GstuSpreadSheet and returns nothing.
 */
using GoogleSheetsToUnity;

public delegate void OnSpreedSheetLoaded(GstuSpreadSheet sheet);
