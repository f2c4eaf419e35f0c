// Stand-in for RhinoCommon's Rhino.DocObjects: object attributes, document components and objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using Rhino.Collections;
using Rhino.DocObjects.Custom;
using Rhino.Geometry;

namespace Rhino.DocObjects
{
    public enum ObjectColorSource { ColorFromLayer, ColorFromObject }
    public enum ObjectPlotColorSource { PlotColorFromLayer, PlotColorFromObject }
    public enum ObjectPlotWeightSource { PlotWeightFromLayer, PlotWeightFromObject }
    public enum ObjectLinetypeSource { LinetypeFromLayer, LinetypeFromObject }
    public enum ObjectMaterialSource { MaterialFromLayer, MaterialFromObject }
    public enum ObjectMode { Normal }
    public enum ObjectDecoration { None }
    public enum ActiveSpace { None, ModelSpace }

    public class ObjectAttributes
    {
        NameValueCollection userStrings = new NameValueCollection();
        List<int> groups = new List<int>();

        public Guid ObjectId { get; set; }
        public string Name { get; set; }
        public int LayerIndex { get; set; }
        public bool CastsShadows { get; set; } = true;
        public bool ReceivesShadows { get; set; } = true;
        public ObjectColorSource ColorSource { get; set; }
        public Color ObjectColor { get; set; } = Color.Black;
        public MeshingParameters CustomMeshingParameters { get; set; }
        public int DisplayOrder { get; set; }
        public int LinetypeIndex { get; set; } = -1;
        public ObjectLinetypeSource LinetypeSource { get; set; }
        public int MaterialIndex { get; set; } = -1;
        public ObjectMaterialSource MaterialSource { get; set; }
        public ObjectMode Mode { get; set; }
        public ObjectDecoration ObjectDecoration { get; set; }
        public Color PlotColor { get; set; } = Color.Black;
        public ObjectPlotColorSource PlotColorSource { get; set; }
        public double PlotWeight { get; set; }
        public ObjectPlotWeightSource PlotWeightSource { get; set; }
        public ActiveSpace Space { get; set; } = ActiveSpace.ModelSpace;
        public string Url { get; set; }
        public Guid ViewportId { get; set; }
        public bool Visible { get; set; } = true;
        public int WireDensity { get; set; } = 1;
        public UserDataList UserData { get; private set; } = new UserDataList();
        public ArchivableDictionary UserDictionary { get; private set; } = new ArchivableDictionary();

        public ObjectAttributes Duplicate()
        {
            var copy = (ObjectAttributes)MemberwiseClone();
            copy.userStrings = new NameValueCollection(userStrings);
            copy.groups = new List<int>(groups);
            copy.UserData = new UserDataList();
            foreach (var data in UserData) copy.UserData.Add(data);
            copy.UserDictionary = new ArchivableDictionary();
            copy.UserDictionary.AddContentsFrom(UserDictionary);
            return copy;
        }

        public NameValueCollection GetUserStrings() { return new NameValueCollection(userStrings); }
        public string GetUserString(string key) { return userStrings[key]; }
        /// <summary>
        /// Any value, null included, is stored under the key, and true is always returned;
        /// RhinoCommon removes the key when the value is null.
        /// </summary>
        public bool SetUserString(string key, string value) { userStrings[key] = value; return true; }

        public void AddToGroup(int groupIndex) { if (!groups.Contains(groupIndex)) groups.Add(groupIndex); }
        public int[] GetGroupList() { return groups.Count == 0 ? null : groups.ToArray(); }
    }

    public abstract class ModelComponent
    {
        public string Name { get; set; }
        public int Index { get; internal set; } = -1;
    }

    public class Layer : ModelComponent
    {
        public Color Color { get; set; } = Color.Black;
    }

    public class Group : ModelComponent
    {
    }

    public class Material : ModelComponent
    {
        public Color DiffuseColor { get; set; }
        public Color EmissionColor { get; set; }
        public double Transparency { get; set; }
        public double Reflectivity { get; set; }
        public double ReflectionGlossiness { get; set; }
    }

    public class Linetype : ModelComponent
    {
        readonly List<double> segments = new List<double>();

        public int SegmentCount => segments.Count;

        public bool SetSegments(IEnumerable<double> segments)
        {
            this.segments.Clear();
            this.segments.AddRange(segments);
            return true;
        }
    }

    public class RhinoObject
    {
        internal RhinoObject(GeometryBase geometry, ObjectAttributes attributes)
        {
            Geometry = geometry;
            Attributes = attributes;
        }

        public Guid Id => Attributes.ObjectId;
        public GeometryBase Geometry { get; }
        public ObjectAttributes Attributes { get; internal set; }
    }

    public class ObjRef
    {
        /// <summary>
        /// The doc argument is ignored and the reference keeps only the id, whereas RhinoCommon's
        /// ObjRef is tied to the document it was made from.
        /// </summary>
        public ObjRef(RhinoDoc doc, Guid id) { ObjectId = id; }

        public Guid ObjectId { get; }
    }
}

namespace Rhino.DocObjects.Custom
{
    public class UserData
    {
    }

    public class UserDataList : IEnumerable<UserData>
    {
        readonly List<UserData> items = new List<UserData>();

        public bool Add(UserData userdata) { items.Add(userdata); return true; }
        public IEnumerator<UserData> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}

namespace Rhino.Collections
{
    public class ArchivableDictionary
    {
        readonly Dictionary<string, object> items = new Dictionary<string, object>();

        public bool ContainsKey(string key) { return items.ContainsKey(key); }

        public void Set(string key, string value) { items[key] = value; }
        public void Set(string key, double value) { items[key] = value; }
        public void Set(string key, Color value) { items[key] = value; }

        public bool TryGetValue(string key, out object value) { return items.TryGetValue(key, out value); }

        public bool TryGetString(string key, out string value)
        {
            value = TryGetValue(key, out var item) ? item as string : null;
            return value != null;
        }

        public bool TryGetDouble(string key, out double value)
        {
            var found = TryGetValue(key, out var item) && item is double;
            value = found ? (double)item : 0;
            return found;
        }

        public void AddContentsFrom(ArchivableDictionary source)
        {
            foreach (var pair in source.items) items[pair.Key] = pair.Value;
        }
    }
}
