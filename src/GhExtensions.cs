/*
 * Moves geometry and the plug-in's Attribute values between Rhino documents and Grasshopper data.
 * ImportGeometry reads a file into a headless document and copies out each object's geometry with
 * its attributes. CompileRhDoc builds a headless document from goo and attributes, and
 * UpdateAttributes rewrites one object's attributes; both go through Resolve, which turns names
 * into indices of the target document and creates missing layers, groups, materials and linetypes.
 * ToRecords feeds ToJson and ToTable, and ToTable feeds ToCsv and Excel.SetData.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Newtonsoft.Json;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace CORE.Toolbox.Grasshopper
{
    public static class GhExtensions
    {
        public static void VerifyPath(this GH_Component component, string dir)
        {
            // A missing or empty directory only adds a warning; the component goes on solving.
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                component.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The directory \"" + dir + "\" does not exist");
        }

        public static void ImportGeometry(string path, out List<GeometryBase> geometryList, out List<Attribute> attributeList)
        {
            geometryList = new List<GeometryBase>();
            attributeList = new List<Attribute>();
            // The headless document is disposed at the end, so geometry is duplicated and the
            // layer is kept as a name, since its index means nothing outside that document.
            using (RhinoDoc doc = RhinoDoc.CreateHeadless(null))
            {
                doc.Import(path);
                foreach (RhinoObject obj in doc.Objects)
                {
                    geometryList.Add(obj.Geometry.Duplicate());
                    attributeList.Add(new Attribute(obj.Attributes) { LayerName = doc.Layers.FindIndex(obj.Attributes.LayerIndex)?.Name });
                }
            }
        }

        // Attribute i goes with geometry i, the last one repeating when there are fewer attributes
        public static RhinoDoc CompileRhDoc(List<IGH_Goo> geometries, List<Attribute> attributes)
        {
            RhinoDoc doc = RhinoDoc.CreateHeadless(null);
            // An item that GH_Convert cannot turn into geometry is skipped but still uses up its
            // index, so attributes stay paired by position: with attributes [a, b], three
            // geometries get a, b and b.
            for (int i = 0; i < geometries.Count; i++)
            {
                GeometryBase geometry = GH_Convert.ToGeometryBase(geometries[i]);
                if (geometry == null) continue;

                // No attributes at all gives null, so objects take the document's defaults.
                ObjectAttributes attribute = attributes.Count == 0 ? null : Resolve(doc, attributes[Math.Min(i, attributes.Count - 1)]);
                doc.Objects.Add(geometry, attribute);
            }
            // The caller owns the returned document and must dispose it.
            return doc;
        }

        public static ObjRef UpdateAttributes(this RhinoDoc doc, Guid id, Attribute attribute)
        {
            // An unknown id returns null and leaves the document unchanged.
            if (doc.Objects.FindId(id) == null) return null;

            // The last argument asks for a quiet modification.
            doc.Objects.ModifyAttributes(id, Resolve(doc, attribute), true);
            return new ObjRef(doc, id);
        }

        // The attribute's layer, groups, material and linetype, found or added in the document
        static ObjectAttributes Resolve(RhinoDoc doc, Attribute attribute)
        {
            ObjectAttributes resolved = attribute.Duplicate();

            if (!string.IsNullOrEmpty(attribute.LayerName))
                resolved.LayerIndex = doc.Layers.FindName(attribute.LayerName)?.Index ?? doc.Layers.Add(attribute.LayerName, Color.Black);

            if (attribute.HasGroups)
            {
                // Empty group names are skipped; every other group is found by name or else added.
                foreach (string group in attribute.Groups.Where(g => g != string.Empty))
                    resolved.AddToGroup(doc.Groups.FindName(group)?.Index ?? doc.Groups.Add(group));
            }

            if (attribute.HasMaterial)
            {
                // An existing material of the same name is reused as it is, even if its colours
                // differ from the attribute's; only a new material is built from them.
                int index = doc.Materials.Find(attribute.MaterialName, true);
                if (index < 0)
                {
                    // An opacity of 0.75 gives a transparency of 0.25, and a roughness of 0.2
                    // gives a glossiness of 0.8.
                    index = doc.Materials.Add(new Material
                    {
                        Name = attribute.MaterialName,
                        DiffuseColor = attribute.Diffuse,
                        EmissionColor = attribute.Emissive,
                        Transparency = 1 - attribute.Opacity,
                        ReflectionGlossiness = 1 - attribute.Roughness,
                        Reflectivity = attribute.Metalness
                    });
                }
                resolved.MaterialIndex = index;
                resolved.MaterialSource = ObjectMaterialSource.MaterialFromObject;
            }

            if (attribute.HasStrokePattern)
            {
                // An existing linetype of that name is reused as it is; only a new one receives
                // the pattern's segments.
                Linetype linetype = doc.Linetypes.FindName(attribute.StrokePattern);
                if (linetype == null)
                {
                    linetype = new Linetype { Name = attribute.StrokePattern };
                    linetype.SetSegments(attribute.StrokePatternList);
                    doc.Linetypes.Add(linetype);
                }
                resolved.LinetypeIndex = linetype.Index;
                resolved.LinetypeSource = ObjectLinetypeSource.LinetypeFromObject;
            }

            return resolved;
        }

        public static string ToJson(this List<Attribute> attributes)
        {
            return JsonConvert.SerializeObject(attributes.ToRecords(), Formatting.Indented);
        }

        public static string ToCsv(this List<Attribute> attributes)
        {
            return string.Join(Environment.NewLine, attributes.ToTable().Select(row => string.Join(",", row.Select(CsvField))));
        }

        static string CsvField(string value)
        {
            // Fields holding a comma, quote or line break are quoted with inner quotes doubled, so
            // a"b,c becomes "a""b,c"; null stays null and joins as empty.
            if (value == null || value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0) return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        // One record per attribute: Name, Layer and its user strings
        static List<Dictionary<string, string>> ToRecords(this List<Attribute> attributes)
        {
            return attributes.Select(attribute =>
            {
                Dictionary<string, string> record = new Dictionary<string, string>
                {
                    ["Name"] = attribute.Name,
                    ["Layer"] = string.IsNullOrEmpty(attribute.LayerName) ? RhinoDoc.ActiveDoc.Layers.FindIndex(attribute.LayerIndex)?.Name : attribute.LayerName
                };
                var userStrings = attribute.GetUserStrings();
                // A user string keyed Name or Layer overwrites that column's value.
                foreach (string key in userStrings) record[key] = userStrings[key];
                return record;
            }).ToList();
        }

        // A header row of the records' keys, then a row per attribute
        internal static List<List<string>> ToTable(this List<Attribute> attributes)
        {
            List<Dictionary<string, string>> records = attributes.ToRecords();
            // Columns are Name and Layer, then every other key in first-seen order; records with
            // keys A and B give the header Name, Layer, A, B, and a missing value becomes an empty
            // string.
            List<string> keys = new[] { "Name", "Layer" }.Concat(records.SelectMany(r => r.Keys)).Distinct().ToList();
            List<List<string>> table = new List<List<string>> { keys };
            table.AddRange(records.Select(r => keys.Select(k => r.TryGetValue(k, out string value) ? value : string.Empty).ToList()));
            return table;
        }

        // Both ends within tol, in the same or the reversed direction
        public static bool AreDuplicates(this Line line, Line other, double tol)
        {
            // Distances exactly equal to tol still count as within it.
            return (line.From.DistanceTo(other.From) <= tol && line.To.DistanceTo(other.To) <= tol)
                || (line.From.DistanceTo(other.To) <= tol && line.To.DistanceTo(other.From) <= tol);
        }
    }
}
