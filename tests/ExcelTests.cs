/*
 * Writes, reads and formats .xlsx files through the Excel components, each test in its own
 * temporary folder, and checks the results with ClosedXML. Every run passes options text in the
 * form GH_ExcelSettings produces and sets _S, except where a test shows that nothing happens
 * without it. The live-read test subclasses GH_ExcelRead to count its solves and then rewrites the
 * workbook from outside the component.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using ClosedXML.Excel;
using CORE.Toolbox.Grasshopper.Components;
using CORE.Toolbox.Grasshopper.Components.Attributes;
using Grasshopper.Kernel;
using Xunit;
using static CORE.Toolbox.Tests.Host;

namespace CORE.Toolbox.Tests
{
    public class ExcelTests
    {
        /// <summary>
        /// These are comma-separated name:value options. Other tests change one option by replacing
        /// its text.
        /// </summary>
        const string Save = "clearValues:false,clearFormatting:false,save:true,close:true";

        static string Workbook() { return Path.Combine(TempDir(), "book.xlsx"); }

        /// <summary>
        /// Each string array becomes one branch of a tree, on paths {0}, {1} and so on, so each row
        /// of the grid is one branch.
        /// </summary>
        static object Grid(params string[][] rows) { return Tree(rows.Select(r => r.Cast<object>().ToArray()).ToArray()); }

        [Fact]
        public void Excel_settings_writes_the_text_that_the_excel_components_read()
        {
            // With V and S set, clearValues and save are true and the other two options are false.
            var settings = Run(new GH_ExcelSettings(), ("V", true), ("S", true));
            Assert.Equal(new object[] { "clearValues:true,clearFormatting:false,save:true,close:false" }, settings.Out("O"));
        }

        [Fact]
        public void Write_classic_puts_the_grid_from_the_start_cell_and_saves_numbers_as_numbers()
        {
            var path = Workbook();
            // Without _S nothing is written: there is no range and no workbook file.
            Assert.Empty(Run(new GH_ExcelWriteClassic(), ("Wb", path), ("D", Grid(new[] { "1" })), ("O", Save)).Out("R"));
            Assert.False(File.Exists(path));

            // Two rows of three values starting at B2 fill columns B to D of rows 2 and 3, so the
            // range is B2:D3. Text that parses as a number, such as 1.5, is stored as a number.
            var write = Run(new GH_ExcelWriteClassic(), ("Wb", path), ("Ws", "Data"), ("D", Grid(new[] { "1.5", "x", "3" }, new[] { "4", "y", "6" })), ("A", "B2"), ("O", Save), ("_S", true));
            Assert.Equal(new object[] { "B2:D3" }, write.Out("R"));
            using (var book = new XLWorkbook(path))
            {
                var sheet = book.Worksheet("Data");
                Assert.Equal(1.5, sheet.Cell("B2").Value.GetNumber());
                Assert.Equal("y", sheet.Cell("C3").Value.GetText());
            }
        }

        [Fact]
        public void Write_puts_a_header_row_then_a_row_per_attribute()
        {
            var path = Workbook();
            var attributes = new[] { ("a", "1"), ("b", "2") }.Select(p => Run(new GH_AssembleAttributes(), ("N", p.Item1), ("L", "walls"), ("K", new[] { "cost" }), ("V", new[] { p.Item2 })).Out("A").Single()).ToList();
            var write = Run(new GH_ExcelWrite(), ("Wb", path), ("D", attributes), ("O", Save), ("_S", true));
            // A header row plus one row per attribute gives three rows. Name, Layer and the single
            // key cost give three columns, so the range is A1:C3.
            Assert.Equal(new object[] { "A1:C3" }, write.Out("R"));

            // Branch 0 of D is the header row and branch 2 is the second attribute.
            var read = Run(new GH_ExcelRead(), ("Wb", path), ("Ws", "1"), ("O", Save), ("_S", true));
            Assert.Equal(new object[] { "Name", "Layer", "cost" }, read.Out("D", 0).Select(s => s.ToString()));
            Assert.Equal(new object[] { "b", "walls", "2" }, read.Out("D", 2).Select(s => s.ToString()));
        }

        [Fact]
        public void Read_gives_a_branch_per_row_of_the_range_or_the_used_range()
        {
            var path = Workbook();
            // A three-by-two grid written from C3 fills C3:D5.
            Run(new GH_ExcelWriteClassic(), ("Wb", path), ("D", Grid(new[] { "a", "b" }, new[] { "c", "d" }, new[] { "e", "f" })), ("A", "C3"), ("O", Save), ("_S", true));

            // With no range given, the used range is read, one branch per row, so branch 1 is row
            // 4.
            var used = Run(new GH_ExcelRead(), ("Wb", path), ("O", Save), ("_S", true));
            Assert.Equal(3, used.Output("D").Paths.Count);
            Assert.Equal(new object[] { "c", "d" }, used.Out("D", 1).Select(s => s.ToString()));

            var range = Run(new GH_ExcelRead(), ("Wb", path), ("R", "D4:D5"), ("O", Save), ("_S", true));
            // A one-column range over two rows gives d and f, flattened here across branches.
            Assert.Equal(new object[] { "d", "f" }, range.Out("D").Select(s => s.ToString()));
        }

        [Fact]
        public void Clear_settings_remove_values_or_conditional_formatting_before_writing()
        {
            var path = Workbook();
            Run(new GH_ExcelWriteClassic(), ("Wb", path), ("D", Grid(new[] { "1", "2" })), ("O", Save), ("_S", true));
            // Adds a conditional rule on A1:B1 so the clear options have a format to keep or
            // remove.
            Run(new GH_ExcelConValue(), ("Wb", path), ("R", "A1:B1"), ("V", "1"), ("O", Save), ("_S", true));

            // clearValues empties A1 before 9 is written at D1, but the conditional rule survives.
            Run(new GH_ExcelWriteClassic(), ("Wb", path), ("D", Grid(new[] { "9" })), ("A", "D1"), ("O", Save.Replace("clearValues:false", "clearValues:true")), ("_S", true));
            using (var book = new XLWorkbook(path))
            {
                Assert.True(book.Worksheet(1).Cell("A1").IsEmpty());
                Assert.Single(book.Worksheet(1).ConditionalFormats);
            }

            // clearFormatting removes the rule. D1 keeps its value because values are not cleared
            // this time.
            Run(new GH_ExcelWriteClassic(), ("Wb", path), ("D", Grid(new[] { "8" })), ("O", Save.Replace("clearFormatting:false", "clearFormatting:true")), ("_S", true));
            using (var book = new XLWorkbook(path))
            {
                Assert.Empty(book.Worksheet(1).ConditionalFormats);
                Assert.Equal(9, book.Worksheet(1).Cell("D1").Value.GetNumber());
            }
        }

        [Fact]
        public void Conditional_value_replaces_the_rule_on_the_range()
        {
            var path = Workbook();
            Run(new GH_ExcelWriteClassic(), ("Wb", path), ("D", Grid(new[] { "1", "7" }, new[] { "5", "9" })), ("O", Save), ("_S", true));
            GH_Component rule = null;
            // The same rule is applied twice with different colours. Only one format remains, and
            // it carries the second colour, Red. T set to 2 shows up as GreaterThan.
            foreach (var colour in new[] { Color.Yellow, Color.Red })
                rule = Run(new GH_ExcelConValue(), ("Wb", path), ("R", "A1:B2"), ("T", 2), ("V", "5"), ("C", colour), ("O", Save), ("_S", true));
            Assert.Equal(new object[] { "A1:B2" }, rule.Out("R"));

            using (var book = new XLWorkbook(path))
            {
                var format = book.Worksheet(1).ConditionalFormats.Single();
                Assert.Equal(XLCFOperator.GreaterThan, format.Operator);
                Assert.Equal(Color.Red.ToArgb(), format.Style.Fill.BackgroundColor.Color.ToArgb());
            }
        }

        /// <summary>
        /// Counts how often the component solves. Interlocked keeps the count exact if a solve runs
        /// on a thread other than the test's, which polls this field.
        /// </summary>
        class CountingRead : GH_ExcelRead
        {
            public int Solves;

            protected override void SolveInstance(IGH_DataAccess DA)
            {
                Interlocked.Increment(ref Solves);
                base.SolveInstance(DA);
            }
        }

        [Fact]
        public void Live_read_solves_again_once_when_another_program_changes_the_file()
        {
            var path = Workbook();
            Run(new GH_ExcelWriteClassic(), ("Wb", path), ("D", Grid(new[] { "old" })), ("O", Save), ("_S", true));
            var read = Run(new CountingRead(), ("Wb", path), ("L", true), ("O", Save.Replace("close:true", "close:false")), ("_S", true));
            Assert.Equal(new object[] { "old" }, read.Out("D").Select(s => s.ToString()));
            // After 1.5 s with no outside change, there must still be only the one solve.
            Thread.Sleep(1500);
            Assert.Equal(1, read.Solves);

            // Rewrites the workbook with ClosedXML, outside the component, with new in A1.
            using (var book = new XLWorkbook())
            {
                book.AddWorksheet().Cell("A1").Value = "new";
                book.SaveAs(path);
            }
            // Polls for the second solve up to 100 times at 100 ms, ten seconds in all. It then
            // waits 1.5 s more so that a third solve would also be caught.
            for (var wait = 0; wait < 100 && read.Solves < 2; wait++) Thread.Sleep(100);
            Thread.Sleep(1500);
            Assert.Equal(2, read.Solves);
            Assert.Equal(new object[] { "new" }, read.Out("D").Select(s => s.ToString()));
        }
    }
}
