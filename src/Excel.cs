/*
 * Keeps ClosedXML workbooks open in a static cache keyed by full path, so every Excel instance for
 * the same file shares one in-memory workbook and its unsaved changes. A caller constructs an
 * instance and applies SetSettings, then clears, reads or writes cells and conditional formats,
 * and finally calls Save and Close, which act only when their settings are true. GoLive watches
 * the file on disk. Reload, run from a timer thread, ignores changes whose write time Save
 * recorded; otherwise it drops the cached workbook and re-solves the component, so the next
 * construction reads the new file. An empty path reuses the workbook opened last.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using ClosedXML.Excel;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace CORE.Toolbox.Grasshopper
{
    // A worksheet of a workbook that stays open in memory, as in a running spreadsheet program, until closed
    public class Excel
    {
        public enum Conditions
        {
            Equal,
            NotEqual,
            Greater,
            GreaterOrEqual,
            Less,
            LessOrEqual
        }

        /// <summary>
        /// Shared by all instances and guarded by locking this dictionary; an entry stays until
        /// Close or Reload removes it.
        /// </summary>
        static readonly Dictionary<string, XLWorkbook> openWorkbooks = new Dictionary<string, XLWorkbook>();
        /// <summary>
        /// The last write time, in UTC, of each file as Save left it, so Reload can tell its own
        /// saves from outside changes.
        /// </summary>
        static readonly Dictionary<string, DateTime> knownWrites = new Dictionary<string, DateTime>();
        /// <summary>
        /// Holds at most one watcher per component; GoLive replaces it when the component moves to
        /// another file.
        /// </summary>
        static readonly Dictionary<GH_Component, FileSystemWatcher> watchers = new Dictionary<GH_Component, FileSystemWatcher>();
        /// <summary>
        /// Empty when nothing is open; the constructor sets it, and Close clears it when it names
        /// the closed file.
        /// </summary>
        static string lastPath = string.Empty;

        readonly string path;
        readonly XLWorkbook workbook;
        readonly IXLWorksheet worksheet;
        /// <summary>
        /// All false until SetSettings turns them on, so by default Clear, Save and Close do
        /// nothing.
        /// </summary>
        bool clearValues, clearFormatting, save, close;

        // No path takes the workbook left open; a path takes its open copy, else the file, else a new workbook
        public Excel(string path, string worksheet)
        {
            lock (openWorkbooks)
            {
                // With no path and nothing opened before, the key is empty and a new workbook is
                // cached under it; Save and GoLive then do nothing.
                this.path = string.IsNullOrEmpty(path) ? lastPath : Path.GetFullPath(path);
                if (!openWorkbooks.TryGetValue(this.path, out workbook))
                {
                    workbook = File.Exists(this.path) ? new XLWorkbook(this.path) : new XLWorkbook();
                    openWorkbooks[this.path] = workbook;
                }
                lastPath = this.path;
            }

            // An empty name picks the first sheet, adding one to an empty workbook; a number picks
            // a sheet by ClosedXML's 1-based position; any other text picks or adds the sheet of
            // that name.
            if (string.IsNullOrEmpty(worksheet))
                this.worksheet = workbook.Worksheets.FirstOrDefault() ?? workbook.AddWorksheet();
            else if (int.TryParse(worksheet, out int index))
                this.worksheet = workbook.Worksheet(index);
            else if (!workbook.TryGetWorksheet(worksheet, out this.worksheet))
                this.worksheet = workbook.AddWorksheet(worksheet);
        }

        // Reads the text GH_ExcelSettings writes, such as clearValues:true,clearFormatting:false,save:true,close:false
        public void SetSettings(string settings)
        {
            // Pairs that are malformed or not true/false are skipped, unknown keys are ignored,
            // and a repeated key keeps its last value.
            foreach (string setting in settings.Split(','))
            {
                string[] pair = setting.Split(':');
                if (pair.Length != 2 || !bool.TryParse(pair[1].Trim(), out bool value)) continue;

                switch (pair[0].Trim())
                {
                    case "clearValues": clearValues = value; break;
                    case "clearFormatting": clearFormatting = value; break;
                    case "save": save = value; break;
                    case "close": close = value; break;
                }
            }
        }

        public void Clear()
        {
            // Values and formats are cleared separately, so either one can be kept.
            if (clearValues) worksheet.Clear(XLClearOptions.Contents);
            if (clearFormatting) worksheet.Clear(XLClearOptions.AllFormats);
        }

        public void Save()
        {
            if (!save || path == string.Empty) return;

            // The save and its recorded time are taken under the same lock Reload uses, so the
            // watcher event of this save sees a matching time and is ignored.
            lock (knownWrites)
            {
                workbook.SaveAs(path);
                knownWrites[path] = File.GetLastWriteTimeUtc(path);
            }
        }

        public void Close()
        {
            if (!close) return;

            lock (openWorkbooks)
            {
                // Removing the entry makes the next constructor for this path read the file again.
                openWorkbooks.Remove(path);
                // Clearing lastPath keeps an empty path from reaching the disposed workbook.
                if (lastPath == path) lastPath = string.Empty;
            }
            workbook.Dispose();
        }

        // The range, or the used range, a branch per row with the columns as items
        public GH_Structure<GH_String> GetData(string range)
        {
            GH_Structure<GH_String> data = new GH_Structure<GH_String>();
            // An empty range means the used range, which is null on an empty sheet and then gives
            // an empty tree.
            IXLRange cells = Range(range);
            if (cells == null) return data;

            for (int row = 1; row <= cells.RowCount(); row++)
            {
                // Row r goes to path {r-1}, as invariant-culture formatted text; A1:B2 gives {0}
                // holding A1 and B1, and {1} holding A2 and B2.
                GH_Path path = new GH_Path(row - 1);
                for (int column = 1; column <= cells.ColumnCount(); column++)
                    data.Append(new GH_String(cells.Cell(row, column).GetFormattedString(CultureInfo.InvariantCulture)), path);
            }
            return data;
        }

        public string SetData(List<List<GH_String>> data, string start)
        {
            // Null items are written as empty cells.
            return Write(data.Select(row => row.Select(item => item?.Value)), start);
        }

        public string SetData(List<Attribute> attributes, string start)
        {
            // The first row written is the header of attribute keys.
            return Write(attributes.ToTable(), start);
        }

        // Text that reads as a number is written as a number; returns the bottom-right cell's address
        string Write(IEnumerable<IEnumerable<string>> rows, string start)
        {
            // Starting at B2, rows [a, 1] and [b] fill B2, C2 and B3 and return C3. The value 1
            // becomes a number, while 1,5 stays text because the Float style accepts no group
            // separators. With no rows, the start address is returned.
            IXLCell first = worksheet.Cell(start);
            int lastRow = first.Address.RowNumber;
            int lastColumn = first.Address.ColumnNumber;

            int r = 0;
            foreach (IEnumerable<string> row in rows)
            {
                int c = 0;
                foreach (string text in row)
                {
                    IXLCell cell = worksheet.Cell(first.Address.RowNumber + r, first.Address.ColumnNumber + c);
                    if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                        cell.Value = number;
                    else
                        cell.Value = text ?? string.Empty;
                    lastColumn = Math.Max(lastColumn, cell.Address.ColumnNumber);
                    c++;
                }
                lastRow = first.Address.RowNumber + r;
                r++;
            }
            return worksheet.Cell(lastRow, lastColumn).Address.ToString();
        }

        public string SetConditionalValue(string range, Conditions condition, string value, Color color)
        {
            IXLRange cells = Range(range);
            // Each call adds a new conditional format, so repeated calls stack formats on the same
            // range.
            IXLConditionalFormat format = cells.AddConditionalFormat();
            IXLStyle style;
            switch (condition)
            {
                case Conditions.Equal: style = format.WhenEquals(value); break;
                case Conditions.NotEqual: style = format.WhenNotEquals(value); break;
                case Conditions.Greater: style = format.WhenGreaterThan(value); break;
                case Conditions.GreaterOrEqual: style = format.WhenEqualOrGreaterThan(value); break;
                case Conditions.Less: style = format.WhenLessThan(value); break;
                // The default branch covers LessOrEqual.
                default: style = format.WhenEqualOrLessThan(value); break;
            }
            style.Fill.SetBackgroundColor(XLColor.FromColor(color));
            return cells.RangeAddress.ToString();
        }

        public void ClearConditions(string range)
        {
            IXLRange cells = Range(range);
            // Every format whose ranges touch the given range is removed whole, including any
            // parts that lie outside it.
            worksheet.ConditionalFormats.Remove(format => format.Ranges.Any(r => r.Intersects(cells)));
        }

        IXLRange Range(string range)
        {
            return string.IsNullOrEmpty(range) ? worksheet.RangeUsed() : worksheet.Range(range);
        }

        // A change to the workbook's file, other than a save of this class, reopens it and solves the component again
        public void GoLive(GH_Component component)
        {
            // Only files with a known path are watched.
            if (path == string.Empty) return;

            lock (watchers)
            {
                if (watchers.TryGetValue(component, out FileSystemWatcher existing))
                {
                    // Watching the same file again keeps the existing watcher; a different file
                    // replaces it.
                    if (Path.Combine(existing.Path, existing.Filter) == path) return;
                    existing.Dispose();
                }

                string watched = path;
                // Every Changed or Created event restarts a one-shot 500 ms timer, so a burst of
                // events from one write triggers a single reload, half a second after the last
                // event.
                Timer settle = new Timer(_ => Reload(watched, component));
                FileSystemWatcher watcher = new FileSystemWatcher(Path.GetDirectoryName(path), Path.GetFileName(path));
                watcher.Changed += (sender, e) => settle.Change(500, Timeout.Infinite);
                watcher.Created += (sender, e) => settle.Change(500, Timeout.Infinite);
                watcher.EnableRaisingEvents = true;
                watchers[component] = watcher;
            }
        }

        static void Reload(string path, GH_Component component)
        {
            lock (knownWrites)
            {
                DateTime written = File.GetLastWriteTimeUtc(path);
                // A matching time means the change came from Save.
                if (knownWrites.TryGetValue(path, out DateTime known) && known == written) return;
                knownWrites[path] = written;
            }

            lock (openWorkbooks)
            {
                // The stale workbook is dropped rather than reloaded; the next constructor for
                // this path reads the file.
                if (openWorkbooks.TryGetValue(path, out XLWorkbook stale))
                {
                    openWorkbooks.Remove(path);
                    stale.Dispose();
                }
            }
            // This re-solve runs on the timer's thread.
            component.ExpireSolution(true);
        }
    }
}
