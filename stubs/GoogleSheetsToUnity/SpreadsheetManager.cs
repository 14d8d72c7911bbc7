// Working replacement for GoogleSheetsToUnity (SpreadsheetManager.Read, GSTU_Search, GstuSpreadSheet, GSTU_Cell): reads a worksheet from a local CSV file instead of the web.
// The file is <RootFolder>/<sheetId>/<worksheet>.csv, RootFolder being Application.dataPath unless set. The first row names the columns,
// the first column names the rows, and sheet[rowName, columnName].value is the cell (a missing row or column reads as "").
// Fields follow RFC 4180: comma-separated, optionally in double quotes, "" for a quote, line breaks allowed inside quotes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace GoogleSheetsToUnity
{
    public class GSTU_Search
    {
        public readonly string sheetId, worksheetName;

        public GSTU_Search(string sheetId, string worksheetName = "Sheet1")
        {
            this.sheetId = sheetId;
            this.worksheetName = worksheetName;
        }
    }

    [Serializable]
    public class GSTU_Cell
    {
        public string value, columnId, rowId;

        public GSTU_Cell(string value, string columnId, string rowId)
        {
            this.value = value;
            this.columnId = columnId;
            this.rowId = rowId;
        }
    }

    [Serializable]
    public class GstuSpreadSheet
    {
        public readonly List<string> columnNames = new List<string>();
        public readonly Dictionary<string, Dictionary<string, GSTU_Cell>> rows = new Dictionary<string, Dictionary<string, GSTU_Cell>>();

        public GstuSpreadSheet(List<List<string>> table)
        {
            if (table.Count == 0)
            {
                return;
            }
            columnNames.AddRange(table[0]);
            for (int r = 1; r < table.Count; r++)
            {
                List<string> fields = table[r];
                if (fields.Count == 0 || fields[0] == "" || rows.ContainsKey(fields[0]))
                {
                    continue;
                }
                Dictionary<string, GSTU_Cell> row = new Dictionary<string, GSTU_Cell>();
                for (int c = 0; c < columnNames.Count; c++)
                {
                    row[columnNames[c]] = new GSTU_Cell(c < fields.Count ? fields[c] : "", columnNames[c], fields[0]);
                }
                rows[fields[0]] = row;
            }
        }

        public GSTU_Cell this[string rowId, string columnId]
        {
            get
            {
                if (rows.TryGetValue(rowId, out Dictionary<string, GSTU_Cell> row) && row.TryGetValue(columnId, out GSTU_Cell cell))
                {
                    return cell;
                }
                return new GSTU_Cell("", columnId, rowId);
            }
        }
    }

    public static class SpreadsheetManager
    {
        public static string RootFolder;

        public static string PathOf(GSTU_Search search) => Path.Combine(RootFolder ?? Application.dataPath, search.sheetId, search.worksheetName + ".csv");

        // Calls back at once with the parsed sheet; logs an error and does not call back if the file is missing.
        public static void Read(GSTU_Search search, Action<GstuSpreadSheet> callback, bool containsMergedCells = false)
        {
            // containsMergedCells is ignored here, while GoogleSheetsToUnity uses it to also
            // request the sheet's merged-cell ranges.
            string path = PathOf(search);
            if (!File.Exists(path))
            {
                Debug.LogError("Spreadsheet not found: " + path);
                return;
            }
            callback?.Invoke(new GstuSpreadSheet(ParseCsv(File.ReadAllText(path))));
        }

        public static List<List<string>> ParseCsv(string text)
        {
            List<List<string>> table = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false, rowHasContent = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"')
                    {
                        field.Append(c);
                    }
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                    rowHasContent = true;
                }
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    rowHasContent = true;
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                    {
                        i++;
                    }
                    if (rowHasContent || field.Length > 0)
                    {
                        row.Add(field.ToString());
                        table.Add(row);
                    }
                    row = new List<string>();
                    field.Clear();
                    rowHasContent = false;
                }
                else
                {
                    field.Append(c);
                    rowHasContent = true;
                }
            }
            if (rowHasContent || field.Length > 0)
            {
                row.Add(field.ToString());
                table.Add(row);
            }
            return table;
        }
    }
}
