/*
 * Drives the attribute components through Host.Run and checks their outputs and effects.
 * Attributes built by GH_AssembleAttributes are passed to the deconstruct, styling, save and set
 * components. A styled attribute is also compiled into a document, and the test looks up its
 * layer, group, material and linetype through the indices each object carries. The save test
 * writes to a temporary folder and the set test changes RhinoDoc.ActiveDoc.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using CORE.Toolbox.Grasshopper;
using CORE.Toolbox.Grasshopper.Components;
using CORE.Toolbox.Grasshopper.Components.Attributes;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json.Linq;
using Rhino;
using Rhino.Geometry;
using Xunit;
using static CORE.Toolbox.Tests.Host;

namespace CORE.Toolbox.Tests
{
    public class AttributeTests
    {
        /// <summary>
        /// Runs GH_AssembleAttributes on the given nickname and value pairs and returns its one
        /// output attribute. Single throws if the output holds none or several, so a warning that
        /// empties the output fails the calling test here.
        /// </summary>
        static Attribute Construct(params (string, object)[] inputs)
        {
            return (Attribute)Run(new GH_AssembleAttributes(), inputs).Out("A").Single();
        }

        [Fact]
        public void Construct_then_deconstruct_gives_back_name_layer_groups_and_user_strings()
        {
            var construct = Run(new GH_AssembleAttributes(), ("N", "wall"), ("L", "walls"), ("G", new[] { "g1", "g2" }), ("K", new[] { "type", "fire" }), ("V", new[] { "brick", "60" }));
            // Exactly one remark is expected, and it names the layer in quotes.
            Assert.Contains("\"walls\"", construct.RuntimeMessages(GH_RuntimeMessageLevel.Remark).Single());

            var deconstruct = Run(new GH_DeAttribute(), ("A", construct.Out("A")));
            Assert.Equal(new object[] { "wall" }, deconstruct.Out("N"));
            Assert.Equal(new object[] { "walls" }, deconstruct.Out("L"));
            Assert.Equal(new object[] { "g1", "g2" }, deconstruct.Out("G"));
            Assert.Equal(new object[] { "type", "fire" }, deconstruct.Out("K"));
            Assert.Equal(new object[] { "brick", "60" }, deconstruct.Out("V"));

            // An Attribute with no layer set deconstructs with the layer name Default.
            Assert.Equal(new object[] { "Default" }, Run(new GH_DeAttribute(), ("A", new Attribute())).Out("L"));
        }

        [Fact]
        public void Construct_warns_and_gives_nothing_when_keys_and_values_do_not_pair()
        {
            // Two keys against one value make the component warn and output no attribute at all,
            // rather than pair what it can.
            var uneven = Run(new GH_AssembleAttributes(), ("K", new[] { "a", "b" }), ("V", new[] { "1" }));
            Assert.Contains("same count", uneven.RuntimeMessages(GH_RuntimeMessageLevel.Warning).Single());
            Assert.Empty(uneven.Out("A"));

            var keysOnly = Run(new GH_AssembleAttributes(), ("K", new[] { "a" }));
            Assert.Contains("both Keys and Values", keysOnly.RuntimeMessages(GH_RuntimeMessageLevel.Warning).Single());
        }

        [Fact]
        public void Graphics_and_material_resolve_into_a_compiled_document()
        {
            var attribute = Construct(("L", "walls"), ("G", new[] { "g1" }));
            var graphics = Run(new GH_SetGraphics(), ("*A", attribute), ("S", Color.Red), ("W", 0.5), ("P", new[] { 1.0, 0.5 }));
            var material = Run(new GH_SetMaterial(), ("*A", graphics.Out("A")), ("D", Color.Blue), ("O", 0.25));
            var styled = (Attribute)material.Out("A").Single();
            Assert.Equal(Color.Red.ToArgb(), styled.StrokeColor.ToArgb());
            // The second entry of the pattern comes back negated: 0.5 goes in and -0.5 comes out,
            // while 1.0 keeps its sign.
            Assert.Equal(new[] { 1.0, -0.5 }, styled.StrokePatternList);

            // The check is repeated under de-DE, whose decimal separator is a comma. The finally
            // block restores the culture even when the assertion fails, so later tests keep
            // theirs.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try { Assert.Equal(new[] { 1.0, -0.5 }, ((Attribute)Run(new GH_SetGraphics(), ("P", new[] { 1.0, 0.5 })).Out("A").Single()).StrokePatternList); }
            finally { CultureInfo.CurrentCulture = culture; }

            var geometry = new List<IGH_Goo> { new GH_ObjectWrapper(new Point3d(0, 0, 0)), new GH_ObjectWrapper(new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0))) };
            // Both objects share one attribute, yet their ids differ, because ObjectTable.Add
            // gives a new id when the attribute's id is empty or already taken.
            using (var doc = GhExtensions.CompileRhDoc(geometry, new List<Attribute> { styled }))
            {
                var objects = doc.Objects.ToList();
                Assert.Equal(2, objects.Count);
                Assert.NotEqual(objects[0].Id, objects[1].Id);
                var resolved = objects[1].Attributes;
                Assert.Equal("walls", doc.Layers.FindIndex(resolved.LayerIndex).Name);
                Assert.Equal("g1", doc.Groups[resolved.GetGroupList().Single()].Name);
                var docMaterial = doc.Materials[resolved.MaterialIndex];
                Assert.Equal(Color.Blue.ToArgb(), docMaterial.DiffuseColor.ToArgb());
                // An opacity of 0.25 becomes a transparency of 0.75, which is 1 minus 0.25,
                // compared to six decimal places.
                Assert.Equal(0.75, docMaterial.Transparency, 6);
                // The two-entry pattern gives a linetype of two segments.
                Assert.Equal(2, doc.Linetypes[resolved.LinetypeIndex].SegmentCount);
            }
        }

        [Fact]
        public void Save_attributes_writes_json_or_csv_only_when_saving()
        {
            var dir = TempDir();
            var attributes = new List<Attribute>
            {
                Construct(("N", "a"), ("L", "walls"), ("K", new[] { "fire" }), ("V", new[] { "60, rated" })),
                Construct(("N", "b"), ("K", new[] { "cost" }), ("V", new[] { "3" })),
            };

            // Without S set, nothing is saved: the path output is empty and the folder stays
            // empty.
            Assert.Empty(Run(new GH_SaveAttributes(), ("A", attributes), ("D", dir), ("N", "off")).Out("P"));
            Assert.Empty(Directory.GetFiles(dir));

            var json = Run(new GH_SaveAttributes(), ("A", attributes), ("D", dir), ("N", "out"), ("S", true));
            var records = JArray.Parse(File.ReadAllText(Path.Combine(dir, "out.json")));
            // The file holds one JSON record per attribute, with Layer and each user string key as
            // properties. The second attribute had no layer, so it is written with Default.
            Assert.Equal("walls", (string)records[0]["Layer"]);
            Assert.Equal("60, rated", (string)records[0]["fire"]);
            Assert.Equal("Default", (string)records[1]["Layer"]);
            Assert.Equal("3", (string)records[1]["cost"]);

            Run(new GH_SaveAttributes(), ("A", attributes), ("D", dir), ("N", "out"), ("F", 1), ("S", true));
            // Setting F to 1 writes CSV. The header is Name, Layer, then each user string key in
            // first-seen order. A value holding a comma is quoted, and a key that an attribute
            // lacks leaves an empty cell.
            Assert.Equal(new[] { "Name,Layer,fire,cost", "a,walls,\"60, rated\",", "b,Default,,3" }, File.ReadAllLines(Path.Combine(dir, "out.csv")));

            // A folder that does not exist gives exactly one warning, here even without S set.
            var missing = Run(new GH_SaveAttributes(), ("A", attributes), ("D", Path.Combine(dir, "missing")), ("N", "out"));
            Assert.Single(missing.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void Set_attributes_updates_the_document_object_with_that_id()
        {
            // With null attributes the table assigns a fresh id, and Add returns that id.
            var id = RhinoDoc.ActiveDoc.Objects.Add(new Rhino.Geometry.Point(new Point3d(1, 2, 3)), null);
            var attribute = Construct(("N", "column"), ("L", "structure"), ("K", new[] { "load" }), ("V", new[] { "12" }));

            // The id goes in as text and comes out of G as a Guid once the object has been found
            // and updated.
            var set = Run(new GH_SetAttributes(), ("G", id.ToString()), ("A", attribute));
            Assert.Equal(new object[] { id }, set.Out("G"));
            var updated = RhinoDoc.ActiveDoc.Objects.FindId(id).Attributes;
            Assert.Equal("column", updated.Name);
            Assert.Equal("structure", RhinoDoc.ActiveDoc.Layers.FindIndex(updated.LayerIndex).Name);
            Assert.Equal("12", updated.GetUserString("load"));

            // An id that is not in the document gives an empty G output.
            Assert.Empty(Run(new GH_SetAttributes(), ("G", Guid.NewGuid().ToString()), ("A", attribute)).Out("G"));
        }
    }
}
