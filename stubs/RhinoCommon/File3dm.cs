// Stand-in for RhinoCommon's Rhino.FileIO.File3dm. Rhino's importers and exporters are not rebuilt:
// every file is read and written as openNURBS .3dm through the Rhino3dm package, whatever its extension.
extern alias R3;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;
using Rhino.Geometry;
using F = R3::Rhino.FileIO;
using G = R3::Rhino.Geometry;

namespace Rhino.FileIO
{
    public class File3dmObject
    {
        public GeometryBase Geometry { get; internal set; }
        public ObjectAttributes Attributes { get; internal set; }
    }

    public class File3dm : IDisposable
    {
        public List<File3dmObject> Objects { get; } = new List<File3dmObject>();
        public LayerTable AllLayers { get; } = new LayerTable();

        public static File3dm Read(string path)
        {
            using (var source = File.Exists(path) ? F.File3dm.FromByteArray(File.ReadAllBytes(path)) : null)
            {
                if (source == null) return null;
                var file = new File3dm();
                // Only layer names and colors are carried over; RhinoCommon's File3dm keeps every
                // layer property.
                foreach (var layer in source.AllLayers) file.AllLayers.Add(layer.Name, layer.Color);
                foreach (var obj in source.Objects)
                {
                    var geometry = FromFile(obj.Geometry);
                    // Objects whose geometry is not a point, curve or mesh are dropped here,
                    // unlike RhinoCommon, which lists every object in the file.
                    if (geometry != null)
                        file.Objects.Add(new File3dmObject { Geometry = geometry, Attributes = FromFile(obj.Attributes) });
                }
                return file;
            }
        }

        internal static bool Write(string path, RhinoDoc doc)
        {
            using (var target = new F.File3dm())
            {
                foreach (var layer in doc.Layers) target.AllLayers.AddLayer(layer.Name, layer.Color);
                foreach (var obj in doc.Objects)
                {
                    var geometry = ToFile(obj.Geometry);
                    if (geometry != null) target.Objects.Add(geometry, ToFile(obj.Attributes));
                }
                File.WriteAllBytes(path, target.ToByteArray());
                return true;
            }
        }

        public void Dispose() { }

        static Point3d P(G.Point3d p) { return new Point3d(p.X, p.Y, p.Z); }
        static G.Point3d P(Point3d p) { return new G.Point3d(p.X, p.Y, p.Z); }

        static GeometryBase FromFile(G.GeometryBase geometry)
        {
            switch (geometry)
            {
                case G.Point point:
                    return new Point(P(point.Location));
                case G.LineCurve line:
                    return new LineCurve(P(line.PointAtStart), P(line.PointAtEnd));
                case G.Curve curve:
                    if (curve.TryGetPolyline(out var polyline)) return new PolylineCurve(polyline.Select(P));
                    // A curve that is not a polyline becomes a 65-point polyline sampled at
                    // parameters i/64 of its domain, so its exact shape is lost, where RhinoCommon
                    // keeps the original curve.
                    return new PolylineCurve(Enumerable.Range(0, 65).Select(i => P(curve.PointAt(curve.Domain.ParameterAt(i / 64.0)))));
                case G.Mesh source:
                    var mesh = new Mesh();
                    for (var i = 0; i < source.Vertices.Count; i++) mesh.Vertices.Add(source.Vertices[i].X, source.Vertices[i].Y, source.Vertices[i].Z);
                    for (var i = 0; i < source.Faces.Count; i++) mesh.Faces.AddFace(source.Faces[i].A, source.Faces[i].B, source.Faces[i].C, source.Faces[i].D);
                    return mesh;
            }
            return null;
        }

        static G.GeometryBase ToFile(GeometryBase geometry)
        {
            switch (geometry)
            {
                case Point point:
                    return new G.Point(P(point.Location));
                case LineCurve line:
                    return new G.LineCurve(P(line.PointAtStart), P(line.PointAtEnd));
                case Curve curve:
                    return new G.PolylineCurve(curve.Vertices.Select(P));
                case Mesh source:
                    var mesh = new G.Mesh();
                    foreach (var v in source.Vertices) mesh.Vertices.Add(v.X, v.Y, v.Z);
                    foreach (var f in source.Faces) mesh.Faces.AddFace(f.A, f.B, f.C, f.D);
                    return mesh;
            }
            return null;
        }

        /// <summary>
        /// Only these attribute fields and the user strings are copied, and all other attributes
        /// keep their defaults, while RhinoCommon reads them all from the file.
        /// </summary>
        static ObjectAttributes FromFile(R3::Rhino.DocObjects.ObjectAttributes source)
        {
            var attributes = new ObjectAttributes
            {
                ObjectId = source.ObjectId,
                Name = source.Name,
                LayerIndex = source.LayerIndex,
                ObjectColor = source.ObjectColor,
                ColorSource = (ObjectColorSource)(int)source.ColorSource,
                PlotColor = source.PlotColor,
                PlotColorSource = (ObjectPlotColorSource)(int)source.PlotColorSource,
                PlotWeight = source.PlotWeight,
                PlotWeightSource = (ObjectPlotWeightSource)(int)source.PlotWeightSource,
            };
            var strings = source.GetUserStrings();
            foreach (string key in strings) attributes.SetUserString(key, strings[key]);
            return attributes;
        }

        static R3::Rhino.DocObjects.ObjectAttributes ToFile(ObjectAttributes source)
        {
            var attributes = new R3::Rhino.DocObjects.ObjectAttributes
            {
                ObjectId = source.ObjectId,
                Name = source.Name,
                LayerIndex = source.LayerIndex,
                ObjectColor = source.ObjectColor,
                ColorSource = (R3::Rhino.DocObjects.ObjectColorSource)(int)source.ColorSource,
                PlotColor = source.PlotColor,
                PlotColorSource = (R3::Rhino.DocObjects.ObjectPlotColorSource)(int)source.PlotColorSource,
                PlotWeight = source.PlotWeight,
                PlotWeightSource = (R3::Rhino.DocObjects.ObjectPlotWeightSource)(int)source.PlotWeightSource,
            };
            var strings = source.GetUserStrings();
            foreach (string key in strings) attributes.SetUserString(key, strings[key]);
            return attributes;
        }
    }
}
