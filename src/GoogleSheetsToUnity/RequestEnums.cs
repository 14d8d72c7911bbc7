/*
 * Google Sheets request options: how input is parsed, how values are rendered, and row-or-column
 * major order.
 */
namespace GoogleSheetsToUnity
{
    public enum ValueInputOption
    {
        RAW,
        USER_ENTERED
    }

    public enum ValueRenderOption
    {
        UnformattedValue,
        FormattedValue,
        Formula
    }

    public enum Dimension
    {
        Rows,
        Columns
    }
}
