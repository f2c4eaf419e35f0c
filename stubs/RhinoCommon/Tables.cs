// Stand-in for RhinoCommon's Rhino.DocObjects.Tables: the document's tables, held in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;

namespace Rhino.DocObjects.Tables
{
    public class CommonComponentTable<T> : IEnumerable<T> where T : ModelComponent
    {
        readonly List<T> items = new List<T>();

        public int Count => items.Count;
        public T this[int index] => items[index];

        public T FindName(string name)
        {
            return items.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        protected int AddComponent(T item)
        {
            if (string.IsNullOrEmpty(item.Name) || FindName(item.Name) != null) return -1;
            item.Index = items.Count;
            items.Add(item);
            return item.Index;
        }

        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class LayerTable : CommonComponentTable<Layer>
    {
        public int Add(string layerName, Color layerColor) { return AddComponent(new Layer { Name = layerName, Color = layerColor }); }
        public Layer FindIndex(int index) { return index >= 0 && index < Count ? this[index] : null; }
    }

    public class GroupTable : CommonComponentTable<Group>
    {
        public int Add(string groupName) { return AddComponent(new Group { Name = groupName }); }
    }

    public class MaterialTable : CommonComponentTable<Material>
    {
        public int Add(Material material) { return AddComponent(material); }
        /// <summary>
        /// The ignoreDeletedMaterials argument is ignored in this stub, which keeps no deleted
        /// materials to skip.
        /// </summary>
        public int Find(string materialName, bool ignoreDeletedMaterials) { return FindName(materialName)?.Index ?? -1; }
    }

    public class LinetypeTable : CommonComponentTable<Linetype>
    {
        public int Add(Linetype linetype) { return AddComponent(linetype); }
    }

    public class ObjectTable : IEnumerable<RhinoObject>
    {
        readonly List<RhinoObject> items = new List<RhinoObject>();

        public Guid Add(GeometryBase geometry, ObjectAttributes attributes)
        {
            attributes = (attributes ?? new ObjectAttributes()).Duplicate();
            if (attributes.ObjectId == Guid.Empty || FindId(attributes.ObjectId) != null)
                attributes.ObjectId = Guid.NewGuid();
            items.Add(new RhinoObject(geometry.Duplicate(), attributes));
            return attributes.ObjectId;
        }

        public RhinoObject FindId(Guid id) { return items.FirstOrDefault(o => o.Id == id); }

        public bool ModifyAttributes(Guid objectId, ObjectAttributes newAttributes, bool quiet)
        {
            var obj = FindId(objectId);
            if (obj == null) return false;
            obj.Attributes = newAttributes.Duplicate();
            obj.Attributes.ObjectId = objectId;
            return true;
        }

        public IEnumerator<RhinoObject> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
