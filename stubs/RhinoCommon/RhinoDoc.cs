// Stand-in for RhinoCommon's RhinoDoc: a document in memory; files are read and written as .3dm (see File3dm).
using System;
using System.Drawing;
using Rhino.DocObjects.Tables;
using Rhino.FileIO;

namespace Rhino
{
    public class RhinoDoc : IDisposable
    {
        RhinoDoc() { Layers.Add("Default", Color.Black); }

        public static RhinoDoc ActiveDoc { get; } = new RhinoDoc();

        /// <summary>
        /// The template path is ignored and the document starts with only a Default layer, whereas
        /// RhinoCommon loads the template file.
        /// </summary>
        public static RhinoDoc CreateHeadless(string file3dmTemplatePath) { return new RhinoDoc(); }

        public ObjectTable Objects { get; } = new ObjectTable();
        public LayerTable Layers { get; } = new LayerTable();
        public GroupTable Groups { get; } = new GroupTable();
        public MaterialTable Materials { get; } = new MaterialTable();
        public LinetypeTable Linetypes { get; } = new LinetypeTable();

        public bool Import(string filePath)
        {
            using (var file = File3dm.Read(filePath))
            {
                if (file == null) return false;
                foreach (var obj in file.Objects)
                {
                    var layer = file.AllLayers.FindIndex(obj.Attributes.LayerIndex);
                    if (layer != null)
                        obj.Attributes.LayerIndex = Layers.FindName(layer.Name)?.Index ?? Layers.Add(layer.Name, layer.Color);
                    Objects.Add(obj.Geometry, obj.Attributes);
                }
                return true;
            }
        }

        public bool Export(string filePath) { return File3dm.Write(filePath, this); }

        public void Dispose() { }
    }
}
