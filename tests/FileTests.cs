/*
 * Exports a fixed set of geometry with one attribute through the file components and imports it
 * back. The tests check the geometry, attributes and file names, and which files each import
 * accepts. Each test writes to a fresh temporary folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CORE.Toolbox.Grasshopper.Components;
using CORE.Toolbox.Grasshopper.Components.Attributes;
using CORE.Toolbox.Grasshopper.Components.Files;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Xunit;
using static CORE.Toolbox.Tests.Host;

namespace CORE.Toolbox.Tests
{
    public class FileTests
    {
        /// <summary>
        /// A point, a line and a three-point polyline, exported together by every test that calls
        /// Export.
        /// </summary>
        static readonly object[] Geometry =
        {
            new Point3d(2, 2, 0),
            new Line(new Point3d(0, 0, 0), new Point3d(1, 0, 0)),
            new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(1, 1, 0), new Point3d(2, 0, 0) }),
        };

        /// <summary>
        /// Builds one attribute named part on layer walls with type set to brick. It passes that
        /// attribute with the geometry, folder, name, S set to true and any extra inputs, and
        /// returns the single path output.
        /// </summary>
        static string Export(GH_Component exporter, string dir, string name, params (string, object)[] more)
        {
            var attribute = Run(new GH_AssembleAttributes(), ("N", "part"), ("L", "walls"), ("K", new[] { "type" }), ("V", new[] { "brick" })).Out("A");
            var inputs = new List<(string, object)> { ("G", Geometry), ("A", attribute), ("D", dir), ("N", name), ("S", true) };
            return (string)Run(exporter, inputs.Concat(more).ToArray()).Out("P").Single();
        }

        [Fact]
        public void Export_cad_then_import_cad_gives_back_geometry_and_attributes()
        {
            var dir = TempDir();
            var path = Export(new GH_ExportCad(), dir, "model", ("E", 1));
            // E set to 1 gives a .dxf path, joined to the folder with a backslash.
            Assert.Equal(dir + "\\model.dxf", path);
            Assert.True(File.Exists(Path.Combine(dir, "model.dxf")));

            var import = Run(new GH_ImportCad(), ("P", path), ("I", true));
            // The line comes back as a LineCurve and the polyline as a PolylineCurve.
            Assert.Equal(new[] { "Point 2,2,0", "LineCurve 0,0,0>1,0,0", "PolylineCurve 0,0,0>1,1,0>2,0,0" }, import.Out("G").Select(g => g.ToString()));
            var attributes = import.Out("A").Cast<Attribute>().ToList();
            Assert.All(attributes, a => Assert.Equal("part", a.Name));
            Assert.All(attributes, a => Assert.Equal("walls", a.LayerName));
            Assert.All(attributes, a => Assert.Equal("brick", a.GetUserString("type")));
            // The one attribute is given to all three objects, yet each imported object has its
            // own id.
            Assert.Equal(3, attributes.Select(a => a.ObjectId).Distinct().Count());
        }

        [Fact]
        public void Each_import_takes_only_existing_files_with_its_extensions()
        {
            var dir = TempDir();
            var obj = Export(new GH_ExportObj(), dir, "model");
            Assert.EndsWith("model.obj", obj);
            // Copies the OBJ file under other extensions, so the contents match and only the
            // extension differs.
            foreach (var extension in new[] { ".svg", ".txt" })
                File.Copy(Path.Combine(dir, "model.obj"), Path.Combine(dir, "model" + extension));

            Assert.Equal(3, Run(new GH_ImportFile(), ("P", obj), ("I", true)).Out("G").Count);
            Assert.Empty(Run(new GH_ImportFile(), ("P", obj)).Out("G"));
            Assert.Empty(Run(new GH_ImportFile(), ("P", Path.Combine(dir, "model.txt")), ("I", true)).Out("G"));
            Assert.Empty(Run(new GH_ImportFile(), ("P", Path.Combine(dir, "none.obj")), ("I", true)).Out("G"));
            // The .svg copy still gives three attributes to GH_ImportSvg, while GH_ImportCad gives
            // none for it.
            Assert.Equal(3, Run(new GH_ImportSvg(), ("P", Path.Combine(dir, "model.svg")), ("I", true)).Out("A").Count);
            Assert.Empty(Run(new GH_ImportCad(), ("P", Path.Combine(dir, "model.svg")), ("I", true)).Out("A"));
        }

        [Fact]
        public void Export_gltf_writes_the_meshes_that_import_3dm_reads_back()
        {
            var mesh = new Mesh();
            mesh.Vertices.Add(0, 0, 0);
            mesh.Vertices.Add(1, 0, 0);
            mesh.Vertices.Add(1, 1, 0);
            mesh.Vertices.Add(0, 1, 0);
            mesh.Faces.AddFace(0, 1, 2, 3);
            var dir = TempDir();

            // Without S no file is written and P is empty.
            Assert.Empty(Run(new GH_ExportGltf(), ("M", mesh), ("D", dir), ("N", "scene")).Out("P"));
            var path = (string)Run(new GH_ExportGltf(), ("M", mesh), ("D", dir), ("N", "scene"), ("S", true)).Out("P").Single();
            Assert.EndsWith("scene.gltf", path);

            // GH_Import3dm reads the .gltf back as one mesh with the square's four vertices and
            // its quad face.
            var imported = (Mesh)Run(new GH_Import3dm(), ("P", Path.Combine(dir, "scene.gltf")), ("I", true)).Out("G").Single();
            Assert.Equal(4, imported.Vertices.Count);
            Assert.True(imported.Faces.Single().IsQuad);
        }
    }
}
